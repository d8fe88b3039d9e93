/*
 * Holds one shared set of soil, dust and rubble particle systems and the colours used to tint
 * them. Awake first re-hues the colour fields from the scene's first light. It then indexes the
 * child systems by name with emission switched off. Two frames later, per-level data may overwrite
 * the colours and factors. Callers reach the object through the static instance property and emit
 * through the SpawnParticle overloads or SpawnParticles, which pick a random colour between the A
 * and B field of each pair.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
 
 

public class EarthSharedParticles : MonoBehaviour {
	static EarthSharedParticles _instance;
	
	/// <summary>
	/// Creates the shared object from the SharedSoilParticles resource on first use. The new
	/// component's Awake runs during Instantiate and registers it too, so both assignments refer to
	/// the same component.
	/// </summary>
	public static EarthSharedParticles instance {
		get {
			if(_instance == null) {
				GameObject g =(GameObject) Instantiate(Resources.Load("SharedSoilParticles"));
				
				_instance = g.GetComponent<EarthSharedParticles>();
			}
				
			
			return _instance;
		}
	}
	
	public Color SoilColorA = new Color(100,100,100,255);
	public Color SoilColorB = new Color(100,100,100,255);
	public Color DustColorA = new Color(100,100,100,255);
	public Color DustColorB = new Color(100,100,100,255);
	public Color rubbleColorA = new Color(50,50,50,255);
	public Color rubbleColorB = new Color(50,50,50,255);
	public Color DarkDustColorA = new Color(100,100,100,255);
	public Color DarkDustColorB = new Color(100,100,100,255);
	
	public Color DiggingDustColorA = new Color(69,42,24,255);
	public Color DiggingDustColorB = new Color(100,50,30,255);
	
	public float rubbleScaleFactor = 1;
	public float rubbleAmountFactor = 1;
	
	public float soilParticleScaleFactor = 1;
	public float dustParticleScaleFactor = 1;
	
	public float soilParticleAmountFactor = 1;
	public float dustParticleAmountFactor = 1;
	
	public bool refreshGrubCols;
	
	/// <summary>
	/// Child particle systems keyed by GameObject name; Dictionary.Add throws on a repeated name,
	/// and the spawn methods throw KeyNotFoundException for a name not in here.
	/// </summary>
	Dictionary<string, ParticleSystem> sys;
	
	ParticleSystem.Particle tmpPart = new ParticleSystem.Particle();
	
	void Awake(){

		// Runs before the duplicate check, so even a copy that is about to be destroyed tints its
		// own colour fields.
		AdjustSceneLightningColor();
		
		if(_instance != this && _instance != null) {

			//Singleton. Destroy this duplicate.
			Destroy(gameObject);
			return;
		}
		
		this.name = "_SharedSoilParticleColors";
		_instance = this;
		
		sys = new Dictionary<string, ParticleSystem>();
		
		ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>(true);
		
		foreach(ParticleSystem s in systems) {
			sys.Add(s.name, s);
			// With emission at zero, these systems show only particles passed to Emit by the spawn
			// methods.
			s.emissionRate = 0;
			
			if(s.name == "Soil") {
				// One step later in the queue makes Soil particles draw after materials left at
				// the original queue; renderer.material gives this system its own material
				// instance.
				s.renderer.material.renderQueue = s.renderer.material.renderQueue +1;
			}
		}	
		// Only the surviving instance starts the load, since duplicates return before this point.
		StartCoroutine(LoadStoredColors());
	}
	
	bool hasLoadedColordata;
	
	/// <summary>
	/// Reads '_'-separated tokens as name/value pairs, in a fixed order: eight colours, then five
	/// floats. The names are read but never checked. Loaded colours replace the lighting-tinted
	/// ones set in Awake. With no file, the current colours stay.
	/// </summary>
	IEnumerator LoadStoredColors() {
		
		
		yield return null; //Waits a frame.
		
		yield return null; //Waits another frame to give the file time to load/buffer.

		// Set before the resource lookup, so it becomes true even when the level has no file.
		hasLoadedColordata = true;
		string filename = "DirtColorSetting_" + Application.loadedLevelName;
		
		TextAsset tas = (TextAsset) Resources.Load(filename);
		print ("Attempt to load filename: " + filename);
		
		if(tas != null) {
			print ("Got the textasset");
			// A complete file holds at least 26 tokens alternating name and value; values sit at
			// the odd positions 1, 3, 5 and so on, and each pair advances idx by two.
			string[] lines = tas.text.Split('_');
			
			int idx = 0;
			
			string nam = lines[idx++];
			string data = lines[idx++];

			Color col = GetColor(data);
			// The Color32 round trip rounds and clamps each channel to a byte before it is stored
			// back as a Color.
			SoilColorA = (Color32) col;
			
			nam = lines[idx++];
			data = lines[idx++];
			col = GetColor(data);
			SoilColorB = (Color32) col;
			
			nam = lines[idx++];
			data = lines[idx++];
			col = GetColor(data);
			DustColorA = (Color32) col;
			
			nam = lines[idx++];
			data = lines[idx++];
			col = GetColor(data);
			DustColorB = (Color32) col;
			
			nam = lines[idx++];
			data = lines[idx++];
			col = GetColor(data);
			DarkDustColorA = (Color32) col;
			
			nam = lines[idx++];
			data = lines[idx++];
			col = GetColor(data);
			DarkDustColorB = (Color32) col;
			
			nam = lines[idx++];
			data = lines[idx++];
			col = GetColor(data);
			rubbleColorA = (Color32) col;
			
			nam = lines[idx++];
			data = lines[idx++];
			col = GetColor(data);
			rubbleColorB = (Color32) col;
			
			nam = lines[idx++];
			data = lines[idx++];
			rubbleScaleFactor = float.Parse(data);
			
			nam = lines[idx++];
			data = lines[idx++];
			soilParticleScaleFactor = float.Parse(data);
			
			nam = lines[idx++];
			data = lines[idx++];
			soilParticleAmountFactor = float.Parse(data);
			
			nam = lines[idx++];
			data = lines[idx++];
			dustParticleScaleFactor = float.Parse(data);
			
			nam = lines[idx++];
			data = lines[idx++];
			dustParticleAmountFactor = float.Parse(data);	
			
			// Each optional pair is read when at least its name token remains, so files of 26, 28,
			// 30 or 32 tokens all load.
			if(idx < lines.Length){
                //We are running the new thing with rubble amounts
    			nam = lines[idx++];
    			data = lines[idx++];
    			rubbleAmountFactor = float.Parse(data);
			}
			
			if(idx < lines.Length){
                //We are running the new digging color 1
    			nam = lines[idx++];
    			data = lines[idx++];
    			col = GetColor(data);
    			DiggingDustColorA = col;
			}
			
			if(idx < lines.Length){
                //We are running the new digging color 2
    			nam = lines[idx++];
    			data = lines[idx++];
    			col = GetColor(data);
    			DiggingDustColorB = col;
			}

			
			refreshGrubCols = true;
		}
	}
	
	/// <summary>
	/// Parses the RGBA(...) form that Color.ToString produces. Substring(5) drops the
	/// five-character prefix, the next step drops the closing parenthesis, and the four
	/// comma-separated parts become r, g, b and a.
	/// </summary>
	Color GetColor(string str) {
		//RGBA(0.265, 0.178, 0.120, 1.000)
		
		str = str.Substring(5);
		
		str = str.Substring(0, str.Length - 1);
		
		string[] cols = str.Split(',');
		
		return new Color(float.Parse(cols[0]), float.Parse(cols[1]), float.Parse(cols[2]), float.Parse(cols[3]));
		
	}

	/// <summary>
	/// Only the first Light under the scene object named Lighting is used; if there is no such
	/// object or no light, a warning is logged and the inspector colours stay.
	/// </summary>
	void AdjustSceneLightningColor() {
		GameObject lighting = GameObject.Find("Lighting");
		
		if(!lighting) {
			Debug.LogWarning("Could not autofind the lightning in the scene for the dust particle tintning.");
			return;
		}
		
		Light[] ls = lighting.GetComponentsInChildren<Light>();
		
		if(ls.Length == 0) {
			Debug.LogWarning("Could not autofind the lightning in the scene for the dust particle tintning.");
			return;
		}
		
		Color32 col = ls[0].color;
		
		// The light supplies the hue and the field supplies the brightness, so each colour takes
		// the light's tint at its own average level.
		SoilColorA = (Color32) GetHuedColor(col, SoilColorA);
		
		SoilColorB = (Color32) GetHuedColor(col, SoilColorB);
		
		DarkDustColorA = (Color32) GetHuedColor(col, DarkDustColorA);
		
		DarkDustColorB = (Color32) GetHuedColor(col, DarkDustColorB);
		
		DustColorA = (Color32) GetHuedColor(col, DustColorA);
		
		DustColorB = (Color32) GetHuedColor(col, DustColorB);
		
		rubbleColorA = (Color32) GetHuedColor(col, rubbleColorA);
		
		rubbleColorB = (Color32) GetHuedColor(col, rubbleColorB);
	}
		
		
    
    void OnDestroy()
    {

    }

	void Update () {
	}
	
	/// <summary>
	/// DustDark has no system of its own: it emits through Dust but takes its colour from the
	/// dark-dust pair.
	/// </summary>
	public void SpawnParticle(string systemName, Vector3 pos) {
		
		ParticleSystem system = systemName == "DustDark" ? sys["Dust"] : sys[systemName];
		
		// The integer overload of Random.Range excludes its maximum, so spin and starting rotation
		// fall in -360 to 359 degrees.
		tmpPart.angularVelocity =(float) Random.Range(-360, 360);
		tmpPart.rotation = (float) Random.Range(-360, 360);
		tmpPart.size = Random.Range(1f, 2f);
		tmpPart.startLifetime = 2;
		tmpPart.lifetime = 2;
		tmpPart.velocity = Vector3.zero;
		
		tmpPart.position = pos;
		
		switch(systemName) {
			case "Soil":
				tmpPart.color = Color32.Lerp(SoilColorA, SoilColorB, Random.Range(0f,1f));
				break;
			case "Dust":
				tmpPart.color = Color32.Lerp(DustColorA, DustColorB, Random.Range(0f,1f));
				break;
			case "DustDark":
				tmpPart.color = Color32.Lerp(DarkDustColorA, DarkDustColorB, Random.Range(0f,1f));
				break;
		}
		
		system.Emit(tmpPart);
	}
	
	public void SpawnParticle(string systemName, Vector3 pos, float sizeMin, float sizeMax, Vector3 velocity) {
		ParticleSystem system = systemName == "DustDark" ? sys["Dust"] : sys[systemName];
		tmpPart.angularVelocity =(float) Random.Range(-360, 360);
		tmpPart.rotation = (float) Random.Range(-360, 360);
		tmpPart.size = Random.Range(sizeMin, sizeMax);
		tmpPart.startLifetime = 2;
		tmpPart.lifetime = 2;
		tmpPart.velocity = velocity;
		
		tmpPart.position = pos;
		tmpPart.velocity = velocity;
		
		switch(systemName) {
			case "Soil":
				tmpPart.color = Color32.Lerp(SoilColorA, SoilColorB, Random.Range(0f,1f));
				break;
			case "Dust":
				tmpPart.color = Color32.Lerp(DustColorA, DustColorB, Random.Range(0f,1f));
				break;
			case "DustDark":
					tmpPart.color = Color32.Lerp(DarkDustColorA, DarkDustColorB, Random.Range(0f,1f));
				break;
		}
		
		system.Emit(tmpPart);
	}
	
	/// <summary>
	/// Each of count particles lands at a random point inside a sphere of radius areaRandomize
	/// around pos, with zero velocity; a count of zero or less emits nothing.
	/// </summary>
	public void SpawnParticles(string systemName, int count, Vector3 pos, float areaRandomize, float sizeMin, float sizeMax) {
		for(int i = 0; i < count; i++) {
			SpawnParticle(systemName, pos + (Random.insideUnitSphere * areaRandomize), sizeMin, sizeMax, Vector3.zero);
		}
	}
	
	/// <summary>
	/// Rescales colorHue so that its average of r, g and b equals that of colorLightning, keeping
	/// colorLightning's alpha. Example: hue (1, 0.5, 0.5) averages 0.667 and colour (0.3, 0.3, 0.3)
	/// averages 0.3, which gives (0.45, 0.225, 0.225).
	/// </summary>
	public Color GetHuedColor(Color colorHue, Color colorLightning) {
		float avgClrLite = colorLightning.r + colorLightning.g + colorLightning.b;
		avgClrLite = avgClrLite / 3;
		
		float avgCol = colorHue.r + colorHue.g + colorHue.b;
		avgCol = avgCol / 3;

		Color outCol = new Color(colorHue.r/avgCol*avgClrLite,colorHue.g/avgCol*avgClrLite, colorHue.b/avgCol*avgClrLite, colorLightning.a);
		
		return outCol;
	}
}
