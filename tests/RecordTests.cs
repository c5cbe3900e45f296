/*
 * Drives the org recorder through Game.Do command strings and simulated time from Game.Run, then
 * checks OrgRecordManager state, toasts, the clip files under the localSongs folder, and both
 * replay and training playback. The Record helper calls the same "Record" command twice, once to
 * start and once to stop. NewClip builds clips in memory, which SetClip hands to the recorder
 * without recording them. Every test reads the recorder through the static OrgRecordManager.P and
 * starts with Game.Boot.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Clip = OrgRecordManager.RecordClip;

public class PlayRecordTests
{
    static OrgRecordManager R => OrgRecordManager.P;
    static string Songs => Path.Combine(Application.persistentDataPath, "localSongs");
    /// <summary>
    /// Returns 0 when the folder does not exist yet, so "nothing saved" can be asserted before any
    /// clip was ever written.
    /// </summary>
    static int SongFiles() => Directory.Exists(Songs) ? Directory.GetFiles(Songs).Length : 0;

    /// <summary>Records n presses of C4 (0.5 s apart), then waits until `seconds` have passed since Record, and stops.</summary>
    static void Record(int notes, float seconds, System.Action during = null)
    {
        // The same command starts and stops recording, so each call is followed by a status check
        // that it toggled the expected way.
        Game.Do("call Org/Recorder Record");
        Assert.Equal(OrgRecordManager.Status.Recording, R.status);
        // The callback runs after recording has started and before the first note, so any events
        // it causes are recorded ahead of the notes.
        during?.Invoke();
        float start = Time.time;
        for (int i = 0; i < notes; i++)
        {
            PlayKit.Press(13, 0.3f);
            Game.Run(0.1f);
        }
        // Tops time up so the total counted from start reaches seconds. For example, if the 15
        // presses take about 7.5 s, then 10.5 leaves about 3 s. The start time is taken after the
        // callback, so the callback's own time is not counted.
        Game.Run(seconds - (Time.time - start));
        Game.Do("call Org/Recorder Record");
        Assert.Equal(OrgRecordManager.Status.Stop, R.status);
    }

    static Clip NewClip(float length, params (int midi, float time, float duration)[] notes)
    {
        // The "N" format gives 32 hex digits without hyphens, and a fresh id keeps each clip's
        // file separate.
        var c = new Clip { clipLength = length, localFileId = System.Guid.NewGuid().ToString("N") };
        // Every built clip begins with an SAZ event set to org_classic, and tests change the
        // instrument by overwriting events[0].
        c.events.Add(new Clip.Event { name = "SAZ", value = "org_classic" });
        foreach (var n in notes) c.notes.Add(new Clip.Note { midi = n.midi, time = n.time, duration = n.duration });
        return c;
    }

    /// <summary>
    /// Reads playback progress as the x scale of the progress bar handle. With a 2 s clip, a note
    /// at 0.5 s sits at 0.25.
    /// </summary>
    static float Progress => R._progress_handler.localScale.x;

    [Fact]
    public void Record_NeedsLevel2ThenSavesNotesAndEvents()
    {
        Game.Boot();
        PlayKit.Offline();
        Game.Do("call Org/Recorder Record");
        Assert.True(PlayKit.Toasted("قابلیت ضبط موسیقی در سطح 2 باز میشه"));
        Assert.Equal(OrgRecordManager.Status.Stop, R.status);

        // In the thresholds below, level 1 needs 10 xp, so 12 xp gives level 2 with 2 xp left
        // over.
        GameManager.EarnXp(12);
        // Recording 15 notes over 10.5 s meets both save limits that the next test probes: at
        // least 15 notes and at least 10 s.
        Record(15, 10.5f, () =>
        {
            // Each step here should leave one recorded event from the list checked below: rhythm
            // tile 1 gives ritm_68, chord tile 0 gives acord_c, pad tile 1 gives pad_kick, then
            // pitch, keyboard scroll and stop.
            Game.Do("call Canvas/OrgMenu GoToRitm");
            Game.Run(0.05f);
            Game.Do("call Canvas/OrgMenu/Panel/Display/#[1] OnTap");
            Game.Do("call Canvas/OrgMenu GoToAcord");
            Game.Run(0.05f);
            Game.Do("call Canvas/OrgMenu/Panel/Display/#[0] OnTap");
            Game.Do("call Canvas/OrgMenu GoToPad");
            Game.Run(0.05f);
            Game.Do("call Canvas/OrgMenu/Panel/Display/#[1] OnTap");
            Game.Do("call Org SetPitch 1.1 true");
            Game.Do("type Canvas/OrgMenu/keyboardScrollbar 0.3");
            Game.Do("call Canvas/OrgMenu OnChangedKeyboardSlider");
            Game.Do("call Org Stop");
        });
        Assert.True(PlayKit.Toasted("موسیقی با موفقیت ذخیره شد"));
        Assert.True(OrgMenuManager.instance._recorderPanel_play_button.gameObject.activeSelf);
        Assert.False(OrgMenuManager.instance._recorderPanel_record_button.gameObject.activeSelf);

        // Single() fails unless exactly one clip file was written.
        var saved = Clip.LocalInLoad(Directory.GetFiles(Songs).Single());
        Assert.Equal(15, saved.notes.Count);
        // Pressing key 13 is saved as midi 19 on every note.
        Assert.All(saved.notes, n => { Assert.Equal(19, n.midi); Assert.InRange(n.duration, 0.25f, 0.35f); });
        Assert.InRange(saved.notes[1].time - saved.notes[0].time, 0.45f, 0.55f);
        Assert.InRange(saved.clipLength, 10f, 11f);
        var events = saved.events.Select(e => e.name + " " + e.value).ToArray();
        foreach (var e in new[] { "SAZ org_classic", "RITM ritm_68", "ACORD acord_c", "PAD pad_kick", "PITCH 1.1", "KEYSCROLL 0.3", "ACT STOP" })
            Assert.Contains(e, events);
    }

    [Fact]
    public void Record_ThresholdsFewerThan15NotesOrUnder10sAreNotSaved()
    {
        Game.Boot();
        GameManager.EarnXp(12);
        PlayKit.Offline();
        // 14 notes is one below the minimum, so no file is written and the record button is shown
        // again.
        Record(14, 10.5f);
        Assert.True(PlayKit.Toasted("شما که چیزی نزدید!"));
        Assert.Equal(0, SongFiles());
        Assert.True(OrgMenuManager.instance._recorderPanel_record_button.gameObject.activeSelf);
        Assert.False(OrgMenuManager.instance._recorderPanel_play_button.gameObject.activeSelf);

        // With 15 notes but only 9.8 s, the duration limit is the one that rejects the clip.
        Record(15, 9.8f);
        Assert.True(PlayKit.Toasted("کلیپ های کمتر از 10 ثانیه ضبط نمیشوند"));
        Assert.Equal(0, SongFiles());

        // A pause before the first note is cut from the later events as from the notes.
        Game.Do("call Org/Recorder Record");
        Game.Run(2);
        PlayKit.Press(13);
        Game.Do("call Org SetPitch 1.1 true");
        Assert.InRange(R.currentClip.events.Last(e => e.name == "PITCH").time, 0.1f, 0.4f);
    }

    [Fact]
    public void PlayBack_KeysOnTimeEventsReplayedEndStopsBackAndRemove()
    {
        Game.Boot();
        PlayKit.Offline();
        // The 2 s clip has midi 19 at 0.5 s held 0.4 s, and midi 23 at 1.2 s held 0.3 s.
        var clip = NewClip(2f, (19, 0.5f, 0.4f), (23, 1.2f, 0.3f));
        clip.events[0].value = "piano";
        clip.events.Add(new Clip.Event { name = "RITM", value = "ritm_68", time = 1f });
        // Saving it gives RemoveClip a file to delete, and the folder is later checked to be
        // empty.
        Assert.True(Clip.SaveInLocal(clip));
        R.SetClip(clip);
        Game.Do("call Org/Recorder Play Game");
        // Until polls over frames, because Playing is not reached within the Play call itself.
        Assert.True(Game.Until(() => R.status == OrgRecordManager.Status.Playing));
        Assert.Equal("piano", OrgManager.instance.currentProfile.key);
        Game.Run(0.1f);
        Assert.True(PlayKit.Active("Canvas/Pages/GamePlayerPage"));

        var k19 = OrgManager.MidiIdToOrgKey(19);
        var k23 = OrgManager.MidiIdToOrgKey(23);
        Assert.True(Game.Until(() => k19.isDownRec));
        float down = Time.time;
        // The newest audio stream is the piano C4 sample, so midi 19 is played with the clip's
        // piano instrument.
        Assert.EndsWith("/piano/piano_C4.ogg", AndroidNativeAudio.files[AndroidNativeAudio.streams[AndroidNativeAudio.streams.Keys.Max()].fileId]);
        Assert.True(Game.Until(() => !k19.isDownRec));
        // Worked timing: key down at 0.5 s and up at 0.9 s is 0.4 s, and midi 23 at 1.2 s falls
        // 0.7 s after the first down.
        Assert.InRange(Time.time - down, 0.35f, 0.45f);
        Assert.True(Game.Until(() => k23.isDownRec));
        Assert.InRange(Time.time - down, 0.65f, 0.75f);
        // By 1.2 s the RITM event at 1.0 s has been applied.
        Assert.Equal("ritm_68", OrgRitmSystem.instance.current.key);
        Assert.True(Game.Until(() => R.status == OrgRecordManager.Status.Stop));
        // Midi 23 is released at 1.5 s, before the clip ends at 2 s.
        Assert.False(k23.isDownRec);

        Game.Do("call Org/Recorder BackToOrg");
        Game.Run(0.5f);
        Assert.True(PlayKit.Active("Canvas/Pages/Game"));
        Assert.False(PlayKit.Active("Canvas/Pages/GamePlayerPage"));

        Game.Do("call Org/Recorder Play Game");
        Game.Run(0.5f);
        Game.Do("call Org/Recorder RemoveClip");
        // RemoveClip asks first, and only the Yes answer deletes the file, stops playback and
        // returns to the Game page.
        Game.Do("call Canvas/Windows/YesNoWindow Yes");
        Assert.True(PlayKit.Toasted("کلیپ با موفقیت حذف شد"));
        Assert.Equal(OrgRecordManager.Status.Stop, R.status);
        Game.Run(0.5f);
        Assert.True(PlayKit.Active("Canvas/Pages/Game"));
        Assert.Equal(0, SongFiles());

        var newer = NewClip(2f, (19, 0.5f, 0.4f));
        // A PAD value that no asset has makes playback refuse: the update window opens and the
        // status stays Stop.
        newer.events.Add(new Clip.Event { name = "PAD", value = "pad_from_a_later_version" });
        R.SetClip(newer);
        Game.Do("call Org/Recorder Play Game");
        Game.Run(0.2f);
        Assert.True(UpdateWindow.instance.isOpen);
        Assert.Equal(OrgRecordManager.Status.Stop, R.status);
    }

    [Fact]
    public void Training_WaitsForTheRightKeyScoresAndAssists()
    {
        Game.Boot();
        PlayKit.Offline();
        // Three notes (19, 23, 25) share 0.5 s and one note (21) comes at 0.8 s, so the first wait
        // is at 0.5/2 = 0.25 progress.
        R.SetClip(NewClip(2f, (19, 0.5f, 0.3f), (23, 0.5f, 0.15f), (25, 0.5f, 0.8f), (21, 0.8f, 0.2f)));
        Game.Do("call Org/Recorder TrainingMode true");
        Assert.True(PlayKit.Toasted("حالت تمرین فعال شد"));
        Assert.True(Game.Until(() => Progress >= 0.25f));
        float waiting = Progress;
        Game.Run(1);
        // In training mode progress holds at the due notes until a key is pressed, here for a full
        // simulated second.
        Assert.Equal(waiting, Progress);
        Assert.Equal(0, R.score);

        PlayKit.Press(25);
        // This press costs a point and does not move progress on.
        Assert.Equal(-1, R.score);
        Assert.Equal(waiting, Progress);

        int streams = AndroidNativeAudio.streams.Keys.Max();
        // Key 13 (midi 19) earns the point back and lets progress move on, even though 23 and 25
        // are due at the same time.
        PlayKit.Press(13);
        Assert.Equal(0, R.score);
        Assert.True(Progress > waiting);
        Assert.True(Game.Until(() => Progress >= 0.36f));
        Assert.Equal(0, R.score);
        var k21 = OrgManager.MidiIdToOrgKey(21);
        Assert.True(Game.Until(() => k21.isDownRec));
        // Midi 21 goes down without a press from the test, and a new audio stream shows it was
        // sounded.
        Assert.True(AndroidNativeAudio.streams.Keys.Max() > streams);
        Assert.True(Game.Until(() => Progress >= 0.6f));
        int before = R.score;
        Assert.True(Game.Until(() => R.status == OrgRecordManager.Status.Stop));
        // Between 0.6 progress and the end of the clip, the score drops by exactly one.
        Assert.Equal(before - 1, R.score);
    }
}
