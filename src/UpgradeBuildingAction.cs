/*
 * Raises a tile's building level by one when its turn resolves and charges the religion for it.
 */
using UnityEngine;

public class UpgradeBuildingAction : PlayerAction
{
    private BuildingModel model;
    private Player player;
    private MapTile mapTile;
    
    public UpgradeBuildingAction(Player _player, BuildingModel _model, MapTile _tile)
    {
        player = _player;
        mapTile = _tile;
        model = _model;
    }

    public override bool process()
    {
        mapTile.BuildingLevel++;
        // The level is raised first, so the charge is the cost of the new level: going from level
        // 0 to 1 charges GetCost(1).
        player.Controller.Religion.Gold -= model.GetCost(mapTile.BuildingLevel);
		InfoLog.AddLogItem(LogType.UPGRADE,"Upgraded "+model.Name,player.Controller.Religion.Id);
        return true;
    }

}
