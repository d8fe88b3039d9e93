// Stands in for NGUI's UIScrollView: the panel it scrolls (on the same object) and the directions it
// may move in.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public bool canMoveHorizontally = true;
    public bool canMoveVertically = true;

    public UIPanel panel
    {
        get { return this.GetComponent<UIPanel>(); }
    }
}
