/*
 * A floating progress bar that follows a building under construction. BuildingModel.BuildSlowly
 * takes it from the HUD and calls Setup; every LateUpdate it then copies Progress, tracks the
 * model on screen, and hands itself back to the HUD once the build finishes or the model is gone.
 */
using UnityEngine;

public class BuildingProgressPanel : MonoBehaviour {

	[SerializeField]
	private UIProgressBar progress;
	[SerializeField]
	private UIAnchor anchor;
	private BuildingModel model;
	private Camera mainCamera;
	private bool isVisible = true;
	private Vector2 screenResolution;

	public void Setup(BuildingModel _model) {
		model = _model;
		mainCamera = ACamera.Current.UnityCamera;
		this.gameObject.SetActive(true);
		// The screen size is read once here and used to turn pixel positions into fractions.
		screenResolution = new Vector2(Screen.width, Screen.height);
	}

	void LateUpdate() {
		if(model == null || model.Progress>=1.0f) {
			HUDController.Instance.ReleasePanel(this);
			this.gameObject.SetActive(false);
			return;
		}
		
		if(model.ModelTransform == null)
			return;

		// A positive dot product means the building faces the same way as the camera, that is,
		// away from it, so the bar is hidden; the flag keeps SetActive from running every frame.
		float angle = Vector3.Dot(model.ModelTransform.forward, mainCamera.transform.forward);
		if(isVisible && angle > 0.0f) {
			progress.gameObject.SetActive(false);
			isVisible = false;
		} else if(!isVisible && angle <= 0.0f) {
			progress.gameObject.SetActive(true);
			isVisible = true;
		}
		
		progress.value = model.Progress;
		// The bar is anchored ten units below the model; for example, screen point (960, 540) on a
		// 1920x1080 screen gives an offset of (0.5, 0.5).
		anchor.relativeOffset = CalculateRelativeOffset(mainCamera.WorldToScreenPoint(model.ModelTransform.position + (Vector3.down * 10.0f)));
	}

	private Vector2 CalculateRelativeOffset(Vector2 screenPosition) {
		return new Vector2(screenPosition.x/screenResolution.x, screenPosition.y/screenResolution.y);
	}
}
