/// <summary>
/// Turns toward the target only within the parent's local y-z plane, with a negative local y
/// flipped positive; it does nothing without a target.
/// </summary>
public class LookAtConstrained : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform target;

	private void Update()
	{
		if (this.target == null)
		{
			return;
		}
		UnityEngine.Vector3 direction = base.transform.parent.worldToLocalMatrix.MultiplyVector(this.target.position - base.transform.position);
		direction.x = 0f;
		if (direction.y < 0f)
		{
			direction.y = -direction.y;
		}
		UnityEngine.Vector3 lookPoint = base.transform.parent.localToWorldMatrix.MultiplyVector(direction) + base.transform.position;
		base.transform.LookAt(lookPoint, base.transform.up);
	}
}
