/*
 * Queues a non-directional religion building on a free boundary tile, which getOneBoundaryFree
 * finds with argument 0. Returns false when there is no tile or no affordable building.
 */
using UnityEngine;
using System.Collections.Generic;

public class AITaskDevelopReligion : AITask {

	public AITaskDevelopReligion (AController controller):base(controller) {
		
	}

	 public override bool ProcessTask()
    {
		MapTile tile = TilesHelper.getOneBoundaryFree(controller.Religion.TakenTiles, 0);
		if(tile!= null){
			List<BuildingModel> possiblePurchase =BuildingsManager.Instance.GetBuildingModelsWithParam( Params.IDS.RELIGION);
			possiblePurchase = BuildingsHelper.getBuildingsWithoutExpansionType(possiblePurchase,ExpansionType.DIRECTIONAL);
            BuildingModel buildingModel = BuildingsHelper.getBestBuildingWithinCost(possiblePurchase,controller.Religion.Gold);
			

			if(buildingModel!= null&&buildingModel.GetCost(0)<=controller.Religion.Gold){
				Debug.Log ("CHOOSEN!!!!  "+ buildingModel.Name);

				Sync.getInstance().addPlayerAction(new BuildBuildingAction(this.controller.Player, buildingModel, tile),controller.Player.CurrentTurn);
				return true;
			} 
		}
        return false;
    }

}
