/*
 * Marks a coupling point of a given type and finds its Tool on itself or its parent.
 */
using UnityEngine;

public class ToolPoint : MonoBehaviour
{
	public PointType type;
	
	private Tool tool;
	
	void Start ()
	{
		tool = GetComponent<Tool> ();
		if(tool == null)
			tool = transform.parent.gameObject.GetComponent<Tool> ();
	}
	
	public Tool GetTool ()
	{
		return tool;
	}

}
