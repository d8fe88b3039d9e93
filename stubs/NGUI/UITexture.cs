// Stands in for NGUI's UITexture: the texture it shows.
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture;
}
