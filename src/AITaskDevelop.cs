/*
 * Chooses one development step per call and runs the matching sub-task, which queues its own
 * action. The order of checks sets the priority: tree purchases, then upgrades, then a choice
 * among expansion, income and religion buildings. That choice rests on the count of free tiles and
 * on two static flags per religion, which remember whether the last successful step was an
 * expansion or a temple. The flags change only when a sub-task reports success, so a failed
 * purchase leads to the same branch next turn.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// AI develop task.
/// 
/// First checks for GodTokens to buy in Datatree. If nothing can be bought there,
/// buildings are upgraded while less than half of them are upgraded.
/// 
/// Otherwise the taken land is analyzed to choose between expansion, income and religion buildings.
/// </summary>
	
public class AITaskDevelop: AITask {

	
	public const int FORCE_EXPANSION_MIN_TILES = 50;
	/// <summary>
	/// Static, so the flags are shared by every instance and last for the whole process. They are
	/// indexed by religion Id, which must be below 5.
	/// </summary>
	private static bool[] isLastExpansion = new bool[5];
	private static bool[] isLastTemple = new bool[5];
	/// <summary>
	/// With fewer free taken tiles than this, the named radial expansion is forced without any
	/// comparison.
	/// </summary>
	public const int FORCE_EXPANSION_MIN_TILES_ALWAYS = 2;
    public AITaskDevelop(AController controller):base(controller) {
      

    }
	 

    public override bool ProcessTask()
    {
		DevelopDecisionFactory ();
		return true;
    }


	public void DevelopDecisionFactory(){
		if(controller.Religion.GodTokens>0){
			//try to expand datatree
			List<TreeDataItem> buyableItems = controller.Religion.TreeData.GetAllBuyable(controller.Religion.GodTokens);
			if(buyableItems.Count>0){
		    	new AITaskDevelopDataTree(controller){buyableItems = buyableItems}.ProcessTask();
				return;
			}
		}
		List<BuildingModel> buildings = controller.Religion.Buildings;
		float upgradeRatio= BuildingsHelper.GetBuildingsUpgradesRatio(buildings);
		// A ratio under one half always goes to upgrades. The upgrade result is ignored, so if no
		// upgrade is affordable nothing else is tried this turn.
		if(upgradeRatio<0.5){
			AITaskDevelopBuildingUpgrades tas = new AITaskDevelopBuildingUpgrades(controller);
			tas.ProcessTask();
			
		}else{
			// For example, 1 free tile forces an expansion, 30 free tiles run the comparison
			// below, and 50 or more switch to temples and income.
			int tilesWithoutBuilding = TilesHelper.CountTilesWithoutBuildings(controller.Religion.TakenTiles);
			Params sums = TilesHelper.getSumedParams(controller.Religion.TakenTiles);
			float expancement = sums.getVal(Params.IDS.EXPANSION);

			if(tilesWithoutBuilding< FORCE_EXPANSION_MIN_TILES){
				// if there is space for expand
				if(tilesWithoutBuilding < FORCE_EXPANSION_MIN_TILES_ALWAYS){
				//always expand without checking
				AITaskDevelopExpansion expand = new AITaskDevelopExpansion(controller, "Medium Radial");
				if(expand.ProcessTask()){
					isLastExpansion[controller.Religion.Id] = true ;
					}
				}else{
				
					//get params of Native Population religion id 1
					Params sumsNativePopulation = TilesHelper.getSumedParams(GameManager.Instance.ReligionsManager.GetReligionTiles(1));
					
					float expansionNativePopulation = sumsNativePopulation.getVal(Params.IDS.EXPANSION);   
				
					Params sumsPlayer = TilesHelper.getSumedParams(controller.Religion.TakenTiles);
					// The player's expansion sum is divided by half its gold ratio. A sum of 30
					// with GoldCalcRatio 1.5 gives 30 / 0.75 = 40, so the native population needs
					// more than 40. GoldCalcRatio is at least 1, so the divisor is never below
					// 0.5.
					float expansionPlayer = sumsPlayer.getVal(Params.IDS.EXPANSION)/(GameManager.Instance.ReligionsManager.GetPlayer(controller.Religion.Id).GoldCalcRatio*0.5f);
					
					// Income is picked only right after a successful expansion, so while the
					// native side leads, expansion and income alternate.
					if( expansionNativePopulation >  expansionPlayer &&isLastExpansion[controller.Religion.Id]){
						isLastTemple[controller.Religion.Id] = false;
						AITaskDevelopIncome incomeTask  = new AITaskDevelopIncome(controller);
						if(incomeTask.ProcessTask()){
							Debug.Log ("GO FOR INCOME"+controller.Religion.Id);
							isLastExpansion[controller.Religion.Id] = false ;
						}
					}else{
						AITaskDevelopExpansion expand = new AITaskDevelopExpansion(controller);
						if(expand.ProcessTask()){
					    	Debug.Log ("GO FOR EXPANSION"+controller.Religion.Id);
					    	isLastExpansion[controller.Religion.Id] = true ;
						}
					}
				}
			}else{
				//there is no more space try to boost

				//check last cation  was expansion or income
				if(isLastExpansion[controller.Religion.Id]){
					//get params of Native Population religion id 1
					Params sumsNativePopulation = TilesHelper.getSumedParams(GameManager.Instance.ReligionsManager.GetReligionTiles(1));
					
					float expansionNativePopulation = sumsNativePopulation.getVal(Params.IDS.EXPANSION);   
				
					Params sumsPlayer = TilesHelper.getSumedParams(controller.Religion.TakenTiles);
					float expansionPlayer = sumsPlayer.getVal(Params.IDS.EXPANSION)/(GameManager.Instance.ReligionsManager.GetPlayer(controller.Religion.Id).GoldCalcRatio*0.5f);

					if( expansionNativePopulation > expansionPlayer && isLastTemple[controller.Religion.Id]){
						AITaskDevelopIncome incomeTask  = new AITaskDevelopIncome(controller);
						if(incomeTask.ProcessTask()){
							Debug.Log ("GO FOR INCOME"+controller.Religion.Id);
							isLastTemple[controller.Religion.Id] = false;
							isLastExpansion[controller.Religion.Id] = false ;
						}
					
				
					}else{
					
					//expand religion
						AITaskDevelopReligion religionTask  = new AITaskDevelopReligion(controller);
						if(religionTask.ProcessTask()){
							Debug.Log ("GO FOR EXPANSION"+controller.Religion.Id);
							isLastTemple[controller.Religion.Id] = true;
							isLastExpansion[controller.Religion.Id] = false ;
						}
					} 

				}else{
				
					//expand
					AITaskDevelopExpansion expand = new AITaskDevelopExpansion(controller);
					if(expand.ProcessTask()){
						Debug.Log ("GO FOR EXPANSION");
						isLastExpansion[controller.Religion.Id] = true ;

					}
				}
			}
		}


	}

}
