/*
 * Shows the upgrade screen for a building. It hides the main HUD buttons and flies the camera
 * close to the building. On cancel it flies the camera back to the stored pose and then switches
 * to the idle state; End restores the UI, camera control and time scale.
 */
using UnityEngine;
using System.Collections;

public class UpgradeBuildingState : ABaseActionState
{
	private Vector3 lastCameraPosition;
	private Quaternion lastCameraRotation;
	private MapTile selectedTile;
	public UpgradeBuildingState(ActionStateMachine _stateMachine, MapTile _tile)
	{
		stateMachine = _stateMachine;
		selectedTile = _tile;
	}
	public override void Begin()
	{
		TreeViewController.Instance.HideButton();
		BuildingsManager.Instance.Close();
		BuildingsManager.Instance.Hide();
		StatisticsManager.Instance.HideButton();
		lastCameraPosition = ACamera.Current.BaseTransform.position;
		lastCameraRotation = ACamera.Current.BaseTransform.rotation;

		// Free camera control stays off until End turns it back on.
		ACamera.Current.GetComponent<GlobeCamera>().enabled = false;
		// The target is 25 units out along the tile's outward direction and 25 units to the left
		// of the building model, looking back at the tile.
		Vector3 camTargetPos = selectedTile.Position + (selectedTile.Position).normalized * 25f - selectedTile.Building.ModelTransform.right * 25f;
		Job.Make(TranslateCamera(camTargetPos, Quaternion.LookRotation(selectedTile.Position - camTargetPos, Vector3.up)));

		BuildingUpgradeViewer.Instance.Show(selectedTile.Building, selectedTile, CancelOperation);
	}

	public override void End()
	{
		HUDController.Instance.CancelButton.Hide();

		GameManager.Instance.Map.UpdateVisuals = true;
		TreeViewController.Instance.ShowButton();
		StatisticsManager.Instance.ShowButton();
		BuildingsManager.Instance.Show();
		ACamera.Current.GetComponent<GlobeCamera>().enabled = true;
		GameTime.TimeScale = 1;
	}

	private void CancelOperation()
	{
		Job cameraJob = Job.Make(TranslateCamera(lastCameraPosition, lastCameraRotation));
		BuildingUpgradeViewer.Instance.Hide();
		cameraJob.OnJobCompleted += (o) =>
		{
			stateMachine.ChangeState(new IdleActionState(stateMachine));
		};
	}

	private IEnumerator TranslateCamera(Vector3 _targetPosition, Quaternion _targetRotation)
	{
		float timer = 0f;
		Vector3 _startPos = ACamera.Current.BaseTransform.position;
		Quaternion _startRot = ACamera.Current.BaseTransform.rotation;
		while (timer <= 1f)
		{
			// The timer grows by 2 per second, so the move takes about half a second. Lerp clamps
			// t, so an overshoot past 1 on the last frame lands exactly on the target.
			timer += Time.deltaTime * 2f;
			ACamera.Current.BaseTransform.position = Vector3.Lerp(_startPos, _targetPosition, timer);
			ACamera.Current.BaseTransform.rotation = Quaternion.Lerp(_startRot, _targetRotation, timer);
			yield return null;

		}
	}
}
