/// <summary>
/// Difficulty of a game, cycled in order by GameManager.
/// </summary>
public enum DifficultyLevel
{
    EASY,
    NORMAL,
    HARD
}
