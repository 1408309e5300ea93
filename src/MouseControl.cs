/*
 * Mouse-based IControl that reads the left button as pressed, plus the pointer position and the
 * scroll-wheel axis.
 */
using UnityEngine;

public class MouseControl : IControl {

    public bool IsPressed()
    {
        return Input.GetMouseButton(0);
    }

    public Vector3 GetPosition()
    {
        return Input.mousePosition;
    }

    public float GetScroll()
    {
        return Input.GetAxis("Mouse ScrollWheel");
    }
}
