using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the xp just earned and plays the earn animation.
/// </summary>
public class UI_EarnXpEffect : MonoBehaviour
{
    static UI_EarnXpEffect instance;

    public Text countText;

    void Awake()
    {
        instance = this;
    }

    public static void Show(int count)
    {
        instance.countText.text = count.ToString();
        instance.GetComponent<Animator>().Play("Show");
    }
}
