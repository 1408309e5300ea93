/*
 * Fires a weapon at a tile and area when the turn resolves, but only if the religion's gold still
 * covers the base cost then. Otherwise nothing happens, and process returns true in both cases.
 */
using UnityEngine;

using System.Collections.Generic;

public class UseWeaponPlayerAction : PlayerAction
{
    private Player player;
	private BuildingModel weapon;
	private MapTile mapTile;
	private HashSet<MapTile> area;
    public UseWeaponPlayerAction(Player _player, BuildingModel _building, MapTile _tile,HashSet<MapTile> _area)
    {
        player = _player;
		weapon = _building;
		mapTile = _tile;
		area = _area;
    }

    public override bool process()
    {

        int cost = weapon.GetCost(0);

        if(cost<=player.Controller.Religion.Gold )
        {
			player.Controller.Religion.Gold -= weapon.GetCost(0);
			GameManager.Instance.AttacksManager.CreateAttack(player.Controller.Religion.Id,mapTile,area,weapon);
			InfoLog.AddLogItem(LogType.ATTACKING,"Performing attack.",player.Controller.Religion.Id);
        
        }

        return true;
    }
}
