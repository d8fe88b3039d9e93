/// <summary>
/// Spins the object about z one full turn per second of real time: (time − its even second floor) ×
/// −360, e.g. 5.25 gives −450.
/// </summary>
public class LoadingSpinner : UnityEngine.MonoBehaviour
{
	private float rot_z;

	private void Start()
	{
	}

	private void Update()
	{
		UnityEngine.Vector3 localEulerAngles = base.transform.localEulerAngles;
		localEulerAngles.z = this.rot_z;
		float time = UnityEngine.Time.realtimeSinceStartup;
		int wholeSeconds = (int)time;
		this.rot_z = (time - (wholeSeconds & 4294967294L)) * -360f;
		base.transform.localEulerAngles = localEulerAngles;
	}
}
