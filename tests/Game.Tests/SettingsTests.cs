/*
 * Round-trips GameSettings through the preferences file, checking that map size, CPU count and
 * each player's difficulty level survive. It also checks that SaveHelper's string packing returns
 * ints, floats, enum names and negative numbers as written.
 */
using Xunit;

public class SettingsTests
{
    [Fact]
    public void GameSettingsSurviveSaveAndLoad()
    {
        new Play();
        GameSettings settings = new GameSettings();
        settings.NextMapSize();
        settings.NextCpuPlayers();
        // An uneven level such as 0.8123 makes the exact comparison after loading catch any
        // rounding or snapping to preset steps.
        settings.SetPlayerDifficultyLevel(1, 0.8123f);
        settings.Save();

        GameSettings loaded = new GameSettings();
        loaded.Load();
        Assert.Equal(settings.MapSize, loaded.MapSize);
        Assert.Equal(settings.CPUPlayers, loaded.CPUPlayers);
        Assert.Equal(0.8123f, loaded.GetPlayerDifficultyLevel(1));
        Assert.Equal(settings.GetPlayerDifficultyLevel(0), loaded.GetPlayerDifficultyLevel(0));
    }

    [Fact]
    public void SaveHelperKeepsNumbersAndEnumsApart()
    {
        string data = SaveHelper.BuildStringData(7, 0.1f, TerrainType.WATER, -3);
        string[] parts = SaveHelper.ExtractStringData(data);
        Assert.Equal(7, int.Parse(parts[0]));
        Assert.Equal(0.1f, float.Parse(parts[1]));
        Assert.Equal(TerrainType.WATER, (TerrainType)System.Enum.Parse(typeof(TerrainType), parts[2]));
        Assert.Equal(-3, int.Parse(parts[3]));
    }
}
