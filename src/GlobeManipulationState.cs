/*
 * Teaches globe rotation and zoom by listening to GlobeCamera events instead of clicks. Begin
 * blocks zoom and shows the aim info. The OK click subscribes to rotation events. Once enough
 * total rotation has built up, the rotation handler unsubscribes itself, unblocks zoom and
 * subscribes to zoom events. The zoom handler waits for a zoom in past a threshold and then a
 * return to a running total of zero or more, and then moves to nextState. End removes both
 * handlers and unblocks zoom whatever step the player reached.
 */
using UnityEngine;

public class GlobeManipulationState : ABaseTutorialState
{
    [SerializeField] private GameObject rotateNote;
    [SerializeField] private GameObject zoomInNote;
    [SerializeField] private GameObject okButton;
    [SerializeField] private GameObject aimInfo;
    [SerializeField] private GameObject zoomOutNote;
    private GlobeCamera globeCam;
    /// <summary>
    /// Sum of the absolute per-axis deltas, so turning back and forth still adds up instead of
    /// cancelling out.
    /// </summary>
    private Vector3 rotationTotal;
    private float zoomValue;
    /// <summary>
    /// True while the player is asked to zoom in; false once the zoom-out phase has begun.
    /// </summary>
    private bool zoomingIn = true;

    public override void Begin(TutorialStateMachine _stateMachine)
    {
        base.stateMachine = _stateMachine;
        globeCam = ACamera.Current as GlobeCamera;
        globeCam.BlockZoom = true;
        aimInfo.SetActive(true);
        NGUITools.PlayTweens(aimInfo, false, 10);
        MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
    }

    public override bool ProcessGUI(GameObject _gui)
    {
        if (_gui.name == "skipTut" || _gui.name == "tutYes" || _gui.name == "tutNo")
        {
            return true;
        }
        if (_gui == okButton)
        {
            NGUITools.PlayTweens(aimInfo, false, 9);
            globeCam.OnCameraRotated += HandleOnCameraRotated;
            rotateNote.SetActive(true);
            NGUITools.PlayTweens(rotateNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
            return true;
        }
        return false;
    }

    private void HandleOnCameraRotated(Vector3 _rotDelta)
    {
        // Example: deltas (30,-40,0) and then (-30,40,0) give a total of (60,80,0) with magnitude
        // 100, which is still below 120, so the rotate note stays up.
        rotationTotal += new Vector3(Mathf.Abs(_rotDelta.x), Mathf.Abs(_rotDelta.y), Mathf.Abs(_rotDelta.z));
        if (rotationTotal.magnitude > 120f)
        {
            globeCam.OnCameraRotated -= HandleOnCameraRotated;
            NGUITools.PlayTweens(rotateNote, false, 9);
            globeCam.BlockZoom = false;
            globeCam.OnCameraZoomed += HandleOnCameraZoomed;
            NGUITools.PlayTweens(zoomInNote, false, 10);
            MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        }
    }
    
    private void HandleOnCameraZoomed(float zoomDelta)
    {
        zoomValue += zoomDelta;
        if (zoomingIn)
        {
            // A running total below -80 counts as zoomed in far enough; where IsDeviceLarge is
            // false, below -40 already does. Example: deltas of -25 and -20 give -45, which passes
            // on a small device but not on a large one.
            if (zoomValue < -80f || (DeviceSizeDetector.IsDeviceLarge == false && zoomValue < -40f))
            {
                NGUITools.PlayTweens(zoomInNote, false, 9);
                NGUITools.PlayTweens(zoomOutNote, false, 10);
                MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
                zoomingIn = false;
            }
        }
        else if (zoomValue >= 0f)
        {
            NGUITools.PlayTweens(zoomOutNote, false, 9);
            globeCam.OnCameraZoomed -= HandleOnCameraZoomed;
            stateMachine.ChangeState(nextState);
        }
    }

    public override void End()
    {
        // In C#, removing a delegate that was never added does nothing, so End can remove both
        // handlers whichever phase the player reached.
        globeCam.BlockZoom = false;
        globeCam.OnCameraRotated -= HandleOnCameraRotated;
        globeCam.OnCameraZoomed -= HandleOnCameraZoomed;
    }
}
