// Stand-in for UnityEngine.Input and Touch (Unity 4.x API): the touches and mouse state that the host sets.
namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Touch[] current = new Touch[0];
		static bool mouseDown, mouseWasDown;

		public static Vector3 mousePosition;

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }

		public static int touchCount { get { return current.Length; } }

		/// <summary>Stub-only: the fingers now on the screen (none when empty), as the host's commands press, move and lift them.</summary>
		public static void SetTouches(params Vector2[] positions)
		{
			Touch[] next = new Touch[positions.Length];
			for (int i = 0; i < positions.Length; i++)
			{
				bool held = i < current.Length;
				next[i] = new Touch { fingerId = i, position = positions[i], deltaPosition = held ? positions[i] - current[i].position : Vector2.zero, phase = held ? TouchPhase.Moved : TouchPhase.Began };
			}
			current = next;
			mouseWasDown = mouseDown;
			mouseDown = positions.Length > 0;
			if (mouseDown) mousePosition = positions[0];
		}

		public static bool GetMouseButton(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown && !mouseWasDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseDown && mouseWasDown; }
		public static float GetAxis(string axisName) { return 0f; }
	}
}
