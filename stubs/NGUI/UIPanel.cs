// Stands in for NGUI's UIPanel: a clipped area of the UI (a scroll view's window). The clip rectangle
// is clipSize around clipOffset in the panel's local space; scrolling moves the panel's transform
// and shifts clipOffset back by as much, so the window stays where it is while the content moves.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public Vector2 clipOffset;
    public Vector2 clipSize;

    public Transform cachedTransform
    {
        get { return this.transform; }
    }

    public GameObject cachedGameObject
    {
        get { return this.gameObject; }
    }

    /// <summary>
    /// The clip rectangle's corners in world space: bottom left, top left, top right, bottom right.
    /// </summary>
    public Vector3[] worldCorners
    {
        get
        {
            float left = this.clipOffset.x - this.clipSize.x * 0.5f;
            float right = this.clipOffset.x + this.clipSize.x * 0.5f;
            float bottom = this.clipOffset.y - this.clipSize.y * 0.5f;
            float top = this.clipOffset.y + this.clipSize.y * 0.5f;
            Transform t = this.transform;
            return new Vector3[]
            {
                t.TransformPoint(new Vector3(left, bottom, 0f)),
                t.TransformPoint(new Vector3(left, top, 0f)),
                t.TransformPoint(new Vector3(right, top, 0f)),
                t.TransformPoint(new Vector3(right, bottom, 0f)),
            };
        }
    }
}
