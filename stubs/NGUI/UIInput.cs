// Stands in for NGUI's UIInput: a text field whose label shows the typed value, or the default text
// while the value is empty.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    /// <summary>
    /// The label that shows the text; when unset, the first UILabel on this object or below.
    /// </summary>
    public UILabel label;
    public string defaultText = string.Empty;

    private string mValue = string.Empty;

    public string value
    {
        get { return this.mValue; }
        set
        {
            this.mValue = value ?? string.Empty;
            this.UpdateLabel();
        }
    }

    public void UpdateLabel()
    {
        if (this.label == null)
        {
            this.label = this.GetComponentInChildren<UILabel>();
        }
        if (this.label != null)
        {
            this.label.text = this.mValue.Length > 0 ? this.mValue : this.defaultText;
        }
    }
}
