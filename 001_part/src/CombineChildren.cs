using UnityEngine;
using System.Collections;

// Combine meshes on children of this object and it self into one mesh.
// Combined meshes will be hidden after combining (not destroyed).

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour {
	public bool generateTriangleStrips = true;
	
	void  Start ()
	{
		// Includes this object's own MeshFilter, so its mesh is combined too.
		var filters  = GetComponentsInChildren (typeof(MeshFilter));
		// Child matrices are brought into this object's local space, so the combined mesh fits
		// under this transform.
		var myTransform  = transform.worldToLocalMatrix;
		var materialToMesh  = new System.Collections.Hashtable();
			
		for (var i=0;i<filters.Length;i++)
		{
			var filter = (MeshFilter)filters[i];
			Renderer curRenderer  = filters[i].renderer;
			MeshCombineUtility.MeshInstance instance  = new MeshCombineUtility.MeshInstance ();
			instance.mesh = filter.sharedMesh;
			
			// Disabled renderers and filters with no mesh are left out.
			if (curRenderer!=null && curRenderer.enabled && instance.mesh!=null) {
				instance.transform = myTransform * filter.transform.localToWorldMatrix;
				
				var materials  = curRenderer.sharedMaterials;
				for (var m = 0;m<materials.Length;m++)
				{
					// Materials beyond the mesh's submesh count all map to its last submesh.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);

					
					
					// Instances are grouped by shared material; one combined mesh is built per
					// group.
					var objects  = (System.Collections.ArrayList)materialToMesh[materials[m]];
					if (objects != null) {
						objects.Add (instance);
					}
					else 
					{
						objects = new System.Collections.ArrayList ();
						objects.Add (instance);
						materialToMesh.Add (materials[m], objects);
					}
				}
				
				// Sources are only hidden, not destroyed; their objects stay in the scene.
				curRenderer.enabled = false;
			}
			
		}
		
		foreach (DictionaryEntry de in materialToMesh)
		{
			var elements  = (System.Collections.ArrayList)de.Value;
			var instances  = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
			
			// We have a maximum of one material, so just attach the mesh to our own game object
			if (materialToMesh.Count == 1) 
			{
				// Make sure we have a mesh filter & renderer
				if (GetComponent(typeof(MeshFilter)) == null)
					gameObject.AddComponent(typeof(MeshFilter));
				if (GetComponent("MeshRenderer") == null)
					gameObject.AddComponent("MeshRenderer");
					
				var meshFilter  = (MeshFilter)GetComponent(typeof(MeshFilter));
				// The own renderer was hidden in the loop above and is re-enabled below with the
				// single material.
				meshFilter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
				renderer.material = (Material)de.Key;
				renderer.enabled = true;
			}
			// We have multiple materials to take care of, build one mesh / gameobject for each material
			// and parent it to this object
			else 
			{
				// Identity local transform, because vertices are already in this object's local
				// space.
				var go = new GameObject ("Combined mesh");
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent("MeshRenderer");
				go.renderer.material = (Material)de.Key;
				var filter  = (MeshFilter)go.GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
			}
		}
	}
}
