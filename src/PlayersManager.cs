/*
 * Keeps all players in the order they were added and runs per-player operations over that list.
 */
using UnityEngine;

using System.Collections.Generic;

public class PlayersManager
{
	List<Player> players = new List<Player>();
	
	Player localPlayer;
	
	public PlayersManager()
	{

	}
	
	public Player GetPlayer(int _id)
	{
		// _id is the list position given by the order of AddPlayer calls.
		return players[_id];
	}

	public void DisposePlayers(){
		for (int i = 0; i < players.Count; i++){
			players[i].DisposePlayer();
		}
		players.Clear();
	}
	public void InitializePlayers()
	{
		for (int i = 0; i < players.Count; i++)
		{
			players[i].Initialize();
		}
	}
	
	public Player GetLocalPlayer()
	{
		// Cached after the first hit. If several players have a LocalController the last one wins,
		// and a null result is not cached, so the search repeats.
		if (localPlayer == null)
		{
			for (int i = 0; i < players.Count; i++)
			{
				if (players[i].Controller is LocalController)
				{
					localPlayer = players[i];
				}
			}
		}

		return localPlayer;
	}

    public void AddPlayer(Player _player)
    {
        players.Add(_player);
    }

    /// <summary>
    /// IsLocal is true for all but remote players, so CPU turns advance here too.
    /// </summary>
    public void UpdateLocalPlayersTurn()
	{
		for (int i = 0; i < players.Count; i++)
		{
			if (players[i].IsLocal()) 
			{
				players[i].UpdateTurn();
			}
		}
	}
	
	public bool AllPlayersFinished(int _turn)
	{
		for (int i = 0; i < players.Count; i++)
		{
			if (!players[i].PlayerFinishedTurn(_turn))
			{
				return false;
			}
		}
		// An empty player list counts as finished.
		return true;
	}
}
