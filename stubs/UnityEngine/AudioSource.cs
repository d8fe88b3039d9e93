// Stand-in for UnityEngine.AudioSource (Unity 4 API): holds what is set, plays nothing; isPlaying follows Play,
// PlayScheduled and Stop, and ends when a non-looping clip has run its length (at its pitch, in unscaled time).
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        bool playing;
        double startTime;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public bool mute { get; set; }

        /// <summary>Kept only: the stand-in's components get no Awake, so nothing plays by itself.</summary>
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying
        {
            get
            {
                if (!this.playing || this.clip == null)
                {
                    return false;
                }
                if (this.loop)
                {
                    return true;
                }
                double speed = Math.Abs(this.pitch);
                if (speed <= 0.0)
                {
                    return true;
                }
                return AudioSettings.dspTime < this.startTime + this.clip.length / speed;
            }
        }

        public void Play()
        {
            this.PlayScheduled(AudioSettings.dspTime);
        }

        /// <summary>Plays from dspTime `time`; isPlaying is true from the call, as in Unity.</summary>
        public void PlayScheduled(double time)
        {
            this.playing = true;
            this.startTime = Math.Max(time, AudioSettings.dspTime);
        }

        public void Stop()
        {
            this.playing = false;
        }
    }
}
