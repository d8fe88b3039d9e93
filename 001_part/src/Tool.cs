/*
 * Lets a tool object be coupled to a target transform and released from it again. Awake finds the
 * grab collider and the child ToolPoints, and Start caches the Rigidbody settings. FastenTool
 * parents the tool and removes its Rigidbody once the tool is fully held. ReleaseTool unparents
 * the tool, rebuilds a Rigidbody from the cached settings and briefly disables its BoxCollider.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tool : MonoBehaviour
{	
	public AudioSource sndAttachTool;
	public AudioSource sndDetachTool;
	
	private float strength;
	
	private Collider toolMeshCollider;
	private PhysicMaterial physicsMateral;
	bool mainFastened;
	private float mass;
	private float drag;
	private float angularDrag;
	
	private List<ToolPoint> pointList;
	
	protected virtual void Awake()
	{
		foreach(MeshCollider mc in GetComponentsInChildren<MeshCollider>())
		{
			// If several child MeshColliders are tagged Grab, the last one found wins; its
			// material is kept so ReleaseTool can restore it.
			if(mc.tag == "Grab")
			{
				toolMeshCollider = mc;
				physicsMateral = mc.material;
			}

		}
		
		pointList = new List<ToolPoint> (transform.GetComponentsInChildren<ToolPoint>());
	}
	
	protected virtual void Start()
	{
		// Cached because FastenTool destroys the Rigidbody and ReleaseTool must rebuild it with
		// these same values.
		mass = rigidbody.mass;
		drag = rigidbody.drag;
		angularDrag = rigidbody.angularDrag;
	}
	
	IEnumerator TempDisableToolTrigger(float seconds)
	{
		BoxCollider bc = GetComponent<BoxCollider>();
		bc.enabled = false;
		yield return new WaitForSeconds(seconds);
		bc.enabled = true;
	}
	
	public void FastenTool(Transform target, PointType type = PointType.Main)
	{		
		if(pointList.Count == 0)
			return;
		
		if(sndAttachTool) sndAttachTool.Play();
		if(type == PointType.Main)
		{
			transform.parent = target;
			mainFastened = true;
			gameObject.transform.localPosition = Vector3.zero;
			toolMeshCollider.gameObject.layer = LayerMask.NameToLayer("GrabCollisionGround");
			toolMeshCollider.material = null;

			// A tool with only one ToolPoint is fully fixed by the main coupling alone; with more
			// points, a later non-main FastenTool call does this, but only once mainFastened is
			// set.
			if(pointList.Count == 1)
			{
				Destroy(rigidbody);
				toolMeshCollider.enabled = false;
				gameObject.transform.localEulerAngles = Quaternion.identity.eulerAngles;
			}
		}
		else
		{
			if(mainFastened && pointList.Count > 1)
			{
				Destroy(rigidbody);
				toolMeshCollider.enabled = false;
				gameObject.transform.localEulerAngles = Quaternion.identity.eulerAngles;
			}
		}
	}
	
	public bool ReleaseTool()
	{
		if(pointList.Count == 0)
			return true;
		
		// Release is refused, returning false, while the current MeshDigger reports dig points
		// below ground.
		if(Singleton<GameHandler>.Instance.CurrentMeshManipulator && Singleton<GameHandler>.Instance.CurrentMeshManipulator is MeshDigger  && ((MeshDigger)Singleton<GameHandler>.Instance.CurrentMeshManipulator).DigPointsBelowGround())
				return false;
		
		mainFastened = false;
		
		if(sndDetachTool) sndDetachTool.Play();
		
		transform.parent = null;
		toolMeshCollider.enabled = true;
		toolMeshCollider.material = physicsMateral;
		
		gameObject.AddComponent<Rigidbody>();
		
		rigidbody.mass = mass;
		rigidbody.angularDrag = angularDrag;
		rigidbody.drag = drag;
	
		StartCoroutine(TempDisableToolTrigger(1f));
	
		return true;
	}

	public bool IsAttached()
	{
		return mainFastened;
	}
}
