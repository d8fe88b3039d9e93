/*
 * Plays a random clip from clips on this object's AudioSource when Play is called, ignoring any
 * call within half a second of the last play.
 */
using UnityEngine;

public class AudioShuffler : MonoBehaviour
{
	public AudioClip[] clips;
	
	private float timeSinceLastPlay;
	
	// Use this for initialization
	void Start ()
	{
		timeSinceLastPlay = 0f;
	}
	
	public void Play ()
	{
		if (clips == null || clips.Length == 0)
		{
			return; // Error! :(
		}
		
		if (timeSinceLastPlay < 0.5f)
		{
			return; // Too soon!
		}
		
		AudioSource source = this.GetComponent<AudioSource>();
		
		source.clip = clips[Random.Range(0, clips.Length)];
		
		source.Play();
		timeSinceLastPlay = 0f;
	}
	
	void Update()
	{
		timeSinceLastPlay += Time.deltaTime;
	}
}
