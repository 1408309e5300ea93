// Stand-in for NGUI's SpringPanel: eases a panel's localPosition to a target, then switches itself off.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	void Update()
	{
		Transform t = transform;
		t.localPosition = Vector3.Lerp(t.localPosition, target, Mathf.Clamp01(strength * Time.unscaledDeltaTime));
		if ((t.localPosition - target).magnitude < 0.01f)
		{
			t.localPosition = target;
			enabled = false;
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}
