/*
 * Text-entry dialog held in a static singleton. showDialog fills the placeholder, input field and
 * title, stores the OK and cancel callbacks and shows the window with OK hidden. Ok or Cancel runs
 * its callback, if any, before closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InputTextWindow : Window
{
    public Text placeHolder;
    public FText placeHolder2;
    public FText title;
    System.Action<string> onOk;
    System.Action onCancell;
    public InputField inputName;

    public static InputTextWindow instance
    {
        get; private set;
    }
    public Button okButton;

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public static void showDialog(string title,string placeHolder,System.Action<string> onOk = null,System.Action onCancell = null)
    {
        instance.placeHolder.text = placeHolder.ToFarsi();
        instance.placeHolder2.text = placeHolder;
        instance.inputName.text = placeHolder;
        instance.title.text = title;
        instance.onOk = onOk;
        instance.onCancell = onCancell;
        instance.Show();
        instance.okButton.gameObject.SetActive(false);
    }

    public void Ok()
    {
        if(onOk!=null)
            onOk(inputName.text);

        Close();
    }

    public void Cancel()
    {
        if(onCancell!=null)
            onCancell();

        Close();
    }


    public void OnChangeValue()
    {
        // Length > 1 means "a" keeps OK hidden and "ab" shows it, so an empty or one-character
        // answer can't be submitted.
        instance.okButton.gameObject.SetActive(inputName.text.Length > 1);
    }

    public override void OnOpen()
    {
        base.OnOpen();
    }
}
