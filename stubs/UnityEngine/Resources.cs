// Stand-in for UnityEngine.Resources and ScriptableObject (Unity 4.x API): assets by name, from a registered
// factory or from Resources/<path>.json beside the program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.LoadResource(path); }

		public static T Load<T>(string path) where T : Object
		{
			Object asset = Load(path);
			if (asset is GameObject && typeof(Component).IsAssignableFrom(typeof(T))) return ((GameObject)asset).GetComponent(typeof(T)) as T;
			return asset as T;
		}

		public static void UnloadUnusedAssets() { }
	}

	/// <summary>
	/// Reads an asset file: a JSON object whose "$type" names the asset's class and whose other members fill its
	/// serialized fields by name (a missing string, array or list is left empty, as Unity's deserializer leaves it); enums are written by name, and an engine object reference by its resource path.
	/// </summary>
	static class JsonAsset
	{
		internal static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (!File.Exists(file)) return null;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				string typeName = doc.RootElement.GetProperty("$type").GetString();
				Type type = null;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) type = type ?? a.GetType(typeName);
				if (type == null) throw new InvalidDataException(file + ": no type " + typeName);
				return (Object)Read(doc.RootElement, type);
			}
		}

		static object Read(JsonElement e, Type type)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Null: return null;
				case JsonValueKind.String:
					if (type.IsEnum) return Enum.Parse(type, e.GetString());
					if (!typeof(Object).IsAssignableFrom(type)) return e.GetString();
					Object asset = Resources.Load(e.GetString());
					return asset is GameObject && typeof(Component).IsAssignableFrom(type) ? ((GameObject)asset).GetComponent(type) : asset;
				case JsonValueKind.Number:
					return type.IsEnum ? Enum.ToObject(type, e.GetInt32()) : Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture);
				case JsonValueKind.True:
				case JsonValueKind.False: return e.GetBoolean();
				case JsonValueKind.Array:
					Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
					IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item, element));
					if (!type.IsArray) return list;
					Array array = Array.CreateInstance(element, list.Count);
					list.CopyTo(array, 0);
					return array;
			}
			object target = Engine.New(type);
			FieldInfo[] fields = Engine.SerializedFields(type);
			foreach (JsonProperty p in e.EnumerateObject())
			{
				if (p.Name == "$type") continue;
				FieldInfo f = Array.Find(fields, x => x.Name == p.Name);
				if (f == null) throw new InvalidDataException(type.Name + " has no serialized field " + p.Name);
				f.SetValue(target, Read(p.Value, f.FieldType));
			}
			foreach (FieldInfo f in fields)
				if (f.GetValue(target) == null && (f.FieldType == typeof(string) || f.FieldType.IsArray || f.FieldType.IsGenericType))
					f.SetValue(target, Engine.Blank(f.FieldType, f.Name, null));
			return target;
		}
	}
}
