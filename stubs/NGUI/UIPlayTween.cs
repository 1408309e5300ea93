// Stand-in for NGUI's UIPlayTween: plays one tween group on its own object (and its children if asked).
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public int tweenGroup;
	public bool includeChildren;

	public void Play(bool forward)
	{
		UITweener[] tweens = includeChildren ? GetComponentsInChildren<UITweener>() : GetComponents<UITweener>();
		foreach (UITweener tw in tweens)
		{
			if (tw.tweenGroup == tweenGroup) tw.Play(forward);
		}
	}
}
