// Stands in for NGUI's UIWidget, the base of the label, sprite and texture widgets: its tint colour.
// Nothing is drawn; whether it shows is the component's `enabled`.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}
