/*
 * Keeps static lookup tables from terrain type, map visual and religion index to colours, filled
 * from arrays set in the inspector. Awake fills the tables and the static getters read them.
 * PreloaderLoaded empties them so that a later Awake can fill them again without adding duplicate
 * keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapColors : MonoBehaviour {
	
	[System.Serializable]
	public class VisualToColors
	{
		public MapVisual visualType;
		public Color32 fromColor;
		public Color32 toColor;
	}
	
	[SerializeField]
	VisualToColors[] visualColors;

	[System.Serializable]
	public class TerrainToColor
	{
		public TerrainType terrain;
		public Color32 tileColor;
	}
	
	[System.Serializable]
	public class ReligionToColor
	{
		public Color32 fromColor;
		public Color32 toColor;
		public Color32 treeViewBackgroundColor;
	}
	
	[SerializeField]
	TerrainToColor[] terrainData;
	
	[SerializeField]
	ReligionToColor[] religionColors;
	
	static Dictionary <TerrainType, Color32> terrainToColor = new Dictionary<TerrainType, Color32>();	
	static Dictionary<int, ReligionToColor> religionToColor = new Dictionary<int, ReligionToColor>();

	static Dictionary<MapVisual, VisualToColors> visualToColors = new Dictionary<MapVisual,VisualToColors>();
	
	void Awake () {
		for (int i = 0; i < visualColors.Length; i++) {
			// Dictionary.Add throws on a duplicate key, so each visual type, terrain type or
			// religion index may appear only once.
			visualToColors.Add(visualColors[i].visualType, visualColors[i]);
		}

		for (int i = 0; i < terrainData.Length; i++) {
			terrainToColor.Add(terrainData[i].terrain, terrainData[i].tileColor);
		}
		
		for (int i = 0; i < religionColors.Length; i++) {
			// Religion colours are keyed by their position in the array.
			religionToColor.Add(i, religionColors[i]);
		}
	}
	
	public static Color32 GetColorForVisual(MapVisual _visual, float _strength) {
		// The indexer throws KeyNotFoundException for a type that has no entry; the other getters
		// behave the same way.
		VisualToColors _colors = visualToColors[_visual];
		
		return Color32.Lerp(_colors.fromColor, _colors.toColor, _strength);
	}
	
	public static Color GetColorForReligion(int _religionIndex, float _strength = 1f)
	{
		if(_strength > 0.5f)
			_strength = _strength + (_strength-0.5f)*37.8f;
		
		ReligionToColor _data = religionToColor[_religionIndex];
		
		return Color32.Lerp(_data.fromColor, _data.toColor, _strength);
	}
	
	public static Color32 GetColorForTerrain(TerrainType _terrain)
	{
		return terrainToColor[_terrain];
	}
	
	public static Color32 GetColorForReligionTreeView(int _religionId)
	{
		return religionToColor[_religionId].treeViewBackgroundColor;
	}
	
	public static void PreloaderLoaded() {
		terrainToColor.Clear();
		religionToColor.Clear();
		visualToColors.Clear();
	}
}
