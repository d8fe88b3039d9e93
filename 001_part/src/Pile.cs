/*
 * Applies a soil pile once at this object's position: Start reads ground stiffness from a DigArea
 * below, queues a soil job with amount, radius and depthValue, and cuts grass within radius. It
 * then disables itself, optionally destroys its object, and hides its mesh unless a
 * DumpRestriction is present; LateUpdate writes the stiffness back once.
 */
using UnityEngine;

public class Pile : MonoBehaviour
{
    public float radius;
    public float amount;
    public bool destroyOnStart;
    public float depthValue = -1;
    
    private float groundStiffness;
    private bool initDone;
    private DigArea digArea;

    private void Start()
    {		
		// Casts down 20 units from 10 above; groundStiffness comes from the last hit in the array
		// that has a DigArea.
		RaycastHit[] hits = Physics.RaycastAll(transform.position + new Vector3(0, 10, 0), -Vector3.up, 20);
		
		foreach (RaycastHit h in hits)
		{
			digArea = h.collider.gameObject.GetComponent<DigArea>();
			
			if (digArea)
			{
				groundStiffness = digArea.groundStiffness;
			}
		}
		
		MeshDeformer.Instance.AddSoilJobRelative(transform.position, 0.01f, amount, radius, depthValue, true, true);

        RemoveGrass rg = FindObjectOfType<RemoveGrass>();

        if (rg)
        {
            rg.CutGrass(transform.position, radius);
        }

		this.enabled = false;
		
		// Destroy takes effect at frame end, so the lines below still run.
		if (destroyOnStart)
		{
			Destroy(gameObject);	
		}

		if (GetComponent<MeshRenderer>() != null && GetComponent<DumpRestriction>() == null)
		{
			GetComponent<MeshRenderer>().enabled = false;
		}
	}
	
	void LateUpdate()
	{
		if (!initDone)
		{
			digArea.groundStiffness = groundStiffness;
			initDone = true;
		}
	}
}
