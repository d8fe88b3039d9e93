/*
 * Records the starting pose in Start and restores it when ResetTool runs, which Update calls once
 * the object drops more than 100 units below its start height.
 */
using UnityEngine;

public class ResetTools : MonoBehaviour
{
	protected Vector3 StartPos;
	protected Quaternion StartRot;
	
	void Start ()
	{
		StartRot = this.transform.rotation;
		StartPos = this.transform.position;	
	}
	
	void Update ()
	{
		if(this.transform.position.y < StartPos.y -100)
		{
			ResetTool();
		}
	}
	
	public void ResetTool()
    {
        GameObject player = GameObject.Find("First Person Controller");
        
        if (player)
        {
            Vector3 delta = player.transform.position - StartPos;
            delta.y = 0;
            float mag = delta.magnitude;
            
            // A player within 3 units horizontally is pushed out to 3 units in the same direction
            // and placed 1 unit above the start height, e.g. a player 1 unit east ends at StartPos
            // plus (3, 1, 0).
            if (mag < 3)
            {
                player.transform.position = StartPos + delta / mag * 3 + new Vector3(0, 1, 0);
            }
        }

        this.transform.position = StartPos;
		this.transform.rotation = StartRot;
	}
}
