/*
 * One shop offer. Bind fills its texts, icon and price panel from a JSON item and records id,
 * coins and the store sku, which ShopWindow then registers with the stores. Buy hands the slot to
 * the purchase helper of the configured market, and OnBought closes the shop and credits the
 * coins.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShopSlot : MonoBehaviour
{
    public ShopWindow shopWindow;
    public FText titleText;
    public FText coinsText;
    public FText freeCoinsText;
    public FText disccountTextPrice;
    public FText disccountOldTextPrice;
    public FText nDisccountTextPrice;
    public GameObject[] icons;
    public GameObject recommendedIcon;
    public GameObject discountPrice;
    public GameObject nDiscountPrice;
    public FText recommendedText;
    public int id;
    public int coins;
    public string sku;

    void Start()
    {
    }

    public void Bind(JObject json)
    {
        id = (int) json["id"];

        foreach (var icon in icons)
            icon.SetActive(false);
        // id doubles as an index into icons, so it must be from 0 to icons.Length - 1.
        icons[id].SetActive(true);
        var recommended = (string) json["recommended"];
        // An empty recommended string hides the badge.
        recommendedIcon.SetActive(recommended != "");
        recommendedText.text = recommended;
        var discount = (bool) json["inDiscount"];
        var freeCoins = (int) json["freeCoins"];
        freeCoinsText.gameObject.SetActive(freeCoins > 0);
        freeCoinsText.text = freeCoins + "سکه مجانی ";
        discountPrice.SetActive(discount);
        nDiscountPrice.SetActive(!discount);
        titleText.text = (string) json["title"];
        // With a discount, both the old and the discounted price are shown and the discount sku is
        // bought; otherwise the regular sku and price are used.
        if (discount)
        {
            disccountOldTextPrice.text = (string) json["price"] + " تومان ";
            disccountTextPrice.text = (string) json["priceDiscount"] + " تومان";
            sku = (string) json["skuDiscount"];
        }
        else
        {
            sku = (string) json["sku"];
            nDisccountTextPrice.text = (string) json["price"] + "تومان ";
        }

        coins = (int) json["coins"];
        // A value of -1 marks an unlimited package, which shows the unlimited label instead of a
        // count.
        if (coins == -1)
        {
            coinsText.text = "بی\u200cنهایت";
        }
        else
            coinsText.text = (int) json["coins"] + "سکه ";
    }


    public void Buy()
    {
        // Only Cafebazaar, Myket and Iranapps have a case; for the other markets Buy does nothing.
        switch (ShareResource.instance.market)
        {
            case ShareResource.Market.Cafebazaar:
                Bobordo_InAppStore.instance.Purchase(this);
                break;
            case ShareResource.Market.Myket:
                 Myket_InAppStore.instance.Purchase(this);
                break;
            case ShareResource.Market.Iranapps:
                Assets.Assets.Scripts.IranAppsInAppBillingHelper.instance.Purchase(this);
                break;
        }
    }

    public void OnBought()
    {
        ToastSystem.Toast("خرید با موفقیت انجام شد");
        shopWindow.Close();
        GameManager.EarnCoins(coins, true);
    }
}
