/*
 * Makes the decal library add this project's DS_DecalsMeshRenderer whenever it needs a mesh
 * renderer on an object.
 */
using UnityEngine;
using Edelweiss.DecalSystem;

public class DS_Decals : Decals
{
    protected override DecalsMeshRenderer AddDecalsMeshRendererComponentToGameObject(GameObject a_GameObject)
    {
        DecalsMeshRenderer decalsMeshRenderer = a_GameObject.AddComponent<DS_DecalsMeshRenderer>();
        return decalsMeshRenderer;
    }
}
