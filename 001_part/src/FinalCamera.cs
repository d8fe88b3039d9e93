using UnityEngine;

/// <summary>
/// On the end-screen camera. EnableFinalCamera switches it on at the given depth, above the
/// in-game cameras, so the view at the end of a job is this camera's.
/// </summary>
public class FinalCamera : MonoBehaviour
{
    public void EnableFinalCamera(int depth)
    {
        this.camera.depth = depth;
        this.camera.enabled = true;
    }
}
