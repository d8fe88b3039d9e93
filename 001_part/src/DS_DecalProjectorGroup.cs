/*
 * Project-level decal projector group, adding nothing to the decal library's base.
 */
using UnityEngine;
using Edelweiss.DecalSystem;

public class DS_DecalProjectorGroup : DecalProjectorGroup
{
}
