// Stands in for UnityEngine.Animation and its clips, states and curves: which clip plays, for how long and
// at what speed. Nothing is moved: a clip only runs its clock, and stops once its length has passed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public float time;
        public float speed = 1f;
        internal bool playing;

        public float length { get { return clip.length; } }

        public float normalizedTime
        {
            get { return time / clip.length; }
            set { time = value * clip.length; }
        }
    }

    public class Animation : Behaviour
    {
        private AnimationClip defaultClip;
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        // The default clip, played by Play(); setting it also adds it under its name.
        public AnimationClip clip
        {
            get { return defaultClip; }
            set
            {
                defaultClip = value;
                if (!states.ContainsKey(value.name))
                {
                    AddClip(value, value.name);
                }
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { clip = clip };
        }

        // null for a name that has no clip.
        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                states.TryGetValue(name, out state);
                return state;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in states.Values)
                {
                    if (state.playing)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.playing;
        }

        public bool Play()
        {
            return defaultClip != null && Play(defaultClip.name);
        }

        // Plays the named clip from its start and stops the others; false when there is no such clip.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                return false;
            }
            Stop();
            state.playing = true;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState state in states.Values)
            {
                state.playing = false;
                state.time = 0f;
            }
        }

        private void Update()
        {
            foreach (AnimationState state in states.Values)
            {
                // At timeScale 0 no time passes (and a speed of 1 / timeScale would be infinite).
                if (state.playing && Time.deltaTime > 0f)
                {
                    state.time += Time.deltaTime * state.speed;
                    if (state.time >= state.length)
                    {
                        state.playing = false;
                        state.time = 0f;
                    }
                }
            }
        }
    }

    // A curve through keys (time, value), straight between them and flat beyond the ends.
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time < keys[i].time)
                {
                    Keyframe a = keys[i - 1];
                    Keyframe b = keys[i];
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }
}
