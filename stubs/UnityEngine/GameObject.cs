// Stand-in for UnityEngine.GameObject (Unity 4.x API): name, layer, active state, components and children.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly bool isAsset;
		internal bool keep;
		bool active = true;

		public int layer;
		public string tag = "Untagged";
		public bool isStatic;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool active)
		{
			this.name = name;
			this.active = active;
			isAsset = Engine.MakingAsset;
			Attach(new Transform());
			Engine.Register(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == active) return;
			bool before = activeInHierarchy;
			active = value;
			if (before != activeInHierarchy) Engine.ActiveChanged(this, value);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			Engine.Added(c);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().Where(c => !c.destroyed).ToArray(); }

		public T GetComponentInChildren<T>() where T : Component
		{
			foreach (Transform t in transform.SelfAndDescendants())
			{
				T c = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent<T>() : null;
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			return transform.SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			// Inactive objects receive the message here too, whereas Unity sends no messages to
			// inactive objects.
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) received |= value == null ? Engine.Call(c, methodName) : Engine.Call(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
