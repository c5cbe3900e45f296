/*
 * Main menu controller. When MenuManager opens this page it sends OnOpendPage, which sets the
 * no-ads button, the free-coin badge, tutorial gating and market-specific shop limits. It then
 * shows either the daily gift or, failing that, a rating prompt. Update asks to quit on Escape
 * when no window is open. Gift and rating state live in SaveSystem keys, and _once limits the
 * rating prompt to one showing per session.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuPage : MonoBehaviour
{
    public OnlineTimer dailyOnlineTimer;
    public OnlineTimer freeCoinTimer;

    public Page page;

    public GameObject tutorial_first;

    public GameObject freeCoinRoot;
    public UIBadge freeCoinBadge;
    public Button onlineBtn,storyModeBtn;

    public Button shopButton,noAdsButton;
    public GameObject shopPlus;

    void Awake()
    {
       
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!MenuManager.IsOpenWindow())
            {
                YesNoWindow.showDialog("میخوای از برنامه خارج بشی ؟",()=> {
                   Application.Quit();
                }, null, true);
            }
        }
    }

    /// <summary>
    /// Counts unclaimed free-coin actions: follow not done, share not done, and the free-coin timer
    /// past the video threshold. The result is 0 to 3; for example, follow done, share not done and
    /// timer elapsed gives 2.
    /// </summary>
    public void UpdateFreeCoinBadget()
    {
        int count = 0;

        if(!SaveSystem.GetBool("InstaFollow",false))
        {
            count++;
        }

        if (!SaveSystem.GetBool("ShareLink", false))
        {
            count++;
        }

        if(freeCoinTimer.elapsedTime>ValueResources.instance.videoCoin_videoLengthTimer)
        {
            count++;
        }

        freeCoinBadge.Set(count);
    }

    public void OnOpendPage()
    {
        if(GameManager.noAds)
        {
            noAdsButton.gameObject.SetActive(false);
        }
        else
        {
            noAdsButton.gameObject.SetActive(true);
        }

        UpdateFreeCoinBadget();

        tutorial_first.SetActive(false);

     
       

        var tutorialItem_first = TutorialManager.GetTutorial("first_Menu");

        if (!tutorialItem_first.done)
        {
            tutorial_first.SetActive(true);
        }

        // Until the first menu tutorial is done, free coins are hidden and the online and story
        // buttons are disabled.
        freeCoinRoot.SetActive(tutorialItem_first.done);
        onlineBtn.interactable = storyModeBtn.interactable = tutorialItem_first.done;

        if(ShareResource.instance.market == ShareResource.Market.Vas)
        {
            shopButton.interactable = false;
            shopPlus.SetActive(false);
            freeCoinRoot.SetActive(false);
        }


        // Storing yesterday's date on first run makes the day check below differ, so the gift is
        // offered once the tutorial is done.
        if (!SaveSystem.HasHey("prevDailyGiftTimer"))
        {
            SaveSystem.SetString("prevDailyGiftTimer",DateTime.Now.AddDays(-1).ToString());
            SaveSystem.Save();
        }

        DateTime time1                          = DateTime.Parse(SaveSystem.GetString("prevDailyGiftTimer",""));
        // Only the day of year is compared, so opening the menu on a different calendar day offers
        // the gift. The date is saved only when the gift window's done callback runs.
        if(DateTime.Now.DayOfYear != time1.DayOfYear&&tutorialItem_first.done)
        {
            DailyGiftWindow.showDialog(()=> {
                SaveSystem.SetString("prevDailyGiftTimer",DateTime.Now.ToString());
                SaveSystem.Save();
            }, null);
        }
        else
        {
            // The rating prompt needs a login, no earlier prompt this session, more than one app
            // open, fewer than three ignores, no past rating and over 20 seconds since start. It
            // is never offered in the same call that shows the gift.
            if (OrgNetworkManager.isLogin && !_once && GameManager.openCount > 1 && SaveSystem.GetInt("Rate5StarsIgnore",0) < 3 && !SaveSystem.GetBool("Rate5StarsDone",false) && Time.time>20)
            {
                _5StarsWindow.showDialog(() => {
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        if (ShareResource.instance.market == ShareResource.Market.Cafebazaar)
                        {
                            TetraUtil.OpenCafeBazaarPage(Application.identifier, true);
                        }
                        else if (ShareResource.instance.market == ShareResource.Market.Myket)
                        {
                            Application.OpenURL("https://myket.ir/app/com.dalsavel.onlineOrg");
                        }
                        else if (ShareResource.instance.market == ShareResource.Market.Iranapps)
                        {
                            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                            jc.GetStatic<AndroidJavaObject>("currentActivity").Call("OpenCommentBazaar", "iranapps://app/" + Application.identifier + "?a=comment&r=5");
                        }
                    }

                    SaveSystem.SetBool("Rate5StarsDone", true);
                    SaveSystem.Save();

                    ToastSystem.Toast("از بابت ارسال نظرتون بسیار سپاسگزاریم",3);

                }, () => {
                    // Each ignore raises the count, and after the third the prompt stops
                    // appearing.
                    SaveSystem.SetInt("Rate5StarsIgnore", SaveSystem.GetInt("Rate5StarsIgnore", 0) + 1);
                    SaveSystem.Save();
                });

                _once = true;
            }
        }
    }
    bool _once;

    public void NoAdsClick()
    {
        GameManager.instance.StartPurchase("noAds", () => {
            GameManager.noAds = true;
            noAdsButton.gameObject.SetActive(false);
            ToastSystem.Toast("تبلیغات برنامه حذف شد", 3f);
            ToastSystem.Toast("از خرید شما متشکریم", 3f);
        });
    }

    public void Close()
    {

    }
}
