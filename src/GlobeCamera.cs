/*
 * Orbit camera for a globe: the camera sits under a pivot transform, dragging rotates the pivot
 * and scrolling sets a target for the camera's local z distance. Events from the InputDetection
 * component reach the handlers, which only record a drag delta or a target distance. LateUpdate
 * applies these each frame: it rotates the pivot, eases z, tilts the camera when close and scales
 * the far clip. Each hold delta is used by one frame and then reset, though the pivot keeps easing
 * toward the accumulated target angle. Rotation and zoom changes are published through
 * OnCameraRotated and OnCameraZoomed.
 */
using UnityEngine;
using System;

public class GlobeCamera : ACamera
{
	public InputDetection input;
	
	private float currentDistance;
	private float currentFarClip;
	
	private float lastAngle = 0;

	private Vector3 lastPosition;
	private Vector3 deltaPosition;

	private Transform parentPivot;
		
	private Vector3 currentAngle;
	private Vector3 nextAngle;
	private Quaternion newRotation;

	private bool blockZoom;
	public bool BlockZoom {get{return blockZoom;} set{blockZoom = value;}}
	
	private Vector3 vnull = Vector3.zero;

	public event Action<Vector3> OnCameraRotated;
	public event Action<float> OnCameraZoomed;

	protected override void Initialize ()
	{		
		base.Initialize ();
		
		currentDistance = properties.MaxDistance;
		
		currentFarClip = properties.MaxFarClip;
		
		// The camera must have a parent; a null parentPivot would make LateUpdate and RotateCamera
		// throw.
		parentPivot = baseTransform.parent;
		
		currentAngle = new Vector3(0, 0, 0);
		
		current = this;
	}

	void LateUpdate()
	{
		RotateCamera(deltaPosition);

		// Only z is eased toward currentDistance. The fraction Time.deltaTime * LerpSpeed, for
		// example 0.016 * 2 = 0.032, closes about 3% of the gap per frame.
		baseTransform.localPosition = new Vector3(baseTransform.localPosition.x, baseTransform.localPosition.y, Mathf.Lerp(baseTransform.localPosition.z, currentDistance, Time.deltaTime * properties.LerpSpeed));

		float maxRecline = properties.UpMaxAngle;
		// Unity reports Euler x in [0, 360); values above 270 are mapped to negatives, for example
		// 330 becomes -30, giving a signed pitch.
		float reclineCoef = parentPivot.rotation.eulerAngles.x;
		if (reclineCoef > 270) {
			reclineCoef -= 360;
		}
		if (parentPivot.rotation.eulerAngles.x > 0) {
			maxRecline = -properties.UpMaxAngle;
		}
		// With UpMaxAngle 40 and VerticalMaxAngle 60, a raw pitch of 30 gives -40 * 30/60 = -20. A
		// raw pitch of 330 gives -40 * -30/60 = 20, because 330 is also > 0.
		maxRecline *= reclineCoef/properties.VerticalMaxAngle;


		// distanceCoef is 0 at MinDistance and 1 at MaxDistance, using the eased z. For example, z
		// = 4 with the default range of 2 to 10 gives 0.25.
		float distanceCoef = (baseTransform.localPosition.z - properties.MinDistance) / (properties.MaxDistance - properties.MinDistance);
		// With a ratio of 0.2, a coefficient of 0.25 clamps to 0.2, giving t = 1 and no tilt; a
		// coefficient of 0.1 gives t = 0.5 and half of maxRecline.
		currentAngle.z = Mathf.Lerp(maxRecline, 0, Mathf.Clamp (distanceCoef, 0, properties.MinDistanceRatioForAngle) / properties.MinDistanceRatioForAngle);

		baseTransform.localRotation = Quaternion.Euler (Mathf.Lerp(lastAngle, currentAngle.z, Time.deltaTime * properties.LerpSpeed), 180, 0);

		// The angle is read back from the applied rotation and made signed, so the next frame's
		// lerp starts from where the camera actually is.
		lastAngle = baseTransform.localRotation.eulerAngles.x;
		if (lastAngle > 270) {
			lastAngle -= 360;
		}

		// Mathf.Lerp clamps distanceCoef to [0, 1], so the far clip stays between the two limits.
		currentFarClip = Mathf.Lerp(properties.MinFarClip, properties.MaxFarClip, distanceCoef);

		if (UnityCamera.farClipPlane != currentFarClip){	

			UnityCamera.farClipPlane = currentFarClip;

			// Unity keeps one cull distance per layer (32), and 0 means the far clip is used. Only
			// the MAP layer is culled earlier, at 83% of the far clip: 8 * 0.83 = 6.64. The block
			// runs only when the far clip changes, so the array is allocated only then.
			float[] distances = new float[32];

			distances[LayersDefined.MAP] = currentFarClip * 0.83f;

			camera.layerCullDistances = distances;
		}

		deltaPosition = vnull;
	}


	
	public void RotateCamera(Vector3 _inputValue)
	{		
		Vector3 oldAngle = parentPivot.rotation.eulerAngles;
		
		// The raw delta is clamped to ±20 per axis and scaled by speed and frame time; the
		// resulting step is then clamped to ±10 degrees below.
		nextAngle.x = Mathf.Clamp(_inputValue.x, -20, 20) * properties.HorizontalRotationSpeed * Time.deltaTime;
		nextAngle.y = Mathf.Clamp(_inputValue.y, -20, 20) * properties.VerticalRotationSpeed * Time.deltaTime;
		
		// currentAngle accumulates the yaw target without bounds, while the pitch target is
		// clamped to the vertical range.
		currentAngle.x = currentAngle.x - Mathf.Clamp(nextAngle.x, -10, 10);
		currentAngle.y = currentAngle.y + Mathf.Clamp(nextAngle.y, -10, 10);
		
		currentAngle.y = Mathf.Clamp(currentAngle.y, properties.VerticalMinAngle, properties.VerticalMaxAngle);
		
		newRotation = Quaternion.Euler(currentAngle.y, currentAngle.x, 0);
		
		// The pivot eases toward the target; rebuilding it from Euler angles then drops any roll
		// the interpolation introduced.
		newRotation = Quaternion.Lerp (parentPivot.rotation, newRotation, Time.deltaTime * properties.LerpSpeed);
		
		newRotation = Quaternion.Euler(newRotation.eulerAngles.x, newRotation.eulerAngles.y, 0);
		
		parentPivot.rotation = newRotation;
		oldAngle = newRotation.eulerAngles - oldAngle;
        
        // A difference of Euler angles can wrap, for example 359 to 1 gives -358. The < 5 filter
        // drops such jumps, so listeners get only small deltas.
        if(oldAngle.magnitude != 0 && Mathf.Abs(oldAngle.magnitude) < 5 )
        {
            NotifyCameraRotated(oldAngle);
        }
	}

