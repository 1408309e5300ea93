/*
 * Covers god tokens and the skill tree view. The god token note's OK starts a coroutine that keeps
 * spawning tokens. UpdateState advances to step 1 once religion 1 holds a token, which reveals the
 * tree view button. From there each expected click moves state from 1 to 11 and swaps notes. Tree
 * dragging is blocked while the tree explanations are shown, and a node-description animation runs
 * between steps 6 and 7. The same tree view button opens the tree at step 1 and closes it at step
 * 10, which hands over to nextState. End cleans up coroutines, animations and drag state.
 */
using UnityEngine;
using System.Collections;

public class TreeViewState : ABaseTutorialState
{
    [SerializeField] private GameObject godTokens;
    [SerializeField] private GameObject showGodTokens;
    [SerializeField] private GameObject godTokensOk;
    [SerializeField] private GameObject openTreeView;
    [SerializeField] private GameObject treeViewButton;
    [SerializeField] private GameObject treeViewGeneralNote;
    [SerializeField] private GameObject treeViewGeneralNoteOk;
    [SerializeField] private GameObject expandingNote;
    [SerializeField] private GameObject expandingNoteOk;
    [SerializeField] private GameObject purchaseNote;
    [SerializeField] private GameObject buyButton;
    [SerializeField] private GameObject viewOtherNote;
    [SerializeField] private GameObject viewOtherNoteOk;
    [SerializeField] private GameObject selectOtherNote;
    [SerializeField] private GameObject selectNode;
    [SerializeField] private GameObject selectedNote;
    [SerializeField] private GameObject selectedNoteOk;
    [SerializeField] private GameObject previewNote;
    [SerializeField] private GameObject previewNoteOk;
    [SerializeField] private GameObject lastNote;
    [SerializeField] private GameObject lastNoteOk;
    [SerializeField] private GameObject closeNote;
    [SerializeField] private GameObject collectTokenNote;
    [SerializeField] private GameObject descriptionRootAnim;
    private int state;
    /// <summary>
    /// Set once religion 1 holds a token. It ends the SpawnTokens loop and keeps UpdateState from
    /// advancing more than once.
    /// </summary>
    private bool tokenCollected;

    public override void Begin(TutorialStateMachine _stateMachine)
    {
        base.stateMachine = _stateMachine;
        godTokens.SetActive(true);
        NGUITools.PlayTweens(showGodTokens, false, 10);
        MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
    }

    public override bool ProcessGUI(GameObject _gui)
    {
        if (_gui.name == "skipTut" || _gui.name == "tutYes" || _gui.name == "tutNo")
        {
            return true;
        }
        // This step does not change state and returns false; state moves from 0 to 1 in
        // UpdateState when a token is collected.
        if (state == 0 && !tokenCollected && _gui == godTokensOk)
        {
            NGUITools.PlayTweens(showGodTokens, false, 9);
            NGUITools.PlayTweens(collectTokenNote, false, 10);
            StartCoroutine(SpawnTokens());
            return false;
        }
        else if (state == 1 && _gui == treeViewButton)
        {
            state++;
            // Dragging stays blocked until the closing click at step 10, or until End if the
            // tutorial leaves earlier.
            TreeViewController.Instance.BlockDrag();
            NGUITools.PlayTweens(openTreeView, false, 9);
            NGUITools.PlayTweens(treeViewGeneralNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        }
        else if (state == 2 && _gui == treeViewGeneralNoteOk)
        {
            state++;
            NGUITools.PlayTweens(treeViewGeneralNote, false, 9);
            NGUITools.PlayTweens(expandingNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        }
        else if (state == 3 && _gui == expandingNoteOk)
        {
            state++;
            NGUITools.PlayTweens(expandingNote, false, 9);
            NGUITools.PlayTweens(purchaseNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        }
        else if (state == 4 && _gui == buyButton)
        {
            state++;
            NGUITools.PlayTweens(purchaseNote, false, 9);
            NGUITools.PlayTweens(viewOtherNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        }
        else if (state == 5 && _gui == viewOtherNoteOk)
        {
            state++;
            NGUITools.PlayTweens(viewOtherNote, false, 9);
            NGUITools.PlayTweens(selectOtherNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        }
        else if (state == 6 && _gui == selectNode)
        {
            state++;
            NGUITools.PlayTweens(selectOtherNote, false, 9);
            // The description object is activated and its group-800 tweens are played;
            // StopAnimations turns them off at the next step.
            descriptionRootAnim.SetActive(true);
            NGUITools.PlayTweens(descriptionRootAnim, false, 800);
            NGUITools.PlayTweens(selectedNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        }
        else if (state == 7 && _gui == selectedNoteOk)
        {
            state++;
            StopAnimations();
            NGUITools.PlayTweens(selectedNote, false, 9);
            NGUITools.PlayTweens(previewNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        }
        else if (state == 8 && _gui == previewNoteOk)
        {
            state++;
            NGUITools.PlayTweens(previewNote, false, 9);
            NGUITools.PlayTweens(lastNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        }
        else if (state == 9 && _gui == lastNoteOk)
        {
            state++;
            NGUITools.PlayTweens(lastNote, false, 9);
            NGUITools.PlayTweens(closeNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        }
        else if (state == 10 && _gui == treeViewButton)
        {
            state++;
            NGUITools.PlayTweens(closeNote, false, 9);
            TreeViewController.Instance.UnblockDrag();
            stateMachine.ChangeState(nextState);
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Uses GetComponents, so only tweens on descriptionRootAnim itself are stopped, not those on
    /// its children. Scale is reset because disabled tweens keep whatever scale they had reached.
    /// </summary>
    private void StopAnimations()
    {
        UITweener[] _tweens = descriptionRootAnim.GetComponents<UITweener>();
        for (int i = 0; i < _tweens.Length; i++)
        {
            _tweens[i].enabled = false;
            _tweens[i].transform.localScale = Vector3.one;
        }
        descriptionRootAnim.SetActive(false);
    }

    public override void UpdateState()
    {
        // Checks only the token count and the flag, not state, so a token already held when this
        // runs also moves state from 0 to 1.
        if (!tokenCollected && GameManager.Instance.ReligionsManager.GetReligionTokens(1) > 0)
        {
            tokenCollected = true;
            state++;
            NGUITools.PlayTweens(collectTokenNote, false, 9);
            NGUITools.PlayTweens(openTreeView, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            TreeViewController.Instance.ShowButton();
        }
    }

    private IEnumerator SpawnTokens()
    {
        // The first token spawns as soon as the coroutine starts and then one every 8 seconds
        // until tokenCollected turns true.
        while (!tokenCollected)
        {
            GameManager.Instance.GodTokensManager.SpawnToken();
            yield return new WaitForSeconds(8f);
        }
    }

    public override void End()
    {
        StopAllCoroutines();
        StopAnimations();
        // From state 2 to 10 the tree is open and its dragging blocked, so End unblocks dragging and
        // calls ToggleTreeView to close it. Before 2 the tree was not opened, and at 11 the closing
        // click has already done both.
        if (state >= 2 && state <= 10)
        {
            TreeViewController.Instance.UnblockDrag();
            TreeViewController.Instance.ToggleTreeView();
        }
    }
}
