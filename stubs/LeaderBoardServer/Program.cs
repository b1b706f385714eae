// Stands in for the game's leaderboard web server at http://leaderboard.example/. It keeps the entries
// that the app adds for the life of the process and answers the board that MainPage reads, fastest
// first. Start it with --urls http://127.0.0.1:<port>; the app reaches it through the HTTP proxy setting.
using System.Xml.Linq;

var entries = new List<Entry>();
WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
WebApplication app = builder.Build();

app.MapGet("/AddToNumberDrumLeaderBoard.aspx", (HttpRequest request) =>
{
    string name = request.Query["Name"].ToString();
    if (name == "" || !int.TryParse(request.Query["TimeInSeconds"], out int timeInSeconds))
        return Results.BadRequest();
    lock (entries)
        entries.Add(new Entry(request.Query["Difficulty"].ToString(), name, request.Query["Country"].ToString(), timeInSeconds));
    return Results.Text("OK");
});

IResult Board()
{
    lock (entries)
    {
        var board = new XElement("NumberDrumLeaderBoard", entries.OrderBy(entry => entry.TimeInSeconds).Take(100).Select((entry, index) =>
            new XElement("Entry",
                new XAttribute("ID", index + 1),
                new XAttribute("Difficulty", entry.Difficulty),
                new XAttribute("Name", entry.Name),
                new XAttribute("Country", entry.Country),
                new XAttribute("TimeInSeconds", entry.TimeInSeconds))));
        return Results.Text(board.ToString(), "text/xml");
    }
}

app.MapGet("/NumberDrumLeaderBoardData.aspx", Board);
app.MapGet("/NumberDrumLeaderBoardData.xml", Board);
app.Run();

record Entry(string Difficulty, string Name, string Country, int TimeInSeconds);
