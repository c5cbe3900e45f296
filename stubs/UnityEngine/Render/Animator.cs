// Stand-in for the Unity engine (UnityEngine.Animator): no animation; parameters and the played state are kept, and
// a state given an event with AddStateEvent sends that message to its GameObject when the state plays. The default
// state, if one is set, plays each time the Animator is enabled.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [Serializable]
        public class StateEvent { public string state, method; public float delay; }

        // The state events and the default state stand for the controller asset, so clones keep them; parameters and
        // state are runtime.
        [SerializeField] List<StateEvent> m_StateEvents = new List<StateEvent>();
        [SerializeField] string m_DefaultState;
        [NonSerialized] readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        [NonSerialized] readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        [NonSerialized] string m_State;
        [NonSerialized] float m_Elapsed = -1f;
        [NonSerialized] int m_StateFrame = -1;

        /// <summary>Gives a state an animation event: playing it sends method to this GameObject after delay seconds (0 = next frame).</summary>
        public void AddStateEvent(string state, string method, float delay = 0f)
            => m_StateEvents.Add(new StateEvent { state = state, method = method, delay = delay });

        /// <summary>Sets the controller's default state, which plays when the Animator is enabled.</summary>
        public void SetDefaultState(string state) => m_DefaultState = state;

        public void SetTrigger(string name) => m_Bools[name] = true;
        public void SetBool(string name, bool value) => m_Bools[name] = value;
        public bool GetBool(string name) => m_Bools.TryGetValue(name, out var v) && v;
        public void SetFloat(string name, float value) => m_Floats[name] = value;

        public void Play(string stateName) => Enter(stateName);
        public void CrossFade(string stateName, float normalizedTransitionDuration) => Enter(stateName);

        // As in Unity, an Animator that is not active and enabled does not play.
        void Enter(string state) { if (!isActiveAndEnabled) return; m_State = state; m_Elapsed = -1f; m_StateFrame = Time.frameCount; }

        // Counts the state's time from the frame after it started and fires each of its events once.
        void Update()
        {
            if (m_State == null || Time.frameCount == m_StateFrame) return;
            float before = m_Elapsed, after = Mathf.Max(0f, m_Elapsed) + Time.deltaTime;
            m_Elapsed = after;
            string state = m_State;
            foreach (var e in m_StateEvents.ToArray())
            {
                if (e.state != state || e.delay <= before || e.delay > after) continue;
                SendMessage(e.method);
                if (m_State != state || m_Elapsed != after) return; // the event started another state
            }
        }

        // As in Unity, an enabled Animator starts in its default state, and a disabled or deactivated one drops its state.
        void OnEnable() { if (m_DefaultState != null) Enter(m_DefaultState); }
        void OnDisable() { m_State = null; }
    }
}
