/*
 * Queues a radial expansion building on a free boundary tile, which getOneBoundaryFree finds with
 * argument 3. A forced name replaces the choice by cost. The gold check after it still applies, so
 * a forced building the religion cannot afford queues nothing and the method returns false.
 */
using UnityEngine;
using System.Collections.Generic;

public class AITaskDevelopExpansion : AITask {

	/// <summary>
	/// Stays null unless the constructor gets a name.
	/// </summary>
	string forceExpansionName  = null;

	public AITaskDevelopExpansion (AController controller,string name = null):base(controller) {
		if(name!=null)
			forceExpansionName = name;
		}
	
    public override bool ProcessTask()
    {
		MapTile tile = TilesHelper.getOneBoundaryFree(controller.Religion.TakenTiles, 3);
		if(tile!= null){
			List<BuildingModel> possiblePurchase =BuildingsManager.Instance.GetBuildingModelsWithParam( Params.IDS.EXPANSION);
			possiblePurchase = BuildingsHelper.getBuildingsWithExpansionType(possiblePurchase,ExpansionType.RADIAL);
			BuildingModel buildingModel;

			if(forceExpansionName!=null)
				buildingModel = BuildingsHelper.getBuildingWithName(possiblePurchase, forceExpansionName);
			else
				buildingModel = BuildingsHelper.getBestBuildingWithinCost(possiblePurchase,controller.Religion.Gold);
			
			if(buildingModel!= null&&buildingModel.GetCost(0)<=controller.Religion.Gold){
				Sync.getInstance().addPlayerAction(new BuildBuildingAction(this.controller.Player, buildingModel, tile),controller.Player.CurrentTurn);
				
				return true;
			}
		}
		return false;
	}
		
}
