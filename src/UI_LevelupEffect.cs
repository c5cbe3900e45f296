using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the level just reached and plays the level-up animation and sound.
/// </summary>
public class UI_LevelupEffect : MonoBehaviour
{
    static UI_LevelupEffect instance;

    public Text levelText;

    void Awake()
    {
        instance = this;
    }

    public static void Show(int level)
    {
        instance.levelText.text = level.ToString();
        instance.GetComponent<Animator>().Play("Show");
        SoundFxManager.PlayFx(ShareResource.instance.levelupAudioFx);
    }
}
