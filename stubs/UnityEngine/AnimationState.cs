// Stand-in for UnityEngine.AnimationState (Unity 4 API): one clip's playback values, held as set; a clip lasts
// 1 s (placeholder), so normalizedTime is time over that length.
namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal string clipName;
        internal float clipLength = 1f;

        public float time { get; set; }

        public float speed { get; set; } = 1f;

        public int layer { get; set; }

        public float normalizedTime
        {
            get { return this.clipLength > 0f ? this.time / this.clipLength : 0f; }
            set { this.time = value * this.clipLength; }
        }
    }
}
