using UnityEngine;

/// <summary>
/// Plays short one-shot effects through one shared AudioSource.
/// </summary>
public class SoundFxManager : MonoBehaviour
{
    private static SoundFxManager P;
    public AudioClip audioFx;
    private AudioSource _audioSource;


    private void Awake() {
        // PlayFx is static and uses P, so calling it before Start assigns the source throws.
        P = this;
    }

    void Start()
    {
        _audioSource = GetComponent<AudioSource>();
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


    public static void PlayFx(AudioClip clip,float pitch = 1,float volume = 1)
    {
        // Pitch and volume apply to the whole source, so they also affect one-shots already
        // playing.
        P._audioSource.pitch = pitch;
        P._audioSource.volume = volume;
        P._audioSource.PlayOneShot(clip);
    }
}
