/*
 * Counts elapsed seconds per key, including the time the app was closed, and stores them through
 * SaveSystem under names built from key. It counts only while logged in or when offline is set.
 * The first Update1S that runs under those conditions restores the saved total, or firstTimerValue
 * if none was saved, and adds the time since the saved exit time. Update then adds unscaled frame
 * time, OnApplicationQuit saves the total and the exit time, and ResetTimer sets both to zero and
 * now.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OnlineTimer : MonoBehaviour
{
    public bool offline;
    public long firstTimerValue;
    public string key;
    public bool isInit { get; private set; }
    public double elapsedTime { get; private set; }
    float t;

    public void ResetTimer()
    {
        if ((OrgNetworkManager.isLogin) || (offline))
        {
            if (isInit)
            {
                elapsedTime = 0;
                SaveSystem.SetDouble("onlineTimer_" + key + "_timer", 0);
                SaveSystem.SetString("onlineTimer_" + key + "_exitTime", GetNow().ToString());
                SaveSystem.Save();
            }
        }
    }

    void Update()
    {
        t += Time.deltaTime;
        if (t > 1)
        {
            Update1S();
            t = 0;
        }

        if ((OrgNetworkManager.isLogin) || (offline))
        {
            if (isInit)
                elapsedTime += Time.unscaledDeltaTime;
        }
    }

    void Update1S()
    {
        if ((OrgNetworkManager.isLogin) || (offline))
        {
            if (!isInit)
            {
                isInit = true;
                // A missing exit time defaults to now, so on a first run nothing is added to
                // firstTimerValue.
                elapsedTime = SaveSystem.GetDouble("onlineTimer_" + key + "_timer", firstTimerValue) + (GetNow() - DateTime.Parse(SaveSystem.GetString("onlineTimer_" + key + "_exitTime", GetNow().ToString()))).TotalSeconds;
            }
        }
    }

    void OnApplicationQuit()
    {
        if ((OrgNetworkManager.isLogin) || (offline))
        {
            if (isInit)
            {
                SaveSystem.SetDouble("onlineTimer_" + key + "_timer", elapsedTime);
                SaveSystem.SetString("onlineTimer_" + key + "_exitTime", GetNow().ToString());
                SaveSystem.Save();
            }
        }
    }

    /// <summary>
    /// Uses server time when logged in and not offline, otherwise local time, so saved exit times
    /// and the current time come from the same clock.
    /// </summary>
    DateTime GetNow()
    {
        if ((OrgNetworkManager.isLogin) && (!offline))
            return OrgNetworkManager.serverOnlineTimeNow;
        else
            return DateTime.Now;
    }
}
