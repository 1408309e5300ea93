/*
 * Runs a scripted tutorial as a step counter, state, that goes from 0 to 14. ProcessGUI advances
 * it on button clicks and ProcessTile advances it on map clicks. Steps 0 to 3 buy a directional
 * expansion and place it by picking a start tile and then a second tile. Steps 4 to 7 open the
 * buildings category and pick the Temple, and steps 8 to 10 place it and frame it with the camera
 * and upgrade viewer. Steps 11 to 14 open the weapons category and then hand over to nextState.
 * Game time is stopped while a placement or the upgrade view is pending, and restarted when it
 * ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuildingExpansionsState : ABaseTutorialState
{
    #region Fields
    /// <summary>
    /// GUI objects that ProcessGUI lets through with true at every step, checked by IsView before
    /// any step logic.
    /// </summary>
    [SerializeField] GameObject[] viewButtons;
    [SerializeField] GameObject buyNote;
    [SerializeField] GameObject placementNote;
    [SerializeField] GameObject secondPlacement;
    [SerializeField] GameObject finalNote;
    [SerializeField] GameObject finalOkButton;

    [SerializeField] GameObject openExpansionNote;
    [SerializeField] GameObject buyRadialNote;
    [SerializeField] GameObject placeRadialNote;
    [SerializeField] GameObject openProperties;
    [SerializeField] GameObject propertiesNote;
    [SerializeField] GameObject propertiesOk;

    [SerializeField] GameObject finalRadialNote;
    [SerializeField] GameObject finalRadialOk;

    [SerializeField] GameObject categoriesButton;
    [SerializeField] GameObject weaponsCategory;
    [SerializeField] GameObject weaponsNote;
    [SerializeField] GameObject weaponsOk;

    [SerializeField] GameObject buildingsCategory;
    [SerializeField] GameObject buildingsNote;
    [SerializeField] GameObject buildingsOk;

    [SerializeField] GameObject categories;

    [SerializeField] GameObject upgradesTweenRoot;

    /// <summary>
    /// Holds the directional expansion's start tile in steps 1 and 2, and is overwritten at step 8
    /// with the Temple's tile, which step 9 then waits for.
    /// </summary>
    MapTile startTile; 
    /// <summary>
    /// The tiles that can be clicked next. At first these are valid start tiles; after step 1 they
    /// are the model's area around startTile.
    /// </summary>
    HashSet<MapTile> possibleArea;
    /// <summary>
    /// The camera pose saved at step 9, so that step 10 can fly the camera back to it.
    /// </summary>
    Vector3 lastCameraPosition;
    Quaternion lastCameraRotation;

    /// <summary>
    /// The model picked at step 0 or step 7. It sizes the placement area and goes into the
    /// BuildBuildingAction.
    /// </summary>
    BuildingModel currentModel = null;
    /// <summary>
    /// The current tutorial step. Each branch in ProcessGUI and ProcessTile reacts only to its own
    /// value.
    /// </summary>
    int state = 0;
    #endregion

    //-----------------------------------------------------------
    public override void Begin(TutorialStateMachine _stateMachine)
    {
        // The machine is kept so that step 14 can call ChangeState. Tween group 10 is played on
        // the note being shown; later steps play group 9 on the note being left.
        stateMachine = _stateMachine;
        NGUITools.PlayTweens(buyNote, false, 10);
        MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
    }
    //-----------------------------------------------------------

    #region GUI Events
    //-----------------------------------------------------------
    public override bool ProcessGUI(GameObject _gui)
    {
        // View buttons and the skip and confirm buttons return true before any step is checked.
        if (IsView(_gui))
            return true;

        if (_gui.name == "skipTut" || _gui.name == "tutYes" || _gui.name == "tutNo")
        {
            return true;
        }

        // At step 0, only a directional expansion that the player's gold can cover at GetCost(0)
        // advances the tutorial. Every other click returns false.
        if (state == 0)
        {
            // The BuildingView is looked up on the parent of the clicked object, not on the object
            // itself.
            BuildingView view = _gui.transform.parent.GetComponent<BuildingView>();
            if (view != null && view.Model.ExpansionType == ExpansionType.DIRECTIONAL
                && GameManager.Instance.Player.Controller.Religion.Gold >= view.Model.GetCost(0))
            {
                TutorialManager.Instance.HideSkip();
                // Time stays stopped while the player picks tiles. ProcessTile's step 2 sets it
                // back to 1.
                GameTime.TimeScale = 0f;
                BuildingsManager.Instance.Close();
                possibleArea = new HashSet<MapTile>();
                GameManager.Instance.Map.GetPossiblePlacementTiles(ref possibleArea, 1, view.Model.Size);

                // With UpdateVisuals off, the custom tile visuals set below stay in place until a
                // placement turns UpdateVisuals back on.
                GameManager.Instance.Map.UpdateVisuals = false;
                currentModel = view.Model;

                List<MapTile> allTiles = GameManager.Instance.Map.MapTiles;
                // Every map tile is marked: tiles in possibleArea become selectable and all others
                // disabled.
                foreach (MapTile tile in allTiles)
                {
                    if (possibleArea.Contains(tile))
                    {
                        tile.SetCustomVisual(MapVisual.SELECTABLE);
                    }
                    else
                    {
                        tile.SetCustomVisual(MapVisual.DISABLED);
                    }
                }

                NGUITools.PlayTweens(buyNote, false, 9);
                NGUITools.PlayTweens(placementNote, false, 10);
                MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
                state++;
            }

            // Step 0 returns false whether or not it advanced.
            return false;
        }
        else if (state == 3 && _gui == finalOkButton)
        {
            // Step 3 reacts only to finalOkButton, which WaitForNewTiles enables once the player
            // holds two tiles.
            state++;
            NGUITools.PlayTweens(finalNote, false, 9);
            NGUITools.PlayTweens(categories, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            return false;
        }

        else if (state == 4 && _gui == categoriesButton)
        {
            // Steps 4, 5, 6, 10, 11, 12 and 13 return true after advancing, unlike steps 0 and 3.
            state++;
            NGUITools.PlayTweens(categories, false, 9);
            NGUITools.PlayTweens(buildingsCategory, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            return true;
        }

        else if (state == 5 && _gui == BuildingsManager.Instance.GetCategoryObject(1))
        {
            // Step 5 accepts only category object 1 from BuildingsManager. Step 12 works the same
            // way with object 2.
            state++;
            NGUITools.PlayTweens(buildingsCategory, false, 9);
            NGUITools.PlayTweens(buildingsNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN); 
            return true;
        }

        else if (state == 6 && _gui == buildingsOk)
        {
            state++;
            NGUITools.PlayTweens(buildingsNote, false, 9);
            NGUITools.PlayTweens(buyRadialNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN); 
            return true;
        }

        else if (state == 7 )
        {
             // Step 7 advances only on a SPECIAL building named Temple, with no gold check. Like
             // every other click at this step, it falls through to the final return false.
             BuildingView view = _gui.transform.parent.GetComponent<BuildingView>();
             if (view != null && view.Model.ExpansionType == ExpansionType.SPECIAL && view.Model.Name == "Temple") 
            {
                TutorialManager.Instance.HideSkip();
                GameTime.TimeScale = 0f;
                BuildingsManager.Instance.Close();
                possibleArea = new HashSet<MapTile>();
                GameManager.Instance.Map.GetPossiblePlacementTiles(ref possibleArea, 1, view.Model.Size);
                GameManager.Instance.Map.UpdateVisuals = false;
                currentModel = view.Model;

                List<MapTile> allTiles = GameManager.Instance.Map.MapTiles;
                foreach (MapTile tile in allTiles)
                {
                    if (possibleArea.Contains(tile))
                    {
                        tile.SetCustomVisual(MapVisual.SELECTABLE);
                    }
                    else
                    {
                        tile.SetCustomVisual(MapVisual.DISABLED);
                    }
                }

                NGUITools.PlayTweens(buyRadialNote, false, 9);
                NGUITools.PlayTweens(placeRadialNote, false, 10);
                MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
                state++;
            }
        }

        else if (state == 10 && _gui == propertiesOk)
        {
            state++;
            // The upgrade highlight started at step 9 is stopped. The camera then flies back to
            // the pose saved there, and the globe camera gets control again.
            StopTweenAnimations();
            NGUITools.PlayTweens(propertiesNote, false, 9);
            NGUITools.PlayTweens(categories, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);

            GameTime.TimeScale = 1f;
            StartCoroutine(TranslateCamera(lastCameraPosition, lastCameraRotation));
            ACamera.Current.GetComponent<GlobeCamera>().enabled = true;
            BuildingUpgradeViewer.Instance.Hide();
            TutorialManager.Instance.ShowSkip();
            return true;
        }

        else if (state == 11 && _gui == categoriesButton)
        {
            state++;
            NGUITools.PlayTweens(categories, false, 9);
            NGUITools.PlayTweens(weaponsCategory, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            return true;
        }

        else if (state == 12 && _gui == BuildingsManager.Instance.GetCategoryObject(2))
        {
            state++;
            NGUITools.PlayTweens(weaponsCategory, false, 9);
            NGUITools.PlayTweens(weaponsNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            return true;
        }

        else if (state == 13 && _gui == weaponsOk)
        {
            state++;
            NGUITools.PlayTweens(weaponsNote, false, 9);
            NGUITools.PlayTweens(finalRadialNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            // Closes the buildings window that was opened for the weapons category.
            BuildingsManager.Instance.Close();
            return true;
        }

        else if (state == 14 && _gui  == finalRadialOk)
        {
            // Step 14 does not increment state. It switches the machine to nextState and then
            // returns false.
            NGUITools.PlayTweens(finalRadialNote, false, 9);
            TutorialManager.Instance.ShowSkip();

            stateMachine.ChangeState(nextState);
        }

        return false;
    }
    //-----------------------------------------------------------
    public override bool ProcessTile(MapTile _tile)
    {
        // At step 1, the start tile must have ReligionId 1, hold no building and be in
        // possibleArea. Otherwise false is returned and the step waits.
        if (state == 1)
        {
            if (_tile.ReligionId != 1 || _tile.ContainsBuilding() || !possibleArea.Contains(_tile))
                return false;

            startTile = _tile;
            state++;

            // possibleArea is rebuilt as the model's Area around the start tile, which is where
            // the second tile must lie.
            possibleArea = new HashSet<MapTile>();
            WorldMap.GetMapArea(ref possibleArea, startTile, currentModel.Area);

            List<MapTile> allTiles = GameManager.Instance.Map.MapTiles;
            foreach (MapTile tile in allTiles)
            {
                // The start tile is shown as selected, its area as selectable and every other tile
                // as disabled.
                if (tile == startTile)
                {
                    tile.SetCustomVisual(MapVisual.SELECTED);
                }
                else if (possibleArea.Contains(tile))
                {
                    tile.SetCustomVisual(MapVisual.SELECTABLE);
                }
                else
                {
                    tile.SetCustomVisual(MapVisual.DISABLED);
                }
            }

            NGUITools.PlayTweens(placementNote, false, 9);
            NGUITools.PlayTweens(secondPlacement, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        }
        else if (state == 2)
        {
            // At step 2, rejected clicks return true, while step 1 returns false for the same
            // cases.
            if (_tile == startTile || _tile.ContainsBuilding() || !possibleArea.Contains(_tile))
                return true;

            // Queues the build for the player's current turn with both the start tile and the
            // chosen second tile.
            Sync.getInstance().addPlayerAction(
             new BuildBuildingAction(GameManager.Instance.Player, currentModel,
             startTile, _tile), GameManager.Instance.Player.CurrentTurn);

            GameManager.Instance.Map.UpdateVisuals = true;

            state++;
            NGUITools.PlayTweens(secondPlacement, false, 9);
            NGUITools.PlayTweens(finalNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);

            GameManager.Instance.ExpansionPlaced = true;

            // The OK button stays hidden until WaitForNewTiles sees two taken tiles and then waits
            // two seconds.
            finalOkButton.SetActive(false);

            GameTime.TimeScale = 1f;
            StartCoroutine(WaitForNewTiles()); 
            TutorialManager.Instance.ShowSkip();
        }
        else if (state == 8)
        {
            // Step 8 reuses the possibleArea filled at step 7. startTile still holds the step 1
            // tile, so that tile cannot be picked here.
            if (_tile == startTile || _tile.ContainsBuilding() || !possibleArea.Contains(_tile))
                return true;

            state++;
            // startTile now points at the Temple's tile, which step 9 waits for.
            startTile = _tile;
            startTile.SetCustomVisual(MapVisual.SELECTED);

            // Unlike the directional build at step 2, this build action gets only one tile.
            Sync.getInstance().addPlayerAction(
            new BuildBuildingAction(GameManager.Instance.Player, currentModel,
            _tile), GameManager.Instance.Player.CurrentTurn);

            GameTime.TimeScale = 1f;
            GameManager.Instance.Map.UpdateVisuals = true;

            NGUITools.PlayTweens(placeRadialNote, false, 9);
            NGUITools.PlayTweens(openProperties, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            TutorialManager.Instance.ShowSkip();
        }
        else if (state == 9)
        {
            // Clicks are ignored until the click is on the Temple tile and that tile has a
            // building.
            if (_tile != startTile || startTile.Building == null)
                return true;

            state++;
            TutorialManager.Instance.HideSkip();
            NGUITools.PlayTweens(openProperties, false, 9);
            NGUITools.PlayTweens(propertiesNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);

            GameTime.TimeScale = 0f;
            // The current camera pose is saved so that step 10 can return to it.
            lastCameraPosition = ACamera.Current.BaseTransform.position;
            lastCameraRotation = ACamera.Current.BaseTransform.rotation;

            // The globe camera is switched off so that only TranslateCamera moves the camera,
            // until step 10 switches it back on.
            ACamera.Current.GetComponent<GlobeCamera>().enabled = false;

            // The camera goes 25 units outward from the tile along its normalized position and 25
            // units against the building's right vector. For example, a tile at (0,100,0) whose
            // right vector is (1,0,0) gives (-25,125,0), and the rotation then looks back at the
            // tile.
            Vector3 cameraPos = startTile.Position + startTile.Position.normalized * 25 - startTile.Building.ModelTransform.right * 25;

            StartCoroutine(TranslateCamera(cameraPos, Quaternion.LookRotation(startTile.Position - cameraPos, Vector3.up)));

            BuildingUpgradeViewer.Instance.Show(startTile.Building, startTile);

            // The upgrade highlight root is switched on and its tweens are played.
            // StopTweenAnimations at step 10 undoes this.
            upgradesTweenRoot.SetActive(true);
            NGUITools.PlayTweens(upgradesTweenRoot, false, 800);
        }

        return true;
    }
    //-----------------------------------------------------------
    private bool IsView(GameObject _go)
    {
        for (int i = 0; i < viewButtons.Length; i++)
        {
            if (viewButtons[i] == _go)
                return true;
        }

        return false;
    }
    private void StopTweenAnimations()
    {
        // Each UITweener on the root is disabled and its scale reset to one, undoing any scale the
        // tween left behind, and then the root is hidden.
        UITweener[] tweens = upgradesTweenRoot.GetComponents<UITweener>();
        for (int i = 0; i < tweens.Length; i++)
        {
            tweens[i].enabled = false;
            tweens[i].transform.localScale = Vector3.one;
        }
        upgradesTweenRoot.SetActive(false);
    }

    #endregion
    //-----------------------------------------------------------

    #region CO-ROUTINES

    IEnumerator WaitForNewTiles()
    {
        while (true)
        {
            // Polls once per frame until the player's religion holds at least two tiles, which
            // includes the tiles from the step 2 build.
            if (GameManager.Instance.Player.Controller.Religion.TakenTiles.Count >= 2)
            {
                // After the two second wait, the OK button for step 3 appears and the coroutine
                // ends.
                yield return new WaitForSeconds(2f);
                finalOkButton.SetActive(true);
                yield break;
            }
            yield return null;
        }
    }
    IEnumerator TranslateCamera(Vector3 _targetPosition, Quaternion _targetRotation)
    {
        // The move blends linearly from the pose at start to the target.
        float timer = 0f;

        Vector3 _startPos = ACamera.Current.BaseTransform.position;
        Quaternion _startRot = ACamera.Current.BaseTransform.rotation;

        while (timer <= 1f)
        {
            // timer grows by twice the frame time, so the move takes about half a second; at 60
            // fps each frame adds about 0.033. Lerp clamps values above 1, so the last frame lands
            // exactly on the target.
            timer += Time.deltaTime * 2f;
            ACamera.Current.BaseTransform.position = Vector3.Lerp(_startPos, _targetPosition, timer);
            ACamera.Current.BaseTransform.rotation = Quaternion.Lerp(_startRot, _targetRotation, timer);

            yield return null;
        }
    }
    #endregion

    //-----------------------------------------------------------
    public override void End()
    {

    }
    //-----------------------------------------------------------
}
