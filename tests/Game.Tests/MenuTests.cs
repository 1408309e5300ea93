/*
 * Drives the main menu through the Play helper and checks what it shows. The Continue button
 * appears only after a saved world is in the preferences and the program restarts. The difficulty
 * button cycles, and its sprite follows. The advanced panel edits map size, CPU count and
 * per-player difficulty, and toggling back to the basic panel reapplies the chosen difficulty. The
 * link buttons print their OpenURL lines and sign in before the leaderboard shows. A new Play
 * deletes all preferences first, so no test sees another's settings.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuShowsAndContinueOnlyWithASavedGame()
    {
        new Play();
        Assert.True(Play.IsActive("StartGame"));
        Assert.False(Play.IsActive("Continue"));

        // The saved-world key is written after startup, so the menu sees it only after Restart,
        // which keeps the preferences instead of deleting them.
        PlayerPrefs.SetString("WORLD_DATA", "3|0.5");
        Play.Restart();
        Assert.True(Play.IsActive("Continue"));
    }

    [Fact]
    public void DifficultyCyclesAndItsSpriteFollows()
    {
        Play play = new Play();
        UISprite sprite = Play.Find<UISprite>("difficultyLevel");
        Assert.Equal("Normal", sprite.spriteName);
        // From the default Normal, clicks go Hard, then Easy, then back to Normal. The Easy step
        // also drops the game to one CPU player.
        play.Do("click ChangeDifficulty");
        Assert.Equal(DifficultyLevel.HARD, GameManager.Instance.MainDifficultyLevel);
        Assert.Equal("Hard", sprite.spriteName);
        play.Do("click ChangeDifficulty");
        Assert.Equal("Easy", sprite.spriteName);
        Assert.Equal(1, GameManager.Instance.DifficultySettings.CPUPlayers);
        play.Do("click ChangeDifficulty");
        Assert.Equal("Normal", sprite.spriteName);
    }

    [Fact]
    public void AdvancedSettingsChangeTheGameAndToggleBackAppliesTheDifficulty()
    {
        // The settings object read here is the same instance later clicks change, so each step's
        // effect can be asserted on it directly.
        Play play = new Play().Do("click ToggleSettings");
        GameSettings settings = GameManager.Instance.DifficultySettings;
        Assert.True(Play.IsActive("advancedSettings"));
        Assert.False(Play.IsActive("basicSettings"));

        // One click takes the map size from its default of 1 down to 0, and the small-size marker
        // replaces the large one.
        play.Do("click ToggleMapSize");
        Assert.Equal(0, settings.MapSize);
        Assert.True(Play.IsActive("mapSizeSmall"));
        Assert.False(Play.IsActive("mapSizeLarge"));

        // CPU players go from the default 2 to 3, then wrap round to 1, which hides the second and
        // third CPU rows.
        play.Do("click ToggleCPUPlayers");
        Assert.Equal("3", Play.Find<UISprite>("cpuPlayersSprite").spriteName);
        Assert.True(Play.IsActive("cpu3Object"));
        play.Do("click ToggleCPUPlayers");
        Assert.Equal(1, settings.CPUPlayers);
        Assert.False(Play.IsActive("cpu2Object"));
        Assert.False(Play.IsActive("cpu3Object"));

        play.Do("slide cpu1Slider 1");
        Assert.Equal(1f, settings.GetPlayerDifficultyLevel(0), 3);
        play.Do("slide cpu1Slider 0");
        // With the slider at 0 the first CPU's level reads 0.33, not 0.
        Assert.Equal(0.33f, settings.GetPlayerDifficultyLevel(0), 3);

        // Toggling back discards the advanced edits and restores the current difficulty's values:
        // 2 CPUs, map size 1 and level 0.66.
        play.Do("click ToggleSettings");
        Assert.True(Play.IsActive("basicSettings"));
        Assert.Equal(2, settings.CPUPlayers);
        Assert.Equal(1, settings.MapSize);
        Assert.Equal(0.66f, settings.GetPlayerDifficultyLevel(0), 3);
    }

    [Fact]
    public void LinksOpenAndTheLeaderboardShowsAfterSignIn()
    {
        // Play routes Console output into Output, so the log holds what each of the four clicks
        // printed.
        Play play = new Play().Do("click RateUs", "click OpenFacebook", "click OpenTwitter", "click OpenGameCenter");
        string log = play.Output.ToString();
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.app", log);
        Assert.Contains("OpenURL: https://www.facebook.com/", log);
        Assert.Contains("OpenURL: https://twitter.com/", log);
        // The leaderboard button signs the local user in before the leaderboard UI line is
        // printed.
        Assert.True(Social.localUser.authenticated);
        Assert.Contains("leaderboard UI: YOUR_MAIN_LEADERBOARD_ID", log);
    }
}
