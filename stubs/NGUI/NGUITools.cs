// Stands in for the NGUITools helpers the game calls: adding the UI camera's audio listener, removing
// it again when a scene brings its own, and a random whole number within bounds.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    private static List<AudioListener> mAdded = new List<AudioListener>();

    /// <summary>
    /// Adds an AudioListener to the camera's object unless it has one.
    /// </summary>
    public static void AddAudioListener(Camera cam)
    {
        if (cam != null && cam.GetComponent<AudioListener>() == null)
        {
            mAdded.Add(cam.gameObject.AddComponent<AudioListener>());
        }
    }

    /// <summary>
    /// Removes the listeners that AddAudioListener added.
    /// </summary>
    public static void RemoveAudioListener()
    {
        foreach (AudioListener listener in mAdded)
        {
            if (listener != null)
            {
                Object.Destroy(listener);
            }
        }
        mAdded.Clear();
    }

    /// <summary>
    /// Both bounds included.
    /// </summary>
    public static int RandomRange(int min, int max)
    {
        if (min >= max)
        {
            return min;
        }
        return Random.Range(min, max + 1);
    }
}
