/// <summary>
/// Passes angle, center and radius to ImageEffects.RenderDistortion; by default it uses a 0.3
/// radius around the screen center with a 50 angle.
/// </summary>
[UnityEngine.ExecuteInEditMode, UnityEngine.AddComponentMenu("Image Effects/Displacement/Twirl")]
public class TwirlEffect : ImageEffectBase
{
	public UnityEngine.Vector2 radius = new UnityEngine.Vector2(0.3f, 0.3f);

	public float angle = 50f;

	public UnityEngine.Vector2 center = new UnityEngine.Vector2(0.5f, 0.5f);

	private void OnRenderImage(UnityEngine.RenderTexture source, UnityEngine.RenderTexture destination)
	{
		ImageEffects.RenderDistortion(this.material, source, destination, this.angle, this.center, this.radius);
	}
}
