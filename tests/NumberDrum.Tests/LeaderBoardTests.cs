/*
 * Fills the name and country boxes on the leaderboard page and submits them to the server shared
 * by the Phone collection. The tests check the empty-name message, the board's order and text
 * after two entries, and the message when nothing answers.
 */
using System.Linq;
using System.Net;
using System.Windows.Controls;
using Xunit;

namespace WelraTor.NumberDrum.Tests
{
    [Collection("Phone")]
    public class LeaderBoardTests
    {
        static void Add(Phone phone, string name, string country)
        {
            phone.Find<TextBox>("textBoxName").Text = name;
            phone.Find<TextBox>("textBoxCountry").Text = country;
            phone.Tap("Add to leaderboard");
        }

        [Fact]
        public void PlayersAddedFromThePageShowOnTheBoardFastestFirst()
        {
            var phone = new Phone();
            // The dl and time query values become the difficulty and seconds shown on the board.
            phone.Go("/AddToLeaderBoardPage.xaml?dl=easy&time=0&DateTime=01/01/2027 10:00:00");
            Add(phone, "", "Nowhere");
            Assert.Equal("Please type your name.", phone.Text("message"));
            Assert.IsType<AddToLeaderBoardPage>(phone.Page);

            phone.Go("/AddToLeaderBoardPage.xaml?dl=tricky&time=900&DateTime=01/01/2027 10:20:00");
            Add(phone, "Maximilianus Longname", "United Kingdom of Great Britain");
            Assert.IsType<MainPage>(phone.Page);
            phone.Go("/AddToLeaderBoardPage.xaml?dl=difficult&time=400&DateTime=01/01/2027 10:30:00");
            Add(phone, "Ann", "Iceland");
            Assert.IsType<MainPage>(phone.Page);

            Grid board = phone.Find<Grid>("numberDrumLeaderBoardGrid");
            // Cells are grouped by Grid row, read left to right by column and joined with "|", so
            // a row of four empty cells reads "|||".
            var rows = board.Children.GroupBy(Grid.GetRow).OrderBy(row => row.Key)
                .Select(row => string.Join("|", row.OrderBy(Grid.GetColumn).Select(cell => ((TextBlock)cell).Text))).ToList();
            // One header row plus a hundred entry rows. The 900-second entry was added first, yet
            // the 400-second one leads, and the long name and country show shortened. The refused
            // empty name never reaches the board.
            Assert.Equal(101, rows.Count);
            Assert.Equal("NAME |COUNTRY |DIFF |TIME ", rows[0]);
            Assert.Equal("Ann |Iceland |difficult |400 ", rows[1]);
            Assert.Equal("Maximilianus |United Kingdom |tricky |900 ", rows[2]);
            Assert.All(rows.Skip(3), row => Assert.Equal("|||", row));
        }

        [Fact]
        public void AnUnreachableLeaderBoardIsSaidAndThePageStays()
        {
            var phone = new Phone();
            phone.Go("/AddToLeaderBoardPage.xaml?dl=easy&time=300&DateTime=01/01/2027 10:00:00");
            IWebProxy server = WebRequest.DefaultWebProxy;
            // FreePort releases the port it finds, so the proxy points at nothing listening and
            // the request fails. The finally block restores the server's proxy for later tests.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + LeaderBoardServer.FreePort());
            try
            {
                Add(phone, "Ann", "Iceland");
            }
            finally
            {
                WebRequest.DefaultWebProxy = server;
            }

            Assert.Equal("The leaderboard could not be reached. Please try again.", phone.Text("message"));
            Assert.IsType<AddToLeaderBoardPage>(phone.Page);
        }
    }
}
