using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;
using Clip = OrgRecordManager.RecordClip;

// Calls through the game's own network code, and reads of the online page.
static class OnlineKit
{
    /// <summary>
    /// "t" plus eight hex digits of a new Guid, such as t3f9a0c12, so a search finds only this
    /// test's clips.
    /// </summary>
    public static string Tag() => "t" + Guid.NewGuid().ToString("N").Substring(0, 8);

    public static void Start(bool level2 = true)
    {
        Game.Boot();
        Assert.True(Game.Until(() => Game.Logged("Login:Success")));
        if (level2) GameManager.EarnXp(12);
    }

    /// <summary>
    /// Builds the request as JSON, type first, then key/value pairs; an odd last key is dropped by
    /// the i + 1 test. Api("GetProfile", "accountId", "5") sends
    /// {"type":"GetProfile","accountId":"5"}.
    /// </summary>
    public static JObject Api(string type, params string[] kv)
    {
        var p = JSONNode.Parse("{}");
        p["type"] = type;
        for (int i = 0; i + 1 < kv.Length; i += 2) p[kv[i]] = kv[i + 1];
        JObject got = null; bool done = false;
        // Both callbacks end the wait; on an error got stays null.
        GameManager.RunProcess(OrgNetworkManager.IECallApi(p, j => { got = j; done = true; }, e => done = true));
        Assert.True(Game.Until(() => done));
        return got;
    }

    /// <summary>
    /// perPage 1000 asks for all matches in one page; the clips sit under onlineData.clips.
    /// </summary>
    public static JArray Clips(string type, params string[] kv) => (JArray)Api(type, kv.Concat(new[] { "perPage", "1000" }).ToArray())["onlineData"]["clips"];

    // Uploads a clip and publishes it as UploadWindow does (or publishes a given file name); returns the clipId.
    public static string Publish(string title, string filename = null)
    {
        string id = null; bool done = false;
        // Passes length 11.2, the generated clip's length; an error also ends the wait, leaving id
        // null so the NotNull check fails.
        Action<string> publish = f => OrgNetworkManager.PublishSong(f, title, "", "", 11.2f, j => { id = (string)j["clipId"]; done = true; }, e => done = true);
        if (filename != null) publish(filename);
        else
        {
            var c = new Clip { clipLength = 11.2f };
            // Sixteen notes on midi 20 to 27 twice over, one every 0.7 s: the last starts at 10.5
            // and ends at 10.8, inside the 11.2 s clip.
            for (int i = 0; i < 16; i++) c.AddNote(new Clip.Note { midi = 20 + i % 8, time = i * 0.7f, duration = 0.3f });
            c.AddEvent(new Clip.Event { name = "SAZ", value = OrgManager.instance.currentProfile.key });
            // Uploader hands the uploaded file name to publish, so upload and publish run in that
            // order.
            OrgNetworkManager.Uploader(c.GetBytes(), publish, e => done = true);
        }
        Assert.True(Game.Until(() => done));
        Assert.NotNull(id);
        return id;
    }

    public static OnlinePage Page => Game.Find<OnlinePage>("Canvas/Pages/Online");
    public static OnlineCategoryPanel Categories => Game.Find<OnlineCategoryPanel>("Canvas/Pages/Online/Categories");

    public static List<OnlinePage.ClipRowData> Rows() =>
        ((List<UI_AdaptorList.AdaptorRowItem>)typeof(OnlinePage).GetField("rows", Flags).GetValue(null)).Cast<OnlinePage.ClipRowData>().ToList();

    public static string Title(OnlinePage.ClipRowData r) => (string)r.onlineData["title"];

    // Runs a list action and waits for its answer (OnRefreshData advances the page number).
    public static List<OnlinePage.ClipRowData> Load(Action go)
    {
        var f = typeof(OnlinePage).GetField("pageNumber", Flags);
        go();
        // Read after go: if the action resets the page number when it starts, the wait is measured
        // from that value rather than an older, higher one.
        int start = (int)f.GetValue(Page);
        Assert.True(Game.Until(() => (int)f.GetValue(Page) > start));
        Game.Run(0.1f);
        return Rows();
    }

    public static void GoOnline() => Load(() => Game.Do("call Canvas GoToOnline"));

