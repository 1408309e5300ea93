// Stand-in for UnityEngine.Object (Unity 4.x API): the engine object base with Unity's "destroyed equals null".
using System;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int instanceId = ++nextId;
		internal bool destroyed;

		public virtual string name { get; set; }

		public int GetInstanceID() { return instanceId; }

		public static Object Instantiate(Object original) { return Engine.Clone(original); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Engine.Clone(original);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : copy is Component ? ((Component)copy).transform : null;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}

		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target) { Engine.KeepOnLoad(target); }

		public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjectsOfType(type); }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, null)) return ReferenceEquals(b, null) || b.destroyed;
			if (ReferenceEquals(b, null)) return a.destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && destroyed; }

		public override int GetHashCode() { return instanceId; }

		/// <summary>
		/// Uses the short type name, as in "Cube (GameObject)", where Unity writes the type name
		/// with its namespace.
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
	}
}
