/*
 * Makes the skinned decal library add this project's DS_SkinnedDecalsMeshRenderer whenever it
 * needs a skinned mesh renderer on a game object.
 */
using UnityEngine;
using Edelweiss.DecalSystem;

public class DS_SkinnedDecals : SkinnedDecals
{
    protected override SkinnedDecalsMeshRenderer AddSkinnedDecalsMeshRendererComponentToGameObject(GameObject a_GameObject)
    {
        SkinnedDecalsMeshRenderer skinnedDecalsMeshRenderer = a_GameObject.AddComponent<DS_SkinnedDecalsMeshRenderer>();
        return skinnedDecalsMeshRenderer;
    }
}