    public static List<OnlinePage.ClipRowData> Search(string text)
    {
        Categories.GoToSearch();
        Assert.True(InputTextWindow.instance.isOpen);
        Game.Do("type Canvas/Windows/InputTextWindow/inputName " + text);
        return Load(() => Game.Do("call Canvas/Windows/InputTextWindow Ok"));
    }

    /// <summary>
    /// View 0 is Row(Clone)[7], view 1 Row(Clone)[6] and so on, over the eight row views the list
    /// reuses.
    /// </summary>
    public static UI_ClipRow View(int i) => Game.Find<UI_ClipRow>("Canvas/Pages/Online/List/View/Rows/Row(Clone)[" + (7 - i) + "]");

    /// <summary>
    /// Does not wait, unlike PlayKit.Toasted: true if the text is still queued in listData or is
    /// shown, Farsi-shaped, on any toast item, hidden ones included.
    /// </summary>
    public static bool Toasted(string text)
    {
        var queued = (System.Collections.IEnumerable)typeof(ToastSystem).GetField("listData", Flags).GetValue(null);
        return queued.Cast<ToastSystem.Data>().Any(d => d.desc == text)
            || Game.Find("Canvas/Toasts").GetComponentsInChildren<ToastItem>(true).Any(t => t.textUi.text == text.ToFarsi());
    }

    /// <summary>
    /// Static and instance together, so one set serves the static rows and listData and the
    /// instance pageNumber; non-public members only.
    /// </summary>
    const BindingFlags Flags = BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic;
}

public class OnlineT2Tests
{
    [Fact]
    public void MidiText_BecomesClipAndPlaysKeysInOrder()
    {
        // Stays below level 2: loading the midi text does not need it.
        OnlineKit.Start(false);
        var rec = OrgRecordManager.P;
        var played = new List<int>();
        rec.onKeyDown += played.Add;
        Game.Do("call Org/Recorder LoadMidiText");
        Game.Run(0.2f);
        // The notes of the second track of the JSON midi text the recorder holds.
        var song = JObject.Parse(rec.midiFile.text)["tracks"][1]["notes"];
        Assert.Equal(OrgRecordManager.Status.Playing, rec.status);
        Assert.True(Game.Find("Canvas/Pages/GamePlayerPage").activeSelf);
        // Each note's midi drops by 41: midi 60 becomes 19, the C4 key of the keyboard test.
        Assert.Equal(song.Select(n => (int)n["midi"] - 41), rec.currentClip.notes.Select(n => n.midi));
        Assert.Equal(0f, rec.currentClip.notes[0].time);
        // Times shift so the first note starts at 0, and the length runs from the first start to
        // the latest end: notes starting at 2.0 and ending at 9.5 at the latest give 7.5.
        Assert.Equal(song.Max(n => (float)n["time"] + (float)n["duration"]) - (float)song[0]["time"], rec.currentClip.clipLength, 3);
        Assert.Contains(rec.currentClip.events, e => e.name == "SAZ" && e.value == OrgManager.instance.currentProfile.key);
        // Ten seconds of frames play the clip through; the keys must fire in the song's order and
        // the recorder then stops.
        Game.Run(10);
        Assert.Equal(song.Select(n => (int)n["midi"] - 41), played);
        Assert.Equal(OrgRecordManager.Status.Stop, rec.status);
    }

