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
		// fanSpeed is in degrees a second.
		transform.Rotate(new Vector3(0, 0, fanSpeed * Time.deltaTime));
	}
}
