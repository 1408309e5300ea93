/*
 * Polls an IControl each frame and turns its state into press, hold, release and scroll callbacks,
 * skipping every frame where the UI camera has a hovered object or a drag in progress.
 */
using System;
using UnityEngine;

public class InputDetection : MonoBehaviour
{

    private bool isHolding;
    private IControl controller;

    public Action<Vector3> OnHold;
    public Action<Vector3> OnPressed;
    public Action<Vector3> OnReleased;
    public Action<float> OnScrolled;

    void Awake()
    {
        controller = new TouchControl();
    }

    void Update()
    {
        // isHolding is left as it is on skipped frames, so a press that ends over the UI reports
        // its release on the first later frame that gets past this check.
        if (UICamera.hoveredObject != null || UICamera.isDragging || UICamera.dragCount > 0)
            return;

        if (controller.IsPressed())
        {
            if (isHolding)
            {
                if (OnHold != null)
                {
                    OnHold(controller.GetPosition());
                }
            }
            else
            {
                isHolding = true;
                if (OnPressed != null)
                {
                    OnPressed(controller.GetPosition());
                }
            }
        }
        else
        {
            if (isHolding)
            {
                isHolding = false;
                if (OnReleased != null)
                {
                    OnReleased(controller.GetPosition());
                }
            }
        }

        float scroll = controller.GetScroll();
        if (scroll != 0 && OnScrolled != null)
        {
            OnScrolled(scroll);
        }
    }
}
