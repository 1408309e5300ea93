using UnityEngine;

public abstract class ACollisionVolume : ABaseObject
{
	[SerializeField]
	private LayerMask activationLayers;

	protected virtual void CollisionEntered(Collision _collision) {}

	protected virtual void CollisionExited(Collision _collision) {}

	/// <summary>
	/// Raises the collision enter event.
	/// </summary>
	/// <param name="_other">_other.</param>
	private void OnCollisionEnter(Collision _other) {
		if((activationLayers.value & (1 << _other.gameObject.layer)) != 0) {
			CollisionEntered(_other);
		}
	}

	/// <summary>
	/// Raises the collision exit event.
	/// </summary>
	/// <param name="_other">_other.</param>
	private void OnCollisionExit(Collision _other) {		
		if((activationLayers.value & (1 << _other.gameObject.layer)) != 0) {
			CollisionExited(_other);
		}
	}
}
