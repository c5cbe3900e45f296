/*
 * Drives the organ screen menu. It owns the list container that shows profiles, rhythms, chords
 * and pads as cloned buttons, plus the keyboard and pitch scrollbars and the recorder panel
 * widgets. Each GoTo method saves the scroll position of the page being left and restores that of
 * the page being opened. It then recolours the four tab buttons, removes the previous buttons and
 * builds one per item in a ranked order before raising onOpenOrgPage. Scrollbar callbacks forward
 * their values to OrgManager and OrgRecordManager. Leaving the screen stops playback, and asks for
 * confirmation first while recording.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class OrgMenuManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the instance property and OrgManager both reach the menu through it.
    /// </summary>
    private static OrgMenuManager p;
    public static OrgMenuManager instance
    {
        get
        {
            return p;
        }
    }
    void Awake()
    {
        p = this;
        // The template stays hidden; each GoTo method clones it and activates the copies.
        displayButtonSample.SetActive(false);
    }
    

    public RectTransform displayCotainer;

    public GameObject displayButtonSample;

    public Text displayTextbox;

    public Scrollbar keyboardScrollbar,keyBoardSizeScrollbar,pitchScrollbar;

    public Image displayRitmProgress;
    public Text _recorderPanel_timer_text;
    public Button _recorderPanel_play_button;
    public Button _recorderPanel_record_button;
    public Button _orgStopButton;
    public Image _recorderPanel_record_imageSign;
    public Sprite _recorderPanel_record_spriteSign_record;
    public Sprite _recorderPanel_record_spriteSign_stop;

    void Start()
    {
        OrgMenuManager.instance._orgStopButton.interactable = false;
        _recorderPanel_play_button.gameObject.SetActive(false);
        _recorderPanel_record_button.gameObject.SetActive(true);
        _recorderPanel_record_imageSign.sprite = _recorderPanel_record_spriteSign_record;
        // 0.13 is set before the animation starts, which reads it as its start value, so the
        // scroll runs from 0.13 toward 0.7.
        keyboardScrollbar.value = 0.13f;
        SetKeyboardScroll(0.7f);
    }

    public void OnChangeKeycoradScrollbar()
    {
        // Moves the keyboard camera to the scrollbar's 0–1 value.
        OrgManager.SetKeyboardPos(keyboardScrollbar.value);
    }

    public float GetKeyboardScrollValue()
    {
        return keyboardScrollbar.value;
    }

    public void OnChangedKeyboardSlider()
    {
        // Reports the scroll value to the recorder, so the keyboard position can be part of a
        // recording.
        OrgRecordManager.OnChangeKeyboardScroll(GetKeyboardScrollValue());
    }

    public void SetKeyboardScroll(float value)
    {
        StartCoroutine(_SetKeyboardScroll(value));
    }

    /// <summary>
    /// t advances by 2 per second, so the move lasts about half a second. The curve shapes the
    /// easing between the scrollbar's value at the start and the target.
    /// </summary>
    IEnumerator _SetKeyboardScroll(float value)
    {
        float t = 0;
        float from = keyboardScrollbar.value;
        while(t < 1)
        {
            t = Mathf.MoveTowards(t, 1, Time.deltaTime * 2f);
            keyboardScrollbar.value = Mathf.Lerp(from, value, _keyboarScrollCurve.Evaluate(t));
            yield return true;
        }
    }

    public void AddLog(string str)
    {
        // Every entry ends with a comma, so "a" then "b" gives "a,b,".
        displayTextbox.text += str+",";
    }
    public AnimationCurve _keyboarScrollCurve;


    public Text pitchTextValue;

    public void OnChangePitch()
    {
        OrgManager.instance.changePitch(pitchScrollbar.value);
    }

    public void PitchScollUp()
    {
        // Resets the slider to its middle; changePitch maps 0.5 to a pitch of exactly 1.0.
        pitchScrollbar.value = 0.5f;
        OrgManager.instance.changePitch(0.5f);
    }

    public Color selectedColor,de_selectedColor;
    public Button saz_button,ritm_button, acord_button, pad_button;
    public OnlinePage onlinePage;
    /// <summary>
    /// Saved container y position per list page. Pad has no entry, so it neither saves nor restores
    /// one.
    /// </summary>
    float saz_listPos = 0, ritm_listPos = 0, acord_listPos = 0, pad_listPos = 0;

    public delegate void ON_OPEN_ORG_PAGE(string page);
    public event ON_OPEN_ORG_PAGE onOpenOrgPage;
    string currentDisplayPage;
    /// <summary>
    /// Saves the outgoing page's y position and restores the incoming one, but only for Ritm, Acord
    /// and Saz. Opening Pad leaves the container where the previous page left it. On the first call
    /// currentDisplayPage is null, so nothing is saved.
    /// </summary>
    private void CCStart(string name)
    {
        switch (currentDisplayPage)
        {
            case "Ritm":
                ritm_listPos = displayCotainer.anchoredPosition.y;
                break;
            case "Acord":
                acord_listPos = displayCotainer.anchoredPosition.y;
                break;
            case "Saz":
                saz_listPos = displayCotainer.anchoredPosition.y;
                break;
        }

        currentDisplayPage = name;

        switch (currentDisplayPage)
        {
            case "Ritm":
                displayCotainer.anchoredPosition = new Vector3(0, ritm_listPos);
                break;
            case "Acord":
                displayCotainer.anchoredPosition = new Vector3(0, acord_listPos);
                break;
            case "Saz":
                displayCotainer.anchoredPosition = new Vector3(0, saz_listPos);
                break;
        }
    }

    private void CCEnd()
    {
    }

    public DisplayButtonItem GetDisplayByDatatypeBase(DataTypeBase dataTypeBase)
    {
        // Returns the first button bound to that item, or null. GetComponentsInChildren without
        // arguments skips inactive objects, so the hidden template is never matched.
        return displayCotainer.gameObject.GetComponentsInChildren<DisplayButtonItem>().ToList().Find(i => i.item == dataTypeBase);
    }

    public void GoToRitm()
    {
        CCStart("Ritm");
        saz_button.GetComponent<Image>().color = de_selectedColor;
        ritm_button.GetComponent<Image>().color = selectedColor;
        acord_button.GetComponent<Image>().color = de_selectedColor;
        pad_button.GetComponent<Image>().color = de_selectedColor;
        ClearContainer();
        float delay = 0;
        // Unlocked items score −1 and sort first. Locked items score their star price, plus
        // requiredLevel × 100 when the level is not reached. A 30-star item needing level 5 that
        // is not reached scores 530, so it sorts after a 40-star item whose level is met.
        foreach (RitmData data in ValueResources.GetRitms().OrderBy(x => (x.IsUnlock()?-1:x.priceStars) + (x.IsEnoughLevel() ? 0 : (x.requiredLevel * 100))))
        {
            GameObject g = Instantiate(displayButtonSample, displayCotainer);
            g.SetActive(true);
            // The "#" name is the mark ClearContainer uses to find generated buttons.
            g.name = "#";
            DisplayButtonItem item = g.GetComponent<DisplayButtonItem>();
            if(!data.IsUnlock())
            {
                // Lock effects start at staggered times, each 0.05–0.1 s after the previous one.
                // The third locked button therefore starts between 0.1 and 0.2 s.
                item.ShowLockEffect(delay);
                delay += Random.Range(0.05f, 0.1f);
            }
            item.Bind(data);
        }
        CCEnd();
        onOpenOrgPage?.Invoke("Ritm");
    }

    public void GoToAcord()
    {
        CCStart("Acord");
        saz_button.GetComponent<Image>().color = de_selectedColor;
        ritm_button.GetComponent<Image>().color = de_selectedColor;
        acord_button.GetComponent<Image>().color = selectedColor;
        pad_button.GetComponent<Image>().color = de_selectedColor;
        ClearContainer();
        float delay = 0;
        foreach (AcordData data in ValueResources.GetAccords().OrderBy(x => (x.IsUnlock() ? -1 : x.priceStars) + (x.IsEnoughLevel()?0:(x.requiredLevel * 100))))
        {
            GameObject g = Instantiate(displayButtonSample, displayCotainer);
            g.SetActive(true);
            g.name = "#";
            DisplayButtonItem item = g.GetComponent<DisplayButtonItem>();
            if (!data.IsUnlock())
            {
                item.ShowLockEffect(delay);
                delay += Random.Range(0.05f, 0.1f);
            }
            item.Bind(data);
        }
        CCEnd();
        onOpenOrgPage?.Invoke("Acord");
    }

    public void GoToProfiles()
    {
        CCStart("Saz");
        saz_button.GetComponent<Image>().color = selectedColor;
        ritm_button.GetComponent<Image>().color = de_selectedColor;
        acord_button.GetComponent<Image>().color = de_selectedColor;
        pad_button.GetComponent<Image>().color = de_selectedColor;
        ClearContainer();
        float delay = 0;
        // Profiles with newUnlock set come first, because true sorts before false in descending
        // order. Within each group the same score as the other pages applies.
        foreach (OrgProfile data in ValueResources.GetProfiles().OrderByDescending(i=>i.newUnlock).ThenBy(x => (x.IsUnlock() ? -1 : x.priceStars) + (x.IsEnoughLevel() ? 0 : (x.requiredLevel * 100))))
        {
            GameObject g = Instantiate(displayButtonSample, displayCotainer);
            g.SetActive(true);
            g.name = "#";
            DisplayButtonItem item = g.GetComponent<DisplayButtonItem>();
            if (!data.IsUnlock())
            {
                item.ShowLockEffect(delay);
                delay += Random.Range(0.05f, 0.1f);
            }
            item.Bind(data);
        }
        CCEnd();
        onOpenOrgPage?.Invoke("Saz");
    }

    public void GoToPad()
    {
        // "Pad" has no case in CCStart, so this page keeps whatever scroll offset is current.
        CCStart("Pad");
        saz_button.GetComponent<Image>().color = de_selectedColor;
        ritm_button.GetComponent<Image>().color = de_selectedColor;
        acord_button.GetComponent<Image>().color = de_selectedColor;
        pad_button.GetComponent<Image>().color = selectedColor;
        ClearContainer();
        float delay = 0;
        foreach (PadData data in ValueResources.GetPads().OrderBy(x => (x.IsUnlock() ? -1 : x.priceStars) + (x.IsEnoughLevel() ? 0 : (x.requiredLevel * 100))))
        {
            GameObject g = Instantiate(displayButtonSample, displayCotainer);
            g.SetActive(true);
            g.name = "#";
            DisplayButtonItem item = g.GetComponent<DisplayButtonItem>();
            if (!data.IsUnlock())
            {
                item.ShowLockEffect(delay);
                delay += Random.Range(0.05f, 0.1f);
            }
            item.Bind(data);
        }
        CCEnd();
        onOpenOrgPage?.Invoke("Pad");
    }

    public void GoToBackFromOrg()
    {
        // While recording, a dialog asks first. Confirming stops playback and recording, resets
        // the recorder button and opens the main menu; cancelling does nothing. The return means
        // ShowForceVideo_Rand runs only on the non-recording path.
        if(OrgRecordManager.P.status == OrgRecordManager.Status.Recording)
        {
            YesNoWindow.showDialog("انصراف از حالت ضبط موسیقی ؟",()=>
            {
                OrgManager.instance.Stop();
                OrgRecordManager.P.Stop(false);
                OrgRecordManager.P.ResetRecorderButton();
                MenuManager.StaticOpenPage("MainMenu");
            },()=>
            {

            }, false);
            return;
        }
        OrgManager.instance.Stop();
        MenuManager.StaticOpenPage("MainMenu");
        GameManager.instance.ShowForceVideo_Rand(0.5f);
    }

    public void ClearContainer()
    {
        // Only children named "#" are removed, so the template stays. Destroy is deferred to the
        // end of the frame, so removing during the transform loop does not disturb the iteration.
        foreach (Transform g in displayCotainer.transform)
        {
            if (g.name == "#")
            {
                Destroy(g.gameObject);
            }
        }
    }
    

    public void UploadRecord()
    {
        // The first callback stops and clears the recording, hides the lines, shows the player
        // panel and opens the offline page. The second callback does nothing.
        UploadWindow.showDialog(OrgRecordManager.P.currentClip,()=>
        {
            OrgRecordManager.P.Stop(false);
            OrgRecordManager.P.Clear();
            OrgRecordManager.P._lines.SetActive(false);
            OrgManager.ShowPlayerPannel();
            MenuManager.p.GoToOffline();
        },()=>
        {

        });
    }
}
