/*
 * Scrolls the enclosing list so the clicked object ends up centred. A parent UICenterOnChild is
 * used when there is one; otherwise the clipped panel is sprung to the new position directly.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Center Scroll View on Click")]
public class UICenterOnClick : MonoBehaviour
{
    void OnClick()
    {
        UICenterOnChild centerOnChild = NGUITools.FindInParents<UICenterOnChild>(base.gameObject);
        if (centerOnChild != null)
        {
            // When a disabled UICenterOnChild is present, nothing moves, because the panel
            // fallback is skipped.
            if (centerOnChild.enabled)
            {
                centerOnChild.CenterOn(base.transform);
            }
        }
        else
        {
            UIPanel panel = NGUITools.FindInParents<UIPanel>(base.gameObject);
            if ((panel != null) && (panel.clipping != UIDrawCall.Clipping.None))
            {
                UIScrollView scrollView = panel.GetComponent<UIScrollView>();
                // Negating the item's panel-local position gives the panel position that puts the
                // item at the origin, so an item at (120, -40) gives (-120, 40).
                Vector3 targetPos = -panel.cachedTransform.InverseTransformPoint(base.transform.position);
                // Axes the scroll view cannot move along keep the panel's current value.
                if (!scrollView.canMoveHorizontally)
                {
                    targetPos.x = panel.cachedTransform.localPosition.x;
                }
                if (!scrollView.canMoveVertically)
                {
                    targetPos.y = panel.cachedTransform.localPosition.y;
                }
                SpringPanel.Begin(panel.cachedGameObject, targetPos, 6f);
            }
        }
    }
}
