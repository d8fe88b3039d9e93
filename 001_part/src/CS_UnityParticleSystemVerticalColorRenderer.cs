/*
 * Specializes the particle-system vertical-color renderer for this project's cloud types.
 */
using UnityEngine;
using Edelweiss.CloudSystem;

public class CS_UnityParticleSystemVerticalColorRenderer : UnityParticleSystemVerticalColorRenderer<CS_Cloud, CS_ParticleData, CS_CreatorData>
{
}
