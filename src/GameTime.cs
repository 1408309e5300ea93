/*
 * Keeps a game clock on a hidden object that survives scene loads and is created by whichever
 * static accessor runs first. Update advances the time by the frame delta times timeScale unless
 * ManualTime is set. Every write to Time, whether from Update or from a caller, raises
 * OnTimeUpdated with the new value.
 */
using UnityEngine;
using System;

public class GameTime : MonoBehaviour {

	public static Action<float> OnTimeUpdated;
	
	private static GameTime mInst;
	private float time;
	private float delta;
	private float timeScale;
	private bool manualTime;
	
	public static bool ManualTime {
		get {
			if(mInst == null) {
				Spawn();
			}
			return mInst.manualTime;
		}
		set {
			if(mInst == null) {
				Spawn();
			}
			mInst.manualTime = value;
		}
	}
	
	public static float Time {
		get {
			if(mInst == null) {
				Spawn();
			}
			return mInst.time;
		}
		set {
			if(mInst == null) {
				Spawn();
			}
			mInst.time = value;
			mInst.NotifyTimeUpdated();
		}
	}
	
	public static float TimeScale {
		get {
			if(mInst == null) {
				Spawn();
			}
			return mInst.timeScale;
		}
		set {
			if(mInst == null) {
				Spawn();
			}
			mInst.timeScale = value;
		}
	}
	
	public static float DeltaTime {
		get {
			if(mInst == null) {
				Spawn();
			}
			return mInst.delta;
		}
	}
	
	public static void Restart() {
		Time = 0;
	}
	
	private static void Spawn() {
		GameObject go = new GameObject("_GameTime");
		DontDestroyOnLoad(go);
		mInst = go.AddComponent<GameTime>();
		mInst.time = 0;
		mInst.timeScale = 1.0f;
	}
	
	void Update() {
		// delta is recomputed even in manual mode, so DeltaTime stays current while the clock is
		// frozen.
		delta = UnityEngine.Time.deltaTime * timeScale;
		if(!manualTime) {
			Time += delta;
		}
	}

	void NotifyTimeUpdated() {
		if(OnTimeUpdated != null) {
			OnTimeUpdated(time);
		}
	}
}
