/*
 * Project-level skinned decal projector component, adding nothing to the library's base.
 */
using UnityEngine;
using Edelweiss.DecalSystem;

public class DS_SkinnedDecalProjector : SkinnedDecalProjectorComponent
{
}
