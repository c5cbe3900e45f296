/*
 * Bundle offer dialog. GetOffer turns a seed into a fixed SKU, coin amount, prices and three
 * locked profiles, and Show(seed) displays that offer. Buy starts the purchase; on success it
 * unlocks the three profiles, adds the coins, closes and moves to the profiles screen.
 * CanMakeOffer tells whether at least three locked profiles exist to fill an offer.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class OfferWindow : Window
{
    public Image _saz1_image;
    public Image _saz2_image;
    public Image _saz3_image;
    public Text realPrise;
    public Text currentPrise;
    public Text coinsText;
    int seed;

    OfferResult offer;

    public static OfferWindow instance
    {
        get;private set;
    }

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public override void OnOpen()
    {

    }

    public static void Show(int seed)
    {
        instance.seed = seed;
        instance.offer = GetOffer(seed);
        instance.Show();

        instance._saz1_image.sprite = instance.offer.Saz1.imgIcon;
        instance._saz2_image.sprite = instance.offer.Saz2.imgIcon;
        instance._saz3_image.sprite = instance.offer.Saz3.imgIcon;

        instance.realPrise.text = instance.offer.RealPrise + " تومان".ToFarsi();
        instance.currentPrise.text = instance.offer.CurrentPrise + " تومان".ToFarsi();
        instance.coinsText.text = instance.offer.Coins.ToString();
    }

    public void Buy()
    {
        if(instance.offer != null)
        {
            GameManager.instance.StartPurchase(instance.offer.SKU,()=> {
                instance.offer.Saz1.UnLock();
                instance.offer.Saz2.UnLock();
                instance.offer.Saz3.UnLock();
                GameManager.EarnCoins(instance.offer.Coins,true);

                Close();
                ToastSystem.Toast("خرید با موفقیت انجام شد",5);
                ToastSystem.Toast("از خرید شما متشکریم", 5);

                OrgMenuManager.instance.GoToProfiles();
            });
        }
    }

    public static OfferResult GetOffer(int seed)
    {
        OfferResult result = new OfferResult();

        // The global Random state is saved here and restored before returning, so seeding for the
        // offer doesn't change random results elsewhere.
        var savedState = UnityEngine.Random.state;

        // The bundle choice and the profiles both follow the seed.
        UnityEngine.Random.InitState(seed);

        // Range(0,100) returns 0 to 99, so 51 to 99 picks the first bundle and 0 to 50 picks the
        // second.
        if(UnityEngine.Random.Range(0,100) > 50)
        {
            result.SKU = "spOffer_1";
            result.Coins = 1200;
            result.RealPrise = 35000;
            result.CurrentPrise = 14500;
        }
        else
        {
            result.SKU = "spOffer_2";
            result.Coins = 2500;
            result.RealPrise = 55000;
            result.CurrentPrise = 29500;
        }


        // Locked profiles are ranked by required level plus a random shift of up to 10 either way,
        // and the top three are kept and put in ascending level order. For example, with locked
        // levels 8, 12, 25 and 30, the third pick falls to whichever of 8 or 12 draws the higher
        // shifted key.
        var profiles = ValueResources.instance.profiles.Where(i=>!i.IsUnlock()).OrderByDescending(i=> {
            return i.requiredLevel + UnityEngine.Random.Range(-10f, 10f);
        }).Take(3).OrderBy(i=>i.requiredLevel).ToList();

        // With fewer than three locked profiles, the Saz fields stay null.
        if(profiles.Count >= 3)
        {
            result.Saz1 = profiles[0];
            result.Saz2 = profiles[1];
            result.Saz3 = profiles[2];
        }

        UnityEngine.Random.state = savedState;

        return result;
    }

    public bool CanMakeOffer
    {
        get
        {
            return ValueResources.instance.profiles.Where(i => !i.IsUnlock()).Count() >= 3;
        }
    }

    public class OfferResult
    {
        public OrgProfile Saz1;
        public OrgProfile Saz2;
        public OrgProfile Saz3;

        public int Coins;
        public int RealPrise;

        public int CurrentPrise;
        public string SKU;
    }
}
