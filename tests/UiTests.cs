/*
 * Checks menu and game-page UI: the rating prompt, tutorials, settings, the story-mode level grid,
 * the dialog windows and the toast, loading and fade overlays. Relaunch and Game.Boot(data) reuse
 * a data folder so that saved flags carry into the next launch. Showing and Toasted compare toast
 * text in its ToFarsi form, and Press simulates one tap.
 */
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class T3UiTests
{
    /// <summary>
    /// Inactive toasts are included, and the expected text is passed through ToFarsi first because
    /// displayed text is stored in that form.
    /// </summary>
    static bool Showing(string toast) =>
        Game.Find("Canvas/Toasts").GetComponentsInChildren<ToastItem>(true).Any(t => t.textUi.text == toast.ToFarsi());

    // Toasts queue one after another (some may be left from earlier tests).
    static bool Toasted(string toast) => Game.Until(() => Showing(toast), 5);

    static string Relaunch(string data = null)
    {
        // Without data this boots a fresh folder; either way it waits for login so that later
        // saves happen with the session up.
        data = Game.Boot(data);
        Assert.True(Game.Until(() => OrgNetworkManager.isLogin));
        return data;
    }

    static void Press()
    {
        // One tap at screen point 444,100, with 0.1 s frames after the press and after the
        // release.
        Game.Do("touch 444 100");
        Game.Run(0.1f);
        Game.Do("release");
        Game.Run(0.1f);
    }

    [Fact]
    public void RateApp_PromptsOnLaterLaunch_NoCountsRefusal_YesEndsIt()
    {
        // Waiting 18 s before opening the menu is what lets the prompt appear; opening the menu
        // without waiting shows nothing.
        _5StarsWindow Prompt(bool waited = true)
        {
            if (waited) Game.Run(18);
            Game.Do("call Canvas OpenPage MainMenu");
            return Game.Find<_5StarsWindow>("Canvas/Windows/_5StarsWindow");
        }
        var data = Relaunch();
        // The first launch never prompts, even after the wait; on a later launch it prompts after
        // the wait.
        Assert.False(Prompt().isOpen);
        Relaunch(data);
        Assert.False(Prompt(waited: false).isOpen);
        var win = Prompt();
        Assert.True(win.isOpen);
        // Refusing stores an ignore count of 1 and hides the prompt again for that launch; it
        // returns on the next launch.
        Game.Do("call Canvas/Windows/_5StarsWindow No");
        Assert.False(win.isOpen);
        Assert.Equal(1, SaveSystem.GetInt("Rate5StarsIgnore"));
        Assert.False(Prompt(waited: false).isOpen);

        Relaunch(data);
        win = Prompt();
        Assert.True(win.isOpen);
        Game.Do("call Canvas/Windows/_5StarsWindow Yes");
        Assert.False(win.isOpen);
        // Accepting saves Rate5StarsDone, thanks the player with a toast, and stops prompting on
        // every later launch.
        Assert.True(SaveSystem.GetBool("Rate5StarsDone"));
        Assert.True(Toasted("از بابت ارسال نظرتون بسیار سپاسگزاریم"));

        Relaunch(data);
        Assert.False(Prompt().isOpen);
    }

    [Fact]
    public void Tutorials_FirstMenuFirstTouchesAndSelectRhythm()
    {
        var data = Game.Boot();
        Game.Do("call Canvas OpenPage MainMenu");
        Assert.True(Game.Find("Canvas/Pages/MainMenu/tutorial_first").activeSelf);
        Game.Do("call Canvas GoToOffline");
        Game.Run(0.5f);
        Assert.True(TutorialManager.GetTutorial("first_Menu").done);
        var swipe = Game.Find("Canvas/Pages/Game/swipeTutorialObj");
        Assert.True(swipe.activeSelf);
        int xp = GameManager.xp;
        // Four taps leave the swipe tutorial open with no XP; the fifth completes it and gives 3
        // XP.
        for (int i = 0; i < 4; i++) Press();
        Assert.True(swipe.activeSelf);
        Assert.Equal(xp, GameManager.xp);
        Press();
        Assert.False(swipe.activeSelf);
        Assert.True(TutorialManager.GetTutorial("Game_firstTouch").done);
        Assert.Equal(xp + 3, GameManager.xp);
        Assert.True(Toasted("ایول"));
        Game.Run(1.5f);
        var selectRitm = Game.Find("Canvas/Pages/Game/selectRitmTutorialObj");
        var hand = Game.Find<HandTutorial>("Canvas/Pages/Game/selectItemRitmTutorialObj");
        Assert.True(selectRitm.activeSelf);
        // After 1.5 s the rhythm hint shows, but the pointing hand waits until the rhythm menu is
        // open.
        Assert.False(hand.gameObject.activeSelf);

        Game.Do("call Canvas/OrgMenu GoToRitm");
        Game.Run(0.2f);
        Assert.False(selectRitm.activeSelf);
        Assert.True(hand.gameObject.activeSelf);
        var item = hand.target.GetComponent<DisplayButtonItem>();
        Assert.Equal("ritm_68", item.item.key);
        // The hand points at item ritm_68 and sits 1 unit to its right; tapping it completes the
        // tutorial and adds 2 more XP, for a total of 5.
        Assert.Equal(hand.target.position + new Vector3(1, 0, 0), hand.transform.position);
        item.OnTap();
        Assert.True(TutorialManager.GetTutorial("Game_selectRitm").done);
        Assert.False(hand.gameObject.activeSelf);
        Assert.Equal(xp + 5, GameManager.xp);

        // On relaunch with the same data, none of the three tutorials shows again.
        Game.Boot(data);
        Game.Do("call Canvas OpenPage MainMenu");
        Assert.False(Game.Find("Canvas/Pages/MainMenu/tutorial_first").activeSelf);
        Game.Do("call Canvas GoToOffline");
        Game.Run(1.5f);
        Assert.False(Game.Find("Canvas/Pages/Game/swipeTutorialObj").activeSelf);
        Assert.False(Game.Find("Canvas/Pages/Game/selectRitmTutorialObj").activeSelf);
    }

    [Fact]
    public void Settings_TogglesDriveIntroMusicAndKeyEffect_KeptAcrossLaunch()
    {
        var data = Game.Boot();
        Assert.True(Game.Find<AudioSource>("Managers/IntroMusic").isPlaying);
        Game.Do("call Canvas/Windows/SettingWindow Show");
        var w = Game.Find<SettingWindow>("Canvas/Windows/SettingWindow");
        Assert.True(w.intro_app_music_toggle.isOn && w.key_effect_toggle.isOn);
        // Typing into the toggles saves both settings, so KeyFx then plays nothing and the next
        // launch starts without intro music.
        Game.Do("type Canvas/Windows/SettingWindow/intro_app_music_toggle false");
        Game.Do("type Canvas/Windows/SettingWindow/key_effect_toggle false");
        Assert.False(GameManager._setting_intro_app_music);
        Assert.False(GameManager._setting_keyEffect);
        var fx = Game.Find("Managers/SoundFx").GetComponentsInChildren<AudioSource>();
        SoundFxManager.instance.KeyFx();
        Assert.DoesNotContain(fx, s => s.isPlaying);

        Game.Boot(data);
        Assert.False(Game.Find<AudioSource>("Managers/IntroMusic").isPlaying);
        Game.Do("call Canvas/Windows/SettingWindow Show");
        w = Game.Find<SettingWindow>("Canvas/Windows/SettingWindow");
        Assert.False(w.intro_app_music_toggle.isOn || w.key_effect_toggle.isOn);
        Game.Do("type Canvas/Windows/SettingWindow/key_effect_toggle true");
        SoundFxManager.instance.KeyFx();
        Assert.Contains(Game.Find("Managers/SoundFx").GetComponentsInChildren<AudioSource>(), s => s.isPlaying);
    }

    [Fact]
    public void StoryMode_BuildsThreePagesOfLevelsWithOnlyLevelOneOpen()
    {
        Game.Boot();
        Game.Do("call Canvas OpenPage StoryMode");
        Game.Run(0.1f);
        var container = (RectTransform)Game.Find("Canvas/Pages/StoryMode/_container").transform;
        // 3312 is three pages of 1104, and page 2 sits at x = 1104; only level 1 is unlocked, so
        // each other button shows its lock and hides its number.
        Assert.Equal(3312, container.sizeDelta.x);
        var pages = container.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
        Assert.Equal(new[] { "Page 1", "Page 2", "Page 3" }, pages.Select(p => p.name));
        Assert.Equal(1104, ((RectTransform)pages[1]).anchoredPosition.x);
        var buttons = pages.SelectMany(p => p.GetComponentsInChildren<UI_LevelButton>()).ToList();
        Assert.Equal(Enumerable.Range(1, 24), buttons.Select(b => b.levelNumber));
        Assert.False(buttons[0].lockIcon.enabled);
        Assert.True(buttons[0].numberText.enabled);
        Assert.All(buttons.Skip(1), b => Assert.True(b.lockIcon.enabled && !b.numberText.enabled));
        Assert.Equal("7", buttons[4].numberTextSmall.text);
    }

    /// <summary>
    /// A coroutine that lasts s seconds, used as the work behind the loading overlay.
    /// </summary>
    static IEnumerator Work(float s) { yield return new WaitForSeconds(s); }

    [Fact]
    public void Dialogs_OpenRunTheirActionsAndClose()
    {
        var data = Game.Boot();
        // The 2.5 s run lets the startup windows settle, so the dialogs below open on their own.
        Game.Run(2.5f);
        string said = null;
        MessageWindow.showDialog("Hello", () => said = "ok");
        Assert.True(MessageWindow.instance.isOpen);
        Assert.Equal("Hello".ToFarsi(), MessageWindow.instance.text.text);
        Game.Do("call Canvas/Windows/MessageWindow OK");
        Assert.Equal("ok", said);
        Assert.False(MessageWindow.instance.isOpen);

        var input = InputTextWindow.instance;
        InputTextWindow.showDialog("Title", "Hint", s => said = s);
        Assert.Equal("Hint", input.inputName.text);
        // OK stays hidden for the one-letter "x" and appears for "ab", so a name needs at least
        // two characters.
        Assert.False(input.okButton.gameObject.activeSelf);
        Game.Do("type Canvas/Windows/InputTextWindow/inputName x");
        Assert.False(input.okButton.gameObject.activeSelf);
        Game.Do("type Canvas/Windows/InputTextWindow/inputName ab");
        Assert.True(input.okButton.gameObject.activeSelf);
        Game.Do("call Canvas/Windows/InputTextWindow Ok");
        Assert.Equal("ab", said);
        Assert.False(input.isOpen);

        BetaFeedbackWindow.showDialog(() => said = "beta");
        Game.Do("call Canvas/Windows/BetaFeedbackWindow Yes");
        Assert.Equal("beta", said);
        // Choosing Yes in beta feedback runs the callback and writes exactly one screenshot into
        // the data folder.
        Assert.Single(Directory.GetFiles(data, "screenshot_*.png"));
        Assert.False(BetaFeedbackWindow.instance.isOpen);

        // A null first argument still opens the board-game dialog, and No runs its callback.
        BoadGameWindow.showDialog(null, () => said = "board no");
        Assert.True(BoadGameWindow.instance.isOpen);
        Game.Do("call Canvas/Windows/BoadGameWindow No");
        Assert.Equal("board no", said);

        Game.Do("call Canvas/Windows/NewFeaturesWindow Show");
        Assert.True(Game.Find("Canvas/Windows/NewFeaturesWindow").activeSelf);
    }

    [Fact]
    public void Overlays_ToastLoadingAndFade()
    {
        Game.Boot();
        Game.Run(2.5f);
        Game.Do("call Canvas/Toasts RToast hi");
        Assert.True(Toasted("hi"));
        // The toast is gone 5 s after it appeared.
        Game.Run(5);
        Assert.False(Showing("hi"));

        var loading = Game.Find<Animator>("Canvas/Loading");
        var bar = Game.Find<LoadingSystem>("Canvas/Loading").progressTransform;
        LoadingSystem.Loading(Work(1), fakeLoading: true);
        Game.Run(0.5f);
        Assert.True(loading.GetBool("show"));
        // Fake loading moves the bar partway while the work runs, then hides the overlay and fills
        // the bar to 1 once the 1 s work is over.
        Assert.InRange(bar.localScale.x, 0.01f, 0.89f);
        Game.Run(1.5f);
        Assert.False(loading.GetBool("show"));
        Assert.Equal(1, bar.localScale.x);

        var fade = Game.Find<UnityEngine.UI.Image>("Canvas/Fade");
        Assert.False(fade.enabled);
        // The assertions need the fade to be partial at 0.25 s and full by 0.75 s, so the argument
        // 2 does not act as a 2 s duration; FadeOut then clears the alpha and turns the image off
        // within 0.7 s.
        FadeSystem.FadeIn(2);
        Game.Run(0.25f);
        Assert.InRange(fade.color.a, 0.1f, 0.9f);
        Game.Run(0.5f);
        Assert.Equal(1, fade.color.a);
        Assert.True(fade.enabled);
        FadeSystem.FadeOut(2);
        Game.Run(0.7f);
        Assert.Equal(0, fade.color.a);
        Assert.False(fade.enabled);
    }
}
