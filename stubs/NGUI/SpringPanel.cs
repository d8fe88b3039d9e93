// Stands in for NGUI's SpringPanel: eases a panel's local position towards a target in the frame
// loop (keeping its clip window in place, see UIPanel), then calls onFinished once.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target;
    /// <summary>
    /// The higher, the faster: each second the remaining distance shrinks by a factor e^strength.
    /// </summary>
    public float strength = 10f;
    public OnFinished onFinished;

    /// <summary>
    /// Starts (or restarts) the spring on the object; the caller sets onFinished on the result.
    /// </summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null)
        {
            sp = go.AddComponent<SpringPanel>();
        }
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    /// <summary>
    /// UI motion runs on unscaled time, so it also moves while the game is paused.
    /// </summary>
    private void Update()
    {
        Transform t = this.transform;
        Vector3 before = t.localPosition;
        Vector3 after = Vector3.Lerp(before, this.target, 1f - Mathf.Exp(-this.strength * Time.unscaledDeltaTime));
        bool arrived = (after - this.target).sqrMagnitude < 0.0001f;
        if (arrived)
        {
            after = this.target;
        }
        t.localPosition = after;
        UIPanel panel = this.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.clipOffset -= new Vector2(after.x - before.x, after.y - before.y);
        }
        if (arrived)
        {
            this.enabled = false;
            if (this.onFinished != null)
            {
                this.onFinished();
            }
        }
    }
}
