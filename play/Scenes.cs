// The scenes and prefabs, built as Unity would load them from their files (which are not written):
// every serialized field the scripts use is set, every child they Find is there under its name,
// and every button handler is wired to a named button. Art and sounds are blank named placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// BuildPlay sets game, screen, popups and playScreen, and Commands reads them, so they hold the
/// Play scene only after it has been built.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The Play scene's buttons by name, with the press and release handlers of their event trigger.
    /// </summary>
    public static readonly Dictionary<string, (Button button, Action down, Action up)> buttons = new Dictionary<string, (Button, Action, Action)>();
    public static GameController game;
    public static ScreenManager screen;
    public static UIPop popups;
    /// <summary>
    /// The buttons the covers hide until they open: pause, back and the magnet.
    /// </summary>
    public static Transform playScreen;

    /// <summary>
    /// Where the upper cover rests while the covers are closed over the board.
    /// </summary>
    public const float CoverClosedY = 200f;

    /// <summary>
    /// Main calls this before loading Splash, so every scene name and prefab path is registered
    /// before the first load. Splash holds only GoToGame.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("Splash", () => Make("GoToGame", null).AddComponent<GoToGame>());
        Engine.AddScene("Loading", BuildLoading);
        Engine.AddScene("Play", BuildPlay);
        Engine.Build(BuildPrefabs);
    }

    /// <summary>
    /// The parent is set before localPosition, so x and y are relative to the parent; a null parent
    /// puts the object at the scene root. With active false, components the caller adds afterwards
    /// sit on an inactive object.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x = 0f, float y = 0f, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0f);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Takes no position, so the object sits at its parent's origin.
    /// </summary>
    static T Make<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Make(name, parent, active: active).AddComponent<T>();
    }

    /// <summary>
    /// Entries are keyed by name, so a second button with the same name replaces the first and Tap
    /// reaches only the later one. The down and up handlers are stored for Tap to run around its
    /// frame.
    /// </summary>
    static Button MakeButton(string name, Transform parent, Action click, Action down = null, Action up = null)
    {
        Button button = Make<Button>(name, parent);
        button.onClick.AddListener(click);
        buttons[name] = (button, down, up);
        return button;
    }

    /// <summary>
    /// Names get the index as suffix: Named("System", 3, ...) makes System0, System1 and System2,
    /// so list index i holds the item named with i.
    /// </summary>
    static List<T> Named<T>(string name, int count, Func<string, T> make)
    {
        return Enumerable.Range(0, count).Select(i => make(name + i)).ToList();
    }

    static void BuildLoading()
    {
        Loading loading = Make<Loading>("Loading", null);
        loading.gameObject.AddComponent<CanvasGroup>();
        Transform bar = Make("ProgressBar", loading.transform).transform;
        // The bar starts at zero width along x.
        bar.localScale = new Vector3(0f, 1f, 1f);
        // Loading's private progressBar is filled through reflection, as a serialized field would
        // be. If the field is renamed, GetField returns null and SetValue throws
        // NullReferenceException.
        typeof(Loading).GetField("progressBar", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(loading, bar);
    }

    static void BuildPlay()
    {
        // Emptied first so the table holds only the buttons of this build.
        buttons.Clear();

        GameObject cameraObject = Make("Main Camera", null, 3.5f, 5.5f);
        // The MainCamera tag is what Camera.main finds. Drag maps board columns and rows to screen
        // points through it, so the camera's position decides where each cell is touched.
        cameraObject.tag = "MainCamera";
        Camera camera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<CameraActive>().camera_obj = camera;
        Animator shake = cameraObject.AddComponent<Animator>();

        game = Make<GameController>("GameController", null);
        // Leveling is added to the GameController's own object.
        game.Level = game.gameObject.AddComponent<Leveling>();
        screen = Make<ScreenManager>("ScreenManager", null);
        popups = Make<UIPop>("UIPop", null);

        GameObject sound = Make("SoundManager", null);
        sound.AddComponent<AudioSource>();
        SoundManager soundManager = sound.AddComponent<SoundManager>();
        // The list sizes 3, 22 and 10 bound the indexes SoundManager can play, with clips named
        // System0..System2, Game0..Game21 and Combo0..Combo9.
        soundManager.SystemSoundClips = Named("System", 3, n => new AudioClip(n));
        soundManager.GameSoundClips = Named("Game", 22, n => new AudioClip(n));
        soundManager.ComboSoundClips = Named("Combo", 10, n => new AudioClip(n));

        Make<Global>("Global", null);
        Make<AdsControl>("AdsControl", null);
        AdManagero ads = Make<AdManagero>("AdManagero", null);
        ads.gameObject.AddComponent<BannerCall>();
        ButtonClickEventListener listener = Make<ButtonClickEventListener>("ButtonClickEventListener", null);

        Transform canvas = Make("Canvas", null).transform;

        // Main screen: the covers with the start buttons and the result objects.
        screen.game_manager = game;
        screen.Popup_manager = popups;
        // The upper cover starts at CoverClosedY, so the covers start closed. Covered compares its
        // y exactly with this constant, so a cover near 200 but not at it counts as open.
        screen.CoverUp = Make("CoverUp", canvas, 0f, CoverClosedY).transform;
        screen.CoverDown = Make("CoverDown", canvas, 0f, -201f).transform;
        screen.PlayButtonOutBox = Make("PlayButtonOutBox", canvas, 0f, -47.5f).transform;
        // PlayButtonInBox is kept as a GameObject, unlike the Transforms around it.
        screen.PlayButtonInBox = Make("PlayButtonInBox", screen.PlayButtonOutBox, 0f, 5f);
        screen.PlayButtonInBox.AddComponent<Animator>();
        // The click looks BtnStart up in buttons when it fires, since the Button does not exist
        // yet while the lambda is built. Start and restart share the same press and release
        // handlers.
        Button start = MakeButton("BtnStart", screen.PlayButtonInBox.transform, () => screen.OnBtnStart(buttons["BtnStart"].button), screen.StartButtonDown, screen.StartButtonUp);
        Button restart = MakeButton("ReBtnStart", screen.PlayButtonInBox.transform, () => screen.OnBtnReStart(buttons["ReBtnStart"].button), screen.StartButtonDown, screen.StartButtonUp);
        screen.BtnStart = start.gameObject;
        screen.ReBtnStart = restart.gameObject;
        // ReBtnStart starts inactive, so Tap refuses it as hidden until it is shown.
        restart.gameObject.SetActive(false);

        GameObject resultPlay = Make("ResultPlay", screen.CoverUp);
        GameObject resultGameOver = Make("ResultGameOver", screen.CoverUp, active: false);
        Make<Text>("TextBest", resultGameOver.transform);
        Make<Text>("TextScore", resultGameOver.transform);
        GameObject resultNewRecord = Make("ResultNewRecord", screen.CoverUp, active: false);
        Make<Text>("TextBest", resultNewRecord.transform);
        // The list order must follow SCREEN_EVENT_TYPE: PLAY 0, GAMEOVER 1, NEW_RECORD 2. Show
        // skips index 0 and prints each child's Text, so every child of the others needs a Text
        // component.
        screen.ResultObjs = new List<GameObject> { resultPlay, resultGameOver, resultNewRecord };

        MakeButton("BtnTutorial", screen.CoverDown, screen.OnTutorial);
        MakeButton("BtnRank", screen.CoverDown, listener.clickButton);
        MakeButton("BtnRanking", screen.CoverDown, () => popups.OpenPopup((int)POP_EVENT_TYPE.RANKING));
        MakeButton("BtnCredit", screen.CoverDown, () => popups.OpenPopup((int)POP_EVENT_TYPE.CREDIT));
        MakeButton("BtnLogin", screen.CoverDown, ads.Login);
        // RankPanel starts inactive at the canvas root. Show reports it through GameObject.Find,
        // which sees only active objects.
        listener.rankPanel = Make("RankPanel", canvas, active: false);
        MakeButton("BtnRankClose", listener.rankPanel.transform, listener.clickButton2);

        // Play screen.
        game.camera_animator = shake;
        game.screen_manager = screen;
        game.popup_manager = popups;
        Transform scoreBox = Make("ScoreBox", canvas).transform;
        game.UI_CurrentScore = Make<Text>("TextCurrentScore", scoreBox);
        game.UI_CurrentScore.text = "0";
        game.UI_BestScore = Make<Text>("TextBestScore", scoreBox);
        // Show reaches this panel from TextCurrentScore through ScoreBox to Canvas, so GongXiPanel
        // must stay a direct child of the canvas that holds ScoreBox.
        GameObject gongXi = Make("GongXiPanel", canvas, active: false);
        Make<Text>("Text2", gongXi.transform);
        // Its close button only deactivates the panel.
        MakeButton("BtnGongXiClose", gongXi.transform, () => gongXi.SetActive(false));
        game.UI_BestTrophy = Make<Animator>("BestTrophy", scoreBox);
        Make("Light", game.UI_BestTrophy.transform, active: false);
        // The third argument is active: false, so the combo box starts hidden.
        game.UI_ComboBox = Make<CanvasGroup>("ComboBox", canvas, false).transform;
        Make<Image>("TextEffect", game.UI_ComboBox);
        game.UI_Score = Make<Text>("ScoreEffect", canvas, false).transform;
        game.UI_Score.gameObject.AddComponent<CanvasGroup>();
        game.UI_WarningArea = Make<Animator>("WarningArea", canvas, false).gameObject;
        // Five hidden covers, TutorialCover0 to TutorialCover4.
        game.UI_Tutorial_Cover = Named("TutorialCover", 5, n => Make<CanvasGroup>(n, canvas, false).gameObject);
        // The magnet objects are built at the scene root, outside the canvas.
        game.UI_Magnetic = Make("Magnetic", null, active: false).transform;
        game.UI_Magnetic_Get = Make("MagneticGet", null, active: false).transform;
        game.UI_Magnetic_Explain = Make<Image>("MagneticExplain", canvas).transform;
        // Alpha 0 hides the hint; Show prints "magnet hint" only once alpha rises above 0.
        game.UI_Magnetic_Explain.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        // Because these buttons sit under PlayScreen and not under a cover, Covered reports them
        // hidden while the upper cover is at CoverClosedY.
        playScreen = Make("PlayScreen", canvas).transform;
        Button magnet = MakeButton("BtnItemMagnetic", playScreen, game.Item_Magnetic);
        magnet.gameObject.AddComponent<Animator>();
        game.UI_Magnetic_Item_Btn = magnet.transform;
        Make<Image>("BtnItemMagetic_On", magnet.transform);
        // Show reads this text as the magnet count.
        Make<Text>("ItemCounter", magnet.transform).text = "0";
        game.Hard_image_second = Named("HardBlockCracked", 4, n => new Sprite(n));
        game.TextEffect_image = Named("ComboText", 10, n => new Sprite(n));
        game.ComboNumber_image = Named("ComboNumber", 30, n => new Sprite(n));
        game.MoveGuide = Make("MoveGuide", null, 0f, -0.5f, false).transform;
        Make("Guide", game.MoveGuide);
        // A straight line from 0 at time 0 to 1 at time 1.
        game.anicurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        MakeButton("BtnPause", playScreen, () => popups.OpenPopup((int)POP_EVENT_TYPE.PAUSE));
        MakeButton("BtnBack", playScreen, screen.BtnBack);

        // Popups, in POP_EVENT_TYPE order.
        Transform popupRoot = Make("Popups", canvas).transform;
        // Enum.GetNames returns the names in declaration order, and POP_EVENT_TYPE declares 0 to 7
        // in order, so PopupObjs[(int)type] is that type's popup. Show strips "Popup_" to print
        // names such as PAUSE, and all popups start closed.
        popups.PopupObjs = Enum.GetNames(typeof(POP_EVENT_TYPE)).Select(n => Make("Popup_" + n, popupRoot, active: false)).ToList();
        Transform Popup(POP_EVENT_TYPE type) => popups.PopupObjs[(int)type].transform;
        Action Close(POP_EVENT_TYPE type) => () => popups.ClosePopup((int)type);
        MakeButton("BtnResume", Popup(POP_EVENT_TYPE.PAUSE), Close(POP_EVENT_TYPE.PAUSE));
        MakeButton("BtnHome", Popup(POP_EVENT_TYPE.PAUSE), screen.BtnHome);
        MakeButton("BtnReStart", Popup(POP_EVENT_TYPE.PAUSE), screen.BtnReStart);
        MakeButton("BtnPauseTutorial", Popup(POP_EVENT_TYPE.PAUSE), screen.OnTutorial);
        MakeButton("BtnBackYes", Popup(POP_EVENT_TYPE.TITLE_EXIT), screen.BtnBackYes);
        MakeButton("BtnBackNo", Popup(POP_EVENT_TYPE.TITLE_EXIT), Close(POP_EVENT_TYPE.TITLE_EXIT));
        MakeButton("BtnExitYes", Popup(POP_EVENT_TYPE.GAME_EXIT), ads.GameQuit);
        MakeButton("BtnExitNo", Popup(POP_EVENT_TYPE.GAME_EXIT), Close(POP_EVENT_TYPE.GAME_EXIT));
        MakeButton("BtnRankingClose", Popup(POP_EVENT_TYPE.RANKING), Close(POP_EVENT_TYPE.RANKING));
        MakeButton("BtnCreditClose", Popup(POP_EVENT_TYPE.CREDIT), Close(POP_EVENT_TYPE.CREDIT));
        MakeButton("BtnAlertOk", Popup(POP_EVENT_TYPE.ALERT_2), Close(POP_EVENT_TYPE.ALERT_2));
        // BtnRate runs two listeners in the order added: OnGoMarket, then the close of RATE_US.
        MakeButton("BtnRate", Popup(POP_EVENT_TYPE.RATE_US), screen.OnGoMarket).onClick.AddListener(Close(POP_EVENT_TYPE.RATE_US));
        MakeButton("BtnRateLater", Popup(POP_EVENT_TYPE.RATE_US), Close(POP_EVENT_TYPE.RATE_US));
        MakeButton("BtnContinueYes", Popup(POP_EVENT_TYPE.SCORE_GUARD), listener.yes);
        // Declining here calls the same NoContinuePop that UIPop's countdown calls when it reaches
        // 0.
        MakeButton("BtnContinueNo", Popup(POP_EVENT_TYPE.SCORE_GUARD), screen.NoContinuePop);
        // UIPop's countdown finds this text by the name TextCounter.
        Make<Text>("TextCounter", Popup(POP_EVENT_TYPE.SCORE_GUARD));
    }

    /// <summary>
    /// Prefabs/TextEffect, and per width 1 to 4 Prefabs/Block, HardBlock and BombBlock: the root holds
    /// the Tetromino, Blocks one cell per column (tag Block, with a collider) at local x 0..width-1.
    /// </summary>
    static void BuildPrefabs()
    {
        GameObject textEffect = Make("TextEffect", null);
        // The text effect gets a kinematic Rigidbody2D.
        textEffect.AddComponent<Rigidbody2D>().isKinematic = true;
        Make<SpriteRenderer>("Number", textEffect.transform);
        Engine.AddPrefab("Prefabs/TextEffect", textEffect);

        // Three kinds times widths 1 to 4 make twelve prefabs named like HardBlock3, the same path
        // Leveling.MakeBlock builds from kind and width.
        foreach (string kind in new[] { "Block", "HardBlock", "BombBlock" })
        {
            for (int width = 1; width <= 4; width++)
            {
                GameObject block = Make(kind + width, null);
                Tetromino tetromino = block.AddComponent<Tetromino>();
                tetromino.block_type = width;
                tetromino.hard_block = kind == "HardBlock";
                tetromino.bomb_block = kind == "BombBlock";
                // A new hard block survives one clear: Show marks it '#' while the counter is
                // above 0 and '+' at 0.
                tetromino.hard_block_break_counter = tetromino.hard_block ? 1 : 0;
                Transform cells = Make("Blocks", block.transform).transform;
                for (int x = 0; x < width; x++)
                {
                    // Cells sit at local x 0 to width-1, so a width-3 block placed at x 2 covers
                    // columns 2, 3 and 4. Show maps a cell back to its block through
                    // cell.parent.parent, Block0 to Blocks to the root, so this nesting must stay.
                    GameObject cell = Make("Block" + x, cells, x);
                    cell.tag = "Block";
                    cell.AddComponent<BoxCollider2D>();
                }
                Make<SpriteRenderer>("BlockImage", block.transform).sprite = new Sprite(kind + width);
                block.transform.Find("BlockImage").gameObject.AddComponent<Animator>();
                Make<SpriteRenderer>("BlockShadow", block.transform, false);
                Make("BombEffect", block.transform, active: false);
                Make("FxFire", block.transform, active: false);
                // Show calls Find("Tuto_light") on every block on the board, so each prefab needs
                // this child; it prints '!' while it is active.
                Make("Tuto_light", block.transform, active: false);
                Engine.AddPrefab("Prefabs/" + kind + width, block);
            }
        }
    }
}
