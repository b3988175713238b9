// Stand-in for the Unity engine (UnityEngine): legacy Animation and the Animator. Nothing is animated; play state and parameters follow game time.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public class AnimationState
    {
        public string name;
        /// <summary>Clip length in seconds (1 unless set).</summary>
        public float length = 1f;
        public float speed = 1f;
        public WrapMode wrapMode;
        internal bool playing;
        internal float startTime;

        public float time
        {
            get => playing ? (Time.time - startTime) * speed : 0f;
            set => startTime = Time.time - (speed != 0f ? value / speed : 0f);
        }
        internal bool IsRunning => playing && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || time < length);
    }

    public class Animation : Behaviour
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();
        public string clipName = "Default";
        public WrapMode wrapMode;

        /// <summary>The state of the named clip, made on first use.</summary>
        public AnimationState this[string name]
        {
            get
            {
                var s = m_States.Find(st => st.name == name);
                if (s == null) m_States.Add(s = new AnimationState { name = name, wrapMode = wrapMode });
                return s;
            }
        }

        public bool Play() => Play(clipName);
        /// <summary>Stops the other clips and starts this one from its beginning.</summary>
        public bool Play(string animation)
        {
            foreach (var s in m_States) s.playing = false;
            var st = this[animation];
            st.playing = true; st.startTime = Time.time;
            return true;
        }
        public void Stop() { foreach (var s in m_States) s.playing = false; }
        public bool isPlaying { get { foreach (var s in m_States) if (s.IsRunning) return true; return false; } }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
        readonly Dictionary<int, (string name, float start)> m_States = new Dictionary<int, (string, float)>();
        readonly Dictionary<AvatarIKGoal, (Vector3 pos, float weight)> m_IK = new Dictionary<AvatarIKGoal, (Vector3, float)>();
        public float speed = 1f;
        /// <summary>Length in seconds taken for every state (the stand-in has no clips).</summary>
        public float stateLength = 1f;
        public Vector3 lookAtPosition { get; private set; }
        public float lookAtWeight { get; private set; }

        public void SetTrigger(string name) { m_Params[name] = true; }
        public void SetFloat(string name, float value) { m_Params[name] = value; }

        public void SetLayerWeight(int layerIndex, float weight) { m_LayerWeights[layerIndex] = weight; }

        /// <summary>Starts the named state on the layer (-1 means the base layer) from its beginning.</summary>
        public void Play(string stateName, int layer = -1)
        {
            m_States[layer < 0 ? 0 : layer] = (stateName, Time.time);
        }

        /// <summary>normalizedTime grows by speed/stateLength per second since the state was played.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            m_States.TryGetValue(layerIndex, out var st);
            float t = st.name == null ? 0f : (Time.time - st.start) * speed / stateLength;
            return new AnimatorStateInfo { m_Name = st.name, normalizedTime = t, length = stateLength };
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { m_IK.TryGetValue(goal, out var v); m_IK[goal] = (goalPosition, v.weight); }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { m_IK.TryGetValue(goal, out var v); m_IK[goal] = (v.pos, value); }
        public void SetLookAtPosition(Vector3 lookAtPosition) { this.lookAtPosition = lookAtPosition; }
        public void SetLookAtWeight(float weight) { lookAtWeight = weight; }
    }
}
