/*
 * Maps a difficulty level to generation settings: the number of religions, a recursion level, and
 * the water pond parameters used for terrain.
 */
using UnityEngine;

public static class DifficultyLevelSettings
{
    /// <summary>
    /// EASY gives 1, NORMAL gives 2, and any other level gives 3.
    /// </summary>
    public static int GetReligionsForDifficultyLevel(DifficultyLevel _level)
    {
        if (_level == DifficultyLevel.EASY)
            return 1;
        if (_level == DifficultyLevel.NORMAL)
            return 2;
        return 3;
    }

    /// <summary>
    /// Returns 5 for every level, so difficulty has no effect on this value.
    /// </summary>
    public static int GetRecursionLevelForDifficultyLevel(DifficultyLevel _level)
    {
        if (_level == DifficultyLevel.EASY)
            return 5;
        if (_level == DifficultyLevel.NORMAL)
            return 5;
        return 5;
    }

    public static TerrainGenerationData GetTerrainGenerationDataForDifficultyLevel(DifficultyLevel _level)
    {
        TerrainGenerationData data = new TerrainGenerationData();

        if (_level == DifficultyLevel.EASY)
        {
            data.WaterPonds = 3;
            data.WaterStrengthMax = 20;
            data.WaterStrengthMin = 5;
        }
        else if (_level == DifficultyLevel.NORMAL)
        {
            data.WaterPonds = 5;
            data.WaterStrengthMax = 25;
            data.WaterStrengthMin = 8;
        }
        else
        {
            // Same as NORMAL except that the minimum water strength drops from 8 to 5.
            data.WaterPonds = 5;
            data.WaterStrengthMax = 25;
            data.WaterStrengthMin = 5;
        }

        return data;
    }
}
