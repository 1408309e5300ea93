/*
 * Chooses a relative offset for the sibling UIAnchor from the screen's aspect ratio, lets the
 * anchor run for one second, then sets it to run once and disables it. The ratio is classified
 * only once and cached in static fields, so all instances share that first result.
 */
using UnityEngine;
using System;

[Serializable]
public class AspectToRelativeOffset {
	public Vector2 relativeOffset;
	public AspectRatio aspectRatio;
}

[RequireComponent(typeof(UIAnchor))]
public class AspectRatioAnchorModifier : MonoBehaviour {

	private static float aspectRatio = -1.0f;
	private static AspectRatio aspect;

	private UIAnchor anchor;
	[SerializeField]
	private AspectToRelativeOffset[] offsetSettings;

	void Awake() {
		if(aspectRatio == -1) {
			aspectRatio = (float)Screen.width / (float)Screen.height;
			aspect = GetEnumFromRatio(aspectRatio);
		}
		anchor = GetComponent<UIAnchor>();
		anchor.relativeOffset = GetOffset();
		anchor.runOnlyOnce = false;
		anchor.enabled = true;
		Invoke("SetupAnchor", 1.0f);
	}

	private void SetupAnchor() {
		anchor.runOnlyOnce = true;
		anchor.enabled = false;
	}

	/// <summary>
	/// Gets the offset.
	/// </summary>
	/// <returns>The offset.</returns>
	private Vector2 GetOffset() {
		if(offsetSettings == null || offsetSettings.Length == 0) {
			return anchor.relativeOffset;
		}
		for(int i = 0; i < offsetSettings.Length; i++) {
			if(offsetSettings[i].aspectRatio == aspect) {
				return offsetSettings[i].relativeOffset;
			}
		}
		return anchor.relativeOffset;
	}

	/// <summary>
	/// Gets the enum from ratio.
	/// </summary>
	/// <returns>The enum from ratio.</returns>
	/// <param name="_ratio">_ratio.</param>
	private AspectRatio GetEnumFromRatio(float _ratio) {
		// Example: 1024x768 is 1.333, within 0.1 of 1.33, so _4x3; 1920x1080 is 1.778, within 0.05
		// of 1.78, so _16x9; anything else, such as 1.6, falls to _16x10.
		if(Mathf.Abs(_ratio - 1.33f) < 0.1f) {
			return AspectRatio._4x3;
		}else if(Mathf.Abs(_ratio - 1.78f) < 0.05f) {
			return AspectRatio._16x9;
		}
		return AspectRatio._16x10;
	}
}
