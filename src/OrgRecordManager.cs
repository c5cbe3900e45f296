/*
 * Records organ key presses and setting changes into a clip of timed notes and events, stores
 * clips as binary files under the persistent data folder, and plays clips back as scrolling
 * sprites, optionally as a training game. For recording, Record starts a clip, the static
 * OnKeyDown and OnUpKey hooks buffer and complete notes, the On* setting hooks append events, and
 * Stop computes the length and saves. For playback, Play and IEPlay sort the clip, check its
 * setting keys, spawn one object per note and event, and Update advances a private clock that
 * PhysicsProcess compares against note and event times to fire OnEnterNote, OnExitNote and
 * OnEnterEvent. The static hooks all go through P, so Awake must have run before any of them is
 * called.
 */
using Newtonsoft.Json;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

/// <summary>
/// MonoBehaviour that owns the current clip, the recording and playback clock, the spawned note
/// objects and the training score; most UI it touches lives on OrgMenuManager and OrgManager.
/// </summary>
public class OrgRecordManager : MonoBehaviour
{
    /// <summary>
    /// Serializable clip; only name, meta1-3, clipLength, notes and events are written by GetBytes,
    /// while the NonSerialized fields (online ids, account, rating, local path and date) exist only
    /// at runtime.
    /// </summary>
    [Serializable]
    public class RecordClip
    {
        /// <summary>
        /// Raised by RemoveInLocal after the file is deleted; GetBytes serializes a fresh copy with
        /// no subscribers, so handlers are never written into the bytes.
        /// </summary>
        public event ORG_KEY_PRESS_VOID_EVENT onDeleted;

        [NonSerialized]
        public string nickname = "";
        public string name = "";
        [NonSerialized]
        public bool asOnlineClip;
        [NonSerialized]
        public long onlineClipId;
        [NonSerialized]
        public long accountId;
        [NonSerialized]
        public Avatar accountAvatar;
        [NonSerialized]
        public float avgRate;
        [NonSerialized]
        public int rates;
        [NonSerialized]
        public string localFileId;
        [NonSerialized]
        public DateTime localDateTime;
        public string meta1 = "";
        public string meta2 = "";
        public string meta3 = "";
        /// <summary>
        /// Length in seconds, set by Stop or LoadMidiText; Update stops playback once the clock
        /// passes it.
        /// </summary>
        public float clipLength;
        /// <summary>
        /// Note and event times are seconds from the gap point of the recording; IEPlay reorders
        /// both lists by time before playback.
        /// </summary>
        public List<Note> notes = new List<Note>();
        public List<Event> events = new List<Event>();

