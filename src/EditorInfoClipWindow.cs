/*
 * A singleton dialog offers moderator actions for one online clip. showDialog stores the clip on
 * the instance that Awake registered and opens the window. Remove, EditorChoice and ChangeTitle
 * each confirm or prompt first. They then send a typed JSON request carrying the clip id through
 * OrgNetworkManager.IECallApi, wrapped in LoadingSystem.Loading. The title and clipId properties
 * read the stored clip's onlineData on every access, so showDialog must run before any handler.
 */
using SimpleJSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;

public class EditorInfoClipWindow : Window
{
  public static EditorInfoClipWindow instance { get; private set; }

  OnlinePage.ClipRowData clip;

  public GameObject[] _mObjects;

  string title { get {
      // When the stored title is blank or only whitespace, such as "  ", a fixed placeholder name
      // is returned instead.
      string t = (string)clip.onlineData["title"];
      if (t.Trim().Equals("")) t = "بدون نام";
      return t;
  } }
  /// <summary>
  /// The id is kept as a string in onlineData and parsed on every read, so a non-numeric value
  /// makes long.Parse throw.
  /// </summary>
  long clipId { get { return long.Parse((string)clip.onlineData["clipId"]); } }

  public override void Awake ()
  {
    base.Awake ();
    // showDialog and the handlers reach this window only through this static, so the window must
    // have woken before showDialog is called.
    instance = this;
  }

  public static void showDialog(OnlinePage.ClipRowData clip)
  {
    // Editor-only objects are shown or hidden on each open, following OrgNetworkManager.isModerator
    // at that moment.
    foreach (GameObject o in instance._mObjects)
      o.SetActive(OrgNetworkManager.isModerator);

    instance.clip = clip;
    instance.Show();
  }

  public void Remove()
  {
    // Nothing is sent until the user confirms, because the request is built inside the
    // confirmation callback.
    YesNoWindow.showDialog("آیا مطمئن به حذف موسیقی '" + title + "' هستید ؟", () =>
    {
      JSONNode sendData = JSONNode.Parse("{}");
      sendData["type"] = "RemoveSong";
      sendData["clipId"] = clipId.ToString();

      LoadingSystem.Loading(OrgNetworkManager.IECallApi(sendData,
        (JObject X) =>
        {
          // Only after the server reports success is the row deleted locally and the window
          // closed.
          clip.Delete();
          ToastSystem.Toast("موسیقی " + (string)clip.onlineData["title"] + " حذف شد.", 3);
          Close();
        },
        (string s) =>
        {
        }
      ));
    });
  }

  public void EditorChoice()
  {
    YesNoWindow.showDialog("آیا مطمئن به منتخب شدن  '" + title + "' هستید ؟", () =>
    {
      JSONNode sendData = JSONNode.Parse("{}");
      sendData["type"] = "SetEditorChoiceSong";
      sendData["clipId"] = clipId.ToString();

      LoadingSystem.Loading(OrgNetworkManager.IECallApi(sendData,
        (JObject X) =>
        {
          ToastSystem.Toast("موسیقی " + title + " منتخب شد.", 3);
        },
        (string s) =>
        {
        }
      ));
    });
  }

  public void ChangeTitle()
  {
    InputTextWindow.showDialog("تغییر نام موسیقی", title, (string newTitle) =>
    {
      JSONNode sendData = JSONNode.Parse("{}");
      sendData["type"] = "ChangeSongTitle";
      sendData["clipId"] = clipId.ToString();
      // The new title is sent exactly as entered, and the clip's local onlineData is not changed
      // here.
      sendData["title"] = newTitle;

      LoadingSystem.Loading(OrgNetworkManager.IECallApi(sendData,
        (JObject X) =>
        {
          ToastSystem.Toast("نام موسیقی " + title + ".تغییر یافت.", 3);
        },
        (string s) =>
        {
        }
      ));
    }, () =>
    {

    });
  }

  public override void OnOpen ()
  {
    base.OnOpen ();
  }
}
