using System.Text.RegularExpressions;
using Microsoft.Maui.Storage;
using StandIn;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace myEMSInfo.Tests;

/// <summary>A user at the phone: starts the app on a data folder of its own and touches what the screen shows.</summary>
sealed class User
{
    readonly Handset _handset;

    User(Handset handset)
    {
        _handset = handset;
        Screen = handset.Screen();
    }

    public string Screen { get; private set; }

    public string DataFolder => FileSystem.AppDataDirectory;

    /// <summary>Starts the app as the phone does; seed first stores records through the app's LocalDbService.</summary>
    public static User Start(Func<LocalDbService, Task>? seed = null, string? folder = null)
    {
        // Start sets a process-wide variable, which is why tests run one at a time. A new temp
        // folder gives every test an empty database.
        Environment.SetEnvironmentVariable(FileSystem.AppDataVariable, folder ?? Directory.CreateTempSubdirectory("myEMSInfo").FullName);
        // Seeding finishes before the app starts, so the first screen already lists the records.
        seed?.Invoke(new LocalDbService()).Wait();
        return new User(Handset.Start(typeof(MainApplication).Assembly));
    }

    public User Tap(string text, int nth = 1) => Run($"tap {Find(text, nth)}");

    /// <summary>
    /// The trailing colon keeps a placeholder from matching a longer one that starts with it.
    /// </summary>
    public User Type(string placeholder, string text) => Run($"type {Find(placeholder + ":")} {text}");

    public User Pick(string title, string choice) => Run($"pick {Find(title + ":")} {choice}");

    public User Date(string date, int nth = 1) => Run($"date {Find("date:", nth)} {date}");

    public User Answer(string answer) => Run("answer " + answer);

    public User Back() => Run("back");

    /// <summary>The number of the nth control whose text starts with text, or of the nth list item that shows it.</summary>
    int Find(string text, int nth = 1)
    {
        // "[4] Alice" is a list item, matched by containing the text. "[4 Name: x]" is a control,
        // matched by its start.
        var numbers = Regex.Matches(Screen, @"\[(\d+)(\] (?<item>.*)| (?<control>[^\]\n]*))")
            .Where(match => match.Groups["item"].Success ? match.Groups["item"].Value.Contains(text) : match.Groups["control"].Value.StartsWith(text))
            .Select(match => match.Groups[1].Value)
            .ToList();
        Assert.True(numbers.Count >= nth, $"\"{text}\" is not on the screen:\n{Screen}");
        return int.Parse(numbers[nth - 1]);
    }

    User Run(string command)
    {
        Screen = _handset.Do(command);
        // A screen starting with "??" means the handset refused the command.
        Assert.False(Screen.StartsWith("??"), command + ": " + Screen);
        return this;
    }
}
