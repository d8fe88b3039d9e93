/*
 * Specializes the library's Shuriken tint renderer for this project's cloud types.
 */
using UnityEngine;
using Edelweiss.CloudSystem;

public class CS_ShurikenTintRenderer : ShurikenTintRenderer<CS_Cloud, CS_ParticleData, CS_CreatorData>
{
}
