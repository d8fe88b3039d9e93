/*
 * Specializes the simple custom vertical-color renderer for this project's cloud types.
 */
using UnityEngine;
using Edelweiss.CloudSystem;

public class CS_SimpleCustomVerticalColorRenderer : SimpleCustomVerticalColorRenderer<CS_Cloud, CS_ParticleData, CS_CreatorData>
{
}