        /// <summary>
        /// Resets length and both lists only; name, meta fields and the runtime fields are kept.
        /// </summary>
        public void Clear()
        {
            clipLength = 0;
            notes.Clear();
            events.Clear();
        }
        public void AddNote(Note note)
        {
            notes.Add(note);
        }
        public void AddEvent(Event _event)
        {
            events.Add(_event);
        }
        /// <summary>
        /// Builds a new clip holding only the persisted fields, with new lists (ToList) over the
        /// same Note and Event objects, and runs it through BinaryFormatter to get the bytes that
        /// SaveInLocal writes and Pars reads.
        /// </summary>
        public byte[] GetBytes()
        {
            RecordClip clip = new RecordClip();
            clip.name = name;
            clip.clipLength = clipLength;

            clip.meta1 = meta1;
            clip.meta2 = meta2;
            clip.meta3 = meta3;

            clip.notes = notes.ToList();
            clip.events = events.ToList();

            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, clip);
                return stream.ToArray();
            }
        }
        /// <summary>
        /// Inverse of GetBytes; the cast throws if the bytes hold another type, and NonSerialized
        /// fields come back at their type defaults (nickname is null, not empty), so callers such
        /// as LocalInLoad fill them afterwards.
        /// </summary>
        public static RecordClip Pars(byte[] data)
        {
            using (var memStream = new MemoryStream(data))
            {
                var binSerializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                var obj = (RecordClip)binSerializer.Deserialize(memStream);
                return obj;
            }
        }
        /// <summary>
        /// Takes a full path, not a name inside localSongs; returns null when the file is missing
        /// or when reading or parsing throws, since the catch swallows every exception.
        /// </summary>
        public static RecordClip LocalInLoad(String fileAddess)
        {
            try
            {
                if (!Directory.Exists(Application.persistentDataPath + "/localSongs"))
                {
                    Directory.CreateDirectory(Application.persistentDataPath + "/localSongs");
                }
                if (File.Exists(fileAddess))
                {
                    var recordClip = Pars(File.ReadAllBytes(fileAddess));
                    // File creation time and the full path are attached after parsing because both
                    // are NonSerialized and absent from the bytes.
                    recordClip.localDateTime = File.GetCreationTime(fileAddess);
                    recordClip.localFileId = fileAddess;
                    return recordClip;
                }
                else
                {
                    return null;
                }
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Expects localFileId to be a bare file name (Record sets a hash of a new GUID) and writes
        /// only when no file with that name exists; on success localFileId becomes the full path
        /// that RemoveInLocal uses. IO exceptions are not caught here.
        /// </summary>
        public static bool SaveInLocal(RecordClip clip)
        {
            if (!Directory.Exists(Application.persistentDataPath + "/localSongs"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/localSongs");
            }
            if (!File.Exists(Application.persistentDataPath + "/localSongs/" + clip.localFileId))
            {
                File.WriteAllBytes(Application.persistentDataPath + "/localSongs/" + clip.localFileId, clip.GetBytes());
                clip.localFileId = Application.persistentDataPath + "/localSongs/" + clip.localFileId;
                clip.localDateTime = DateTime.Now;
                return true;
            }
            // An existing file with the same name is left untouched and nothing is written.
            return false;
        }
        /// <summary>
        /// Deletes the file at localFileId as a full path; onDeleted fires only after a successful
        /// delete, and false comes back when the file is absent or anything throws.
        /// </summary>
        public static bool RemoveInLocal(RecordClip clip)
        {
            try
            {
                if (!Directory.Exists(Application.persistentDataPath + "/localSongs"))
                {
                    Directory.CreateDirectory(Application.persistentDataPath + "/localSongs");
                }

                if (File.Exists(clip.localFileId))
                {
                    File.Delete(clip.localFileId);
                    if (clip.onDeleted != null)
                        clip.onDeleted();
                    return true;
                }
            }
            catch { }
            return false;
        }
        /// <summary>
        /// midi is the key number passed to OrgManager.MidiIdToOrgKey; time and duration are
        /// seconds.
        /// </summary>
        [Serializable]
        public class Note
        {
            public int midi;
            public float time;
            public float duration;
        }
        /// <summary>
        /// name is one of the tags the hooks write (SAZ, RITM, ACORD, PAD, ACT, PITCH, KEYSCROLL);
        /// value is an item key, an act name or an invariant-culture float.
        /// </summary>
        [Serializable]
        public class Event
        {
            public float time;
            public string name;
            public string value;
        }
    }
    public delegate void ORG_KEY_PRESS_INT_EVENT(int midi);
    public delegate void ORG_KEY_PRESS_VOID_EVENT();

    /// <summary>
    /// Goes up on each matched training press and down on each unmatched press and each missed
    /// note.
    /// </summary>
    public int score = 0;//record and train
    public RecordClip currentClip;
    public UIPlayer uiPlayer;
    public ClipData targetClipData;

    public event ORG_KEY_PRESS_INT_EVENT onKeyDown;
    public event ORG_KEY_PRESS_INT_EVENT onKeyUp;

    public event ORG_KEY_PRESS_VOID_EVENT onStopRecord;

    /// <summary>
    /// Instance set in Awake; the static hooks read and write state through it.
    /// </summary>
    public static OrgRecordManager P;
    public Transform recorderNotesContainer;
    public GameObject _RecoredrNoteSample;
    public GameObject _RecoredrEventSample;
    public GameObject _lines;
    public GameObject recorderBorader;
    public Transform _recorderCamera;
    /// <summary>
    /// When true, playback waits at each note until it is pressed, by setting the clock speed to
    /// zero.
    /// </summary>
    public bool training;
    /// <summary>
    /// Clip clock in seconds; it only advances in Update while Playing or Recording, scaled by
    /// _customTimerSpeed, and IEPlay starts it at -2 for a lead-in.
    /// </summary>
    float _customTimer = 0;
    /// <summary>
    /// 1 runs the clock normally, 0 freezes it while the training mode waits for a key.
    /// </summary>
    float _customTimerSpeed = 1;
    public Status status = Status.Stop;
    public bool autoAssist = false;
    public TextAsset midiFile;

    public GameObject _uploadMusicPanel;
    public GameObject _onlineMusicPanel;


    /// <summary>
    /// Notes awaited in training that froze the clock; when it empties, OnExitNote sets the speed
    /// back to 1.
    /// </summary>
    public List<RecordNote> inTriggerNotes = new List<RecordNote>();
    /// <summary>
    /// Every note currently between its start and end in training, searched by OnKeyDown to match a
    /// press.
    /// </summary>
    public List<RecordNote> inTriggerNotesFull = new List<RecordNote>();
    /// <summary>
    /// Notes whose key is down during recording; each moves into the clip with its duration on key
    /// up.
    /// </summary>
    List<RecordClip.Note> buffter = new List<RecordClip.Note>();
    /// <summary>
    /// Seconds of assistant mode given on an early or exact press; Update caps the remaining time
    /// at 1 second.
    /// </summary>
    public float mistakeAssitTime = 0.5f;

    public Transform _progress_handler;
    public Text _progress_timer;
    #region Get access
    /// <summary>
    /// Maps each clip item to its spawned object; Note and Event do not override equality, so
    /// lookups go by object reference and need the same instances that IEPlay sorted.
    /// </summary>
    Dictionary<RecordClip.Note, RecordNote> _notes_objects;
    Dictionary<RecordClip.Event, RecordEvent> _events_objects;
    /// <summary>
    /// Cursor into currentClip.notes (sorted by start) marking the first note not yet entered;
    /// _cluster_notes_end_index marks the first note in notes_e not yet exited.
    /// </summary>
    int _cluster_notes_count;
    int _cluster_notes_start_index;
    int _cluster_notes_end_index;

    /// <summary>
    /// Same scheme for events, which are sorted by time and only ever entered.
    /// </summary>
    int _cluster_events_count;
    int _cluster_events_start_index;
    #endregion

    #region Record
    /// <summary>
    /// -1 until the first key press or non-SAZ setting change; after that it holds the clock value
    /// at that moment and is subtracted from all times, so silence before it is trimmed. Example:
    /// first key at 3.2 s, next key at 5.0 s gives times 0 and 1.8.
    /// </summary>
    float gapTimer = -1;
    /// <summary>
    /// Update stops recording once the clock passes this many seconds.
    /// </summary>
    public float maxRecordClipLenght = 600;
    #endregion

    #region Play
    float scale = 0.0f;
    /// <summary>
    /// Page that opened playback; "NONE" keeps the previous value, and the back buttons route on
    /// it.
    /// </summary>
    public static string openFrom = "";
    /// <summary>
    /// Time.time when an online clip began playing; BackToOnlinePage offers the rating dialog only
    /// after 5 seconds of it.
    /// </summary>
    float setOnlineClipTime;
    /// <summary>
    /// Remaining seconds of assistant mode; Update decays it by one per second.
    /// </summary>
    float assistTimer;
    public bool AssistantMode
    {
        get
        {
            return assistTimer > 0;
        }
    }
    #endregion


    /// <summary>
    /// Awake hides the note and event templates, which IEPlay clones and activates one by one.
    /// </summary>
    private void Awake()
    {
        P = this;
        _customTimerSpeed = 1;
        _lines.SetActive(false);
        recorderBorader.SetActive(false);
        _RecoredrNoteSample.SetActive(false);
        _RecoredrEventSample.SetActive(false);
    }
    // Start is called before the first frame update
    void Start()
    {
        scale = 0.6f;
        _uploadMusicPanel.SetActive(false);
        _onlineMusicPanel.SetActive(false);
        OrgMenuManager.instance._recorderPanel_timer_text.text = "REC";
    }
    public Color WhiteColor;
    #region Records

    /// <summary>
    /// Acts as a toggle: while recording it stops, otherwise it starts a fresh clip; recording is
    /// only open above level 1, else a toast is shown.
    /// </summary>
    public void Record()
    {
        if (GameManager.level > 1)
        {
            if (status == Status.Recording)
            {
                Stop();
            }
            else
            {
                // Clears the objects and timers of any previous playback before the new clip takes
                // over.
                Clear();
                gapTimer = -1;
                status = Status.Recording;
                currentClip = new RecordClip();
                // Bare file name that SaveInLocal later turns into a full path.
                currentClip.localFileId = Util.CalculateMD5Hash(Guid.NewGuid().ToString());
                currentClip.notes = new List<RecordClip.Note>();
                OrgMenuManager.instance._recorderPanel_record_button.GetComponent<Animator>().Play("Recording");
                OrgMenuManager.instance._recorderPanel_record_button.gameObject.SetActive(true);
                OrgMenuManager.instance._recorderPanel_play_button.gameObject.SetActive(false);
                OrgMenuManager.instance._recorderPanel_record_imageSign.sprite = OrgMenuManager.instance._recorderPanel_record_spriteSign_stop;
                recorderBorader.SetActive(true);
                _customTimer = 0;

                // Writes the opening state as events: keyboard scroll, the current instrument, and
                // any active rhythm or chord; a rhythm or chord event starts the gap clock at 0,
                // so no leading silence is trimmed when one is active.
                OnChangeKeyboardScroll(OrgMenuManager.instance.GetKeyboardScrollValue());

                OnSetOrgProfileItem(OrgManager.instance.currentProfile);
                if (OrgRitmSystem.instance.current)
                {
                    OrgRitmSystem.Play(OrgRitmSystem.instance.current);
                    OnSetOrgProfileItem(OrgRitmSystem.instance.current);
                }

                if (OrgAcordSystem.instance.current)
                {
                    OrgAcordSystem.Play(OrgAcordSystem.instance.current);
                    OnSetOrgProfileItem(OrgAcordSystem.instance.current);
                }
            }
            UITextRefresh(true);
        }
        else
        {
            ToastSystem.Toast("قابلیت ضبط موسیقی در سطح 2 باز میشه", 3);
        }
    }
    /// <summary>
    /// Ends recording or playback. Hooks are told first, every key highlight is released, then a
    /// recording is measured and saved or discarded; isEnded marks a playback that reached its end
    /// and triggers the cheer only in training.
    /// </summary>
    public void Stop(bool isEnded = false)
    {
        if (onStopRecord != null)
            onStopRecord();

        foreach (OrgKey key in OrgManager.instance.keys)
        {
            key.lastEnterBlockTime = 0;
            key.RecorderPressStatusEvent(false);
        }

        OrgManager.instance.Stop();
        recorderBorader.SetActive(false);
        if (P.status == Status.Recording)
        {
            // Length excludes time before the gap point; example: clock 45 s and gap 3 s give a 42
            // s clip.
            if (gapTimer != -1)
            {
                currentClip.clipLength = _customTimer - gapTimer;
            }
            else
            {
                currentClip.clipLength = _customTimer;
            }
            // The time test reads the raw clock including the time before the first key, while the
            // count only includes notes whose key was released; a recording failing either test is
            // not saved.
            if (_customTimer < 10 || currentClip.notes.Count < 15)
            {
                OrgMenuManager.instance._recorderPanel_record_button.gameObject.SetActive(true);
                OrgMenuManager.instance._recorderPanel_play_button.gameObject.SetActive(false);
                if (currentClip.notes.Count < 15)
                {
                    ToastSystem.Toast("شما که چیزی نزدید!", 3);
                    AnalyticsBridge.NewDesignEvent("Recording:KeyLess15note");
                }
                else
                {
                    AnalyticsBridge.NewDesignEvent("Recording:TimeLess10Sec");
                    ToastSystem.Toast("کلیپ های کمتر از 10 ثانیه ضبط نمیشوند", 3);
                }
            }
            else
            {
                OrgRecordManager.RecordClip.SaveInLocal(currentClip);
                AnalyticsBridge.NewDesignEvent("Recording:Recorded");
                ToastSystem.Toast("موسیقی با موفقیت ذخیره شد", 3);
                OrgMenuManager.instance._recorderPanel_record_button.gameObject.SetActive(false);
                OrgMenuManager.instance._recorderPanel_play_button.gameObject.SetActive(true);
            }
            gapTimer = -1;
            // Training is switched off when a recording stops, so a later playback starts without
            // it unless TrainingMode turns it on.
            P.training = false;
        }
        else
        {
            if (isEnded && training)
            {
                SoundFxManager.PlayFx(ShareResource.instance.cheeringAudioClip);
            }
        }
        P.status = Status.Stop;
        OrgMenuManager.instance._recorderPanel_record_button.GetComponent<Animator>().Play("Normal");
        OrgMenuManager.instance._recorderPanel_record_imageSign.sprite = OrgMenuManager.instance._recorderPanel_record_spriteSign_record;
        OrgMenuManager.instance._recorderPanel_timer_text.text = "REC";
        OrgManager.instance.playerAnimator.SetBool("isPlaying", false);
        _lines.SetActive(false);
        assistTimer = 0;
        UITextRefresh(true);

    }
    /// <summary>
    /// Restores the record button state only; status and clip are untouched.
    /// </summary>
    public void ResetRecorderButton()
    {
        OrgMenuManager.instance._recorderPanel_record_button.GetComponent<Animator>().Play("Normal");
        OrgMenuManager.instance._recorderPanel_record_button.gameObject.SetActive(true);
        OrgMenuManager.instance._recorderPanel_play_button.gameObject.SetActive(false);
        OrgMenuManager.instance._recorderPanel_timer_text.text = "REC";
    }
    /// <summary>
    /// Resets clock, score, buffers and trigger lists and destroys spawned clones, which are named
    /// "#" in IEPlay; the templates keep their names and survive. Status is not changed here.
    /// </summary>
    public void Clear()
    {
        buffter.Clear();
        score = 0;
        _customTimerSpeed = 1;
        _customTimer = 0;
        inTriggerNotes.Clear();
        inTriggerNotesFull.Clear();
        assistTimer = 0;
        foreach (Transform ch in recorderNotesContainer)
        {
            if (ch.name == "#")
            {
                // Destroy is deferred to the end of the frame, so removing children while
                // enumerating the container is allowed.
                Destroy(ch.gameObject);
            }
        }
        foreach (OrgKey key in OrgManager.instance.keys)
        {
            // Every key highlight is switched off so no key stays lit from a previous run.
            key.RecorderPressStatusEvent(false);
        }
        SetCameraRecorderTime(_customTimer);
    }


    /// <summary>
    /// Runs IEPlay as a coroutine because it may wait for an instrument to load.
    /// </summary>
    public void Play(string _fromPage)
    {
        StartCoroutine(IEPlay(_fromPage));
    }
    /// <summary>
    /// Sorts notes by start and builds notes_e by end, then sorts events; OrderBy is stable, so
    /// equal times keep their recorded order.
    /// </summary>
    public IEnumerator IEPlay(string _fromPage)
    {
        if (_fromPage != "NONE")
            openFrom = _fromPage;

        uiPlayer.Bind(currentClip);
        currentClip.notes =
                currentClip.notes
                   .OrderBy(x => x.time)
                   .ToList();
        notes_e =
                currentClip.notes
                   .OrderBy(x => x.time + x.duration)
                   .ToList();
        currentClip.events =
            currentClip.events
               .OrderBy(x => x.time)
               .ToList();
        //بررسی موزیک برای نسخه های مختلف
        var loadSaz = currentClip.events.Find(x => x.name == "SAZ");
        if (loadSaz != null)
        {
            var saz = ValueResources.GetProfiles().Find(x => x.key == loadSaz.value);
            var isIncompatibility = false;
            int eventsCount = currentClip.events.Count;
            // Every SAZ, RITM, ACORD and PAD key must exist in the loaded resources; one unknown
            // key shows the update dialog and nothing is played.
            for (int i = 0; i < eventsCount; i++)
            {
                RecordClip.Event evnt = currentClip.events[i];
                switch (evnt.name)
                {
                    case "SAZ":
                        if (ValueResources.GetProfiles().Find(x => x.key == evnt.value) == null)
                        {
                            isIncompatibility = true;
                        }
                        break;
                    case "RITM":
                        if (ValueResources.GetRitms().Find(x => x.key == evnt.value) == null)
                        {
                            isIncompatibility = true;
                        }
                        break;
                    case "ACORD":
                        if (ValueResources.GetAccords().Find(x => x.key == evnt.value) == null)
                        {
                            isIncompatibility = true;
                        }
                        break;
                    case "PAD":
                        if (ValueResources.GetPads().Find(x => x.key == evnt.value) == null)
                        {
                            isIncompatibility = true;
                        }
                        break;
                }
            }
            if (isIncompatibility)
            {
                UpdateWindow.showDialog($"برای پخش این موزیک نیاز به آخرین ورژن برنامه میباشد.");
                AnalyticsBridge.NewDesignEvent($"PlaySong:RequredNewVersion");
            }
            else
            {
                if (saz != null)
                {
                    if (OrgManager.instance.currentProfile != saz)
                    {
                        // Waits behind the loading screen until a different instrument is loaded,
                        // so the clock does not start during the load.
                        yield return LoadingSystem.IELoading(OrgManager.instance.IELoadSaz(saz));
                    }
                }
                {//Logic
                    // Cursors go back to the start so PhysicsProcess scans the newly sorted lists
                    // from the first item.
                    _cluster_notes_count = currentClip.notes.Count;
                    _cluster_notes_start_index = 0;
                    _cluster_notes_end_index = 0;

                    _cluster_events_count = currentClip.events.Count;
                    _cluster_events_start_index = 0;
                }
                if (currentClip.asOnlineClip)
                {
                    _uploadMusicPanel.SetActive(false);
                    _onlineMusicPanel.SetActive(true);
                    setOnlineClipTime = Time.time;
                }
                else
                {
                    _uploadMusicPanel.SetActive(true);
                    _onlineMusicPanel.SetActive(false);
                }


                OrgManager.instance.Stop();
                recorderBorader.SetActive(false);
                _customTimer = 0;
                _customTimerSpeed = 1;
                _notes_objects = new Dictionary<RecordClip.Note, RecordNote>();
                _events_objects = new Dictionary<RecordClip.Event, RecordEvent>();
                // Clear resets the clock to 0 and speed to 1, so the -2 lead-in has to be set
                // after it; notes at time 0 fire two seconds after the start.
                Clear();
                _customTimer = -2;
                _lines.SetActive(true);
                OrgManager.instance.SetPitch(1, false);
                P.status = Status.Playing;
                {
                    int count = currentClip.notes.Count;
                    for (int i = 0; i < count; i++)
                    {
                        RecordClip.Note note = currentClip.notes[i];
                        // A note whose midi maps to no key gets no object.
                        var organ = OrgManager.MidiIdToOrgKey(note.midi);
                        if (organ)
                        {
                            GameObject obj = Instantiate(_RecoredrNoteSample);
                            obj.name = "#";
                            obj.transform.SetParent(recorderNotesContainer);
                            obj.SetActive(true);
                            // Taking the key's world position puts the sprite in that key's row;
                            // local x is then set to the note time, so one local unit is one
                            // second and the camera follows the clock.
                            obj.transform.position = organ.transform.position;
                            Vector3 pos = obj.transform.localPosition;
                            pos.x = note.time;
                            obj.transform.localPosition = pos;
                            SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();
                            // Example: a note at 1.234 s gets order 123, so later notes draw above
                            // earlier ones at 0.01 s resolution.
                            spriteRenderer.sortingOrder = (int)(note.time * 100);
                            Vector2 _size = spriteRenderer.size;
                            spriteRenderer.color = organ.type == OrgKey.Type.Black ? Color.black : WhiteColor;
                            // Width is the duration with a floor of 0.3; a 0.1 s note is drawn 0.3
                            // wide.
                            _size.x = Mathf.Max(0.3f, note.duration);
                            spriteRenderer.size = _size;
                            RecordNote rn = obj.GetComponent<RecordNote>();
                            rn.SetNote(note);
                            _notes_objects.Add(note, rn);                        }
                    }
                }
                {
                    int count = currentClip.events.Count;
                    for (int i = 0; i < count; i++)
                    {
                        RecordClip.Event _event = currentClip.events[i];
                        // All events are placed in the row of the key with id 5.
                        var organ = OrgManager.IdToOrgKey(5);
                        if (organ)
                        {
                            GameObject obj = Instantiate(_RecoredrEventSample);
                            obj.name = "#";
                            obj.transform.SetParent(recorderNotesContainer);
                            obj.SetActive(true);
                            float x = 0.1f;
                            obj.transform.position = organ.transform.position;
                            Vector3 pos = obj.transform.localPosition;
                            pos.x = _event.time;
                            obj.transform.localPosition = pos;
                            SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();
                            float newXSize = x;
                            spriteRenderer.sortingOrder = (int)(_event.time * 100);
                            Vector2 _size = spriteRenderer.size;
                            // With x fixed at 0.1, the floor always gives a width of 0.13.
                            _size.x = Mathf.Max(0.13f, newXSize);
                            spriteRenderer.size = _size;
                            RecordEvent rn = obj.GetComponent<RecordEvent>();
                            // These events are hidden but still get objects, because
                            // PhysicsProcess fires events through _events_objects.
                            if (_event.name == "KEYSCROLL" || _event.name == "SAZ" || _event.name == "ACT")
                            {
                                spriteRenderer.enabled = false;
                            }
                            else
                            {
                                spriteRenderer.enabled = true;
                            }
                            rn.Set(_event);
                            _events_objects.Add(_event, rn);
                        }
                    }
                }


                _lines.SetActive(true);
                OrgManager.instance.playerAnimator.SetBool("isPlaying", true);
                OrgManager.ShowPlayerPannel();
                MiniProfile.instance.Hide();
                UITextRefresh(true);
                MenuManager.StaticOpenPage("GamePlayerPage");

                if (openFrom != "NONE")
                {
                    ToastSystem.Toast("موسیقی در حال پخش", 1);
                    AnalyticsBridge.NewDesignEvent($"PlaySong:Playing");
                }

                SoundFxManager.PlayFx(ShareResource.instance.playAudioClip);
            }
        }

    }
    /// <summary>
    /// Accumulates frame time so the timer text is rebuilt at most every 0.5 s unless forced.
    /// </summary>
    float _UITextRefreshOP = 0; //performance
    /// <summary>
    /// Playback reads the clock before it is advanced this frame, so notes fire against the
    /// previous frame's time; the end check passes isEnded so a finished training run can cheer.
    /// </summary>
    void Update()
    {
        UITextRefresh(false);

        if (status == Status.Playing)
        {
            _progress_handler.localScale = new Vector3(_customTimer / currentClip.clipLength, 1, 1);
            SetCameraRecorderTime(_customTimer);
            PhysicsProcess();
            if (currentClip.clipLength < _customTimer)
            {
                Stop(true);
            }
        }
        if (status == Status.Playing || status == Status.Recording)
        {
            _customTimer += Time.deltaTime * _customTimerSpeed;
        }

        if (status == Status.Recording)
        {
            if (_customTimer > maxRecordClipLenght)
            {
                Stop();
            }
        }

        // Clamping first caps the assist time at 1 s; then it falls by one per second, e.g. 0.5
        // reaches 0 after half a second.
        assistTimer = Mathf.MoveTowards(Mathf.Clamp(assistTimer, 0, 1), 0, Time.deltaTime);
    }

    /// <summary>
    /// Recording shows the raw elapsed clock; playback shows the time left with a minus sign, e.g.
    /// a 90 s clip at clock 15 shows 1 minute 15 seconds.
    /// </summary>
    private void UITextRefresh(bool Force)
    {
        _UITextRefreshOP += Time.deltaTime;

        if (_UITextRefreshOP > 0.5f)
        {
            _UITextRefreshOP = 0;
            Force = true;
        }

        if (Force)
        {
            if (status == Status.Recording)
            {
                TimeSpan t = TimeSpan.FromSeconds(_customTimer);
                OrgMenuManager.instance._recorderPanel_timer_text.text = t.Minutes.ToString("00'") + ":" + t.Seconds.ToString("00\"");
            }
            else
            {
                if (status == Status.Playing)
                {

                    TimeSpan t = TimeSpan.FromSeconds(currentClip.clipLength - _customTimer);
                    _progress_timer.text = "-" + t.Minutes.ToString("0'") + ":" + t.Seconds.ToString("00\"");
                }
            }
        }
    }
    /// <summary>
    /// Same Note objects as currentClip.notes ordered by end time, so they share keys with
    /// _notes_objects and exits are found in end order.
    /// </summary>
    List<RecordClip.Note> notes_e;
    /// <summary>
    /// Moves the cursors forward each frame, entering notes and events whose time has come and
    /// exiting notes whose end has passed; while training freezes the clock, nothing new is
    /// entered.
    /// </summary>
    void PhysicsProcess()
    {
        int _travCount = 0;
        for (int i = _cluster_notes_start_index; i < _cluster_notes_count; i++)
        {
            // Stops after two later items in a row, which is enough because the list is sorted.
            // Example: cursor 4, notes 4 and 5 due, 6 and 7 not: enters 4 and 5, cursor becomes 6,
            // breaks at index 8.
            if (_travCount > 1)
                break;
            if (currentClip.notes[i].time <= _customTimer)
            {
                _travCount = 0;
                _cluster_notes_start_index++;
                OnEnterNote(_notes_objects[currentClip.notes[i]]);
            }
            else
            {
                _travCount++;
            }
        }

        _travCount = 0;
        // Exit pass over notes_e, so a long note can exit after shorter notes that started later.
        for (int i = _cluster_notes_end_index; i < _cluster_notes_count; i++)
        {
            if (_travCount > 1)
                break;
            if (notes_e[i].time + notes_e[i].duration <= _customTimer)
            {
                _travCount = 0;
                _cluster_notes_end_index++;
                OnExitNote(_notes_objects[notes_e[i]]);
            }
        }



        _travCount = 0;
        // Event pass with the same early break as the note start pass.
        for (int i = _cluster_events_start_index; i < _cluster_events_count; i++)
        {
            if (_travCount > 1)
                break;
            if (currentClip.events[i].time <= _customTimer)
            {
                _travCount = 0;
                _cluster_events_start_index++;
                OnEnterEvent(_events_objects[currentClip.events[i]]);
            }
            else
            {
                _travCount++;
            }
        }
    }

    /// <summary>
    /// Only assigns the clip; Play must follow to sort it and build the objects.
    /// </summary>
    public void SetClip(RecordClip clip)
    {
        currentClip = clip;
    }
    /// <summary>
    /// Builds currentClip from the notes of track 1 in midiFile's JSON and plays it; currentClip
    /// must already exist. Example: midi 60 becomes 19, and note times 2.5 and 3.0 become 0 and
    /// 0.5.
    /// </summary>
    public void LoadMidiText()
    {
        Clear();
        var data = JSON.Parse(midiFile.text)["tracks"][1]["notes"];
        currentClip.Clear();
        // Times are made relative to the first note in the array, not the smallest time.
        float startTime = -1;
        for (int i = 0; i < data.Count; i++)
        {
            if (startTime == -1)
            {
                startTime = data[i]["time"].AsFloat;
            }
            currentClip.AddNote(new RecordClip.Note()
            {
                midi = data[i]["midi"].AsInt - 41,
                time = data[i]["time"].AsFloat - startTime,
                duration = data[i]["duration"].AsFloat,
            });
        }
        // The SAZ event with the current instrument lets IEPlay's play branch run.
        currentClip.AddEvent(new RecordClip.Event() { name = "SAZ", value = OrgManager.instance.currentProfile.key });
        // Length is the latest note end; Max throws on an empty note list.
        currentClip.clipLength = currentClip.notes.Max(x => x.time + x.duration);
        Play("");
    }
    /// <summary>
    /// Reads _customTimer rather than its argument; example: clock 10 puts the camera at local x
    /// 7.58.
    /// </summary>
    void SetCameraRecorderTime(float t)
    {
        Vector3 p = _recorderCamera.localPosition;
        p.x = -2.42f + _customTimer;
        _recorderCamera.localPosition = p;
    }
    #endregion
    #region Main physis
    /// <summary>
    /// True when any note from the start cursor onward begins no more than 0.4 s ahead of the clock
    /// and has this midi; example: clock 5.0 and a note at 5.3 on midi 12 accept a press of 12.
    /// </summary>
    bool IsCucessKeyPress(int midi)
    {
        for (int i = _cluster_notes_start_index; i < _cluster_notes_count; i++)
        {
            if (currentClip.notes[i].time <= _customTimer + 0.4f)
            {
                if (currentClip.notes[i].midi == midi)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Called for every key press; fires onKeyDown, then records or scores it, and returns whether
    /// the press counts. Outside recording and training it returns false.
    /// </summary>
    public static bool OnKeyDown(int midi, bool fromTouch)
    {
        var key = OrgManager.MidiIdToOrgKey(midi);

        bool register = false;
        if (P.onKeyDown != null)
            P.onKeyDown(midi);

        if (P.status == Status.Recording)
        {
            // The first key of a recording sets the gap point so its note starts at 0.
            if (P.gapTimer == -1)
            {
                P.gapTimer = P._customTimer;
            }
            // Duration is filled in by OnUpKey; until then the note is only buffered.
            P.buffter.Add(new RecordClip.Note()
            {
                midi = midi,
                time = P._customTimer - P.gapTimer
            });
            register = true;
        }
        else if (P.training)
        {
            var triggerNote = P.inTriggerNotesFull.Find(i => i._note.midi == midi);
            if (fromTouch)
            {
                // For touch presses, the smallest key distance on z between the pressed key and
                // any pending note, scaled by 8.3, or -1 when none is pending; only an exact match
                // of 0 grants assistant time.
                float minKeyDistance = P.inTriggerNotesFull.Count(i => !i.isDone) == 0 ? -1 : P.inTriggerNotesFull.Where(i => !i.isDone).Min(i => Math.Abs(OrgManager.MidiIdToOrgKey(i._note.midi).Position.z - OrgManager.MidiIdToOrgKey(midi).Position.z)) * 8.3f;
                if (minKeyDistance == 0)
                {
                    P.assistTimer = P.mistakeAssitTime;
                }
            }
            else
            {
                // For other presses, assistant time is granted when the same key was touched less
                // than 0.4 s earlier.
                if (Time.time - key.keyDownTouchTime < 0.4f)
                {
                    P.assistTimer = P.mistakeAssitTime;
                }
            }
            if (triggerNote != null)
            {
                // A matched note resumes the clock and scores a point.
                triggerNote.isDone = true;
                P._customTimerSpeed = 1;
                register = true;
                P.score++;
            }
            else
            {
                // An unmatched press still counts if a matching note is close ahead, but the score
                // always drops.
                register = P.IsCucessKeyPress(midi);
                P.score--;
            }
        }
        return register;
    }
    /// <summary>
    /// Completes the buffered note for this key on release; example: gap 2, pressed at clock 5
    /// (time 3), released at 5.6 gives duration 0.6. Notes are added in release order, and any key
    /// still held at Stop is never added.
    /// </summary>
    public static void OnUpKey(int midi)
    {
        if (P.onKeyUp != null)
            P.onKeyUp(midi);
        if (P.status == Status.Recording)
        {
            if (P.gapTimer == -1)
            {
                P.gapTimer = P._customTimer;
            }
            RecordClip.Note note = P.buffter.Find(i => i.midi == midi);
            if (note != null)
            {
                note.duration = P._customTimer - P.gapTimer - note.time;
                P.buffter.Remove(note);
                P.currentClip.AddNote(note);
            }
        }
    }
    #endregion
    #region Events
    /// <summary>
    /// Only while recording, maps the item's type to an event tag and stores it with its key; an
    /// unlisted type gets an empty tag.
    /// </summary>
    public static void OnSetOrgProfileItem(DataTypeBase item)
    {
        if (P.status == Status.Recording)
        {
            string key = "";
            if (item is RitmData)
            {
                key = "RITM";
            }
            else if (item is OrgProfile)
            {
                key = "SAZ";
            }
            else if (item is AcordData)
            {
                key = "ACORD";
            }
            else if (item is PadData)
            {
                key = "PAD";
            }

            //Gap
            if (key != "SAZ")
            {
                if (P.gapTimer == -1)
                {
                    P.gapTimer = P._customTimer;
                }
            }
            //Save in clip
            P.currentClip.events.Add(new RecordClip.Event()
            {
                time = P._customTimer- P.gapTimer,
                name = key,
                value = item.key
            });
        }
    }
    /// <summary>
    /// Act events take time 0 before the gap point and never start it themselves.
    /// </summary>
    public static void OnSetAct(string actName)
    {
        if (P.status == Status.Recording)
        {
            //Save in clip
            P.currentClip.events.Add(new RecordClip.Event()
            {
                time = P.gapTimer == -1 ? 0 : P._customTimer - P.gapTimer,
                name = "ACT",
                value = actName
            });
        }
    }
    /// <summary>
    /// Invariant culture keeps a dot as decimal mark, matching the parse in OnEnterEvent on any
    /// locale.
    /// </summary>
    public static void OnSetPitch(float pitch)
    {
        if (P.status == Status.Recording)
        {
            //Save in clip
            P.currentClip.events.Add(new RecordClip.Event()
            {
                time = P.gapTimer == -1 ? 0 : P._customTimer - P.gapTimer,
                name = "PITCH",
                value = pitch.ToString(System.Globalization.CultureInfo.InvariantCulture)
            });
        }
    }
    /// <summary>
    /// Unlike the other hooks there is no status check, so it appends to currentClip whenever
    /// called and needs a clip to exist.
    /// </summary>
    public static void OnChangeKeyboardScroll(float value)
    {
        P.currentClip.events.Add(new RecordClip.Event()
        {
            time = P.gapTimer == -1 ? 0 : P._customTimer - P.gapTimer,
            name = "KEYSCROLL",
            value = value.ToString(System.Globalization.CultureInfo.InvariantCulture)
        });
    }
    #endregion
    #region Train
    /// <summary>
    /// In training, releases the key, costs a point for a missed note unless assistant mode is on,
    /// drops the note from both lists, resumes the clock when no awaited notes remain and hides the
    /// object; otherwise it only releases the key highlight.
    /// </summary>
    public void OnExitNote(RecordNote rn)
    {
        var key = OrgManager.MidiIdToOrgKey(rn._note.midi);
        if (P.training)
        {
            key.RecorderPressStatusEvent(false);

            if (!AssistantMode && !rn.isDone)
            {
                score--;
            }
            inTriggerNotes.Remove(rn);
            if (inTriggerNotes.Count == 0)
            {
                _customTimerSpeed = 1;
            }

            inTriggerNotesFull.Remove(rn);
            rn.gameObject.SetActive(false);
        }
        else
        {
            key.RecorderPressStatusEvent(false);
        }
    }
    /// <summary>
    /// Stores the enter time on the key, then in training adds the note to the full list and either
    /// lights the key in assistant mode, skips waiting when the key was touched within 0.4 s, or
    /// freezes the clock to wait for it; outside training it just lights the key.
    /// </summary>
    public void OnEnterNote(RecordNote rn)
    {
        var key = OrgManager.MidiIdToOrgKey(rn._note.midi);
        key.lastEnterBlockTime = Time.time;
        if (P.training)
        {
            inTriggerNotesFull.Add(rn);
            if (AssistantMode)
            {
                key.RecorderPressStatusEvent(true);
            }
            else if (Time.time - key.keyDownTouchTime < 0.4f)
            {

            }
            else
            {
                inTriggerNotes.Add(rn);
                _customTimerSpeed = 0;
                if (_customTimerSpeed == 0)
                {
                    rn.ShowEffect();
                }
            }
            // An early touch renews assistant time and any other entry ends it, so assistant mode
            // only lasts across notes played early.
            if (Time.time - key.keyDownTouchTime < 0.4f)
            {
                assistTimer = mistakeAssitTime;
            }
            else
            {
                assistTimer = 0;
            }
        }
        else
        {
            key.RecorderPressStatusEvent(true);
        }
    }

    /// <summary>
    /// Applies a reached event: rhythm, chord and pad keys are looked up and ignored if unknown,
    /// scroll and pitch are parsed with invariant culture and throw on bad text, and only the STOP
    /// act does anything. SAZ is not handled here because IEPlay loads the instrument before
    /// playback.
    /// </summary>
    public void OnEnterEvent(RecordEvent re)
    {
        switch (re._event.name)
        {
            case "RITM":
                {
                    var ritm = ValueResources.GetRitms().Find(x => x.key == re._event.value);
                    if (ritm != null)
                    {
                        OrgRitmSystem.Play(ritm);
                    }
                }
                break;
            case "ACORD":
                {
                    var acord = ValueResources.GetAccords().Find(x => x.key == re._event.value);
                    if (acord != null)
                    {
                        OrgAcordSystem.Play(acord);
                    }
                }
                break;
            case "PAD":
                {
                    var pad = ValueResources.GetPads().Find(x => x.key == re._event.value);
                    if (pad != null)
                    {
                        OrgPadSystem.Play(pad);
                    }
                }
                break;
            case "KEYSCROLL":
                {
                    OrgMenuManager.instance.SetKeyboardScroll(float.Parse(re._event.value, System.Globalization.CultureInfo.InvariantCulture));
                }
                break;
            case "ACT":
                {
                    switch (re._event.value)
                    {
                        case "STOP":
                            OrgManager.instance.Stop();
                            break;
                        default:
                            break;
                    }
                }
                break;
            case "PITCH":
                {
                    OrgRitmSystem.instance.SetPitch(float.Parse(re._event.value, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                }
            default:
                break;
        }
    }
    #endregion

    /// <summary>
    /// Stops and clears playback, then either offers the rating dialog or returns to the page in
    /// openFrom; both dialog callbacks reopen the online page the same way.
    /// </summary>
    public void BackToOnlinePage()
    {
        OnlinePage.autoRefresh = false;
        Stop();
        Clear();

        // The dialog needs level above 1, a login, a clip from another account, more than 5 s
        // since the clip started, and no stored rating key for this clip id.
        if (GameManager.level > 1 && 
            OrgNetworkManager.isLogin &&
            OrgNetworkManager.accountId != currentClip.accountId &&
            Time.time - setOnlineClipTime > 5 &&
            !SaveSystem.HasHey("setRateClip_" + currentClip.onlineClipId))
        {
            // With this value Time.time minus it stays negative, so the dialog cannot show again
            // until a new online clip resets the time.
            setOnlineClipTime = float.MaxValue;
            LikeWindow.showDialog(() =>
            {
                OrgMenuManager.instance.onlinePage.gameObject.SetActive(true);
                GameManager.instance.ShowForceVideo_Rand(1.4f);
            }, () =>
            {
                OrgMenuManager.instance.onlinePage.gameObject.SetActive(true);
                GameManager.instance.ShowForceVideo_Rand(1.4f);
            },currentClip);
        }
        else
        {
            if (openFrom == "OnlinePage")
            {
                OrgMenuManager.instance.onlinePage.gameObject.SetActive(true);
                GameManager.instance.ShowForceVideo_Rand();
            }
            else
            {
                MenuManager.p.GoToOffline();
            }
        }
    }
    /// <summary>
    /// Clear runs before Stop and resets the clock to 0, so if called while recording, Stop sees a
    /// clock under 10 s and discards the clip rather than saving it.
    /// </summary>
    public void BackToOrg()
    {
        P.Clear();
        P.Stop();
        P._lines.SetActive(false);
        OrgManager.ShowPlayerPannel();
        MiniProfile.ShowStatic();
        if (openFrom == "OnlinePage")
        {
            OrgMenuManager.instance.onlinePage.gameObject.SetActive(true);
        }
        else
        {
            MenuManager.p.GoToOffline();
        }
    }
    /// <summary>
    /// After confirmation deletes the clip file, ignoring the result, then does the same cleanup
    /// and navigation as BackToOrg.
    /// </summary>
    public void RemoveClip()
    {
        YesNoWindow.showDialog("آیا مایل به خذف این کلیپ هستید ؟", () =>
        {
            RecordClip.RemoveInLocal(currentClip);
            ToastSystem.Toast("کلیپ با موفقیت حذف شد", 3);
            P.Clear();
            P.Stop();
            P._lines.SetActive(false);
            OrgManager.ShowPlayerPannel();
            if (openFrom == "OnlinePage")
            {
                OrgMenuManager.instance.onlinePage.gameObject.SetActive(true);
            }
            else
            {
                MiniProfile.ShowStatic();
                MenuManager.p.GoToOffline();
            }
        });
    }
    /// <summary>
    /// Turning training on replays the current clip with "NONE" so openFrom is kept; turning it off
    /// only clears the flag and re-enables the training button, leaving any playback running.
    /// </summary>
    public void TrainingMode(bool mode)
    {
        if (!mode)
        {
            OrgManager.instance.trainingModeButton.interactable = true;
        }
        this.training = mode;
        if (mode)
        {
            ToastSystem.Toast("حالت تمرین فعال شد", 3);
            Play("NONE");
        }
    }

    /// <summary>
    /// The status field starts at Stop; Update advances the clock only in Recording and Playing.
    /// </summary>
    public enum Status
    {
        Recording = 0,
        Stop = 1,
        Playing = 2,
    }
}
