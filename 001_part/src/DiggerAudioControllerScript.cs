using UnityEngine;

/// <summary>
/// Reads the movement axes; the branches take no action yet.
/// </summary>
public class DiggerAudioControllerScript : MonoBehaviour {
	private AudioObject dieselEngineAudio;
		
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
		// Only a fully deflected axis of exactly 1 or -1 matches these checks.
		if(Input.GetAxis("Horizontal")==1) //swingingright
        {
        }
		else if(Input.GetAxis("Horizontal")==-1)
        {
        }
		
		if(Input.GetAxis("Vertical")==1) //Boom
        {
        }
		else if(Input.GetAxis("Vertical")==-1) 	//Jib??
        {
        }		
	}
}
