/*
 * Plays LoopingSound on a looping AudioSource added to this object, and plays each clip in
 * AmbientSounds on its own random timer through a child AmbientPlayer source. When a clip's
 * interval has passed, it plays only if the child source is idle; otherwise it retries every
 * frame, so ambient clips never overlap. ChangeCam reparents the object under a camera so the
 * sounds move with it.
 */
using UnityEngine;

public class AmbientAudioController : MonoBehaviour 
{
	public AudioClip LoopingSound;
	
	public AudioClip[] AmbientSounds;

	public float[] MinChanse;

	public float[] MaxChanse;
	
	public float[] Volume;
	
	public float LoopVolume = 1f;
	
	private GameObject SoundChild;
	
	private AudioSource ChildSource;
	
	private AudioSource LoopSource;
	
	private float[] NewPlay;
	
	private float[] StartTime;
	
	// Use this for initialization
	private void Start () 
	{
		// Overrides the inspector values, giving every Volume entry an interval of 60 to 600
		// seconds and a volume of 0.2. MinChanse and MaxChanse need at least as many entries as
		// Volume, and as many as AmbientSounds for the interval draws below.
		for(int i = 0; i < Volume.Length; i++)
		{
			MinChanse[i] = 60;
			MaxChanse[i] = 600;
			Volume[i] = .2f;
		}
		
		SoundChild = new GameObject("AmbientPlayer");
		
		SoundChild.transform.position = this.transform.position;
		
		SoundChild.transform.parent = this.transform;
		
		ChildSource = SoundChild.AddComponent<AudioSource>();
		
		ChildSource.playOnAwake = false;
		
		ChildSource.loop = false;
		
		LoopSource = gameObject.AddComponent<AudioSource>();
		
		LoopSource.clip = LoopingSound;
		
		LoopSource.playOnAwake = true;
		
		LoopSource.loop = true;
		
		LoopSource.volume = LoopVolume;
		
		LoopSource.Play();
		
		NewPlay = new float[AmbientSounds.Length];
		
		for(int i = 0; i < NewPlay.Length; i++)
		{
			NewPlay[i] = Random.Range(MinChanse[i],MaxChanse[i]);
		}
		
		StartTime = new float[AmbientSounds.Length];
		for(int i = 0; i < StartTime.Length; i++)
		{
			StartTime[i] = Time.time;
		}
	}
	
	// Update is called once per frame
	private void Update () 
	{
		for(int i = 0; i < AmbientSounds.Length; i++)
		{
			if(NewPlay[i] + StartTime[i] < Time.time)
			{
				ChangeSound(AmbientSounds[i], i);
			}
		}
	}
	
	
	private void ChangeSound(AudioClip sound, int Place)
	{
		if(!ChildSource.isPlaying)
		{
			ChildSource.clip = sound;
			
			ChildSource.volume = Volume[Place];
			
			ChildSource.Play();
			
			StartTime[Place] = Time.time;
			
			NewPlay[Place] = Random.Range(MinChanse[Place], MaxChanse[Place]);
			
			Debug.Log(sound);
		}
	}

	//=========================================
	public void ChangeCam(GameObject camera)
	{
		this.transform.parent = camera.transform;
	}

	public void ChangeCam()	//for use with dragDropItem, message on drop
	{
		GameObject[] cams = GameObject.FindGameObjectsWithTag("MainCamera");
		foreach(GameObject cam in cams)
		{
			// Takes the first enabled camera tagged MainCamera.
			if(cam.camera.enabled)
			{
				this.transform.parent = cam.transform;
				break;
			}
		}
	}
}
