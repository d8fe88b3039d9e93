/*
 * Plays an impact sound chosen from the struck object's name and mass. The chosen shuffler is
 * first moved to the contact point, then played.
 */
using UnityEngine;

public class FXHandlerScript : MonoBehaviour {
	
	public AudioShuffler sndFence;
	public AudioShuffler sndLamp;
	public AudioShuffler sndPole;
	public AudioShuffler sndHouse;
	public AudioShuffler sndVehicle;
	public AudioShuffler sndGeneric;
	
	public AudioShuffler sndHeavy;
	
	void Start () {
	
	}
	
	public void DoCollisionEffect(string name, Vector3 pos, Vector3 normal, float mass, float relative_speed) {
		if(name.Contains("Dirt")) {
			return;
		}
		
		// The order of checks decides the sound: Dirt is silent and Fence always gets the fence
		// sound. Any other object over 200 mass gets the heavy sound before the name checks run,
		// so a 300-mass Pole sounds heavy.
		if(name.Contains("Fence")) {
			sndFence.transform.position = pos;
			sndFence.Play();
			return;
		}
		else if(mass > 200) {
			sndHeavy.transform.position = pos;
			sndHeavy.Play();
		}
		else if(name.Contains("Light") || name.Contains("light")) {
			sndLamp.transform.position = pos;
			sndLamp.Play();
			
		} else if(name.Contains("Pole")) {
			sndPole.transform.position = pos;
			sndPole.Play();
		} else if(name.Contains("Building") | name.Contains("lagerhalle")) {
			sndHouse.transform.position = pos;
			sndHouse.Play();
		}else if(name.Contains("ANM") || name == "Cap" || name == "Arm" || name == "Boom") {
			sndVehicle.transform.position = pos;
			sndVehicle.Play();
		}else {
			sndGeneric.transform.position = pos;
			sndGeneric.Play();
		}	
	}
}
