/*
 * Shows the player's coin count on a label, refreshing whenever GameManager raises onChangeCoins.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ShopButton : MonoBehaviour
{

    public Text coinsText;

    void Start ()
	{
        // Subscribes for coin changes for this object's lifetime; OnDestroy unsubscribes.
        GameManager.onChangeCoins += OnChangeCoin;
	    Refresh();
    }

    void OnDestroy()
    {
        GameManager.onChangeCoins -= OnChangeCoin;
    }

    /// <summary>
    /// The previous count passed by the event is ignored; Refresh reads the current value instead.
    /// </summary>
    void OnChangeCoin(int prev)
    {
        Refresh();
    }

    void Refresh()
    {
        // A coins value of -1 shows a fixed text instead of a number.
        if (GameManager.coins == -1)
        {
            coinsText.text = Farsi.ToFarsi("بینهایت");
        }
        else
        {
            coinsText.text = GameManager.coins.ToString();
        }
		
	}
	
}
