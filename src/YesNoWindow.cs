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

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    /// <summary>
    /// Some callers pass a fourth argument; nothing here reads it.
    /// </summary>
    public static void showDialog(string text, Action yesAction, Action noAction = null, bool option = false)
    {
        instance.yesAction = yesAction;
        instance.noAction = noAction;
        instance.text.text = text.ToFarsi();
        instance.Show();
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
}
