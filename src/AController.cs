/*
 * Base class for anything that drives a player. Initialize must run before Religion or Player are
 * read, because both stay null until then. TurnUpdate advances the player's turn by default.
 */
using UnityEngine;

public abstract class AController
{
    protected Religion religion;
    protected Player player;

    protected AController()
    {
    }
    
    public Religion Religion
    {
        get 
        {
            return religion;
        }
    }
    
    public Player Player
    {
        get
        {
            return player;
        }
    }

    
    public virtual void Initialize(Religion _religion, Player _player)
    {
        religion = _religion;
        player = _player;
    }

    public virtual void TurnUpdate()
    {
        player.NextTurn();
    }

	public virtual void Destroy()
	{
		
	}
}
