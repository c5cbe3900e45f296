using UnityEngine;

    /// <summary>
    /// Plays effects by switching between two sources in turn, so each new effect does not cut off
    /// the one before it.
    /// </summary>
    public class SoundFxManager : MonoBehaviour
    {
        public AudioSource audioSource;
        public AudioSource audioSource2Shot;
        public AudioClip audioFx;
        private static bool trackFxIsOld;
	
        public static SoundFxManager instance {get; private set;}

        public void Awake()
        {
            instance = this;
        }

        public void KeyFx()
        {
            if (GameManager._setting_keyEffect)
                PlayFx(audioFx);
        }
        public void AlertFx()
        {
            if (GameManager._setting_keyEffect)
                PlayFx(ShareResource.instance.alertAudioClip);
        }

        /// <summary>
        /// The main source is stopped only when it is the one to play, so the other effect goes on.
        /// The null-conditional check covers only that line; with no instance, the next line throws.
        /// </summary>
        public static void PlayFx(AudioClip audioClip, float pitch = 1, float volume = 1)
        {
            if (!trackFxIsOld)
                instance?.audioSource.Stop();
            SaveSystem.SetInt("isPlayFx",1);
            var old = instance.audioSource.transform.GetChild(0).GetComponent<AudioSource>();
            var audioSource = trackFxIsOld?old:instance.audioSource;
            // The toggle flips even when the clip is null, so the next call uses the other source.
            trackFxIsOld = !trackFxIsOld;
            if (audioClip == null)
            {
                audioSource.Stop();
                Debug.Log("Fx clip is null");
                return;
            }
			
            audioSource.clip = audioClip;
            audioSource.pitch = pitch;
            audioSource.volume = volume;
            audioSource.Play();
        }


        /// <summary>
        /// PlayOneShot stacks over sounds already playing, but the pitch change affects every sound
        /// on that source.
        /// </summary>
        public static void PlayFxNoCut(AudioClip audioClip, float pitch = 1, float volume = 1)
        {
            instance.audioSource2Shot.pitch = pitch;
            instance.audioSource2Shot.PlayOneShot(audioClip, volume);
        }
    }
