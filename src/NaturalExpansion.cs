/*
 * Spreads religion along a fixed tile path: each update carries the religion of one tile into the
 * next, while a white trail flies along a Catmull-Rom spline through the path. HasFinished is
 * always false, so the manager's Update never removes it; it leaves only through an explicit
 * DestroyExpansion call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NaturalExpansion : AExpansion
{
	private System.Collections.Generic.IEnumerator<Vector3> sequence;
	private List<MapTile> pathTiles = new List<MapTile>();
	private float boostValue;
	private GameObject visual;
	private TrailRenderer trail;
	private float timer;
	private Vector3 currentPosition;
	private Vector3 nextPosition;
	private Vector3 normal;
	private Vector3 firstItem;
	/// <summary>
	/// Path position that receives the next boost. It cycles from 1 to Count - 1, so tile 0 is only
	/// ever a source.
	/// </summary>
	private int index = 1;
	private Transform camTransform;

	public NaturalExpansion()
	{

	}

	public NaturalExpansion(List<MapTile> _tiles, float _strength)
	{
		pathTiles = _tiles;
		boostValue = _strength;
		startTile = _tiles[0];
	}

	public GameObject GetVisual()
	{
		return visual;
	}

	public override void Initialize()
	{
		List<Vector3> parts = pathTiles.Select(_item => _item.Position).ToList();
		// The origin is appended as the spline's last control point.
		parts.Add(Vector3.zero);

		sequence = Interpolate.NewCatmullRom(parts.ToArray(), 0, true).GetEnumerator();

		currentPosition = sequence.Current;
		firstItem = currentPosition;
		sequence.MoveNext();
		nextPosition = sequence.Current;
		normal = (currentPosition + nextPosition).normalized;

		PrepareVisual();

		camTransform = Camera.main.transform;
	}

	public override void UpdateExpansion()
	{
		if(pathTiles.Count < 2)
		{
			return;
		}
		// The boost uses the previous tile's religion, and it is zero when that id is not above 0.
		pathTiles[index].AddLocalBoost(pathTiles[index - 1].ReligionId, pathTiles[index - 1].ReligionId > 0 ? boostValue : 0);
		// Example with four tiles: index goes 1, 2, 3, then wraps to 0 and is bumped back to 1.
		index = (index + 1) % pathTiles.Count;

		if (index == 0)
		{
			index++;
		}
	}

	public override bool HasFinished()
	{
		return false;
	}

	/// <summary>
	/// Does not call the base Dispose, so the start tile's buildings stay in place.
	/// </summary>
	public override void Dispose()
	{
		sequence.Dispose();
		pathTiles = null;
		UnityEngine.Object.Destroy(visual);
	}

	public override void UpdateVisual()
	{
		if (Vector3.Dot(camTransform.forward, startTile.Position.normalized) > 0)
		{
			return;
		}
		timer += Time.deltaTime * 3;
		if (timer >= 1f)
		{
			timer = 0;
			currentPosition = nextPosition;
			sequence.MoveNext();
			nextPosition = sequence.Current;
			normal = (currentPosition + nextPosition).normalized;
		}

		visual.transform.position = Vector3.Lerp(currentPosition, nextPosition, timer);
		visual.transform.position += normal * 5f;
	}

	public override ExpansionType GetExpansionType()
	{
		return ExpansionType.NATURAL;
	}

	public override void Save(int id)
	{
		List<object> data = new List<object>();
		data.Add((int)GetExpansionType());
		data.Add(boostValue);
		// Layout is type, boost, tile count, then one tile ID per tile; Load reads the IDs
		// starting at position 3.
		data.Add(pathTiles.Count);
		for (int i = 0; i < pathTiles.Count; i++)
		{
			data.Add(pathTiles[i].ID);
		}
		PlayerPrefs.SetString(string.Format("EXPANSION_{0}", id), SaveHelper.BuildStringData(data.ToArray()));
	}

	public override void Load(int id, List<MapTile> _tiles)
	{
		string[] savedData = SaveHelper.ExtractStringData(PlayerPrefs.GetString(string.Format("EXPANSION_{0}", id)));
		boostValue = float.Parse(savedData[1]);
		int tilesCount = int.Parse(savedData[2]);
		pathTiles.Clear();
		for (int i = 0; i < tilesCount; i++)
		{
			pathTiles.Add(_tiles[int.Parse(savedData[3 + i])]);
		}
		// The start tile is the first path tile, the same as in the list constructor.
		startTile = pathTiles[0];
	}

	private void PrepareVisual()
	{
		visual = UnityEngine.Object.Instantiate(GameManager.Instance.ExpansionRenderer) as GameObject;
		trail = visual.GetComponent<TrailRenderer>();
		visual.layer = 1;
		trail.endWidth = 5f;
		trail.startWidth = 5f;
		trail.time = 1f;
		trail.material.SetColor("_EmisColor", Color.white);
	}
}
