// Stands in for NGUI's UIButton: the calls it makes when clicked (UICamera.Click), the button being
// clicked while they run, whether it takes clicks, and its colours.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    /// <summary>
    /// The button whose click is being handled, null outside a click.
    /// </summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public Color defaultColor = Color.white;
    public Color hover = new Color(0.8f, 0.8f, 0.8f);

    private bool mIsEnabled = true;

    /// <summary>
    /// A button takes clicks while it is set enabled here and its component is enabled.
    /// </summary>
    public bool isEnabled
    {
        get { return this.mIsEnabled && this.enabled; }
        set { this.mIsEnabled = value; }
    }
}
