/*
 * Checks the game's traffic with the score server that Play starts on a local port. It covers
 * registration on first start, the start, defeat and victory reports, play going on while the
 * server is down, per-request failures in WebServiceRequestsManager, and Google Play leaderboard
 * and achievement updates. Requests go out in real time, so RunUntil advances the game in
 * 0.2-second waits against a real-time stopwatch. The server's Registrations and Reports lists are
 * read under a lock on each list. Tests that stop the server start it again on the same port in a
 * finally block, so later tests still reach it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class ScoreServiceTests
{
    /// <summary>
    /// The preference key that holds the registered player id; tests wait for this key to appear as
    /// the sign that registration has finished.
    /// </summary>
    const string ID = "SERVER_PLAYER_ID";

    /// <summary>
    /// A bare action that sets only its response handler. Against the running server it fails with
    /// ERROR_REQUEST, and against a stopped one with ERROR_CONNECTION.
    /// </summary>
    class EmptyAction : AWebServiceAction
    {
        public EmptyAction(Action<ServerResponse> _handler) { OnResponseHandler = _handler; }
    }

    /// <summary>Runs the game until done() or for up to the given real seconds (requests go out in real time).</summary>
    static void RunUntil(Play play, Func<bool> done, double seconds = 20)
    {
        // The loop ends when done() holds or when the real-time limit passes, so an unanswered
        // request ends the wait and leaves the outcome to the caller's assertions.
        Stopwatch watch = Stopwatch.StartNew();
        while (!done() && watch.Elapsed.TotalSeconds < seconds) play.Do("wait 0.2");
    }

    /// <summary>A new game begun on a free land tile that a tap on its screen point reaches.</summary>
    static void Begin(Play play)
    {
        WorldTests.StartWorld(play);
        // Confirms the player's religion 1 owns at least one tile before any tiles are released.
        Assert.NotEqual(0, GameManager.Instance.ReligionsManager.GetReligionTilesCount(1));
    }

    /// <summary>The chosen religions lose every tile; the game's end check at the day's end follows.</summary>
    static void Release(Play play, Func<int, bool> religion)
    {
        // ToList collects the matching tiles before any is released, so the query is not walked
        // while releasing changes the tiles' owners. The wait then lasts until the Restart button
        // shows that the game has ended.
        foreach (MapTile t in GameManager.Instance.Map.MapTiles.Where(t => religion(t.ReligionId)).ToList()) t.ReleaseReligion();
        RunUntil(play, () => Play.IsActive("Restart"));
    }

    static List<string> Reports(string id)
    {
        // Each report becomes "result difficulty version". For example, a defeat here reads "1 90
        // ANDROID".
        lock (Play.Server.Reports) return Play.Server.Reports.Where(r => r.PlayerId == id).Select(r => r.Result + " " + r.Difficulty + " " + r.Ver).ToList();
    }

    [Fact]
    public void TheFirstStartRegistersAndKeepsTheIdASecondStartDoesNot()
    {
        Play play = new Play();
        // The first start registers with no action from the test; the id lands in the preferences
        // once the answer arrives.
        RunUntil(play, () => PlayerPrefs.HasKey(ID));
        string id = PlayerPrefs.GetString(ID);
        lock (Play.Server.Registrations) Assert.Contains(new Registration(int.Parse(id), "ANDROID"), Play.Server.Registrations);
        int registrations = Play.Server.Registrations.Count;

        // Restart keeps the stored id, so no new registration should go out. The three-second wait
        // gives a stray one time to show before the counts are compared.
        play = Play.Restart();
        RunUntil(play, () => Play.Server.Registrations.Count > registrations, 3);
        Assert.Equal(registrations, Play.Server.Registrations.Count);
        Assert.Equal(id, PlayerPrefs.GetString(ID));
    }

    [Fact]
    public void AGameReportsItsStartDefeatAndVictoryWithTheDifficultyDigitsAndTheVersion()
    {
        Play play = new Play();
        RunUntil(play, () => PlayerPrefs.HasKey(ID));
        string id = PlayerPrefs.GetString(ID);
        // The same slider positions are set again after the restart, so both games report the same
        // difficulty field, expected below as 90.
        play.Do("click ToggleSettings", "slide cpu1Slider 0", "slide cpu2Slider 1");
        Begin(play);
        // Losing religion 1's tiles ends the game as a defeat, which adds a start report and a
        // defeat report. Releasing religions 2 and up later ends a game as a victory.
        Release(play, religion => religion == 1);
        RunUntil(play, () => Reports(id).Count == 2);
        play = Play.Restart();
        play.Do("click ToggleSettings", "slide cpu1Slider 0", "slide cpu2Slider 1");
        Begin(play);
        Release(play, religion => religion >= 2);
        RunUntil(play, () => Reports(id).Count == 4);
        Assert.Equal(new[] { "0 90 ANDROID", "1 90 ANDROID", "0 90 ANDROID", "2 90 ANDROID" }, Reports(id));
    }

    [Fact]
    public void WithTheServerDownTheGameGoesOn()
    {
        Play play = new Play();
        RunUntil(play, () => PlayerPrefs.HasKey(ID));
        // With the server stopped, a restarted game must still advance past day 2, and no report
        // for this id reaches the server.
        Play.Server.Stop();
        try
        {
            play = Play.Restart();
            Begin(play);
            play.Do("wait 5");
            Assert.True(GameManager.Instance.Map.DayNo > 2);
            Assert.Empty(Reports(PlayerPrefs.GetString(ID)));
        }
        finally { Play.Server.Start(Play.Server.Port); }
    }

    [Fact]
    public void AnEmptyAnswerOrAConnectionErrorFailsOnlyItsRequest()
    {
        Play play = new Play();
        // A separate manager is used here. The empty action is queued before the registration, to
        // show that one failed request does not keep the next from succeeding.
        WebServiceRequestsManager manager = new WebServiceRequestsManager();
        ServerResponse empty = null, registered = null, refused = null, after = null;
        manager.AddRequest(new EmptyAction(r => empty = r));
        manager.AddRequest(new RegisterWebServiceAction(r => registered = r, "ANDROID"));
        RunUntil(play, () => registered != null);
        Assert.False(empty.Success);
        Assert.Equal(WebServiceErrorCode.ERROR_REQUEST, empty.errorCode);
        Assert.True(registered.Success);

        // The request is refused while the server is down. The registration sent after the restart
        // still succeeds, so a connection error does not stop the manager.
        Play.Server.Stop();
        try
        {
            manager.AddRequest(new EmptyAction(r => refused = r));
            RunUntil(play, () => refused != null);
        }
        finally { Play.Server.Start(Play.Server.Port); }
        manager.AddRequest(new RegisterWebServiceAction(r => after = r, "ANDROID"));
        RunUntil(play, () => after != null);
        Assert.Equal(WebServiceErrorCode.ERROR_CONNECTION, refused.errorCode);
        Assert.True(after.Success);
    }

    [Fact]
    public void GooglePlaySignsInAtStartAndAVictoryGoesToTheLeaderboardTheMenuShows()
    {
        Play play = new Play();
        // GOOGLE_PLAY_ENABLED is 1 right after a fresh start, which shows sign-in happened at
        // startup.
        Assert.Equal(1, PlayerPrefs.GetInt("GOOGLE_PLAY_ENABLED"));
        PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;
        // Clearing the platform's recorded scores and achievements leaves only this game's entries
        // to compare.
        platform.Scores.Clear();
        platform.Achievements.Clear();
        Begin(play);
        Release(play, religion => religion >= 2);
        // A victory posts the final score exactly once to the default leaderboard and sets the
        // level-4 achievement to 100.
        long score = GameManager.Instance.Score.FinalScore;
        Assert.Equal(new[] { score }, platform.Scores[platform.DefaultLeaderboardForUI]);
        Assert.Equal(100, platform.Achievements[GooglePlayServicesWrapper.ACHIEVEMENT_LEVEL_4]);

        // After a restart, the leaderboard UI line prints the stored score in brackets.
        Play again = Play.Restart().Do("click OpenGameCenter");
        Assert.Contains("leaderboard UI: " + platform.DefaultLeaderboardForUI + " [" + score + "]", again.Output.ToString());
    }

    [Fact]
    public void TheFirstStartTileUnlocksTheNewMissionaryAchievement()
    {
        Play play = new Play();
        PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;
        platform.Achievements.Clear();
        Begin(play);
        // Accepting the first start tile alone unlocks the achievement, and IS_FIRST_PLAY then
        // reads 1.
        Assert.Equal(100, platform.Achievements[GooglePlayServicesWrapper.ACHIEVEMENT_NEW_MISSIONARY]);
        Assert.Equal(1, PlayerPrefs.GetInt("IS_FIRST_PLAY"));
    }
}
