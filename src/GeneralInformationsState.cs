/*
 * Finishes the tutorial with notes on statistics, saving and the time scale. Begin reveals the
 * statistics button. Each OK click then advances state, hides the current note, shows the next one
 * and activates the save or time scale control that note describes. Step 2 can also be completed
 * by moving the time slider, which UpdateState checks. The endNoteOk click hands over to
 * nextState.
 */
using UnityEngine;

public class GeneralInformationsState : ABaseTutorialState
{
    [SerializeField] private GameObject timeScale;
    [SerializeField] private GameObject save;
    [SerializeField] private GameObject statisticsNote;
    [SerializeField] private GameObject statisticsOk;
    [SerializeField] private GameObject saveNote;
    [SerializeField] private GameObject saveOK;
    [SerializeField] private GameObject scaleNote;
    [SerializeField] private GameObject scaleNoteOK;
    [SerializeField] private GameObject endNote;
    [SerializeField] private GameObject endNoteOk;
    [SerializeField] private UISlider timeSlider;
    /// <summary>
    /// Step index from 0 to 3. It becomes 4 after the last click, which no branch matches, so
    /// further clicks return false.
    /// </summary>
    private int state;

    public override void Begin(TutorialStateMachine _stateMachine)
    {
        base.stateMachine = _stateMachine;
        StatisticsManager.Instance.ShowButton();
        NGUITools.PlayTweens(statisticsNote, false, 10);
        MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
    }

    public override bool ProcessGUI(GameObject _gui)
    {
        if (_gui.name == "skipTut" || _gui.name == "tutYes" || _gui.name == "tutNo")
        {
            return true;
        }
        if (state == 0 && _gui == statisticsOk)
        {
            state++;
            NGUITools.PlayTweens(statisticsNote, false, 9);
            NGUITools.PlayTweens(saveNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            // The save control becomes active only together with its note.
            save.SetActive(true);
        }
        else if (state == 1 && _gui == saveOK)
        {
            state++;
            NGUITools.PlayTweens(saveNote, false, 9);
            NGUITools.PlayTweens(scaleNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            // The time scale control becomes active together with its note, so the slider can
            // satisfy step 2 either in UpdateState or through scaleNoteOK.
            timeScale.SetActive(true);
        }
        else if (state == 2 && _gui == scaleNoteOK)
        {
            state++;
            NGUITools.PlayTweens(scaleNote, false, 9);
            NGUITools.PlayTweens(endNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        }
        else if (state == 3 && _gui == endNoteOk)
        {
            state++;
            NGUITools.PlayTweens(endNote, false, 9);
            stateMachine.ChangeState(nextState);
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Performs the same transition as the scaleNoteOK click. For example, a slider value of 0.35
    /// is above 0.3 and moves state from 2 to 3. Because both paths increment state, whichever
    /// happens first wins, and the other no longer matches state 2.
    /// </summary>
    public override void UpdateState()
    {
        if (state == 2)
        {
            if (timeSlider.value > 0.3f)
            {
                state++;
                NGUITools.PlayTweens(scaleNote, false, 9);
                NGUITools.PlayTweens(endNote, false, 10);
                MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            }
        }
    }

    public override void End()
    {
        // nothing
    }
}