    [Fact]
    public void Publish_RecordedSongReachesServer()
    {
        OnlineKit.Start();
        string title = OnlineKit.Tag();
        Game.Do("call Canvas GoToOffline");
        var rec = OrgRecordManager.P;
        // The first Record call starts recording and the second, after the notes, ends it.
        rec.Record();
        for (int i = 0; i < 16; i++)
        {
            // Cycles keys 12 to 17, at (n − 0.5) × 35.56, held and then released for 0.35 s each,
            // for sixteen notes; invariant formatting keeps the dot.
            Game.Do("touch " + ((12 + i % 6 - 0.5f) * 35.56f).ToString(System.Globalization.CultureInfo.InvariantCulture) + " 100");
            Game.Run(0.35f);
            Game.Do("release");
            Game.Run(0.35f);
        }
        rec.Record();
        var clip = rec.currentClip;
        Assert.Equal(16, clip.notes.Count);

        Game.Do("call Canvas/OrgMenu UploadRecord");
        Assert.True(UploadWindow.instance.isOpen);
        Game.Do("type Canvas/Windows/UploadWindow/titleInput " + title);
        Game.Do("call Canvas/Windows/UploadWindow Upload");
        // The upload runs in real time; the window closes once it is done.
        Assert.True(Game.Until(() => !UploadWindow.instance.isOpen));
        Assert.True(OnlineKit.Toasted("موسیقی شما منتشر شد"));
        Assert.True(Game.Find("Canvas/Pages/Game").activeSelf);
        Assert.Equal(OrgRecordManager.Status.Stop, rec.status);

        // One result, since the title is this test's own tag.
        var song = Assert.Single(OnlineKit.Clips("GetSearchSongs", "searchText", title));
        Assert.Equal(OrgNetworkManager.accountId.ToString(), (string)song["accountId"]);
        Assert.Equal(clip.clipLength, (float)song["length"], 2);
        byte[] file = null;
        OrgNetworkManager.Downloader((string)song["filename"], b => file = b);
        Assert.True(Game.Until(() => file != null));
        // The uploaded file, parsed back with Pars, holds the recorded midis in order.
        Assert.Equal(clip.notes.Select(n => n.midi), Clip.Pars(file).notes.Select(n => n.midi));
    }

    [Fact]
    public void OnlineLists_EachCategoryShowsItsRows()
    {
        OnlineKit.Start();
        string tag = OnlineKit.Tag();
        // Ten clips tag0 to tag9, published in that order, plus a local clip whose file id is the
        // tag.
        for (int i = 0; i < 10; i++) OnlineKit.Publish(tag + i);
        Clip.SaveInLocal(new Clip { localFileId = tag, clipLength = 12 });
        var cat = OnlineKit.Categories;
        var page = OnlineKit.Page;

        OnlineKit.GoOnline();
        Assert.True(Game.Find("Canvas/Pages/Online").activeSelf);
        var rows = OnlineKit.Load(cat.GoToNewMusics);
        // Newest first: the last published, tag9, heads the list and the first row view shows its
        // title.
        Assert.Equal(new[] { tag + 9, tag + 8 }, rows.Take(2).Select(OnlineKit.Title));
        Assert.Equal((tag + 9).ToFarsi(), OnlineKit.View(0).onlineTitleText.text);
        // The test expects fetching the next page to leave the row count as it was.
        Assert.Equal(rows.Count, OnlineKit.Load(page.GetNextPageData).Count);

        var list = Game.Find<RectTransform>("Canvas/Pages/Online/List/View/Rows");
        // Scrolled down 300: of the eight reused views, one shows tag1 and none tag9.
        list.anchoredPosition = new Vector2(0, 300);
        Game.Run(0.1f);
        var shown = Game.Find("Canvas/Pages/Online/List/View/Rows").GetComponentsInChildren<UI_ClipRow>().Select(v => v.onlineTitleText.text).ToList();
        Assert.Equal(8, shown.Count);
        Assert.Contains((tag + 1).ToFarsi(), shown);
        Assert.DoesNotContain((tag + 9).ToFarsi(), shown);
        list.anchoredPosition = Vector2.zero;

        foreach (var (go, title) in new (Action, string)[] {
            (cat.GoToBestOfDay, "برترین های امروز"), (cat.GoToBestOfWeek, "برترین های هفته"), (cat.GoToBestOfMonth, "برترین های ماه") })
        {
            rows = OnlineKit.Load(go);
            Assert.Equal(title, page.title.text);
            // Subset with the rows as the superset: every one of the ten clips appears in each
            // list, which may hold other clips too.
            Assert.Subset(rows.Select(OnlineKit.Title).ToHashSet(), Enumerable.Range(0, 10).Select(i => tag + i).ToHashSet());
        }
        rows = OnlineKit.Load(cat.GoToEditorChoices);
        Assert.All(rows, r => Assert.True((bool)r.onlineData["editorChoice"]));

        rows = OnlineKit.Load(cat.GoToBestAuthors);
        var me = Assert.Single(rows, r => (string)r.onlineData["accountId"] == OrgNetworkManager.accountId.ToString());
        Assert.Equal(OnlinePage.ClipRowData.Type.Author, me.type);
        // This new account published ten clips and the test expects its score to read 10.
        Assert.Equal("10", (string)me.onlineData["score"]);

        rows = OnlineKit.Load(cat.GoToMyMusics);
        // The ten online clips come newest first, then the one local clip as an Offline row.
        Assert.Equal(Enumerable.Range(0, 10).Reverse().Select(i => tag + i), rows.Take(10).Select(OnlineKit.Title));
        var local = Assert.Single(rows.Skip(10));
        Assert.Equal(OnlinePage.ClipRowData.Type.Offline, local.type);
        Assert.EndsWith(tag, local.offlineData.localFileId);
        Assert.Equal(rows.Count, OnlineKit.Load(page.GetNextPageData).Count);

        // Closing the page opens the profile window, which is closed again before searching.
        page.Close();
        Assert.True(ProfileWindow.instance.gameObject.activeSelf);
        ProfileWindow.instance.Close();

        rows = OnlineKit.Search(tag + 3);
        Assert.Equal(tag + 3, OnlineKit.Title(Assert.Single(rows)));
        Assert.True(OnlineKit.View(0).gameObject.activeSelf);
        // One result: the first row view is shown and the second hidden.
        Assert.False(OnlineKit.View(1).gameObject.activeSelf);

        cat.GoToPin();
        Assert.True(OnlineKit.Toasted("به زودی اضافه میشه"));
        page.Back();
        Assert.True(Game.Find("Canvas/Pages/MainMenu").activeSelf);
        // Back leaves the online page for the main menu and clears the page type.
        Assert.Equal("", page.type);
    }

