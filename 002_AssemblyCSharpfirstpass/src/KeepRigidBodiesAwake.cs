/*
 * Collects rigidbodies of objects tagged "Barrel", or of their direct parent, and zeroes their
 * sleep thresholds. Each physics step it either wakes them or pushes them down with extra gravity.
 */
using System.Collections.Generic;

public class KeepRigidBodiesAwake : UnityEngine.MonoBehaviour
{
	private List<UnityEngine.Rigidbody> bodies = new List<UnityEngine.Rigidbody>();

	public float extraGravity;

	private void Start()
	{
		UnityEngine.GameObject[] barrels = UnityEngine.GameObject.FindGameObjectsWithTag("Barrel");
		foreach (UnityEngine.GameObject barrel in barrels)
		{
			UnityEngine.Rigidbody rigidbody = barrel.GetComponent<UnityEngine.Rigidbody>();
			if (rigidbody == null)
			{
				UnityEngine.GameObject parent = (!barrel.transform.parent) ? null : barrel.transform.parent.gameObject;
				if (parent)
				{
					rigidbody = parent.GetComponent<UnityEngine.Rigidbody>();
				}
			}
			if (rigidbody)
			{
				this.bodies.Add(rigidbody);
				// Zero thresholds let the bodies keep simulating at any speed.
				rigidbody.sleepVelocity = 0f;
				rigidbody.sleepAngularVelocity = 0f;
			}
		}
	}

	private void FixedUpdate()
	{
		UnityEngine.Vector3 force = new UnityEngine.Vector3(0f, -this.extraGravity, 0f);
		foreach (UnityEngine.Rigidbody body in this.bodies)
		{
			if (this.extraGravity == 0f)
			{
				body.WakeUp();
			}
			else
			{
				// With the default force mode, the push is extraGravity divided by the step; e.g.
				// 0.2 over 0.02 gives 10 downward.
				body.AddForce(force / UnityEngine.Time.fixedDeltaTime);
			}
		}
	}
}
