/*
 * Runs the player's placement of one building while game time is stopped and other HUD panels are
 * hidden. Begin marks the valid start tiles. The first click on a valid tile picks the start, and
 * that tile plus its footprint becomes the selection. Buildings without expansion, and radial
 * expansions, then wait for a confirm popup, and the radial one animates its reach through a
 * coroutine job meanwhile. Directional expansions compute destination tiles and take a second
 * click. Confirming queues a BuildBuildingAction through Sync and switches to IdleActionState, and
 * that switch runs End to restore the HUD, map visual updates and time.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class BuildingPlacementState : ABaseActionState
{

    private BuildingModel building;
    /// <summary>
    /// Placement step: 0 while a start tile is awaited and 1 after one is picked; rejecting a popup
    /// or an impossible directional start sets it back to 0.
    /// </summary>
    private int stateStep;
    private MapTile startTile;
    /// <summary>
    /// Tiles a click may pick at the current step: the start candidates from Begin, then, for
    /// directional buildings, the destinations reachable from startTile.
    /// </summary>
    private HashSet<MapTile> possibleArea;
    /// <summary>
    /// The start tile plus its footprint tiles, painted SELECTED and also used as the centres of
    /// the radial preview.
    /// </summary>
    private HashSet<MapTile> selectedTiles;

    /// <summary>
    /// Coroutine job animating the radial preview; it stays null unless a radial start was picked,
    /// which End checks before killing it.
    /// </summary>
    private Job showRadialArea;

    public BuildingPlacementState(ActionStateMachine _stateMachine, BuildingModel _building)
    {
        stateMachine = _stateMachine;
        building = _building;

        
    }
    public override void Begin()
    {
        // Game time stays stopped for the whole placement; End sets the scale back to 1.
        GameTime.TimeScale = 0;

        TreeViewController.Instance.HideButton();
        BuildingsManager.Instance.Close();
        BuildingsManager.Instance.Hide();
        StatisticsManager.Instance.HideButton();

        // CancelOperation is the preview's cancel callback, so cancelling goes through ChangeState
        // and therefore through End.
        HUDController.Instance.buildingPreview.Show(building, CancelOperation);


        if (building.ExpansionType == ExpansionType.NONE)
        {
            HUDController.Instance.buildingPreview.ExtraNote = "CHOOSE A TILE\nTO BUILD.";
        }
        else
        {
            if(building.ExpansionType == ExpansionType.RADIAL)
            {
                HUDController.Instance.buildingPreview.ExtraNote = "CHOOSE\nA START TILE.";
            }
            else
            {
                HUDController.Instance.buildingPreview.ExtraNote = "CHOOSE\nA START TILE.";
            }
        }

        // Map visual updates stay off while placing; End switches them back on.
        GameManager.Instance.Map.UpdateVisuals = false;

        possibleArea = new HashSet<MapTile>();
        selectedTiles = new HashSet<MapTile>();

        // Religion id 1 is the one InitialTileSelectionState gives the player's start tile, and
        // the building's Size is passed along as the footprint.
        GameManager.Instance.Map.GetPossiblePlacementTiles(ref possibleArea, 1, building.Size);

        List<MapTile> mapTiles = GameManager.Instance.Map.MapTiles;

        // Paints the whole map once: candidates become SELECTABLE and every other tile DISABLED.
        foreach (MapTile mapTile in mapTiles)
        {
            if (possibleArea.Contains(mapTile))
            {
                mapTile.SetCustomVisual(MapVisual.SELECTABLE, -1f);
            }
            else
            {
                mapTile.SetCustomVisual(MapVisual.DISABLED, -1f);
            }
        }
    }

    /// <summary>
    /// Nearly every path returns true, so InputManager does not retry the click on neighbouring
    /// tiles. False comes back only at step 1 for non-directional buildings, whose confirm popup is
    /// already open, or for an expansion type that none of the branches handles.
    /// </summary>
    public override bool ProcessTileSelection(MapTile _tile)
    {
        switch (stateStep)
        {
            case 0:
                // An occupied tile gets a popup and leaves the step at 0.
                if (_tile.ContainsBuilding())
                {
                    GUIPopup.Show("You can place only 1 element per tile", GUIPopupType.OK);
                    return true;
                }
                // Tiles outside the player's religion or the candidate set are swallowed silently.
                if (_tile.ReligionId != 1 || (stateStep == 0 && _tile.ContainsBuilding()) || !possibleArea.Contains(_tile))
                {
                    return true;
                }
                startTile = _tile;
                // Advancing before any popup opens makes further clicks land in case 1 while it is
                // shown.
                stateStep++;

                // No expansion, or a zero area: select the footprint and ask for confirmation
                // straight away.
                if(building.Area == 0 || building.ExpansionType == ExpansionType.NONE)
                {
                    selectedTiles = new HashSet<MapTile>();
                    selectedTiles.Add(_tile);
                    // Footprint tiles for sizes above 1 are added; the HashSet keeps each tile
                    // once.
                    if (building.Size > 1)
                    {
                        List<MapTile> possibleChoice = _tile.GetTilesForPlacement(building.Size);
                        foreach (MapTile point in possibleChoice)
                        {
                            selectedTiles.Add(point);
                        }
                    }

                    foreach (MapTile selectedTile in selectedTiles)
                    {
                        selectedTile.UpdateVisual(MapVisual.SELECTED);
                    }

                    // On accept, the build is queued for the player's current turn and the state
                    // switches to idle. On reject, the step and start tile roll back, the selected
                    // tiles get their previous visuals back and the whole map is repainted from
                    // the candidate set.
                    AcceptPopup.ShowAccept(delegate (bool _result) {
                        if (_result)
                        {
                            Sync.getInstance().addPlayerAction(new BuildBuildingAction(GameManager.Instance.Player, building, _tile), GameManager.Instance.Player.CurrentTurn);
                            stateMachine.ChangeState(new IdleActionState(stateMachine));

                        }
                        else
                        {
                            stateStep--;
                            startTile = null;
                            foreach (MapTile selectedTile in selectedTiles)
                            {
                                selectedTile.RestoreVisual();
                            }
                            selectedTiles.Clear();
                            RefreshVisuals();
                        }
                    });
                    return true;
                }
                else
                {
                    if(building.ExpansionType == ExpansionType.RADIAL)
                    {
                        // The preview job keeps running until the popup's answer or End kills it.
                        showRadialArea = Job.Make(ShowRadial(building.Area));
                        selectedTiles = new HashSet<MapTile>();
                        selectedTiles.Add(_tile);
                        if (building.Size > 1)
                        {
                            List<MapTile> possibleChoice = _tile.GetTilesForPlacement(building.Size);
                            foreach (MapTile point in possibleChoice)
                            {
                                selectedTiles.Add(point);
                            }
                        }

                        foreach (MapTile selectedTile in selectedTiles)
                        {
                            selectedTile.UpdateVisual(MapVisual.SELECTED);
                        }

                        AcceptPopup.ShowAccept(delegate (bool _result) {
                            if (_result)
                            {
                                // Here startTile and _tile are the same tile, since both come from
                                // this click.
                                Sync.getInstance().addPlayerAction(new BuildBuildingAction(GameManager.Instance.Player, building, startTile, _tile), GameManager.Instance.Player.CurrentTurn);
                                stateMachine.ChangeState(new IdleActionState(stateMachine));
                                showRadialArea.Kill();
                                RefreshVisuals();
                                // Both accepted expansion paths set ExpansionPlaced; the plain
                                // building path does not.
                                GameManager.Instance.ExpansionPlaced = true;
                            }
                            else
                            {
                                stateStep--;
                                startTile = null;
                                showRadialArea.Kill();
                                foreach (MapTile selectedTile in selectedTiles)
                                {
                                    selectedTile.RestoreVisual();
                                }
                                selectedTiles.Clear();

                                RefreshVisuals();
                            }
                        });
                        return true;

                    }
                    else if(building.ExpansionType == ExpansionType.DIRECTIONAL)
                    {

                        GameManager.Instance.Map.UpdateVisuals = false;

                        possibleArea = new HashSet<MapTile>();
                        // Replaces the start candidates with destination tiles within
                        // building.Area of startTile, passing religion id 1; the popup below
                        // describes these as ending outside the player's territory.
                        WorldMap.GetMapAreaOtherThanReligion(ref possibleArea, startTile, building.Area, 1);

                        List<MapTile> mapTiles = GameManager.Instance.Map.MapTiles;

                        // No destination from this start: after the popup, roll back to step 0,
                        // then rebuild and repaint the start candidates the same way Begin does.
                        if(possibleArea.Count == 0)
                        {
                            GUIPopup.Show("[b]" + building.Name + "[/b] have to end outside your territory.\nIt's impossible to achieve this from the tile you have chosen.\nPlease choose other start tile.", GUIPopupType.OK, delegate (GUIPopupResult _result) {
                                startTile = null;
                                stateStep--;

                                HUDController.Instance.buildingPreview.ExtraNote = "CHOOSE\nA START TILE.";

                                possibleArea = new HashSet<MapTile>();
                                selectedTiles = new HashSet<MapTile>();

                                GameManager.Instance.Map.GetPossiblePlacementTiles(ref possibleArea, 1, building.Size);

                                foreach (MapTile mapTile in mapTiles)
                                {
                                    if (possibleArea.Contains(mapTile))
                                    {
                                        mapTile.SetCustomVisual(MapVisual.SELECTABLE, -1f);
                                    }
                                    else
                                    {
                                        mapTile.SetCustomVisual(MapVisual.DISABLED, -1f);
                                    }
                                }

                                RefreshVisuals();
                            });
                            return true;
                        }
                        else
                        {
                            // Destinations exist: show the footprint as selected and repaint, so
                            // the destination candidates read SELECTABLE.
                            HUDController.Instance.buildingPreview.ExtraNote = "CHOOSE\nA DESTINATION TILE.";

                            selectedTiles = new HashSet<MapTile>();
                            selectedTiles.Add(_tile);
                            if (building.Size > 1)
                            {
                                List<MapTile> possibleChoice = _tile.GetTilesForPlacement(building.Size);
                                foreach (MapTile point in possibleChoice)
                                {
                                    selectedTiles.Add(point);
                                }
                            }
                            RefreshVisuals();
                        }
                        return true;
                    }
                }
                break;
            case 1:
                // Only directional buildings take a second click. It must be a destination
                // candidate other than the start tile, and it is queued without a confirm popup.
                if (building.ExpansionType == ExpansionType.DIRECTIONAL)
                {
                    if (_tile == startTile || !possibleArea.Contains(_tile))
                    {
                        return true;
                    }
                    Sync.getInstance().addPlayerAction(new BuildBuildingAction(GameManager.Instance.Player, building, startTile, _tile), GameManager.Instance.Player.CurrentTurn);
                    // Turned back on here as well as in End, which ChangeState runs next.
                    GameManager.Instance.Map.UpdateVisuals = true;
                    GameManager.Instance.ExpansionPlaced = true;
                    stateMachine.ChangeState(new IdleActionState(stateMachine));
                    return true;
                }
                // At step 1 any other type is waiting on its popup, so the click is left
                // unhandled.
                break;
        }
        return false;
    }

    /// <summary>
    /// Repaints every tile from selectedTiles and possibleArea, with SELECTED taking priority over
    /// SELECTABLE and SELECTABLE over DISABLED.
    /// </summary>
    public override void RefreshVisuals()
    {
        List<MapTile> mapTiles = GameManager.Instance.Map.MapTiles;

        foreach (MapTile mapTile in mapTiles)
        {
            if(selectedTiles.Contains(mapTile))
            {
                mapTile.SetCustomVisual(MapVisual.SELECTED, -1f);
            }
            else if (possibleArea.Contains(mapTile))
            {
                mapTile.SetCustomVisual(MapVisual.SELECTABLE, -1f);
            }
            else
            {
                mapTile.SetCustomVisual(MapVisual.DISABLED, -1f);
            }
        }
    }

    /// <summary>
    /// Runs on every switch away from this state, cancel included, and undoes Begin's HUD, map and
    /// time changes.
    /// </summary>
    public override void End()
    {
        if (showRadialArea != null)
        {
            showRadialArea.Kill();
        }
        HUDController.Instance.buildingPreview.Hide();
        GameManager.Instance.Map.UpdateVisuals = true;

        TreeViewController.Instance.ShowButton();
        BuildingsManager.Instance.Show();
        StatisticsManager.Instance.ShowButton();

        GameTime.TimeScale = 1;
    }

    private void CancelOperation()
    {
        stateMachine.ChangeState(new IdleActionState(stateMachine));
    }

    /// <summary>
    /// Builds the preview list once and then loops forever; the loop stops only when the job is
    /// killed.
    /// </summary>
    System.Collections.IEnumerator ShowRadial(int _area)
    {
        HashSet<MapTile> influencedTiles = new HashSet<MapTile>();
        List<MapTile> helpTiles = new List<MapTile>();
        // Collects the tiles within _area of each selected tile, leaving out the selection itself;
        // helpTiles is a list so it can be sorted, and the Contains check keeps each tile once.
        foreach (MapTile areaCenter in selectedTiles)
        {
            influencedTiles.Clear();
            WorldMap.GetMapArea(ref influencedTiles, areaCenter, _area);
            foreach (MapTile endTile in influencedTiles)
            {
                if (!helpTiles.Contains(endTile) && !selectedTiles.Contains(endTile))
                {
                    helpTiles.Add(endTile);
                }
            }
        }
        // Orders tiles by straight-line distance from startTile, nearest first: -1 when the first
        // is closer, 0 on a tie, 1 otherwise.
        helpTiles.Sort(delegate (MapTile _first, MapTile _second) {
            if ((_first.Position - startTile.Position).magnitude < (_second.Position - startTile.Position).magnitude)
            {
                return -1;
            }
            else
            {
                return (_first.Position - startTile.Position).magnitude == (_second.Position - startTile.Position).magnitude ? 0 : 1;
            }
        });

        influencedTiles.Clear();
        for (int i = 0; i < helpTiles.Count; i++)
        {
            helpTiles[i].SetCustomVisual(MapVisual.EXPANSION_AREA, -1f);
        }
        // The whole area is shown lit for one second before the sweep starts.
        yield return new WaitForSeconds(1);

        // Each step waits 0.5 divided by the tile count, so one full pass takes about half a
        // second; with 20 tiles, each step waits 0.025 s.
        float minTime = 0.5f / helpTiles.Count;
        int index = 0;
        bool enable = true;

        // Sweeps from the nearest tile outward, one tile per step, and flips enable after each
        // full pass. With 4 tiles, the first pass re-lights tiles 0 to 3, the next darkens 0 to 3,
        // the next lights them again, and so on.
        while (true)
        {
            if (enable)
            {
                helpTiles[index].SetCustomVisual(MapVisual.EXPANSION_AREA, -1f);
            }
            else
            {
                helpTiles[index].SetCustomVisual(MapVisual.DISABLED, -1f);
            }
            index = (index + 1) % helpTiles.Count;
            if (index == 0)
            {
                enable = !enable;
            }

            yield return new WaitForSeconds(minTime);
        }
    }
}