	private void OnEnable()
	{
		input.OnHold += HoldHandler;
		input.OnReleased += ReleaseHandler;
		input.OnPressed += PressedHandler;
		input.OnScrolled += ScrolledHandler;
	}

	private void OnDisable()
	{
		input.OnHold -= HoldHandler;
		input.OnReleased -= ReleaseHandler;
		input.OnPressed -= PressedHandler;
		input.OnScrolled -= ScrolledHandler;
	}

	private void HoldHandler(Vector3 _position)
	{
		// The delta is previous minus current position, so dragging right gives a negative x.
		// Dividing by dpi * 0.01 scales it to a 100-dpi screen: 10 px at 200 dpi becomes 5.
		// Screens reporting a dpi of 0 keep raw pixels.
		deltaPosition = lastPosition - _position;
		lastPosition = _position;
		if (Screen.dpi != 0)
			deltaPosition /= Screen.dpi * 0.01f;
	}

	private void ReleaseHandler(Vector3 _position)
	{
		deltaPosition = Vector3.zero;
	}

	private void PressedHandler(Vector3 _position)
	{
		// Seeds lastPosition, so the first hold delta is measured from the press point and not
		// from where the previous drag ended.
		lastPosition = _position;
	}

	private void ScrolledHandler(float _delta)
	{
		if (blockZoom) 
		{
			return;
		}

		float old = currentDistance;

		// A positive scroll reduces distance: a distance of 10, a delta of 1 and a ZoomRate of 2
		// give 8. old then becomes the signed change after clamping, so scrolling at a limit
		// raises no event.
		currentDistance = currentDistance - (_delta * properties.ZoomRate);
		currentDistance = Mathf.Clamp(currentDistance, properties.MinDistance, properties.MaxDistance);

		old = currentDistance - old;

		if (old != 0)
		{
			NotifyCameraZoomed(old);
		}
	}

	private void NotifyCameraRotated(Vector3 _rotationDelta)
	{
		if (OnCameraRotated != null)
		{
			OnCameraRotated(_rotationDelta);
		}
	}

	private void NotifyCameraZoomed(float _zoomDelta)
	{
		if (OnCameraZoomed != null)
		{
			OnCameraZoomed(_zoomDelta);
		}
	}

}
