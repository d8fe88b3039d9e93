// Stands in for the CameraFade script (TruckUnloader): a full-screen colour fade whose alpha runs over
// its duration in the frame loop. Nothing is drawn; the current colour and alpha can be read.
using UnityEngine;

public class CameraFade : MonoBehaviour
{
    private static CameraFade instance;

    public Color color;
    /// <summary>0 is clear, 1 is fully covered.</summary>
    public float alpha;

    private float from;
    private float to;
    private float duration;
    private float elapsed;

    /// <summary>
    /// A fade in goes from covered to clear (1 to 0), a fade out from clear to covered (0 to 1).
    /// One fade object is made and reused until its scene is unloaded.
    /// </summary>
    public static void StartAlphaFade(Color color, bool isFadeIn, float duration)
    {
        if (instance == null)
        {
            instance = new GameObject("CameraFade").AddComponent<CameraFade>();
        }
        instance.color = color;
        instance.from = isFadeIn ? 1f : 0f;
        instance.to = isFadeIn ? 0f : 1f;
        instance.duration = duration;
        instance.elapsed = 0f;
        instance.alpha = instance.from;
        instance.enabled = true;
    }

    private void Update()
    {
        this.elapsed += Time.deltaTime;
        float t = this.duration > 0f ? Mathf.Clamp01(this.elapsed / this.duration) : 1f;
        this.alpha = Mathf.Lerp(this.from, this.to, t);
        if (t >= 1f)
        {
            this.enabled = false;
        }
    }
}
