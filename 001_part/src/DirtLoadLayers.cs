using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <Summary>
/// DirtLoadLayers, called by Dumpster, VolumetricShaper
/// adds or removes layers (layers are Decals right now) of dirt from the visulal load model
/// the list is filled by Loader.as and each decal is marked by its height value in load volume
/// </Summary>
public class DirtLoadLayers : MonoBehaviour 
{
	private float loadCapacity = 0; //used to determine when to add layers, when may get this in initialize instead
	private float loadedAmount = 0; //flags if we need to add to our add/remove queue
	public List<GameObject> loadLayers = new List<GameObject>(); //our textures layered visually as decals, linked in from the prefab in editor
	public List<GameObject> tiltedLoadLayers = new List<GameObject>();
	private List<GameObject> inTween = new List<GameObject>();
	
	// Use this for initialization
	void Start () 
	{
	}

	/// <Summary>
	/// Initialize is called by Dumpster.cs
	/// Goes through all the layers and the capacity of the load
	/// to set the starting load
	/// </Summary>
	public void Initialize(float capacity, float startLoad = 0)
	{
		loadCapacity = capacity;
		// Each layer holds capacity/count; 4 layers of 100 with a start load of 60 keep layers 0
		// and 1 and fade out from 2.
		int layer = Mathf.FloorToInt(startLoad/(loadCapacity/loadLayers.Count));
		
		for(int i=layer; i<loadLayers.Count; i++)
		{
			TweenLayer(loadLayers[i], 0, 0.001f, false);
			if(i < tiltedLoadLayers.Count)
				TweenLayer(tiltedLoadLayers[i], 0, 0.001f, false);
		}
	}
	
	private void ApplyDirtOffsetTexture(float newValue)
	{
		for (int i = 0; i < loadLayers.Count; i++)
		{
			// Check to see of the dirt piece is actually dirt
			MeshRenderer meshRenderer = loadLayers[i].GetComponentInChildren<MeshRenderer>();
			if (!meshRenderer)
			{
				continue;
			}
			
			meshRenderer.material.SetTextureOffset("_MainTex", new Vector2(0, newValue));
		}
	}
	/// <Summary>
	/// RemoveLayer called by Dumpster with the new load,
	/// fade all layers above it out =)
	/// </Summary>
	public void RemoveLayer(float load, float delayBetweenLayers = 0.2f)
	{
		// A near-zero capacity would divide into invalid layer indices, so nothing happens.
		if(loadCapacity <= .01f || loadLayers.Count == 0)
		{
			return;
		}
		loadedAmount = load;
		StartCoroutine(PrepareLayerFadeOut(delayBetweenLayers));
	}
	
	public void RemoveAllLayers()
	{
		foreach (GameObject layer in this.loadLayers)
			layer.SetActive(false);
		foreach (GameObject tiltedLayer in this.tiltedLoadLayers)
			tiltedLayer.SetActive(false);
		loadedAmount = 0;
	}
	
	private IEnumerator PrepareLayerFadeOut(float delayBetweenLayers = 0.2f)
	{
		int layer = Mathf.FloorToInt(loadedAmount/(loadCapacity/loadLayers.Count));
		
		layer = Mathf.Clamp(layer, 0, loadLayers.Count-1);
		
		// Fades top down, waiting between layers so the pile visibly shrinks; in-tween layers are
		// skipped.
		for(int i=loadLayers.Count-1; i>=layer; i--)
		{
			if(loadLayers[i] == null || !loadLayers[i].activeSelf || inTween.Contains(loadLayers[i]))
			{
				continue;
			}
			TweenLayer(loadLayers[i], 0, delayBetweenLayers, false);
			if(i < tiltedLoadLayers.Count && tiltedLoadLayers[i] && tiltedLoadLayers[i].activeSelf && !inTween.Contains(tiltedLoadLayers[i]))
				TweenLayer(tiltedLoadLayers[i], 0, delayBetweenLayers, false);
			
			yield return new WaitForSeconds(delayBetweenLayers);
		}
		
	}
	
	//fade layer to the given alpha
	private void TweenLayer(GameObject layer, float alpha, float time, bool enabledWhenDone)
	{
		Hashtable iTweenHash = new Hashtable();
		
		//pass in the load stats to calculate our mesh and alpha/visiblity
		iTweenHash.Add("layer", layer);
		iTweenHash.Add("enabled", enabledWhenDone);

		if(layer.GetComponentInChildren<Renderer>())
		{
			// Swapped to a transparent shader so alpha can fade, then restored in LayerFadeDone.
			layer.GetComponentInChildren<Renderer>().material.shader = Shader.Find("Transparent/Diffuse");

			// Tracked until the fade finishes so add and remove do not start a second tween on it.
			inTween.Add(layer);
			iTween.FadeTo(
				layer, iTween.Hash("alpha", alpha, "time", time,
					"oncomplete", "LayerFadeDone",
					"oncompletetarget", gameObject,
					"oncompleteparams", iTweenHash
				)
			);
		}
		
	}
	
	private void LayerFadeDone(Hashtable hash)
	{
		Hashtable ourData = hash;
		GameObject layer = (GameObject)ourData["layer"];
		
		if(layer)
		{
			inTween.Remove(layer);
			layer.GetComponentInChildren<Renderer>().material.shader = Shader.Find("Bumped Diffuse");
			
			// We programmatically want this except for a normal fade out 
			// when they dig a hole and then fill it again
			layer.SetActive((bool)ourData["enabled"]);
        }
	}

	/// <Summary>
	/// AddLayers is the opposite of the RemoveLayer function
	/// It is also called by Dumpster.cs with the load
	///
	/// I don't have to do any fancy fade out or animation because we
	/// check to see how many layers are active
	/// and thus we will only grab inactive layers to activate
	/// that are above our load line.
	/// </Summary>
	public void AddLayers(float load, float heightInLoad)
	{
		if(loadCapacity <= .01f || loadLayers.Count == 0)
		{
			return;
		}
		loadedAmount = load;
		// Clamps overfill so the top layer index stays within range.
		if(loadedAmount >= loadCapacity)
		{
			loadedAmount = Mathf.Clamp(loadedAmount, 0, loadCapacity);
		}

		int layer = Mathf.FloorToInt(loadedAmount/(loadCapacity/loadLayers.Count));
		layer = Mathf.Clamp(layer, 0, loadLayers.Count-1);
		
		// Layers from the bottom up to the load line are shown; active ones are left as they are.
		for(int i = 0; i <= layer; i++)
		{
			if(inTween.Contains(loadLayers[i]))
				continue;
			if(!loadLayers[i].activeSelf)
			{
				loadLayers[i].SetActive(true);
				TweenLayer(loadLayers[i], 1.0f, 0.5f, true);
			}
			
			if(i < tiltedLoadLayers.Count && tiltedLoadLayers[i] && !tiltedLoadLayers[i].activeSelf && !inTween.Contains(tiltedLoadLayers[i]))
			{
				tiltedLoadLayers[i].SetActive(true);
				TweenLayer(tiltedLoadLayers[i], 1.0f, 1.0f, true);
			}
		}
		
		// The top filled layer takes the current dig area's texture; this needs a current dig
		// area.
		loadLayers[layer].GetComponentInChildren<Renderer>().material.SetTexture("_MainTex", Singleton<GameHandler>.Instance.CurrentDigArea.GetTexture(1));
	}
}
