// Stand-in for NGUI's TweenPosition: moves transform.localPosition from -> to.
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	// Written so that factor 0 and 1 give exactly from and to.
	public override void Sample(float factor, bool isFinished)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}
