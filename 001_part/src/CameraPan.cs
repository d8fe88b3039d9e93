/*
 * Once started is set, as AppearDisappear.StartFading does, the camera moves by movingSpeed per
 * second and drifts its rotation for five seconds. It then stops and raises ReadyForEndScreen.
 */
using UnityEngine;

public class CameraPan : MonoBehaviour {
	public Vector3 movingSpeed;
	public Vector3 rotationSpeed;
	internal bool started = false;
	private float PanningTime = 5.0f;
	private float time;
	private bool TimeStartet;
	
	 public bool ReadyForEndScreen {
		get;set;
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(started){
			transform.position += movingSpeed * Time.deltaTime;
			
			// Only the x, y and z components change while w is kept, so rotationSpeed is in
			// quaternion component units per second, not degrees.
			transform.rotation = new Quaternion(transform.rotation.x + rotationSpeed.x * Time.deltaTime , transform.rotation.y + rotationSpeed.y * Time.deltaTime, transform.rotation.z + rotationSpeed.z * Time.deltaTime, transform.rotation.w);
			
			time += Time.deltaTime;
			// time is never reset, so a second start stops again after one frame.
			if(time > PanningTime){
				started = false;
				ReadyForEndScreen = true;
			}
		}
	}
}
