/*
 * Project-level skinned decal projector group, adding nothing to the library's base.
 */
using UnityEngine;
using Edelweiss.DecalSystem;

public class DS_SkinnedDecalProjectorGroup : SkinnedDecalProjectorGroup
{
}
