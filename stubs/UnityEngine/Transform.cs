// Stand-in for UnityEngine.Transform (Unity 4.x API): the hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public sealed class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentT;

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentT; }
			// This keeps the world position and rotation but leaves localScale as it was, whereas
			// Unity also adjusts the scale so that the world scale stays the same.
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				bool wasActive = go.activeInHierarchy;
				SetParentRaw(value);
				position = p;
				rotation = r;
				if (wasActive != go.activeInHierarchy) Engine.ActiveChanged(go, !wasActive);
			}
		}

		internal void SetParentRaw(Transform value)
		{
			if (parentT != null) parentT.children.Remove(this);
			parentT = value;
			if (value != null) value.children.Add(this);
		}

		public Transform root { get { return parentT == null ? this : parentT.root; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		/// <summary>
		/// This enumerates a copy of the children, so reparenting inside a foreach skips none of
		/// them, unlike Unity's enumerator, which reads the live child list by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		internal IEnumerable<Transform> SelfAndDescendants()
		{
			yield return this;
			foreach (Transform child in children.ToArray())
				foreach (Transform t in child.SelfAndDescendants()) yield return t;
		}

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Vector3 TransformPoint(Vector3 point)
		{
			for (Transform t = this; t != null; t = t.parentT) point = t.localRotation * Vector3.Scale(t.localScale, point) + t.localPosition;
			return point;
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if (parentT != null) point = parentT.InverseTransformPoint(point);
			Vector3 p = Quaternion.Inverse(localRotation) * (point - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, worldUp);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }

		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}
	}
}
