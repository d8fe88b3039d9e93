// Stands in for NGUI's UICenterOnChild: springs the scroll view's panel so that a given child comes to
// the middle of its clip window.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;

    /// <summary>
    /// Uses the nearest UIPanel on this object or above it; directions its scroll view can't move in
    /// are left as they are.
    /// </summary>
    public void CenterOn(Transform target)
    {
        UIPanel panel = null;
        for (Transform t = this.transform; t != null && panel == null; t = t.parent)
        {
            panel = t.GetComponent<UIPanel>();
        }
        if (panel == null || target == null)
        {
            return;
        }
        Vector3[] corners = panel.worldCorners;
        Vector3 center = (corners[0] + corners[2]) * 0.5f;
        Transform panelTrans = panel.cachedTransform;
        Vector3 offset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(center);
        UIScrollView scrollView = panel.GetComponent<UIScrollView>();
        if (scrollView != null && !scrollView.canMoveHorizontally)
        {
            offset.x = 0f;
        }
        if (scrollView != null && !scrollView.canMoveVertically)
        {
            offset.y = 0f;
        }
        offset.z = 0f;
        SpringPanel.Begin(panel.cachedGameObject, panelTrans.localPosition - offset, this.springStrength);
    }
}
