/*
 * Specializes the library's custom shading-group renderer for this project's cloud types.
 */
using UnityEngine;
using Edelweiss.CloudSystem;

public class CS_CustomShadingGroupRenderer : CustomShadingGroupRenderer<CS_Cloud, CS_ParticleData, CS_CreatorData>
{
}
