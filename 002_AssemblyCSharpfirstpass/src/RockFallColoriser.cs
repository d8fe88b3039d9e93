/*
 * Shows one quadrant of a 2x2 earth texture on a rock's material, chosen by depth, and can scale
 * its particle size.
 */
using UnityEngine;

public class RockFallColoriser : MonoBehaviour {

	public int Depth = 1;
	// Use this for initialization
	void Start () {
        // Halving the scale makes the material show one quarter of the texture, and the offsets in
        // RemapEarth pick which quarter.
        this.renderer.material.mainTextureScale = new Vector2(0.5f, 0.5f);
    }

    public void RemapEarth(int depth)
    {
        Depth = depth;
        RemapEarth();
    }

    public void ResizeRock(float factor)
    {
        // Multiplies the current size, so repeated calls compound: two calls with 0.3 give 0.09.
        this.GetComponent<ParticleSystem>().startSize *= factor;
    }

	public void RemapEarth()
	{
		switch(Depth)
		{
			case 1:
				// dark soil
				this.renderer.material.mainTextureOffset = new Vector2(0,0);
				break;
				
			case 2:
				// bright soil
				this.renderer.material.mainTextureOffset = new Vector2 (0.5f,0);
				break;
				
			case 3:
				// dark sand
				this.renderer.material.mainTextureOffset = new Vector2 (0,0.5f);
				break;
				
			case 4:
				// bright sand
				this.renderer.material.mainTextureOffset = new Vector2 (0.5f,0.5f);
				break;

			// Any depth outside 1 to 4 falls back to the dark soil quadrant.
			default:
				this.renderer.material.mainTextureOffset = new Vector2 (0,0);
				break;
        }
	}
}