    [Fact]
    public void PlayOnlineClip_DownloadsPlaysAndRates()
    {
        OnlineKit.Start();
        string tag = OnlineKit.Tag();
        string id = OnlineKit.Publish(tag);
        // Boots again on a new data folder, so the clip is played by a different account than the
        // one that published it.
        OnlineKit.Start();
        OnlineKit.GoOnline();
        OnlineKit.Search(tag);
        var row = OnlineKit.View(0);
        // Where the row's file is cached: tmp_ plus its file name in the temporary cache folder.
        string cached = Path.Combine(Application.temporaryCachePath, "tmp_" + row.filename);
        Assert.False(row.ExistInCache());
        var rec = OrgRecordManager.P;
        // Row(Clone)[7] is View(0), the search result.
        Game.Do("call Canvas/Pages/Online/List/View/Rows/Row(Clone)[7] Play");
        Assert.True(Game.Until(() => rec.status == OrgRecordManager.Status.Playing));
        Assert.True(File.Exists(cached));
        Assert.True(rec.currentClip.asOnlineClip);
        Assert.Equal(long.Parse(id), rec.currentClip.onlineClipId);
        Assert.Equal(16, rec.currentClip.notes.Count);

        // Six seconds into the 11.2 s clip, going back opens the rating window.
        Game.Run(6);
        int xp = GameManager.xp;
        rec.BackToOnlinePage();
        Assert.True(LikeWindow.instance.isOpen);
        Game.Do("type Canvas/Windows/LikeWindow/likeSlider 0.9");
        Game.Do("call Canvas/Windows/LikeWindow Done");
        Assert.False(LikeWindow.instance.isOpen);
        Assert.True(Game.Find("Canvas/Pages/Online").activeSelf);
        // The slider's 0.9 is stored as a rate of 0.8 for this clip, and rating gives 2 xp.
        Assert.Equal(xp + 2, GameManager.xp);
        Assert.Equal(0.8f, SaveSystem.GetFloat("setRateClip_" + id, 0), 3);
        JToken song = null;
        // The rate reaches the server in real time; the search runs until it counts one rate,
        // averaging 0.8.
        Assert.True(Game.Until(() => (string)(song = OnlineKit.Clips("GetSearchSongs", "searchText", tag)[0])["rates"] == "1"));
        Assert.Equal(0.8f, float.Parse((string)song["avgRate"], System.Globalization.CultureInfo.InvariantCulture), 3);

        // A file the server no longer has: its error page is neither cached nor played.
        OnlineKit.Publish(tag + "x", "missing-" + tag);
        OnlineKit.Search(tag + "x");
        var gone = OnlineKit.View(0);
        gone.Play();
        // The download fails, so a message shows and nothing is kept in the cache.
        Assert.True(Game.Until(() => MessageWindow.instance.isOpen));
        Assert.False(gone.ExistInCache());
    }

