/*
 * Moves one spawned car straight along its own forward axis at a fixed speed. It can honk once
 * partway along and destroys itself after travelling Length.
 */
using UnityEngine;

public class CarMovement : MonoBehaviour 
{
	public float speed;
	public float Length;
	
	public bool CarHorn;
	public AudioClip[] Horns;
	public bool Night;
	
	private float Distance;
	private Vector3 startPos;
	
	private float hornTime;
	AudioSource Audio;
	
	private bool HavePlayed;
	
	// Use this for initialization
	void Start () 
	{
		startPos = transform.position;
		
		if(CarHorn)
		{
			// Horn trigger distance, picked once between 0 and Length.
			hornTime = UnityEngine.Random.Range(0, Length);
			
			Audio = gameObject.AddComponent<AudioSource>();
			Audio.playOnAwake = false;
			Audio.loop = false;
		}
		
		foreach (Transform trans in GetComponentsInChildren<Transform>())
		{
			if(trans.tag == "Night")
			{
				// Children tagged "Night" are shown only when Night is set.
				trans.gameObject.SetActive(Night);
			}
		}

		
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.Translate(Vector3.forward * speed * Time.deltaTime);
		
		
		// Straight-line distance from the spawn point, which matches distance travelled because
		// the car only moves forward.
		Distance = Vector3.Distance(transform.position, startPos);
		
		// HavePlayed limits each car to one horn.
		if(Distance > hornTime && CarHorn && !HavePlayed)
		{
			int rand = UnityEngine.Random.Range(0, Horns.Length);
			Audio.clip = Horns[rand];
			Audio.Play();
			HavePlayed = true;
		}
		
		if(Distance > Length)
		{
			Destroy(gameObject);
		}
		
	}
}
