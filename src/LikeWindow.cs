/*
 * Song rating dialog. showDialog stores the clip and callbacks, centres the slider and hides
 * submit; moving the slider reveals submit, and Update drives the emoji animation and scale from
 * the slider value. Done maps the slider to a score from -1 to 1, stores it locally, awards XP and
 * sends it to the server in the background. It then closes and runs the done callback, while
 * Cancell closes and runs the cancel callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class LikeWindow : Window
{
    public Text text;
    System.Action onDoneAction;
    System.Action cancellAction;
    public Button submitButton;
    public Animator emojiAnimator;
    public Transform emojiPoint,sliderHandler;
    public Slider likeSlider;
    OrgRecordManager.RecordClip clip;

    
    public static LikeWindow instance
    {
        get; private set;
    }

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public static void showDialog(System.Action onDoneAction = null,System.Action cancellAction = null, OrgRecordManager.RecordClip clip = null)
    {
        AnalyticsBridge.NewDesignEvent("RateSong:Show");

        instance.clip = clip;
        instance.submitButton.gameObject.SetActive(false);
        instance.onDoneAction = onDoneAction;
        instance.cancellAction = cancellAction;
        instance.likeSlider.value = 0.5f;
        instance.Show();
    }
    private void Update()
    {
        emojiAnimator.SetFloat("p1", likeSlider.value);
        emojiPoint.position = sliderHandler.position;
        // The scale target runs from 0.3 at slider 0 to 1 at slider 1, with 0.5 giving 0.65. The
        // outer Lerp eases toward that target at 12 per second rather than snapping to it.
        emojiPoint.localScale = Vector3.Lerp(emojiPoint.localScale, Vector3.Lerp(new Vector3(0.3f, 0.3f, 1), new Vector3(1, 1, 1), likeSlider.value),Time.deltaTime*12f);
    }

    public void OnChangeSliderValue()
    {
        emojiPoint.position = sliderHandler.transform.position;
        submitButton.gameObject.SetActive(true);
    }

    public void Done()
    {

        JSONNode param = JSONNode.Parse("{}");
        param["type"] = "SetMusicRate";
        param["clipId"] = clip.onlineClipId.ToString();
        // Slider 0 gives -1, 0.5 gives 0, and 0.75 gives 0.5.
        float rate = Mathf.Lerp(-1, 1, likeSlider.value);
        param["rateScore"] = rate.ToString();

        AnalyticsBridge.NewDesignEvent("RateSong:Set", rate);

        ToastSystem.Toast("نظر شما ارسال شد",3);

        // The per-clip key keeps a separate stored rate for each online clip id.
        SaveSystem.SetFloat("setRateClip_" + clip.onlineClipId, rate);
        SaveSystem.Save();

        GameManager.EarnXp(ValueResources.instance.rateClipEarnXp);

        GameManager.RunProcess(OrgNetworkManager.IECallApi(param, (x) =>
        {

        }, (e) =>
        {
           
        }, true, true, true, -1));

        Close();

        if (onDoneAction != null)
            onDoneAction();
    }

    public void Cancell()
    {
        AnalyticsBridge.NewDesignEvent("RateSong:Cancell");
        Close();

        if (cancellAction != null)
            cancellAction();
    }

    public override void OnOpen()
    {
        base.OnOpen();


    }
}
