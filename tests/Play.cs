using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the example's own start, with its output captured and its saved values in a file
/// of its own; saved values may be given before the start.
/// </summary>
public sealed class Play : IDisposable
{
    readonly string prefs = Path.GetTempFileName();
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    public readonly Session Session;

    public Play(params string[] saved)
    {
        File.WriteAllLines(prefs, saved.Select(s => s.Replace('=', '\t')));
        Console.SetOut(output);
        Steamworks.SteamUserStats.ResetAllStats(true);
        Session = new Session(prefs);
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    public string Run(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands)
        {
            Session.Execute(command);
        }
        return output.ToString().Substring(start);
    }

    /// <summary>The lines of show, each text as "NAME: TEXT (alpha A)".</summary>
    public List<string> Show()
    {
        return Run("show").Split('\n').Select(l => l.TrimEnd('\r')).ToList();
    }

    /// <summary>The value of one field as inspect prints it, from the first component that has it.</summary>
    public string Field(string name, string field)
    {
        string line = Run("inspect " + name).Split('\n').FirstOrDefault(l => l.TrimStart().StartsWith(field + ": "));
        return line?.Trim().Substring(field.Length + 2).TrimEnd('\r');
    }

    public string Pref(string key)
    {
        string line = Run("prefs").Split('\n').FirstOrDefault(l => l.StartsWith(key + " = "));
        return line?.Substring(key.Length + 3).TrimEnd('\r');
    }

    /// <summary>From the start to a map's play, with the tutorials already done.</summary>
    public static Play InMap(string map, int index, params string[] saved)
    {
        Play play = new Play(new[] { "TutorialInitated=true", "MouseTutorial=1", "hintTutorialComplete=1", "UnlockedMapIndex" + index + "=" + map }.Concat(saved).ToArray());
        play.Run("click Start", "wait 2", "click " + map, "wait 3", "click Ready", "wait 8");
        return play;
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefs);
    }
}
