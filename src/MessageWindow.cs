/*
 * Single-instance message box. showDialog sets the text through ToFarsi, stores one callback and
 * shows the window, and OK runs that callback, if any, before closing.
 */
using UnityEngine;

public class MessageWindow : Window
{
    public static MessageWindow instance
    {
        get; private set;
    }

    public UnityEngine.UI.Text text;
    System.Action okAction;

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public static void showDialog(string text, System.Action onAction = null)
    {
        instance.okAction = onAction;
        instance.text.text = text.ToFarsi();
        instance.Show();
    }

    public void OK()
    {
        if(okAction!=null)
            okAction();

        Close();
    }

    public override void OnOpen()
    {
        base.OnOpen();
    }

}
