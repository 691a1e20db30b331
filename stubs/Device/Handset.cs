// Stand-in for the phone: starts the app as Android does (its [Application] class, then its launcher
// [Activity]), shows the screen as text with a number on each element a finger can touch, and takes touches.
using System.Reflection;
using Android.App;
using Android.Runtime;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;

namespace StandIn;

public sealed class Handset
{
    readonly Dispatcher _dispatcher;
    readonly Dictionary<int, object> _touchable = [];

    Handset(Dispatcher dispatcher) => _dispatcher = dispatcher;

    /// <summary>True once the app is closed: back from its first page, or quit.</summary>
    public bool Closed { get; private set; }

    static Page Page => Microsoft.Maui.Controls.Application.Current!.Window!.Navigation.NavigationStack[^1];

    public static Handset Start(Assembly app)
    {
        var dispatcher = Dispatcher.Install();
        var types = app.GetTypes();
        var applicationType = types.Single(type => type.GetCustomAttribute<ApplicationAttribute>() != null);
        var activityType = types.Single(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        // The application gets a zero JNI handle and its activity a null Bundle, as on a first
        // launch; on Android the runtime passes the handle of the Java-side object, and an
        // activity recreated after being killed gets its saved state.
        var application = (MauiApplication)Activator.CreateInstance(applicationType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer)!;
        application.OnCreate();
        ((MauiAppCompatActivity)Activator.CreateInstance(activityType)!).OnCreate(null);
        dispatcher.RunUntilIdle();
        return new Handset(dispatcher);
    }

    /// <summary>Starts the app, shows its screen, then carries out each command line until the input ends.</summary>
    public static void CommandLoop(Assembly app, TextReader input, TextWriter output, bool echo)
    {
        var handset = Start(app);
        output.Write(handset.Screen());
        while (!handset.Closed && input.ReadLine() is string line)
        {
            if (line.Trim().Length == 0)
                continue;
            if (echo)
                output.WriteLine("> " + line);
            output.Write(handset.Do(line));
        }
    }

    /// <summary>Carries out one command and returns the screen after it, or what was wrong with it.</summary>
    public string Do(string command)
    {
        var words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        var verb = words.Length > 0 ? words[0] : "";
        var rest = command.Trim().Length > verb.Length ? command.Trim()[verb.Length..].Trim() : "";
        object? target = null;
        if (verb is "tap" or "type" or "pick" or "date"
            && (words.Length < 2 || !int.TryParse(words[1], out var number) || !_touchable.TryGetValue(number, out target)))
            return $"?? no element numbered \"{(words.Length < 2 ? "" : words[1])}\" on this screen\n";
        var text = words.Length > 2 ? words[2] : "";
        if (Alert.Open is { } alert && verb is not ("answer" or "quit"))
            return $"?? answer the alert first: {string.Join(" | ", alert.Answers)}\n";

        switch (verb, target)
        {
            case ("tap", Button button):
                button.SendClicked();
                break;
            case ("tap", ImageButton imageButton):
                imageButton.SendClicked();
                break;
            // A tap on a list row only sets SelectedItem; no gesture recognizer or visual state
            // inside the row runs, as it would for a finger on a device.
            case ("tap", (CollectionView list, object item)):
                list.SelectedItem = item;
                break;
            case ("type", Entry entry):
                // Typing sets the whole text at once and does not focus the entry, so the app sees
                // one TextChanged rather than one per key, and Completed is never raised.
                entry.Text = text;
                break;
            case ("type", Editor editor):
                editor.Text = text;
                break;
            case ("pick", Picker picker):
                var index = picker.ItemsSource?.IndexOf(text) ?? -1;
                if (index < 0)
                    return $"?? \"{text}\" is not a choice of this picker\n";
                picker.SelectedIndex = index;
                break;
            case ("date", DatePicker datePicker):
                if (!DateTime.TryParseExact(text, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out var date))
                    return "?? a date is written yyyy-mm-dd\n";
                datePicker.Date = date;
                break;
            case ("answer", _):
                if (Alert.Open is not { } open)
                    return "?? no alert is open\n";
                if (!open.Answers.Contains(rest))
                    return $"?? answer one of: {string.Join(" | ", open.Answers)}\n";
                open.Answer(rest);
                break;
            case ("back", _):
                var navigation = Page.Navigation;
                if (!Page.SendBackButtonPressed())
                {
                    // On a phone, back from the first page leaves the activity; here it only marks
                    // the handset closed, and no page or application event runs.
                    if (navigation.NavigationStack.Count > 1)
                        navigation.PopAsync();
                    else
                        Closed = true;
                }
                break;
            case ("quit", _):
                Closed = true;
                break;
            case ("tap" or "type" or "pick" or "date", _):
                return $"?? element {words[1]} does not take \"{verb}\"\n";
            default:
                return "?? commands: tap N | type N text | pick N choice | date N yyyy-mm-dd | answer choice | back | quit\n";
        }
        _dispatcher.RunUntilIdle();
        return Closed ? "(the app is closed)\n" : Screen();
    }

    /// <summary>The screen as text: the page, its open alert, and what the app asked of the phone since.</summary>
    public string Screen()
    {
        _touchable.Clear();
        var lines = new List<string> { $"=== {Page.Title} ===" };
        foreach (var child in Page.GetVisualChildren())
            Render(child, lines, "");
        if (Alert.Open is { } alert)
        {
            lines.Add($"--- {alert.Title} ---");
            if (alert.Message != null)
                lines.Add(alert.Message);
            lines.Add("answer: " + string.Join(" | ", alert.Answers));
        }
        lines.AddRange(Phone.TakeRequests().Select(request => ">> " + request));
        return string.Join('\n', lines) + "\n";
    }

    void Render(Element element, List<string> lines, string indent)
    {
        switch (element)
        {
            case HorizontalStackLayout row:
                var text = string.Join("", row.GetVisualChildren().Select(Inline)
                    .Aggregate(new List<string>(), (pieces, piece) => [.. pieces, pieces.Count > 0 && piece.StartsWith('[') && !pieces[^1].EndsWith(' ') ? " " + piece : piece])).TrimEnd();
                if (text.Trim().Length > 0)
                    lines.Add(indent + text);
                break;
            case CollectionView list when list.ItemViews.Count > 0:
                foreach (var (item, view) in list.ItemViews)
                {
                    var itemLines = new List<string>();
                    Render(view, itemLines, "");
                    if (itemLines.Count == 0)
                        itemLines.Add(""); // a phone shows an empty row too
                    var mark = list.SelectionMode == SelectionMode.None ? "" : $"[{Number((list, item))}] ";
                    for (var i = 0; i < itemLines.Count; i++)
                        lines.Add(indent + (i == 0 ? mark : "  ") + itemLines[i].Trim());
                }
                break;
            case Layout or ContentView or CollectionView:
                foreach (var child in element.GetVisualChildren())
                    Render(child, lines, indent);
                break;
            default:
                var inline = Inline(element).TrimEnd();
                if (inline.Trim().Length > 0)
                    lines.Add(indent + inline);
                break;
        }
    }

    string Inline(Element element) => element switch
    {
        Label label => label.Text ?? "",
        Button button => $"[{Number(button)} {button.Text}] ",
        ImageButton image => $"[{Number(image)} image {image.Source}] ",
        Entry entry => $"[{Number(entry)} {entry.Placeholder}: {entry.Text}]{(entry.IsFocused ? " (focused)" : "")} ",
        Editor editor => $"[{Number(editor)} {editor.Placeholder}: {editor.Text}] ",
        Picker picker => $"[{Number(picker)} {picker.Title}: {picker.SelectedItem ?? "-"}] (choices: {string.Join(" | ", picker.ItemsSource?.Cast<object>() ?? [])}) ",
        DatePicker date => $"[{Number(date)} date: {date.Date:yyyy-MM-dd}] ",
        Line => "----------",
        _ => string.Concat(element.GetVisualChildren().Select(Inline)),
    };

    int Number(object touchable)
    {
        var number = _touchable.Count + 1;
        _touchable[number] = touchable;
        return number;
    }
}
