// Stands in for the phone that runs NumberDrum, and plays its part only: it starts App at
// /MainPage.xaml, prints the screen as text and takes the player's commands from its input:
//   tap <text>                  taps the enabled Button whose Content (or x:Name) that is
//   pick <picker> <item>        selects an item of an enabled ListPicker
//   type <textbox> <text ...>   types into a TextBox
//   quit                        closes the app, as the end of the input does
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using WelraTor.NumberDrum;

var dispatcher = new DispatcherSynchronizationContext();
SynchronizationContext.SetSynchronizationContext(dispatcher);
try
{
    App app = new App();
    dispatcher.Post(state => PhoneApplicationService.Current.RaiseLaunching(), null);
    app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
    while (true)
    {
        dispatcher.Run(TimeSpan.FromSeconds(5));
        Console.WriteLine();
        foreach (string line in Lines(app.RootFrame.Content).Where(line => line != ""))
            Console.WriteLine(line);
        Console.Write("> ");
        string command = Console.ReadLine();
        if (command == null || command.Trim() == "quit")
            break;
        string answer = Do(app.RootFrame.Content, command.Trim().Split(' ', 2), dispatcher);
        if (answer != "")
            Console.WriteLine(answer);
    }
    dispatcher.Post(state => PhoneApplicationService.Current.RaiseClosing(), null);
    dispatcher.Run(TimeSpan.FromSeconds(5));
}
catch (Exception exception)
{
    // Unhandled by the app: the phone ends it.
    Console.Error.WriteLine("NumberDrum ended on an unhandled exception: " + exception);
    return 1;
}
return 0;

// Carries out one command on the page; the app's own code runs on the dispatcher.
static string Do(object page, string[] words, DispatcherSynchronizationContext dispatcher)
{
    List<object> elements = Tree(page).ToList();
    string[] nameAndRest = words.Length > 1 ? words[1].Split(' ', 2) : new[] { "" };
    string rest = nameAndRest.Length > 1 ? nameAndRest[1] : "";
    switch (words[0])
    {
        case "tap":
            Button button = elements.OfType<Button>().FirstOrDefault(b => words.Length > 1 && (words[1] == b.Content as string || words[1] == b.Name));
            if (button == null || !button.IsEnabled)
                return button == null ? "No button " + (words.Length > 1 ? words[1] : "") + " here." : words[1] + " is disabled.";
            dispatcher.Post(state => button.Tap(), null);
            return "";
        case "pick":
            ListPicker picker = elements.OfType<ListPicker>().FirstOrDefault(p => p.Name == nameAndRest[0]);
            if (picker == null || !picker.IsEnabled || !picker.Items.Contains(rest))
                return picker == null ? "No picker " + nameAndRest[0] + " here." : !picker.IsEnabled ? nameAndRest[0] + " is disabled." : nameAndRest[0] + " holds no " + rest + ".";
            dispatcher.Post(state => picker.SelectedItem = rest, null);
            return "";
        case "type":
            TextBox textBox = elements.OfType<TextBox>().FirstOrDefault(t => t.Name == nameAndRest[0]);
            if (textBox == null || !textBox.IsEnabled)
                return textBox == null ? "No text box " + nameAndRest[0] + " here." : nameAndRest[0] + " is disabled.";
            dispatcher.Post(state => textBox.Text = rest, null);
            return "";
        default:
            return "Commands: tap <text>, pick <picker> <item>, type <textbox> <text>, quit.";
    }
}

static IEnumerable<object> Tree(object element)
{
    IEnumerable<object> children = element is Panel panel ? panel.Children : element is ContentControl control && control.Content != null ? new[] { control.Content } : new object[0];
    return new[] { element }.Concat(children.SelectMany(Tree));
}

// The screen as text: a horizontal StackPanel on one line, a Grid a line per row with its cells in
// column order, other panels a line per child.
static IEnumerable<string> Lines(object element)
{
    switch (element)
    {
        case TextBlock textBlock:
            return new[] { textBlock.Text };
        case Button button:
            return new[] { "[" + button.Content + (button.IsEnabled ? "]" : " (disabled)]") };
        case ListPicker picker:
            return new[] { picker.Name + "=" + picker.SelectedItem + " {" + string.Join(" ", picker.Items) + "}" };
        case TextBox textBox:
            return new[] { textBox.Name + "=[" + textBox.Text + "]" };
        case StackPanel stackPanel when stackPanel.Orientation == Orientation.Horizontal:
            return new[] { Text(stackPanel.Children) };
        case Grid grid:
            // In a grid with columns each cell is padded to its column's width, so that the board
            // reads as a table.
            var rows = grid.Children.GroupBy(Grid.GetRow).OrderBy(row => row.Key).Select(row => row.OrderBy(Grid.GetColumn).ToList()).ToList();
            var widths = rows.Where(row => row.Count > 1).SelectMany(row => row).GroupBy(Grid.GetColumn).ToDictionary(column => column.Key, column => column.Max(cell => Text(new[] { cell }).Length));
            return rows.SelectMany(row => row.Count == 1 ? Lines(row[0])
                : grid.ColumnDefinitions.Count < 2 ? new[] { Text(row) }
                : new[] { string.Join(" ", row.Select(cell => Text(new[] { cell }).PadRight(widths[Grid.GetColumn(cell)]))).TrimEnd() });
        case Panel panel:
            return panel.Children.SelectMany(Lines);
        case ContentControl control:
            return Lines(control.Content);
        default:
            return new string[0];
    }
}

static string Text(IEnumerable<UIElement> elements)
{
    return string.Join(" ", elements.SelectMany(Lines).Where(line => line != "")).Trim();
}
