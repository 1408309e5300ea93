using UnityEngine;

/// <summary>
/// Represents a multiplayer game between several players.
/// </summary>
public class MultiplayerGame : AGame
{
    #region Constructors
    /// <summary>
    /// Creates a <see cref="MultiplayerGame"/>.
    /// </summary>
    public MultiplayerGame() : base()
    {}
    #endregion
}
