using UnityEngine;

public class AirVents : MonoBehaviour 
{
	public float fanSpeed = 20f;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Sin(5 radians) is about -0.96, so the inspector value is replaced and the fan turns a
		// fixed angle each frame.
		fanSpeed = Mathf.Sin( 5f );
		transform.Rotate(new Vector3(0,0,fanSpeed) );
	}
}
