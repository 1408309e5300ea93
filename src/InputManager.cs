/*
 * Lazily created singleton that passes map and screen clicks to the current ActionStateMachine,
 * then tells subscribers which tile or position was clicked.
 */
using UnityEngine;
using System;

public class InputManager
{

    private static InputManager instance;
    private ActionStateMachine actionsStateMachine;

    public Action<MapTile> OnMapSelected;
    public Action<Vector2> OnScreenSelected;

    public static InputManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new InputManager();
            }
            return instance;
        }
    }

    public ActionStateMachine ActionStateMachine
    {
        get { return actionsStateMachine; }
        set { actionsStateMachine = value; }
    }

    /// <summary>
    /// Whether the latest click that reached the state machine was handled, by the tile itself or
    /// by a neighbour; the old value is kept when no state machine is set.
    /// </summary>
    private bool lastClickedTileHandled;
    public bool LastClickedTileHandled
    {
        get { return lastClickedTileHandled; }
    }

    public void NotifyMapClicked(MapTile _tile)
    {
        MapTile selectedTile = _tile;

        if(actionsStateMachine == null)
        {
            return;
        }

        lastClickedTileHandled = actionsStateMachine.MapTileSelected(_tile);

        // An unhandled click is retried on each neighbour in GetNeighbours order. The first
        // neighbour that handles it becomes the reported tile; if none does, the clicked tile is
        // reported.
        if (!lastClickedTileHandled)
        {
            System.Collections.Generic.List<MapTile> neighbours = _tile.GetNeighbours();
            foreach (MapTile neighbour in neighbours)
            {
                lastClickedTileHandled = actionsStateMachine.MapTileSelected(neighbour);
                if (lastClickedTileHandled)
                {
                    selectedTile = neighbour;
                    break;
                }
            }
        }

        if (OnMapSelected != null)
        {
            OnMapSelected(selectedTile);
        }
    }

    public void NotifyScreenClicked(Vector2 _position)
    {
        if (actionsStateMachine == null)
        {
            return;
        }
        actionsStateMachine.ScreenSpaceSelected(_position);


        if (OnScreenSelected != null)
        {
            OnScreenSelected(_position);
        }
    }

    public static void PreloaderLoaded()
    {
        // Dropping the instance makes the next Instance access build a fresh one with no state
        // machine and no subscribers.
        instance = null;
    }
}
