/*
 * Holds only a public transform for other code to read.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Drag and Drop Container")]
public class UIDragDropContainer : MonoBehaviour
{
    public Transform reparentTarget;
}