    [Fact]
    public void Profiles_ShowEditNicknameAvatarAndOthers()
    {
        OnlineKit.Start(false);
        string other = GameManager.nickName, tag = OnlineKit.Tag();
        OnlineKit.Publish(tag);
        // A second fresh account; the first, whose nickname is kept in other, owns the clip.
        OnlineKit.Start(false);
        var win = ProfileWindow.instance;
        win.ShowMyProfile();
        // Below level 2 the window stays closed and a toast is queued or shown.
        Assert.False(win.isOpen);
        Assert.True(OnlineKit.Toasted("صفحه کاربری در سطح 2 باز میشه"));

        GameManager.EarnXp(12);
        Game.Do("call Canvas/Windows/ProfileWindow ShowMyProfile");
        Assert.True(Game.Until(() => win.root.activeSelf));
        Assert.Equal(GameManager.nickName, win.nicknameText.text);
        Assert.True(win.edit_box_root.activeSelf);

        string me = OrgNetworkManager.accountId.ToString();
        win.EditNickname();
        Game.Do("type Canvas/Windows/InputTextWindow/inputName " + tag);
        Game.Do("call Canvas/Windows/InputTextWindow Ok");
        Assert.True(Game.Until(() => GameManager.nickName == tag));
        Assert.Equal(tag, (string)OnlineKit.Api("GetProfile", "accountId", me)["profile"]["nickname"]);

        win.EditAvatar();
        Assert.True(AvatarWindow.instance.isOpen);
        // The slot priced 50, still locked.
        var fox = Game.Find("Canvas/Windows/AvatarWindow/container").GetComponentsInChildren<AvatarSlot>().Single(s => s.coinText.text == "50");
        Assert.True(fox.lockRoot.activeSelf);
        fox.OnTap();
        Assert.True(BuyWindow.instance.isOpen);
        BuyWindow.instance.Buy();
        Assert.True(Game.Until(() => GameManager.avatar.data == "av_fox"));
        // Buying it costs 50, leaving 100 coins, and sets the avatar on the server too.
        Assert.Equal(100, GameManager.coins);
        Assert.False(AvatarWindow.instance.isOpen);
        Assert.Contains("av_fox", (string)OnlineKit.Api("GetProfile", "accountId", me)["profile"]["avatar"]);

        // This account has published nothing, so its music list is empty; showing it closes the
        // profile window and retitles the online page.
        Assert.Empty(OnlineKit.Load(win.ShowProfileMusics));
        Assert.False(win.isOpen);
        Assert.Equal("ProfileMusics", OnlineKit.Page.type);
        Assert.Equal("موسیقی های من ", OnlineKit.Page.title.text);

        OnlineKit.Search(tag);
        // OpenProfile on the search result shows the publisher's profile, with no edit box since
        // it is not this account's.
        Game.Do("call Canvas/Pages/Online/List/View/Rows/Row(Clone)[7] OpenProfile");
        Assert.True(Game.Until(() => win.root.activeSelf));
        Assert.Equal(other, win.nicknameText.text);
        Assert.False(win.edit_box_root.activeSelf);
    }

