/*
 * Purchase dialog for coin-priced items. The static showDialog loads price, message and an
 * optional demo clip into the single instance and lowers app volume until close. Buy spends coins
 * through GameManager.UseCoin and runs onBought on success, or points to the shop. A completed
 * rewarded video runs the same callback without spending coins.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

    public class BuyWindow : Window
    {
        public static BuyWindow instance {get; private set;}

        public Text text;
        public Text priceStarts;
        public OnlineTimer onlineTimer;
        public GameObject videoButton;
        public GameObject demoPlay;
        public GameObject dokanButton;
        private int priceStars;
        private Action onBought;
        public Window shopWindow;
        AudioClip demoClip;
        int coins;
        private bool videoLimitTime;
        private string zoneId;

        public override void Awake()
        {
            base.Awake();
            instance = this;
        }

        public static void showDialog(int coins,string text,Action onBought,AudioClip demoClip = null,bool videoLimitTime = true)
        {
            instance.zoneId = "MainVideo";
            instance.coins = coins;
            instance.videoLimitTime = videoLimitTime;
            instance.text.text = Farsi.ToFarsi(text);
            instance.priceStarts.text = $"{coins}";
            // The demo button shows only when a demo clip is given.
            instance.demoPlay.gameObject.SetActive(demoClip!=null);
            instance.dokanButton.SetActive(false);
            instance.priceStars = coins;
            instance.onBought = onBought;
            instance.demoClip = demoClip;
            instance.Show();
            GameManager.AppVolumeMode_Low();
        }

        public void Buy()
        {
            if (GameManager.UseCoin(coins))
            {
                SoundFxManager.PlayFx(ShareResource.instance.buyAudioClip);
                if (onBought != null)
                    onBought();
                Close();
            }
            else
            {
                // On a shortfall the shop opens except on the Vas market, and any demo playing in
                // this window stops.
                ToastSystem.Toast("سکه شما برای خرید کافی نیست.",3);
                if (ShareResource.instance.market != ShareResource.Market.Vas)
                    shopWindow.Show();
                
                GetComponent<AudioSource>().Stop();
            }
        }

        public void DemoPlay()
        {
            // Raises volume and stops instrument playback before the demo; the button hides until
            // the next showDialog.
            GameManager.AppVolumeMode_High();
            OrgManager.instance.Stop();
            var ad = GetComponent<AudioSource>();
            ad.clip = demoClip;
            ad.Play();
            BuyWindow.instance.demoPlay.gameObject.SetActive(false);
        }

        public override void OnOpen()
        {
            base.OnOpen();
            // Video needs a ready MainVideo ad, a price at most 1.4 times one video's coin value,
            // and enough timer time unless videoLimitTime is false; e.g. 100 per video allows 140.
            videoButton.SetActive(AdsBridge.IsReady("MainVideo") && coins<=ValueResources.instance.perVideoValueCoins*1.4f && (!videoLimitTime || instance.onlineTimer.elapsedTime >= ValueResources.instance.buy_videoCoin_videoLengthTimer));
            if (ShareResource.instance.market == ShareResource.Market.Vas)
                videoButton.SetActive(false);
        }

        public void OnTapToVideoButton()
        {
            // Only Complete pays out and resets the online timer; Diss shows a toast, and other
            // statuses are ignored.
            AdsBridge.ShowVideo("MainVideo",x =>
            {
                if (x.Status == AdsBridge.Result.Type.Complete)
                {
                    instance.onlineTimer.ResetTimer();
                    SoundFxManager.PlayFx(ShareResource.instance.buyAudioClip);
                    if (onBought != null)
                        onBought();
                    Close();
                }
                else if(x.Status == AdsBridge.Result.Type.Diss)
                    ToastSystem.Toast("برای دریافت جایزه باید ویدیو رو تا آخر ببینی",3);
            });
        }

        public override void OnClose()
        {
            base.OnClose();
            GameManager.AppVolumeMode_High();
        }
    }
