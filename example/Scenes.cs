// The engine's part for the scenes: builds the objects the "Start" and "Game" scenes hold, in code, and sets
// the [SerializeField] fields the scripts read. Blank sprites stand for the art.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Holds the Assets node of the scene being built. Canvas() replaces it at the start of each
    /// build, so Prefab and the template nodes made under it must come after that call. Otherwise
    /// they land under the previous scene's node, or at the root on the first build, where it is
    /// still null.
    /// </summary>
    static GameObject assets;

    /// <summary>
    /// Parents without keeping the world position, then sets localPosition, so x and y are offsets
    /// from the parent (world coordinates when parent is null); the active flag is applied last.
    /// </summary>
    static GameObject Node(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        go.transform.localPosition = new Vector3(x, y);
        go.SetActive(active);
        return go;
    }

    /// <summary>Adds the component and sets its fields, given as name, value pairs.</summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
    {
        var c = go.AddComponent<T>();
        // Fields come in name, value pairs: Add<StoreController>(store, "fly_diamond_gui",
        // flyDiamond, ...) sets fly_diamond_gui to flyDiamond. Type.GetField finds public or
        // private fields of T, but not private ones declared on a base class. A name it does not
        // find gives null and the SetValue call throws. An odd count of arguments runs past the
        // array, and a value of the wrong type makes SetValue throw.
        for (int i = 0; i < fields.Length; i += 2)
        {
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, fields[i + 1]);
        }
        return c;
    }

    static TextMeshProUGUI Label(string name, GameObject parent, string text = "", float x = 0, float y = 0)
    {
        var label = Node(name, parent, x, y).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    /// <summary>A label the LocalizationController translates at start.</summary>
    static void Translated(string name, GameObject parent, string key, float x = 0, float y = 0)
    {
        // The label's text is the translation key itself, set before LocalizationController is
        // added.
        Label(name, parent, key, x, y).gameObject.AddComponent<LocalizationController>();
    }

    /// <summary>
    /// Each call makes a new Sprite, so Blank("SoundOn") on the icon and the SoundOn given to
    /// SettingController are two objects that only share a name.
    /// </summary>
    static Sprite Blank(string name) => new Sprite { name = name };

    /// <summary>
    /// Names run from 0: Blanks("Tip", 3) gives Tip0, Tip1 and Tip2.
    /// </summary>
    static List<Sprite> Blanks(string name, int count) => Enumerable.Range(0, count).Select(i => Blank(name + i)).ToList();

    static GameObject Prefab(string name, bool particles = false)
    {
        // Templates hang under the inactive Assets node; the particles flag picks a ParticleSystem
        // or a SpriteRenderer, never both.
        var go = Node(name, assets);
        if (particles)
        {
            go.AddComponent<ParticleSystem>();
        }
        else
        {
            go.AddComponent<SpriteRenderer>();
        }
        return go;
    }

    static GameObject Panel(string name, GameObject canvas)
    {
        // The outer node starts inactive and its first child, named with a Panel suffix, is
        // active. BuildGame reaches that child with GetChild(0) to add titles, so it must stay the
        // first child.
        var panel = Node(name, canvas, active: false);
        Node(name + "Panel", panel);
        return panel;
    }

    static GameObject Canvas()
    {
        // Centred on the screen: with Program's 1080 by 1920 screen the canvas sits at 540, 960
        // and its size is the whole screen.
        var canvas = Node("Canvas", null, Screen.width / 2f, Screen.height / 2f);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        // A new inactive Assets root for this build's templates; see assets.
        assets = Node("Assets", null, active: false);
        return canvas;
    }

    static GameObject Store(GameObject canvas, GameObject flyDiamond, GameObject diamondIcon)
    {
        var store = Panel("Store", canvas);
        // Start passes DiamondIcon and Game passes DiamondPanel as endTrans; both sit at 400, 880
        // on the canvas.
        Add<StoreController>(store, "fly_diamond_gui", flyDiamond, "Canvas", canvas, "endTrans", diamondIcon.transform);
        return store;
    }

    static GameObject SafeArea(string name, GameObject canvas, SetCanvasBounds.ChangeModel model, float top)
    {
        var panel = Node(name, canvas);
        var rect = (RectTransform)panel.transform;
        // NOMARL stretches the anchors over the whole parent, from (0,0) to (1,1); any other model
        // keeps the anchors the RectTransform already has.
        rect.anchorMin = model == SetCanvasBounds.ChangeModel.NOMARL ? Vector2.zero : rect.anchorMin;
        rect.anchorMax = model == SetCanvasBounds.ChangeModel.NOMARL ? new Vector2(1, 1) : rect.anchorMax;
        // Start passes NOMARL with Top 0 and Game passes CUSTOM with Top -60; the size and
        // position settings stay at their defaults.
        Add<SetCanvasBounds>(panel, "changemodel", model, "SetRectangleRect", new SetCanvasBounds.RectangleRect { Top = top },
            "SetWidthAndHeight", new SetCanvasBounds.WidthAndHeight(), "SetPostionPos", new SetCanvasBounds.PostionPos());
        return panel;
    }

    public static void BuildStart()
    {
        // Canvas comes first because it makes the Assets node that Prefab fills.
        var canvas = Canvas();
        var flyDiamond = Prefab("FlyDiamond");
        var diamondIcon = Node("DiamondIcon", canvas, 400, 880);
        var store = Store(canvas, flyDiamond, diamondIcon);

        var setting = Node("Setting", canvas, active: false);
        var soundBtn = Node("SoundBtn", setting, -100);
        Node("Icon", soundBtn).AddComponent<Image>().sprite = Blank("SoundOn");
        var musicBtn = Node("MusicBtn", setting, 100);
        Node("Icon", musicBtn).AddComponent<Image>().sprite = Blank("MusicOn");
        // The sprites handed to SettingController are new objects, not the ones on the icons; see
        // Blank.
        Add<SettingController>(setting, "soundBtn", soundBtn, "musicBtn", musicBtn, "SoundOn", Blank("SoundOn"), "SoundOff", Blank("SoundOff"),
            "MusicOn", Blank("MusicOn"), "MusicOff", Blank("MusicOff"));
        Translated("SettingTitle", setting, "设置", 0, 300);

        var welcomeGift = Node("WelcomeGift", canvas, active: false);
        var rankReward = Node("RankReward", canvas, active: false);
        // Stars is a root object at y 6. Its three children sit at x -2, 0 and 2 (i * 2 - 2 for i
        // = 0, 1, 2), each with its own ParticleSystem.
        var stars = Node("Stars", null, 0, 6);
        for (int i = 0; i < 3; i++)
        {
            Node("Star" + i, stars, i * 2 - 2).AddComponent<ParticleSystem>();
        }
        stars.AddComponent<StarController>();

        Translated("StartLabel", canvas, "开始游戏", 0, -200);
        Translated("TutorialLabel", canvas, "教程", 0, -350);
        Translated("StoreLabel", canvas, "商店", -300, -700);
        // The title is the only label here that gets LocalResize and no LocalizationController.
        Label("Title", canvas, "Blocks", 0, 500).gameObject.AddComponent<LocalResize>();
        SafeArea("SafeArea", canvas, SetCanvasBounds.ChangeModel.NOMARL, 0);

        // The labels and the image passed here are created while the argument list is evaluated,
        // left to right, so they are added to the canvas in that order. NewRank and NewRankReward
        // go under the inactive RankReward node.
        Add<StartPageController>(Node("StartPage", canvas), "store", store, "setting", setting,
            "rank", Label("Rank", canvas, "", -300, 880), "highScore", Label("HighScore", canvas, "", 0, 300),
            "endTrans", diamondIcon.transform, "diamond", Label("Diamond", canvas, "", 300, 880),
            "expCircule", Node("ExpCircle", canvas, -400, 880).AddComponent<Image>(),
            "nextRankRewardNum", Label("NextRankReward", canvas, "", -300, 800),
            "newLevelDesp", Label("NewRank", rankReward), "newLevelRewardDesp", Label("NewRankReward", rankReward, "", 0, -100),
            "rankRewardPannel", rankReward, "welcomeGift", welcomeGift, "fly_diamond_gui", flyDiamond, "canvas", canvas);
    }

    public static void BuildGame()
    {
        var canvas = Canvas();
        // A root object named Grid: Program.Show only counts colliders whose parent has this name.
        var grid = Node("Grid", null);
        var bricks = new List<GameObject>();
        // 24 brick templates, size-major, so the index is (size - 1) * 6 + colour: size 2, colour
        // 5 is Brick25 at index 11. The sprite name is the colour digit and the collider is size
        // cells wide; Program.Show reads both back to print the board.
        for (int size = 1; size <= 4; size++)
        {
            for (int colour = 0; colour < 6; colour++)
            {
                var brick = Node("Brick" + size + colour, assets);
                brick.AddComponent<SpriteRenderer>().sprite = Blank(colour.ToString());
                brick.AddComponent<BoxCollider2D>().size = new Vector2(size * ApplicationModel.CELL_W, ApplicationModel.CELL_H);
                bricks.Add(brick);
            }
        }
        var removePs = Node("RemovePs", assets);
        Node("Spark", removePs).AddComponent<ParticleSystem>();
        Node("Dust", removePs).AddComponent<ParticleSystem>();
        // LevelDesp template, with LevelFactor 80 below it as its child.
        var levelDesp = Label("LevelDesp", assets).gameObject;
        Label("LevelFactor", levelDesp, "", 0, -80);

        var hammer = Prefab("Hammer");
        Add<HammerController>(hammer, "eff_hammer", Prefab("EffHammer", true));
        var knock = hammer.AddComponent<Animator>();
        // Three events on the knock clip, in time order: onSpark at 0.1, onChangeState at 0.25 and
        // onHammerBack at 0.4.
        knock.AddEvent("knock", 0.1f, "onSpark");
        knock.AddEvent("knock", 0.25f, "onChangeState");
        knock.AddEvent("knock", 0.4f, "onHammerBack");

        var flyDiamond = Prefab("FlyDiamond");
        var diamondPanel = Node("DiamondPanel", canvas, 400, 880);
        var scorePanel = Node("ScorePanel", canvas, 0, 880);
        Node("Score", scorePanel);
        var prop3 = Node("Prop3", canvas, 300, -850);
        Node("PickerBtnFrame", prop3);
        Node("PickerIcon", prop3).AddComponent<Image>();

        // The fox is a root object at 3.5, -7.5 with the tag fox and a 1.5 by 1.5 collider; the
        // Mouse and Background objects beside it are also at the root.
        var fox = Node("Fox", null, 3.5f, -7.5f);
        fox.tag = "fox";
        fox.AddComponent<SpriteRenderer>();
        fox.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
        fox.AddComponent<Animator>();
        var mouse = Node("Mouse", null, 0, 8);
        mouse.AddComponent<Animator>();
        var bgImage = Node("Background", null);
        bgImage.AddComponent<SpriteRenderer>();

        var pause = Panel("Pause", canvas);
        // GetChild(0) is the inner PausePanel made by Panel, so the title sits inside it.
        Translated("PauseTitle", pause.transform.GetChild(0).gameObject, "暂停", 0, 300);
        var store = Store(canvas, flyDiamond, diamondPanel);
        var gameover = Node("GameOver", canvas, active: false);
        Translated("GameOverTitle", gameover, "游戏结束", 0, 400);
        // dimondCnt is a TextMeshProUGUI label, while score_desp and best_score are UI Text;
        // Program.Show lists both kinds.
        Add<GameOverController>(gameover, "dimondCnt", Label("GameOverDiamond", gameover, "", 0, 200),
            "score_desp", Node("GameOverScore", gameover).AddComponent<Text>(), "best_score", Node("GameOverBest", gameover, 0, -100).AddComponent<Text>());
        var convert = Node("Convert", canvas, active: false);
        // spriteList (Convert0 to Convert2) and price (30, 40, 50) both have three entries.
        Add<ConvertController>(convert, "desp", Label("ConvertDesp", convert), "priceTxt", Label("ConvertPrice", convert, "", 0, -100),
            "typeImg", Node("ConvertIcon", convert, 0, 100).AddComponent<Image>(), "spriteList", Blanks("Convert", 3), "price", new List<int> { 30, 40, 50 });
        var dangerTip = Panel("DangerTip", canvas);
        // sList holds Tip0 to Tip2; BigMoveTipType's comment puts these lists in Hammer, Cloud,
        // Picker order.
        Add<DangerTipController>(dangerTip, "name", Label("TipName", dangerTip, "", 0, 200), "canhelpyou", Label("TipHelp", dangerTip, "", 0, 100),
            "desp", Label("TipDesp", dangerTip), "sList", Blanks("Tip", 3), "btnImage", Node("TipButton", dangerTip, 0, -200).AddComponent<Image>());

        var tutorialOne = Node("TutorialOne", canvas, active: false);
        var tutorialHand = Node("TutorialHand", tutorialOne);
        // The tutorial's start button is created inactive.
        Add<TTLAnimationController>(tutorialHand, "desp", Label("TutorialText", tutorialOne, "", 0, 300), "startBtn", Node("TutorialStart", tutorialOne, 0, -400, false));
        var handAnimation = tutorialHand.AddComponent<Animator>();
        // Events on the clip named by the empty string, at 0.5, 2 and 3.5, in that order.
        handAnimation.AddEvent(string.Empty, 0.5f, "OnTextChangeOne");
        handAnimation.AddEvent(string.Empty, 2f, "OnTextChangeTwo");
        handAnimation.AddEvent(string.Empty, 3.5f, "OnTextChangeThree");
        var maskHelper = Node("MaskHelper", canvas, active: false);
        var tutorialPop = Panel("TutorialPop", canvas);
        Translated("ContinueLabel", tutorialPop.transform.GetChild(0).gameObject, "继续", 0, -300);
        // The same MaskHelper object goes to TutorialPopController here and to PlayManager's
        // mask_helper below.
        Add<TutorialPopController>(tutorialPop, "mask_helper", maskHelper);
        // TopBar keeps its own anchors (CUSTOM) and gets Top -60.
        SafeArea("TopBar", canvas, SetCanvasBounds.ChangeModel.CUSTOM, -60);

        // PlayManager is a root object. holders are Holder1 to Holder4 from Enumerable.Range(1,
        // 4), bgList is Background0 to Background2, pickerSprite is Fox0 to Fox4 and iphoneXHeader
        // is Header0 to Header2. Each node passed with false is created inactive. flyDiamond,
        // store and diamondPanel are the same objects the store was built with.
        Add<PlayManager>(Node("PlayManager", null), "brickPrefabs", bricks,
            "holders", Enumerable.Range(1, 4).Select(i => Prefab("Holder" + i)).ToList(), "grid", grid,
            "pause", pause, "store", store, "gameover", gameover, "removePs", removePs, "mask_helper", maskHelper,
            "score_pop", Label("ScorePop", assets).gameObject, "canvas", canvas,
            "up_mask", Node("UpMask", canvas, 0, 0, false), "down_mask", Node("DownMask", canvas, 0, 0, false),
            "t_hand", Node("Hand", canvas, 0, 0, false), "t_hand2", Node("Hand2", canvas, 0, 0, false),
            "hammer", hammer, "hammerBtn", Node("HammerBtn", canvas, -300, -850), "popDesp", Label("PopDesp", assets).gameObject,
            "lighting", Prefab("Lighting"), "lightingBtn", Node("LightingBtn", canvas, 0, -850), "light_eff", Prefab("LightEff", true),
            "boom_eff", Prefab("BoomEff", true), "pickerBtn", prop3, "picker", Prefab("Picker"), "eff_picker", Prefab("EffPicker", true),
            "white_line", Prefab("WhiteLine"), "combo_text", Label("ComboText", assets).gameObject, "fireworks", Prefab("Fireworks", true),
            "convertPanel", convert, "Eff_Ready_bigMoveFox", Prefab("FoxReady", true), "Eff_bigMoveFox", Prefab("FoxMove", true),
            "scorePanel", scorePanel, "fox", fox, "bgImage", bgImage, "bgList", Blanks("Background", 3),
            "iphoneXHeader", Blanks("Header", 3), "iphoneXHeaderImg", Node("HeaderImg", null, 0, 0, false), "iphoneXBottomImg", Node("BottomImg", null, 0, 0, false),
            "eff_diamond", Prefab("EffDiamond", true), "fly_dimaond", flyDiamond, "diamondPanel", diamondPanel, "dangerTip", dangerTip,
            "pickerSprite", Blanks("Fox", 5), "upMaskDesp", Node("UpMaskDesp", canvas, 0, 0, false),
            "prop3", prop3, "downmask2", Node("DownMask2", canvas, 0, 0, false), "hand3", Node("Hand3", canvas, 0, 0, false),
            "upmask2", Node("UpMask2", canvas, 0, 0, false), "tutorialOne", tutorialOne, "nextLineTip", Node("NextLineTip", canvas, 0, 0, false),
            "tutorialPop", tutorialPop, "mouse", mouse, "level_desp", levelDesp, "plus_eff", Prefab("PlusEff"),
            "videoReadyFlag", Node("VideoReadyFlag", canvas, 0, 0, false));
    }
}
