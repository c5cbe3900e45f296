/*
 * Drives one selectable tile for an OrgProfile, RitmData, AcordData or PadData item. Bind stores
 * the item, and Refresh redraws the lock, price, level and icon state from it. Refresh also
 * highlights the tile when the item's key matches the current item of its kind. OnTap applies an
 * unlocked item through Set; for a locked item the player's level allows, it opens a buy dialog
 * whose confirm callback unlocks, rebinds and applies it. Set acts on the Type that Refresh
 * derived from the item's class, so Refresh must run before any tap. Sibling tiles share one
 * highlight by broadcasting DeSelect through their common parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DisplayButtonItem : MonoBehaviour
{
    public delegate void VOID();

    public Transform lockRoot;
    public Image backGraphicImage;
    public Image img;
    public GameObject newBadgeObj;
    public Transform coinRoot;
    public Text text;
    public Text priceStars;
    public Text levelText;
    /// <summary>
    /// Set from the item's runtime class in Refresh; an item of none of the four handled classes
    /// leaves the previous value in place.
    /// </summary>
    public Type type;
    public DataTypeBase item { get; private set; }
    public Transform selectedTransform;

    public enum Type
    {
        Profile = 1,
        Ritm = 2,
        Acord = 3,
        Intro = 4,
        Pad = 5,
    }

    private void Awake()
    {

    }

    private void Start()
    {
        // Disabling the component only stops Unity's per-frame callbacks; the public methods still
        // work when called directly.
        enabled = false;
        selectedTransform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Needs an Animator on the same GameObject with a showLockEffect trigger. Even a delay of 0
    /// fires on a later frame, because the coroutine yields first.
    /// </summary>
    public void ShowLockEffect(float t)
    {
        StartCoroutine(_ShowLockEffect(t));
    }

    private IEnumerator _ShowLockEffect(float t)
    {
        yield return new WaitForSeconds(t);
        GetComponent<Animator>().SetTrigger("showLockEffect");
    }
    
    /// <summary>
    /// Passes isFirst true so a freshly bound locked item does not play the lock animation; later
    /// Refresh calls without the flag replay it while the item stays locked.
    /// </summary>
    public void Bind(DataTypeBase baseData)
    {
        item = baseData;
        Refresh(true);
    }

    public void Refresh(bool isFirst = false)
    {
        // isUnlock picks the active or deactivated icon and background color; isEnoughLevel
        // switches between showing the price and showing the level requirement.
        bool isUnlock = item.IsUnlock();
        bool isEnoughLevel = item.IsEnoughLevel();

        lockRoot.gameObject.SetActive(!item.IsUnlock());
        priceStars.text = item.priceStars.ToString();
        coinRoot.gameObject.SetActive(isEnoughLevel);
        // Example: requiredLevel 5 with too low a level shows the level label and hides the price;
        // requiredLevel 0 never shows the label, even when IsEnoughLevel is false.
        levelText.gameObject.SetActive(!isEnoughLevel && item.requiredLevel > 0);

        text.text = Farsi.ToFarsi(item.uIName);
        img.sprite = isUnlock ? item.imgIcon : item.imgIconDeActive;
        // The image is hidden whenever imgIcon is null, even for a locked item that has an
        // imgIconDeActive sprite.
        img.enabled = item.imgIcon != null;
        if (newBadgeObj != null) { newBadgeObj.SetActive(item.newUnlock); }

        if (!isFirst && !item.IsUnlock())
        {
            ShowLockEffect(0);
        }

        if (item.requiredLevel > 0)
        {
            // Written only when a level is required; otherwise the label keeps its old text but
            // stays hidden by the check above.
            levelText.text = item.requiredLevel + Farsi.ToFarsi("سطح ");
        }
        
        // Each branch sets Type and picks a per-kind color, with every locked kind sharing the pad
        // deactive color. It also highlights the tile when its key equals the current item's key;
        // PadData never auto-highlights.
        if (item is OrgProfile)
        {
            OrgProfile profie = (OrgProfile) item;
            type = Type.Profile;
            this.backGraphicImage.color = isUnlock? ValueResources.instance._saz_display_color: ValueResources.instance._pad_display_deactive_color;

            if (OrgManager.instance.currentProfile && OrgManager.instance.currentProfile.GetKey() == profie.GetKey())
            {
                this.Selected();
            }
        } 
        else if (item is RitmData)
        {
            RitmData data = (RitmData) item;
            type = Type.Ritm;
            this.backGraphicImage.color = isUnlock ? ValueResources.instance._ritm_display_color : ValueResources.instance._pad_display_deactive_color;

            if (OrgRitmSystem.instance.current && OrgRitmSystem.instance.current.GetKey() == data.GetKey())
            {
                this.Selected();
            }
        }
        else if (item is AcordData)
        {
            AcordData data = (AcordData)item;
            type = Type.Acord;
            this.backGraphicImage.color = isUnlock ? ValueResources.instance._acord_display_color : ValueResources.instance._pad_display_deactive_color;

            if (OrgAcordSystem.instance.current && OrgAcordSystem.instance.current.GetKey() == data.GetKey())
            {
                this.Selected();
            }
        }
        else if (item is PadData)
        {
            type = Type.Pad;
            this.backGraphicImage.color = isUnlock ? ValueResources.instance._pad_display_color : ValueResources.instance._pad_display_deactive_color;
        }
    }

    /// <summary>
    /// Applies the bound item by its Type. While recording, changing an OrgProfile is refused with
    /// a toast; other kinds still apply.
    /// </summary>
    void Set()
    {
        if (OrgRecordManager.P.status == OrgRecordManager.Status.Recording && type == Type.Profile)
        {
            ToastSystem.Toast("در هنگام ضبط امکان تغییر ساز وجود ندارد ", 1);
        }
        else
        {
            // In this method isFirst marks the kinds that take the shared highlight: Ritm, Profile
            // and Acord do, while Pad plays without changing the selection.
            bool isFirst= false;
            switch (type)
            {
                case Type.Ritm:
                    OrgRitmSystem.Play((RitmData)item);
                    OrgMenuManager.instance._orgStopButton.interactable = true;
                    isFirst = true;
                    break;
                case Type.Profile:
                    OrgProfile profie = (OrgProfile)item;
                    OrgManager.instance.LoadSaz(profie, true);
                    isFirst = true;
                    break;
                case Type.Acord:
                    OrgAcordSystem.Play((AcordData)item);
                    OrgMenuManager.instance._orgStopButton.interactable = true;
                    isFirst = true;
                    break;
                case Type.Pad:
                    OrgPadSystem.Play((PadData)item);
                    break;
            }

            if (isFirst)
            {
                // The broadcast reaches this tile too, so it must run before Selected or the new
                // highlight would be cleared at once.
                transform.parent.BroadcastMessage("DeSelect", SendMessageOptions.DontRequireReceiver);
                Selected();
            }

            // Called for every kind, Pad included, whenever the recording check passes.
            OrgRecordManager.OnSetOrgProfileItem(item);
        }
    }

    /// <summary>
    /// onTap subscribers run first on every tap, regardless of the lock or purchase outcome.
    /// </summary>
    public void OnTap()
    {
        if (onTap != null)
        {
            onTap();
        }

        if (item.IsUnlock())
        {
            Set();
        }
        else
        {
            // Example: level 4 with requiredLevel 3 opens the buy dialog, while level 2 gets the
            // level message instead.
            if (GameManager.level >= item.requiredLevel)
            {
                // Only OrgProfile items supply a preview clip to the buy dialog.
                AudioClip previewClip = null;
                if(type == Type.Profile)
                {
                    previewClip = ((OrgProfile)item).demoAudioClip;
                }

                string text = "";
                switch (type)
                {
                    case Type.Profile:
                        text = " ساز ";
                        break;
                    case Type.Acord:
                        text = " آکورد ";
                        break;
                    case Type.Ritm:
                        text = " ریتم ";
                        break;
                    case Type.Pad:
                        text = " پد ";
                        break;
                }

                // The Start and End events bracket a purchase; End fires only from the confirm
                // callback.
                AnalyticsBridge.NewDesignEvent("Buy:" + type + ":Item:" + item.name + ":Start");
                BuyWindow.showDialog(item.priceStars, "آیا از خرید " + text + item.uIName + " اطمینان دارید ؟ ",
                    delegate
                    {
                        // On confirm, the item is unlocked, rebound (isFirst true, so no lock
                        // animation) and applied immediately.
                        AnalyticsBridge.NewDesignEvent("Buy:" + type + ":Item:" + item.name + ":End");
                        item.UnLock();
                        Bind(item);
                        Set();
                    },
                    previewClip, true);
            }
            else
            {
                MessageWindow.showDialog("سطح شما کافی نیست", null);
            }
        }
    }

    /// <summary>
    /// Raised from OnTap with no arguments.
    /// </summary>
    public event VOID onTap;
    public void OnTapDown()
    {

    }

    /// <summary>
    /// Invoked by name through BroadcastMessage from a sibling tile's Set, so renaming it breaks
    /// the shared highlight.
    /// </summary>
    void DeSelect()
    {
        selectedTransform.gameObject.SetActive(false);
    }

    void Selected()
    {
        selectedTransform.gameObject.SetActive(true);
    }
    
}
