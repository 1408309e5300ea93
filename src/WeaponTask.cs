/*
 * Fires the weapon that GetMostExpensiveWeaponWithinGold returns for the current gold at the
 * religion named by closestEnemyReligionId. The target is the first enemy tile holding a building
 * with an expansion type. If there is none, it is the first enemy tile far enough from some tile
 * of the AI's own religion. The hit area is the target plus the tiles GetMapArea adds. Returns
 * false when there is no weapon or no target.
 */
using UnityEngine;
using System.Collections.Generic;
public class WeaponTask: AITask{
    public HashSet<MapTile> boarderTiles;
	//tiles near player religion
    public HashSet<MapTile> threatenedTiles;
	//tiles threatened by enemy
    public int closestEnemyReligionId;
    public HashSet<MapTile> closestEnemyTiles;
	//closest enemy tiles
    public WeaponTask(AController controller):base(controller) {

    }

    public override bool ProcessTask()
    {
		//get best weapon
		BuildingModel weapon = BuildingsManager.Instance.GetMostExpensiveWeaponWithinGold (controller.Player.Religion.Gold);
		if(weapon == null ){
			Debug.Log ("Can't buy weapon");
			return false;
		}
		MapTile target = null;
		if(target == null ){
			HashSet<MapTile> enemyTiles = GameManager.Instance.ReligionsManager.GetReligionTiles(this.closestEnemyReligionId);
			HashSet<MapTile> playerTiles = GameManager.Instance.ReligionsManager.GetReligionTiles(this.controller.Player.Religion.Id);
			foreach(MapTile tile in enemyTiles){
				if(tile.Building != null&&tile.Building.ExpansionType!=ExpansionType.NONE)
				{
					Debug.Log ("found building XXXXXXXXXXXXXX");
					target = tile;
					break;
				}
			}

			if(target == null ){
				foreach(MapTile enemyTile in enemyTiles){
					foreach(MapTile playerTile in playerTiles){
						// An enemy tile qualifies once it lies farther than weapon.Area * 13 from
						// at least one player tile; for Area 2 that means more than 26 units.
						if((enemyTile.Position-playerTile.Position).magnitude > weapon.Area*13){
							target = enemyTile;
							break;
						}
					}
					if(target != null ){
						break;
					}
				}
			}
		}


		if(target == null ){
			Debug.Log ("Can't find proper place");

			return false;
		}
		HashSet<MapTile> area = new HashSet<MapTile>();
		area.Add(target);
		WorldMap.GetMapArea(ref area, target, weapon.Area);

		Debug.Log ("Performing attack");
		Sync.getInstance().addPlayerAction(new UseWeaponPlayerAction(this.controller.Player, weapon,target,area),controller.Player.CurrentTurn);
       return true;
    }
}
