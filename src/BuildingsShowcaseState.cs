/*
 * Walks the player through the buildings panel as a chain of five notes. The state counter runs
 * from 0 to 4, and each value accepts only one expected object. The religions note comes first.
 * Next the base HUD appears with the slider, god tokens and save hidden. Then come the categories,
 * the category at index 0 and the expansion note, after which the state machine moves to
 * nextState. View buttons and the skip and confirm buttons are accepted at every step.
 */
using UnityEngine;

public class BuildingsShowcaseState : ABaseTutorialState
{
    [SerializeField] private GameObject slider;
    [SerializeField] private GameObject godTokens;
    [SerializeField] private GameObject save;
    [SerializeField] private GameObject[] viewButtons;
    [SerializeField] private GameObject religionsNote;
    [SerializeField] private GameObject religionsOk;
    [SerializeField] private GameObject generalNote;
    [SerializeField] private GameObject okButton;
    [SerializeField] private GameObject categories;
    [SerializeField] private GameObject categoriesButton;
    [SerializeField] private GameObject supervisionCategory;
    [SerializeField] private GameObject supervisionNote;
    [SerializeField] private GameObject supervisionOk;
    [SerializeField] private GameObject templesCategory;
    [SerializeField] private GameObject templesNote;
    [SerializeField] private GameObject templesOk;
    [SerializeField] private GameObject expansionCategory;
    [SerializeField] private GameObject expansionNote;
    [SerializeField] private GameObject expansionOk;
    /// <summary>
    /// Index of the note currently shown, from 0 to 4. It reaches 5 after the last step, which
    /// matches no branch, so later clicks return false.
    /// </summary>
    private int state;

    public override void Begin(TutorialStateMachine _stateMachine)
    {
        base.stateMachine = _stateMachine;
        TutorialManager.Instance.ShowSkip();
        NGUITools.PlayTweens(religionsNote, false, 10);
        MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
    }
    
    public override bool ProcessGUI(GameObject _gui)
    {
        // View buttons always return true, so map views can be switched while any note is up.
        if (IsView(_gui))
        {
            return true;
        }
        if (_gui.name == "skipTut" || _gui.name == "tutYes" || _gui.name == "tutNo")
        {
            return true;
        }
        // Unlike the later steps, this first step advances and still returns false instead of
        // reaching the final return true.
        if (state == 0 && _gui == religionsOk)
        {
            state++;
            HUDController.Instance.ShowBaseElements();
            slider.SetActive(false);
            godTokens.SetActive(false);
            save.SetActive(false);
            // The note being left always gets group 9 and the note being shown gets group 10, here
            // and in every later step.
            NGUITools.PlayTweens(religionsNote, false, 9);
            NGUITools.PlayTweens(generalNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            return false;
        }
        else if (state == 1 && _gui == okButton)
        {
            state++;
            NGUITools.PlayTweens(generalNote, false, 9);
            NGUITools.PlayTweens(categories, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            // The panel is opened here, one step before state 3 compares clicks against its
            // category object at index 0.
            BuildingsManager.Instance.Show();
        }
        else if (state == 2 && _gui == categoriesButton)
        {
            state++;
            NGUITools.PlayTweens(categories, false, 9);
            NGUITools.PlayTweens(expansionCategory, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        }
        else if (state == 3 && _gui == BuildingsManager.Instance.GetCategoryObject(0))
        {
            state++;
            NGUITools.PlayTweens(expansionCategory, false, 9);
            NGUITools.PlayTweens(expansionNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        }
        else if (state == 4 && _gui == expansionOk)
        {
            state++;
            NGUITools.PlayTweens(expansionNote, false, 9);
            stateMachine.ChangeState(nextState);
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Compares by reference with each entry of viewButtons; an empty array makes every object
    /// count as not a view.
    /// </summary>
    private bool IsView(GameObject _go)
    {
        for (int i = 0, count = viewButtons.Length; i < count; i++)
        {
            if (viewButtons[i] == _go)
            {
                return true;
            }
        }
        return false;
    }

    public override void End()
    {
        // nothing
    }
}
