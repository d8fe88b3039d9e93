/*
 * Specializes the library's Shuriken shading-group renderer for this project's cloud types.
 */
using UnityEngine;
using Edelweiss.CloudSystem;

public class CS_ShurikenShadingGroupRenderer : ShurikenShadingGroupRenderer<CS_Cloud, CS_ParticleData, CS_CreatorData>
{
}
