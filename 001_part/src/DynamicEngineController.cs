/*
 * Drives the digger's engine sounds. Engine RPM audio follows a legacy animation,
 * DiggerEngineCurve, whose normalized time is set from intensity each frame, while strain and
 * valve sounds ease in and out around StrainStart and StrainEnd. Start finds the strain, valve and
 * track sources under the parent and collects the RPM sources, so it must run before the ignition
 * and strain calls can act. IgnitionOn and IgnitionOff switch between OFF and IDLE, and during a
 * strain ease Update advances currentStrainTweenPos from 0 to 1 to tween pitch, volume and
 * intensity.
 */
using UnityEngine;

public class DynamicEngineController : MonoBehaviour
{
	#region parameters
	//booleans used for virtual properties with getters/setters and mute functions
	bool _muteEngine;
	bool _muteTracks;
	bool _muteValves;
	bool _muteStrain;
	
	float _intensity;
	float _strainLevel;
    #endregion

	public EngineState engineState = EngineState.OFF;
	float diggingIntensity = 0;
	
	public float strainEaseInDuration = 1;
	public float strainEaseOutDuration = 0.3f;
	float strainStartPitch = 1f;
	float strainTargetPitch = 1f;
	float strainTargetVolume = 0.8f;
	
	
	public AnimationCurve strainCurve;
	AnimationCurve strainCurveScaled;
	public AnimationCurve strainVolumeCurve;
	AnimationCurve strainVolumeCurveScaled;
	
	public AudioClip[] strainLoops;
	public AudioClip[] valveLoops;
	
	StartLoopStopScript strainLooper;
	AudioSource[] engineRPMAudioSources;
	AudioSource strainAudio;
	AudioSource valvesAudio;
	AudioSource caterpillarAudio;
	
	bool straining = false;

	
	float strainStartVolume;
	
	float currentStrainTweenPos = 0f;
	
	float intensityEaseStart;
	float intensityEaseTarget;
	
	#region getter/setters
	/// <summary>
	/// Values outside 0 to 1 are dropped rather than clamped, so the previous intensity stays.
	/// </summary>
	public float intensity { 
		get
		{
			return _intensity;
		}
		set
		{
			if(value >= 0 && value <= 1)
			{
				_intensity = value;
			}
		}
	}
	
	//needed for script editor editing
	public bool muteEngine { 
		get
		{
			return _muteEngine;
		}
		set
		{
			_muteEngine = value;
			MuteEngine(value);
		}
	}

	public bool muteTracks { 
		get
		{
			return _muteTracks;
		}
		set
		{
			_muteTracks = value;
			MuteTracks(value);
		}
	}

	public bool muteValves { 
		get
		{
			return _muteValves;
		}
		set
		{
			_muteValves = value;
			MuteValves(value);
		}
	}

	public bool muteStrain { 
		get
		{
			return _muteStrain;
		}
		set
		{
			_muteStrain = value;
			MuteStrain(value);
		}
	}
	
	/// <summary>
	/// Accepts only values from 0 to 1 and forwards each accepted value to StrainLevel, which sets
	/// the looper volume.
	/// </summary>
	public float strainLevel { 
		get
		{
			return _strainLevel;
		}
		set
		{
			if(value >= 0 && value <= 1)
			{
				_strainLevel = value;
				StrainLevel(_strainLevel);
			}
        }
    }
    #endregion

