using UnityEngine;
using Edelweiss.CloudSystem;

[System.Serializable] // This is needed to preserve all data, when Unity enters or leaves Play mode or colls an undo in Edit mode.
public class CS_ParticleData : ParticleData<CS_Cloud, CS_ParticleData, CS_CreatorData>
{
}
