using System;
using UnityEngine;

public class SingleButton : MonoBehaviour
{
    [SerializeField]
    private GameObject mainTween;

    [SerializeField]
    private GameObject button;

    private Action clickHandler;
    // Whether or not is this dialog in use or not
    private bool inUse;

    // Returns whether or not this dialog is in use
    public bool IsInUse()
    {
        return inUse;
    }
    // Shows a standalone dialog box
    public void Show(Action resultHandler)
    {
        if (resultHandler == null)
            return;

        // Change the state
        inUse = true;

        // Set a new handler
        this.clickHandler = resultHandler;

        button.SetActive(true);

        NGUITools.PlayTweens(mainTween, false,10);
    }

    public void Hide()
    {
        if (!inUse)
            return;

        // Change the state
        inUse = false;

        // Clear click handler
        this.clickHandler = null;

        button.SetActive(false);

        NGUITools.PlayTweens(mainTween, false,20);
    }

    public void Clicked()
    {
        clickHandler.Invoke();
        Hide();
    }

    public void ButtonsShown()
    {
        mainTween.transform.localScale = Vector3.one;
    }

    public void ButtonHidden()
    {
        mainTween.transform.localScale = Vector3.zero;
    }
}
