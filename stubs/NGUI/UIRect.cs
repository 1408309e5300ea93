// Stand-in for NGUI's UIRect (base of widgets and panels): only the members the game calls.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public int absolute;

		// Keeps the edge at localPos (in parent's space) by storing its offset from the target.
		public void SetVertical(Transform parent, float localPos)
		{
			float targetY = target != null ? parent.InverseTransformPoint(target.position).y : 0f;
			absolute = (int)Math.Round(localPos - targetY);
		}
	}

	public AnchorPoint topAnchor = new AnchorPoint();

	public Transform cachedTransform { get { return transform; } }
	public GameObject cachedGameObject { get { return gameObject; } }
	public abstract float alpha { get; set; }
}
