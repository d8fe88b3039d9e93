// Stand-in for UnityEngine.AudioClip (Unity 4 API): a sound asset of a length (1 s for placeholder sounds).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;
    }
}
