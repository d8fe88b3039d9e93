/// <summary>
/// Renders the frame through the base class's material in a single full-screen blit.
/// </summary>
[UnityEngine.ExecuteInEditMode, UnityEngine.AddComponentMenu("Image Effects/Color Adjustments/Sepia Tone")]
public class SepiaToneEffect : ImageEffectBase
{
	private void OnRenderImage(UnityEngine.RenderTexture source, UnityEngine.RenderTexture destination)
	{
		UnityEngine.Graphics.Blit(source, destination, this.material);
	}
}
