using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Unity.Notifications.Android;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

static class PlayKit
{
    /// <summary>
    /// activeSelf only: a page counts as active even when one of its parents is hidden.
    /// </summary>
    public static bool Active(string path) => Game.Find(path).activeSelf;

    /// <summary>Frames run until a toast with this text shows.</summary>
    public static bool Toasted(string text) =>
        Game.Until(() => Game.Find("Canvas/Toasts").GetComponentsInChildren<ToastItem>().Any(t => t.textUi.text == text.ToFarsi()), 4);

    /// <summary>Presses and lifts key n (1..36) of the unscrolled keyboard.</summary>
    public static void Press(int n, float hold = 0.1f)
    {
        // Touches the centre of key n, keys being 35.56 wide: key 1 at 17.78, key 13 at 444.5.
        // Invariant formatting keeps a dot as decimal separator under any current culture.
        Game.Do(FormattableString.Invariant($"touch {(n - 0.5f) * 35.56f} 100"));
        Game.Run(hold);
        Game.Do("release");
        Game.Run(0.1f);
    }

    public static void Offline()
    {
        Game.Do("call Canvas GoToOffline");
        Game.Run(1);
    }
}

public class PlayLaunchTests
{
    // The server stand-in keeps accounts privately and answers no call with the push token.
    static string PushTokenOf(GameServer s, long id)
    {
        // Holds the lock object in the server's field named gate while walking its accounts list;
        // gives null when no account has that id.
        const BindingFlags F = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        var accounts = (IEnumerable)typeof(GameServer).GetField("accounts", F).GetValue(s);
        lock (typeof(GameServer).GetField("gate", F).GetValue(s))
            foreach (var a in accounts)
                if ((long)a.GetType().GetField("id").GetValue(a) == id)
                    return (string)a.GetType().GetField("firebaseToken").GetValue(a);
        return null;
    }

    /// <summary>
    /// Notification ids saved for the 2, 4 and 7 day reminders, -1 where none is saved.
    /// </summary>
    static int[] RetentionCodes() => new[] { 2, 4, 7 }.Select(d => PlayerPrefs.GetInt("RetentionNotifCode" + d + "Days", -1)).ToArray();

    static int GiftNotifs() => AndroidNotificationCenter.scheduled.Values.Count(n => n.notification.Title == "جایزه روزانه");

    [Fact]
    public void Launch_FirstBootThenReturningPlayerAfterVersionRaise()
    {
        // A fresh server, so this first boot's account gets id 1, which the login check below
        // waits for.
        var server = new GameServer(0);
        server.Start();
        string version = Application.version;
        try
        {
            // Counted first because the scheduled table keeps notifications from earlier boots in
            // the run.
            int gifts = GiftNotifs();
            var data = Game.Boot(api: server.Url);
            Assert.Equal(1, GameManager.openCount);
            var fade = Game.Find<Image>("Canvas/Fade");
            Assert.InRange(fade.color.a, 0.05f, 0.95f);
            Assert.True(PlayKit.Active("Canvas/Pages/EnterPage"));
            Assert.True(Game.Find<AudioSource>("Managers/IntroMusic").isPlaying);
            Assert.NotNull(AdsBridge.GetPlacement("MainVideo").Video_Deema);
            Assert.True(AdsBridge.IsReady("MainVideo"));
            Assert.False(NewFeaturesWindow.instance.isOpen);
            Assert.Equal(gifts + 1, GiftNotifs());
            var codes = RetentionCodes();
            for (int i = 0; i < 3; i++)
            {
                var n = AndroidNotificationCenter.scheduled[codes[i]].notification;
                // Each reminder fires 2, 4 and 7 days from now, within 0.01 day, about 14 minutes.
                Assert.Equal(new[] { 2, 4, 7 }[i], (n.FireTime - DateTime.Now).TotalDays, 0.01);
            }
            Assert.Contains(AndroidNotificationCenter.scheduled[codes[0]].notification.Text, ValueResources.instance.retentionNotif_2Days);

            // The login answer comes in real time, so frames run until the account id is saved.
            Assert.True(Game.Until(() => SaveSystem.GetString("AccountId") == "1"));
            Assert.True(OrgNetworkManager.isLogin);
            var token = OrgNetworkManager.loginToken;
            Assert.NotEqual("NONE", token);
            Assert.True(Game.Until(() => PushTokenOf(server, 1) == Firebase.Messaging.FirebaseMessaging.token));
            Game.Run(2);
            Assert.False(fade.enabled);

            GameManager.EarnXp(12);
            GameManager._setting_intro_app_music = false;
            // A higher version makes the next boot open the new-features window; the gift
            // notification is not added again, and the reminders are scheduled under new ids while
            // the old ones are gone.
            Application.version = "1.1";
            Game.Boot(data, server.Url);
            Assert.Equal(2, GameManager.openCount);
            Assert.True(NewFeaturesWindow.instance.isOpen);
            Assert.False(Game.Find<AudioSource>("Managers/IntroMusic").isPlaying);
            Assert.Equal(gifts + 1, GiftNotifs());
            Assert.All(codes, c => Assert.False(AndroidNotificationCenter.scheduled.ContainsKey(c)));
            Assert.All(RetentionCodes(), c => Assert.True(AndroidNotificationCenter.scheduled.ContainsKey(c)));
            Assert.True(Game.Until(() => OrgNetworkManager.isLogin));
            // The relaunch keeps the token got at first login.
            Assert.Equal(token, OrgNetworkManager.loginToken);

            Game.Boot(data, server.Url);
            Assert.False(NewFeaturesWindow.instance.isOpen);

            // A three-part version on a device whose decimal separator is a comma.
            var culture = CultureInfo.CurrentCulture;
            // Decimal comma with dot grouping; with version 1.2.3 the saved lastVersion is
            // expected to be 1.2, so only the first two parts count and the comma setting must not
            // change the parse.
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
            Application.version = "1.2.3";
            // The culture is put back even if Boot throws, so later tests don't run under it.
            try { Game.Boot(data, server.Url); }
            finally { CultureInfo.CurrentCulture = culture; }
            Assert.True(NewFeaturesWindow.instance.isOpen);
            Assert.Equal(1.2f, SaveSystem.GetFloat("lastVersion"));
        }
        finally
        {
            Application.version = version;
            server.Stop();
        }
    }
}