	void Start()
	{
		//init pointers
		strainAudio = transform.parent.Find("StrainAudioSources/strainAudioObject").GetComponent<AudioSource>();
		strainLooper = transform.parent.Find("StrainAudioSources").GetComponent<StartLoopStopScript>();
		valvesAudio = transform.parent.Find("MiscAudioSources/valvesAudioObject").GetComponent<AudioSource>();
		caterpillarAudio = transform.parent.Find("MiscAudioSources/caterpillarAudioObject").GetComponent<AudioSource>();
		// GetComponentsInChildren also returns any AudioSource on this object itself.
		engineRPMAudioSources = this.gameObject.GetComponentsInChildren<AudioSource>();
		
		//calcualte volume and pitch curve scales, and set up animation for engine rpm
		animation["DiggerEngineCurve"].time = 0;
		// Speed 0 freezes the animation, so only the normalizedTime set in Update moves it.
		animation["DiggerEngineCurve"].speed = 0;
		animation["DiggerEngineCurve"].layer = 1;
		animation.Play("DiggerEngineCurve");
		strainCurveScaled = strainCurve;
		strainVolumeCurveScaled = strainVolumeCurve;
		
		strainAudio.pitch = strainCurveScaled.Evaluate(currentStrainTweenPos);
		strainAudio.volume = strainVolumeCurveScaled.Evaluate(currentStrainTweenPos);

		engineState = EngineState.OFF;
	}
	
	void Update () 
	{
		#region animate engine rpm audio
		// Sampling the frozen animation at intensity sets the RPM sources to that point on the
		// engine curve: 0.5 samples it halfway.
		animation["DiggerEngineCurve"].normalizedTime = _intensity;
		#endregion


		#region animate strain in and out using curves
		// During the ease-in, the position advances by deltaTime over strainEaseInDuration, so 1 s
		// takes about 60 frames at 60 fps. Intensity eases from its value at StrainStart down
		// toward a value 0.1 lower.
		if(currentStrainTweenPos < 1 && straining)
		{
			strainAudio.pitch = strainCurveScaled.Evaluate(currentStrainTweenPos);
			strainAudio.volume = strainVolumeCurveScaled.Evaluate(currentStrainTweenPos);
			valvesAudio.volume = Mathf.Lerp(strainStartVolume, strainTargetVolume, currentStrainTweenPos);
			
			currentStrainTweenPos += Time.deltaTime / strainEaseInDuration;
			
			intensity = Mathf.Lerp(intensityEaseStart, intensityEaseTarget, currentStrainTweenPos);
		}
		else if(!straining && currentStrainTweenPos < 1)
		{
			// During the ease-out, pitch returns to 1 because both lerp ends are 1, and intensity
			// eases toward a value 0.1 higher.
			strainAudio.pitch = Mathf.Lerp(strainStartPitch, strainTargetPitch, currentStrainTweenPos);
			strainAudio.volume = strainVolumeCurveScaled.Evaluate(currentStrainTweenPos);
			valvesAudio.volume = Mathf.Lerp(strainStartVolume, strainTargetVolume, currentStrainTweenPos);
			
			currentStrainTweenPos += Time.deltaTime / strainEaseOutDuration;
			
			intensity = Mathf.Lerp(intensityEaseStart, intensityEaseTarget, currentStrainTweenPos);
		}
		//animate tweaking after fade-in is complete
		else if(straining)
		{
			// After the ease-in completes, a sine of time, at most 0.005, is added to the current
			// pitch every frame.
			strainAudio.pitch += Mathf.Sin( Time.time * 4) * 0.005f;
		}		
		#endregion
	}
	
	// resets when ignition is switched off
	public void IgnitionOn()
	{
		if(engineRPMAudioSources == null)
		{
			Debug.Log("No engineRPMAudioSources");
		return;
		}
		
		// Acts only from OFF: it plays every RPM source and resets intensity, strain level and
		// digging intensity to 0, so a repeated call while IDLE does nothing.
		if(engineState == EngineState.OFF)
		{
			foreach(AudioSource source in engineRPMAudioSources)	//since we're looping, need no continuous check: if(!source.isPlaying)
			{
				source.Play();
			}
			engineState = EngineState.IDLE;
			_intensity = 0;
			_strainLevel = 0;
			diggingIntensity = 0;
		}
	}
	
