/*
 * Builds the main menu page, which starts two leaderboard downloads from a fixed server as soon as
 * it is constructed and loads the shared view model once the page is loaded. When the XML download
 * completes, its handler looks up the standings with IDs "1" to "100" one at a time through
 * GetNumberDrumResults. It shortens each name and country with MaxCharacters and then fills a
 * four-column grid with a heading row and one row per standing. The three game buttons navigate to
 * their own pages.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace WelraTor.NumberDrum
{
    public partial class MainPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        /// <summary>
        /// Base address for both requests; the file names are appended directly, so it must keep
        /// its trailing slash.
        /// </summary>
        string _liveServerURL = "http://leaderboard.example/";

        // Constructor
        public MainPage()
        {
            InitializeComponent();

            // Set the data context of the page to the view model
            DataContext = App.ViewModel;
            // The view model is not loaded here but in the Loaded handler, which checks
            // IsDataLoaded first.
            this.Loaded += new RoutedEventHandler(MainPage_Loaded);
            // Two separate WebClient instances are used, each with its own handler, so the two
            // downloads run side by side and can finish in either order.
            WebClient preLeaderBoardWebClient = new WebClient();
            preLeaderBoardWebClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(numberDrumPreLeaderBoardResults_DownloadStringCompleted);
            preLeaderBoardWebClient.DownloadStringAsync(new Uri(_liveServerURL + "NumberDrumLeaderBoardData.aspx"));
            WebClient leaderBoardWebClient = new WebClient();
            leaderBoardWebClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(numberDrumLeaderBoardResults_DownloadStringCompleted);
            leaderBoardWebClient.DownloadStringAsync(new Uri(_liveServerURL + "NumberDrumLeaderBoardData.xml"));

        }
        #region "Leader Board Results"

        void numberDrumLeaderBoardResults_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // A failed download leaves the grid untouched, with no headings shown.
            if (e.Error != null) { return; }
            try
            {
                // Malformed XML throws here, before any grid change, so the empty catch below
                // leaves the grid blank.
                XElement xmlNumberDrumLeaderBoardResults = XElement.Parse(e.Result);
                int howManyToRead;
                int index;
                string difficulty;
                string name;
                string country;
                string time;
                List<NumberDrumStanding> numberDrumStandingList = new List<NumberDrumStanding>();
                // The list always gets exactly 100 entries, one per ID, whether or not the XML
                // holds that many standings.
                howManyToRead = 100;
                for (index = 1; index <= howManyToRead; index++)
                {
                    // Each entry is reset before the lookup, so an ID absent from the XML gives a
                    // row of empty strings instead of repeating the previous standing.
                    difficulty = "";
                    name = "";
                    country = "";
                    time = "";
                    GetNumberDrumResults(xmlNumberDrumLeaderBoardResults, index.ToString(), ref difficulty, ref name, ref country, ref time);
                    NumberDrumStanding numberDrumStanding;
                    // Every field of the struct must be assigned before it is added, because it is
                    // declared without new; a new field in NumberDrumStanding needs a line here
                    // too.
                    numberDrumStanding.name = this.MaxCharacters(name, 13);
                    numberDrumStanding.difficulty = difficulty;
                    numberDrumStanding.country = this.MaxCharacters(country, 15);
                    numberDrumStanding.timeInSeconds = time;
                    numberDrumStandingList.Add(numberDrumStanding);
                }

                // The four auto-width columns hold name, country, difficulty and time, in the same
                // order as the headings and the cells below.
                numberDrumLeaderBoardGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
                numberDrumLeaderBoardGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
                numberDrumLeaderBoardGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
                numberDrumLeaderBoardGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
                numberDrumLeaderBoardGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                var textBlockHeading1 = new TextBlock() { Text = "NAME " };
                numberDrumLeaderBoardGrid.Children.Add(textBlockHeading1);
                Grid.SetRow(textBlockHeading1, 0);
                Grid.SetColumn(textBlockHeading1, 0);
                var textBlockHeading2 = new TextBlock() { Text = "COUNTRY " };
                numberDrumLeaderBoardGrid.Children.Add(textBlockHeading2);
                Grid.SetRow(textBlockHeading2, 0);
                Grid.SetColumn(textBlockHeading2, 1);
                var textBlockHeading3 = new TextBlock() { Text = "DIFF " };
                numberDrumLeaderBoardGrid.Children.Add(textBlockHeading3);
                Grid.SetRow(textBlockHeading3, 0);
                Grid.SetColumn(textBlockHeading3, 2);
                var textBlockHeading4 = new TextBlock() { Text = "TIME " };
                numberDrumLeaderBoardGrid.Children.Add(textBlockHeading4);
                Grid.SetRow(textBlockHeading4, 0);
                Grid.SetColumn(textBlockHeading4, 3);

                // Row 0 holds the headings, so standing ID n lands in grid row n.
                int currentRow = 1;
                foreach (var numberDrumStanding in numberDrumStandingList)
                {
                    numberDrumLeaderBoardGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                    var textBlockName = new TextBlock() { Text = numberDrumStanding.name };
                    numberDrumLeaderBoardGrid.Children.Add(textBlockName);
                    Grid.SetRow(textBlockName, currentRow);
                    Grid.SetColumn(textBlockName, 0);
                    var textBlockCountry = new TextBlock() { Text = numberDrumStanding.country };
                    numberDrumLeaderBoardGrid.Children.Add(textBlockCountry);
                    Grid.SetRow(textBlockCountry, currentRow);
                    Grid.SetColumn(textBlockCountry, 1);
                    var textBlockDifficulty = new TextBlock() { Text = numberDrumStanding.difficulty };
                    numberDrumLeaderBoardGrid.Children.Add(textBlockDifficulty);
                    Grid.SetRow(textBlockDifficulty, currentRow);
                    Grid.SetColumn(textBlockDifficulty, 2);
                    var textBlockTimeInSeconds = new TextBlock() { Text = numberDrumStanding.timeInSeconds };
                    numberDrumLeaderBoardGrid.Children.Add(textBlockTimeInSeconds);
                    Grid.SetRow(textBlockTimeInSeconds, currentRow);
                    Grid.SetColumn(textBlockTimeInSeconds, 3);
                    currentRow = currentRow + 1;
                }
            }
            catch
            {
            }
        }
        void numberDrumPreLeaderBoardResults_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error != null) { return; }; // no retreive data failure
        }
        /// <summary>
        /// Scans every child element for each ID, so filling 100 standings makes 100 passes; the
        /// first element whose ID matches wins and any later duplicates are ignored.
        /// </summary>
        private void GetNumberDrumResults(XElement xmlNumberDrumLeaderBoardResults, string id, ref string difficulty, ref string name, ref string country, ref string time)
        {
            foreach (var element in xmlNumberDrumLeaderBoardResults.Elements())
            {
                // The IDs are compared as exact strings, so "01" does not match "1"; an element
                // with no ID attribute throws, and the caller's catch then drops the whole grid.
                if (element.Attribute("ID").Value == id)
                {
                    // Each value gets a trailing space, like the heading texts, and that space
                    // counts toward the MaxCharacters limit.
                    difficulty = element.Attribute("Difficulty").Value + " ";
                    name = element.Attribute("Name").Value + " ";
                    country = element.Attribute("Country").Value + " ";
                    time = element.Attribute("TimeInSeconds").Value + " ";
                    return;
                }
            }
        }
        #endregion

        // Load data for the ViewModel Items
        void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the user returns to this page, so the flag stops the data
            // from loading twice.
            if (!App.ViewModel.IsDataLoaded)
            {
                App.ViewModel.LoadData();
            }
        }

        private void easyGameClick(object sender, RoutedEventArgs e)
        {
            // The relative URI names a page in the application package.
            this.NavigationService.Navigate(new Uri("/EasyGame.xaml", UriKind.Relative));
        }
        private void difficultGameClick(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/DifficultGame.xaml", UriKind.Relative));
        }
        private void trickyGameClick(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/TrickyGame.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Cuts value to at most maxCharacters characters; e.g. a 14-letter name plus its added
        /// space is 15 characters, and with a limit of 13 it loses the space and its last letter. A
        /// null value throws inside the try and is returned unchanged.
        /// </summary>
        private string MaxCharacters(string value, int maxCharacters)
        {
            try
            {
                if (value.Length > maxCharacters)
                {
                    value = value.Substring(0, maxCharacters);
                }
            }
            catch { }
            return value;
        }
    }

    /// <summary>
    /// Holds one leaderboard row as display text, with the trailing spaces and truncation already
    /// applied.
    /// </summary>
    internal struct NumberDrumStanding
    {
        public string name;
        public string country;
        public string difficulty;
        public string timeInSeconds;
    }

}
