/*
 * Base asset for unlockable content. Unlock state is read lazily from SaveSystem under a key made
 * of the concrete type name and key, then cached in non-serialized fields.
 */
using System;
using UnityEngine;

public class DataTypeBase : ScriptableObject
{
    public string uIName;
    public string key;
    public int priceStars;
    public int requiredLevel;
    public bool defaultUnlock;
    [NonSerialized]
    private bool isUnlockBuffer;
    [NonSerialized] 
    private bool _isLoad;
    [NonSerialized]
    public bool newUnlock;
    public Sprite imgIcon;
    public Sprite imgIconDeActive;
    public int xp = -1;

    /// <summary>
    /// Awards xp, or when xp is -1 the price over 11 with a floor of 1 (50 gives 4, 5 gives 1),
    /// then saves and caches the unlock.
    /// </summary>
    public void UnLock()
    {
        newUnlock = true;
        if (xp != -1)
            GameManager.EarnXp(xp);
        else
            GameManager.EarnXp(Mathf.Max(1,priceStars/11));
        
        _isLoad = true;
        isUnlockBuffer = true;
        SaveSystem.SetInt("IsUnlock_" + GetKey(), 1);
        SaveSystem.Save();
    }
    
    public string GetKey()
    {
        return GetType().Name+"_"+key;
    }

    public bool IsEnoughLevel()
    {
        return GameManager.level >= requiredLevel;
    }

    /// <summary>
    /// Only the first call reads the save, treating defaultUnlock as unlocked; later calls return
    /// the cache.
    /// </summary>
    public bool IsUnlock()
    {
        if (!_isLoad)
        {
            _isLoad = true;
            isUnlockBuffer = defaultUnlock || SaveSystem.GetInt("IsUnlock_" + GetKey(), 0) == 1;
        }
        return isUnlockBuffer;
    }
    
    public float masterVolume = 1f;
}
