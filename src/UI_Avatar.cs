using UnityEngine;
using UnityEngine.UI;

public class UI_Avatar : MonoBehaviour
{
    public Image avatarImage;

	void Start ()
    {
	}

    /// <summary>
    /// Only inner-type avatars resolve to a built-in sprite; other types and unknown keys leave
    /// the current sprite unchanged.
    /// </summary>
    public void Bind(Avatar avatar)
    {
        if (avatar.type == Avatar.Type.Inner)
        {
            AvatarData avatatData = ValueResources.GetAvatarByKey(avatar.data);

            if (avatatData)
            {
                avatarImage.sprite = avatatData.avatar;
            }
        }
    }
}
