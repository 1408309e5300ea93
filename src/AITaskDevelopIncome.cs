/*
 * Queues an income building that is not a directional expansion on a random free tile of the
 * religion's land. Returns true only when such a tile exists and the chosen building's base cost
 * is within gold. The gold itself is charged when the build action is processed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AITaskDevelopIncome : AITask {
	public AITaskDevelopIncome (AController controller):base(controller) {
		
		}
	
    public override bool ProcessTask()
    {
		MapTile tile = TilesHelper.getOneRandomFree(controller.Religion.TakenTiles);
		
		if(tile!= null){
			List<BuildingModel> possiblePurchase = BuildingsManager.Instance.GetBuildingModelsWithParam(Params.IDS.INCOME);
			possiblePurchase = BuildingsHelper.getBuildingsWithoutExpansionType(possiblePurchase,ExpansionType.DIRECTIONAL);
			BuildingModel buildingModel = BuildingsHelper.getBestBuildingWithinCost(possiblePurchase,controller.Religion.Gold);
			
			if(buildingModel!= null&&buildingModel.GetCost(0)<=controller.Religion.Gold){
				Sync.getInstance().addPlayerAction(new BuildBuildingAction(this.controller.Player, buildingModel, tile),controller.Player.CurrentTurn);
				
				return true;
			}}
		return false;

	}
}
