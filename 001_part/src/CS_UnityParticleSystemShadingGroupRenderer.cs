/*
 * Specializes the particle-system shading-group renderer for this project's cloud types.
 */
using UnityEngine;
using Edelweiss.CloudSystem;

public class CS_UnityParticleSystemShadingGroupRenderer : UnityParticleSystemShadingGroupRenderer<CS_Cloud, CS_ParticleData, CS_CreatorData>
{
}
