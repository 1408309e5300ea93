/*
 * A single end-of-game panel reached through a static instance set in Awake. ShowVictory or
 * ShowGameOver picks the banner, stores the result callback and plays tween set 900. ReturnToMenu
 * or Restart invokes the callback with false or true, clears it and plays set 901. TweenFinished
 * deactivates the panel once it sits at y -2000. Every static method needs Awake to have run
 * first.
 */
using System;
using UnityEngine;

public class EndScreen : MonoBehaviour {
    [SerializeField]
    private GameObject victory;

    [SerializeField]
    private GameObject defeat;

    [SerializeField]
    private UILabel scoreLabel;

    [SerializeField]
    private UILabel takenTilesLabel;

    [SerializeField]
    private UILabel lostTilesLabel;

    [SerializeField]
    private UILabel destroyedTilesLabel;

    [SerializeField]
    private UILabel godTokensUsedLabel;

    [SerializeField]
    private GameObject tween;

    private static EndScreen instance = null;

    public static EndScreen Instance {
        get {
            return instance;
        }
    }

    private Action<bool> resultHandler;

    public static void ShowGameOver(Action<bool> result) {
        // With a null callback, nothing is shown.
        if (result == null) {
            return;
        }

        instance.victory.SetActive(false);
        instance.defeat.SetActive(true);
        instance.resultHandler = result;
        instance.tween.SetActive(true);
        NGUITools.PlayTweens(instance.tween, false, 900);
    }

    /// <summary>
    /// Fills the score labels, whichever banner is shown.
    /// </summary>
    public static void SetupScore(GameScore _score) {
        instance.scoreLabel.text = string.Format("Score: {0}", _score.FinalScore);
        instance.takenTilesLabel.text = _score.TakenOverTiles.ToString();
        instance.lostTilesLabel.text = _score.LostTiles.ToString();
        instance.destroyedTilesLabel.text = _score.DestroyedTiles.ToString();
        instance.godTokensUsedLabel.text = _score.GodTokensUsed.ToString();
    }

    public static void ShowVictory(Action<bool> result) {
        if (result == null) {
            return;
        }

        instance.victory.SetActive(true);
        instance.defeat.SetActive(false);
        instance.resultHandler = result;
        instance.tween.SetActive(true);
        NGUITools.PlayTweens(instance.tween, false, 900);
    }

    public void ReturnToMenu() {
        // The callback is cleared after the call, so a further press does not invoke it again.
        if (instance.resultHandler != null) {
            instance.resultHandler(false);
        }

        instance.resultHandler = null;
        NGUITools.PlayTweens(instance.tween, false, 901);
    }

    public void Restart() {
        if (instance.resultHandler != null) {
            instance.resultHandler(true);
        }

        instance.resultHandler = null;
        NGUITools.PlayTweens(instance.tween, false, 901);
    }

    public void TweenFinished() {
        if (tween.transform.localPosition.y == -2000) {
            tween.SetActive(false);
        }
    }

    private void Awake() {
        instance = this;
    }

    public static void PreloaderLoaded() {
        instance = null;
    }
}
