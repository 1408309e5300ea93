using UnityEngine;

/// <summary>
/// Abstract trigger volume object
/// Calls Trigger enter and Trigger exit functions
/// </summary>
public abstract class ATriggerVolume : ABaseObject
{
	[SerializeField]
	private LayerMask activationLayers;

	protected virtual void TriggerEntered(Collider _collider) {}

	protected virtual void TriggerExited(Collider _collider) {}

	/// <summary>
	/// Raises the trigger enter event.
	/// </summary>
	/// <param name="_other">_other.</param>
	private void OnTriggerEnter(Collider _other) {
		if((activationLayers.value & (1 << _other.gameObject.layer)) != 0) {
			TriggerEntered(_other);
		}
	}

	/// <summary>
	/// Raises the trigger exit event.
	/// </summary>
	/// <param name="_other">_other.</param>
	private void OnTriggerExit(Collider _other) {		
		if((activationLayers.value & (1 << _other.gameObject.layer)) != 0) {
			TriggerExited(_other);
		}
	}
}
