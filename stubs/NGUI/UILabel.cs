// Stands in for NGUI's UILabel: the text it shows and its colours.
using UnityEngine;

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public Color gradientTop = Color.white;
    public Color gradientBottom = Color.white;
}
