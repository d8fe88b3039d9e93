/*
 * Specializes the library's simple custom tint renderer for this project's cloud types.
 */
using UnityEngine;
using Edelweiss.CloudSystem;

public class CS_SimpleCustomTintRenderer : SimpleCustomTintRenderer<CS_Cloud, CS_ParticleData, CS_CreatorData>
{
}
