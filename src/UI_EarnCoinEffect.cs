using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the coins just earned and plays the earn animation and sound.
/// </summary>
public class UI_EarnCoinEffect : MonoBehaviour
{
    static UI_EarnCoinEffect instance;

    public Text countText;

    void Awake()
    {
        instance = this;
    }

    public static void Show(int count)
    {
        instance.countText.text = count.ToString();
        instance.GetComponent<Animator>().Play("Show");
        SoundFxManager.PlayFx(ShareResource.instance.earnCoinsAudioFx);
    }
}
