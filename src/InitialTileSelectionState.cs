/*
 * Lets the player pick the religion's starting tile before play begins, with the normal HUD hidden
 * and a hint shown. Update waits until the buildings and tree view managers report they are
 * initialized, then hides their panels once. A click on a free land tile opens a confirm popup;
 * accepting founds religion 1 there and switches to IdleActionState, whose switch runs End to
 * start the turn, map and god tokens and bring the HUD back.
 */
using UnityEngine;

public class InitialTileSelectionState : ABaseActionState
{

    /// <summary>
    /// Set while the confirm popup is open so other clicks are ignored; only a reject clears it.
    /// </summary>
    private bool waitingForConfirmation;

    private bool wasInitialized;
    /// <summary>
    /// Read from the IS_FIRST_PLAY preference in Begin; PlayerPrefs gives 0 when the key is
    /// missing.
    /// </summary>
    public static int isFirstPlay = 0;

    public InitialTileSelectionState(ActionStateMachine _stateMachine)
    {
        stateMachine = _stateMachine;
        // Map visual updates are off from construction until End turns them back on.
        GameManager.Instance.Map.UpdateVisuals = false;
    }

    public override void Begin()
    {
        HUDController.Instance.HideBaseElements();
        HUDController.Instance.ShowHint();
        isFirstPlay = PlayerPrefs.GetInt("IS_FIRST_PLAY");
    }

    public override void Update()
    {
        if (!wasInitialized)
        {
            if(BuildingsManager.Instance.Initialized && TreeViewController.Instance.Initialized)
            {
                TreeViewController.Instance.HideButton();
                BuildingsManager.Instance.Close();
                BuildingsManager.Instance.Hide();
                StatisticsManager.Instance.HideButton();
                HUDController.Instance.ShowVisualSwitches();

                wasInitialized = true;
            }
        }
    }

    public override bool ProcessTileSelection(MapTile _tile)
    {
        if (waitingForConfirmation)
        {
            return true;
        }

        if (_tile.IsWater())
        {
            GUIPopup.Show("Religion can't be placed on water", GUIPopupType.OK);
            return true;
        }

        if (_tile.ReligionId > 0)
        {
            GUIPopup.Show("This tile is already taken by another religion", GUIPopupType.OK);
            return true;
        }

        waitingForConfirmation = true;
        _tile.SetCustomVisual(MapVisual.SELECTED, -1f);

        ScreenNote.Show("Confirm your starting position.");

        AcceptPopup.ShowAccept(delegate (bool _result) {
            if (_result)
            {
                ScreenNote.Hide();
                _tile.InitializeReligion(1, 0.05f, 0.05f);
                stateMachine.ChangeState(new IdleActionState(stateMachine));
                // The preference is read again here rather than taken from isFirstPlay; the
                // achievement is reported unless the value is exactly 1.
                if (PlayerPrefs.GetInt("IS_FIRST_PLAY") != 1) {
                    Debug.Log("REPORT SILENT");
                    GooglePlayServicesWrapper.ReportAchievementSILENT(GooglePlayServicesWrapper.ACHIEVEMENT_NEW_MISSIONARY, 100);
                }
            }
            else
            {
                ScreenNote.Show("Select your starting position.");
                waitingForConfirmation = false;
                // Puts the tile back into the map's current visual mode instead of the SELECTED
                // highlight.
                _tile.UpdateVisual(stateMachine.Map.CurrentVisual);
            }
        });

        return true;
    }

    public override void End()
    {
        // The game start runs only when a game exists; the HUD is restored either way.
        if (GameManager.Instance.CurrentGame != null)
        {
            GameManager.Instance.CurrentGame.UpdateTurn();
            stateMachine.Map.Begin();
            GameManager.Instance.GodTokensManager.Begin();
        }
        GameManager.Instance.Map.UpdateVisuals = true;
        HUDController.Instance.ShowBaseElements();

        TreeViewController.Instance.ShowButton();
        StatisticsManager.Instance.ShowButton();
        
        BuildingsManager.Instance.Show();
        HUDController.Instance.HideHint();
    }
}
