/*
 * Keeps a scene-wide singleton that registers keyboard keys by MIDI number and by key id, moves
 * and scales the keyboard camera view, and loads the sounds of the chosen profile. Awake sets the
 * static reference. Start then shows the player panel and runs a coroutine that loads the saved
 * profile, enables KeyboardTouchManager once loading ends, and opens the profile list. A profile
 * load unloads the previous profile's own clips, builds a 16-stream native pool, loads each owning
 * key one at a time, then copies ids to keys that reference another key. Pitch changes go through
 * OrgRitmSystem and are echoed to the menu label and OrgRecordManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class OrgManager:MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Every static method here dereferences it, so calling them before Awake throws
    /// a NullReferenceException.
    /// </summary>
    private static OrgManager p;

    /// <summary>
    /// Filled by RegisterOrgKey, where Dictionary.Add throws on a repeated key. Each key therefore
    /// needs a distinct midiNumber and keyId. Awake clears only this map, not id_To_OrgKey or keys.
    /// </summary>
    public Dictionary<int, OrgKey> dicMidiID_To_OrgKey = new Dictionary<int, OrgKey>();
    public Dictionary<int, OrgKey> id_To_OrgKey = new Dictionary<int, OrgKey>();

    [NonSerialized]
    public List<OrgKey> keys = new List<OrgKey>();

    public OrgProfile currentProfile { get; private set; }
    public static OrgManager instance  
    {
        get
        {
            return p;
        }
    }

    public Animator pannelAnimator,pannel2_Animator,playerAnimator;
    public float pitch { get; private set; }

    /// <summary>
    /// Only an unlocked profile is persisted; a locked one is ignored without any error.
    /// </summary>
    public void SetMySelectedSaz(OrgProfile saz)
    {
        if(saz.IsUnlock())
        {
            SaveSystem.SetString("selectedSaz", saz.key);
            SaveSystem.Save();
        }
    }


    /// <summary>
    /// Falls back to defaultProfile's key when nothing is saved. Returns null when the saved key
    /// matches no profile.
    /// </summary>
    public OrgProfile GetMySelectedSaz()
    {
        string sazKey = SaveSystem.GetString("selectedSaz", defaultProfile.key);
        return ValueResources.GetProfiles().Find(x => x.key == sazKey);
    }
    void Awake()
    {
        pitch = 1;
        p = this;
        dicMidiID_To_OrgKey.Clear();
    }

    void Start()
    {
        Position = transform.position;
        // With the "#.##" format, 1 prints as "1" and 1.5 as "1.5".
        OrgMenuManager.instance.pitchTextValue.text = "" + OrgRitmSystem.instance.pitch.ToString("#.##");
        ShowPlayerPannel();
        StartCoroutine(IEStart());
    }

    public void ShakeKeyborad()
    {
        StartCoroutine(IEShakeKeyboard());
    }
    /// <summary>
    /// Triggers "show" on each key in order of world z, 0.02 s apart, so 50 keys take about one
    /// second to ripple.
    /// </summary>
    IEnumerator IEShakeKeyboard()
    {
        foreach (var i in keys.OrderBy(i => i.transform.position.z))
        {
            i.GetComponent<Animator>().SetTrigger("show");
            yield return new WaitForSeconds(0.02f);
        }
    }

    public Transform sizePoint;
    public Material whiteKeyDownMaterial, whiteKeyUpMaterial, blackKeyDownMaterial, blackKeyUpMaterial;
    public Camera cameraKeyboard;


    public Transform cameraKeyboardTransform;

    public Transform startKeyboardPoint,endKeyboardPoint;

    IEnumerator IEStart()
    {
        // Touch input is enabled only after the selected profile's sounds have finished loading.
        yield return IELoadSaz(GetMySelectedSaz());
        GetComponent<KeyboardTouchManager>().enabled = true;
        OrgMenuManager.instance.GoToProfiles();
    }

    public static void ShowOrgPannel()
    {
        // The two panel animators are always set opposite to each other, and the recorder lines
        // are hidden.
        OrgRecordManager.P._lines.SetActive(false);
        p.pannelAnimator.SetBool("show", true);
        p.pannel2_Animator.SetBool("show", false);
    }

    public static void ShowPlayerPannel()
    {
        OrgRecordManager.P._lines.SetActive(true);
        p.pannelAnimator.SetBool("show", false);
        p.pannel2_Animator.SetBool("show", true);
    }

    public static void RegisterOrgKey(OrgKey key)
    {
        // The three adds run in this order. A duplicate midiNumber throws before the key reaches
        // the other collections, while a duplicate keyId throws after the key is already in the
        // first two.
        p.dicMidiID_To_OrgKey.Add(key.midiNumber, key);
        p.keys.Add(key);
        p.id_To_OrgKey.Add(key.keyId, key);
    }

    public static OrgKey MidiIdToOrgKey(int midiId)
    {
        // Returns null for an unregistered MIDI number instead of throwing.
        if (p.dicMidiID_To_OrgKey.ContainsKey(midiId))
        {
            return p.dicMidiID_To_OrgKey[midiId];
        }
        return null;
    }

    public static OrgKey IdToOrgKey(int id)
    {
        if(p.id_To_OrgKey.ContainsKey(id))
        {
            return p.id_To_OrgKey[id];
        }
        return null;
    }

    /// <summary>
    /// _01 is a 0–1 position. The range is widened by half the visible width on each side, so the
    /// keyboard ends can reach the screen centre. With start z 0, end z 10 and width 4: 0 gives z
    /// −2, and 1 gives 12.
    /// </summary>
    public static void SetKeyboardPos(float _01)
    {
        Vector3 pos = p.cameraKeyboardTransform.position;
        float keyboardWidthSize = (GetCameraScreenWidthSize())/2;
        pos.z = Mathf.Lerp(p.startKeyboardPoint.position.z- keyboardWidthSize, p.endKeyboardPoint.position.z+ keyboardWidthSize, _01);
        p.cameraKeyboardTransform.position = pos;
    }

    public static void SetKeyboardSize(float _01)
    {
        // Stretches sizePoint along z from scale 1 at 0 to 2 at 1, so 0.5 gives 1.5.
        instance.sizePoint.localScale = new Vector3(1,1, Mathf.Lerp(1,2, _01));
    }

    public static float GetCameraScreenWidthSize()
    {
        // Projects the left and right screen edges at depth 3.6 and returns the absolute z
        // distance between them. This is the world width the camera shows along z at that depth.
        return Mathf.Abs(p.cameraKeyboard.ScreenToWorldPoint(new Vector3(0, 0, 3.6f)).z - p.cameraKeyboard.ScreenToWorldPoint(new Vector3(Screen.width, 0, 3.6f)).z);
    }

    public Text debugText;

    public GameObject keyboardAlert;

    public Button trainingModeButton;

    public Vector3 Position;

    public void changePitch(float pitch)
    {
        // Maps the 0–1 slider to 0.98–1.02, so 0.5 gives 1.0. Only this.pitch changes, not
        // OrgRitmSystem.
        this.pitch =Mathf.Lerp(0.98f,1.02f,pitch);
    }

    public Text _text;

    public KeyCode[] externalKeyboardKey;

    public bool devMode;

    [Serializable]
    public class CurrentProfile
    {
        [Serializable]
        public class KeyData
        {
            public int fileId;
            public int streamId;
            public AudioClip clip;
        }
        public KeyData[] data;
        public int refFileId;
    }

    private bool _Load_last_selected_profile;
    public OrgProfile defaultProfile;

    public void LoadSaz(OrgProfile orgProfile,bool fromUI=false)
    {
        // Skips work when the profile is already current; otherwise it runs IELoadSaz under the
        // loading screen.
        if (currentProfile != orgProfile)
        {
            LoadingSystem.Loading(IELoadSaz(orgProfile, fromUI), null, false);
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // Focus changes in the first 15 seconds after start leave native audio untouched.
        if(Time.time>15)
        {
            if (hasFocus)
            {
                AndroidNativeAudio.resumeAll();
            }
            else
            {
                AndroidNativeAudio.pauseAll();
            }
        }
    }

    public IEnumerator IELoadSaz(OrgProfile orgProfile,bool fromUI=false)
    {
        // The check repeats here because IEStart runs this coroutine directly, without going
        // through LoadSaz.
        if (currentProfile != orgProfile)
        {
            if (currentProfile)
            {
                for (int i = 0; i < currentProfile.keys.Length; i++)
                {
                    // Only keys with _refIndex −1 own a loaded clip. Referencing keys share that
                    // clip's id, so they are not unloaded separately.
                    if(currentProfile.keys[i]._refIndex==-1)
                    {
                        AndroidNativeAudio.unload(currentProfile.keys[i]._soundPoolAudioFileId);
                        currentProfile.keys[i]._soundPoolAudioFileId = -1;
                    }
                }
                AndroidNativeAudio.releasePool();
            }
            AndroidNativeAudio.makePool(16);

            // Progress starts at 1 out of 1 plus one per owned clip. With 4 owned clips the bar
            // reads 2/5, 3/5, 4/5 and then 5/5, ending at exactly 1.
            var progressCount = 1;
            var currentProgress = 1;

            for (int i = 0; i < orgProfile.keys.Length; i++)
            {
                if (orgProfile.keys[i]._refIndex == -1)
                {
                    progressCount++;
                }
            }

            for (int i = 0; i < orgProfile.keys.Length; i++)
            {
                if(orgProfile.keys[i]._refIndex==-1)
                {
                    orgProfile.keys[i]._audioFileName = orgProfile.keys[i].audioFileName;   
                    orgProfile.keys[i]._pitch = orgProfile.keys[i]._customPitch;
                    string path = "OnlineOrg/" + orgProfile.forlder + "/" + orgProfile.keys[i]._audioFileName + ".ogg";
                    bool done = false;
                    // The callback captures the loop variable i. The wait below keeps i from
                    // advancing until the callback has stored the id.
                    AndroidNativeAudio.load(path, false, x => {
                        done = true;
                        currentProgress++;
                        LoadingSystem.SetProgress((float)currentProgress/progressCount);
                        orgProfile.keys[i]._soundPoolAudioFileId = x;
                    });
                    // Yields one frame at a time, so loads happen strictly one after another.
                    while(!done)
                    {
                        yield return true;
                    }
                }
            }

            // Runs after every owned clip has loaded, so the referenced key already holds the id
            // and file name to copy.
            for (int i = 0; i < orgProfile.keys.Length; i++)
            {
                if (orgProfile.keys[i]._refIndex != -1)
                {
                    orgProfile.keys[i]._soundPoolAudioFileId = orgProfile.keys[orgProfile.keys[i]._refIndex]._soundPoolAudioFileId;
                    orgProfile.keys[i]._audioFileName = orgProfile.keys[orgProfile.keys[i]._refIndex]._audioFileName;
                }
            }

            // Assigned only at the end, so during the load currentProfile still points to the old
            // profile.
            currentProfile = orgProfile;
            if (fromUI)
            {
                SetMySelectedSaz(orgProfile);
            }
        }
    }
    public void Stop()
    {
        OrgAcordSystem.instance.End();
        OrgRitmSystem.instance.End();
        OrgMenuManager.instance._orgStopButton.interactable = false;
        OrgRecordManager.OnSetAct("STOP");
    }

    public void SetPitch(float pitch,bool owner)
    {
        OrgRitmSystem.instance.SetPitch(pitch);
        this.pitch = pitch;
        OrgMenuManager.instance.pitchTextValue.text =""+ OrgRitmSystem.instance.pitch.ToString("#.##");
        OrgRecordManager.OnSetPitch(OrgRitmSystem.instance.pitch);
        // Only an owner call persists the value. The label and recorder always get OrgRitmSystem's
        // pitch after the set.
        if (owner)
        {
            PlayerPrefs.SetFloat("PITCH", OrgRitmSystem.instance.pitch);
        }
    }

    /// <summary>
    /// Unlike SetPitch, this neither updates this.pitch nor writes PlayerPrefs.
    /// </summary>
    public void ResetPitch()
    {
        OrgRitmSystem.instance.ResetPitch();
        OrgMenuManager.instance.pitchTextValue.text = "" + OrgRitmSystem.instance.pitch.ToString("#.##");
        OrgRecordManager.OnSetPitch(OrgRitmSystem.instance.pitch);
    }

    public void PitchUp()
    {
        // Each step is persisted immediately under the same "PITCH" key that SetPitch uses.
        OrgRitmSystem.instance.Pitch_Up();
        OrgMenuManager.instance.pitchTextValue.text = "" + OrgRitmSystem.instance.pitch.ToString("#.##");
        OrgRecordManager.OnSetPitch(OrgRitmSystem.instance.pitch);
        PlayerPrefs.SetFloat("PITCH", OrgRitmSystem.instance.pitch);
    }

    public void PitchDown()
    {
        OrgRitmSystem.instance.Pitch_Down();
        OrgMenuManager.instance.pitchTextValue.text = "" + OrgRitmSystem.instance.pitch.ToString("#.##");
        OrgRecordManager.OnSetPitch(OrgRitmSystem.instance.pitch);
        PlayerPrefs.SetFloat("PITCH", OrgRitmSystem.instance.pitch);
    }
}
