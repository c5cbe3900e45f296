/*
 * Plays a rhythm's music through one AudioSource. Play starts a coroutine that stores the
 * requested RitmData, plays its optional intro clip once, and then switches to its optional
 * looping clip. Update fades the volume toward the rhythm's master volume, or toward zero after
 * End, and stops the source once it is silent. Update also measures how long a newly started clip
 * reports no played samples and stores that time on GameManager as the audio delay. The pitch
 * methods keep pitch and its mirrored value in step and push both to the mixer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OrgRitmSystem : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, and the static Play dereferences it, so Play must not be called before this
    /// component's Awake has run.
    /// </summary>
    public static OrgRitmSystem instance { get; private set; }
    public AudioSource audioSource;
    public UnityEngine.Audio.AudioMixer mixer;
    public RitmData current { get; private set; }

    public float pitch = 1f;
    public float pirchShifter = 1f;
    private float volume;
    
    /// <summary>
    /// True while the music should fade to silence. Awake, End and a null Play set it, and a
    /// non-null Play clears it.
    /// </summary>
    private bool end;

    //latency detection
    private bool latencyDetectionFlag;
    private float latencyDetectionTimer = 0;
    
    void Awake()
    {
        instance = this;
        audioSource.volume = 0f;
        end = true;
    }

    void Update()
    {
        // Fade-out runs at 2 volume units per second, twice the fade-in rate. For a master volume
        // of 0.8, fading in from zero takes 0.8 s and fading out takes 0.4 s.
        if (end)
            audioSource.volume =
                Mathf.MoveTowards(audioSource.volume, 0f, Time.deltaTime * 2);
        else
            audioSource.volume =
                Mathf.MoveTowards(audioSource.volume, volume, Time.deltaTime);

        // Once a fade-out reaches zero the source is stopped, so a silent clip never keeps
        // running, and a delay still being measured for it starts again at the next play.
        if (audioSource.isPlaying && audioSource.volume == 0)
        {
            audioSource.Stop();
            latencyDetectionFlag = false;
            latencyDetectionTimer = 0;
        }
        
        //latency detection
        if (latencyDetectionFlag)
        {
            // timeSamples stays at 0 until the clip actually produces audio, so the time summed
            // here is the output delay after Play.
            if (audioSource.timeSamples <= 0)
            {
                latencyDetectionTimer += Time.deltaTime;
            }
            else
            {
                latencyDetectionFlag = false;
                
                GameManager.instance.audioDelay = latencyDetectionTimer;
                latencyDetectionTimer = 0;
                        
            }
        }
    }

    public static void Play(RitmData ritm)
    {
        instance.StartCoroutine(instance._Play(ritm));
    }

    IEnumerator _Play(RitmData ritm)
    {
        instance.current = ritm;
        if (ritm == null)
        {
            instance.end = true;
            yield break;
        }
        instance.volume = ritm.masterVolume;
        // Playing from here on, so Update fades the intro up rather than holding it at zero.
        end = false;
        // A louder leftover volume is capped at once, so a quieter rhythm does not start loud and
        // then fade down.
        if (instance.audioSource.volume > ritm.masterVolume)
            instance.audioSource.volume = ritm.masterVolume;


        if (ritm.start)
        {
            audioSource.clip = ritm.start;
            audioSource.loop = false;
            audioSource.Play();
            latencyDetectionFlag = true;
            // Waits the intro's length before swapping to the loop, unless another Play or End came
            // during this wait.
            yield return new WaitForSeconds(ritm.start.length);
            if (current != ritm)
                yield break;
        }

        if (ritm.loop)
        {
            audioSource.clip = ritm.loop;
            audioSource.loop = true;
            audioSource.Play();
            latencyDetectionFlag = true;
        }
    }

    public void End()
    {
        instance.current = null;
        end = true;
    }
    
    
    public void Pitch_Up()
    {
        // Steps of 0.02 from 1 stop near 1.5, where pirchShifter is near 0.5. Pitch_Down stops the
        // same way near 0.5.
        if (pitch >= 1.49f)
            return;
        pitch += .02f;
        // Mirrors pitch around 1: a pitch of 1.1 gives 0.9, and 0.8 gives 1.2.
        pirchShifter = 1 - (pitch - 1);
        Refresh();
    }

    public void SetPitch(float pitch)
    {
        this.pitch = pitch;
        pirchShifter = 1 - (pitch - 1);
        Refresh();
    }

    public void ResetPitch()
    {
        this.pitch = 1f;
        pirchShifter = 1 - (pitch - 1);
        Refresh();
    }
    public void Pitch_Down()
    {
        if (pitch <= .51f)
            return;
        pitch -= .02f;
        pirchShifter = 1 - (pitch - 1);
        Refresh();
    }

    void Refresh()
    {
        // These names must match exposed parameters on the mixer asset for SetFloat to take
        // effect.
        mixer.SetFloat("Pitch", pitch);
        mixer.SetFloat("PitchShifter", pirchShifter);
    }
}
