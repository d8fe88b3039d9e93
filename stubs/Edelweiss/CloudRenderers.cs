// Stands in for Edelweiss CloudSystem's sixteen cloud renderer bases that the CS_*Renderer files close
// over <CS_Cloud, CS_ParticleData, CS_CreatorData>. The game calls no member on them: each is a plain
// component over its cloud type set.
using UnityEngine;

namespace Edelweiss.CloudSystem
{
    /// <summary>
    /// Every base here is an empty component, so no cloud is drawn; the CloudSystem renderers draw
    /// the clouds.
    /// </summary>
    public class CustomShadingGroupRenderer<TCloud, TParticleData, TCreatorData> : MonoBehaviour
        where TCloud : Cloud<TCloud, TParticleData, TCreatorData>
        where TParticleData : ParticleData<TCloud, TParticleData, TCreatorData>
        where TCreatorData : CreatorData<TCloud, TParticleData, TCreatorData>
    {
    }

    public class CustomTintRenderer<TCloud, TParticleData, TCreatorData> : MonoBehaviour
        where TCloud : Cloud<TCloud, TParticleData, TCreatorData>
        where TParticleData : ParticleData<TCloud, TParticleData, TCreatorData>
        where TCreatorData : CreatorData<TCloud, TParticleData, TCreatorData>
    {
    }

    public class CustomVerticalColorRenderer<TCloud, TParticleData, TCreatorData> : MonoBehaviour
        where TCloud : Cloud<TCloud, TParticleData, TCreatorData>
        where TParticleData : ParticleData<TCloud, TParticleData, TCreatorData>
        where TCreatorData : CreatorData<TCloud, TParticleData, TCreatorData>
    {
    }

    public class CustomVerticalColorWithShadingGroupRenderer<TCloud, TParticleData, TCreatorData> : MonoBehaviour
        where TCloud : Cloud<TCloud, TParticleData, TCreatorData>
        where TParticleData : ParticleData<TCloud, TParticleData, TCreatorData>
        where TCreatorData : CreatorData<TCloud, TParticleData, TCreatorData>
    {
    }

    public class ShurikenShadingGroupRenderer<TCloud, TParticleData, TCreatorData> : MonoBehaviour
        where TCloud : Cloud<TCloud, TParticleData, TCreatorData>
        where TParticleData : ParticleData<TCloud, TParticleData, TCreatorData>
        where TCreatorData : CreatorData<TCloud, TParticleData, TCreatorData>
    {
    }

    public class ShurikenTintRenderer<TCloud, TParticleData, TCreatorData> : MonoBehaviour
        where TCloud : Cloud<TCloud, TParticleData, TCreatorData>
        where TParticleData : ParticleData<TCloud, TParticleData, TCreatorData>
        where TCreatorData : CreatorData<TCloud, TParticleData, TCreatorData>
    {
    }

    public class ShurikenVerticalColorRenderer<TCloud, TParticleData, TCreatorData> : MonoBehaviour
        where TCloud : Cloud<TCloud, TParticleData, TCreatorData>
        where TParticleData : ParticleData<TCloud, TParticleData, TCreatorData>
        where TCreatorData : CreatorData<TCloud, TParticleData, TCreatorData>
    {
    }

    public class ShurikenVerticalColorWithShadingGroupRenderer<TCloud, TParticleData, TCreatorData> : MonoBehaviour
        where TCloud : Cloud<TCloud, TParticleData, TCreatorData>
        where TParticleData : ParticleData<TCloud, TParticleData, TCreatorData>
        where TCreatorData : CreatorData<TCloud, TParticleData, TCreatorData>
    {
    }

    public class SimpleCustomShadingGroupRenderer<TCloud, TParticleData, TCreatorData> : MonoBehaviour
        where TCloud : Cloud<TCloud, TParticleData, TCreatorData>
        where TParticleData : ParticleData<TCloud, TParticleData, TCreatorData>
        where TCreatorData : CreatorData<TCloud, TParticleData, TCreatorData>
    {
    }

    public class SimpleCustomTintRenderer<TCloud, TParticleData, TCreatorData> : MonoBehaviour
        where TCloud : Cloud<TCloud, TParticleData, TCreatorData>
        where TParticleData : ParticleData<TCloud, TParticleData, TCreatorData>
        where TCreatorData : CreatorData<TCloud, TParticleData, TCreatorData>
    {
    }

    public class SimpleCustomVerticalColorRenderer<TCloud, TParticleData, TCreatorData> : MonoBehaviour
        where TCloud : Cloud<TCloud, TParticleData, TCreatorData>
        where TParticleData : ParticleData<TCloud, TParticleData, TCreatorData>
        where TCreatorData : CreatorData<TCloud, TParticleData, TCreatorData>
    {
    }

    public class SimpleCustomVerticalColorWithShadingGroupRenderer<TCloud, TParticleData, TCreatorData> : MonoBehaviour
        where TCloud : Cloud<TCloud, TParticleData, TCreatorData>
        where TParticleData : ParticleData<TCloud, TParticleData, TCreatorData>
        where TCreatorData : CreatorData<TCloud, TParticleData, TCreatorData>
    {
    }

    public class UnityParticleSystemShadingGroupRenderer<TCloud, TParticleData, TCreatorData> : MonoBehaviour
        where TCloud : Cloud<TCloud, TParticleData, TCreatorData>
        where TParticleData : ParticleData<TCloud, TParticleData, TCreatorData>
        where TCreatorData : CreatorData<TCloud, TParticleData, TCreatorData>
    {
    }

    public class UnityParticleSystemTintRenderer<TCloud, TParticleData, TCreatorData> : MonoBehaviour
        where TCloud : Cloud<TCloud, TParticleData, TCreatorData>
        where TParticleData : ParticleData<TCloud, TParticleData, TCreatorData>
        where TCreatorData : CreatorData<TCloud, TParticleData, TCreatorData>
    {
    }

    public class UnityParticleSystemVerticalColorRenderer<TCloud, TParticleData, TCreatorData> : MonoBehaviour
        where TCloud : Cloud<TCloud, TParticleData, TCreatorData>
        where TParticleData : ParticleData<TCloud, TParticleData, TCreatorData>
        where TCreatorData : CreatorData<TCloud, TParticleData, TCreatorData>
    {
    }

    public class UnityParticleSystemVerticalColorWithShadingGroupRenderer<TCloud, TParticleData, TCreatorData> : MonoBehaviour
        where TCloud : Cloud<TCloud, TParticleData, TCreatorData>
        where TParticleData : ParticleData<TCloud, TParticleData, TCreatorData>
        where TCreatorData : CreatorData<TCloud, TParticleData, TCreatorData>
    {
    }
}
