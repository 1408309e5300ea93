/*
 * Holds one active action state and a WorldMap, and routes updates, visual refreshes and tile,
 * screen and GUI input to that state, with fixed fallback results when no state is set.
 */
using UnityEngine;

public class ActionStateMachine
{

    private ABaseActionState currentState;
    private WorldMap map;

    public ActionStateMachine(WorldMap _map)
    {
        map = _map;
    }

    public WorldMap Map
    {
        get { return map; }
    }

    /// <summary>
    /// Ends the old state before assigning and begins the new one after, so the new state is
    /// already current during its own Begin; passing null just ends the current state.
    /// </summary>
    public void ChangeState(ABaseActionState _newState)
    {
        if (currentState != null)
        {
            currentState.End();
        }

        currentState = _newState;

        if (_newState != null)
        {
            _newState.Begin();
        }
    }

    public void Update()
    {
        if (currentState != null)
        {
            currentState.Update();
        }
    }

    public void RefreshVisuals()
    {
        if (currentState != null)
        {
            currentState.RefreshVisuals();
        }
    }

    public bool MapTileSelected(MapTile _tile)
    {
        if (currentState != null)
        {
            return currentState.ProcessTileSelection(_tile);
        }
        // With no state the click counts as unhandled, so InputManager goes on to try neighbouring
        // tiles.
        return false;
    }

    public void ScreenSpaceSelected(Vector3 _position)
    {
        if (currentState != null)
        {
            currentState.ProcessInputSelection(_position);
        }
    }

    public bool GUIClicked(GameObject _guiItem)
    {
        if(currentState != null)
        {
            return currentState.ProcessGUIClick(_guiItem);
        }
        // Without a state GUI clicks are accepted, matching the base state's default.
        return true;
    }
}
