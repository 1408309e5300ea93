// Stand-in for NGUI's UIWidget: holds colour, alpha, depth and size (nothing is drawn).
using UnityEngine;

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	public override float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = Mathf.Clamp01(value); color = c; }
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}
