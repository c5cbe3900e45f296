/*
 * Shows one avatar asset in the picker, tinted and locked with its price until unlocked. Tapping
 * an unlocked avatar sends it to the server as the user's avatar. Tapping a locked one opens the
 * purchase dialog; once paid, it unlocks, rebinds and sends it. A successful server call updates
 * GameManager.avatar, tells the window and refreshes the mini profile, while failure only shows a
 * toast.
 */
using System;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

    public class AvatarSlot : MonoBehaviour
    {
        public AvatarWindow avatarWindow;
        AvatarData item;
        public Color lockColor;
        public Image mainImage;
        public GameObject lockRoot;
        public Text coinText;

        /// <summary>
        /// Requires mainImage, lockRoot and coinText to be assigned; Select and OnTap use the bound
        /// data.
        /// </summary>
        public void Bind(AvatarData baseData)
        {
            this.item = baseData;
            var locked = !baseData.IsUnlock();
            mainImage.color = locked ? lockColor : Color.white;
            mainImage.sprite = baseData.avatar;
            lockRoot.SetActive(locked);
            coinText.text = baseData.priceStars.ToString();
        }
        
        /// <summary>
        /// Chooses the avatar without any server call, going through the window's static instance,
        /// which then closes.
        /// </summary>
        public void Select()
        {
            AvatarWindow.instance.OnSelected(new Avatar{data = item.key,type = Avatar.Type.Inner});
        }

        public void OnTap()
        {
            if (item.IsUnlock())
            {
                Set();
                return;
            }
            AnalyticsBridge.NewDesignEvent("Buy:Avatar:Start");
            // The null argument is the demo clip, so no demo button shows; unlocking happens only
            // inside the paid callback.
            BuyWindow.showDialog(item.priceStars, "آیا از خرید " + item.uIName + " اطمینان دارید ؟ ", () =>
            {
                AnalyticsBridge.NewDesignEvent("Buy:Avatar:End");
                item.UnLock();
                Bind(item);
                Set();
            }, null);
        }

        void Set()
        {
            var avatar = new Avatar() {type = Avatar.Type.Inner, data = item.key};
            var json = JSONNode.Parse("{}");
            json["type"] = "SetAvatar";
            json["avatar"] = avatar.ToJson();
            LoadingSystem.Loading(OrgNetworkManager.IECallApi(json, (jToken) =>
            {
                GameManager.avatar = avatar;
                ToastSystem.Toast("آواتار با موفقیت ثبت شد");
                avatarWindow.OnSelected(avatar);
                MiniProfile.instance.Refresh();
            }, s =>
            {
                ToastSystem.Toast("برای ثبت تصویر کاربری نیاز به اینتر نت میباشد");
            }, true, true, true));
        }
    }
