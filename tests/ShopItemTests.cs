/*
 * Opens org menu pages, taps display tiles and checks the selection of instruments, rhythms,
 * chords and pads. Also covers buying through the level gate, coins or a video, coin and xp
 * arithmetic with level-ups, unlocks saved in SaveSystem as IsUnlock_<type>_<key>, and tile order.
 * Page switches the page and runs a short while so its tiles exist before Tile, Shown or OnTap
 * read them. Item fetches an asset by key from SceneKit.assets.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayShopItemTests
{
    const string Display = "Canvas/OrgMenu/Panel/Display";

    static void Page(string goTo)
    {
        Game.Do("call Canvas/OrgMenu " + goTo);
        Game.Run(0.05f);
    }

    static DisplayButtonItem Tile(int i) => Game.Find<DisplayButtonItem>(Display + "/#[" + i + "]");

    static string[] Shown() => Game.Find(Display).GetComponentsInChildren<DisplayButtonItem>().Select(d => d.item.key).ToArray();

    static bool Selected(DisplayButtonItem d) => d.selectedTransform.gameObject.activeSelf;

    /// <summary>
    /// The cast throws if the key names an asset of another type.
    /// </summary>
    static T Item<T>(string key) where T : DataTypeBase => (T)SceneKit.assets[key];

    [Fact]
    public void Instrument_ChosenOnTheProfilePageIsLoadedSavedAndRestored()
    {
        // The boot data is kept so a later Game.Boot(data) restarts on the same save.
        var data = Game.Boot();
        PlayKit.Offline();
        Page("GoToProfiles");
        Assert.Equal("piano", Tile(1).item.key);
        Game.Do("call " + Display + "/#[1] OnTap");
        Game.Run(0.5f);
        var piano = OrgManager.instance.currentProfile;
        Assert.Equal("piano", piano.key);
        Assert.True(Selected(Tile(1)));
        Assert.False(Selected(Tile(0)));
        Assert.Equal("piano", SaveSystem.GetString("selectedSaz"));
        // Choosing an instrument loads a set of 12 sound files, all from the piano folder, and key
        // 2 maps to C3.
        Assert.Equal(12, AndroidNativeAudio.files.Count);
        Assert.All(AndroidNativeAudio.files.Values, f => Assert.Contains("/piano/piano_", f));
        Assert.EndsWith("/piano/piano_C3.ogg", AndroidNativeAudio.files[piano.keys[2]._soundPoolAudioFileId]);
        // The piano's release fades by lerp, and the fade still ends its stream.
        PlayKit.Press(13);
        int stream = AndroidNativeAudio.streams.Keys.Max();
        Game.Run(4);
        Assert.False(AndroidNativeAudio.streams.ContainsKey(stream));

        // Rebooting with the same data must restore the instrument from the selectedSaz value.
        Game.Boot(data);
        Game.Run(0.5f);
        Assert.Equal("piano", OrgManager.instance.currentProfile.key);
    }

    [Fact]
    public void RhythmChordPad_TappedTilesPlayAndStopEndsThem()
    {
        Game.Boot();
        PlayKit.Offline();
        // Stopping and waiting 1 s starts the checks from silence.
        Game.Do("call Org Stop");
        Game.Run(1);
        Page("GoToRitm");
        var ritm = OrgRitmSystem.instance.audioSource;
        Game.Do("call " + Display + "/#[0] OnTap");
        Game.Run(0.3f);
        Assert.Equal("ritm_pop_start", ritm.clip.name);
        float rising = ritm.volume;
        Game.Run(0.3f);
        // The pop start clip fades in: its volume is above zero and still rising 0.3 s later.
        Assert.True(ritm.isPlaying && ritm.volume > rising && rising > 0);
        Assert.InRange(GameManager.instance.audioDelay, 0f, 0.1f);
        // Tile 1 is ritm_68. After 4.5 s its loop clip plays at full volume.
        Game.Do("call " + Display + "/#[1] OnTap");
        Assert.True(Selected(Tile(1)));
        Page("GoToAcord");
        Game.Do("call " + Display + "/#[0] OnTap");
        Page("GoToPad");
        Game.Do("call " + Display + "/#[0] OnTap");
        Game.Run(0.2f);
        var pad = OrgPadSystem.instance.audioSource;
        Assert.True(pad.isPlaying);
        Assert.Equal("pad_clap", pad.clip.name);
        // The stop button is enabled only while something plays, and Stop disables it at once.
        Assert.True(OrgMenuManager.instance._orgStopButton.interactable);

        Game.Run(4.5f);
        var acord = OrgAcordSystem.instance.audioSource;
        Assert.Equal("ritm_68", OrgRitmSystem.instance.current.key);
        Assert.Equal("ritm_68_loop", ritm.clip.name);
        Assert.True(ritm.isPlaying && ritm.volume == 1);
        Assert.Equal("acord_c", OrgAcordSystem.instance.current.key);
        Assert.True(acord.isPlaying && acord.volume == 1);

        Game.Do("call Org Stop");
        Assert.False(OrgMenuManager.instance._orgStopButton.interactable);
        Game.Run(0.25f);
        // At 0.25 s after Stop the rhythm is mid-fade. By 0.75 s the rhythm and chord are cleared
        // and silent.
        Assert.InRange(ritm.volume, 0.1f, 0.9f);
        Game.Run(0.5f);
        Assert.Null(OrgRitmSystem.instance.current);
        Assert.Null(OrgAcordSystem.instance.current);
        Assert.False(ritm.isPlaying);
        Assert.False(acord.isPlaying);

        // A rhythm ended before it sounds: the delay measured at the next play counts from that play.
        OrgRitmSystem.Play(Item<RitmData>("ritm_pop"));
        OrgRitmSystem.instance.End();
        Game.Run(2);
        OrgRitmSystem.Play(Item<RitmData>("ritm_pop"));
        Game.Run(0.3f);
        Assert.InRange(GameManager.instance.audioDelay, 0f, 0.1f);
    }

    [Fact]
    public void BuyLocked_LevelGateThenCoinsThenTooFewCoinsThenVideo()
    {
        Game.Boot();
        PlayKit.Offline();
        Page("GoToProfiles");
        // Violin is level-gated, so tapping it shows a message instead of the buy window.
        Assert.Equal("violin", Tile(3).item.key);
        Game.Do("call " + Display + "/#[3] OnTap");
        Assert.True(MessageWindow.instance.isOpen);
        Assert.False(BuyWindow.instance.isOpen);
        Game.Do("call Canvas/Windows/MessageWindow OK");

        Game.Do("call " + Display + "/#[2] OnTap");
        Assert.True(BuyWindow.instance.isOpen);
        Game.Do("call Canvas/Windows/BuyWindow DemoPlay");
        var demo = BuyWindow.instance.GetComponent<AudioSource>();
        Assert.True(demo.isPlaying);
        Assert.Equal("demo_saz", demo.clip.name);
        Game.Do("call Canvas/Windows/BuyWindow Buy");
        Game.Run(0.5f);
        Assert.False(BuyWindow.instance.isOpen);
        // Buying saz from a start of 150 coins leaves 90 (a price of 60), grants 5 xp, saves the
        // unlock and selects saz.
        Assert.Equal(90, GameManager.coins);
        Assert.Equal(5, GameManager.xp);
        Assert.Equal(1, SaveSystem.GetInt("IsUnlock_OrgProfile_saz"));
        Assert.Equal("saz", OrgManager.instance.currentProfile.key);

        // 90 - 80 leaves 10 coins, too few for ritm_disco, so Buy shows a toast and opens the shop
        // window.
        GameManager.UseCoin(80);
        Page("GoToRitm");
        Assert.Equal("ritm_disco", Tile(2).item.key);
        Game.Do("call " + Display + "/#[2] OnTap");
        Game.Do("call Canvas/Windows/BuyWindow Buy");
        Assert.True(PlayKit.Toasted("سکه شما برای خرید کافی نیست."));
        Assert.True(Game.Find("Canvas/Windows/ShopWindow").activeSelf);
        Assert.False(Item<RitmData>("ritm_disco").IsUnlock());
        Assert.Equal(10, GameManager.coins);

        // The video path unlocks and selects the rhythm without spending coins: the count stays at
        // 10.
        Game.Do("call Canvas/Windows/BuyWindow OnTapToVideoButton");
        Game.Run(0.1f);
        Assert.False(BuyWindow.instance.isOpen);
        Assert.True(Item<RitmData>("ritm_disco").IsUnlock());
        Assert.Equal(1, SaveSystem.GetInt("IsUnlock_RitmData_ritm_disco"));
        Assert.Equal("ritm_disco", OrgRitmSystem.instance.current.key);
        Assert.Equal(10, GameManager.coins);
    }

    [Fact]
    public void CoinsXp_EarnUseAndSeveralLevelUpsReachTheMiniProfile()
    {
        Game.Boot();
        Game.Do("call Canvas OpenPage MainMenu");
        GameManager.EarnCoins(100);
        Game.Run(1.2f);
        // Starting from 150 coins, earning 100 gives 250, and the labels show it after the 1.2 s
        // animation.
        Assert.Equal(250, GameManager.coins);
        Assert.Equal("250", MiniProfile.instance.coinsText.text);
        Assert.Equal("100", Game.Find<UI_EarnCoinEffect>("Canvas/Effects/EarnCoin").countText.text);
        // 250 - 50 = 200, shown on both the mini profile and the shop button.
        GameManager.UseCoin(50);
        Game.Run(1.2f);
        Assert.Equal("200", MiniProfile.instance.coinsText.text);
        Assert.Equal("200", Game.Find<UI_ShopButton>("Canvas/Pages/MainMenu/shopButton").coinsText.text);
        // Effects take the two sources in turn, so the next effect leaves the last one playing.
        var fx = SoundFxManager.instance.audioSource;
        for (int i = 0; i < 3; i++) SoundFxManager.PlayFx(ShareResource.instance.buyAudioClip);
        Assert.True(fx.isPlaying && fx.transform.GetChild(0).GetComponent<AudioSource>().isPlaying);

        GameManager.EarnXp(40);
        // Level thresholds are 10, 20 and 35: from level 1, 40 xp pays 10 and 20 and leaves 10 of
        // 35 toward level 4.
        Assert.Equal(3, GameManager.level);
        Assert.Equal(10, GameManager.xp);
        Assert.Equal("سطح 3", MiniProfile.instance.levelText.text);
        Assert.Equal("10/35", MiniProfile.instance.progressText.text);
        Assert.Equal("40", Game.Find<UI_EarnXpEffect>("Canvas/Effects/EarnXp").countText.text);
        var levelup = Game.Find<UI_LevelupEffect>("Canvas/Effects/Levelup").levelText;
        Game.Run(1.5f);
        // The level-up label changes only between 1.5 and 1.8 s after the level-up.
        Assert.NotEqual("3", levelup.text);
        Game.Run(0.3f);
        Assert.Equal("3", levelup.text);
    }

    [Fact]
    public void CoinsXp_ExactAmountsThresholdsAndUnlimitedCoins()
    {
        Game.Boot();
        Assert.True(GameManager.HasCoins(150));
        Assert.False(GameManager.HasCoins(151));
        Assert.False(GameManager.UseCoin(151));
        Assert.Equal(150, GameManager.coins);
        Assert.True(GameManager.UseCoin(150));
        Assert.Equal(0, GameManager.coins);

        // A balance of -1 means unlimited coins: any amount is affordable, spending and earning
        // leave it at -1, and the label shows the unlimited text.
        GameManager.EarnCoins(-1);
        Assert.Equal(-1, GameManager.coins);
        Assert.True(GameManager.HasCoins(int.MaxValue));
        Assert.True(GameManager.UseCoin(1000000));
        GameManager.EarnCoins(100);
        Assert.Equal(-1, GameManager.coins);
        Game.Run(0.1f);
        Assert.Equal("بینهایت".ToFarsi(), MiniProfile.instance.coinsText.text);

        GameManager.EarnXp(9);
        // 9 xp stays at level 1, 1 more reaches level 2 with 0 xp, and 55 = 20 + 35 reaches level
        // 4 with 0 xp.
        Assert.Equal((1, 9), (GameManager.level, GameManager.xp));
        GameManager.EarnXp(1);
        Assert.Equal((2, 0), (GameManager.level, GameManager.xp));
        GameManager.EarnXp(55);
        Assert.Equal((4, 0), (GameManager.level, GameManager.xp));
    }

    [Fact]
    public void Unlock_SavedUnderTypeAndKeyReadOnceDefaultWinsAndXpFromPrice()
    {
        var data = Game.Boot();
        var saz = Item<OrgProfile>("saz");
        Assert.False(saz.IsUnlock());
        // Writing the save keys after boot changes nothing in this session, because unlocks are
        // read at boot.
        SaveSystem.SetInt("IsUnlock_OrgProfile_saz", 1);
        SaveSystem.SetInt("IsUnlock_OrgProfile_piano", 0);
        Assert.False(saz.IsUnlock());
        var disco = Item<RitmData>("ritm_disco");
        // UnLock takes effect at once, saves the key and grants xp: 3 for ritm_disco and 1 more
        // for acord_c.
        disco.UnLock();
        Assert.True(disco.IsUnlock());
        Assert.Equal(3, GameManager.xp);
        Assert.Equal(1, SaveSystem.GetInt("IsUnlock_RitmData_ritm_disco"));
        Item<AcordData>("acord_c").UnLock();
        Assert.Equal(4, GameManager.xp);

        Game.Boot(data);
        Assert.True(Item<OrgProfile>("saz").IsUnlock());
        // Piano stays unlocked after reboot despite the saved 0, because its default unlock wins.
        Assert.True(Item<OrgProfile>("piano").IsUnlock());
        Assert.True(Item<RitmData>("ritm_disco").IsUnlock());
        Assert.False(Item<PadData>("pad_cymbal").IsUnlock());
    }

    [Fact]
    public void DisplayOrder_NewUnlocksFirstThenUnlockedThenPricePlusLevelPenalty()
    {
        Game.Boot();
        PlayKit.Offline();
        // Raising the bandari price to 30 moves it to the end of the locked tiles.
        Item<RitmData>("ritm_bandari").priceStars = 30;
        Page("GoToRitm");
        Assert.Equal(new[] { "ritm_pop", "ritm_68", "ritm_disco", "ritm_tango", "ritm_bandari" }, Shown());
        var tango = Tile(3);
        // Tango is level-locked, so it shows its level and no price. Disco shows a price, and pop
        // has no lock at all.
        Assert.True(tango.lockRoot.gameObject.activeSelf);
        Assert.True(tango.levelText.gameObject.activeSelf);
        Assert.False(tango.coinRoot.gameObject.activeSelf);
        Assert.True(Tile(2).coinRoot.gameObject.activeSelf);
        Assert.False(Tile(0).lockRoot.gameObject.activeSelf);

        // 11 xp gives level 2, and the same tile object updates to show a price instead of the
        // level.
        GameManager.EarnXp(11);
        Assert.Equal(2, GameManager.level);
        Assert.True(tango.coinRoot.gameObject.activeSelf);
        Assert.False(tango.levelText.gameObject.activeSelf);

        Item<OrgProfile>("saz").UnLock();
        Page("GoToProfiles");
        // The newly unlocked saz comes first, ahead of the other unlocked instruments.
        Assert.Equal(new[] { "saz", "org_classic", "piano", "violin", "trumpet", "ney" }, Shown());
    }
}
