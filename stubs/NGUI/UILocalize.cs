// Stands in for NGUI's UILocalize: keeps the label on its object showing its key's text in the
// current language, when enabled and whenever Localization.language changes. An empty key leaves
// the label alone.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
    public string key;

    private void OnEnable()
    {
        this.Localize();
    }

    internal void Localize()
    {
        UILabel label = this.GetComponent<UILabel>();
        if (label != null && !string.IsNullOrEmpty(this.key))
        {
            label.text = Localization.Get(this.key);
        }
    }
}
