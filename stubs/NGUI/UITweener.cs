// Stands in for NGUI's UITweener, the base of TweenPosition: runs over its duration in the frame loop
// (on unscaled time, so UI tweens also run while the game is paused), shaped by its method, then
// runs its onFinished delegates once.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
    }

    public Method method = Method.Linear;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float mElapsed;

    /// <summary>
    /// Makes the callback the only delegate run when the tween finishes; it stays for later runs.
    /// </summary>
    public void SetOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Set(this.onFinished, del);
    }

    /// <summary>
    /// Starts the run again from its beginning.
    /// </summary>
    protected void Restart()
    {
        this.mElapsed = 0f;
        this.enabled = true;
    }

    /// <summary>
    /// The tween is turned off before its delegates run, so a delegate may start it again.
    /// </summary>
    private void Update()
    {
        this.mElapsed += Time.unscaledDeltaTime;
        float f = this.duration > 0f ? Mathf.Clamp01(this.mElapsed / this.duration) : 1f;
        this.OnUpdate(this.Shape(f));
        if (f >= 1f)
        {
            this.enabled = false;
            EventDelegate.Execute(this.onFinished);
        }
    }

    private float Shape(float f)
    {
        switch (this.method)
        {
            case Method.EaseIn:
                return 1f - Mathf.Cos(f * Mathf.PI * 0.5f);
            case Method.EaseOut:
                return Mathf.Sin(f * Mathf.PI * 0.5f);
            case Method.EaseInOut:
                return 0.5f - 0.5f * Mathf.Cos(f * Mathf.PI);
            default:
                return f;
        }
    }

    /// <summary>
    /// Sets the tweened value for a factor from 0 (start) to 1 (end).
    /// </summary>
    protected abstract void OnUpdate(float factor);
}
