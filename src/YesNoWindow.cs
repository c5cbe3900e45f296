using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Yes/no question dialog; its text is shaped for Farsi display. Each answer runs its optional
/// callback and then closes.
/// </summary>
public class YesNoWindow : Window
{
    public static YesNoWindow instance
    {
        get; private set;
    }

    public Text text;
    Action yesAction;
    Action noAction;
    bool lowVolume;

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    /// <summary>
    /// lowVolume lowers the app volume while the question is open, as BuyWindow does.
    /// </summary>
    public static void showDialog(string text, Action yesAction, Action noAction = null, bool lowVolume = false)
    {
        instance.yesAction = yesAction;
        instance.noAction = noAction;
        instance.lowVolume = lowVolume;
        instance.text.text = text.ToFarsi();
        instance.Show();
        if (lowVolume)
            GameManager.AppVolumeMode_Low();
    }

    public void Yes()
    {
        if (yesAction != null)
            yesAction();

        Close();
    }

    public void No()
    {
        if (noAction != null)
            noAction();

        Close();
    }

    public override void OnClose()
    {
        base.OnClose();
        if (lowVolume)
            GameManager.AppVolumeMode_High();
    }
}
