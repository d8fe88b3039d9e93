/*
 * Each frame, pressing 1, 2, 3 or 4 loads the scene at build index 0, 1, 2 or 3. GlobalGUI draws
 * the matching hint and is meant to be called from another script's OnGUI, as LogicLamp does.
 */
using UnityEngine;

public class LogicGlobal : MonoBehaviour
{	
	
	// Use this for initialization
	void Start ()
	{	
	}
	

	public static void GlobalGUI ()
	{		
		GUILayout.Label( "Press 1-4 to select different sample scenes" );
		GUILayout.Space( 20 );
	}	
		
	// Update is called once per frame
	void Update ()
	{
		if( Input.GetKeyDown( KeyCode.Alpha1 ) )
		{
			Application.LoadLevel( 0 );
		}

		if( Input.GetKeyDown( KeyCode.Alpha2 ) )
		{
			Application.LoadLevel( 1 );
		}
		
		if( Input.GetKeyDown( KeyCode.Alpha3 ) )
		{
			Application.LoadLevel( 2 );
		}

		if( Input.GetKeyDown( KeyCode.Alpha4 ) )
		{
			Application.LoadLevel( 3 );
		}
		
	}
}
