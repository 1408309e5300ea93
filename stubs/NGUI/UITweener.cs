// Stand-in for NGUI's UITweener: runs from 0 to 1 (or back) over duration, then switches off and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;

	public int tweenGroup;
	public float duration = 1f;
	public float delay;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	bool mReverse;
	float mDelayLeft;

	public abstract void Sample(float factor, bool isFinished);

	void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= dt;
			if (mDelayLeft > 0f) return;
			dt = -mDelayLeft;
		}
		mFactor += (duration > 0f ? dt / duration : 1f) * (mReverse ? -1f : 1f);
		bool finished = mReverse ? mFactor <= 0f : mFactor >= 1f;
		mFactor = Mathf.Clamp01(mFactor);
		Sample(mFactor, finished);
		if (finished)
		{
			enabled = false;
			UITweener previous = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = previous;
		}
	}

	public void Play(bool forward)
	{
		mReverse = !forward;
		mDelayLeft = delay;
		enabled = true;
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	// From the start it plays forward, from the end back; half-way it turns round.
	public void Toggle()
	{
		Play(mFactor <= 0f || (mFactor < 1f && mReverse));
	}

	public void ResetToBeginning()
	{
		mFactor = mReverse ? 1f : 0f;
		Sample(mFactor, false);
	}

	// Back to the start of a forward run, playing or stopped (NGUITools.PlayTweens / ResetTweenPositions).
	internal void Restart(bool play)
	{
		mReverse = false;
		mFactor = 0f;
		mDelayLeft = delay;
		Sample(0f, false);
		enabled = play;
	}
}
