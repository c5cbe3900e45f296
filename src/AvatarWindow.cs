/*
 * Each time it opens, fills a horizontal list with one slot per avatar asset. The chosen avatar
 * goes to the callback given to Open, and then the window closes. Slots are clones of a hidden
 * sample renamed "#", which is how ClearContainer tells them from other children.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

    public class AvatarWindow : Window
    {
        public static AvatarWindow instance {get; private set;}
	
        public override void Awake()
        {
            base.Awake();
            sampleSlot.SetActive(false);
            instance = this;
        }

        public GameObject sampleSlot;
        public RectTransform container;
        public ScrollRect scrollRect;
        Action<Avatar> OnSelect;
        
        
        public override void OnOpen()
        {
            ClearContainer();
            // Descending by negated price plus noise in -10..9 plus 300 if unlocked; e.g. unlocked
            // at 100 scores about 200, locked at 50 about -50, so unlocked ones lead.
            foreach (var avatarData in ValueResources.GetAvatars().OrderByDescending(x => -x.priceStars+UnityEngine.Random.Range(-10,10)+(x.IsUnlock()?300:0)))
            {
                var slot = Instantiate(sampleSlot, container);
                slot.SetActive(true);
                slot.name="#";
                slot.GetComponent<AvatarSlot>().Bind(avatarData);
            }

            scrollRect.horizontalNormalizedPosition = 0;
        }

        public void ClearContainer()
        {
            foreach (Transform item in container.transform)
            {
                if(item.name=="#")
                    Destroy(item.gameObject);
            }
        }

        public void Open(Action<Avatar> onSelected)
        {
            Show();
            OnSelect = onSelected;
        }

        public void OnSelected(Avatar avatar)
        {
            if(OnSelect!=null)
                OnSelect(avatar);
            Close();
        }
    }
