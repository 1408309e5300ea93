/*
 * Places a building when its turn resolves. At that point it checks again that the religion can
 * pay the base cost and still owns the start tile. If either check fails it does nothing yet still
 * reports success. After paying, it starts a radial or directional expansion from the tile, or
 * logs a strengthening for buildings with neither type.
 */
using UnityEngine;

using System.Collections.Generic;

public class BuildBuildingAction : PlayerAction
{
    private Player player;
    private BuildingModel building;
    private MapTile mapTile;
    /// <summary>
    /// Set only by the four-argument constructor; it is passed with mapTile to the directional
    /// expansion.
    /// </summary>
    private MapTile endTile;
    public BuildBuildingAction(Player _player, BuildingModel _building, MapTile _tile)
    {
        player = _player;
        building = _building;
        mapTile = _tile;
    }

    public BuildBuildingAction(Player _player, BuildingModel _building, MapTile _startTile, MapTile _endTile)
	{
		player = _player;
		building = _building;
		mapTile = _startTile;
		endTile = _endTile;
	}


    //building can be added without expansion it e.g. resource building(mine)
    public override bool process()
    {

        int cost = building.GetCost(0);

        if (cost<=player.Controller.Religion.Gold && mapTile.ReligionId == player.Religion.Id)
        {
            mapTile.AddBuilding(building);
            player.Controller.Religion.Gold -= building.GetCost(0);
            if(building.ExpansionType == ExpansionType.RADIAL)
            {
				// The ownership check above ensures mapTile.ReligionId is the player's religion
				// here.
				GameManager.Instance.Map.ExpansionManager.CreateExpansion(building.ExpansionType, new object[]{mapTile.ReligionId, mapTile, building.Area});
			InfoLog.AddLogItem(LogType.EXPANSION,"Expanding radially",player.Controller.Religion.Id);
            }else if(building.ExpansionType == ExpansionType.DIRECTIONAL){
				HashSet<MapTile> myTiles = new HashSet<MapTile>();
				WorldMap.GetMapArea(ref myTiles, mapTile, building.Area);
				GameManager.Instance.Map.ExpansionManager.CreateExpansion(building.ExpansionType, new object[]{mapTile.ReligionId, mapTile, endTile, building.ExpansionWidth});
			InfoLog.AddLogItem(LogType.EXPANSION,"Expanding directionally",player.Controller.Religion.Id);
			}else{

				InfoLog.AddLogItem(LogType.STRENGTHENED,"Strengthening territory",player.Controller.Religion.Id);
			}
		}

        return true;
    }
}
