// Stands in for NGUI's UISprite: the name of the atlas sprite it shows.
using UnityEngine;

public class UISprite : UIWidget
{
    public string spriteName;

    /// <summary>
    /// Puts the sprite on whole pixels: its local x and y are rounded. (There are no atlases here,
    /// so there is no sprite size to take over.)
    /// </summary>
    public void MakePixelPerfect()
    {
        Vector3 pos = this.transform.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        this.transform.localPosition = pos;
    }
}
