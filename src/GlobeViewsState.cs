/*
 * Introduces the map view switches. Begin reveals them and starts a coroutine that loops a
 * highlight animation over the view buttons while the general note is shown. The first OK click
 * sets exitAnimations, which ends that loop. The player must then click the population button and
 * the wealth button in turn, and the end note's OK hands over to nextState. Tween cleanup happens
 * either at the end of the coroutine or in End, depending on whether the loop was told to exit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GlobeViewsState : ABaseTutorialState
{
    [SerializeField] private GameObject generalNote;
    [SerializeField] private GameObject okButton;
    [SerializeField] private GameObject selectPopulation;
    [SerializeField] private GameObject populationToClick;
    [SerializeField] private GameObject selectWealth;
    [SerializeField] private GameObject wealthToClick;
    [SerializeField] private GameObject endNote;
    [SerializeField] private GameObject endOk;
    [SerializeField] private GameObject viewButtonsRoot;
    private int state;
    /// <summary>
    /// Set by the first OK click. The coroutine loop reads it to stop cycling, and End reads it to
    /// decide whether it must stop the tweens itself.
    /// </summary>
    private bool exitAnimations;

    public override void Begin(TutorialStateMachine _stateMachine)
    {
        base.stateMachine = _stateMachine;
        HUDController.Instance.ShowVisualSwitches();
        StartCoroutine(PlayAnimations());
        NGUITools.PlayTweens(generalNote, false, 10);
        MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
    }

    public override bool ProcessGUI(GameObject _gui)
    {
        if (_gui.name == "skipTut" || _gui.name == "tutYes" || _gui.name == "tutNo")
        {
            return true;
        }
        if (state == 0 && _gui == okButton)
        {
            state++;
            NGUITools.PlayTweens(generalNote, false, 9);
            NGUITools.PlayTweens(selectPopulation, false, 10);
            exitAnimations = true;
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        }
        else if (state == 1 && populationToClick == _gui)
        {
            state++;
            NGUITools.PlayTweens(selectPopulation, false, 9);
            NGUITools.PlayTweens(selectWealth, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        }
        else if (state == 2 && wealthToClick == _gui)
        {
            state++;
            NGUITools.PlayTweens(selectWealth, false, 9);
            NGUITools.PlayTweens(endNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        }
        else if (state == 3 && _gui == endOk)
        {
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
    /// Filled by PlayAnimations from the tweens under viewButtonsRoot, split by tweenGroup 800 for
    /// the buttons and 801 for the main animation.
    /// </summary>
    private List<UITweener> _tweenButtons = new List<UITweener>();
    private List<UITweener> _mainTween = new List<UITweener>();

    private IEnumerator PlayAnimations()
    {
        // Waits one frame after Begin has called ShowVisualSwitches before it collects the tweens.
        yield return null;
        UITweener[] _tweens = viewButtonsRoot.GetComponentsInChildren<UITweener>();
        _tweenButtons.Clear();
        _mainTween.Clear();
        for (int i = 0; i < _tweens.Length; i++ )
        {
            if (_tweens[i].tweenGroup == 800)
            {
                _tweenButtons.Add(_tweens[i]);
            }
            else if (_tweens[i].tweenGroup == 801)
            {
                _mainTween.Add(_tweens[i]);
                _tweens[i].gameObject.SetActive(true);
            }
        }

        // Requires at least one tween in group 801 under viewButtonsRoot; with none, index 0
        // throws here and again in StopTweens.
        NGUITools.PlayTweens(_mainTween[0].gameObject, false, 801);

        // Plays one button at a time, 0.6 s apart. On the last button, i is set to -1 so that i++
        // wraps to 0. With 3 buttons the order is 0,1,2,0,1,2,… The exit flag is checked only
        // after each wait, so the loop can run up to 0.6 s after the OK click.
        for (int i = 0; i < _tweenButtons.Count; i++)
        {
            NGUITools.PlayTweens(_tweenButtons[i].gameObject, false, 800);

            yield return new WaitForSeconds(0.6f);

            if (i == _tweenButtons.Count - 1)
            {
                i = -1;
            }

            if (exitAnimations)
            {
                break;
            }
        }
        
        // Lets the last button animation run for one more second before cleanup.
        yield return new WaitForSeconds(1f);
        StopTweens();
    }

    /// <summary>
    /// Disabling a tween leaves its object at whatever scale it had reached, so each button's scale
    /// is reset to one before the main tween object is hidden.
    /// </summary>
    private void StopTweens()
    {
        for (int i = 0; i < _tweenButtons.Count; i++)
        {
            _tweenButtons[i].enabled = false;
            _tweenButtons[i].transform.localScale = Vector3.one;
        }
        for (int i = 0; i < _mainTween.Count; i++)
        {
            _mainTween[i].enabled = false;
        }
        _mainTween[0].gameObject.SetActive(false);
    }

    public override void End()
    {
        // Once exitAnimations is set, the coroutine does its own StopTweens; otherwise End does it
        // here.
        if (!exitAnimations)
        {
            StopTweens();
        }
    }
}
