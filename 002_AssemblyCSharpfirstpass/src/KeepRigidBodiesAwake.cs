using System.Collections.Generic;

public class KeepRigidBodiesAwake : UnityEngine.MonoBehaviour
{
	private List<UnityEngine.Rigidbody> bodies = new List<UnityEngine.Rigidbody>();

	public float extraGravity;

	/// <summary>
	/// Uses the barrel's own Rigidbody, or its parent's if it has none. Barrels sharing a parent
	/// add that body more than once, so it gets the force more than once.
	/// </summary>
	private void Start()
	{
		UnityEngine.GameObject[] array = UnityEngine.GameObject.FindGameObjectsWithTag("Barrel");
		foreach (UnityEngine.GameObject gameObject in array)
		{
			UnityEngine.Rigidbody rigidbody = gameObject.GetComponent<UnityEngine.Rigidbody>();
			if (rigidbody == null)
			{
				UnityEngine.GameObject gameObject2 = (!gameObject.transform.parent) ? null : gameObject.transform.parent.gameObject;
				if (gameObject2)
				{
					rigidbody = gameObject2.GetComponent<UnityEngine.Rigidbody>();
				}
			}
			if (rigidbody)
			{
				this.bodies.Add(rigidbody);
				// Zero thresholds stop these bodies from falling asleep.
				rigidbody.sleepVelocity = 0f;
				rigidbody.sleepAngularVelocity = 0f;
			}
		}
	}

	private void FixedUpdate()
	{
		UnityEngine.Vector3 force = new UnityEngine.Vector3(0f, -this.extraGravity, 0f);
		foreach (UnityEngine.Rigidbody current in this.bodies)
		{
			if (this.extraGravity == 0f)
			{
				current.WakeUp();
			}
			else
			{
				// Dividing by fixedDeltaTime makes the velocity change per step extraGravity/mass
				// whatever the step length.
				current.AddForce(force / UnityEngine.Time.fixedDeltaTime);
			}
		}
	}
}
