/// <summary>
/// Sounds of the MusicManager, in the order of its clips.
/// </summary>
public enum SoundType
{
    PAGE_TURN,
    COLLECT,
    STAMP,
    GOLD_APPEAR,
    GOD_TOKEN_APPEAR,
    BUILD
}
