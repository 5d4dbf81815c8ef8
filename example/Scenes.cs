/*
 * Builds each scene's object tree in code and wires the scripts together. Register maps the names
 * GameSelect, PickUpBalls and Game to builder methods and gives the Ball layer the number 8; it
 * has to run before any of those scenes is loaded. Each builder creates objects through the small
 * helpers at the end (Obj, Add, Btn, Image, Dialog, Point), fills the scripts' public fields with
 * them, and adds button listeners in the order they are meant to run. The pick-up scene shares one
 * BallPickUpData among its generator, picker, controller and dialogs, and the Game scene's
 * LevelData is kept in level.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using NendUnityPlugin.AD.Native;

/// <summary>
/// The scenes GameSelect, PickUpBalls and Game, built in code as the engine would load them:
/// the scripts' objects, their fields and their buttons. Art and sound are named placeholders.
/// </summary>
public static class Scenes {
    /// <summary>The main game's stage layout, kept for a look at its state.</summary>
    public static LevelData level;

    public static void Register() {
        // The ball prefabs in BuildPickUpBalls ask for their layer by the name Ball, so that name
        // has to stay registered here.
        Player.layers["Ball"] = 8;
        Player.scenes["GameSelect"] = BuildGameSelect;
        Player.scenes["PickUpBalls"] = BuildPickUpBalls;
        Player.scenes["Game"] = BuildGame;
    }

    static void BuildGameSelect() {
        // GameSelect is the scene Program loads first, so the app-wide DataManager and
        // SoundManager are created here; DataManager reads the save data and config file in its
        // Awake.
        Obj("DataManager", null).AddComponent<DataManager>();
        GameObject sound = Obj("SoundManager", null);
        sound.AddComponent<AudioSource>();
        // Fifteen placeholder clips, named se0 to se14, fill the sound effect array.
        sound.AddComponent<SoundManager>().audioClipSE = Enumerable.Range(0, 15).Select(i => new AudioClip { name = "se" + i }).ToArray();
        BallPickUpData ballData = BallData();
        GameSelectController select = Obj("GameSelectController", null).AddComponent<GameSelectController>();
        Transform canvas = Add<Canvas>("Canvas", null).transform;

        Transform main = Obj("MainPanel", canvas).transform;
        select.canvasGpMainPanel = main.gameObject.AddComponent<CanvasGroup>();
        select.ballData = ballData;
        // The main panel's current-ball item gets the arrow and after-balls texts; the list items
        // in the balls dialog do not.
        select.usingBallItem = BallItem(Obj("UsingBall", main), true);
        select.textNumOfRubies = Add<Text>("Rubies", main);
        Btn("PlusButton", main, select.PushedRubyPlusButton);
        // One button gets the controller's listener and also a RewardRubyButton that holds a
        // reference back to it, plus a charge-time text, a slider and an out-of-stock group.
        RewardRubyButton reward = Btn("RewardRubyButton", main, select.PushedRewardRubyButton).gameObject.AddComponent<RewardRubyButton>();
        reward.buttonRewardRuby = reward.GetComponent<Button>();
        reward.textRewardChargeTime = Add<Text>("ChargeTime", reward.transform);
        reward.sliderChargeTime = Add<Slider>("Charge", reward.transform);
        reward.canvasGpOutOfStock = Add<CanvasGroup>("OutOfStock", reward.transform);
        Localized(Add<Text>("Label", reward.canvasGpOutOfStock.transform), "No video now", "動画がありません");
        SESettingButton se = Btn("SoundButton", main).gameObject.AddComponent<SESettingButton>();
        se.GetComponent<Button>().onClick.AddListener(se.OnClickButton);
        se.imageOn = Image("On", se.transform, "sound_on");
        se.imageOff = Image("Off", se.transform, "sound_off");
        Localized(Add<Text>("Label", Btn("PickUpButton", main, select.PushedPickUpBallsButton).transform), "Pick up balls", "ボールを拾う");
        Localized(Add<Text>("Label", Btn("GameButton", main, select.PushedFlickKickSmashButton).transform), "Play", "プレイ");

        select.objLoadingAtStart = Obj("LoadingAtStart", canvas);
        select.sliderLoading = Add<Slider>("Progress", select.objLoadingAtStart.transform);
        // Both loading screens are built with their fields set and then turned off, so they start
        // hidden.
        select.objLoadingAtStart.SetActive(false);
        select.objSceneLoading = Obj("SceneLoading", canvas);
        select.objLoadingFlickKick = Add<Text>("LoadingGame", select.objSceneLoading.transform).gameObject;
        select.objLoadingPickUp = Add<Text>("LoadingPickUp", select.objSceneLoading.transform).gameObject;
        Localized(select.objLoadingFlickKick.GetComponent<Text>(), "Loading the game...", "ゲームを読み込み中...");
        Localized(select.objLoadingPickUp.GetComponent<Text>(), "Loading the pick-up...", "ボール拾いを読み込み中...");
        select.objSceneLoading.SetActive(false);

        DialogBallsController balls = BallsDialog(canvas, ballData, false);
        // A change of the ball in use inside the dialog refreshes the main panel's ball item.
        balls.OnChangeUsingBall.AddListener(select.SetUsingBallGUI);
        Btn("BallsButton", main, balls.ShowDialog);
        // The select controller's object is passed in as the store dialog's opener.
        select.dialogStoreCtrl = StoreDialog(canvas, select.gameObject);

        GameObject wasabiObj = Dialog("WasabiDialog", canvas);
        DialogWasabiController wasabi = wasabiObj.AddComponent<DialogWasabiController>();
        wasabiObj.SetActive(true); // its Awake hides it; active again, its Start checks the apps at start
        wasabi.colorInstalled = Color.white;
        wasabi.colorNotInstalled = new Color(0.5f, 0.5f, 0.5f, 1f);
        wasabi.imageButtonFrame = new Image[8];
        wasabi.textInstalled = new Text[8];
        for (int i = 0; i < 8; i++) {
            // A fresh copy is needed on each pass: the lambda captures the variable, and the for
            // loop's i is a single variable shared by all passes, so without the copy every button
            // would pass 8.
            int app = i;
            Button button = Btn("App", wasabiObj.transform, () => wasabi.PushedAppButton(app));
            // There are eight app buttons with frames app1 to app8; their index, 0 to 7, matches
            // the frame and installed-text arrays.
            wasabi.imageButtonFrame[i] = button.gameObject.AddComponent<Image>();
            wasabi.imageButtonFrame[i].sprite = new Sprite { name = "app" + (i + 1) };
            wasabi.textInstalled[i] = Add<Text>("Installed", button.transform);
        }
        wasabi.textBounsValue = Add<Text>("BonusValue", wasabiObj.transform);
        wasabi.textWasabiBonusNum = Add<Text>("BonusApps", wasabiObj.transform);
        Btn("CloseWasabi", wasabiObj.transform, wasabi.PushedCloseButton);
        // Listeners run in the order they were added, so the dialog object is active before
        // ShowDialog runs.
        Btn("WasabiButton", main, () => wasabiObj.SetActive(true), wasabi.ShowDialog);

        GameObject nend = Obj("NativeAd", canvas);
        nend.AddComponent<Animator>();
        // Three ad views with tags 1, 2 and 3 sit under NativeAd, next to the NendAdNative that
        // holds them in Views.
        NendAdNative ads = Obj("NendAdNative", nend.transform).AddComponent<NendAdNative>();
        ads.Views = new NendAdNativeView[3];
        for (int i = 0; i < ads.Views.Length; i++) {
            ads.Views[i] = Obj("View", nend.transform).AddComponent<NendAdNativeView>();
            ads.Views[i].ViewTag = i + 1;
        }
        nend.AddComponent<NendNativeAdController>().nendAdNative = ads;
    }

    static void BuildPickUpBalls() {
        BallPickUpData ballData = BallData();
        Camera cam = Add<Camera>("Camera", null);
        cam.transform.position = new Vector3(-3.2f, 10f, -4.8f);
        Canvas canvas = Add<Canvas>("Canvas", null);
        Transform hud = Obj("Hud", canvas.transform).transform;
        ballData.textBP = Add<Text>("BP", hud);
        ballData.textSpeedLv = Add<Text>("SpeedLv", hud);
        ballData.textRareLv = Add<Text>("RareLv", hud);
        ballData.textMaxBalls = Add<Text>("MaxBalls", hud);

        BallGenerator generator = Obj("BallGenerator", null).AddComponent<BallGenerator>();
        generator.ballData = ballData;
        generator.sliderSpeed = Add<Slider>("SpeedGauge", hud);
        generator.sliderFever = Add<Slider>("FeverGauge", hud);
        // One prefab per ball type; the array length comes from the data's own count of types.
        generator.prefabBalls = new GameObject[ballData.GetMaxBallTypes()];
        // Both tables are indexed by a ball's rare level, so GetBallRareLv must return 0 to 6.
        // Example: rare level 2 gives 5 BP and a first appearance at level 5.
        int[] bpByGeneration = { 1, 3, 5, 10, 20, 50, 100 };
        int[] appearLvByGeneration = { 1, 2, 5, 13, 20, 28, 40 };
        for (int i = 0; i < generator.prefabBalls.Length; i++) {
            // The prefabs are named Ball1, Ball2 and so on; typeNumber is one more than the array
            // index.
            GameObject prefab = Player.Prefab(Obj("Ball" + (i + 1), null));
            prefab.layer = LayerMask.NameToLayer("Ball");
            BallForPick ball = prefab.AddComponent<BallForPick>();
            ball.typeNumber = i + 1;
            ball.thisRareValue = ballData.GetBallRareLv(i);
            ball.bp = bpByGeneration[ball.thisRareValue];
            ball.minAppearRareLv = appearLvByGeneration[ball.thisRareValue];
            prefab.AddComponent<SphereCollider>().radius = 0.3f;
            prefab.AddComponent<Rigidbody>().drag = 0.8f;
            generator.prefabBalls[i] = prefab;
        }
        // Three spawn points run across x -1 to 1 at z 4.2, and an initial point sits at the
        // origin with a spawn range of 2.
        generator.tfGenePoints = new Transform[] { Point("GenePoint", -1f, 4.2f), Point("GenePoint", 0f, 4.2f), Point("GenePoint", 1f, 4.2f) };
        generator.tfInitialGenePoint = Point("InitialGenePoint", 0f, 0f);
        generator.distRangeInitGenePoint = 2f;

        GameObject sweeper = Obj("Sweeper", null);
        // The trigger sphere of radius 1.5 is centred on the spawn row at z 4.2 and placed on
        // Ignore Raycast, so default raycasts pass through it.
        sweeper.layer = LayerMask.NameToLayer("Ignore Raycast");
        sweeper.transform.position = new Vector3(0f, 0f, 4.2f);
        SphereCollider area = sweeper.AddComponent<SphereCollider>();
        area.radius = 1.5f;
        area.isTrigger = true;
        sweeper.AddComponent<SweeperForPick>().tfTargetPoints = new Transform[] { Point("TargetPoint", -2f, -2f), Point("TargetPoint", 0f, -2f), Point("TargetPoint", 2f, -2f) };

        BallPicker picker = Obj("BallPicker", null).AddComponent<BallPicker>();
        picker.cameraMain = cam;
        picker.ballData = ballData;
        picker.ballGenerator = generator;
        picker.canvasForBp = canvas;
        picker.prefabTextGetBp = Player.Prefab(Obj("TextGetBp", null));
        picker.prefabTextGetBp.AddComponent<TextGetBp>();
        // ClipEvent starts counting from its first Update, so the rising BP text sends
        // EndAnimationTextUp to its own object about one second after it starts updating.
        ClipEvent rise = picker.prefabTextGetBp.AddComponent<ClipEvent>();
        rise.clipLength = 1f;
        rise.message = "EndAnimationTextUp";
        Add<Text>("Text", picker.prefabTextGetBp.transform);

        PickUpBallsCtrl ctrl = Obj("PickUpBallsCtrl", null).AddComponent<PickUpBallsCtrl>();
        ctrl.ballData = ballData;
        ctrl.ballPicker = picker;
        // The controller shows and hides the fever gauge through the same object as the
        // generator's fever slider.
        ctrl.objFeverGauge = generator.sliderFever.gameObject;
        Btn("HomeButton", hud, ctrl.OnClickHomeButton);

        DialogLevelUpController levelUp = Dialog("LevelUpDialog", canvas.transform).AddComponent<DialogLevelUpController>();
        levelUp.ballData = ballData;
        levelUp.textSpeedLv = Add<Text>("SpeedLv", levelUp.transform);
        levelUp.textSpeedBpCost = Add<Text>("SpeedCost", levelUp.transform);
        levelUp.btnSpeedLvUp = Btn("SpeedUp", levelUp.transform, levelUp.OnClickSpeedLevelUp);
        levelUp.textRareLv = Add<Text>("RareLv", levelUp.transform);
        levelUp.textRareBpCost = Add<Text>("RareCost", levelUp.transform);
        levelUp.btnRareLvUp = Btn("RareUp", levelUp.transform, levelUp.OnClickRareLevelUp);
        levelUp.textLimitBalls = Add<Text>("LimitBalls", levelUp.transform);
        levelUp.textLimitBallsBpCost = Add<Text>("LimitCost", levelUp.transform);
        levelUp.btnLimitUp = Btn("LimitUp", levelUp.transform, levelUp.OnClickLmitBallUp);
        // Each button that opens a dialog calls ChangeEnable(false) first, and each close or
        // action button calls ChangeEnable(true) after the dialog's own listener, so opening and
        // closing stay paired.
        Btn("CloseLevelUp", levelUp.transform, levelUp.HideDialog, () => picker.ChangeEnable(true));
        // The Alert image is a child of the level-up button; a tap disables the picker, hides that
        // alert and opens the dialog, in that order.
        ballData.imageAlertLevelUp = Image("Alert", Btn("LevelUpButton", hud, () => picker.ChangeEnable(false), ballData.HideAlertLevelUp, levelUp.ShowDialog).transform, "alert");
        // The event is created before any listener is added; after that, ReSetMSPerAndRareRate
        // runs on every level-up change.
        ballData.OnChangeLevelUpValue = new UnityEvent();
        ballData.OnChangeLevelUpValue.AddListener(generator.ReSetMSPerAndRareRate);

        // This dialog is display-only, and its close button re-enables the picker after
        // HideDialog(false).
        DialogBallsController balls = BallsDialog(canvas.transform, ballData, true, () => picker.ChangeEnable(true));
        ballData.imageAlertNewBall = Image("Alert", Btn("BallsButton", hud, () => picker.ChangeEnable(false), ballData.HideAlertNewBall, balls.ShowDialog).transform, "alert");

        DialogFeverController fever = Dialog("FeverDialog", canvas.transform).AddComponent<DialogFeverController>();
        fever.ballData = ballData;
        fever.btnActivate = new Button[4];
        fever.textUseRubies = new Text[4];
        for (int i = 0; i < 4; i++) {
            // The same per-pass copy as for the app buttons, so each Activate button passes its
            // own tier, 0 to 3.
            int tier = i;
            fever.btnActivate[i] = Btn("Activate", fever.transform, () => fever.PushedActivateButton(tier), () => picker.ChangeEnable(true));
            fever.textUseRubies[i] = Add<Text>("Rubies", fever.btnActivate[i].transform);
        }
        fever.textNumOfRubies = Add<Text>("Rubies", fever.transform);
        Btn("RubyPlus", fever.transform, fever.PushedRubyPlusButton);
        Btn("CloseFever", fever.transform, () => fever.HideDialog(false), () => picker.ChangeEnable(true));
        // A second store dialog, with the fever dialog's object as its opener.
        fever.dialogStoreCtrl = StoreDialog(canvas.transform, fever.gameObject);
        ctrl.objButtonActivateBonus = Btn("FeverButton", hud, () => picker.ChangeEnable(false), fever.ShowDialog).gameObject;

        DialogRewardFeverController rewardFever = Dialog("RewardFeverDialog", canvas.transform).AddComponent<DialogRewardFeverController>();
        rewardFever.ballData = ballData;
        Btn("WatchButton", rewardFever.transform, rewardFever.PushedWatchButton, () => picker.ChangeEnable(true));
        Btn("CloseRewardFever", rewardFever.transform, () => rewardFever.HideDialog(false), () => picker.ChangeEnable(true));
        // A single FeverChanceButton object is shared by the controller and the reward dialog, and
        // the arrow on the next line is shared the same way.
        ctrl.objButtonFeverChance = rewardFever.objButtonFeverChance = Btn("FeverChanceButton", hud, () => picker.ChangeEnable(false), rewardFever.ShowDialog).gameObject;
        ctrl.objArrowFever = rewardFever.objArrowFever = Image("FeverArrow", hud, "arrow").gameObject;

        GameObject help = Obj("Help", canvas.transform);
        help.AddComponent<Animator>();
        HelpChanger helpChanger = help.AddComponent<HelpChanger>();
        helpChanger.ballData = ballData;
        helpChanger.textHelpMsg = Add<Text>("Message", help.transform);
        Btn("HelpNext", help.transform, helpChanger.PushedHelpNext);
        Btn("HelpClose", help.transform, helpChanger.PushedHelpClose);
        Btn("HelpShow", help.transform, helpChanger.PushedHelpShow);
    }

    /// <summary>LevelData's short example: a stand and a stage from a few entries.</summary>
    static void BuildGame() {
        GameObject stand = Obj("Stand", null);
        Hashtable prefabs = new Hashtable();
        // Prefabs are looked up by type name. Crate is a bare object; Breakable_Crate_BM has a
        // rigidbody and two children, object and BombTimer, and the second carries a BombTimer.
        prefabs["Crate"] = Player.Prefab(Obj("Crate", null));
        GameObject breakable = Player.Prefab(Obj("Breakable_Crate_BM", null));
        breakable.AddComponent<Rigidbody>();
        Obj("object", breakable.transform);
        Obj("BombTimer", breakable.transform).AddComponent<BombTimer>();
        prefabs["Breakable_Crate_BM"] = breakable;
        level = new LevelData(prefabs);
        // Three entries placed side by side at x -1, 0 and 1, raised 0.5 and turned 0, 45 and 90
        // degrees about y.
        string[] types = { "Crate", "Breakable_Crate_BM", "Breakable_Crate_BM_COUNT_3" };
        for (int i = 0; i < types.Length; i++) {
            level.listType.Add(types[i]);
            level.listLocalPosition.Add(new Vector3(i - 1f, 0.5f, 0f));
            level.listLocalRotation.Add(new Vector3(0f, 45f * i, 0f));
        }
        // The stage is prepared under Stand and started, then its clear and sleep checks are
        // logged once.
        level.PrepareObjcets(stand);
        level.StartStage();
        Debug.Log("CheckClear: " + level.CheckClear() + " CheckSleep: " + level.CheckSleep());
    }

    static BallPickUpData BallData() {
        BallPickUpData ballData = Obj("BallPickUpData", null).AddComponent<BallPickUpData>();
        // Icons ball1 to ballN and lock_ball1 to lock_ballN, one of each per ball type, plus a
        // single unknown_ball.
        ballData.spriteBallIcons = Placeholders("ball", ballData.GetMaxBallTypes());
        ballData.spriteBallIconsLock = Placeholders("lock_ball", ballData.GetMaxBallTypes());
        ballData.spriteBallXXXIcon = new Sprite { name = "unknown_ball" };
        return ballData;
    }

    static BallItemButton BallItem(GameObject go, bool withAfterBalls) {
        BallItemButton item = go.AddComponent<BallItemButton>();
        go.AddComponent<Button>().onClick.AddListener(item.OnClickButtonItem);
        item.imageIcon = Add<Image>("Icon", go.transform);
        item.tfStars = Obj("Stars", go.transform).transform;
        // Six Star children under Stars.
        for (int i = 0; i < 6; i++) { Obj("Star", item.tfStars); }
        item.textName = Add<Text>("Name", go.transform);
        item.textNum = Add<Text>("Num", go.transform);
        item.textRate = Add<Text>("Rate", go.transform);
        if (withAfterBalls) {
            item.textArrow = Add<Text>("Arrow", go.transform);
            item.textArrow.text = "→";
            item.textAfterBalls = Add<Text>("AfterBalls", go.transform);
        }
        return item;
    }

    static DialogBallsController BallsDialog(Transform canvas, BallPickUpData ballData, bool displayOnly, params UnityAction[] onClose) {
        GameObject go = Dialog("BallsDialog", canvas);
        DialogBallsController balls = go.AddComponent<DialogBallsController>();
        balls.ballData = ballData;
        balls.isDisplayOnly = displayOnly;
        balls.OnChangeUsingBall = new UnityEvent();
        balls.prefabButtonItem = Player.Prefab(Obj("BallItem", null));
        // The list-item prefab is built like the panel's item but without the arrow and
        // after-balls texts.
        BallItem(balls.prefabButtonItem, false);
        balls.scrollRect = Add<ScrollRect>("Scroll", go.transform);
        balls.tfScrollContent = Obj("Content", balls.scrollRect.transform).transform;
        // HideDialog(false) is always the first close listener, followed by any onClose actions in
        // the order given.
        Btn("CloseBalls", go.transform, new UnityAction[] { () => balls.HideDialog(false) }.Concat(onClose).ToArray());
        return balls;
    }

    static DialogStoreController StoreDialog(Transform canvas, GameObject opener) {
        DialogStoreController store = Dialog("StoreDialog", canvas).AddComponent<DialogStoreController>();
        store.objOpener = opener;
        // Six product rows, each with a name, a price and a buy button that passes its own index,
        // 0 to 5.
        store.textProductNames = new Text[6];
        store.textProductPrices = new Text[6];
        store.btnBuy = new Button[6];
        for (int i = 0; i < 6; i++) {
            int product = i;
            Transform row = Obj("Product", store.transform).transform;
            store.textProductNames[i] = Add<Text>("Name", row);
            store.textProductPrices[i] = Add<Text>("Price", row);
            store.btnBuy[i] = Btn("Buy", row, () => store.PushedBuyButton(product));
        }
        store.textNumOfRubies = Add<Text>("Rubies", store.transform);
        Btn("CloseStore", store.transform, store.HideDialog);
        return store;
    }

    static GameObject Obj(string name, Transform parent) {
        // Every object gets a RectTransform, world objects included; a null parent leaves the
        // object at the root.
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) { go.transform.SetParent(parent); }
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component {
        return Obj(name, parent).AddComponent<T>();
    }

    static Button Btn(string name, Transform parent, params UnityAction[] onClick) {
        Button button = Add<Button>(name, parent);
        // Listeners are added in argument order; a call with no actions gives a button with no
        // listener, as with SoundButton, which adds its own.
        foreach (UnityAction call in onClick) { button.onClick.AddListener(call); }
        return button;
    }

    static Image Image(string name, Transform parent, string sprite) {
        Image image = Add<Image>(name, parent);
        // The sprites are placeholders that carry only a name, and that name is what show prints.
        image.sprite = new Sprite { name = sprite };
        return image;
    }

    /// <summary>A dialog: its scripts look for a CanvasGroup and an Animator on their object.</summary>
    static GameObject Dialog(string name, Transform parent) {
        GameObject go = Obj(name, parent);
        go.AddComponent<CanvasGroup>();
        go.AddComponent<Animator>();
        return go;
    }

    static Transform Point(string name, float x, float z) {
        Transform point = Obj(name, null).transform;
        // Every point lies on the y 0 plane, with x and z taken from the caller.
        point.position = new Vector3(x, 0f, z);
        return point;
    }

    /// <summary>Sprites named after the ball's type number.</summary>
    static Sprite[] Placeholders(string name, int count) {
        // The range starts at 1, so index i holds the sprite named name plus i+1, which matches
        // typeNumber.
        return Enumerable.Range(1, count).Select(i => new Sprite { name = name + i }).ToArray();
    }

    /// <summary>A TextLocalizer with its serialized texts, as the scene gives them.</summary>
    public static void Localized(Text text, string english, string japanese) {
        TextLocalizer localizer = text.gameObject.AddComponent<TextLocalizer>();
        // The texts are private fields, so they are set by reflection. Both field names must match
        // TextLocalizer's; otherwise GetField returns null and SetValue throws a
        // NullReferenceException.
        typeof(TextLocalizer).GetField("sEnglish", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(localizer, english);
        typeof(TextLocalizer).GetField("sJapanese", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(localizer, japanese);
    }
}
