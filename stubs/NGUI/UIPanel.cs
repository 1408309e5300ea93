// Stand-in for NGUI's UIPanel and UIDrawCall.Clipping: only the members the game calls.
using UnityEngine;

public class UIDrawCall
{
	public enum Clipping { None, SoftClip }
}

public class UIPanel : UIRect
{
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector2 clipOffset;
	public Rect clipRect;

	[SerializeField]
	float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public void SetRect(float x, float y, float width, float height)
	{
		clipRect = new Rect(x, y, width, height);
	}

	// NGUI rebuilds its draw calls in these two; there are none to rebuild here.
	public void SetDirty() { }
	public void Refresh() { }
}
