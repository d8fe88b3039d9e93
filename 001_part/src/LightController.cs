using UnityEngine;

public class LightController : MonoBehaviour {

	public bool playAni=false;

	// Update is called once per frame
	void Update () {

		// The flag is cleared after one play so the animation starts once per request, not every
		// frame.
		if (playAni) {
			animation.Play();
			playAni = false;
		}
	
	}
}
