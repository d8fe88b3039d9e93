/*
 * Moves the object's local Y along a sine wave around midpoint while horizontal or vertical input
 * is nonzero, and holds it at midpoint once input stops.
 */
using UnityEngine;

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
		float sine = 0f;
		float horizontal = Input.GetAxis("Horizontal");
		float vertical = Input.GetAxis("Vertical");
		if (Mathf.Abs(horizontal) == 0f && Mathf.Abs(vertical) == 0f)
		{
			this.timer = 0f;
		}
		else
		{
			sine = Mathf.Sin(this.timer);
			this.timer = this.timer + this.bobbingSpeed;
			// Wrapping by one full period keeps the timer small without changing the sine.
			if (this.timer > Mathf.PI * 2f)
			{
				this.timer = this.timer - Mathf.PI * 2f;
			}
		}
		if (sine != 0f)
		{
			float offset = sine * this.bobbingAmount;
			// Diagonal input such as 0.8 and 0.8 sums to 1.6 and clamps to 1, so a diagonal bobs
			// no more than a straight move.
			float inputStrength = Mathf.Clamp(Mathf.Abs(horizontal) + Mathf.Abs(vertical), 0f, 1f);
			offset = inputStrength * offset;
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, this.midpoint + offset, base.transform.localPosition.z);
		}
		else
		{
			Vector3 position = base.transform.localPosition;
			position.Set(base.transform.localPosition.x, this.midpoint, base.transform.localPosition.z);
			base.transform.localPosition = position;
		}
	}
}
