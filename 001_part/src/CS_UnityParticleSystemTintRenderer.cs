/*
 * Specializes the particle-system tint renderer for this project's cloud types.
 */
using UnityEngine;
using Edelweiss.CloudSystem;

public class CS_UnityParticleSystemTintRenderer : UnityParticleSystemTintRenderer<CS_Cloud, CS_ParticleData, CS_CreatorData>
{
}
