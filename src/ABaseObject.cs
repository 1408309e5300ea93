/*
 * Gives every behaviour derived from it cached references to the standard Unity components on its
 * GameObject, plus a C# event for renderer visibility. Awake fills the cache first and then calls
 * the virtual Initialize, so subclass setup can already read the protected fields. Unity's
 * OnBecameVisible and OnBecameInvisible messages update rendererVisible and pass the new state on
 * to OnVisibilityChange subscribers. Two static classes hold layer indices and the matching bit
 * masks.
 */
using UnityEngine;

/// <summary>
/// Abstract Base class for all unity monobehaviour in the project
/// Retrieves base component (Transform, GameObject, Rigidbody, Renderer) for performance improvment
/// </summary>
public abstract class ABaseObject : MonoBehaviour {
	
	public delegate void VisibilityChange(bool isVisible);
	public event VisibilityChange OnVisibilityChange;
	
	
	protected Rigidbody baseRigidbody;
	/// <summary>
	/// Lazy getter: if the cached field is null, for example before Awake, it reads the component
	/// accessor again. When the component is absent the field stays null, so the lookup repeats on
	/// every access.
	/// </summary>
	public Rigidbody BaseRigidbody{ get{ if(baseRigidbody == null) { baseRigidbody = rigidbody; } return baseRigidbody; } }
	
	protected Transform baseTransform;
	public Transform BaseTransform{ get{ if(baseTransform == null) { baseTransform = transform; } return baseTransform; } }
	
	protected GameObject baseGameObject;
	public GameObject BaseGameObject{ get{ if(baseGameObject == null) { baseGameObject = gameObject; } return gameObject; } }
	
	protected Renderer baseRenderer;
	public Renderer BaseRenderer{ get{ if(baseRenderer == null) { baseRenderer = renderer; } return baseRenderer; } }
	
	protected AudioSource baseAudioSource;
	public AudioSource BaseAudioSource{ get{ if(baseAudioSource == null) { baseAudioSource = audio; } return baseAudioSource; } }
	
	protected Collider baseCollider;
	public Collider BaseCollider{ get{ if(baseCollider == null) { baseCollider = collider; } return baseCollider; } }
	
	protected ParticleEmitter baseParticleEmitter;
	public ParticleEmitter BaseParticleEmitter{ get{ if(baseParticleEmitter == null) { baseParticleEmitter = particleEmitter; } return baseParticleEmitter; } }
	
	protected ParticleSystem baseParticleSystem;
	public ParticleSystem BaseParticleSystem{ get{ if(baseParticleSystem == null) { baseParticleSystem = particleSystem; } return baseParticleSystem; } }
	
	
	/// <summary>
	/// Starts true and changes only when Unity sends the visibility messages, which come from a
	/// Renderer on this object.
	/// </summary>
	protected bool rendererVisible = true;
	
	/// <summary>
	/// Order matters: PreCatchComponents must run before Initialize, because overrides such as the
	/// camera ones read baseTransform directly rather than through the property.
	/// </summary>
	void Awake() {
		PreCatchComponents ();
		Initialize ();
	}
		
	/// <summary>
	/// Intialize this instance.
	/// </summary>
	protected virtual void Initialize() {}
	
	/** Cached components when awake */
	private void PreCatchComponents() {
		baseRigidbody = rigidbody;
		baseTransform = transform;
		baseGameObject = gameObject;
		baseRenderer = renderer;
		baseAudioSource = audio;
		baseCollider = collider;
		baseParticleEmitter = particleEmitter;
		baseParticleSystem = particleSystem;
	}
	
	/** Renderer visibility tracking **/
	private void OnBecameVisible() {
		rendererVisible = true;
		NotifyVisibilityChange(true);
	}
	private void OnBecameInvisible() {
		rendererVisible = false;
		NotifyVisibilityChange(false);
	}
	
	/// <summary>
	/// Notifies the visibility change to listners.
	/// </summary>
	/// <param name="_isVisible">If set to <c>true</c> is visible.</param>
	private void NotifyVisibilityChange(bool _isVisible)
	{
		// The event field is null while nobody is subscribed, so invoking it without this check
		// would throw.
		if (OnVisibilityChange != null)
		{
			OnVisibilityChange(_isVisible);
		}
	}
}

public static class LayersDefined {
    public static int MAP = 8;
    public static int INTERACTIVES = 9;
}

public static class LayersMasks {
    /// <summary>
    /// Each mask is 1 shifted left by the matching layer index: 1&lt;&lt;8 = 256 and 1&lt;&lt;9 =
    /// 512. The values are literals, so changing an index in LayersDefined needs the same change
    /// here.
    /// </summary>
    public static int MAP = 256; // 1<<LayersDefined.MAP;
    public static int INTERACTIVES = 512; // 1<<LayersDefined.INTERACTIVES;
}
