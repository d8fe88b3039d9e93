public class LookAtConstrained : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform target;

	private void Update()
	{
		if (this.target == null)
		{
			return;
		}
		// Target direction in parent space. Zeroing x limits the turn to the parent's x axis, and
		// mirroring y keeps the look from dropping below the parent's horizontal. Requires a
		// parent.
		UnityEngine.Vector3 vector = base.transform.parent.worldToLocalMatrix.MultiplyVector(this.target.position - base.transform.position);
		vector.x = 0f;
		if (vector.y < 0f)
		{
			vector.y = -vector.y;
		}
		UnityEngine.Vector3 vector2 = base.transform.parent.localToWorldMatrix.MultiplyVector(vector) + base.transform.position;
		base.transform.LookAt(vector2, base.transform.up);
	}
}
