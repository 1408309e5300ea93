/// <summary>
/// Index of a player in GameSettings' difficulty levels; LocalGame also uses it as the player type.
/// </summary>
public enum PlayerIndex
{
    PLAYER_1 = 0,
    PLAYER_2 = 1,
    CPU = 2
}
