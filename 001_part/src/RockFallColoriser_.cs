/*
 * Shows one quadrant of a 2×2 texture atlas on the renderer's material, chosen by Depth. Start
 * sets the tiling to one half so a single quadrant fills the surface. RemapEarth moves the texture
 * offset to that quadrant. Depth values outside 1–4 fall back to the same quadrant as 1.
 */
using UnityEngine;

public class RockFallColoriser_ : MonoBehaviour 
{
	public int Depth = 1;
	// Use this for initialization
	void Start () 
	{
		renderer.material.mainTextureScale = new Vector2(0.5f, 0.5f);
	}

	/// <summary>
	/// Stores the new depth first, so later calls without an argument keep using it.
	/// </summary>
	public void RemapEarth(int depth) 
	{
		Depth = depth;
		RemapEarth();
	}


	public void RemapEarth() 
	{
		switch (Depth)
		{
		case 1:
			// dark soil
			renderer.material.mainTextureOffset = new Vector2(0, 0);
			break;
		case 2:
			// bright soil
			renderer.material.mainTextureOffset = new Vector2(0.5f, 0);
			break;
		case 3:
			// dark sand
			renderer.material.mainTextureOffset = new Vector2(0, 0.5f);
			break;
		case 4:
			// bright sand
			renderer.material.mainTextureOffset = new Vector2(0.5f, 0.5f);
			break;           
		default:
			// dark soil
			renderer.material.mainTextureOffset = new Vector2(0, 0);
			break;
		}
	}
}
