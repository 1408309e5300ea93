/*
 * Publishes the most recently enabled instance's transform as a shared root, clearing it on
 * disable only while it still points here.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Drag and Drop Root")]
public class UIDragDropRoot : MonoBehaviour
{
	public static Transform root;

	private void OnEnable()
	{
		UIDragDropRoot.root = base.transform;
	}

	private void OnDisable()
	{
		if (UIDragDropRoot.root == base.transform)
		{
			UIDragDropRoot.root = null;
		}
	}
}
