/*
 * Drives the keyboard through typed touch commands and checks the pressed key, its material, the
 * native audio stream it starts and how that stream fades. It then checks how keyboard size,
 * scroll and pitch change which sample plays and at what rate. Streams are read from
 * AndroidNativeAudio's static tables, and the saved pitch from the PlayerPrefs text file in the
 * data folder.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayKeyboardTests
{
    /// <summary>
    /// Takes the stream with the largest id as the one last started.
    /// </summary>
    static AndroidNativeAudio.Stream Last(out int id)
    {
        id = AndroidNativeAudio.streams.Keys.Max();
        return AndroidNativeAudio.streams[id];
    }

    /// <summary>
    /// Reads the PITCH line of the prefs file, splits it on tabs and parses the third field with
    /// the invariant culture.
    /// </summary>
    static float SavedPitch() => float.Parse(System.IO.File.ReadAllLines(Application.persistentDataPath + "/PlayerPrefs.txt")
        .First(l => l.StartsWith("PITCH\t")).Split('\t')[2], System.Globalization.CultureInfo.InvariantCulture);

    [Fact]
    public void Keyboard_TouchPlaysTheKeySampleThenScrollSizeAndPitch()
    {
        Game.Boot();
        PlayKit.Offline();
        var downs = new List<int>();
        OrgRecordManager.P.onKeyDown += m => downs.Add(m);
        var c4 = OrgManager.MidiIdToOrgKey(19);

        // x 444 falls on key 13, whose centre Press puts at 12.5 × 35.56 = 444.5; the test expects
        // midi id 19 there.
        Game.Do("touch 444 100");
        Game.Run(0.1f);
        Assert.True(c4.isDown);
        Assert.Equal(new[] { 19 }, downs);
        Assert.Same(OrgManager.instance.whiteKeyDownMaterial, c4.transform.Find("spin/mesh").GetComponent<Renderer>().material);
        var s = Last(out int id);
        Assert.EndsWith("/org_classic/org_classic_C4.ogg", AndroidNativeAudio.files[s.fileId]);
        Assert.Equal(1f, s.rate);
        Assert.Equal(-1, s.loop);
        Assert.Equal(1f, s.leftVolume);
        Game.Do("release");
        Game.Run(0.1f);
        Assert.False(c4.isDown);
        // Release lowers the volume over time instead of stopping at once; half a second later the
        // stream is gone from the table.
        Assert.InRange(s.leftVolume, 0.01f, 0.9f);
        Game.Run(0.5f);
        Assert.False(AndroidNativeAudio.streams.ContainsKey(id));

        // Twice as wide, scrolled to 0.3: the same touch lands on key 12, which shares key 10's A3 sample.
        Game.Do("type Canvas/OrgMenu/keyBoardSizeScrollbar 1");
        Game.Do("type Canvas/OrgMenu/keyboardScrollbar 0.3");
        Assert.Equal(2f, Game.Find("Org/Size").transform.localScale.z);
        Assert.Equal(-14.4f, Game.Find("Org/Camera").transform.position.z, 3);
        PlayKit.Press(13);
        Assert.Equal(18, downs.Last());
        s = Last(out _);
        Assert.EndsWith("/org_classic/org_classic_A3.ogg", AndroidNativeAudio.files[s.fileId]);
        // 1.1225 is 2^(2/12) = 1.12246 to four places: the note plays two semitones above its
        // shared sample.
        Assert.Equal(1.1225f, s.rate, 4);

        Game.Do("call Org SetPitch 1.1 true");
        Assert.Equal(1.1f, SavedPitch());
        Assert.Equal("1.1", OrgMenuManager.instance.pitchTextValue.text);
        PlayKit.Press(13);
        Assert.Equal(1.1f * 1.1225f, Last(out _).rate, 4);
        Game.Do("type Canvas/OrgMenu/pitchScrollbar 0.7");
        PlayKit.Press(13);
        Assert.Equal(1.008f * 1.1225f, Last(out _).rate, 4);
        Game.Do("call Canvas/OrgMenu PitchScollUp");
        Assert.Equal(1f, OrgManager.instance.pitch);

        Game.Do("call Org PitchUp");
        Assert.Equal(1.12f, OrgRitmSystem.instance.pitch, 4);
        Assert.Equal("1.12", OrgMenuManager.instance.pitchTextValue.text);
        Assert.Equal(1.12f, SavedPitch(), 4);
        // From 1.12, two PitchDown calls give 1.08, so each step here is 0.02.
        Game.Do("call Org PitchDown");
        Game.Do("call Org PitchDown");
        Assert.Equal(1.08f, OrgRitmSystem.instance.pitch, 4);
        Game.Do("call Org ResetPitch");
        Assert.Equal(1f, OrgRitmSystem.instance.pitch);
        Assert.Equal("1", OrgMenuManager.instance.pitchTextValue.text);
    }
}
