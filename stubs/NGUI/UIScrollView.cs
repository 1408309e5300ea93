// Stand-in for NGUI's UIScrollView and UIDragScrollView: only the members the game calls.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;

	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	// NGUI fits its scroll bars to the content bounds here; no bounds are measured in this stand-in.
	public void UpdateScrollbars() { }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
