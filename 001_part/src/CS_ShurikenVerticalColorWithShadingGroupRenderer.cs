/*
 * Specializes the Shuriken vertical-color shading-group renderer for this project's cloud types.
 */
using UnityEngine;
using Edelweiss.CloudSystem;

public class CS_ShurikenVerticalColorWithShadingGroupRenderer : ShurikenVerticalColorWithShadingGroupRenderer<CS_Cloud, CS_ParticleData, CS_CreatorData>
{
}
