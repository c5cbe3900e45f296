/*
 * Holds the central game state. Static properties read and write coins, xp, level, launch count,
 * settings, avatar and nickname straight through SaveSystem, save after each write and raise
 * change events with the previous value. Start loads saves and restores publicObject. It then
 * counts the launch, fades in from black, schedules the retention and daily-gift local
 * notifications, and shows new features on a version bump. The class also routes purchases to the
 * active market's store and paces interstitial videos by step or by chance. Many statics go
 * through the instance set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;
using GameAnalyticsSDK;


public class GameManager : MonoBehaviour
{
  public OnlineTimer dailyGiftOnlineTimer;

  public static GameManager instance;
  public JObject publicObject = new JObject();

  /// <summary>
  /// These flags are stored as bool.ToString strings and parsed on every read. The two settings
  /// default to true, and noAds defaults to false.
  /// </summary>
  public static bool _setting_intro_app_music { get { return bool.Parse(SaveSystem.GetString("setting_intro_app_music", "True")); } set { SaveSystem.SetString("setting_intro_app_music", value.ToString()); SaveSystem.Save(); } }

  public static bool _setting_keyEffect { get { return bool.Parse(SaveSystem.GetString("setting_keyEffect", "True")); } set { SaveSystem.SetString("setting_keyEffect", value.ToString()); SaveSystem.Save(); } }

  public static bool noAds { get { return bool.Parse(SaveSystem.GetString("noAds", "False")); } set { SaveSystem.SetString("noAds", value.ToString()); SaveSystem.Save(); } }

  public GameObject rootOrg;
  public float audioDelay;



  int forceVideoStep;

  /// <summary>
  /// Handlers receive the value from before the change and can read the new value from the
  /// property.
  /// </summary>
  public delegate void INT(int prevCoins);

  public static event INT onChangeCoins;
  public static event INT onChangeXp;
  public static event INT onChangeLevel;

  private void Awake()
  {
    instance = this;
  }

  // Use this for initialization
  void Start()
  {
    GameAnalytics.Initialize();

    // Saves must be loaded before any of the properties below are read.
    SaveSystem.Load();
    Screen.sleepTimeout = SleepTimeout.NeverSleep;

    string json = SaveSystem.GetString("publicObject", "");
    if (!json.Equals(""))
      publicObject = JObject.Parse(json);
    else
      publicObject = new JObject();

    // Increments the persisted launch count; the setter saves immediately.
    openCount++;

    Application.targetFrameRate = 40;

    // The screen starts fully black and fades out at 0.5 per second, so it appears over about 2
    // seconds.
    FadeSystem.ForceFadeIn();
    FadeSystem.FadeOut(0.5f);

    // The daily-gift notification is scheduled here only on the first run, guarded by a saved
    // flag.
    if (!SaveSystem.GetBool("FirstDailyGiftNotif", false))
    {
      RefreshDailyGiftLocalNotif();
      SaveSystem.SetBool("FirstDailyGiftNotif", true);
      SaveSystem.Save();
    }

    CreateRetentionNotifs();

    // The version is read as major.minor in the invariant culture, so "1.2.3" counts as 1.2 on
    // any device. Only returning players (level > 1) see new features.
    string[] versionParts = Application.version.Split('.');
    float version = float.Parse(versionParts.Length > 1 ? versionParts[0] + "." + versionParts[1] : versionParts[0], System.Globalization.CultureInfo.InvariantCulture);
    if (level > 1 && SaveSystem.GetFloat("lastVersion", 0) < version)
    {
      NewFeaturesWindow.instance.Show();
    }

    // The version is stored even when the window is skipped, so a first launch at level 1 does not
    // show it on the next start.
    SaveSystem.SetFloat("lastVersion", version);
    SaveSystem.Save();
  }

  // Update is called once per frame
  void Update()
  {
  }

  void CreateRetentionNotifs()
  {
    // Earlier retention notifications are cancelled by their stored codes before new ones are
    // made, so each launch moves the 2-, 4- and 7-day reminders forward from now.
    if (PlayerPrefs.HasKey("RetentionNotifCode2Days"))
      LocalNotif.Remove(PlayerPrefs.GetInt("RetentionNotifCode2Days", 0));
    if (PlayerPrefs.HasKey("RetentionNotifCode4Days"))
      LocalNotif.Remove(PlayerPrefs.GetInt("RetentionNotifCode4Days", 0));
    if (PlayerPrefs.HasKey("RetentionNotifCode7Days"))
      LocalNotif.Remove(PlayerPrefs.GetInt("RetentionNotifCode7Days", 0));

    int code;
    // Each message is picked at random from its array; integer Random.Range excludes the upper
    // bound, so the index stays within the array.
    code = LocalNotif.Show(DateTime.Now.AddDays(2), "ارگ آنلاین", ValueResources.instance.retentionNotif_2Days[UnityEngine.Random.Range(0, ValueResources.instance.retentionNotif_2Days.Length)]);
    PlayerPrefs.SetInt("RetentionNotifCode2Days", code);

    code = LocalNotif.Show(DateTime.Now.AddDays(4), "ارگ آنلاین", ValueResources.instance.retentionNotif_4Days[UnityEngine.Random.Range(0, ValueResources.instance.retentionNotif_4Days.Length)]);
    PlayerPrefs.SetInt("RetentionNotifCode4Days", code);

    code = LocalNotif.Show(DateTime.Now.AddDays(7), "ارگ آنلاین", ValueResources.instance.retentionNotif_7Days[UnityEngine.Random.Range(0, ValueResources.instance.retentionNotif_7Days.Length)]);
    PlayerPrefs.SetInt("RetentionNotifCode7Days", code);

    PlayerPrefs.Save();
  }

  public static void AppVolumeMode_High()
  {
    AudioListener.volume = 1;
  }

  public static void AppVolumeMode_Low()
  {
    AudioListener.volume = 0.3f;
  }


  /// <summary>
  /// Tries a forced video on calls 1, 5, 9 and so on: forceVideoStep cycles 0 to 3.
  /// </summary>
  public void ShowForceVideo_Step()
  {
    if (forceVideoStep == 0)
      ShowForceVideo();
    forceVideoStep++;
    if (forceVideoStep > 3)
      forceVideoStep = 0;
  }
  public void ShowForceVideo_Rand(float delay = 0)
  {
    StartCoroutine(IEShowForceVideo_Rand(delay));
  }

  bool rndShowVideo;
  IEnumerator IEShowForceVideo_Rand(float delay)
  {
    yield return new WaitForSeconds(delay);
    // A video never shows on two calls in a row: after a shown video the next call only clears the
    // flag. Otherwise the chance is 30%, for draws 0..29 out of 0..99.
    if ((!rndShowVideo) && (UnityEngine.Random.Range(0, 100) < 30))
    {
      ShowForceVideo();
      rndShowVideo = true;
    }
    else
      rndShowVideo = false;
  }

  /// <summary>
  /// Only two markets are handled; for any other market the switch does nothing.
  /// </summary>
  public void StartPurchase(string SKU, Action OnPurchase)
  {
    switch (ShareResource.instance.market)
    {
      case ShareResource.Market.Cafebazaar:
        Rentetra_InAppStore.instance.StartPurchase(SKU, OnPurchase);
        break;

      case ShareResource.Market.Myket:
        Myket_InAppStore.instance.StartPurchase(SKU, OnPurchase);
        break;
    }
  }

  void ShowForceVideo()
  {
    // Skipped when noAds is set or the video is not ready, and the outcome of the video is
    // ignored.
    if (noAds)
      return;

    if (AdsBridge.IsReady("MainVideo"))
      AdsBridge.ShowVideo("MainVideo", (x) =>
      {
      });
  }

  /// <summary>
  /// A value of -1 means unlimited coins: UseCoin and HasCoins always succeed, and EarnCoins leaves
  /// it at -1.
  /// </summary>
  public static int coins { get { return SaveSystem.GetInt("coins", ValueResources.instance.defaultCoins); } private set { int p = coins; SaveSystem.SetInt("coins", value); SaveSystem.Save(); if (onChangeCoins != null) onChangeCoins(p); } }
  /// <summary>
  /// This setter refreshes every active DisplayButtonItem under rootOrg before storing the new xp.
  /// </summary>
  public static int xp { get { return SaveSystem.GetInt("xp", 0); } private set { int p = xp; foreach (var d in instance.rootOrg.GetComponentsInChildren<DisplayButtonItem>(false)) { d.Refresh(false); } SaveSystem.SetInt("xp", value); SaveSystem.Save(); if (onChangeXp != null) onChangeXp(p); } }
  public static int level { get { return SaveSystem.GetInt("level", 1); } private set { int p = level; SaveSystem.SetInt("level", value); SaveSystem.Save(); if (onChangeLevel != null) onChangeLevel(p); } }
  public static int openCount { get { return SaveSystem.GetInt("openCount", 0); } private set { SaveSystem.SetInt("openCount", value); SaveSystem.Save(); } } 

  public static bool UseCoin(int count)
  {
    if (coins == -1) return true;
    if (HasCoins(count))
    {
      coins = coins - count;
      MiniProfile.instance.Refresh();
      return true;
    }
    else
      return false;
  }

  public static bool HasCoins(int count)
  {
    if (coins == -1) return true;
    return coins >= count;
  }

  public static void EarnCoins(int count, bool effect = true)
  {
    if (count == -1)
    {
      // EarnCoins(-1) switches to unlimited coins and shows a large number in the effect.
      UI_EarnCoinEffect.Show(99999999);
      coins = -1;
    }
    else
    {
      if (coins != -1)
        coins = coins + count;

      if (effect)
        UI_EarnCoinEffect.Show(count);
    }
    
    MiniProfile.instance.Refresh();
  }

  public static void EarnXp(int count)
  {
    int level = GameManager.level;
    int xp = GameManager.xp;
    int maxXp = (int)ValueResources.instance.levelToMaxXp.Evaluate(level);

    // Points are added one at a time, so one call can cross several levels. For example, at level
    // 2 with 8 of 10 xp, earning 5 gives level 3 with 3 xp, assuming the curve also gives 10 at
    // level 3.
    for (int i = 0; i < count; i++)
    {
      xp++;
      if (xp >= maxXp)
      {
        xp = 0;
        level++;
        maxXp = (int)ValueResources.instance.levelToMaxXp.Evaluate(level);
      }
    }

    if (level != GameManager.level)
    {
      // The level is stored at once, but the effect runs 1.7 s later, so Levelup reads the new
      // level.
      GameManager.instance.Invoke("Levelup", 1.7f);
      GameManager.level = level;
    }

    if (xp != GameManager.xp)
      GameManager.xp = xp;

    UI_EarnXpEffect.Show(count);
  }

  public static void UpdatePublicString(string key, string value)
  {
    // publicObject is a free key-value bag that is saved as one JSON string on every update.
    instance.publicObject[key] = value;
    SaveSystem.SetString("publicObject", instance.publicObject.ToString());
    SaveSystem.Save();
  }

  public static string GetPublicString(string key, string alter)
  {
    // Returns alter when the key is absent.
    if (instance.publicObject[key] != null)
      return (string)instance.publicObject[key];
    return alter;
  }

  void Levelup()
  {
    UI_LevelupEffect.Show(GameManager.level);
  }

  static Avatar _avatar;
  public static Avatar avatar
  {
    get
    {
      // The stored JSON is parsed on every access, defaulting to the inner default avatar, and
      // _avatar is overwritten each time.
      _avatar = Avatar.Pars(SaveSystem.GetString("avatar", new Avatar() { type = Avatar.Type.Inner, data = ValueResources.instance.defaultAvatar.key }.ToJson()));
      return _avatar;
    }
    set
    {
      _avatar = value;
      SaveSystem.SetString("avatar", value.ToJson());
      SaveSystem.Save();
    }
  }

  public static void RefreshDailyGiftLocalNotif()
  {
    LocalNotif.Show(DateTime.Now.AddDays(1), ValueResources.instance.dailyGift_notif_title, ValueResources.instance.dailyGift_notif_desc);
  }

  public static void RunProcess(IEnumerator ie)
  {
    instance.StartCoroutine(ie);
  }

  public static string nickName
  {
    get
    {
      if (SaveSystem.HasHey("nickname"))
        return SaveSystem.GetString("nickname", "");
      else
      {
        // A missing nickname is created once from a fixed prefix plus a random number from 999 to
        // 9999998, then saved, so later reads return the same name.
        SaveSystem.SetString("nickname", "میهمان  " + UnityEngine.Random.Range(999, 9999999));
        SaveSystem.Save();

        return SaveSystem.GetString("nickname", "");
      }
    }
    set
    {
      SaveSystem.SetString("nickname", value);
      SaveSystem.Save();
    }
  }
}
