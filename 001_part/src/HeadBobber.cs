using UnityEngine;

/// <summary>
/// Bobs the local height around midpoint while movement input is held.
/// </summary>
public class HeadBobber : MonoBehaviour
{
	private float timer;

	public float bobbingSpeed = 0.18f;

	public float bobbingAmount = 0.2f;

	public float midpoint = 2f;

	public HeadBobber()
	{
	}

	private void Update()
	{
		float single = 0f;
		float axis = Input.GetAxis("Horizontal");
		float axis1 = Input.GetAxis("Vertical");
		if (Mathf.Abs(axis) == 0f && Mathf.Abs(axis1) == 0f)
		{
			this.timer = 0f;
		}
		else
		{
			// The timer wraps at 2π so it stays bounded while the sine keeps its phase.
			single = Mathf.Sin(this.timer);
			this.timer = this.timer + this.bobbingSpeed;
			if (this.timer > 6.28318548f)
			{
				this.timer = this.timer - 6.28318548f;
			}
		}
		// A zero sine at the start of a step also snaps to midpoint, which is harmless.
		if (single != 0f)
		{
			float single1 = single * this.bobbingAmount;
			// Bob height scales with input strength and is capped at 1 when both axes are held.
			float single2 = Mathf.Clamp(Mathf.Abs(axis) + Mathf.Abs(axis1), 0f, 1f);
			single1 = single2 * single1;
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, this.midpoint + single1, base.transform.localPosition.z);
		}
		else
		{
			Vector3 vector3 = base.transform.localPosition;
			vector3.Set(base.transform.localPosition.x, this.midpoint, base.transform.localPosition.z);
			base.transform.localPosition = vector3;
		}
	}
}
