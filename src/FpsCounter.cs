/*
 * Averages the per-frame rate over intervals of updateInterval seconds, shows the last average on
 * screen and publishes its floor in the static FPS.
 */
using UnityEngine;

public class FpsCounter : MonoBehaviour {
	
	private float accumulated;
	private int frames;
	private float timeLeft;
	private float fps;
	public static int FPS = 0;
	[SerializeField]
	private float updateInterval = 0.5f;
	// Use this for initialization
	void Awake () {
		useGUILayout = false; 
	}
	
	void OnGUI()
	{
		GUI.Label(new Rect(10, Screen.height - 20, 400, 100), "FPS: " + fps);
	}
	
	// Update is called once per frame
	void Update () {
		timeLeft -= Time.deltaTime;
		// Adds this frame's rate; for example, a 0.02 s frame at scale 1 adds 50.
		accumulated += Time.timeScale / Time.deltaTime;
		++ frames;
		
		if( timeLeft <= 0.0 )
		{
			fps = accumulated / frames;
			FPS = Mathf.FloorToInt(fps);
			timeLeft = updateInterval;
			accumulated = 0;
			frames = 0;
		}
	}
}
