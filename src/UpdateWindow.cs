using UnityEngine;

/// <summary>
/// Tells the player that a newer version of the game is needed; its text is shaped for Farsi
/// display.
/// </summary>
public class UpdateWindow : Window
{
    public static UpdateWindow instance
    {
        get; private set;
    }

    public UnityEngine.UI.Text text;

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public static void showDialog(string text)
    {
        instance.text.text = text.ToFarsi();
        instance.Show();
    }

    public void OK()
    {
        Close();
    }
}
