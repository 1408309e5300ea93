using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents a local game between player and several CPU players.
/// </summary>
public class LocalGame : AGame
{
    #region Constructors
    /// <summary>
    /// Creates a <see cref="LocalGame"/>.
    /// </summary>
    public LocalGame() : base() 
    {}
    #endregion

    #region Public Methods
    /// <summary>
    /// Gets the players of each type.
    /// </summary>
    /// <returns>The player types.</returns>
    public override List<int> GetPlayerTypes()
    {
        List<int> _types = new List<int>();
        _types.Add((int)PlayerIndex.PLAYER_1);
        _types.Add((int)PlayerIndex.PLAYER_2);
        for (int i = (int)PlayerIndex.PLAYER_2 + 1; i < this.playersCount; i++)
        {
            _types.Add((int)PlayerIndex.CPU);
        }

        return _types;
    }
    #endregion
}
