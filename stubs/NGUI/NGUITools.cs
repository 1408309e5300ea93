// Stand-in for NGUI's NGUITools: FindInParents, plus this game's own PlayTweens/ResetTweenPositions helpers.
using UnityEngine;

public static class NGUITools
{
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}

	// PlayTweens(go, includeChildren, group): every tween of that tweenGroup on go (and, if includeChildren,
	// on its active children) restarts from its beginning and plays forward. Showing and hiding are separate
	// groups (10 in, 9 or 20 out), both played forward, and a replay must start over (looping pulses).
	// A tween on go itself is armed even while go is inactive: it runs once go is shown.
	public static void PlayTweens(GameObject go, bool includeChildren, int group)
	{
		foreach (UITweener tw in includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>())
		{
			if (tw.tweenGroup == group) tw.Restart(true);
		}
	}

	// ResetTweenPositions(go, includeChildren, group): every tween of that group on go (and, if includeChildren,
	// on all its children, inactive ones too) stops and is put back at its beginning, ready for the next show.
	public static void ResetTweenPositions(GameObject go, bool includeChildren, int group)
	{
		foreach (UITweener tw in includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>())
		{
			if (tw.tweenGroup == group) tw.Restart(false);
		}
	}
}
