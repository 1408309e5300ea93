/*
 * Base for the states that ActionStateMachine runs. The machine calls Begin and End on each switch
 * and forwards updates and tile, screen and GUI input; by default tile clicks go unhandled and GUI
 * clicks are accepted.
 */
using UnityEngine;

public abstract class ABaseActionState
{

    protected ActionStateMachine stateMachine;

    public virtual void Update()
    {

    }

    public abstract void Begin();

    public virtual bool ProcessTileSelection(MapTile _tile)
    {
        return false;
    }


    public virtual void ProcessInputSelection(Vector3 _position)
    {

    }

    public virtual bool ProcessGUIClick(GameObject _guiClick)
    {
        return true;
    }

    public abstract void End();

    public virtual void RefreshVisuals()
    {

    }
}
