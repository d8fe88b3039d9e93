/*
 * Creates a plane child that follows this object at a fixed height of 0.15 and turns only about
 * the vertical. It shows one cell of a four-by-four texture grid, chosen by Strenght, Strong and
 * Square. Awake sets rot to identity before Start and Update use it. Keys 1–3 set Strenght, 4
 * toggles Strong and 5 toggles Square, and each change recomputes the offset. ProjectionVertexPos
 * is refreshed every frame from the plane's mesh.
 */
using UnityEngine;

public class ProjectionIndicator : MonoBehaviour {

    public bool Square;
    public bool Strong;
    public int Strenght = 1;
    public GameObject Projection;
    public Vector3[] ProjectionVertexPos;
    public Material ShadowMat;

    private Quaternion rot;

	// Use this for initialization
	void Awake () {
        rot = Quaternion.identity;
	}

    void Start(){
        Projection = GameObject.CreatePrimitive(PrimitiveType.Plane);
        Projection.transform.parent = transform;

        Vector3 temp; 
        temp = Projection.transform.position;
        Projection.transform.localPosition = temp;

        temp = new Vector3(1, 1, 1);
        Projection.transform.localScale = temp;

        // Removing the mesh collider keeps the plane out of physics and trigger contacts.
        Destroy(Projection.GetComponent<MeshCollider>());
        Projection.renderer.material = ShadowMat;
        // A scale of 0.25 shows a quarter of the texture each way, one cell of a four-by-four
        // grid, and UpdateOffSet picks which cell.
        Projection.renderer.material.mainTextureScale = new Vector2(0.25f, 0.25f);
        Projection.renderer.material.shader = Shader.Find("Particles/VertexLit Blended");
        UpdateOffSet(Projection);
    }

	// Update is called once per frame
	void Update () {
        Vector3 temp = transform.position;
        temp.y = 0.15f;
        // The height is set in world space, so the plane stays at 0.15 whatever the parent's
        // height.
        Projection.transform.position = temp;

        // Only the quaternion's y and w components are copied, the turn about the vertical. x and z
        // stay 0, so the plane never tilts.
        rot.y = transform.rotation.y;
        rot.w = transform.rotation.w;
        Projection.transform.rotation = rot;

        Mesh tempMesh = Projection.GetComponent<MeshFilter>().mesh;
        ProjectionVertexPos = tempMesh.vertices;


        if(Input.GetKeyDown(KeyCode.Alpha1 ))
        {
            Strenght = 1;
            UpdateOffSet(Projection);
        }
        if(Input.GetKeyDown(KeyCode.Alpha2 ))
        {
            Strenght = 2;
            UpdateOffSet(Projection);
        }
        if(Input.GetKeyDown(KeyCode.Alpha3 ))
        {
            Strenght = 3;
            UpdateOffSet(Projection);
        }
        if(Input.GetKeyDown(KeyCode.Alpha4 ))
        {
            if(Strong)
                Strong = false;
            else 
                Strong = true;

            UpdateOffSet(Projection);
        }
        if(Input.GetKeyDown(KeyCode.Alpha5))
        {
            if(Square)
                Square = false;
            else
                Square = true;
            UpdateOffSet(Projection);
        }
	}


    private void UpdateOffSet(GameObject toSet)
    {
        float x =0;
        float y = 0;

        // Strenght picks the column: 1 gives x 0, 2 gives 0.25, 3 gives 0.5. Not Square adds 0.25
        // to y and Strong adds 0.5, so Strong and not Square gives 0.75.
        x = ((Strenght * 0.25f) - 0.25f);
       
        if(!Square)
            y +=  0.25f;
        if(Strong)
            y += 0.5f;
        toSet.renderer.material.SetTextureOffset("_MainTex", new Vector2(x, y));
    }
}
