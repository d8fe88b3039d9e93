/*
 * Specializes the particle-system vertical-color shading-group renderer for this project's clouds.
 */
using UnityEngine;
using Edelweiss.CloudSystem;

public class CS_UnityParticleSystemVerticalColorWithShadingGroupRenderer : UnityParticleSystemVerticalColorWithShadingGroupRenderer<CS_Cloud, CS_ParticleData, CS_CreatorData>
{
}
