/*
 * Hands tile and GUI input to TutorialManager, whose answers become the click results, while
 * screen taps are ignored.
 */
using UnityEngine;

public class TutorialActionState : ABaseActionState {

    public TutorialActionState(ActionStateMachine _stateMachine) {
        stateMachine = _stateMachine;
    }

    public override void Begin() {
        TutorialManager.Instance.Begin();
    }

    public override bool ProcessTileSelection(MapTile _tile) {
        return TutorialManager.Instance.ProcessTile(_tile);
    }

    public override void ProcessInputSelection(Vector3 _position)
    {

    }

    public override bool ProcessGUIClick(GameObject _guiClick) {
        return TutorialManager.Instance.ProcessInput(_guiClick);
    }

    /// <summary>
    /// Shows the visual switches, base HUD, buildings panel and tree and statistics buttons again,
    /// then ends the tutorial.
    /// </summary>
    public override void End() {
        HUDController.Instance.ShowVisualSwitches();
        HUDController.Instance.ShowBaseElements();
        BuildingsManager.Instance.Show();
        TreeViewController.Instance.ShowButton();
        StatisticsManager.Instance.ShowButton();

        TutorialManager.Instance.End();
    }
}
