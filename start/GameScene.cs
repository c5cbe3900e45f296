// The start's scenes, as the engine would load them from the game's scene files: "Splash" (an object with A)
// and "App", built here object by object with the game's components, their inspector fields and event wiring.
using System;
using System.IO;
using System.Linq;
using Firebase.Sample.Database;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds the two scenes the start runs, without scene files: Boot sets the server address and
/// optional data folders, registers "Splash" and "App" with EngineHost and loads the splash, whose
/// A component later loads "App". Build clears SceneKit's roots and assets, then creates objects by
/// slash path with SceneKit's Add and Go, filling inspector fields in each init lambda and wiring
/// UI events as persistent listeners. Order matters: objects switched off during the build skip
/// Awake, managers come first so later components find them, and WindowsClosed is added last so it
/// closes the windows after their Awake has set each static instance.
/// </summary>
public static class GameScene
{
    /// <summary>The game server address given to OrgNetworkManager.apiAddress (ends with "/").</summary>
    public static string apiUrl;

    /// <summary>Registers both scenes and loads the splash, which loads "App" after 2 s. dataPath is
    /// Application.persistentDataPath (the save file, recordings); the web cache goes to its "cache" folder.</summary>
    public static void Boot(string api, string dataPath = null)
    {
        // Adds a trailing slash only when it is missing, so a base ending in "api" becomes "api/"
        // and one already ending in "/" is left alone.
        apiUrl = api.EndsWith("/") ? api : api + "/";
        // With no dataPath, the engine's own persistentDataPath and temporaryCachePath stay
        // unchanged.
        if (dataPath != null)
        {
            // Made absolute, so the save file, recordings and the cache folder below it all
            // resolve to one fixed folder.
            Application.persistentDataPath = Path.GetFullPath(dataPath);
            Application.temporaryCachePath = Path.Combine(Application.persistentDataPath, "cache");
        }
        // Clearing the roots first means path lookups never find an object of the previous scene;
        // the splash holds only A.
        EngineHost.RegisterScene("Splash", () => { roots.Clear(); Add<A>("Splash"); });
        // Build is registered, not called here, so it runs only when the splash loads "App".
        EngineHost.RegisterScene("App", Build);
        EngineHost.LoadScene("Splash");
    }

    // A page: Show/Hide through its Animator, whose Hide state ends with the OnClosedPage event. Pages start closed.
    static Page NewPage(string name)
    {
        // The Animator comes before the Page, and its Hide state is given the OnClosedPage event,
        // so a page finishing its hide animation reports it.
        var a = Add<Animator>("Canvas/Pages/" + name);
        a.AddStateEvent("Hide", "OnClosedPage");
        // Switched off before Page is added, so a page's Awake waits until it is first opened.
        Go("Canvas/Pages/" + name).SetActive(false);
        return Add<Page>("Canvas/Pages/" + name);
    }

    /// <summary>
    /// Every window goes under Canvas/Windows, the root MenuManager is given and the one
    /// WindowsClosed searches.
    /// </summary>
    static T Win<T>(string name, Action<T> init = null) where T : Window => Add("Canvas/Windows/" + name, init);

    static HandTutorial Hand(string path, HandTutorial.Type type)
    {
        Add<Animator>(path);
        // Hand tutorials start hidden; their type is set in the init lambda, before their Awake.
        Go(path).SetActive(false);
        return Add<HandTutorial>(path, h => h.type = type);
    }

    /// <summary>
    /// A persistent listener stands for the event wiring a scene file stores, unlike the runtime
    /// AddListener used for the keyboard size scrollbar.
    /// </summary>
    static void Wire<T>(UnityEngine.Events.UnityEvent<T> e, UnityEngine.Object target, string method) => e.AddPersistentListener(target, method);

