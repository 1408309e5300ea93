/*
 * Singleton that collects player actions and resolves a turn once every player has finished it.
 * Initialize must supply the players manager before processPlayerActions is called. Adding and
 * processing share one lock. Processing runs the turn's actions in the order they were queued,
 * updates gold and moves to the next turn.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sync
{
    protected PlayerActionManager playerActionManager;

    protected int currentTurnId = 0;

    private static Sync instance;

	PlayersManager playersManager;
	
	object lockActions = new object();

    public int CurrentTurn
    {
        get { return currentTurnId; }
        set{currentTurnId= value;}
    }

    private Sync()
    {
        

        playerActionManager = new PlayerActionManager();
    }
    
    public static Sync getInstance()
    {
        if (instance == null)
        {
            instance = new Sync();
            instance.currentTurnId = 0;
        }
        return instance;
    }
	
	public void Initialize(PlayersManager _playersManager)
	{
		playersManager = _playersManager;
	}

	/// <summary>
	/// Dropping the instance makes the next getInstance start with an empty queue at turn 0.
	/// </summary>
	public void Flush()
	{
		playersManager = null;
		instance = null;
	}

    public void addPlayerAction(PlayerAction playerAction, int turnId)
    {
		lock (lockActions) 
		{
			if(turnId>=currentTurnId){
				// Any action for the current or a later turn is filed under currentTurnId, so it
				// runs at the next resolution; actions for earlier turns are rejected with an
				// error log.
				playerActionManager.add(playerAction, currentTurnId);
			}else{
				Debug.LogError ("Action added for previous state!");
			}
		}
    }

    public bool processPlayerActions()
	{
		lock (lockActions) 
		{
			if (playersManager.AllPlayersFinished(currentTurnId))
			{
				List<PlayerAction> playerActions = playerActionManager.getPlayerActions(currentTurnId);
				foreach (PlayerAction playerAction in playerActions)
				{
					playerAction.process();
				}
				GameManager.Instance.UpdateGold();
				currentTurnId++;


				return true;
			}

			return false;
		}
	}

	//dirty hack to fix error after switching to online mode with Sync ininitalized
	public static void PreloaderLoaded(){
		instance = null;
	}
}
