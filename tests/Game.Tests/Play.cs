// Test helpers: the program as the host joins it (scene setup, "Preloader" level, typed commands),
// with the saved settings kept in a file of the tests' own.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
    public readonly StringWriter Output = new StringWriter();
    public readonly Host Host;

    /// <summary>The score server stand-in that the game talks to, on a free port, for the whole test run.</summary>
    public static readonly ScoreServer Server = new ScoreServer();

    static Play()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".prefs"));
        Server.Start(0);
        Environment.SetEnvironmentVariable("GAMESTATS_URL", "http://127.0.0.1:" + Server.Port + "/gamestats.php?action=");
    }

    /// <summary>Starts the program afresh; with tutorialPlayed the tutorial is already behind the player.</summary>
    public Play(bool tutorialPlayed = true) : this(true, tutorialPlayed) { }

    Play(bool fresh, bool tutorialPlayed)
    {
        Console.SetOut(Output);
        // What a new process would not carry over from the program before: its running world and paused game time.
        if (GameManager.Instance != null) GameManager.Instance.Map.StopGame();
        GameTime.TimeScale = 1f;
        if (fresh)
        {
            PlayerPrefs.DeleteAll();
            if (tutorialPlayed) PlayerPrefs.SetInt("TutorialPlayed", 1);
        }
        // A new process: what the program before kept across level loads (DontDestroyOnLoad) is gone.
        foreach (GameObject go in Engine.SceneObjects) UnityEngine.Object.DestroyImmediate(go);
        Host = new Host(Output);
    }

    /// <summary>Starts the program again with what it has kept.</summary>
    public static Play Restart()
    {
        return new Play(false, false);
    }

    public Play Do(params string[] commands)
    {
        foreach (string command in commands) Host.Execute(command);
        return this;
    }

    public static bool IsActive(string name)
    {
        return Engine.SceneObjects.Any(go => go.name == name && go.activeInHierarchy);
    }

    public static T Find<T>(string name) where T : Component
    {
        return Host.Find(name).GetComponent<T>();
    }

    /// <summary>Runs the game a second at a time, for at most the given seconds, until the condition holds.</summary>
    public Play Until(Func<bool> condition, int seconds = 60)
    {
        for (int i = 0; i < seconds && !condition(); i++) Do("wait 1");
        return this;
    }

    public static string Text(string name)
    {
        return Find<UILabel>(name).text;
    }

    /// <summary>The info log's entries: each item's label.</summary>
    public static UILabel[] Log()
    {
        return Find<Transform>("logsNode").GetComponentsInChildren<LogItem>().Select(i => SceneSetup.Get<UILabel>(i, "text")).ToArray();
    }

    /// <summary>What one command prints.</summary>
    public string Print(string command)
    {
        int start = Output.GetStringBuilder().Length;
        Do(command);
        return Output.ToString().Substring(start);
    }

    /// <summary>The tiles listing's entries ("42", "43*", "44+") of one owner ("free land", "religion 1 (yours)"...), or of every owner.</summary>
    public string[] Tiles(string owner = null)
    {
        return Print("tiles").Split('\n').Where(l => owner == null ? l.Contains(": ") : l.StartsWith(owner + ": "))
            .SelectMany(l => l.Substring(l.IndexOf(": ") + 2).Trim().Split(' ')).ToArray();
    }

    /// <summary>A listing entry's tile number.</summary>
    public static int Id(string entry)
    {
        return int.Parse(entry.TrimEnd('*', '+'));
    }

    /// <summary>A new game up to the choice of the start tile.</summary>
    public Play NewGame()
    {
        return Do("click StartGame", "wait 2", "click StartInfoClosed", "wait 1");
    }
}
