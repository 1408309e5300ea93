// Stand-in for NGUI's TweenAlpha: fades the alpha of the widget or panel on the same object from -> to.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public override void Sample(float factor, bool isFinished)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = from * (1f - factor) + to * factor;
	}
}
