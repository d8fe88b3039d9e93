using UnityEngine;

public class EarthShowerController : MonoBehaviour {
	
	RockFallColoriser[] RockScripts;
	
	public Color[] ColorLevels = new Color[4];
	
	public int Depth = 1;
	
	// Use this for initialization
	void Start () {
		int Count = 0;
		
		// Only children named exactly "RockFall" are collected, into a buffer of 50 slots.
		GameObject[] RockCols = new GameObject[50];
		
		foreach(Transform Child in this.gameObject.GetComponentsInChildren<Transform>()){
			
			if(Child.gameObject.name == "RockFall"){
				RockCols[Count] = (Child.gameObject);
				Count ++;
			}
		}
		
		RockScripts = new RockFallColoriser[Count];
		
		for (int i = 0; i < Count; i++) {
			RockScripts[i] = RockCols[i].GetComponent<RockFallColoriser>();	
		}
		
		UpdateDepth(Depth);
	}
	
	/// <summary>
	/// Depth is 1-based: it indexes ColorLevels[depth - 1], so it runs from 1 to ColorLevels.Length
	/// (4 by default).
	/// </summary>
	public void UpdateDepth(int depth){
		this.Depth = depth;
		for (int i = 0; i < RockScripts.Length; i++) {
			RockScripts[i].RemapEarth(depth);	
		}
		//Particles
		ParticleSystem partA = GetComponent<ParticleSystem>();
		
		partA.startColor = ColorLevels[depth - 1];
		
		foreach(ParticleCollorChanger child in this.gameObject.GetComponentsInChildren<ParticleCollorChanger>()){
			child.ChangeColor(ColorLevels[depth-1]);
		}
		
		
	}
}
