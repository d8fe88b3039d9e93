// Stands in for NGUI's TweenPosition: moves an object's local position from `from` to `to`.
using UnityEngine;

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    /// <summary>
    /// Starts a move from where the object is now to pos over duration seconds, reusing the object's
    /// TweenPosition (and its onFinished delegates) when it has one.
    /// </summary>
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = go.GetComponent<TweenPosition>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenPosition>();
        }
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.duration = duration;
        tween.Restart();
        return tween;
    }

    protected override void OnUpdate(float factor)
    {
        this.transform.localPosition = Vector3.Lerp(this.from, this.to, factor);
    }
}
