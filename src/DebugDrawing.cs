/*
 * Holds debug drawing switches and colours set in the inspector, reached through a static instance
 * that each Awake overwrites and PreloaderLoaded clears.
 */
using UnityEngine;

public class DebugDrawing : MonoBehaviour
{
	private static DebugDrawing _instance;
	public static DebugDrawing Instance { get { return _instance;} }
	
	public bool Debug;
	public bool DrawThreatenedTiles;
	public bool DrawExpandableTiles;
	public bool DrawReligionBoarder;
	public int CpuToDraw = 2;
	public bool DrawInfluenceMap = true;

	public Color32 ThreatenedTilesColor = new Color32(255, 0, 255, 255);
	public Color32 ExpandableTilesColor = new Color32(255, 128, 255, 255);
	public Color32 ReligionBoarderColor = new Color32(0, 0, 0, 255);
	

	private void Awake()
	{
		_instance = this;
	}
	
	public static void PreloaderLoaded()
	{
		// Instance returns null from here until another DebugDrawing wakes.
		_instance = null;
	}
}
