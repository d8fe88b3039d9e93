/*
 * Specializes the simple custom vertical-color shading-group renderer for this project's clouds.
 */
using UnityEngine;
using Edelweiss.CloudSystem;

public class CS_SimpleCustomVerticalColorWithShadingGroupRenderer : SimpleCustomVerticalColorWithShadingGroupRenderer<CS_Cloud, CS_ParticleData, CS_CreatorData>
{
}
