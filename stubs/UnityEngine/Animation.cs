// Stand-in for UnityEngine.Animation (Unity 4 API, legacy): clips by name, each with its AnimationState (a name
// not met before gets a 1 s placeholder clip). Nothing asks whether a clip plays, so Play only makes its state.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in this.states)
                {
                    if (s.clipName == name)
                    {
                        return s;
                    }
                }
                AnimationState state = new AnimationState { clipName = name };
                this.states.Add(state);
                return state;
            }
        }

        /// <summary>Plays the default clip (the first one the animation has); false when it has none.</summary>
        public bool Play()
        {
            return this.states.Count > 0 && this.Play(this.states[0].clipName);
        }

        public bool Play(string animation)
        {
            return this[animation] != null;
        }
    }
}
