// Stand-in for the Unity engine (AudioClip, AudioSource, AudioListener, UnityEngine.Audio.AudioMixer/Group): no sound;
// an AudioSource's playback position advances with the frame time while it plays.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>A blank clip: a name and a length. Made with AudioClip.Create(name, lengthSamples, channels, frequency, stream).</summary>
    public sealed class AudioClip : Object
    {
        [SerializeField] int m_Samples, m_Frequency = 44100;
        public int frequency => m_Frequency;
        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f, m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] int m_Priority = 128;
        [SerializeField] AudioMixerGroup m_Output;
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_Time, m_OneShotLeft;
        [NonSerialized] int m_StartFrame = -1;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public int priority { get => m_Priority; set => m_Priority = value; }
        public AudioMixerGroup outputAudioMixerGroup { get => m_Output; set => m_Output = value; }
        public bool isPlaying => m_Playing || m_OneShotLeft > 0;
        /// <summary>Playback position in seconds.</summary>
        public float time => m_Time;
        public int timeSamples => m_Clip != null ? (int)(m_Time * m_Clip.frequency) : 0;

        /// <summary>Plays the clip from its start; a disabled source or a missing clip plays nothing.</summary>
        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            m_Time = 0;
            m_Playing = m_Clip != null;
            m_StartFrame = Time.frameCount;
        }

        public void Stop() { m_Playing = false; m_Time = 0; m_OneShotLeft = 0; }

        /// <summary>Plays over what already plays; isPlaying stays true until it ends.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || !isActiveAndEnabled) return;
            m_OneShotLeft = Mathf.Max(m_OneShotLeft, clip.length / Mathf.Max(0.01f, Mathf.Abs(m_Pitch)));
        }

        // Playback starts on the frame after Play; the position then advances in real (unscaled) time.
        void Update()
        {
            if (Time.frameCount == m_StartFrame) return;
            float dt = Time.unscaledDeltaTime;
            if (m_OneShotLeft > 0) m_OneShotLeft -= dt;
            if (!m_Playing) return;
            m_Time += dt * Mathf.Abs(m_Pitch);
            float len = m_Clip != null ? m_Clip.length : 0f;
            if (m_Time < len) return;
            if (m_Loop && len > 0) m_Time %= len;
            else { m_Playing = false; m_Time = 0; }
        }

        void OnDisable() => Stop();
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps the values set on its exposed parameters.</summary>
    public class AudioMixer : Object
    {
        [NonSerialized] readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { m_Values[name] = value; return true; }
    }

    public class AudioMixerGroup : Object { }
}
