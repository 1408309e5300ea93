/*
 * A shared modal message box reached through a static instance set in Awake. Show sets the text,
 * buttons and callback, enables a blocking collider and slides the panel in. Each button handler
 * takes the callback, hides the popup and then reports OK, YES or NO.
 */
using System;
using UnityEngine;

public class GUIPopup : MonoBehaviour {
    private static GUIPopup instance;

    [SerializeField]
    private UILabel textLabel;

    [SerializeField]
    private GameObject mainTween;

    [SerializeField]
    private GameObject okButton;

    [SerializeField]
    private GameObject yesButton;

    [SerializeField]
    private GameObject noButton;

    [SerializeField]
    private Collider blockCollider;

    private Action<GUIPopupResult> resultHandler;

    public static void Show(string _text, GUIPopupType _type, Action<GUIPopupResult> _resultHandler = null) {
        instance.textLabel.text = _text;
        instance.textLabel.UpdateNGUIText();
        instance.resultHandler = _resultHandler;
        instance.SetButtonsFromType(_type);
        instance.blockCollider.enabled = true;
        instance.mainTween.gameObject.SetActive(true);
        // The set-9 tweens are reset before set 10 plays. Hide replays set 9, and TweenFinished
        // deactivates the panel at y -3000.
        NGUITools.ResetTweenPositions(instance.mainTween, false, 9);
        NGUITools.PlayTweens(instance.mainTween, false, 10);
    }

    public static void Hide() {
        instance.resultHandler = null;
        instance.blockCollider.enabled = false;
        NGUITools.PlayTweens(instance.mainTween, false, 9);
    }

    public void OkSelected() {
        // Copied first because Hide clears resultHandler. The callback then runs after hiding, so
        // a popup it opens is not hidden again.
        Action<GUIPopupResult> _handler = instance.resultHandler;
        Hide();

        if (_handler != null) {
            _handler(GUIPopupResult.OK);
        }
    }

    public void YesSelected() {
        Action<GUIPopupResult> _handler = instance.resultHandler;
        Hide();

        if (_handler != null) {
            _handler(GUIPopupResult.YES);
        }
    }

    public void NoSelected() {
        Action<GUIPopupResult> _handler = instance.resultHandler;
        Hide();

        if (_handler != null) {
            _handler(GUIPopupResult.NO);
        }
    }

    private void SetButtonsFromType(GUIPopupType _type) {
        // Any other popup type leaves the buttons as they were.
        if (_type == GUIPopupType.OK) {
            okButton.SetActive(true);
            yesButton.SetActive(false);
            noButton.SetActive(false);
        } else if (_type == GUIPopupType.YES_NO) {
            okButton.SetActive(false);
            yesButton.SetActive(true);
            noButton.SetActive(true);
        }
    }

    private void Awake() {
        instance = this;
    }

    public void TweenFinished() {
        if (mainTween.transform.localPosition.y == -3000) {
            mainTween.gameObject.SetActive(false);
        }
    }

    public static void PreloaderLoaded() {
        instance = null;
    }
}
