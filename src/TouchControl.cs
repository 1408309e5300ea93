using UnityEngine;

public class TouchControl : IControl {
	private Vector3 lastPosition = new Vector3(-1, -1, -1);
	private float lastDistance;
	
	public bool IsPressed()
	{
		return Input.touchCount > 0 ? true : false;
	}

	public Vector3 GetPosition()
	{
		Vector3 position = lastPosition;
		if(Input.touchCount > 0)
		{
			position = Input.touches[0].position;
			lastPosition = position;
		}
		else
		{
			position = lastPosition;
			lastPosition = new Vector3(-1, -1, -1);
		}

		return position;
	}

	public float GetScroll()
	{
		#if !UNITY_EDITOR
		if(Input.touchCount != 2)
		{
			lastDistance = 0;
			return 0;
		}

		float distance = (Input.touches[0].position - Input.touches[1].position).magnitude;
		if(lastDistance == 0)
		{
			lastDistance = distance;
		}

		float result = distance - lastDistance;
		lastDistance = distance;

		return Screen.dpi != 0 ? result / (Screen.dpi * 0.001f) : result;
		#endif
		return 0;
	}
}