    /// <summary>Builds the App scene. Awake runs once the build returns (the engine holds it back), for every
    /// object left active; the last component, WindowsClosed, then closes the windows.</summary>
    public static void Build()
    {
        // Both tables are emptied so that loading "App" again starts from nothing.
        roots.Clear();
        assets.Clear();
        Add<EventSystem>("EventSystem");

        // Managers: game state, catalogue, shared art, server, ads, push, tutorials, timers, sound effects, intro music.
        var gm = Add<GameManager>("Managers", g => g.rootOrg = Go("Canvas/OrgMenu"));
        Add<ValueResources>("Managers");
        Add<ShareResource>("Managers");
        // The release and dev address fields both get the same server, so whichever one the
        // network code picks reaches it.
        Add<OrgNetworkManager>("Managers", n => n.apiAddress = n.devApiAddress = apiUrl);
        Add<AdsBridge>("Managers");
        Add<NotificationManager>("Managers");
        Add<TutorialManager>("Managers");
        Add<LocalNotif>("Managers");
        Add<AdManager>("Managers");
        // Three separate timers: only the daily one goes to GameManager here; the others go to the
        // main menu, the free coin slots and the buy window below.
        var dailyTimer = Add<OnlineTimer>("Managers/Timers/DailyGift");
        var coinTimer = Add<OnlineTimer>("Managers/Timers/FreeCoin");
        var buyTimer = Add<OnlineTimer>("Managers/Timers/BuyVideo");
        gm.dailyGiftOnlineTimer = dailyTimer;
        Add<AudioSource>("Managers/SoundFx/audioSource/second");
        Add<SoundFxManager>("Managers/SoundFx");
        Add<AudioSource>("Managers/IntroMusic");
        Add<IntroGameMusic>("Managers/IntroMusic");

        // The keyboard: 3 octaves of 12 keys along -z, seen by a camera looking along +x whose screen right is -z.
        // Unscaled, the keyboard fills the screen width: key n (1..36) is under x = (n - 0.5) * 1280 / 36, y < 360.
        var cam = Add<Camera>("Org/Camera", c => c.orthographicSize = 9f / c.aspect);
        // Set at z = -9, the middle of the keyboard's 0 to -18 span, and 10 units back along x.
        cam.transform.position = new Vector3(-10, 0, -9);
        cam.transform.rotation = Quaternion.Euler(0, 90, 0);
        // Key 36 ends at -0.5 * 36 + 0.25 - 0.25 = -18, so End marks the keyboard's far edge.
        Go("Org/Size/End").transform.localPosition = new Vector3(0, 0, -18);
        // The mask 1 << 8 (256) limits touch raycasts to the key layer set below; the manager
        // starts disabled.
        Add<KeyboardTouchManager>("Org", k => { k._root = Go("Org"); k._camera = cam; k._layers = 1 << 8; }).enabled = false;
        for (int n = 1; n <= 36; n++)
        {
            // For example n = 13 gives octave 2, key 1, and n = 36 gives octave 3, key 12.
            int octave = (n - 1) / 12 + 1, k = (n - 1) % 12 + 1;
            Add<OrgOctav>("Org/Size/Octave" + octave, o => o.id = octave);
            string p = "Org/Size/Octave" + octave + "/Key" + k;
            // Each key is 0.5 deep along z: key 1 is centred at z = -0.25 and spans 0 to -0.5; the
            // y offset of -2.53 hangs the 5.06 high box below its origin.
            Add<BoxCollider>(p, b => b.size = new Vector3(1, 5.06f, 0.5f)).transform.localPosition = new Vector3(0, -2.53f, -0.5f * n + 0.25f);
            Go(p).layer = 8;
            Add<Animator>(p);
            Add<MeshRenderer>(p + "/spin/mesh");
            Add<OrgKey>(p, key =>
            {
                key.keyId = k;
                key.midiNumber = n + 6; // MIDI note n + 47 (C3 = 48), less the 41 that LoadMidiText takes off
                // Indexed by k from 1 to 12, so index 0 is never read; keys 2, 4, 7, 9 and 11 of
                // each octave are black.
                key.type = "0010100101010"[k] == '1' ? OrgKey.Type.Black : OrgKey.Type.White;
            });
        }
        Add<SpriteRenderer>("Org/Recorder/_RecoredrNoteSample");
        Add<Animator>("Org/Recorder/_RecoredrNoteSample");
        Add<RecordNote>("Org/Recorder/_RecoredrNoteSample");
        Add<SpriteRenderer>("Org/Recorder/_RecoredrEventSample");
        Add<RecordEvent>("Org/Recorder/_RecoredrEventSample");
        Add<OrgRecordManager>("Org/Recorder", r =>
        {
            // The recorder's song comes from song.json in SceneKit's data folder, wrapped as a
            // TextAsset.
            r.midiFile = new TextAsset(File.ReadAllText(Path.Combine(DataFolder, "song.json")));
            r._uploadMusicPanel = Go("Canvas/Pages/GamePlayerPage/UploadPanel");
            r._onlineMusicPanel = Go("Canvas/Pages/GamePlayerPage/OnlinePanel");
            // UIPlayer is created inside this lambda so the recorder holds it from the start.
            r.uiPlayer = Add<UIPlayer>("Canvas/OrgMenu/Player/UIPlayer");
        });
        Add<OrgRitmSystem>("Org/Ritm", s => s.audioSource = Add<AudioSource>("Org/Ritm"));
        // Only the chord source loops; rhythm and pad sources play once per start.
        Add<OrgAcordSystem>("Org/Acord", s => s.audioSource = Add<AudioSource>("Org/Acord", a => a.loop = true));
        Add<OrgPadSystem>("Org/Pad", s => s.audioSource = Add<AudioSource>("Org/Pad"));

        // The UI: menu manager, the keyboard's menu (instrument panel and player panel), mini profile, pages, windows.
        var menu = Add<MenuManager>("Canvas", m => m.windowsRoot = Go("Canvas/Windows").transform);
        Add<PageManager>("Canvas/Pages");
        var panel = Add<Animator>("Canvas/OrgMenu/Panel");
        var player = Add<Animator>("Canvas/OrgMenu/Player");
        Add<Animator>("Canvas/OrgMenu/_recorderPanel_record_button");
        Add<Animator>("Canvas/OrgMenu/Panel/Display/Item");
        Add<DisplayButtonItem>("Canvas/OrgMenu/Panel/Display/Item");
        var orgMenu = Add<OrgMenuManager>("Canvas/OrgMenu", m =>
        {
            m.displayCotainer = (RectTransform)Go("Canvas/OrgMenu/Panel/Display").transform;
            m.displayButtonSample = Go("Canvas/OrgMenu/Panel/Display/Item");
        });
        // Both scrollbars call OrgMenuManager methods by name, while the size scrollbar below
        // calls the static OrgManager.SetKeyboardSize directly.
        Wire(orgMenu.keyboardScrollbar.onValueChanged, orgMenu, "OnChangeKeycoradScrollbar");
        Wire(orgMenu.pitchScrollbar.onValueChanged, orgMenu, "OnChangePitch");
        orgMenu.keyBoardSizeScrollbar.onValueChanged.AddListener(OrgManager.SetKeyboardSize);
        Add<OrgManager>("Org", o =>
        {
            o.pannelAnimator = panel;
            // The player animator fills both fields, so either name drives the same player panel.
            o.pannel2_Animator = o.playerAnimator = player;
            o.cameraKeyboard = cam;
            o.cameraKeyboardTransform = cam.transform;
            o.sizePoint = Go("Org/Size").transform;
            o.startKeyboardPoint = Go("Org/Size/Start").transform;
            o.endKeyboardPoint = Go("Org/Size/End").transform;
        });
        Add<Animator>("Canvas/MiniProfile");
        Add<MiniProfile>("Canvas/MiniProfile");

        var enter = NewPage("EnterPage");
        // The logo's default state ends with the DeActive event, which turns its Animator off.
        var logo = Add<Animator>("Canvas/Pages/EnterPage/Logo");
        // The logo plays Show on start, and that state's DeActive event has
        // AnimatorDeactiveByEvent switch its Animator off when it ends.
        logo.SetDefaultState("Show");
        logo.AddStateEvent("Show", "DeActive");
        Add<AnimatorDeactiveByEvent>("Canvas/Pages/EnterPage/Logo");
        var mainPage = NewPage("MainMenu");
        Hand("Canvas/Pages/MainMenu/tutorial_first", HandTutorial.Type.Tap);
        var mainMenu = Add<MainMenuPage>("Canvas/Pages/MainMenu", m =>
        {
            m.dailyOnlineTimer = dailyTimer;
            m.freeCoinTimer = coinTimer;
            m.page = mainPage;
            m.freeCoinBadge = Add<UIBadge>("Canvas/Pages/MainMenu/freeCoinBadge");
        });
        Add<UI_ShopButton>("Canvas/Pages/MainMenu/shopButton");
        var gamePage = NewPage("Game");
        Hand("Canvas/Pages/Game/swipeTutorialObj", HandTutorial.Type.LeftToRight);
        Hand("Canvas/Pages/Game/selectRitmTutorialObj", HandTutorial.Type.Tap);
        Hand("Canvas/Pages/Game/selectItemRitmTutorialObj", HandTutorial.Type.Tap);
        var game = Add<GamePage>("Canvas/Pages/Game");
        var onlinePage = NewPage("Online");
        // The row is the list's sample; with rows 100 high in a 600 high view, six rows fit at a
        // time.
        var row = Add<UI_ClipRow>("Canvas/Pages/Online/List/View/Rows/Row", r => r.gameObject.AddComponent<Animator>());
        ((RectTransform)row.transform).sizeDelta = new Vector2(1000, 100);
        ((RectTransform)Go("Canvas/Pages/Online/List/View").transform).sizeDelta = new Vector2(1000, 600);
        var online = Add<OnlinePage>("Canvas/Pages/Online", o =>
        {
            o.page = onlinePage;
            o.clipsAdaptorList = Add<UI_AdaptorList>("Canvas/Pages/Online/List", l => l.sample = row);
        });
        Add<OnlineCategoryPanel>("Canvas/Pages/Online/Categories", c => c.onlinePage = online);
        NewPage("GamePlayerPage");
        Add<GamePlayerPage>("Canvas/Pages/GamePlayerPage");
        NewPage("StoryMode");
        Add<UI_LevelButton>("Canvas/Pages/StoryMode/_sampleButton");
        Add<UI_LevelSelect>("Canvas/Pages/StoryMode");
        // GamePlayerPage and StoryMode are fetched by path because their NewPage results were not
        // kept.
        menu.pages = new[] { enter, mainPage, gamePage, onlinePage, Go("Canvas/Pages/GamePlayerPage").GetComponent<Page>(), Go("Canvas/Pages/StoryMode").GetComponent<Page>() };
        menu.onlinePage = orgMenu.onlinePage = online;

        // Windows, under one root. ShopSlot shows one icon per catalogue id (0..3).
        var shopSlot = Add<ShopSlot>("Canvas/Windows/ShopWindow/sampleItem", s => s.icons = Enumerable.Range(0, 4).Select(i => Go("Canvas/Windows/ShopWindow/sampleItem/icon" + i)).ToArray());
        // The shop's built-in data is read from shop.json before the window's Awake.
        var shop = Win<ShopWindow>("ShopWindow", s => s.defaultData = File.ReadAllText(Path.Combine(DataFolder, "shop.json")));
        shopSlot.shopWindow = shop;
        Win<BuyWindow>("BuyWindow", b => { b.onlineTimer = buyTimer; b.shopWindow = shop; }).gameObject.AddComponent<AudioSource>();
        Win<MessageWindow>("MessageWindow");
        var input = Win<InputTextWindow>("InputTextWindow");
        Wire(input.inputName.onValueChanged, input, "OnChangeValue");
        // Two listeners on one event: OnChangeValue runs first, then FAInputText.Fix.
        Wire(input.inputName.onValueChanged, Add<FAInputText>("Canvas/Windows/InputTextWindow/inputName"), "Fix");
        var like = Win<LikeWindow>("LikeWindow");
        Wire(like.likeSlider.onValueChanged, like, "OnChangeSliderValue");
        Win<NewFeaturesWindow>("NewFeaturesWindow");
        var avatarSlot = Add<AvatarSlot>("Canvas/Windows/AvatarWindow/sampleSlot");
        var avatars = Win<AvatarWindow>("AvatarWindow");
        avatarSlot.avatarWindow = avatars;
        var profile = Win<ProfileWindow>("ProfileWindow", p => { p.onlinePage = online; p.avatarWindow = avatars; });
        // The online page and every clip row open the same profile window.
        online.profileWindow = row.profileWindow = profile;
        Win<EditorInfoClipWindow>("EditorInfoClipWindow", e => e._mObjects = new[] { Go("Canvas/Windows/EditorInfoClipWindow/EditorChoiceButton"), Go("Canvas/Windows/EditorInfoClipWindow/ChangeTitleButton") });
        Win<OfferWindow>("OfferWindow");
        // All five free coin slots share the one FreeCoin timer.
        foreach (var slot in new[] { "Video", "Instagram", "Link", "Share", "Dokan" })
            Add<FreeCoinSlot>("Canvas/Windows/FreeCoinWindow/" + slot, s => s.timer = coinTimer);
        Win<FreeCoinWindow>("FreeCoinWindow", f => f.mainMenuPage = mainMenu);
        // The game page's free coin slot is the Video slot, so both use the same timer state.
        game.freeSlotCoin = Go("Canvas/Windows/FreeCoinWindow/Video").GetComponent<FreeCoinSlot>();
        Win<TvAdWindow>("TvAdWindow");
        Win<DailyGiftWindow>("DailyGiftWindow");
        Win<_5StarsWindow>("_5StarsWindow");
        var settings = Win<SettingWindow>("SettingWindow");
        Wire(settings.intro_app_music_toggle.onValueChanged, settings, "OnChange_intro_app_music_toggle");
        Wire(settings.key_effect_toggle.onValueChanged, settings, "OnChange_key_effect_toggle");
        Win<BetaFeedbackWindow>("BetaFeedbackWindow", b => b.screen = Add<ScreenShootPanel>("Canvas/Windows/BetaFeedbackWindow/screen"));
        Win<BoadGameWindow>("BoadGameWindow");
        Win<YesNoWindow>("YesNoWindow");
        Win<UpdateWindow>("UpdateWindow");
        Win<UploadWindow>("UploadWindow");

        // Overlays: toasts, loading bar, fade, earn effects, the audio delay text.
        Add<CanvasGroup>("Canvas/Toasts/sampleUI");
        Add<ToastItem>("Canvas/Toasts/sampleUI");
        // Toasts are parented to this object, under Canvas, where ToastItem instances can be
        // found.
        Add<ToastSystem>("Canvas/Toasts", t => t.parent = t.transform);
        Add<Animator>("Canvas/Loading");
        Add<LoadingSystem>("Canvas/Loading");
        Add<FadeSystem>("Canvas/Fade", f => f._image = Add<Image>("Canvas/Fade"));
        Add<Animator>("Canvas/Effects/EarnCoin");
        Add<UI_EarnCoinEffect>("Canvas/Effects/EarnCoin");
        Add<Animator>("Canvas/Effects/EarnXp");
        Add<UI_EarnXpEffect>("Canvas/Effects/EarnXp");
        Add<Animator>("Canvas/Effects/Levelup");
        Add<UI_LevelupEffect>("Canvas/Effects/Levelup");
        Add<DPSSSS>("Canvas/AudioDelay");

        // Scene dressing helpers; the audio delay test (Space plays its clip) waits switched off.
        Add<AnimMove>("Scene/Clouds");
        Add<MeshRenderer>("Scene/Water");
        Add<AnimTools_MaterialOffset>("Scene/Water");
        Add<AnimTools_Rotation>("Scene/Fan");
        Add<AnimTools_Tree>("Scene/Tree");
        Add<LineRenderer>("Scene/Rope");
        Add<Rope>("Scene/Rope");
        Add<SpriteRenderer>("Scene/Lamp");
        Add<AnimMove>("Scene/Lamp");
        Add<PosToAlpha>("Scene/Lamp", l => l.spriteRenderer = l.GetComponent<SpriteRenderer>());
        Add<PosToRot>("Scene/Lamp");
        Add<Constrain>("Scene/Shadow", c => c.parentTransform = Go("Scene/Lamp").transform);
        // Switched off during the build, so its Awake does not run until something turns it on.
        Add<DPSLIB>("Scene/AudioDelayTest").gameObject.SetActive(false);

        LoadData();
        // Added last, after LoadData, so its Awake comes after every window's Awake has set its
        // static instance.
        Add<WindowsClosed>("Canvas/Windows");
    }

    /// <summary>Closes the windows once their Awake has set their static instances, as the game expects at launch.</summary>
    sealed class WindowsClosed : MonoBehaviour
    {
        void Awake()
        {
            // The true argument includes inactive windows; any window not marked open is switched
            // off, and open ones are left as they are.
            foreach (var w in GetComponentsInChildren<Window>(true))
                if (!w.isOpen) w.gameObject.SetActive(false);
        }
    }
}
