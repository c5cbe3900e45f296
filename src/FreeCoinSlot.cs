/*
 * Runs one free-coin reward slot. Tap acts by type: it opens a link, plays a rewarded video, or
 * opens a page and checks after the app resumes how long the user was away. Completion is stored
 * under doneKey in SaveSystem, and RefreshView dims and locks a slot that is already done. Video
 * slots poll Refresh every 0.3 s to show the cooldown left on the OnlineTimer. Until a first video
 * has been completed (the FirstVideo flag), no cooldown applies.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FreeCoinSlot : MonoBehaviour
{
  public enum FreeSlotType
  {
    link,
    videoAd,
    shareLink,
    Dokan,
    InstaPage,
  }


  public FreeSlotType type;
  public string doneKey;
  public GameObject doneView;
  [Multiline]
  public string data = "";
  [Multiline]
  public string myket_data = "";
  [Multiline]
  public string iranapps_data = "";
  public int coinEarn;

  public OnlineTimer timer;
  public UnityEngine.UI.Text timerTxt;
  public UnityEngine.UI.Text eranCoinTxt;
  

  public CanvasGroup view;
  private DateTime tapTime;

  // Use this for initialization
  void Start()
  {
    // Slots of the Dokan type are hidden at start.
    if (type == FreeSlotType.Dokan)
      gameObject.SetActive(false);

    eranCoinTxt.text = Farsi.ToFarsi(coinEarn + " سکه");
    RefreshView();

    if (type == FreeSlotType.videoAd)
      InvokeRepeating("Refresh", 0, 0.3f);
  }

  void Refresh()
  {
    // The countdown shows only for a video slot that is cooling down after a first completed
    // video. For example, a 600 s limit with 450 s elapsed leaves 150 s and shows 0:2':30".
    if (type == FreeSlotType.videoAd && timer.elapsedTime < ValueResources.instance.videoCoin_videoLengthTimer && SaveSystem.GetBool("FirstVideo", false))
    {
      TimeSpan t = TimeSpan.FromSeconds(ValueResources.instance.videoCoin_videoLengthTimer - timer.elapsedTime);
      timerTxt.text = t.Hours + ":" + t.Minutes + "':" + t.Seconds + "\"";
    }
    else
    {
      timerTxt.text = ("ویدیو جایزه ای").ToFarsi();
    }
  }

  private void RefreshView()
  {
    doneView.SetActive(SaveSystem.GetBool(doneKey, false));
    // doneView was set just above, so the slot is interactable and fully opaque only while not
    // done, and otherwise drops to 0.3 alpha.
    view.interactable = !doneView.activeSelf;
    view.alpha = view.interactable ? 1 : 0.3f;
  }

  public void Bind(JObject json)
  {

  }

  public void Tap()
  {
    // The check coroutines read tapTime to measure how long the user stayed away.
    tapTime = DateTime.Now;
    switch (type)
    {
      case FreeSlotType.link:
        // data is opened for one configured market, and myket_data for every other market.
        if (ShareResource.instance.market == ShareResource.Market.Cafebazaar)
          Application.OpenURL(data);
        else
          Application.OpenURL(myket_data);
        break;

      case FreeSlotType.videoAd:
        // A video plays if the cooldown has passed or no video was ever completed. A completed
        // view pays coinEarn and restarts the timer, while a dismissed view pays nothing.
        if (timer.elapsedTime >= ValueResources.instance.videoCoin_videoLengthTimer || !SaveSystem.GetBool("FirstVideo", false))
          AdsBridge.ShowVideo("MainVideo", (AdsBridge.Result x) =>
          {
            if (x.Status == AdsBridge.Result.Type.Complete)
            {
              SaveSystem.SetBool("FirstVideo", true);
              GameManager.EarnCoins(coinEarn);
              timer.ResetTimer();
            }
            else if (x.Status == AdsBridge.Result.Type.Diss)
              MessageWindow.showDialog("ویدیو تا آخر دیده نشد");
          });
        else
          MessageWindow.showDialog("لطفا تا آماده شدن ویدیو صبر کنید");
        break;

      case FreeSlotType.InstaPage:
        {
          TetraUtil.OpenInstagram(data);
          StartCoroutine(CheckTimeLink());
        }
        break;

      case FreeSlotType.shareLink:
      case FreeSlotType.Dokan:
        break;
    }
  }

  IEnumerator CheckTimeLink()
  {
    // The short wait lets the app resume before time is measured. Only an absence of more than 5
    // seconds since the tap counts as done; otherwise a message is shown.
    yield return new WaitForSeconds(0.2f);
    if (DateTime.Now.Subtract(tapTime).TotalSeconds > 5)
      Done();
    else
      MessageWindow.showDialog("لطفا پیج رو فالو کن تا جایزه رو دریافت کنی");
  }

  IEnumerator CheckTimeShare()
  {
    yield return new WaitForSeconds(0.2f);
    if (DateTime.Now.Subtract(tapTime).TotalSeconds > 5)
      Done();
    else
      MessageWindow.showDialog("متن رو ارسال کن تا جایزه رو دریافت کنی");
  }

  /// <summary>
  /// Persists the done flag and refreshes the view before paying coinEarn.
  /// </summary>
  private void Done()
  {
    SaveSystem.SetBool(doneKey, true);
    RefreshView();
    GameManager.EarnCoins(coinEarn);
  }
}
