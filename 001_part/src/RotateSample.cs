using UnityEngine;

public class RotateSample : MonoBehaviour {

	/// <summary>
	/// RotateBy counts in whole turns, so 0.25 is 90 degrees; starts after 0.4 seconds.
	/// </summary>
	void Start () {
		//Rotate by a quarter turn on the x axis.
		iTween.RotateBy(gameObject,iTween.Hash("x",.25,"easeType","easeInOutBack","loopType","pingPong","delay",.4));
	}
}
