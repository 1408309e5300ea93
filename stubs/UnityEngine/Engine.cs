// Stand-in for the Unity player loop: the live scene, the script life cycle, frames, levels, assets and copies.
// Stub-only API (no Unity counterpart): RegisterLevel, RegisterResource, MakeAsset, Frame, Run, QuitRequested.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
	public static class Engine
	{
		const BindingFlags InstanceAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<Component> pendingAwake = new List<Component>();
		static readonly List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
		static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<Object>> factories = new Dictionary<string, Func<Object>>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
		static int batch, assetDepth;
		static string pendingLevel;

		/// <summary>Set by Application.Quit; the host's loop ends on it.</summary>
		public static bool QuitRequested;

		public static string LoadedLevel { get; private set; }

		/// <summary>The live scene's objects, in the order they were made.</summary>
		public static GameObject[] SceneObjects { get { return scene.Where(go => !go.destroyed).ToArray(); } }

		public static void RegisterLevel(string name, Action build) { levels[name] = build; }

		public static void RegisterResource(string path, Func<Object> factory) { factories[path] = factory; assets.Remove(path); }

		/// <summary>Objects made inside are assets (prefabs): not in the scene, no life cycle.</summary>
		public static T MakeAsset<T>(Func<T> make)
		{
			assetDepth++;
			try { return make(); }
			finally { assetDepth--; }
		}

		internal static bool MakingAsset { get { return assetDepth > 0; } }

		internal static Object LoadResource(string path)
		{
			Object asset;
			if (assets.TryGetValue(path, out asset)) return asset;
			Func<Object> factory;
			if (factories.TryGetValue(path, out factory)) asset = MakeAsset(factory);
			else asset = JsonAsset.Load(path);
			if (asset != null) { asset.name = asset.name ?? path; assets[path] = asset; }
			return asset;
		}

		#region Frames
		/// <summary>Runs one frame of the given length.</summary>
		public static void Frame(float deltaTime)
		{
			// No FixedUpdate, physics step, rendering or OnGUI runs in this frame, unlike Unity's
			// player loop.
			Time.Advance(deltaTime);
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) if (b.awoken && !b.started && b.IsActiveAndEnabled) { b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) if (b.started && b.IsActiveAndEnabled) Call(b, "Update");
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) b.Step(false);
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) if (b.started && b.IsActiveAndEnabled) Call(b, "LateUpdate");
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) b.Step(true);
			FlushDestroyed();
			if (pendingLevel != null) { string level = pendingLevel; pendingLevel = null; BuildLevel(level); }
		}

		/// <summary>Runs frames of the given length for the given game time (real-time seconds).</summary>
		public static void Run(float seconds, float step = 1f / 30f)
		{
			for (float t = 0; t < seconds && !QuitRequested; t += step) Frame(step);
		}

		static List<T> Live<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject go in scene.ToArray()) if (!go.destroyed) foreach (Component c in go.components) if (c is T && !c.destroyed) list.Add((T)c);
			return list;
		}

		internal static void Quit()
		{
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) Call(b, "OnApplicationQuit");
			PlayerPrefs.Save();
			QuitRequested = true;
		}
		#endregion

		#region Levels
		/// <summary>As the engine does: the caller runs to its end, and the level is built at the end of the (next) frame.</summary>
		internal static void LoadLevel(string name)
		{
			if (!levels.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded"); return; }
			pendingLevel = name;
		}

		static void BuildLevel(string name)
		{
			foreach (GameObject go in scene.ToArray()) if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
			destroyQueue.Clear();
			LoadedLevel = name;
			Debug.Log("Loading level " + name);
			BeginBatch();
			try { levels[name](); }
			finally { EndBatch(true); }
		}

		internal static void BeginBatch() { batch++; }

		/// <summary>Ends a level build or a copy: fills blanks, then wakes what became live.</summary>
		internal static void EndBatch(bool fillBlanks)
		{
			if (batch > 1) { batch--; return; }
			if (fillBlanks) foreach (Component c in pendingAwake.ToArray()) FillBlanks(c);
			batch--;
			List<Component> woken = new List<Component>(pendingAwake);
			pendingAwake.Clear();
			foreach (Component c in woken) if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
		}

		internal static void KeepOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}
		#endregion

		#region Life cycle
		internal static void Register(GameObject go) { if (!go.isAsset) scene.Add(go); }

		/// <summary>A component was added: it wakes now, or when the level or copy being built is done.</summary>
		internal static void Added(Component c)
		{
			if (c.gameObject.isAsset) return;
			if (batch > 0) pendingAwake.Add(c);
			else if (c.gameObject.activeInHierarchy) Wake(c);
		}

		static void Wake(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || b.awoken) return;
			b.awoken = true;
			Call(b, "Awake");
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) SetEnabled(b, true);
		}

		internal static void SetEnabled(Behaviour b, bool on)
		{
			if (b.enableCalled == on) return;
			b.enableCalled = on;
			Call(b, on ? "OnEnable" : "OnDisable");
		}

		/// <summary>The object's subtree became active or inactive in the hierarchy.</summary>
		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (go.isAsset) return;
			foreach (Transform t in go.transform.SelfAndDescendants())
			{
				GameObject o = t.gameObject;
				if (active != o.activeInHierarchy) continue;
				foreach (Component c in o.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b == null) continue;
					if (active)
					{
						if (batch > 0 && !b.awoken) { if (!pendingAwake.Contains(c)) pendingAwake.Add(c); }
						else if (!b.awoken) Wake(b);
						else if (b.enabled) SetEnabled(b, true);
					}
					else
					{
						SetEnabled(b, false);
						if (b is MonoBehaviour) ((MonoBehaviour)b).StopAllCoroutines();
					}
				}
			}
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (obj == null) return;
			destroyQueue.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
		}

		static void FlushDestroyed()
		{
			foreach (var item in destroyQueue.ToArray())
			{
				if (item.Key > Time.time) continue;
				destroyQueue.Remove(item);
				DestroyNow(item.Value);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go == null && obj is Component)
			{
				Component c = (Component)obj;
				// Destroying a Transform destroys its whole GameObject here, whereas Unity refuses
				// it and logs an error telling you to destroy the GameObject instead.
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				Retire(c);
				c.gameObject.components.Remove(c);
				return;
			}
			if (go == null) { obj.destroyed = true; return; }
			foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			foreach (Component c in go.components.ToArray()) Retire(c);
			go.destroyed = true;
			go.transform.SetParentRaw(null);
			scene.Remove(go);
		}

		static void Retire(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && !c.gameObject.isAsset)
			{
				SetEnabled(b, false);
				if (b is MonoBehaviour) ((MonoBehaviour)b).StopAllCoroutines();
				if (b.awoken) Call(b, "OnDestroy");
			}
			c.destroyed = true;
		}

		internal static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in scene) if (!go.destroyed && go.activeInHierarchy) foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			Array array = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
			return (Object[])array;
		}
		#endregion

		#region Reflection
		/// <summary>Finds a method by name on the type or its bases, any visibility, as Unity's messages do.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			Dictionary<string, MethodInfo> cache;
			if (!methods.TryGetValue(type, out cache)) methods[type] = cache = new Dictionary<string, MethodInfo>();
			string key = args == 0 ? name : name + "/" + args;
			MethodInfo m;
			if (cache.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(InstanceAll).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
			return cache[key] = m;
		}

		/// <summary>Calls a message method; a coroutine-shaped one (returning IEnumerator) is started as a coroutine.</summary>
		internal static bool Call(Component target, string name, params object[] args)
		{
			MethodInfo m = FindMethod(target.GetType(), name, args.Length);
			if (m == null && args.Length == 1) m = FindMethod(target.GetType(), name, 0);
			if (m == null) return false;
			object result;
			try { result = m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
			if (result is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
			return true;
		}

		/// <summary>Fields Unity serializes: public or [SerializeField], not static, const, readonly or [NonSerialized].</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (serialized.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(InstanceAll))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType)) list.Add(f);
			if (type.Assembly == typeof(Engine).Assembly) list.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public));
			return serialized[type] = list.ToArray();
		}

		internal static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
			return t.IsSerializable || t.Assembly == typeof(Engine).Assembly && t.IsValueType;
		}

		/// <summary>Is this an engine or NGUI type (never one of the game's own)?</summary>
		internal static bool IsEngineType(Type t)
		{
			string asm = t.Assembly.GetName().Name;
			return asm == "UnityEngine" || asm == "NGUI";
		}
		#endregion

		#region Copies and blanks
		internal static Object Clone(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (source == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				foreach (FieldInfo f in AllFields(original.GetType())) if (f.DeclaringType != typeof(Object)) f.SetValue(copy, f.GetValue(original));
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			BeginBatch();
			try
			{
				GameObject root = CopyTree(source, null, map);
				root.name = source.name + "(Clone)";
				foreach (var pair in map.ToArray())
					if (pair.Key is Component && !(pair.Key is Transform))
						foreach (FieldInfo f in SerializedFields(pair.Key.GetType()))
							f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), f.FieldType, map, 0));
				return original is Component ? map[original] : root;
			}
			finally { EndBatch(true); }
		}

		static IEnumerable<FieldInfo> AllFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(InstanceAll)) yield return f;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.layer = source.layer;
			copy.tag = source.tag;
			Transform t = copy.transform;
			if (parent != null) t.SetParentRaw(parent);
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour) ((Behaviour)nc).enabledRaw = ((Behaviour)c).enabled;
				map[c] = nc;
				copy.Attach(nc);
			}
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, t, map);
			return copy;
		}

		/// <summary>Copies a serialized value the way Unity's serializer does: by value, references inside the copy remapped.</summary>
		internal static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			if (value is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string) return value;
			if (depth > 7) return null;
			if (t.IsArray)
			{
				Array a = (Array)value;
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map, depth + 1), i);
				return r;
			}
			if (value is IList && t.IsGenericType)
			{
				IList r = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) r.Add(CopyValue(item, t.GetGenericArguments()[0], map, depth + 1));
				return r;
			}
			if (!Serializable(t)) return null;
			object copy = New(t);
			foreach (FieldInfo f in SerializedFields(t)) f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
			return copy;
		}

		/// <summary>A new object as the serializer makes it: by its parameterless constructor where it has one.</summary>
		internal static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : FormatterServices.GetUninitializedObject(t);
		}

		/// <summary>
		/// Gives each still-null serialized field what Unity's deserializer would: an empty array, list or string, a new
		/// serializable object, and for an engine or NGUI object type a blank placeholder (a child named after the field).
		/// </summary>
		static void FillBlanks(Component c)
		{
			if (c.destroyed || c is Transform) return;
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				if (f.GetValue(c) != null && !(f.GetValue(c) is Object && (Object)f.GetValue(c) == null)) continue;
				object blank = Blank(f.FieldType, f.Name, c.gameObject);
				if (blank != null) f.SetValue(c, blank);
			}
		}

		internal static object Blank(Type type, string name, GameObject owner)
		{
			if (type == typeof(string)) return "";
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType) return Activator.CreateInstance(type);
			if (!typeof(Object).IsAssignableFrom(type)) return type.IsValueType ? null : New(type);
			if (!IsEngineType(type)) return null;
			if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
			{
				if (type.IsAbstract) return null;
				Object asset = (Object)Activator.CreateInstance(type, true);
				asset.name = name;
				return asset;
			}
			// Unity leaves an unassigned GameObject or component reference null, but here a new
			// child object named after the field is made to stand in for it.
			GameObject child = new GameObject(name);
			child.transform.SetParentRaw(owner.transform);
			child.layer = owner.layer;
			if (type == typeof(GameObject)) return child;
			if (type == typeof(Transform)) return child.transform;
			Type concrete = type.IsAbstract ? type.Assembly.GetTypes().Where(x => type.IsAssignableFrom(x) && !x.IsAbstract).OrderBy(x => x.Name).First() : type;
			return child.AddComponent(concrete);
		}
		#endregion
	}
}
