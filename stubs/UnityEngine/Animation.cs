// Stand-in for UnityEngine's legacy Animation, AnimationState, AnimationClip and WrapMode (the engine
// is not rebuilt here): clips have a length (1 s where no art gives one); the playing states' time
// runs on the frame clock, so normalizedTime moves as the game plays; nothing is posed.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }

    public sealed class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
    }

    public sealed class AnimationState
    {
        public AnimationClip clip;
        public float time, speed = 1f;
        public bool enabled;
        public WrapMode wrapMode;

        public float length { get { return clip.length; } }
        public float normalizedTime { get { return time / clip.length; } set { time = value * clip.length; } }
    }

    public sealed class Animation : Behaviour
    {
        public AnimationClip clip;
        public WrapMode wrapMode;
        // The clips under their state names: what a prefab holds, copied with it. The states are
        // each component's own: a copy (whose table still names the original) builds its own.
        List<AnimationClip> clips = new List<AnimationClip>();
        sealed class StateTable { public Animation owner; public Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>(); }
        StateTable table;

        Dictionary<string, AnimationState> States
        {
            get
            {
                if (table == null || !ReferenceEquals(table.owner, this))
                {
                    table = new StateTable { owner = this };
                    foreach (AnimationClip c in clips) AddState(c);
                    if ((object)clip != null && !table.states.ContainsKey(clip.name)) AddState(clip);
                }
                return table.states;
            }
        }

        void AddState(AnimationClip c)
        {
            States[c.name] = new AnimationState { clip = c, wrapMode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode };
        }

        public AnimationState this[string name]
        {
            get { AnimationState s; return States.TryGetValue(name, out s) ? s : null; }
        }

        public void AddClip(AnimationClip c, string newName)
        {
            AnimationClip named = new AnimationClip { name = newName, length = c.length, wrapMode = c.wrapMode };
            clips.RemoveAll(x => x.name == newName);
            clips.Add(named);
            AddState(named);
        }

        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

        public bool Play() { return (object)clip != null && Play(clip.name); }

        // Stops the others; a state already playing goes on without rewinding.
        public bool Play(string name)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            foreach (AnimationState o in States.Values)
                if (o != s) { o.enabled = false; o.time = 0; }
            s.enabled = true;
            return true;
        }

        // No blending is shown, so a cross-fade switches at once.
        public void CrossFade(string name) { Play(name); }
        public void CrossFade(string name, float fadeLength) { Play(name); }

        public void Stop() { foreach (AnimationState s in States.Values) { s.enabled = false; s.time = 0; } }

        // After the frame's Updates, as Unity advances its animations.
        void LateUpdate()
        {
            foreach (AnimationState s in States.Values)
            {
                if (!s.enabled) continue;
                s.time += Time.deltaTime * s.speed;
                if (s.wrapMode == WrapMode.ClampForever) s.time = Mathf.Min(s.time, s.length);
                else if ((s.wrapMode == WrapMode.Once || s.wrapMode == WrapMode.Default) && s.time >= s.length)
                {
                    s.enabled = false;
                    s.time = 0;
                }
            }
        }
    }
}
