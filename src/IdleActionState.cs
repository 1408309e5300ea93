/*
 * Default state between actions: a click on a tile whose building is not destroyed switches to
 * UpgradeBuildingState for that tile, and any other click returns false so InputManager can try
 * neighbours.
 */
using UnityEngine;

public class IdleActionState : ABaseActionState
{

    public IdleActionState(ActionStateMachine _stateMachine)
    {
        stateMachine = _stateMachine;
    }

    public override void Begin()
    {

    }


    public override bool ProcessTileSelection(MapTile _tile)
    {
        if (_tile.ContainsBuilding() && !_tile.IsBuildingDestroyed()){
            stateMachine.ChangeState(new UpgradeBuildingState(stateMachine, _tile));
            return true;
        }
        return false;
    }

    public override void End()
    {

    }



}
