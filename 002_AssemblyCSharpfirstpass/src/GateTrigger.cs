/*
 * Writes log messages when it starts and when colliders enter or leave its trigger.
 */
using UnityEngine;

public class GateTrigger : MonoBehaviour 
{

	void OnTriggerEnter(Collider other) 
	{
		Debug.Log("Enter");
	}
	
	 void OnTriggerExit(Collider other) 
	{
		Debug.Log("Exit");
	}

    void Start()
    {
        Debug.Log("Im there");
    }

    void Update()
    {
        
    }
}
