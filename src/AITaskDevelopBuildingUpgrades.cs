/*
 * Queues an upgrade of one of the religion's buildings. The buildings are filtered to those that
 * can be upgraded and whose upgrade the gold covers, sorted with SortByUpgradesCost, and the last
 * entry is taken. Returns false when none qualify.
 */
using UnityEngine;
using System.Collections.Generic;

public class AITaskDevelopBuildingUpgrades : AITask {

	public AITaskDevelopBuildingUpgrades(AController controller):base(controller) {
			
	}
	
    public override bool ProcessTask()
    {
		
		List<BuildingModel> buildings = controller.Religion.Buildings;
		buildings = BuildingsHelper.GetUpgradeableBuildings(buildings);
		buildings = BuildingsHelper.GetAffordableUpgrades(buildings,controller.Religion.Gold);

        if(buildings.Count>0){
            BuildingsHelper.SortByUpgradesCost(buildings);
            BuildingModel building = buildings[buildings.Count-1];		
			Sync.getInstance().addPlayerAction(new UpgradeBuildingAction(controller.Player,building,building.MainTile),controller.Player.CurrentTurn);

            return true;
        }    

		return false;


	}
}
