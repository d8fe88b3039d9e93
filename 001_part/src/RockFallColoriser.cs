using UnityEngine;

/// <summary>
/// Picks one quadrant of a 2x2 texture atlas for a debris piece by soil depth.
/// </summary>
public class RockFallColoriser : MonoBehaviour 
{
	public int Depth = 1;

	void Start () 
	{
		// Half scale shows a single quadrant; offsets then choose which one.
		renderer.material.mainTextureScale = new Vector2(0.5f, 0.5f);
	}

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
		// Any depth outside 1 to 4 falls back to the first quadrant.
		default:
			// dark soil
			renderer.material.mainTextureOffset = new Vector2(0, 0);
			break;
		}
	}
}
