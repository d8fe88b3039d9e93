/*
 * Project-level decal projector component, adding nothing to the decal library's base.
 */
using UnityEngine;
using Edelweiss.DecalSystem;

public class DS_DecalProjector : DecalProjectorComponent
{
}
