/*
 * Window showing the native ad stored for the TVAd placement. OnOpen reports a display and fills
 * the title, description, icon and horizontal image from the ad. OpenAd reports a click, opens the
 * ad's redirect URL and closes the window. With no native response, OnOpen leaves the previous
 * contents in place and OpenAd only closes.
 */
using Deema;
using UnityEngine;
using UnityEngine.UI;

public class TvAdWindow : Window
{
    public static TvAdWindow instance { get; private set; }
    public Text titleAdText;
    public Text descriptionAdText;
    public Text callToActionAdText;
    public Image verticalAdImage;
    public Image horizontalAdImage;
    public Image iconAdImage;
    private string zoneId;

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }


    public static void showDialog(string zoneId)
    {
        instance.zoneId = zoneId;
        instance.Show();
    }


    public void OpenAd()
    {
        var nativeResponse = AdsBridge.GetPlacement("TVAd").Native_response;
        if (nativeResponse != null)
        {
            nativeResponse.OnNativeAdClick();
            Application.OpenURL(nativeResponse.GetRedirectUrl());
        }
        Close();
    }

    public void CustomClose()
    {
        Close();
    }

    public override void OnOpen()
    {
        base.OnOpen();

        var nativeResponse = AdsBridge.GetPlacement("TVAd").Native_response;
        if (nativeResponse != null)
        {
            nativeResponse.OnNativeAdDisplay();
            titleAdText.text = nativeResponse.AssetsDM.titel.Text.ToFarsi();
            // Reads the first description and the first two images, so the response must hold at
            // least that many.
            descriptionAdText.text = nativeResponse.AssetsDM.description[0].Text.ToFarsi();
            callToActionAdText.text = "دریافت".ToFarsi();
            iconAdImage.sprite = Util.GetImage(nativeResponse.AssetsDM.image[0].Width,
                nativeResponse.AssetsDM.image[0].Height, nativeResponse.AssetsDM.image[0].Picture);
            horizontalAdImage.sprite = Util.GetImage(nativeResponse.AssetsDM.image[1].Width,
                nativeResponse.AssetsDM.image[1].Height, nativeResponse.AssetsDM.image[1].Picture);
            // Only the horizontal layout is used, and the vertical image is hidden.
            verticalAdImage.enabled = false;
            horizontalAdImage.enabled = true;
        }
    }

}
