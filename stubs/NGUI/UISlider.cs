// Stands in for NGUI's UISlider: its value from 0 to 1.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    private float mValue = 1f;

    public float value
    {
        get { return this.mValue; }
        set { this.mValue = Mathf.Clamp01(value); }
    }
}
