using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A game
/// </summary>
public abstract class AGame
{
    protected int playersCount;

    protected PlayersManager playersManager;
    /// <summary>
    /// The players manager.
    /// </summary>
    public PlayersManager PlayersManager { get { return this.playersManager; } }

    #region Constructors
    /// <summary>
    /// Creates a <see cref="AGame"/>.
    /// </summary>
    protected AGame()
    {}

    #endregion

    #region Public Methods

    /// <summary>
    /// Initialize it with the specified playersCount.
    /// </summary>
    /// <param name="_playerCount">Players count.</param>
    public virtual void Initialize(int _playerCount)
    {
        this.playersCount = _playerCount;
        this.playersManager = new PlayersManager();
        Sync.getInstance().Initialize(this.playersManager);
    }

    /// <summary>
    /// Gets the players of each type.
    /// </summary>
    /// <returns>The player types.</returns>
    public virtual List<int> GetPlayerTypes()
    {
        return new List<int>();
    }

    /// <summary>
    /// Updates the turn.
    /// </summary>
    public void UpdateTurn()
    {
        this.playersManager.UpdateLocalPlayersTurn();
    }

    #endregion
}
