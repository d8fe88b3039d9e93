using UnityEngine;

//this script will play 3 sounds in sequence, using a battery of audio sources. 

public class StartLoopStopScript : MonoBehaviour
{
	public AudioClip[] audioStarts;
	public AudioClip[] audioLoops;
	public AudioClip[] audioStops;
	
	/// <summary>
	/// audio1 plays the one-shot start and end clips; audio2 plays the loop. Both must exist as
	/// named children before Start.
	/// </summary>
	AudioSource audio1;
	AudioSource audio2;
	
	float _volume;
	bool _mute;
	
	public float crossfadeOverlap = 0.05f;
	
	string introClipName;
	
	bool isPlaying;
	
	float timerToPLayEnd =0;
	
	public bool mute{ 
		get
		{
			return _mute;
		}
		set
		{
			_mute = value;
			Mute(value);
		}
	}
	
	/// <summary>
	/// Values outside 0 to 1 are ignored. Setting this before Start throws, because the sources are
	/// assigned there.
	/// </summary>
	public float volume{ 
		get
		{
			return _volume;
		}
		set
		{
			if(value >= 0 && value <= 1)
			{
				_volume = value;
				audio1.volume = _volume;
				audio2.volume = _volume;
			}
		}
	}
	
	public bool IsPlaying()
	{
		return isPlaying;
	}
	
	void Start () 
	{
		audio1 = transform.Find("audio_startloopend_source_1").GetComponent<AudioSource>();
		audio2 = transform.Find("audio_startloopend_source_2").GetComponent<AudioSource>();
		
		if(audioLoops.Length > 0)
		{
			// One loop clip is picked at random per component for its whole lifetime.
			audio2.clip = audioLoops[Random.Range(0, audioLoops.Length)];
			audio2.loop = true;
		}
		
		timerToPLayEnd = 0;
	}
	
	void Update()
	{
		// Counts down the delay set by PlayEndDelayed; any play or stop call sets it back to 0 and
		// cancels it.
		if(timerToPLayEnd > 0)
		{
			timerToPLayEnd -= Time.deltaTime;
			if(timerToPLayEnd <= 0)
			{
				PlayEnd();
			}
		}
	}
	
	public void PlayStartAndLoop()
	{
		PlayIntro(-1);
		
		// Schedules the loop on the DSP clock to start crossfadeOverlap seconds before the intro
		// ends. For a 2 s intro it starts at 1.95 s. If PlayIntro returned early, this uses the
		// clip left on audio1, or starts the loop at once when audio1 has none.
		audio2.PlayScheduled(AudioSettings.dspTime + (audio1.clip ? audio1.clip.length - crossfadeOverlap : 0));
		isPlaying = true;
		timerToPLayEnd = 0;
	}
	
	public void PlayStartAndLoop_SpecificIndex(int intro_idx)
	{
		PlayIntro(intro_idx);
		
		audio2.PlayScheduled(AudioSettings.dspTime + (audio1.clip ? audio1.clip.length - crossfadeOverlap : 0));
		isPlaying = true;
		
		timerToPLayEnd = 0;
	}
	
	public void PlayIntro(int intro_idx)
	{
		// Returns with no sound when the index is past the end; -1 or any negative value picks a
		// random intro.
		if(audioStarts.Length == 0 || audio1 == null || intro_idx > audioStarts.Length - 1)
			return;
	
		audio1.clip = audioStarts[(intro_idx >= 0) ? intro_idx : Random.Range(0, audioStarts.Length)];
		audio1.loop = false;
		
		audio1.Play();
		isPlaying = false;

		timerToPLayEnd = 0;
	}
	
	public void PlayLoop()
	{
		if(audioLoops.Length == 0)
			return;
		
		if(!audio2.isPlaying)
		{
			audio2.Play();
		}
		isPlaying = true;
		timerToPLayEnd = 0;
	}

	public void PlayEnd()
	{
		// With no stop clips, this returns without stopping the loop either.
		if(audioStops.Length == 0)
			return;
			
		audio1.clip = audioStops[ Random.Range(0, audioStops.Length) ];
		audio1.loop = false;
		
		audio1.Play();
		audio2.Stop();
		isPlaying = false;
		timerToPLayEnd = 0;
	}

	/// <summary>
	/// A time of 0 or less never triggers the end.
	/// </summary>
	public void PlayEndDelayed(float time)
	{
		timerToPLayEnd = time;
	}

	public void Stop()
	{
		if(audio1)
		{
			audio1.Stop();
		}
		if(audio2)
		{
			audio2.Stop();
		}
		isPlaying = false;
		timerToPLayEnd = 0;
	}

	public void Mute(bool active)
	{
		audio1.mute = active;
		audio2.mute = active;
	}
}
