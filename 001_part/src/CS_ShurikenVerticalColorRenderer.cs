/*
 * Specializes the library's Shuriken vertical-color renderer for this project's cloud types.
 */
using UnityEngine;
using Edelweiss.CloudSystem;

public class CS_ShurikenVerticalColorRenderer : ShurikenVerticalColorRenderer<CS_Cloud, CS_ParticleData, CS_CreatorData>
{
}
