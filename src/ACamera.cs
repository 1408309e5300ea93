/*
 * Base for cameras: it holds a static reference to the active camera, a serialized
 * CameraProperties block of tuning values, and the Unity Camera found during Initialize. The
 * Properties setter calls the virtual UpdateProperties after each assignment. GetWorldPosition
 * converts a screen point to world space with z forced to 0. CameraProperties is a serializable
 * plain class, edited in the inspector and read by subclasses such as the globe camera.
 */
using UnityEngine;

public abstract class ACamera : ABaseObject
{
	/// <summary>
	/// ACamera itself never assigns this; GlobeCamera sets it in its Initialize, so the last one
	/// initialized is returned.
	/// </summary>
	protected static ACamera current;
	public static ACamera Current{ get { return current; }}
	
	[SerializeField]
	protected CameraProperties properties;
	/// <summary>
	/// Only assigning a whole new object calls UpdateProperties; changing a field on the existing
	/// object does not.
	/// </summary>
	public CameraProperties Properties{ get{ return properties; } set{ properties = value; UpdateProperties();}}
	
	private Camera unityCamera;
	public Camera UnityCamera{ get{ return unityCamera; } }
	
	protected Vector3 basePosition;
	
	/// <summary>
	/// Get Global coordinates of a screen position under the current camera
	/// </summary>
	/// <returns>The world position.
	/// </returns>
	/// <param name="_position">Position.</param>
	public Vector3 GetWorldPosition(ref Vector3 _position)
	{
		// ScreenToWorldPoint takes _position.z as the distance in front of the camera, so callers
		// must set it. The result's z is then overwritten with 0 rather than intersected with that
		// plane.
		Vector3 newPos = unityCamera.ScreenToWorldPoint(_position);
		newPos.z = 0.0f;
		return newPos;
	}
	
	protected override void Initialize ()
	{
		base.Initialize ();

		// Stays null if the GameObject has no Camera, and GetWorldPosition would then throw.
		unityCamera = camera;
	}
	

	/// <summary>
	/// Updates the camera properties
	/// </summary>
	protected virtual void UpdateProperties ()
	{

	}


	public void Restore ()
	{
		// Writes the cached baseTransform directly, so this relies on Awake having run.
		baseTransform.position = basePosition;
	}
}


[System.Serializable]
public class CameraProperties
{
	[SerializeField]
	private float maxDistance = 10f;
	public float MaxDistance{get{ return maxDistance; } set{ maxDistance = value; }}
	
	[SerializeField]
	private float minDistance = 2.0f;
	public float MinDistance{get{ return minDistance; } set{ minDistance = value; }}
	
	[SerializeField]
	private float zoomRate = 2.0f;
	public float ZoomRate{get{ return zoomRate; } set{ zoomRate = value; }}

	[SerializeField]
	private float maxFarClip = 8f;
	/// <summary>
	/// GlobeCamera lerps the far clip from MinFarClip at MinDistance to MaxFarClip at MaxDistance;
	/// with both defaults at 8, the clip stays constant.
	/// </summary>
	public float MaxFarClip {get{ return maxFarClip; } set{ maxFarClip = value; }}
	
	[SerializeField]
	private float minFarClip = 8f;
	public float MinFarClip {get{ return minFarClip; } set{ minFarClip = value; }}
	
	[SerializeField]
	private float upMaxAngle = 40f;
	public float UpMaxAngle {get{ return upMaxAngle; } set{ upMaxAngle = value; }}
	
	[SerializeField]
	private float minDistanceRatioForAngle = 0.2f;
	/// <summary>
	/// Fraction of the zoom range, from MinDistance upwards, over which GlobeCamera fades the
	/// recline tilt to zero. At 0.2, tilt applies only in the closest 20% of the range.
	/// </summary>
	public float MinDistanceRatioForAngle {get{ return minDistanceRatioForAngle; } set{ minDistanceRatioForAngle = value; }}
	
	
	[SerializeField]
	public float verticalRotationSpeed = -20f;
	/// <summary>
	/// Signed multipliers that GlobeCamera.RotateCamera applies to the clamped per-frame drag
	/// delta; the vertical default is negative.
	/// </summary>
	public float VerticalRotationSpeed {get{ return verticalRotationSpeed; } set{ verticalRotationSpeed = value; }}
	[SerializeField]
	public float horizontalRotationSpeed = 20f;
	public float HorizontalRotationSpeed {get{ return horizontalRotationSpeed; } set{ horizontalRotationSpeed = value; }}
	[SerializeField]
	public float lerpSpeed = 2f;
	public float LerpSpeed {get{ return lerpSpeed; } set{ lerpSpeed = value; }}
	[SerializeField]
	public float verticalMinAngle = -60;
	/// <summary>
	/// Pitch limits in degrees for the pivot. VerticalMaxAngle also divides the recline in
	/// GlobeCamera.LateUpdate, so it must not be 0.
	/// </summary>
	public float VerticalMinAngle {get { return verticalMinAngle; } set { verticalMinAngle = value; }}
    [SerializeField]
    public float verticalMaxAngle = 60;
    public float VerticalMaxAngle { get { return verticalMaxAngle; } set { verticalMaxAngle = value; } }
}
