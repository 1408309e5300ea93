/*
 * Buys one development tree item and queues the updated religion data along with that item's cost.
 * The caller must set buyableItems to a non-empty list.
 */
using UnityEngine;
using System.Collections.Generic;

public class AITaskDevelopDataTree : AITask {
	
public	List<TreeDataItem> buyableItems ;
	public AITaskDevelopDataTree (AController controller):base(controller) {
			
	}
	
    public override bool ProcessTask()
    {
		buyableItems = TreeDataHelper.SortByCost(buyableItems);
		//get most expensive
		
		int buyIndex =0;
		
		// About one call in five takes the last item of the cost-sorted list. Otherwise any index
		// from 0 to Count-1 is drawn, because the int overload of Random.Range excludes its upper
		// bound.
		if(Random.value>0.8f){
			buyIndex =buyableItems.Count-1;
		}else{
			//select randomly
			buyIndex = Random.Range(0,buyableItems.Count);
		}

		// Buy runs at once, but the token cost is only taken when UpdateReligionPropertiesAction
		// is processed.
		buyableItems[buyIndex].Buy();
		ReligionData religionData = controller.Religion.TreeData.GetUpdatedReligionsData() ;
      	Sync.getInstance().addPlayerAction(new UpdateReligionPropertiesAction(this.controller.Player, religionData, buyableItems[buyIndex].Cost),controller.Player.CurrentTurn);
		
		return true;

    }
}
