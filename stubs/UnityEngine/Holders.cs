// Stand-ins for Unity's rendering, sound, light, animation and particle types (Unity 4.x API): plain holders of
// their values; the renderer and the sound device are not rebuilt.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }

	public sealed class Shader : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material() { }
		public Material(Material source) { name = source.name; foreach (var p in source.colors) colors[p.Key] = p.Value; foreach (var p in source.textures) textures[p.Key] = p.Value; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
	}

	public static class RenderSettings
	{
		public static Material skybox = new Material { name = "Skybox" };
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color32[] colors32 = new Color32[0];
		public int[] triangles = new int[0];

		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors32 = new Color32[0]; triangles = new int[0]; }
		public void RecalculateBounds() { }
		public void Optimize() { }
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Returns the shared mesh itself, creating it when there is none; Unity instead hands back
		/// a copy of the shared mesh that belongs to this filter.
		/// </summary>
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh { name = name }); } set { sharedMesh = value; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new[] { value }; }
		}

		public Material material
		{
			// Returns the shared material itself, not a copy, so changes reach every renderer
			// sharing it; Unity clones the shared material on first access.
			get { if (sharedMaterial == null) sharedMaterial = new Material { name = name }; return sharedMaterial; }
			set { sharedMaterial = value; }
		}
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class TrailRenderer : Renderer
	{
		public float time = 5f;
		public float startWidth = 1f;
		public float endWidth = 1f;
	}

	public sealed class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public sealed class AnimationState
	{
		public float time;
	}

	public sealed class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string playing;
		public AnimationState this[string name] { get { AnimationState s; if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState(); return s; } }
		/// <summary>
		/// Always returns true, where Unity returns false when no clip of that name can be played.
		/// </summary>
		public bool Play(string animation) { playing = animation; return true; }
		public void Stop() { playing = null; }
		public void Rewind() { }
	}

	public sealed class ParticleSystem : Component { }

	public sealed class ParticleEmitter : Component { }

	public sealed class AudioClip : Object { }

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public void Play() { }
		public void PlayOneShot(AudioClip clip) { }
	}

	public sealed class Terrain : Behaviour
	{
		public Material materialTemplate;
	}

	public static class GUI
	{
		public static Color contentColor = Color.white;
		public static void Label(Rect position, string text) { }
		/// <summary>
		/// Always false here; Unity returns true on the frame the button is clicked.
		/// </summary>
		public static bool Button(Rect position, string text) { return false; }
		public static void DrawTexture(Rect position, Texture image) { }
	}
}
