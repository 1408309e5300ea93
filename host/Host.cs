// The example: does the engine's part for the game. It calls the game's scene setup, loads the "Preloader"
// level, then runs frames of fixed length and turns typed commands into touches and clicks, as a player would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class Host
{
	public const float Step = 1f / 30f;

	readonly TextWriter output;

	public Host(TextWriter output)
	{
		this.output = output;
		SceneSetup.Register();
		Application.LoadLevel("Preloader");
		Engine.Run(1f, Step);
	}

	public static void Main()
	{
		Host host = new Host(Console.Out);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) host.Execute(line);
		if (!Engine.QuitRequested) Application.Quit();
	}

	/// <summary>Runs one command line (what follows a # is a comment); an unknown or failed command is reported, not thrown.</summary>
	public void Execute(string line)
	{
		if (line.Contains('#')) line = line.Substring(0, line.IndexOf('#'));
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		output.WriteLine("> " + line.Trim());
		try
		{
			switch (words[0])
			{
				case "click": Click(Find(string.Join(" ", words.Skip(1)))); break;
				case "slide": Slide(Find(string.Join(" ", words.Skip(1).Take(words.Length - 2))), Number(words[words.Length - 1])); break;
				case "tap": Tap(words[1]); break;
				case "drag": Drag(Number(words[1]), Number(words[2])); break;
				case "pinch": Pinch(Number(words[1])); break;
				case "wait": Engine.Run(Number(words[1]), Step); break;
				case "show": Show(); break;
				case "tiles": Tiles(); break;
				case "quit": Application.Quit(); break;
				default: output.WriteLine("unknown command: " + words[0]); break;
			}
		}
		catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
		{
			output.WriteLine(e.Message);
		}
	}

	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	static IEnumerable<GameObject> Active { get { return Engine.SceneObjects.Where(go => go.activeInHierarchy); } }

	static string PathOf(GameObject go)
	{
		return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
	}

	/// <summary>
	/// The active object whose name, or the '/'-joined tail of whose path, is the given one; else the one whose
	/// path's tail matches with a part standing for an object by the text of a label directly under it
	/// ("TEMPLE/Buy": the Buy button of the view that shows TEMPLE).
	/// </summary>
	public static GameObject Find(string name)
	{
		string[] parts = name.Split('/');
		GameObject found = Active.FirstOrDefault(go => go.name == name || PathOf(go).EndsWith("/" + name))
			?? Active.FirstOrDefault(go => Matches(go, parts, parts.Length - 1));
		if (found == null) throw new ArgumentException("no active object " + name);
		return found;
	}

	static bool Matches(GameObject go, string[] parts, int i)
	{
		if (go == null) return false;
		bool match = go.name == parts[i] || go.transform.Cast<Transform>().Any(c => c.gameObject.activeInHierarchy
			&& c.GetComponent<UILabel>() != null && c.GetComponent<UILabel>().text == parts[i]);
		return match && (i == 0 || (go.transform.parent != null && Matches(go.transform.parent.gameObject, parts, i - 1)));
	}

	/// <summary>A UI click: the tutorial's gate first, then OnClick as NGUI's UICamera sends it.</summary>
	public void Click(GameObject target)
	{
		if (GameManager.Instance == null || GameManager.Instance.VerifyGUIClicked(target))
			target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		else output.WriteLine("click on " + target.name + " refused");
		Engine.Frame(Step);
	}

	public void Slide(GameObject target, float value)
	{
		UIProgressBar bar = target.GetComponent<UIProgressBar>();
		if (bar == null) throw new ArgumentException(target.name + " is not a slider");
		bar.value = value;
		Engine.Frame(Step);
	}

	/// <summary>A touch pressed, held a moment and released at the screen point of a tile (by number) or an object.</summary>
	public void Tap(string target)
	{
		int tile;
		Vector3 point;
		GameObject go = int.TryParse(target, out tile)
			? Active.FirstOrDefault(o => o.layer == LayersDefined.MAP && o.name == target)
			: Active.Where(o => o.name == target).FirstOrDefault(o => Hidden(o, out point) == null) ?? Find(target);
		if (go == null) throw new ArgumentException("no tile " + target);
		string hidden = Hidden(go, out point);
		if (hidden != null) throw new ArgumentException(target + hidden);
		for (int i = 0; i < 4; i++) Touch(point);
		Touch();
	}

	/// <summary>Why a tap can't reach the object (off screen, another tile or object in front of it, or a coin or token on a tile's line); null when it can.</summary>
	public static string Hidden(GameObject go, out Vector3 point)
	{
		point = Camera.main.WorldToScreenPoint(go.transform.position);
		if (point.z <= 0 || point.x < 0 || point.y < 0 || point.x > Screen.width || point.y > Screen.height) return " is not in view";
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(point);
		if (Physics.Raycast(ray, out hit, float.MaxValue, 1 << go.layer | LayersMasks.MAP) && hit.collider.gameObject != go)
			return " is not in view: " + hit.collider.name + " is in front of it";
		// A held touch picks a coin or god token on its line (InputSelection.HoldHandler), and the tile is not tapped.
		if (go.layer == LayersDefined.MAP && Physics.Raycast(ray, out hit, 1000f, LayersMasks.INTERACTIVES))
			return " is not in view: " + hit.collider.name + " is on its line";
		return null;
	}

	public void Drag(float dx, float dy)
	{
		Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
		for (int i = 0; i <= 10; i++) Touch(start + new Vector2(dx, dy) * (i / 10f));
		Touch();
	}

	public void Pinch(float distance)
	{
		Vector2 center = new Vector2(Screen.width / 2f, Screen.height / 2f);
		for (int i = 0; i <= 10; i++)
		{
			Vector2 half = new Vector2(50f + distance * i / 20f, 0f);
			Touch(center - half, center + half);
		}
		Touch();
	}

	static void Touch(params Vector2[] fingers)
	{
		Input.SetTouches(fingers);
		Engine.Frame(Step);
	}

	/// <summary>
	/// Prints what is on screen: each label's text, each button's path, each sprite's name (and fill, where it is
	/// partly filled), each slider's value; then the HUD's counters.
	/// </summary>
	public void Show()
	{
		foreach (GameObject go in Active.Where(OnScreen).ToList())
		{
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && label.text.Length > 0) output.WriteLine("label " + PathOf(go) + ": " + label.text.Replace("\n", " | "));
			if (go.GetComponent<UIButton>() != null) output.WriteLine("button " + PathOf(go));
			UISprite sprite = go.GetComponent<UISprite>();
			if (sprite != null && (!string.IsNullOrEmpty(sprite.spriteName) || sprite.fillAmount < 1f))
				output.WriteLine("sprite " + PathOf(go) + ": " + sprite.spriteName + (sprite.fillAmount < 1f ? " fill " + sprite.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : ""));
			UIProgressBar bar = go.GetComponent<UIProgressBar>();
			if (bar != null) output.WriteLine("slider " + PathOf(go) + ": " + bar.value.ToString("0.00", CultureInfo.InvariantCulture));
		}
		output.WriteLine("HUD: " + string.Join(", ", new[] { "dayLabel", "goldLabel", "godTokensLabel" }.Select(n =>
			n + " " + Engine.SceneObjects.Where(go => go.name == n).Select(go => go.GetComponent<UILabel>().text).FirstOrDefault())));
	}

	/// <summary>Does the tile show the colour of a tile that can be chosen (MapVisual.SELECTABLE)?</summary>
	public static bool Lit(MapTile tile)
	{
		Color32[] colors = tile.Transform.GetComponent<MeshFilter>().mesh.colors32;
		Color32 lit = MapColors.GetColorForVisual(MapVisual.SELECTABLE, 1f);
		return colors.Length > 0 && colors[colors.Length - 1].Equals(lit);
	}

	/// <summary>
	/// Would NGUI draw it: an object under the UI root is hidden by a widget or panel above it at alpha 0, a zero
	/// scale, or a position off the screen (the root's height is manualHeight units, its width by the screen's shape).
	/// </summary>
	static bool OnScreen(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		if (root == null) return true;
		for (Transform t = go.transform; t != root.transform; t = t.parent)
		{
			UIRect rect = t.GetComponent<UIRect>();
			if ((rect != null && rect.alpha == 0f) || t.localScale.x == 0f || t.localScale.y == 0f) return false;
		}
		Vector3 position = root.transform.InverseTransformPoint(go.transform.position);
		float half = root.manualHeight / 2f;
		return Mathf.Abs(position.y) <= half && Mathf.Abs(position.x) <= half * Screen.width / Screen.height;
	}

	/// <summary>
	/// Prints the tiles that a tap reaches, by owner (free land, water, each religion; yours is 1), a '*' after a
	/// tile that carries a building, a '+' after one lit for a choice; then the god tokens and coins in view, with
	/// the tile each stands over.
	/// </summary>
	public void Tiles()
	{
		if (GameManager.Instance == null || GameManager.Instance.Map.MapTiles == null) throw new ArgumentException("no globe");
		List<MapTile> tiles = GameManager.Instance.Map.MapTiles;
		Vector3 point;
		foreach (IGrouping<string, MapTile> owner in tiles.Where(t => Hidden(t.Transform.gameObject, out point) == null)
			.GroupBy(t => t.IsWater() ? "water" : t.ReligionId == 0 ? "free land" : "religion " + t.ReligionId + (t.ReligionId == 1 ? " (yours)" : ""))
			.OrderBy(g => g.Key))
			output.WriteLine(owner.Key + ": " + string.Join(" ", owner.Select(t => t.ID + (t.Building != null ? "*" : "") + (Lit(t) ? "+" : ""))));
		foreach (GameObject go in Active.Where(o => (o.GetComponent<GodToken>() != null || o.GetComponent<Coin>() != null) && Hidden(o, out point) == null))
			output.WriteLine(go.name + " over tile " + tiles.OrderBy(t => (t.Position - go.transform.position).magnitude).First().ID);
	}
}
