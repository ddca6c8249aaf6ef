// Stand-in for the Unity engine: Animator, Animation, AudioSource and their assets (they record what is played, nothing moves or sounds). Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    // A placeholder controller: a 1 s clip for the usual states and for each state an Animator plays.
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimationClip> clips = new List<AnimationClip>();
        public RuntimeAnimatorController() { foreach (var n in new[] { "idle", "move", "attack", "hurt" }) Add(n); }
        internal void Add(string state)
        {
            if (string.IsNullOrEmpty(state) || clips.Exists(c => c.name == state)) return;
            clips.Add(new AnimationClip { name = state });
        }
        public AnimationClip[] animationClips => clips.ToArray();
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
        public float speed => 1f;
        public float normalizedTime { get; internal set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        string state = "";
        float playTime, startNormalized;
        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController = new RuntimeAnimatorController();

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName ?? "";
            playTime = Time.time;
            startNormalized = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
            if (runtimeAnimatorController != null) runtimeAnimatorController.Add(state);
        }

        // A cross-fade lands in the new state at once.
        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);
        public void PlayInFixedTime(string stateName) => Play(stateName);
        public float playbackTime;
        public bool inPlayback { get; private set; }
        public void StartPlayback() { inPlayback = true; }
        public void StopPlayback() { inPlayback = false; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var clip = runtimeAnimatorController?.clips.Find(c => c.name == state);
            float length = clip != null ? clip.length : 1f;
            return new AnimatorStateInfo { state = state, normalizedTime = startNormalized + (Time.time - playTime) * speed / length };
        }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool b) && b;
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip = new AnimationClip { name = "clip" };
        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name };
                return s;
            }
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
    }
}
