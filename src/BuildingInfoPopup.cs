/*
 * Info popup with a text label and a close button, reached statically through the instance set in
 * Awake. ShowInfo activates the panel, sets the text, stores the close callback and plays the
 * panel's tweens. Hide clears the callback, disables the button and plays the tweens again, and
 * TweenFinished deactivates the panel once it sits at y = -2000. Close runs the callback before
 * deciding whether to hide.
 */
using UnityEngine;
using System;

public class BuildingInfoPopup : MonoBehaviour
{
    private static BuildingInfoPopup instance;

    [SerializeField]
    private GameObject mainTween;
    [SerializeField]
    private GameObject button;
    [SerializeField]
    private UILabel infoLabel;

    private Action currentHandler;

    public static void ShowInfo(string _text, Action closeHandler)
    {
        if (closeHandler == null)
        {
            return;
        }

        instance.mainTween.SetActive(true);
        instance.infoLabel.text = _text;
        instance.currentHandler = closeHandler;
        instance.button.SetActive(true);

        NGUITools.PlayTweens(instance.mainTween, false, 10);
    }

    public static void Hide()
    {
        instance.currentHandler = null;

        instance.button.SetActive(false);
        NGUITools.PlayTweens(instance.mainTween, false, 20);
    }

    public void TweenFinished(){
        // Exact float comparison on world position: the panel is deactivated only if the tween
        // leaves position.y at exactly -2000.
        if(mainTween.transform.position.y == -2000)  // hide it after the close animation
            mainTween.gameObject.SetActive(false);
    }

    #region Actions

    public void Close()
    {
        if (instance.currentHandler == null)
        {
            return;
        }

        // Clearing the field before the call means a second Close during the callback returns
        // early instead of invoking the same handler again.
        Action handler = instance.currentHandler;
        instance.currentHandler = null;
        handler.Invoke();

        // A handler that opened the next popup has set its own handler: that popup stays.
        if (instance.currentHandler == null)
        {
            Hide();
        }
    }

    #endregion Actions

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Clears the static reference, so ShowInfo or Hide before another Awake throws.
    /// </summary>
    public static void PreloaderLoaded()
    {
        instance = null;
    }
}
