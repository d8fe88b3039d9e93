using UnityEngine;

/// <summary>
/// Empty behaviour; attaching it adds nothing to a GameObject.
/// </summary>
public class Scripts : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
