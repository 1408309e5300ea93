/// <summary>
/// Two kinds of terrain a value can name: land or water.
/// </summary>
public enum TerrainType
{
    LAND,
    WATER
}
