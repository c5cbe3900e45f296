using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene-wide catalogue of instruments, rhythms, chords, pads, avatars and daily gifts, with the
/// game's tuning values.
/// </summary>
public class ValueResources : MonoBehaviour
{
    public static ValueResources instance { get; private set; }

    public List<OrgProfile> profiles;
    public List<RitmData> ritms;
    public List<AcordData> accords;
    public List<PadData> pads;
    public List<AvatarData> avatars;
    public List<GiftData> dailyGift;

    public AvatarData defaultAvatar;
    public int defaultCoins;
    /// <summary>
    /// XP needed to leave a level, evaluated at that level.
    /// </summary>
    public AnimationCurve levelToMaxXp;
    /// <summary>
    /// Maps a clip's average rate to the fill amount of its star.
    /// </summary>
    public AnimationCurve avgRateToFillStarAmount;
    public int perVideoValueCoins;
    public float videoCoin_videoLengthTimer;
    public float buy_videoCoin_videoLengthTimer;
    public int rateClipEarnXp;

    public string[] retentionNotif_2Days;
    public string[] retentionNotif_4Days;
    public string[] retentionNotif_7Days;
    public string dailyGift_notif_title;
    public string dailyGift_notif_desc;

    public Color _saz_display_color;
    public Color _ritm_display_color;
    public Color _acord_display_color;
    public Color _pad_display_color;
    public Color _pad_display_deactive_color;

    void Awake()
    {
        instance = this;
    }

    public static List<OrgProfile> GetProfiles()
    {
        return instance.profiles;
    }

    public static List<RitmData> GetRitms()
    {
        return instance.ritms;
    }

    public static List<AcordData> GetAccords()
    {
        return instance.accords;
    }

    public static List<PadData> GetPads()
    {
        return instance.pads;
    }

    public static List<AvatarData> GetAvatars()
    {
        return instance.avatars;
    }

    /// <summary>
    /// Returns null when no avatar has the key.
    /// </summary>
    public static AvatarData GetAvatarByKey(string key)
    {
        return instance.avatars.Find(x => x.key == key);
    }
}
