using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Publishes a local recording: asks for its title, uploads the clip file, then publishes it under
/// that title.
/// </summary>
public class UploadWindow : Window
{
    public static UploadWindow instance
    {
        get; private set;
    }

    public InputField titleInput;
    OrgRecordManager.RecordClip clip;
    Action onDone;
    Action onCancel;

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public static void showDialog(OrgRecordManager.RecordClip clip, Action onDone, Action onCancel)
    {
        instance.clip = clip;
        instance.onDone = onDone;
        instance.onCancel = onCancel;
        instance.titleInput.text = "";
        instance.Show();
    }

    /// <summary>
    /// The uploader answers with the stored file name, which PublishSong then registers. onDone runs
    /// only after the server accepts the song; either failure shows a message and keeps the window
    /// open.
    /// </summary>
    public void Upload()
    {
        string title = titleInput.text;
        OrgNetworkManager.Uploader(clip.GetBytes(), filename =>
        {
            OrgNetworkManager.PublishSong(filename, title, "", clip.meta1, clip.clipLength, json =>
            {
                ToastSystem.Toast("موسیقی شما منتشر شد", 3);
                Close();
                if (onDone != null)
                    onDone();
            }, error =>
            {
                MessageWindow.showDialog("انتشار موسیقی انجام نشد");
            });
        }, error =>
        {
            MessageWindow.showDialog("ارسال موسیقی انجام نشد");
        });
    }

    public void Cancel()
    {
        if (onCancel != null)
            onCancel();

        Close();
    }
}
