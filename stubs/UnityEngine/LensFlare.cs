// Stand-in for UnityEngine.LensFlare (Unity 4 API): a flare the scripts switch on and off (enabled, from Behaviour).
namespace UnityEngine
{
    public sealed class LensFlare : Behaviour
    {
    }
}
