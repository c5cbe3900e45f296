/*
 * Controls the playing page. On enable it subscribes to OrgRecordManager key and record events. On
 * open it walks the tutorial chain: first touch, then rhythm selection, then an offer. Key presses
 * feed a throttled counter, and every half second Update can grant 1 xp from it to low-level
 * players; stopping a recording runs a similar check. The same tick shows the free-video button
 * and enables the TV ad button only after 5 s on the page, when the ad is ready and the market
 * allows it. OnDisable removes every handler the page may have added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePage : MonoBehaviour
{
  public RitmData firstTutroialRitm;
  public RitmData selectRitmTutorial;
  public GameObject swipeTutorialObj;
  public GameObject selectRitmTutorialObj;
  public GameObject selectItemRitmTutorialObj;
  public Animator display_normalMode;

  public FreeCoinSlot freeSlotCoin;
  public GameObject freeCoinGameObject;

  public UnityEngine.UI.Button tvAdButton;

  float opendTime;
  float showOfferTime;
  public static int offerSeed;

  private void OnEnable()
  {
    OrgRecordManager.P.onKeyDown += _earnExByKeydown;
    OrgRecordManager.P.onStopRecord += OnEndRecord;

    opendTime = Time.time;
    // offerSeed changes with the day of the month and the hour in 5-hour blocks; for example, day
    // 12 at 14:00 gives 12 + 2 = 14.
    offerSeed = System.DateTime.Now.Day + (System.DateTime.Now.Hour / 5);
  }

  private void Start()
  {
    // The button starts disabled until the half-second check finds a ready ad.
    tvAdButton.interactable = false;
  }

  private void OnDisable()
  {
    OrgRecordManager.P.onKeyDown -= _earnExByKeydown;
    OrgRecordManager.P.onStopRecord -= OnEndRecord;
    // Also removes handlers that OnOpendPage or the tutorial coroutine may have added; removing a
    // handler that was never added has no effect on a C# event.
    OrgMenuManager.instance.onOpenOrgPage -= onOpenOrgPage;
    OrgRecordManager.P.onKeyDown -= CountKeyDown;
    OrgRecordManager.P.onKeyUp -= OnKeyUp;
  }

  public void OnOpendPage()
  {
    display_normalMode.SetTrigger("showTrigger");

    OrgManager.instance.keyboardAlert.SetActive(false);
    TutorialManager.GetTutorial("first_Menu").SetDone(true);
    selectRitmTutorialObj.SetActive(false);

    if (IntroGameMusic.instance)
      IntroGameMusic.instance.End();

    TutorialItem a = TutorialManager.GetTutorial("first_Game_music");
    TutorialItem b = TutorialManager.GetTutorial("Game_firstTouch");
    // The tutorial music plays whenever the first-music step is still pending.
    if (!a.done)
      OrgRitmSystem.Play(firstTutroialRitm);

    // Keydown counting for the first-touch tutorial is hooked only while that tutorial is pending,
    // once however often the page opens; OnKeyUp removes it after 5 presses.
    if (!b.done)
    {
      OrgRecordManager.P.onKeyDown -= CountKeyDown;
      OrgRecordManager.P.onKeyUp -= OnKeyUp;
      OrgRecordManager.P.onKeyDown += CountKeyDown;
      OrgRecordManager.P.onKeyUp += OnKeyUp;
      swipeTutorialObj.SetActive(true);
    }
    else if (!TutorialManager.GetTutorial("Game_selectRitm").done)
      StartCoroutine(ShowRitmTutorialAsync());
    else if (OfferWindow.instance.CanMakeOffer && showOfferTime == 0)
    {
      showOfferTime = Time.time;
      OfferWindow.Show(offerSeed);
    }

    OrgManager.instance.ShakeKeyborad();
  }

  float updateTimer;
  int firstTutorialKeyDownCounter;
  int keyDownCounter;
  float lastKeyboarKeyDownTime;
  void Update()
  {
    updateTimer = updateTimer + Time.deltaTime;
    if (updateTimer > 0.5f)
    {
      Update_0_5S();
      updateTimer = 0;
    }
  }

  void Update_0_5S()
  {
    // Play xp goes only to levels 1 and 2, after more than 100 counted presses and over 1 s
    // without a press, and never while recording.
    if ((keyDownCounter > 100) && (Time.time - lastKeyboarKeyDownTime > 1) && (GameManager.level < 3) && (OrgRecordManager.P.status != OrgRecordManager.Status.Recording))
    {
      GameManager.EarnXp(1);
      keyDownCounter = 0;
    }

    if (Time.time - opendTime > 5 && (freeSlotCoin.timer.elapsedTime > ValueResources.instance.videoCoin_videoLengthTimer) && AdsBridge.IsReady("MainVideo"))
    {
      // On two markets the free-video button stays hidden even when an ad is ready.
      if ((ShareResource.instance.market != ShareResource.Market.Iranapps) && (ShareResource.instance.market != ShareResource.Market.Vas))
        freeCoinGameObject.SetActive(true);
    }
    else
      freeCoinGameObject.SetActive(false);

    if (Time.time - opendTime > 5 && AdsBridge.IsReady("TVAd"))
    {
      if ((ShareResource.instance.market != ShareResource.Market.Iranapps) && (ShareResource.instance.market != ShareResource.Market.Vas))
        tvAdButton.interactable = true;
    }
    else
      tvAdButton.interactable = false;
  }

  public void OnTapFreeVideo()
  {
    // Hidden first so it cannot be tapped again during the video; the next tick decides again from
    // the timer and ad readiness.
    freeCoinGameObject.SetActive(false);

    AdsBridge.ShowVideo("MainVideo", (AdsBridge.Result x) =>
    {
      if (x.Status == AdsBridge.Result.Type.Complete)
      {
        GameManager.EarnCoins(freeSlotCoin.coinEarn);
        freeSlotCoin.timer.ResetTimer();
      }
      else if (x.Status == AdsBridge.Result.Type.Diss)
        ToastSystem.Toast("برای دریافت سکه ویدیو رو تا آخر ببین", 3);
    });
  }

  public void ShowTvAd()
  {
    TvAdWindow.showDialog("MainNativeBanner");
  }

  void onOpenOrgPage(string page)
  {
    TutorialItem tutorial = TutorialManager.GetTutorial("Game_selectRitm");
    if (page == "Ritm")
    {
      if (!tutorial.done)
      {
        selectRitmTutorialObj.SetActive(false);
        // The hand pointer follows the display item for the tutorial rhythm, if that item is
        // listed, offset 1 unit along x.
        DisplayButtonItem b = OrgMenuManager.instance.GetDisplayByDatatypeBase(selectRitmTutorial);
        if (b)
        {
          selectItemRitmTutorialObj.SetActive(true);
          HandTutorial h = selectItemRitmTutorialObj.GetComponent<HandTutorial>();
          h.target = b.transform;
          h.offsetTarget = new Vector3(1, 0);

          // Tapping that item completes the tutorial.
          b.onTap += DisplayItem_onTap;
        }
      }
    }
    else
    {
      // On any other menu page, the general pointer returns while the tutorial is pending.
      if (!tutorial.done)
      {
        selectItemRitmTutorialObj.SetActive(false);
        selectRitmTutorialObj.SetActive(true);
      }
    }
  }

  private void DisplayItem_onTap()
  {
    TutorialItem tutorial = TutorialManager.GetTutorial("Game_selectRitm");
    if (!tutorial.done)
    {
      tutorial.SetDone(true);
      if (selectItemRitmTutorialObj.activeInHierarchy)
        selectItemRitmTutorialObj.SetActive(false);
    }
  }

  void CountKeyDown(int midi)
  {
    firstTutorialKeyDownCounter++;
  }

  void OnKeyUp(int midi)
  {
    // Presses are counted on key down but checked on key up, so the tutorial ends when the fifth
    // press is released. The handlers are removed first so this block runs once.
    if (firstTutorialKeyDownCounter >= 5)
    {
      OrgRecordManager.P.onKeyDown -= CountKeyDown;
      OrgRecordManager.P.onKeyUp -= OnKeyUp;

      TutorialManager.GetTutorial("Game_firstTouch").SetDone(true);
      TutorialManager.GetTutorial("first_Game_music").SetDone(true);
      swipeTutorialObj.SetActive(false);
      ToastSystem.Toast("ایول", 3);

      if (!TutorialManager.GetTutorial("Game_selectRitm").done)
        StartCoroutine(ShowRitmTutorialAsync());
    }
  }

  void _earnExByKeydown(int midi)
  {
    // A press within 0.3 s of the last counted press is ignored. For example, presses at 1.0, 1.2
    // and 1.4 s count as two, since only counted presses move the reference time.
    if (Time.time - lastKeyboarKeyDownTime > 0.3f)
    {
      keyDownCounter++;
      lastKeyboarKeyDownTime = Time.time;
    }
  }

  void OnEndRecord()
  {
    // A finished recording grants the same 1 xp at any level, without the pause check.
    if (keyDownCounter > 100)
    {
      GameManager.EarnXp(1);
      keyDownCounter = 0;
    }
  }

  IEnumerator ShowRitmTutorialAsync()
  {
    // The pointer appears 1 s later, and from then on onOpenOrgPage drives it.
    yield return new WaitForSeconds(1);
    selectRitmTutorialObj.SetActive(true);
    OrgMenuManager.instance.onOpenOrgPage += onOpenOrgPage;
  }
}
