/*
 * Destroys its own GameObject once more than SecondsToDie seconds of frame time have passed since
 * Start.
 */
using UnityEngine;

public class DieTimer : MonoBehaviour {

    float m_fTimer;
    public float SecondsToDie = 10.0f;
    
	void Start () 
    {
        m_fTimer = 0;
	}
	
	void Update () 
    {
        m_fTimer += Time.deltaTime;
        if( m_fTimer > SecondsToDie )
            Destroy( gameObject );

	}
}
