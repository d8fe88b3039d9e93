/*
 * Specializes the library's custom tint renderer for this project's cloud types.
 */
using UnityEngine;
using Edelweiss.CloudSystem;

public class CS_CustomTintRenderer : CustomTintRenderer<CS_Cloud, CS_ParticleData, CS_CreatorData>
{
}
