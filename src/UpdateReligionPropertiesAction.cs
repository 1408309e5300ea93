/*
 * Applies development tree changes when the turn resolves. The god token cost is subtracted then,
 * and the religion data computed when the action was queued is set through ReligionsManager.
 */
using UnityEngine;

public class UpdateReligionPropertiesAction : PlayerAction
{
    private ReligionData newData;
    private Player player;

	private int cost;
    public UpdateReligionPropertiesAction(Player _player, ReligionData _data,int _cost)
    {
        newData = _data;
		cost = _cost;
        player = _player;
    }

    public override bool process()
    {
		player.Controller.Religion.GodTokens-=cost;
		GameManager.Instance.ReligionsManager.SetReligionProperties(player, newData);
		InfoLog.AddLogItem(LogType.TREE_ACTION,"Parameters expanded",player.Controller.Religion.Id);
        return true;

    }
}
