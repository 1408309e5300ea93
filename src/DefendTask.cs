/*
 * Handles a threat in two stages and queues at most one action. It first tries to upgrade a
 * building that stands on threatened tiles. Only when no such upgrade is affordable does it place
 * a non-directional religion building on a free border tile that is also threatened. It always
 * returns true, whether or not anything was queued.
 */
using UnityEngine;
using System.Collections.Generic;
public class DefendTask: AITask{
    public HashSet<MapTile> boarderTiles;
	//tiles near player religion
    public HashSet<MapTile> threatenedTiles;
	//tiles threatened by enemy
    public int closestEnemyReligionId;
    public HashSet<MapTile> closestEnemyTiles;
	//closest enemy tiles
    public DefendTask(AController controller):base(controller) {

    }

    public override bool ProcessTask()
    {
		//buildings in threatened area
        List<BuildingModel> threatenedBuildings = TilesHelper.GetTilesBuildings(threatenedTiles);
		//if threatened tiles has buildings
		if(threatenedBuildings.Count>0){
			//some of buildings may be upgraded
            threatenedBuildings = BuildingsHelper.GetUpgradeableBuildings(threatenedBuildings);
			//some of upgradeable buildings may be upgraded(can afford) 
            threatenedBuildings = BuildingsHelper.GetAffordableUpgrades(threatenedBuildings,controller.Religion.Gold);

            if(threatenedBuildings.Count>0){
				//take the last affordable upgrade
				Debug.Log ("Upgrading boundaries");
                // No sort is applied first, so the choice follows whatever order GetTilesBuildings
                // and the two filters return.
                BuildingModel building = threatenedBuildings[threatenedBuildings.Count-1];		
				Sync.getInstance().addPlayerAction(new UpgradeBuildingAction(controller.Player,building,building.MainTile),controller.Player.CurrentTurn);
                return true;
            } 
		}
		//if cant be upgraded start building and expand
      	boarderTiles = TilesHelper.filterByBuildings(boarderTiles,false);
        HashSet<MapTile> findings = TilesHelper.getIntersectingTiles(boarderTiles,threatenedTiles);
        //get the most powerful tiles on the boarder
        if(findings.Count>0){
            List<BuildingModel> possiblePurchase =BuildingsManager.Instance.GetBuildingModelsWithParam( Params.IDS.RELIGION);
			//filter by expansions
            possiblePurchase = BuildingsHelper.getBuildingsWithoutExpansionType(possiblePurchase,ExpansionType.DIRECTIONAL);
			//get the best to afford
			BuildingModel buildingModel = BuildingsHelper.getBestBuildingWithinCost(possiblePurchase,controller.Religion.Gold);
            if(buildingModel!=null){
				Debug.Log ("Defending boundaries");
                // The tile is the last entry of the list from SortByPopulationAscending. Indexing
                // it with findings.Count relies on that list being as long as the set.
                Sync.getInstance().addPlayerAction(new BuildBuildingAction(this.controller.Player, buildingModel, TilesHelper.SortByPopulationAscending(findings)[findings.Count-1]),controller.Player.CurrentTurn);
            }
        }
		return true;
    }
}
