/*
 * Holds settings for water generation: a pond count and the minimum and maximum water strength.
 */
using UnityEngine;

public struct TerrainGenerationData
{
    public int WaterPonds;
    public int WaterStrengthMin;
    public int WaterStrengthMax;

    public TerrainGenerationData(int _waterPonds, int _waterStrengthMin, int _waterStrengthMax)
    {
        WaterPonds = _waterPonds;
        WaterStrengthMin = _waterStrengthMin;
        WaterStrengthMax = _waterStrengthMax;
    }
}
