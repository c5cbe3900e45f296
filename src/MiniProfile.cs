/*
 * Profile strip showing nickname, avatar, level, XP and coins. It stays current through static
 * GameManager events subscribed in Awake. Coin changes count up from the old value to the new one
 * over about a second, restarting if another change arrives mid-count. Show, Hide and ShowStatic
 * only toggle the animator's show flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;

public class MiniProfile : MonoBehaviour
{
    public static MiniProfile instance;

    public FText nicknameText;
    public FText levelText;
    public Text coinsText;

    public Text progressText;
    public Scrollbar xpScroll;

    Animator _animator;

    public UI_Avatar avatar;

    public Animator coinAnimator;

    Coroutine c_IEChangeCoins;

    void Awake()
    {
        instance = this;

        _animator = GetComponent<Animator>();

        // These are static events, unsubscribed in OnDestroy.
        GameManager.onChangeCoins += OnChangeCoins;
        GameManager.onChangeXp += GameManager_onChangeXp;
        GameManager.onChangeLevel += GameManager_onChangeLevel;
    }

    void OnDestroy()
    {
        GameManager.onChangeCoins -= OnChangeCoins;
        GameManager.onChangeXp -= GameManager_onChangeXp;
        GameManager.onChangeLevel -= GameManager_onChangeLevel;
    }

    private void GameManager_onChangeLevel(int prev)
    {
        levelText.text = "سطح " + GameManager.level;
    }

    private void GameManager_onChangeXp(int prev)
    {
        // The level's XP cap comes from the levelToMaxXp curve. For example, xp 50 with a cap of
        // 200 shows "50/200" and a bar size of 0.25.
        progressText.text = GameManager.xp + "/" + (int)ValueResources.instance.levelToMaxXp.Evaluate(GameManager.level);

        xpScroll.size = GameManager.xp / ValueResources.instance.levelToMaxXp.Evaluate(GameManager.level);
    }

    void Start()
    {
        Refresh();

        // A coin count of -1 is shown as a fixed word instead of a number.
        if (GameManager.coins == -1)
        {
            coinsText.text = "بینهایت".ToFarsi();
        }
        else
        {
            coinsText.text = GameManager.coins.ToString();
        }

        levelText.text = "سطح " + GameManager.level;
    }

    void OnChangeCoins(int prevCoins)
    {
        // Stopping the running count keeps two coroutines from writing coinsText at once.
        if (c_IEChangeCoins != null)
            StopCoroutine(c_IEChangeCoins);

        c_IEChangeCoins = StartCoroutine(IEChangeCoins(prevCoins,GameManager.coins));
    }
    IEnumerator IEChangeCoins(int from,int to)
    {
        if (GameManager.coins == -1)
        {
            coinsText.text = "بینهایت".ToFarsi();
        }
        else
        {

            // A jump of more than 15 coins, such as 100 to 120, sets the coin animator's idle flag
            // during the count. The flag is cleared when the count ends.
            if (Mathf.Abs(to - from) > 15)
            {
                coinAnimator.SetBool("idle", true);
            }

            float t = 0;

            // t grows by deltaTime, so the count lasts about one second whatever the frame rate.
            // The final write then shows the exact target.
            while (t < 1)
            {
                t += Time.deltaTime;

                coinsText.text = ((int)Mathf.Lerp(from, to, t)).ToString();
                yield return true;
            }

            coinsText.text = to.ToString();
            coinAnimator.SetBool("idle", false);
        }
    }

    public void Refresh()
    {
        avatar.Bind(GameManager.avatar);
        nicknameText.text = GameManager.nickName;

        progressText.text = GameManager.xp + "/" + (int)ValueResources.instance.levelToMaxXp.Evaluate(GameManager.level);

    }

    public void Show()
    {
        _animator.SetBool("show", true);
    }

    public void Hide()
    {
        _animator.SetBool("show", false);

    }

    public static void ShowStatic()
    {
        instance._animator.SetBool("show", true);

    }
}
