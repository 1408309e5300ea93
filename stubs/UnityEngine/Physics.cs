// Stand-in for UnityEngine.Physics and the colliders (Unity 4.x API): ray casts against sphere and box colliders.
using System;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>Distance along the ray to the collider's surface, or a negative value when missed.</summary>
		internal virtual float Intersect(Ray ray) { return -1f; }
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override float Intersect(Ray ray)
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			Vector3 oc = ray.origin - transform.TransformPoint(center);
			float b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - r * r, disc = b * b - c;
			if (disc < 0) return -1f;
			float t = -b - Mathf.Sqrt(disc);
			// A ray starting inside the sphere hits it at distance 0, whereas Unity's ray casts
			// skip colliders that contain the ray's origin.
			return t >= 0 ? t : (c <= 0 ? 0f : -1f);
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override float Intersect(Ray ray)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - transform.InverseTransformPoint(ray.origin);
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, h = (i == 0 ? size.x : i == 1 ? size.y : size.z) * 0.5f;
				if (Math.Abs(di) < 1e-9f) { if (oi < -h || oi > h) return -1f; continue; }
				float t1 = (-h - oi) / di, t2 = (h - oi) / di;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || far < 0) return -1f;
			// An origin inside the box also counts as a hit at distance 0, unlike Unity, which
			// ignores such colliders.
			float local = Math.Max(near, 0f);
			return (transform.TransformPoint(o + center + d * local) - ray.origin).magnitude;
		}
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
	}

	public sealed class Rigidbody : Component { }

	public static class Physics
	{
		/// <summary>The nearest enabled collider of an active object in the layer mask that the ray meets within the distance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = distance;
			foreach (GameObject go in Engine.scene)
			{
				if (go.destroyed || (layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					Collider col = c as Collider;
					if (col == null || !col.enabled) continue;
					float t = col.Intersect(ray);
					if (t >= 0 && t <= best) { best = t; hitInfo = new RaycastHit { collider = col, distance = t, point = ray.GetPoint(t) }; }
				}
			}
			return hitInfo.collider != null;
		}
	}
}
