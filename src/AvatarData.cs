using UnityEngine;

/// <summary>
/// Asset holding an avatar sprite, selected by key.
/// </summary>
[CreateAssetMenu(fileName = "AvatarData", menuName = "CustomData/AvatarData",order = 1)]
public class AvatarData : DataTypeBase
{
    public Sprite avatar;
}
