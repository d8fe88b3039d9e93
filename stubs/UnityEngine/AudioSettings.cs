// Stand-in for UnityEngine.AudioSettings (Unity 4 API): the audio clock, which follows Time's unscaled time.
namespace UnityEngine
{
    public static class AudioSettings
    {
        public static double dspTime
        {
            get { return Time.unscaledTime; }
        }
    }
}