public class PlayMenuTests
{
    [Fact]
    public void AppSceneReload_DestroyedKeysAndCoinViewsLeaveTheStaticListsAndEvents()
    {
        Game.Boot();
        Game.Do("call Canvas OpenPage MainMenu");
        Game.Run(0.5f);
        // The private static key list of OrgKeyAudio and the coin event: if destroyed keys or coin
        // views stayed registered, these counts would grow with each reload.
        var keys = (IList)typeof(OrgKeyAudio).GetField("list", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        var coins = typeof(GameManager).GetField("onChangeCoins", BindingFlags.Static | BindingFlags.NonPublic);
        int keyCount = keys.Count, listeners = ((Delegate)coins.GetValue(null)).GetInvocationList().Length;
        UnityEngine.SceneManagement.SceneManager.LoadScene("App");
        Game.Run(2.5f);
        Game.Do("call Canvas OpenPage MainMenu");
        Game.Run(0.5f);
        Assert.Equal(keyCount, keys.Count);
        Assert.Equal(listeners, ((Delegate)coins.GetValue(null)).GetInvocationList().Length);
        GameManager.EarnCoins(5);
        // The coin text shown after reload follows the new total, so the new view's listener is
        // the live one.
        Assert.Equal(GameManager.coins.ToString(), Game.Find<UI_ShopButton>("Canvas/Pages/MainMenu/shopButton").coinsText.text);
    }

    [Fact]
    public void Menus_OpenPagesOnlineNeedsLevel2EscapeQuitsAndGoesBack()
    {
        Game.Boot();
        Game.Do("call Canvas OpenPage MainMenu");
        Game.Run(0.5f);
        Assert.True(PlayKit.Active("Canvas/Pages/MainMenu"));
        Assert.False(PlayKit.Active("Canvas/Pages/EnterPage"));
        Game.Do("call Canvas GoToOnline");
        // Below level 2 the online page stays closed and a toast with that text shows.
        Assert.True(PlayKit.Toasted("نیاز به سطح 2"));
        Assert.False(PlayKit.Active("Canvas/Pages/Online"));

        // Escape on the main menu opens the yes/no window; after Yes the test looks for an
        // Application.Quit line in the log, and the run goes on.
        Game.Do("key Escape");
        Game.Run(0.1f);
        Assert.True(YesNoWindow.instance.isOpen);
        Game.Do("call Canvas/Windows/YesNoWindow Yes");
        Assert.True(Game.Logged("Application.Quit"));

        // 12 xp reaches level 2 here, which GoToOnline needs.
        GameManager.EarnXp(12);
        Game.Do("call Canvas GoToOnline");
        Game.Run(0.5f);
        Assert.True(PlayKit.Active("Canvas/Pages/Online"));
        Assert.False(PlayKit.Active("Canvas/Pages/MainMenu"));
        Game.Do("key Escape");
        Game.Run(0.5f);
        Assert.True(PlayKit.Active("Canvas/Pages/MainMenu"));
        Assert.False(PlayKit.Active("Canvas/Pages/Online"));

        PlayKit.Offline();
        Assert.True(PlayKit.Active("Canvas/Pages/Game"));
        Assert.False(PlayKit.Active("Canvas/Pages/MainMenu"));
    }
}
