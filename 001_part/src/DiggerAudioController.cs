using UnityEngine;

/// <summary>
/// Combines the weighted joint strains into one strain level and drives the engine's strain sounds
/// from it.
/// </summary>
public class DiggerAudioController : MonoBehaviour
{
	#region mute bool
	public bool muteEngine;
	public bool muteValves;
	public bool muteTracks;
	public bool muteStrain;
	#endregion

	public DynamicEngineController dynamicEngine;
	
	public int accellerationSpeed = 10;
	
	/// <summary>
	/// jointStrainWeights must be at least as long as jointStrains.
	/// </summary>
	public float[] jointStrains = new float[4];
	public float[] jointStrainWeights = new float[4];

    private float intensityLevel;
	private float strainLevel = 1f;
    private bool straining = false;
    
	// Use this for initialization
	void Awake ()
    {
		
	}
	
	void Start()
	{
	}
    
	#region InspectorHelpers
	void HandleMutes()
	{
		if (dynamicEngine != null)
		{
			dynamicEngine.MuteEngine(muteEngine);
			dynamicEngine.MuteTracks(muteTracks);
			dynamicEngine.MuteValves(muteValves);
			dynamicEngine.MuteStrain(muteStrain);
		}
	}
	
	/// <summary>
	/// Lets the Inspector mute toggles apply while the game is running.
	/// </summary>
	void OnValidate()	//called on Inspector change
	{
		//call parameter setters to refresh sound
		HandleMutes();
	}
	#endregion
	
	public float GetCurrentStrainLevel ()
	{
		return strainLevel;
	}
	
	void Update()
	{
		float newStrain = 0f;
		float totalWeight = 0f; //easier to remember to replicate this in Editor Validation for Inspector live tweaking
		//work out joint strains
		for (int i = 0; i < jointStrains.Length; i++)
		{
			// This is a weighted sum, not an average; totalWeight is not applied. For example,
			// strains 0.5 and 1 with weights 0.5 each give 0.75.
			newStrain += jointStrains[i] * jointStrainWeights[i];
			totalWeight += jointStrainWeights[i];
		}
		if (newStrain != strainLevel)
		{
			strainLevel = newStrain;
		}
		
		if (dynamicEngine != null)
		{
			// Above zero, StrainStart runs once per rise and the level is pushed every frame.
			// Falling back to zero calls StrainEnd once.
			if (strainLevel > 0f)
			{
				if (straining == false)
				{	// new start
					straining = true;
					dynamicEngine.StrainStart();
				}
				// The engine ignores levels outside 0 to 1, so the weights should keep the sum
				// within that range.
				dynamicEngine.strainLevel = strainLevel;
			}
			else if (straining == true)
			{
				straining = false;
				dynamicEngine.StrainEnd();
			}
		}
    }
}
