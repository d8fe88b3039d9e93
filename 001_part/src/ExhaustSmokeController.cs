/*
 * Sets the attached particle system's start lifetime, speed and size by interpolating the three
 * four-entry arrays at PowerController, on Start and whenever R is pressed.
 */
using UnityEngine;

public class ExhaustSmokeController : MonoBehaviour {
	
	public float PowerController = 1;
	
	public float[] Lifetime = new float[]{0,1,2,3};
	public float[] Speed = new float[]{0,1,2,2};
	public float[] Size = new float[]{0,2,6,8};
	
	// Use this for initialization
	void Start () {
		
		UpdatePower(PowerController);
	}
	
	// Update is called once per frame
	void Update () {
	
		if(Input.GetKeyDown(KeyCode.R)){
			UpdatePower(PowerController);
		}
	}
	
	public void UpdatePower(float Power){
		PowerController = Power;
		
		if(PowerController >=3){
			PowerController = 2.9f;
		}
		
		// Power is capped at 2.9 so the upper index stays at most 3. Power 1.5 reads entries 1 and
		// 2 halfway, giving lifetime 1.5, speed 1.5 and size 4.
		float remainder = PowerController - Mathf.Floor(PowerController);
		
		int lowerIndex = int.Parse(Mathf.Floor(PowerController).ToString());
		int upperIndex = int.Parse(Mathf.Floor(PowerController + 1).ToString());
		
		particleSystem.startLifetime = Lifetime[lowerIndex] + (Lifetime[upperIndex] - Lifetime[lowerIndex])*remainder;
		particleSystem.startSpeed = Speed[lowerIndex] + (Speed[upperIndex] - Speed[lowerIndex])*remainder;
		particleSystem.startSize = Size[lowerIndex] + (Size[upperIndex] - Size[lowerIndex])*remainder;
	}
}
