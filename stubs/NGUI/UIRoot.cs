// Stand-in for NGUI's UIRoot: only the members the game calls.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}