	public void IgnitionOff()
	{
		if(engineRPMAudioSources == null)
		{
			Debug.Log("No engineRPMAudioSources");
			return;
		}
		
		// Acts only from IDLE: it ends any strain, stops the RPM and track sources, and returns to
		// OFF.
		if(engineState == EngineState.IDLE)
		{
			StrainEnd();
			
			foreach(AudioSource source in engineRPMAudioSources)	//since we're looping, need no continuous check: if(!source.isPlaying)
			{
				source.Stop();
			}
			
			TracksEnd();
			
			engineState = EngineState.OFF;
		}
	}
	
	//compensate for the engine droops when we cut out the power draw upon digging
	public void SetDiggingIntensity(float i)
	{
		diggingIntensity = i;
	}
	
	public void StrainStart () 
	{
		//set audio
		int intensityIndex = (int)( intensity * ((float)valveLoops.Length-1) );
		valvesAudio.clip = valveLoops[intensityIndex];
		
		//use intensity curve to simulate intensity change
		intensityEaseStart = intensity;
		intensityEaseTarget = Mathf.Clamp01( intensityEaseStart - 0.1f);
		
		
		if(!valvesAudio.isPlaying)
		{
			valvesAudio.Play();
		}
		
		strainLooper.SendMessage("PlayStartAndLoop");
		
		straining = true;
		// Resetting the position to 0 restarts the ease-in branch in Update.
		currentStrainTweenPos = 0;
	}
	
	public void StrainLevel (float level) 
	{
		//from percentage to scale
		level = (level * 0.5f) + 0.5f;
		strainLooper.volume = level;
	}
	
	public void StrainEnd () 
	{
		// A silent valve source is treated as no strain in progress, so the call does nothing.
		if(!valvesAudio.isPlaying)
		{
			return;
		}
	
		strainLooper.SendMessage("PlayEnd");
		
		//use intensity curve to simulate intensity change
		intensityEaseStart = intensity;
		intensityEaseTarget = Mathf.Clamp01( intensityEaseStart + 0.1f);
		
		valvesAudio.Stop();
		straining = false;
		currentStrainTweenPos = 0;
	}
	
	public void TracksStart()
	{
		if(caterpillarAudio && !caterpillarAudio.isPlaying)
		{
			caterpillarAudio.Play();
		}
	}
	
	public void TracksEnd()
	{
		if(caterpillarAudio && caterpillarAudio.isPlaying)
		{
			caterpillarAudio.Stop();
		}
	}
	
	/// <summary>
	/// Returns a curve with the same key times whose values map 0 to 1 onto startVal to endVal:
	/// with 0.5 and 1.5, a value of 0.5 becomes 1.0. The new keys take default tangents.
	/// </summary>
	AnimationCurve scaleCurve(AnimationCurve curve, float startVal, float endVal)
	{
		Keyframe[] newKeys = new Keyframe[curve.keys.Length];
		int i = 0;
		
		float range = (endVal - startVal);
		
		for(; i < curve.keys.Length; i++) {
			Keyframe iKey = new Keyframe(curve.keys[i].time, curve.keys[i].value * range + startVal);
			newKeys[i] = iKey;
		}
		return new AnimationCurve(newKeys);
	}
	
	public void MuteEngine(bool active)
	{
		if(engineRPMAudioSources != null)
		{
			foreach(AudioSource source in engineRPMAudioSources)	//since we're looping, need no continuous check: if(!source.isPlaying)
			{
				source.mute = active;
			}
		}
	}
	
	public void MuteTracks(bool active)
	{
		if(caterpillarAudio)
		{
			caterpillarAudio.mute = active;
		}
	}
	
	public void MuteValves(bool active)
	{
		if(valvesAudio)
		{
			valvesAudio.mute = active;
		}
	}
	
	public void MuteStrain(bool active)
	{
		if(strainLooper)
		{
			strainLooper.mute = active;
		}
	}
	
    
    
    #region States

    public enum EngineState
	{
		OFF,
		IDLE,
    }
    #endregion
}
