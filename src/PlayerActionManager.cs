/*
 * Stores queued actions per turn id in the order they were added. getPlayerActions hands out a
 * turn's list once and removes it, so a second call for that turn returns an empty list. Actions
 * added for that turn afterwards start a new list.
 */
using UnityEngine;

using System.Collections.Generic;

public class PlayerActionManager
{
    private Dictionary<int, List<PlayerAction>> turnToActions;

    public PlayerActionManager()
    {
        turnToActions= new Dictionary<int, List<PlayerAction>>();
    }

    public void add(PlayerAction playerAction, int turnId) 
    {
        if (!turnToActions.ContainsKey(turnId))
        {
            turnToActions.Add(turnId, new List<PlayerAction>());
        }
        turnToActions[turnId].Add(playerAction);
    }

    public List<PlayerAction> getPlayerActions(int turnId)
    {
        if (!turnToActions.ContainsKey(turnId))
        {
            return new List<PlayerAction>();
        }

        List<PlayerAction> list = turnToActions[turnId];
        turnToActions.Remove(turnId);

        return list;
    }
}
