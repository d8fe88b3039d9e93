/*
 * Project-level skinned decals mesh renderer, created by DS_SkinnedDecals, adding nothing further.
 */
using UnityEngine;
using Edelweiss.DecalSystem;

public class DS_SkinnedDecalsMeshRenderer : SkinnedDecalsMeshRenderer
{
}
