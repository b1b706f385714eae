/*
 * Reads the level, the seconds used and the solve time from the navigation query and shows the
 * first two. The add button sends them, with the typed name and country, to the leaderboard server
 * as one escaped GET query. When the request succeeds the page returns to MainPage; when it fails,
 * a message is shown. The new-game button returns to MainPage without sending anything.
 */
namespace WelraTor.NumberDrum
{
    using Microsoft.Phone.Controls;
    using System;
    using System.Net;
    using System.Windows;
    using System.Windows.Navigation;

    /// <summary>
    /// Adds a solved game to the leaderboard under the name and country that the player types.
    /// </summary>
    public partial class AddToLeaderBoardPage : PhoneApplicationPage
    {
        string _liveServerURL = "http://leaderboard.example/";

        // Constructor
        public AddToLeaderBoardPage()
        {
            this.InitializeComponent();
        }

        private string difficulty;
        private string timeInSeconds;
        private string dateTime;

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // The game pages pass the level, the seconds used and the time the game was solved.
            this.difficulty = this.NavigationContext.QueryString["dl"];
            // All three keys must be in the query, since the dictionary indexer throws for a
            // missing key.
            this.timeInSeconds = this.NavigationContext.QueryString["time"];
            this.dateTime = this.NavigationContext.QueryString["DateTime"];

            this.textDifficulty.Text = "Difficulty: " + this.difficulty;
            this.textTimeInSeconds.Text = "Time: " + this.timeInSeconds + " seconds";
        }

        private void addToLeaderBoard_Click(object sender, RoutedEventArgs e)
        {
            // Only an exactly empty name is refused: a name of spaces passes, and the country may
            // be left empty.
            if (this.textBoxName.Text == "")
            {
                this.message.Text = "Please type your name.";
                return;
            }

            WebClient webClient = new WebClient();
            webClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(addToLeaderBoard_DownloadStringCompleted);
            // EscapeDataString keeps a typed & or = from splitting the query, so the name "A&B" is
            // sent as "A%26B".
            webClient.DownloadStringAsync(new Uri(_liveServerURL + "AddToNumberDrumLeaderBoard.aspx?Difficulty=" + Uri.EscapeDataString(this.difficulty)
                + "&Name=" + Uri.EscapeDataString(this.textBoxName.Text) + "&Country=" + Uri.EscapeDataString(this.textBoxCountry.Text)
                + "&TimeInSeconds=" + Uri.EscapeDataString(this.timeInSeconds) + "&DateTime=" + Uri.EscapeDataString(this.dateTime)));
        }

        void addToLeaderBoard_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // The page stays, so the player can try again.
            if (e.Error != null)
            {
                this.message.Text = "The leaderboard could not be reached. Please try again.";
                return;
            }

            // The reply's text is not read: any completion without an error counts as added.
            this.NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }

        private void newGame_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }
    }
}