    [Fact]
    public void Moderator_ChoosesRenamesAndRemovesSong()
    {
        // A fresh server made as Game.server is, with argument 1, so this boot's account is its
        // first and a moderator.
        var server = new GameServer(0, "1");
        server.Start();
        try
        {
            Game.Boot(api: server.Url);
            Assert.True(Game.Until(() => Game.Logged("Login:Success")));
            Assert.True(OrgNetworkManager.isModerator);
            GameManager.EarnXp(12);
            string tag = OnlineKit.Tag(), id = OnlineKit.Publish(tag);
            OnlineKit.GoOnline();
            // Moderators see the reports button and, in the edit window, every moderator object.
            Assert.True(OnlineKit.Categories.reportsButtons.gameObject.activeSelf);
            OnlineKit.Load(OnlineKit.Categories.GoToNewMusics);
            Game.Do("call Canvas/Pages/Online/List/View/Rows/Row(Clone)[7] EditButton");
            var win = EditorInfoClipWindow.instance;
            Assert.True(win.isOpen);
            Assert.All(win._mObjects, o => Assert.True(o.activeSelf));

            // Each moderator action needs the yes/no confirm, and its result is then polled from
            // the server in real time.
            win.EditorChoice();
            Game.Do("call Canvas/Windows/YesNoWindow Yes");
            Assert.True(Game.Until(() => OnlineKit.Clips("GetEditorChoiceSongs").Any(c => (string)c["clipId"] == id)));

            win.ChangeTitle();
            Game.Do("type Canvas/Windows/InputTextWindow/inputName " + tag + "x");
            Game.Do("call Canvas/Windows/InputTextWindow Ok");
            Assert.True(Game.Until(() => OnlineKit.Clips("GetSearchSongs", "searchText", tag + "x").Count == 1));

            win.Remove();
            Game.Do("call Canvas/Windows/YesNoWindow Yes");
            Assert.True(Game.Until(() => !win.isOpen));
            Assert.Empty(OnlineKit.Rows());
            // Removing the clip closes the window and empties both the shown rows and this
            // server's new-music list.
            Assert.Empty(OnlineKit.Clips("GetNewMusics"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void ApiCache_ServedWithinTimeThenRefetched()
    {
        // Own server, so ShopData can be swapped without touching other tests.
        var server = new GameServer();
        server.Start();
        try
        {
            server.ShopData = "{\"shopTitle\": \"first\", \"items\": []}";
            Game.Boot(api: server.Url);
            var shop = ShopWindow.instance;
            // Closes the shop, hides its items, reopens it and waits for the items to show, then
            // returns the title shown.
            Func<string> open = () =>
            {
                shop.Close();
                shop.itemsObjects.SetActive(false);
                shop.Show();
                Assert.True(Game.Until(() => shop.itemsObjects.activeSelf));
                return shop.shopTitle.text;
            };
            Assert.Equal("first", open());
            server.ShopData = "{\"shopTitle\": \"second\", \"items\": []}";
            // Within the cache time the second open is served from the cache_* files and still
            // shows first.
            Assert.Equal("first", open());
            // Backdating every cache file by 21 s makes it stale, so the next open fetches second;
            // the cache time is thus under 21 s.
            foreach (var f in Directory.GetFiles(Application.temporaryCachePath, "cache_*"))
                File.SetLastWriteTime(f, DateTime.Now.AddSeconds(-21));
            Assert.Equal("second", open());
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void ClipCache_RefusesNamesLeavingTheCacheFolder()
    {
        OnlineKit.Start();
        string tag = OnlineKit.Tag(), data = Application.persistentDataPath;
        // Clip file names that climb out of the cache folder; files are planted in the data folder
        // where such names could lead.
        OnlineKit.Publish(tag + "a", "/../../outside.dat");
        OnlineKit.Publish(tag + "b", "/../../cache2/x.dat");
        File.WriteAllText(Path.Combine(data, "outside.dat"), "outside");
        Directory.CreateDirectory(Path.Combine(data, "cache2"));
        File.WriteAllText(Path.Combine(data, "cache2", "x.dat"), "outside");
        OnlineKit.GoOnline();
        Assert.Equal(2, OnlineKit.Search(tag).Count);
        for (int i = 0; i < 2; i++)
        {
            var row = OnlineKit.View(i);
            Assert.False(row.ExistInCache());
            // Each row refuses the name: not in cache, GetFileInCache throws, and Play starts
            // nothing.
            Assert.Throws<FileNotFoundException>(() => row.GetFileInCache());
            row.Play();
            // Runs one second of real-time frames; the false result is ignored.
            Game.Until(() => false, 1);
            Assert.NotEqual(OrgRecordManager.Status.Playing, OrgRecordManager.P.status);
        }
        // The planted files are unchanged and no exception reached the log.
        Assert.Equal("outside", File.ReadAllText(Path.Combine(data, "outside.dat")));
        Assert.Equal("outside", File.ReadAllText(Path.Combine(data, "cache2", "x.dat")));
        Assert.False(Game.Logged("Exception"));
    }
}
