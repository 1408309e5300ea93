// Stand-in for NGUI's UICamera: the touch state the game reads, set by the host.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;
	public static bool isDragging;
	public static int dragCount;
}
