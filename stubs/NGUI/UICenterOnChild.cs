// Stand-in for NGUI's UICenterOnChild: springs the enclosing panel so a child ends up at its origin.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;

	public void CenterOn(Transform target)
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel == null || target == null) return;
		Vector3 pos = -panel.cachedTransform.InverseTransformPoint(target.position);
		UIScrollView scrollView = panel.GetComponent<UIScrollView>();
		if (scrollView != null)
		{
			if (!scrollView.canMoveHorizontally) pos.x = panel.cachedTransform.localPosition.x;
			if (!scrollView.canMoveVertically) pos.y = panel.cachedTransform.localPosition.y;
		}
		SpringPanel.Begin(panel.cachedGameObject, pos, springStrength);
	}
}
