/// <summary>
/// Kind of an InfoLog entry; picks the entry's icon. Hides UnityEngine.LogType in the game's code.
/// </summary>
public enum LogType
{
    INFO,
    EXPANSION,
    STRENGTHENED,
    TREE_ACTION,
    DEFEATED,
    DEFENDING,
    ATTACKING,
    UPGRADE
}
