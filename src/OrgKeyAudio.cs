/*
 * Plays one key's note on an Android native audio stream, shaping its volume with a press ramp and
 * a release fade, and can add an effect clip on a Unity AudioSource. OnKeyDown stops the key's
 * previous stream, turns down other released notes, sets a start volume and starts a new stream;
 * OnKeyUp scales the volume down and marks the note released. Update ramps volume_main by the
 * profile's effect settings, sends the combined volume to the stream about 12 times a second, and
 * stops everything once it reaches zero. A static list of all instances lets one key change the
 * others.
 */
using System.Collections.Generic;
using UnityEngine;

public class OrgKeyAudio : MonoBehaviour
{
    static List<OrgKeyAudio> list = new List<OrgKeyAudio>();

    public OrgKey key;
    enum State { Up, Down };

    State state = State.Down;

    bool isPlaying;

    float cVolume = 1;
    AudioSource audioSourceMain;
    AudioSource audioSourceMainFx;

    float volume_main;
    float effect_time;
    float refresh_sound;
    public float keyDownTime { get; private set; }

    /// <summary>
    /// -100 means no stream has been started yet and 0 means a stopped one; SetVolume, SetPrioriry
    /// and OnKeyDown pass only positive ids to native calls.
    /// </summary>
    int streamId = -100;

    void Awake()
    {
        if (!list.Contains(this))
            list.Add(this);

        keyDownTime = -1;
        streamId = -100;
    }

    void OnDestroy()
    {
        list.Remove(this);
    }

    void Start()
    {
        audioSourceMainFx = gameObject.AddComponent<AudioSource>();

        enabled = false;
    }

    void SetPrioriry(int i)
    {
        audioSourceMainFx.priority = 1; // more faster

        if (streamId > 0)
            AndroidNativeAudio.setPriority(streamId, i);
    }


    void SetVolume(float volume)
    {
        volume_main = volume;
        var fv = finialVolume;

        audioSourceMainFx.volume = volume;

        if (streamId > 0)
            AndroidNativeAudio.setVolume(streamId, fv);
    }

    public void OnKeyDown(float cVolume = 1)
    {
        this.cVolume = cVolume;

        enabled = true;
        isPlaying = true;

        keyDownTime = Time.time;

        effect_time = 0;
        state = State.Down;

        if (streamId > 0)
        {
            AndroidNativeAudio.stop(streamId);
            streamId = 0;
        }

        // When allCloseVolume is below 1, each press scales every released, still-fading note by
        // it; 0.5 halves their current volume.
        if (OrgManager.instance.currentProfile.effect.allCloseVolume < 1)
        {
            foreach (var item in list)
            {
                if (item.state == State.Up)
                {
                    item.SetVolume(item.volume_main * OrgManager.instance.currentProfile.effect.allCloseVolume);
                }
            }
        }

        // With openSpeed -1 the note starts at full volume; otherwise it starts at startVolume and
        // Update ramps it up.
        if (OrgManager.instance.currentProfile.effect.openSpeed == -1)
        {
            volume_main = 1;
        }
        else
        {
            volume_main = OrgManager.instance.currentProfile.effect.startVolume;
        }

        // keyId is 1-based, so key n plays the profile's entry n-1, using that entry's sound and
        // custom pitch.
        streamId = AndroidNativeAudio.play(
            OrgManager.instance.currentProfile.keys[key.keyId - 1]._soundPoolAudioFileId,
            finialVolume,
            -1,
            1,
            OrgManager.instance.currentProfile.isLoop ? -1 : 0,
            OrgManager.instance.pitch * OrgManager.instance.currentProfile.keys[key.keyId - 1]._customPitch
            );

        if (OrgManager.instance.currentProfile.hasKeyEffects)
        {
            audioSourceMainFx.clip = OrgManager.instance.currentProfile.keyEffects[key.keyId - 1].clip;
            audioSourceMainFx.outputAudioMixerGroup = OrgManager.instance.currentProfile.effect.keyEffectMixer;
            audioSourceMainFx.Play();
        }
    }

    public void OnKeyUp()
    {
        state = State.Up;

        volume_main *= OrgManager.instance.currentProfile.effect.keyUpAudioValue;
        SetVolume(volume_main);

        // With closeSpeed 0, Update no longer runs after release, so the note keeps playing at the
        // scaled volume.
        if (OrgManager.instance.currentProfile.effect.closeSpeed == 0)
        {
            enabled = false;
        }
    }

    /// <summary>
    /// Multiplies the note's volume by the listener volume, the volume for this press, the profile
    /// master volume and the effect factor for the time since release.
    /// </summary>
    float finialVolume
    {
        get
        {
            return volume_main * AudioListener.volume * cVolume * OrgManager.instance.currentProfile.masterVolume * OrgManager.instance.currentProfile.effect.GetFactor(effect_time, volume_main);
        }
    }

    void Update()
    {
        if (state == State.Up)
        {
            if (OrgManager.instance.currentProfile.effect.closeSpeed == -1)
            {
                volume_main = 0;
            }
            else
                if (OrgManager.instance.currentProfile.effect.lerpMode)
            {
                volume_main = Mathf.Lerp(volume_main, 0, Time.deltaTime * OrgManager.instance.currentProfile.effect.closeSpeed);
                // The lerp only nears zero, so a volume under 0.01 counts as silent and ends the note.
                if (volume_main < 0.01f)
                    volume_main = 0;
            }
            else
            {
                volume_main = Mathf.MoveTowards(volume_main, 0, Time.deltaTime * OrgManager.instance.currentProfile.effect.closeSpeed);
            }

            effect_time += Time.deltaTime;
        }
        else
        {
            // The press ramp heads toward 1.2 rather than 1, at openSpeed units per second.
            if (OrgManager.instance.currentProfile.effect.openSpeed == -1)
                volume_main = 1;
            else
                volume_main = Mathf.MoveTowards(volume_main, 1.2f, Time.deltaTime * OrgManager.instance.currentProfile.effect.openSpeed);
        }

        // The note ends only when volume reaches exactly zero: the stream and effect source stop,
        // and the component stays off until the next press.
        if ((isPlaying) && (volume_main == 0))
        {
            refresh_sound = 0;
            AndroidNativeAudio.stop(streamId);
            audioSourceMainFx.Stop();
            streamId = 0;
            isPlaying = false;
            enabled = false;
        }

        // Stream volume is sent about every 83 ms (1/12 s) instead of every frame.
        if ((isPlaying) && (refresh_sound > (1f / 12f)))
        {
            refresh_sound = 0;
            if (streamId != -100)
                AndroidNativeAudio.setVolume(streamId, finialVolume);
        }
        refresh_sound += Time.deltaTime;
    }
}
