/*
 * Turns the view toward one natural expansion while a note explains it. Begin picks a random
 * natural expansion and disables GlobeCamera so that its own handling stops while a coroutine
 * rotates the camera's parent pivot toward the expansion every frame. Only the OK button moves to
 * nextState. End stops the coroutine and re-enables the camera.
 */
using UnityEngine;
using System.Collections;

public class NaturalExpansionsState : ABaseTutorialState
{
    [SerializeField] private GameObject generalNote;
    [SerializeField] private GameObject okButton;
    private GlobeCamera globeCamera;

    public override void Begin(TutorialStateMachine _stateMachine)
    {
        base.stateMachine = _stateMachine;
        NaturalExpansion _exp = GameManager.Instance.Map.ExpansionManager.GetRandomNaturalExpansion();
        globeCamera = ACamera.Current as GlobeCamera;
        globeCamera.enabled = false;
        NGUITools.PlayTweens(generalNote, false, 10);
        MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
        StartCoroutine(FollowExpansion(_exp.GetVisual()));
    }

    public override bool ProcessGUI(GameObject _gui)
    {
        if (_gui.name == "skipTut" || _gui.name == "tutYes" || _gui.name == "tutNo")
        {
            return true;
        }
        if (_gui == okButton)
        {
            NGUITools.PlayTweens(generalNote, false, 9);
            stateMachine.ChangeState(nextState);
            return true;
        }
        else
        {
            return true;
        }
    }

    private IEnumerator FollowExpansion(GameObject _object)
    {
        Transform camPivot = globeCamera.transform.parent;
        while (true)
        {
            // RotateTowards turns the direction by at most Time.deltaTime radians per frame, about
            // 1 radian per second, with no change in length. At 60 fps that is about 0.0167 rad
            // per frame. The loop never ends on its own; End's StopAllCoroutines stops it.
            Vector3 _nextVector = Vector3.RotateTowards(globeCamera.BaseTransform.position, _object.transform.position, Time.deltaTime, 0f);
            camPivot.rotation = Quaternion.LookRotation(_nextVector);

            yield return new WaitForEndOfFrame();
        }
    }

    public override void End()
    {
        StopAllCoroutines();
        globeCamera.enabled = true;
    }
}
