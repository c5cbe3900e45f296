/*
 * Checks how OnlineTimer saves elapsed time on quit, carries it across relaunches and offline
 * gaps, and holds off starting until login; it also checks how long the profile request cache is
 * used. Boots point at a local GameServer, or at Offline, whose port 1 refuses connections. When
 * the data folder returned by Game.Boot is passed back in, one launch's saved values feed the
 * next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class T3TimerTests
{
    const string Offline = "http://127.0.0.1:1/";

    // A new process: the server clock has never been read.
    static OnlineTimer Timer(string name, bool init = true)
    {
        var t = Game.Find<OnlineTimer>("Managers/Timers/" + name);
        // Waits for isInit unless init is false, which is used for a timer that is expected to
        // stay uninitialised.
        if (init) Assert.True(Game.Until(() => t.isInit));
        return t;
    }

    [Fact]
    public void Timers_ElapsedCarriedAcrossRelaunch_ApiCacheHeldUntilUseCacheTime()
    {
        var server = new GameServer(0);
        server.Start();
        try
        {
            Game.Boot(api: server.Url);
            Assert.True(Game.Until(() => SaveSystem.GetString("AccountId") != ""));
            // The account id saved by the first boot is used later to open that account's profile.
            string otherId = SaveSystem.GetString("AccountId");
            var data = Game.Boot(api: server.Url);
            Assert.True(Game.Until(() => OrgNetworkManager.isLogin));
            var timer = Timer("FreeCoin");
            // The timer reads the server's clock: frames at wall-clock pace.
            for (int i = 0; i < 80; i++) { EngineHost.Step(0.05f); Thread.Sleep(50); }
            double before = timer.elapsedTime;
            Assert.InRange(before, 604, 606);
            EngineHost.ApplicationQuit();
            // Quitting writes the exact elapsed value under the timer's save key.
            Assert.Equal(before, SaveSystem.GetDouble("onlineTimer_freeCoinVideo_timer"));

            Game.Boot(data, server.Url);
            Assert.True(Game.Until(() => OrgNetworkManager.isLogin));
            // After the relaunch the timer resumes from the saved value, allowing for the time
            // spent booting and logging in.
            Assert.InRange(Timer("FreeCoin").elapsedTime, before - 2, before + 30);

            var profile = ProfileWindow.instance;
            Game.Do("call Canvas/Windows/ProfileWindow Show " + otherId);
            Assert.True(Game.Until(() => profile.root.activeSelf));
            string nick = profile.nicknameText.text;
            Assert.False(string.IsNullOrEmpty(nick));
            server.Stop();
            profile.CustomClose();
            // With the server down, the profile still opens with the same nickname, so it is
            // served from the cache files.
            Game.Do("call Canvas/Windows/ProfileWindow Show " + otherId);
            Game.Run(0.2f);
            Assert.True(profile.isOpen && profile.root.activeSelf);
            Assert.Equal(nick, profile.nicknameText.text);

            foreach (var f in Directory.GetFiles(Path.Combine(data, "cache")))
                File.SetLastWriteTime(f, DateTime.Now.AddSeconds(-301));
            profile.CustomClose();
            Game.Do("call Canvas/Windows/ProfileWindow Show " + otherId);
            Assert.True(Game.Until(() => !profile.isOpen));
            Assert.True(MessageWindow.instance.isOpen);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void OnlineTimer_OfflineCarryOver_OnlineWaitsForLogin_ResetSavesDeviceTime()
    {
        var data = Path.Combine(Path.GetTempPath(), "org-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        File.WriteAllText(Path.Combine(data, "save.json"), JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            ["onlineTimer_dailyGift_timer"] = "100",
            ["onlineTimer_dailyGift_exitTime"] = DateTime.Now.AddSeconds(-50).ToString(),
        }));
        Game.Boot(data, Offline);
        var daily = Timer("DailyGift");
        Assert.False(OrgNetworkManager.isLogin);
        Assert.InRange(daily.elapsedTime, 149, 155);
        Game.Run(2);
        var coin = Timer("FreeCoin", init: false);
        Assert.False(coin.isInit);
        // FreeCoin waits for login, so offline it stays uninitialised at 0 even after 2 s.
        Assert.Equal(0, coin.elapsedTime);

        daily.ResetTimer();
        Assert.Equal(0, daily.elapsedTime);
        // Because reset saves at once, the relaunch starts DailyGift near 0 and not near 150.
        Game.Boot(data, Offline); // killed, not quit: the reset's saved values count

        Assert.InRange(Timer("DailyGift").elapsedTime, 0, 30);
    }

    [Fact]
    public void OnlineTimer_LoginLateInSession_NextLaunchKeepsElapsed()
    {
        var data = Game.Boot(api: Offline);
        Game.Run(60);
        var net = Game.Find<OrgNetworkManager>("Managers");
        // The login runs 60 s into an offline session; the elapsed time sampled afterwards must
        // survive the quit and the next online launch.
        net.apiAddress = net.devApiAddress = Game.server.Url;
        net.StartCoroutine(OrgNetworkManager.IELogin());
        double before = Timer("FreeCoin").elapsedTime;
        EngineHost.ApplicationQuit();
        Game.Boot(data);
        Assert.True(Game.Until(() => OrgNetworkManager.isLogin));
        Assert.InRange(Timer("FreeCoin").elapsedTime, before - 3, before + 30);
    }
}
