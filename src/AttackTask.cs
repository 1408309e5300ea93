/*
 * Picks one tile that lies on the religion's border and is also threatened, then queues an
 * expansion building there for the current turn. Border tiles that already carry buildings are
 * dropped first. The rest are intersected with the threatened set, and the last entry of the list
 * from SortByStrengthAscending is taken. Only radial expansion buildings are offered to
 * getBestBuildingWithinCost, which works against the religion's current gold.
 */
using UnityEngine;
using System.Collections.Generic;
public class AttackTask: AITask{
    /// <summary>
    /// Set by the caller before ProcessTask runs; ProcessTask overwrites it with the set filtered
    /// to tiles without buildings.
    /// </summary>
    public HashSet<MapTile> boarderTiles;
	//tiles near to player religion
    public HashSet<MapTile> threatenedTiles;
    //tiles threatened by enemy
    public int closestEnemyReligionId;
    public HashSet<MapTile> closestEnemyTiles;
    //closest enemy tiles
    public AttackTask(AController controller):base(controller) {

    }

    public override bool ProcessTask()
    {
		//remove illegal tiles
        boarderTiles = TilesHelper.filterByBuildings(boarderTiles,false);
		//intersect boarder tiles and threatened. Consider attack only on intersection of them.
        HashSet<MapTile> findings = TilesHelper.getIntersectingTiles(boarderTiles,threatenedTiles);
      
        List<MapTile> sortedTiles = TilesHelper.SortByStrengthAscending(findings);
		Debug.Log ("Sorted tiles to attack: "+sortedTiles.Count);
		//we have at least one boarder with intersecting threatfull tiles
        if(sortedTiles.Count>0){
			MapTile tile = sortedTiles[sortedTiles.Count-1];
			List<BuildingModel> possiblePurchase =BuildingsManager.Instance.GetBuildingModelsWithParam( Params.IDS.EXPANSION);
            possiblePurchase = BuildingsHelper.getBuildingsWithExpansionType(possiblePurchase,ExpansionType.RADIAL);
			//check to see if we can afford to attack
			MapTile secondTile =null;

			// Null when no candidate fits the gold; then nothing is queued and the method still
			// returns true.
			BuildingModel buildingModel = BuildingsHelper.getBestBuildingWithinCost(possiblePurchase,controller.Religion.Gold);

			if(buildingModel!=null){
				if(buildingModel.ExpansionType==ExpansionType.DIRECTIONAL){
					//check for free tiles
					
					HashSet<MapTile> enemyTiles = new HashSet<MapTile>();
					WorldMap.GetMapArea(ref enemyTiles, tile, buildingModel.Area);
					enemyTiles = TilesHelper.GetTilesWithReligionDifferentThen(enemyTiles, controller.Religion.Id);
					
					if(enemyTiles.Count==0){
						Debug.Log("EnemyTiles to attack cannot be found");
						return false;
					}
					secondTile = TilesHelper.getTileWithBestParam(enemyTiles, Params.RELIGION);
					Debug.Log("Attacking enemy: "+ buildingModel.ExpansionType.ToString());
					Sync.getInstance().addPlayerAction(new BuildBuildingAction(this.controller.Player, buildingModel, tile),controller.Player.CurrentTurn);
				}
				Debug.Log("Attacking enemy: "+ buildingModel.ExpansionType.ToString());
				
				// The two-tile constructor is used only when an end tile was found; radial builds
				// need just the start tile. Gold is not taken here, since BuildBuildingAction
				// checks cost and ownership again when the turn resolves.
				if(secondTile == null) {
					Sync.getInstance().addPlayerAction(new BuildBuildingAction(this.controller.Player, buildingModel, tile),controller.Player.CurrentTurn);
				}else{
					Sync.getInstance().addPlayerAction(new BuildBuildingAction(this.controller.Player, buildingModel, tile,secondTile),controller.Player.CurrentTurn);
				}

				
			}
        }
		return true;
    }
}
