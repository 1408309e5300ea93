using UnityEngine;

/// <summary>
/// Pointer input read by InputDetection: mouse or touch.
/// </summary>
public interface IControl
{
    bool IsPressed();

    Vector3 GetPosition();

    float GetScroll();
}
