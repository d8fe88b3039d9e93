/*
 * Pulses a projector's material color by sampling an animation curve, clamped to 0..1, into all
 * four channels; the curve position loops from 0 to 1 every PulseSpeed seconds, e.g. every 2 s
 * when PulseSpeed is 2.
 */
using UnityEngine;

public class DumpAreaProjection : MonoBehaviour {
	public AnimationCurve PulsePower;
	private float curvePoint = 0f;
	public float PulseSpeed = 1f;
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		float power = PulsePower.Evaluate(curvePoint);
		
		if(power > 1) {
			power = 1;
		}
		else if(power < 0){
			power = 0;
		}
		
		Color pulse = new Color(power, power, power, power); 
		Projector pr = GetComponent<Projector>();
		
		if(pr.material) {
			pr.material.color = pulse;
		}
	
		curvePoint += Time.deltaTime / PulseSpeed;

        if(curvePoint >= 1)
        {
            curvePoint = 0; 
        }
	}
}
