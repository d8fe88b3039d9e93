// Stands in for Edelweiss CloudSystem's generic bases that the CS_* files close over
// <CS_Cloud, CS_ParticleData, CS_CreatorData>: the cloud component and its two data records.
using System;
using UnityEngine;

namespace Edelweiss.CloudSystem
{
    public class Cloud<TCloud, TParticleData, TCreatorData> : MonoBehaviour
        where TCloud : Cloud<TCloud, TParticleData, TCreatorData>
        where TParticleData : ParticleData<TCloud, TParticleData, TCreatorData>
        where TCreatorData : CreatorData<TCloud, TParticleData, TCreatorData>
    {
    }

    [Serializable]
    public class ParticleData<TCloud, TParticleData, TCreatorData>
        where TCloud : Cloud<TCloud, TParticleData, TCreatorData>
        where TParticleData : ParticleData<TCloud, TParticleData, TCreatorData>
        where TCreatorData : CreatorData<TCloud, TParticleData, TCreatorData>
    {
    }

    [Serializable]
    public class CreatorData<TCloud, TParticleData, TCreatorData>
        where TCloud : Cloud<TCloud, TParticleData, TCreatorData>
        where TParticleData : ParticleData<TCloud, TParticleData, TCreatorData>
        where TCreatorData : CreatorData<TCloud, TParticleData, TCreatorData>
    {
    }
}
