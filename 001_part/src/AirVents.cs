using UnityEngine;

/// <summary>
/// Spins the object about its local z axis every frame.
/// </summary>
public class AirVents : MonoBehaviour 
{
	public float fanSpeed = 20.0f;

	// Use this for initialization
	void Start () 
	{
	
	}
	// Update is called once per frame
	void Update () 
	{
		// Sin(5 radians) is about -0.96, so the inspector value is replaced and the fan turns a
		// fixed angle each frame.
		fanSpeed = Mathf.Sin(5);

		transform.Rotate(new Vector3(0, 0, fanSpeed));
	}
}
