// Stand-in for NGUI's UIAnchor and UIStretch: they keep their settings; the screen layout pass is not rebuilt.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset;
	public bool runOnlyOnce = true;

	void Update()
	{
		if (runOnlyOnce) enabled = false;
	}
}

public class UIStretch : MonoBehaviour
{
	public Vector2 relativeSize = new Vector2(1f, 1f);
	public bool runOnlyOnce = true;

	void Update()
	{
		if (runOnlyOnce) enabled = false;
	}
}
