/*
 * Plays a pad's audio clip once through one AudioSource and shifts pitch through two exposed mixer
 * parameters; static methods reach the scene instance set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Audio;
using UnityEngine.UI;

public class OrgPadSystem : MonoBehaviour
{

    public AudioSource audioSource;
    public AudioMixer mixer;
    public static OrgPadSystem instance { get; private set; }
    private float volume;

    private bool end = false;
    public float pitch = 1;
    public float pirchShifter = 1;
    void Awake()
    {
        instance = this;
        // Starts silent until _Play applies a pad's masterVolume.
        audioSource.volume = 0;
        end = true;
    }

    void Update()
    {



    }

    /// <summary>
    /// Fraction of the clip played, for example 3 s into a 12 s clip gives 0.25; returns 0 when
    /// nothing is playing.
    /// </summary>
    public static float GetProgress()
    {
        if (instance.audioSource.isPlaying)
        {
            return instance.audioSource.time / instance.audioSource.clip.length;
        }
        else
        {
            return 0;
        }
    }


    public static void Play(PadData pad)
    {
        instance.StartCoroutine(instance._Play(pad));
    }


    /// <summary>
    /// A null pad stops at once without touching the current clip; otherwise the clip plays once
    /// and the coroutine waits for its full length.
    /// </summary>
    private IEnumerator _Play(PadData pad)
    {
        if (pad == null)
        {
            instance.end = true;
            yield break;
        }

        instance.audioSource.volume = pad.masterVolume;

        audioSource.clip = pad.aduioClip;

        audioSource.loop = false;

        audioSource.Play();

        yield return new WaitForSeconds(pad.aduioClip.length);

        end = false;

    }

    public void End()
    {
        end = true;
    }

    /// <summary>
    /// Each step moves pitch and pirchShifter by 0.05 in opposite directions, so two Pitch_Up calls
    /// give 1.10 and 0.90; the mixer must expose "Pitch" and "PitchShifter".
    /// </summary>
    public void Pitch_Up()
    {
        pitch += 0.05f;
        pirchShifter -= 0.05f;

        Refresh();

    }

    public void Pitch_Down()
    {
        pitch -= 0.05f;
        pirchShifter += 0.05f;
        Refresh();

    }

    private void Refresh()
    {
        mixer.SetFloat("Pitch", pitch);
        mixer.SetFloat("PitchShifter", pirchShifter);

    }
}
