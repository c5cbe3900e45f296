/*
 * Plays one looping chord clip on a single AudioSource and fades its volume in and out. Play sets
 * the clip and the target volume and starts playback. End, or Play with null, sets the end flag,
 * and Update then fades to zero at twice the fade-in rate and stops the source. Every static
 * member uses instance, which is set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrgAcordSystem : MonoBehaviour
{
    public static OrgAcordSystem instance { get; private set; }
    public AcordData current { get; private set; }
    public AudioSource audioSource;
    float volume;
    bool end;

    void Awake()
    {
        instance = this;
        audioSource.volume = 0;
        end = true;
    }

    /// <summary>
    /// Fade-out moves 2 volume units per second and fade-in 1, so a full-volume chord falls silent
    /// in half a second.
    /// </summary>
    void Update()
    {
        if (end)
        {
            audioSource.volume = Mathf.MoveTowards(audioSource.volume, 0, Time.deltaTime * 2);
        }
        else
        {
            audioSource.volume = Mathf.MoveTowards(audioSource.volume, volume, Time.deltaTime);
        }

        if (end && audioSource.isPlaying && audioSource.volume == 0)
            audioSource.Stop();
    }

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

    public void End()
    {
        instance.current = null;
        end = true;
    }

    public static void Play(AcordData data)
    {
        instance.current = data;
        
        if(data == null)
        {
            instance.end = true;
            return;
        }

        instance.volume = data.masterVolume;

        // A louder current volume is cut down to the new level right away, while a quieter one
        // fades up to it in Update.
        if (instance.audioSource.volume > data.masterVolume)
            instance.audioSource.volume = data.masterVolume;

        instance.audioSource.clip = data.audioClipLoop;
        instance.audioSource.Play();
        instance.end = false;
    }
}
