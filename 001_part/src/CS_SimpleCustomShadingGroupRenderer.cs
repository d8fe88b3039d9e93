/*
 * Specializes the simple custom shading-group renderer for this project's cloud types.
 */
using UnityEngine;
using Edelweiss.CloudSystem;

public class CS_SimpleCustomShadingGroupRenderer : SimpleCustomShadingGroupRenderer<CS_Cloud, CS_ParticleData, CS_CreatorData>
{
}
