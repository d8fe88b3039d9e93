/*
 * Project-level decals mesh renderer, created by DS_Decals, adding nothing to its base.
 */
using UnityEngine;
using Edelweiss.DecalSystem;

public class DS_DecalsMeshRenderer : DecalsMeshRenderer
{
}
