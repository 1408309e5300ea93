using UnityEngine;

public class DeviceSizeDetector : MonoBehaviour {

	private static bool isDeviceLarge;
	[SerializeField]
	private bool useLargeForEditor = true;

	private static string largeDeviceScene = "Test3";
	private static string smallDeviceScene = "iPhone";

	/// <summary>
	/// Gets a value indicating whether this instance is device large.
	/// </summary>
	/// <value><c>true</c> if this instance is device large; otherwise, <c>false</c>.</value>
	public static bool IsDeviceLarge {
		get {
			return isDeviceLarge;
		}
	}

	/// <summary>
	/// Gets the main scene.
	/// </summary>
	/// <value>The main scene.</value>
	public static string MainScene {
		get {
			return isDeviceLarge ? largeDeviceScene : smallDeviceScene;
		}
	}

	void Start() {
		Debug.Log("NEVER!!!");
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		DetectSize();
		Application.LoadLevel(MainScene);
	}

	/// <summary>
	/// Detects the size.
	/// </summary>
	private void DetectSize() {
		isDeviceLarge = true;
		float dpi = Screen.dpi;
		if(dpi == 0) {
			Debug.Log("Device DPI not set");
		}else {
			float width = Screen.width / dpi;
			float height = Screen.height / dpi;
			float diameter = Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2));
			if(diameter < 6) {
				isDeviceLarge = false;
			}
		}
		Debug.Log("Device Size: " + ((isDeviceLarge) ? "LARGE" : "small"));
	}
}
