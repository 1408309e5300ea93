/*
 * Lets the player choose a starting tile. The OK click sets noteRed, and only after that does
 * ProcessTile accept tiles. A land tile with no religion is marked SELECTED and a confirmation
 * appears. No restores the tile and returns to choosing; Yes initialises religion 1 on the tile
 * and moves on. End starts the turn, the map and god tokens only when a tile is still held, which
 * is the case after Yes.
 */
using UnityEngine;

public class TilePlacementState : ABaseTutorialState
{
    [SerializeField] private GameObject generalNote;
    [SerializeField] private GameObject okButton;
    [SerializeField] private GameObject confirmation;
    [SerializeField] private GameObject yesButton;
    [SerializeField] private GameObject noButton;
    private bool waitingForConfirmation;
    private MapTile currentTile;
    /// <summary>
    /// Gate for ProcessTile; it stays false until the general note's OK has been clicked.
    /// </summary>
    private bool noteRed;

    public override void Begin(TutorialStateMachine _stateMachine)
    {
        base.stateMachine = _stateMachine;
        NGUITools.PlayTweens(generalNote, false, 10);
    }

    public override bool ProcessGUI(GameObject _gui)
    {
        if (_gui.name == "skipTut" || _gui.name == "tutYes" || _gui.name == "tutNo")
        {
            return true;
        }
        if (_gui == okButton)
        {
            NGUITools.PlayTweens(generalNote, false, 9);
            ScreenNote.Show("Select your starting position.");
            HUDController.Instance.ShowHint();
            noteRed = true;
        }
        else if (waitingForConfirmation)
        {
            if (_gui == noButton)
            {
                waitingForConfirmation = false;
                // Restores the tile's normal look for the map's current visual, undoing the
                // SELECTED marking set in ProcessTile.
                currentTile.UpdateVisual(GameManager.Instance.Map.CurrentVisual);
                currentTile = null;
                TutorialManager.Instance.ShowSkip();
                NGUITools.PlayTweens(confirmation, false, 9);
                ScreenNote.Show("Select your starting position.");
            }
            else if (_gui == yesButton)
            {
                NGUITools.PlayTweens(confirmation, false, 9);
                // Religion id 1 is the id TreeViewState later reads god tokens for.
                currentTile.InitializeReligion(1, 0.05f, 0.05f);
                TutorialManager.Instance.ShowSkip();
                stateMachine.ChangeState(nextState);
                ScreenNote.Hide();
            }
        }
        return true;
    }

    public override bool ProcessTile(MapTile _tile)
    {
        // Ignores tiles before the OK click and while a choice is pending, so a second tile cannot
        // replace currentTile before Yes or No is answered.
        if (!noteRed || waitingForConfirmation)
        {
            return true;
        }

        if (_tile.IsWater())
        {
            GUIPopup.Show("Religion can't be placed on water", GUIPopupType.OK, null);
        }
        else if (_tile.ReligionId > 0)
        {
            GUIPopup.Show("This tile is already taken by another religion", GUIPopupType.OK, null);
        }
        else
        {
            // Skip stays hidden while a confirmation is pending and is shown again by the No
            // branch.
            TutorialManager.Instance.HideSkip();
            currentTile = _tile;
            waitingForConfirmation = true;
            currentTile.SetCustomVisual(MapVisual.SELECTED, -1f);
            NGUITools.PlayTweens(confirmation, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            ScreenNote.Show("Confirm your starting position.");
        }
        return true;
    }

    public override void End()
    {
        // currentTile is null before any selection and after No, so these start calls run only
        // when a selection was confirmed.
        if (currentTile != null)
        {
            GameManager.Instance.CurrentGame.UpdateTurn();
            GameManager.Instance.Map.Begin();
            GameManager.Instance.GodTokensManager.Begin();
        }
        HUDController.Instance.HideHint();
    }
}
