using System;
using UnityEngine;
using UnityEngine.UI;

    public class AvatarSlot : MonoBehaviour
    {
        private AvatarData avatarData;
        public Image img;

        /// <summary>
        /// Requires img to be assigned; Select uses the key of the bound data.
        /// </summary>
        public void Bind(AvatarData avatarData)
        {
            this.avatarData = avatarData;
            img.sprite = avatarData.avatar;
        }
        
        public void Select()
        {
            // Picked avatars always use the Inner type, with data set to the AvatarData key.
            AvatarWindow.instance.OnSelected(new Avatar{data = avatarData.key,type = Avatar.Type.Inner});
        }
    }
