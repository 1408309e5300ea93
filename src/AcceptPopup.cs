/*
 * Confirmation popup reached through static methods: the scene instance registers itself in Awake.
 * ShowAccept stores a callback, enables both buttons and scales the panel to full size. Accept and
 * Cancel invoke that callback with true or false and then call Hide, which clears the callback and
 * collapses the panel to zero scale.
 */
using UnityEngine;
using System;

public class AcceptPopup : MonoBehaviour
{
    private static AcceptPopup instance;

    [SerializeField]
    private GameObject mainTween;
    [SerializeField]
    private GameObject button;
    [SerializeField]
    private GameObject buttonCancel;

    private Action<bool> currentHandler;

    public static void ShowAccept(Action<bool> resultHandler)
    {
        // Returns before touching the popup, so showing it always requires a callback.
        if (resultHandler == null)
        {
            return;
        }

        instance.currentHandler = resultHandler;

        instance.button.SetActive(true);
        instance.buttonCancel.SetActive(true);
        instance.mainTween.transform.localScale = Vector3.one;
    }

    public static void Hide()
    {
        instance.currentHandler = null;

        instance.button.SetActive(false);
        instance.buttonCancel.SetActive(false);
        instance.mainTween.transform.localScale = Vector3.zero;
    }

    #region Actions

    public void Accept()
    {
        if (instance.currentHandler == null)
        {
            return;
        }

        instance.currentHandler.Invoke(true);

        // Hide runs after the callback. If the callback calls ShowAccept again, the new handler is
        // cleared and the popup collapses.
        Hide();
    }

    public void Cancel()
    {
        if (instance.currentHandler == null)
        {
            return;
        }

        instance.currentHandler.Invoke(false);

        Hide();     
    }

    #endregion Actions

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Clears the static reference, so any Show or Hide call before another Awake throws a
    /// NullReferenceException.
    /// </summary>
    public static void PreloaderLoaded()
    {
        instance = null;
    }
}
