// Stand-in for the Unity engine: Animator, Animation, AudioSource and their assets (a played state joins its controller's clips; nothing moves or sounds). Not Unity's code.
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
        public float speed => 1f;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController = new RuntimeAnimatorController();

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (runtimeAnimatorController != null) runtimeAnimatorController.Add(stateName ?? "");
        }

        // A cross-fade lands in the new state at once.
        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);
        public void PlayInFixedTime(string stateName) => Play(stateName);
        public float playbackTime;
        public void StartPlayback() { }
        public void StopPlayback() { }

        /// <summary>
        /// This always returns a fresh state reporting speed 1, unlike Unity, which describes the
        /// layer's current state and its real speed.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();

        public void SetBool(string name, bool value) { }
    }

    public class AnimationState
    {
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
                // Any name gets a new state here, unlike Unity, which gives null for a name with
                // no clip.
                if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState();
                return s;
            }
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public void Play() { }
    }
}
