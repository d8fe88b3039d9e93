using UnityEngine;

public class MoveSample : MonoBehaviour {

	/// <summary>
	/// Starts after a 0.1 second delay and ping-pongs back and forth forever.
	/// </summary>
	void Start () {
		//Offset from the original by x2.
		iTween.MoveBy(gameObject, iTween.Hash("x",2,"easeType","easeInOutExpo","loopType","pingPong","delay",.1));
	}
}
