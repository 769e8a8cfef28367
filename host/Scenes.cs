// The scenes, built in code as a Unity scene file would hold them: every object, component and
// field the scripts read. Sprites and clips are blank placeholders named after what they show.
// World units: the camera sees x -5.4..5.4, y -9.6..9.6; UI roots are scaled 0.01 (1 unit = 100 px).
using System.Collections.Generic;
using FMod;
using Obsara;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static class Scenes
{
    const int SlotLayer = 8, TrashLayer = 9;

    static void MainCamera()
    {
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>().orthographicSize = 5;
    }

    static GameObject UiRoot(string name)
    {
        var root = Obj(name, (Transform)null, 0, 0, 1080, 1920);
        root.transform.localScale = Vector3.one * 0.01f;
        return root;
    }

    static GameObject World(string name, Transform parent, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static SpriteRenderer Renderer(GameObject go, string sprite, int w = 100, int h = 100)
    {
        var r = Add<SpriteRenderer>(go);
        r.sprite = Spr(sprite, w, h);
        return r;
    }

    public static void TestScene()
    {
        MainCamera();
        var canvas = UiRoot("Canvas");
        var controller = Add<TestSceneController>(canvas);
        Btn("ButtonNext", canvas, controller, "LoadNextScene");
    }

    public static void Loading()
    {
        MainCamera();
        var canvas = UiRoot("Canvas");
        var loading = Add<LoadingScene>(canvas);
        loading.Progress = Img("Progress", canvas, "LoadingBar", 0, -600, 800, 60);
        loading.CarIcon = Img("CarIcon", canvas);
        foreach (var car in Data<CarsInfor>("CarsInfor").Cars) loading.CarSprite.Add(car.Sprite);
    }

    public static void AdsDemo()
    {
        MainCamera();
        var canvas = UiRoot("Canvas");
        var screenSetter = Add<AnalyticsScreenSetter>(Obj("Panel", canvas));
        Set(screenSetter, "screenName", "AdsDemo");
        Set(screenSetter, "clearScreenOnDisable", true);
        Add<FacebookInit>(new GameObject("Facebook"));
        Set(Add<InitAds>(new GameObject("Ads")), "initBanner", true);
        var demo = Add<DemoScene>(canvas);
        Set(demo, "interstitialButton", Btn("ButtonInterstitial", canvas, demo, "ShowInterstitial", null, 0, 600));
        Set(demo, "rewardedButton", Btn("ButtonRewarded", canvas, demo, "ShowRewarded", null, 0, 450));
        Btn("ButtonTopBanner", canvas, demo, "ShowTopBanner", null, 0, 300);
        Btn("ButtonBottomBanner", canvas, demo, "ShowBottomBanner", null, 0, 150);
        Btn("ButtonHideBanner", canvas, demo, "HideBanner", null, 0, 0);
        Btn("ButtonStandardEvents", canvas, demo, "LogStandardEvents", null, 0, -150);
        Btn("ButtonLoadScene", canvas, demo, "LoadAppodealScene", null, 0, -300);
        Set(demo, "appodealSceneName", "TestScene");
        foreach (var pair in new[] { "onClosedInterstitial:InterstitialClosed", "onFinishedRewarded:RewardedFinished", "onClosedRewared:RewardedClosed" })
        {
            var parts = pair.Split(':');
            var logger = Set(Add<AnalyticsLogger>(Obj(parts[1], canvas)), "eventName", parts[1]);
            var ev = (UnityEngine.Events.UnityEvent)typeof(DemoScene).GetField(parts[0], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(demo);
            ev.AddPersistentListener(logger, "LogEvent");
        }
        var button = Btn("ButtonLogEvent", canvas, null, null, null, 0, -450);
        button.onClick.AddPersistentListener(Set(Add<AnalyticsLogger>(button.gameObject), "eventName", "DemoButton"), "LogEvent");
    }

    public static void GameScene()
    {
        MainCamera();

        // Services that the scripts find through their Instance.
        Add<MyAnalytics>(new GameObject("MyAnalytics"));
        Add<FacebookInit>(new GameObject("Facebook"));
        Add<FirebaseAnalyticsInit>(new GameObject("Firebase"));
        Add<InitAds>(new GameObject("Ads"));
        Set(Add<StoreDetector>(new GameObject("StoreDetector")), "googlePlayPackageName", Application.identifier);
        var notifications = new GameObject("LocalNotifications");
        Add<LocalNotificationsManager>(notifications);
        Add<LocalNotificationsScheduler>(notifications);
        Set(Add<InitOneSignal>(new GameObject("OneSignal")), "appId", "ONESIGNAL_APP_ID");
        var landingPage = new MString();
        Set(landingPage, "iOS", "https://example.com/merge-cars/ios");
        Set(landingPage, "android", "https://example.com/merge-cars/android");
        Set(landingPage, "defaultValue", "https://example.com/merge-cars");
        Set(Add<Sharing>(new GameObject("Sharing")), "landingPageUrl", landingPage);
        Set(Add<SmartUrlLauncher>(new GameObject("SmartUrlLauncher")), "url", "https://example.com/merge-cars/community");
        Add<UnityIap>(new GameObject("UnityIap"));

        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        // Data assets.
        var data = Add<GameData>(new GameObject("GameData"));
        data.CarsInfor = Data<CarsInfor>("CarsInfor");
        data.ExpInfors = Data<ExpInfors>("ExpInfors");
        data.DailyQuestInfors = Data<DailyQuestInfors>("DailyQuestInfors");
        data.BackgroundInfors = Data<BackgroundInfors>("BackgroundInfors");
        data.MissionInfors = Data<MissionInfors>("MissionInfors");
        data.AchievenemtInfors = Data<AchievenemtInfors>("AchievenemtInfors");
        data.ParkingSlot = Data<SlotShopInfors>("ParkingSlot");
        data.RunningSlot = Data<SlotShopInfors>("RunningSlot");
        data.ShopGemInfors = Data<ShopGemInfors>("ShopGemInfors");
        data.CoinSprite = Spr("Coin");
        data.GemSprite = Spr("Gem");

        // Backgrounds, one per data row, each with scrolling layers and its income light.
        var backgrounds = new GameObject("Backgrounds");
        var bgManager = Add<BackgroundManager>(backgrounds);
        foreach (var row in data.BackgroundInfors.Rows)
        {
            var bg = World(row.Name, backgrounds.transform);
            Add<GroupBackgrounds>(bg);
            foreach (var layer in new[] { "Sky", "Street" })
            {
                var l = World(layer, bg.transform);
                Renderer(l, row.Name + layer, 640, 360);
                Add<BackgroundScroll>(l);
            }
            // A far layer that follows the camera's x, apart from the layers that BackgroundScroll moves.
            var far = World("Far", bg.transform);
            Renderer(far, row.Name + "Far", 640, 360);
            Add<ParallaxTexScroller>(far);
            bgManager.Backgrounds.Add(bg);
        }

        // The parking board: 12 slots, the trash and the road region.
        var board = Obj("InGame", (Transform)null);
        board.transform.localScale = Vector3.one * 0.01f;
        var slots = new List<MenuSlotItem>();
        for (int i = 0; i < 12; i++)
        {
            var s = Obj("Slot" + i, board, -390 + 260 * (i % 4), -150 - 200 * (i / 4), 220, 180);
            s.layer = SlotLayer;
            Add<BoxCollider2D>(s).size = new Vector2(220, 180);
            var item = Add<MenuSlotItem>(s);
            item.SlotBg = Img("Bg", s, "SlotBg", 0, 0, 220, 180).gameObject;
            Set(item, "_imgView", Img("Car", s, null, 0, 0, 160, 90));
            var level = Img("Level", s, "LevelBadge", -80, 60, 50, 50).gameObject;
            Set(item, "_objLevel", level);
            Set(item, "_txtLevel", Txt("Text", level));
            Set(item, "_returnObj", Img("Return", s, "Return", 80, 60, 40, 40).gameObject);
            item.ObjPlus = Img("Plus", s, "Plus", 0, 0, 80, 80).gameObject;
            item.ObjPlus.SetActive(false);
            item.PlusNotify = Img("PlusNotify", s, "PlusNotify", 0, 0, 220, 180);
            slots.Add(item);
        }
        var trash = Obj("Trash", board, 400, -750, 200, 150);
        trash.layer = TrashLayer;
        Add<BoxCollider2D>(trash).size = new Vector2(200, 150);
        var trashButton = Add<TrashButton>(trash);
        trashButton.TrashIconRender = Img("Icon", trash, "Trash");
        var region = (RectTransform)Obj("RoadRegion", board, 0, 350, 1080, 400).transform;

        // The road: 8 driver slots laid out in a 4 x 2 grid, and the car that runs on them.
        var road = World("Road", null, 0, 3.5f);
        var ground = World("Ground", road.transform);
        var grid = Add<MyGridLayoutGroup>(ground);
        grid.Width = 2.4f;
        grid.Height = 1.6f;
        for (int i = 0; i < 8; i++)
        {
            var rs = World("RunSlot" + i, ground.transform);
            var runSlot = Add<RunSlot>(rs);
            var effect = World("Effect", rs.transform);
            Set(runSlot, "AvaiableSlotEffect", effect);
            Set(runSlot, "AvaiableSlotEffectRender", Renderer(effect, "FreeSlot"));
        }
        grid.UpdatePositions();
        var car = World("Car", prefabs.transform);
        Add<CarRun>(car);
        var render = World("Render", car.transform);
        Renderer(render, "Car");
        Anim(render, "Run", "1");
        var carRuns = Add<CarRunManager>(road);
        Set(carRuns, "_groundContainer", ground.transform);
        Set(carRuns, "_airContainer", World("Air", road.transform).transform);
        carRuns.CarRuns.Add(car);
        data.CarRunManager = carRuns;

        // The income line that sweeps the road, with one light per background.
        var income = World("Income", null, 0, 3.5f);
        var inCome = Add<InComController>(income);
        inCome.InComeRenderTransform = World("Line", income.transform).transform;
        Renderer(inCome.InComeRenderTransform.gameObject, "IncomeLine");
        inCome.Numbers = new Transform[3];
        for (int i = 0; i < 3; i++) inCome.Numbers[i] = World("Number" + i, income.transform).transform;
        foreach (var row in data.BackgroundInfors.Rows)
        {
            var light = Add<IncomLightController>(World("Light" + row.Name, income.transform));
            light.Render = Renderer(light.gameObject, "IncomeLight");
            inCome.IncomLightControllers.Add(light);
        }

        var controller = Add<GameController>(new GameObject("GameController"));
        Set(controller, "_menuSlotLayer", (LayerMask)(1 << SlotLayer));
        Set(controller, "_trashLayer", (LayerMask)(1 << TrashLayer));
        Set(controller, "_inGameObj", board);
        controller._menuSlotItems = slots;
        controller.IngameRegion = region;
        controller.TrashButton = trashButton;

        var sound = Add<SoundController>(new GameObject("Sound"));
        sound.MenuBackgroundSound = new SoundInfor { Clip = Clip("MenuMusic", 60), Volume = 0.6f };
        sound.InGameBackgroundSound = new SoundInfor { Clip = Clip("InGameMusic", 60), Volume = 0.6f };
        foreach (var field in new[] { "AddDiamond", "ButtonPress", "Buy", "ChestExplode", "ExplodeCoin", "LevelUp", "PutPlane", "UnlockCarNumber", "Merge", "FreeBonus", "Trash" })
            Set(sound, field, new SoundInfor { Clip = Clip(field, 0.5f) });
        var ambience = World("Ambience", sound.transform);
        Add<AudioSource>(ambience);
        Add<AudioSourceVolume>(ambience);

        BuildCanvas(data, controller, slots, board, prefabs);
    }

    static void BuildCanvas(GameData data, GameController controller, List<MenuSlotItem> slots, GameObject board, GameObject prefabs)
    {
        var canvas = UiRoot("Canvas");
        var ui = Add<UiManager>(canvas);
        var scaler = Add<CanvasScaler>(canvas);
        var fit = Add<SizeFollowDevice>(canvas);
        Set(fit, "_canvasScaler", scaler);
        fit.Sizes.Add(new SizeInfor { Aspect = 2.1f, CamSize = 10.5f, MatchWidthOrHeight = 0, Width = 1080, Height = 2340 });
        fit.Sizes.Add(new SizeInfor { Aspect = 1.7f, CamSize = 9.6f, MatchWidthOrHeight = 1, Width = 1080, Height = 1920 });

        // Game page.
        var gp = Add<GamePage>(Obj("GamePage", canvas, 0, 0, 1080, 1920));
        ui.GamePage = gp;
        var top = Obj("TopBar", gp.gameObject, 0, 880, 1080, 160);
        var topRect = (RectTransform)top.transform;
        topRect.anchorMin = topRect.anchorMax = new Vector2(0.5f, 1);
        Add<AnchorFollowDevice>(top).Anchor = new Vector3(0, -60, 0);
        Set(gp, "_txtPlayerLevel", Txt("TxtLevel", top, "1", -470, 0));
        var expBar = Obj("ExpBar", top, -280, 0, 250, 40);
        Set(gp, "_expBar", expBar.transform);
        Set(gp, "_progress", Img("Progress", expBar, "ExpBar", 0, 0, 250, 40));
        var expIcon = Img("ExpIcon", expBar, "Exp", -140, 0, 50, 50);
        var coinBar = Obj("CoinBar", top, 60, 0, 250, 60);
        Set(gp, "_coinBar", coinBar.transform);
        var coinIcon = Img("CoinIcon", coinBar, "Coin", -100, 0, 50, 50);
        Set(gp, "_txtCoin", Txt("TxtCoin", coinBar));
        var gemBar = Obj("GemBar", top, 330, 0, 200, 60);
        var gemIcon = Img("GemIcon", gemBar, "Gem", -80, 0, 50, 50);
        Set(gp, "_txtGem", Txt("TxtGem", gemBar));
        var debugSwitch = Img("DebugSwitch", top, "Logo", 480, 0, 80, 80).gameObject;
        Btn("ButtonPlayerInfor", top, gp, "ButtonPlayerInforClick", null, -470, -100);

        var quickBuy = Obj("ButtonQuickBuy", gp.gameObject, 0, -740, 220, 150);
        Add<Image>(quickBuy).sprite = Spr("QuickBuy");
        Add<Button>(quickBuy);
        var quickBuyScript = Add<ButtonQuickBuy>(quickBuy);
        Set(quickBuyScript, "_imgIcon", Img("Icon", quickBuy));
        Set(quickBuyScript, "_txtPrice", Txt("Price", quickBuy, "", 0, -50));

        var x2Button = Btn("ButtonX2Speed", gp.gameObject, controller, "X2Speed", null, -420, -620);
        Set(controller, "_x2SpeedImgProgress", Img("Progress", x2Button.gameObject, "X2Progress"));
        gp.X2Speed = Txt("X2Active", gp.gameObject, "x2", -420, -520).gameObject;
        gp.X5Income = Txt("X5Income", gp.gameObject, "x5", 420, 650).gameObject;
        gp.X2Speed.SetActive(false);
        gp.X5Income.SetActive(false);
        Btn("ButtonX2Tap", gp.gameObject, gp, "ButtonX2Tap", null, 420, -620);

        var drivers = Obj("RunningSlots", gp.gameObject, 0, 620, 600, 60);
        var runningSlots = Add<RunningSlotManager>(drivers);
        controller.RunningSlotManager = runningSlots;
        runningSlots.TxtValue = Txt("TxtValue", drivers);
        for (int i = 0; i < 8; i++) runningSlots.objs.Add(Img("Driver" + i, drivers, "Driver", -280 + 60 * i, 50, 50, 50).gameObject);
        var plus = Btn("ButtonDrivingSlot", drivers, gp, "ButtonDrivingSlotClick", null, 250, 0).gameObject;
        Add<IconPlusRunningPark>(plus);
        Set(runningSlots, "_plusIcon", plus);
        Set(controller, "RunningSlotNotify", Img("RunningSlotNotify", gp.gameObject, "Notify", 0, 350, 1080, 400));

        var combo = Obj("ComboBar", gp.gameObject, 0, 720, 600, 40);
        var comboBar = Add<ComboBar>(combo);
        comboBar.ActiveColor = new Color(1, 0.8f, 0);
        comboBar.DeactiveColor = Color.white;
        comboBar.ProgressBar = Img("Progress", combo, "Combo", 0, 0, 600, 40);
        comboBar.CoinFalling = Add<ParticleSystem>(Obj("CoinFalling", combo));
        ui.ComboBar = comboBar;

        var bottom = Obj("BottomBar", gp.gameObject, 0, -880, 1080, 150);
        var shop = Btn("ButtonShop", bottom, gp, "ButtonShopClick", null, -440, 0);
        Set(gp, "_shopNotify", Img("ShopNotify", shop.gameObject, "Badge", 60, 40, 30, 30).gameObject);
        var glory = Btn("ButtonGlory", bottom, gp, "ButtonGloryClick", null, -330, 0);
        Set(gp, "_gloryNotify", Img("GloryNotify", glory.gameObject, "Badge", 60, 40, 30, 30).gameObject);
        Btn("ButtonBoostShop", bottom, gp, "OpenShopPage", 1, -220, 0);
        Btn("ButtonBackgroundShop", bottom, gp, "OpenShopPage", 2, 220, 0);
        Btn("ButtonRank", bottom, gp, "ButtonRankClick", null, 330, 0);
        Btn("ButtonFeedback", bottom, gp, "ButtonFeedbackClick", null, 440, 0);
        Btn("ButtonCoinShop", coinBar, gp, "ButtonCoinShopClick", null, 120, 0);
        Btn("ButtonGemShop", gemBar, gp, "ButtonGemShopClick", null, 100, 0);
        Btn("ButtonShop2", bottom, gp, "ButtonShop2Click", null, 0, 60);

        ui.ShopPage = ShopPage(canvas);
        ui.GloryPage = GloryPage(canvas);
        ui.UnlockPage = UnlockPage(canvas);
        ui.OfflineEarningPage = OfflineEarningPage(canvas);
        ui.ConfigurationPage = ConfigurationPage(canvas);
        ui.X2SpeedPage = X2SpeedPage(canvas);
        ui.RatePopup = RatePopup(canvas);
        ui.LevelUpPopup = LevelUpPopup(canvas);
        ui.ShopIAP = ShopIAP(canvas);
        ui.OptionUp2Level = OptionUp2Level(canvas);
        ui.UFOPage = UFOPage(canvas);
        ui.QuickSlotBuy = QuickSlotBuy(canvas);
        ui.PlayerInfor = PlayerInfor(canvas);

        // The UFO that may fly over the game.
        // The craft is anchored at the area's right edge: it waits at (100, 0), past the screen's edge.
        var ufo = Obj("UFO", canvas, 0, 300, 1080, 600);
        var ufoController = Add<UFOController>(ufo);
        Set(ufoController, "_rect", ufo.transform);
        var craft = Btn("Craft", ufo, ufoController, "OnClickUFO");
        var craftRect = (RectTransform)craft.transform;
        craftRect.anchorMin = craftRect.anchorMax = new Vector2(1, 0.5f);
        craftRect.anchoredPosition = new Vector2(100, 0);
        Set(ufoController, "_ufoTransform", craft.transform);
        ui.UFOController = ufoController;

        // Tutorial hand and mask.
        var tutorial = Add<TutorialPage>(Obj("Tutorial", canvas, 0, 0, 1080, 1920));
        tutorial.UIMasked = Img("Mask", tutorial.gameObject, "Mask", 0, 0, 1080, 1920);
        tutorial.UIMask = (RectTransform)Obj("Hole", tutorial.UIMasked.gameObject).transform;
        tutorial.Hand = (RectTransform)Img("Hand", tutorial.gameObject, "Hand").transform;
        tutorial.TapEffect = Add<ParticleSystem>(Obj("TapEffect", tutorial.gameObject));
        tutorial.ButtonQuickBuy = (RectTransform)quickBuy.transform;
        tutorial.ButtonX2Speed = (RectTransform)x2Button.transform;
        tutorial.BototmBar = (RectTransform)bottom.transform;
        tutorial.ButtonGemX2Speed = (RectTransform)ui.X2SpeedPage.transform.Find("ButtonGem");

        // Notices.
        var notify = Add<NotifyManager>(Obj("Notify", canvas, 0, 200, 800, 100));
        var notifyItem = Obj("NotifyItem", notify.gameObject, 0, 0, 800, 100);
        Anim(notifyItem, "Show", "1.5");
        Set(notify, "_notifyItem", Add<NotifyItem>(notifyItem));
        Set(notify, "_txtNotify", Txt("Text", notifyItem));
        notifyItem.SetActive(false);

        // Debug page, shown only with debug on.
        var debug = Obj("DebugPage", canvas, 0, 0, 1080, 1920);
        Add<DisableObjWithIos>(debug);
        var debugPage = Add<DebugPage>(debug);
        debugPage.Group = Obj("Group", debug);
        debugPage.ButtonShowDebug = Btn("ButtonShowDebug", debug, debugPage, "ButtonShowDebugClick", null, 480, 780).gameObject;
        debugPage.Topbar = top;
        debugPage.CenterBar = board;
        debugPage.Bottombar = bottom;
        Btn("ButtonAddCoin", debugPage.Group, debugPage, "AddCoin", 1000000, 0, 400);
        Btn("ButtonAddGem", debugPage.Group, debugPage, "AddGem", 100, 0, 300);
        Btn("ButtonX2Coin", debugPage.Group, debugPage, "ButtonX2CoinClick", null, 0, 200);
        Btn("ButtonResetX2Speed", debugPage.Group, debugPage, "ButtonResetX2Speed", null, 0, 100);
        Btn("ButtonResetQuickBuy", debugPage.Group, debugPage, "ResetQuickBuyData", null, 0, 0);
        Btn("ButtonResetDaily", debugPage.Group, debugPage, "ButtonResetDaily", null, 0, -100);
        Btn("ButtonShowHide", debugPage.Group, debugPage, "ShowHideTopCenterBottom", null, 0, -200);
        Btn("ButtonResetData", debugPage.Group, debugPage, "ResetData", null, 0, -300);
        var activeDebug = Add<ActiveDebug>(debugSwitch);
        activeDebug.prefab = World("Report", prefabs.transform);

        // Pools: drag ghosts, UI effects, coin and gem effects, world effects.
        var selects = Add<SelectObjectController>(Obj("SelectObjects", canvas));
        var ghost = Obj("SelectObject", selects.gameObject, 0, 0, 160, 90);
        Add<SelectObject>(ghost).Render = Add<Image>(ghost);
        selects.SelectObjPrefab = ghost;

        var uiPool = Add<UiPool>(Obj("UiPool", canvas));
        var merge = Obj("MergeAnim", uiPool.gameObject);
        var mergeAnim = Add<MergeAnimObj>(merge);
        Set(mergeAnim, "_ani", Anim(merge, "Merge", "0.5"));
        Set(mergeAnim, "_img1", Img("Car1", merge, null, -60, 0));
        Set(mergeAnim, "_img2", Img("Car2", merge, null, 60, 0));
        uiPool.MergeAnimObj = merge.transform;
        var box = Obj("Box", uiPool.gameObject, 0, 0, 150, 150);
        var boxScript = Add<BoxScript>(box);
        Set(boxScript, "box1", Spr("Box"));
        Set(boxScript, "box2", Spr("UfoBox"));
        boxScript.Img = Add<Image>(box);
        boxScript.Anim = Anim(box, "Drop", "0.3", "Idle", "1");
        uiPool.BoxObj = box.transform;
        var light = Img("MergeLight", uiPool.gameObject, "MergeLight", 0, 0, 250, 250).gameObject;
        Set(Add<AutoDespawnUiEffect>(light), "_liveTime", 1f);
        Add<AutoRotate>(light);
        uiPool.MergeEffectLight = light.transform;

        var effects = Add<EffectController>(new GameObject("Effects"));
        Set(effects, "_coinEffect", Effect("CoinEffect", prefabs));
        Set(effects, "_coinEffect2", Effect("CoinEffect2", prefabs));
        Set(effects, "_gemEffect", Effect("GemEffect", prefabs));
        Set(effects, "_expEffect", Effect("ExpEffect", prefabs));
        Set(effects, "_menuCoinIconTrans", coinIcon.transform);
        Set(effects, "_menuGemIconTrans", gemIcon.transform);
        Set(effects, "_menuExpIconTrans", expIcon.transform);

        var effectPool = Add<EffectPool>(new GameObject("EffectPool"));
        var tap = Effect("TapEffect", prefabs).gameObject;
        Set(Add<AutoDespawnEffect>(tap), "_liveTime", 0.5f);
        effectPool.TapEffect = tap;
        var x2Text = World("X2Text", prefabs.transform);
        Renderer(x2Text, "X2Text");
        Add<X2TextEffect>(x2Text);
        Add<AutoDespawnEffect>(x2Text);
        effectPool.X2TextEffect = x2Text;
        var superCar = World("SuperCar", prefabs.transform);
        var animation = Add<SpriteAnimation>(superCar);
        Set(animation, "_render", Renderer(superCar, "SuperCar0"));
        for (int i = 0; i < 3; i++) animation.Sprites.Add(Spr("SuperCar" + i));
        Add<AutoDespawnEffect>(superCar);
        effectPool.EffectSuperCar = superCar;
    }

    static Transform Effect(string name, GameObject prefabs)
    {
        var go = World(name, prefabs.transform);
        Renderer(go, name);
        Add<ParticleSystem>(go);
        return go.transform;
    }

    static T Page<T>(GameObject canvas, string name) where T : PageBase
    {
        var page = Add<T>(Obj(name, canvas, 0, 0, 1080, 1920));
        page.IsCountPopup = true;
        Btn("ButtonQuit", page.gameObject, page, "ButtonQuitClick", null, 450, 800);
        return page;
    }

    /// <summary>A tab strip under the page: one button per tab, one content object per tab.</summary>
    static TabController Tabs(GameObject page, params string[] names)
    {
        var strip = Obj("Tabs", page, 0, 700, 1000, 100);
        var tabs = Add<TabController>(strip);
        tabs.SelectedSprite = Spr("TabSelected");
        tabs.DeselectedSprite = Spr("Tab");
        for (int i = 0; i < names.Length; i++)
        {
            tabs.ObjTabs.Add(Btn("Tab" + names[i], strip, null, null, null, -300 + 300 * i, 0).gameObject);
            tabs.ContentTabs.Add(Obj(names[i], page, 0, -100, 1000, 1400));
        }
        return tabs;
    }

    /// <summary>A list: child 0 of the group holds the ScrollRect, its Content holds the row template.</summary>
    static GameObject List(GameObject group, string template, out Transform container)
    {
        var scroll = Obj("Scroll", group, 0, 0, 1000, 1400);
        var content = Obj("Content", scroll, 0, 0, 1000, 1400);
        Add<ScrollRect>(scroll).content = (RectTransform)content.transform;
        container = content.transform;
        return Obj(template, content, 0, 0, 1000, 200);
    }

    static ShopPage ShopPage(GameObject canvas)
    {
        var page = Page<ShopPage>(canvas, "ShopPage");
        page.TabController = Tabs(page.gameObject, "Cars", "Boost", "Backgrounds");

        var cars = Add<CarShopGroup>(page.TabController.ContentTabs[0]);
        var row = List(cars.gameObject, "CarShopItem", out var carContainer);
        var scroll = carContainer.parent.gameObject;
        // The content grows down from the top of the list as rows are added.
        var content = (RectTransform)carContainer;
        content.pivot = content.anchorMin = content.anchorMax = new Vector2(0.5f, 1);
        content.anchoredPosition = Vector2.zero;
        Add<ContentSizeFitter>(carContainer.gameObject);
        Add<VerticalLayoutGroup>(carContainer.gameObject);
        var hidden = Add<ScrollContentHidden>(scroll);
        hidden.Scroll = scroll.GetComponent<ScrollRect>();
        hidden.Container = (RectTransform)carContainer;
        hidden.TopY = 7;
        hidden.BottomY = -7;
        Set(cars, "_carShopItemPrefab", row);
        Set(cars, "_carsContainer", carContainer);
        cars.CommingSoon = Txt("CommingSoon", carContainer.gameObject, "COMING SOON").transform;
        var item = Add<CarShopItem>(row);
        Set(item, "_txtName", Txt("Name", row, "", -200, 50));
        Set(item, "_txtLevel", Txt("Level", row, "", -450, 50));
        Set(item, "_imgIcon", Img("Icon", row, null, -350, 0));
        Set(item, "_imgIncomeProgress", Img("IncomeProgress", row, "IncomeBar", -100, -50, 300, 20));
        var coin = Btn("ButtonCoin", row, null, null, null, 350, 0);
        Set(item, "_txtGoldValue", Txt("Price", coin.gameObject));
        Set(item, "_buttonCoin", coin);
        var gem = Btn("ButtonGem", row, null, null, null, 350, 0);
        Set(item, "_txtGemValue", Txt("Price", gem.gameObject));
        Set(item, "_buttonGem", gem);
        Set(item, "_buttonFree", Btn("ButtonFree", row, null, null, null, 350, 0));
        Set(item, "_buttonUnlock", Btn("ButtonUnlock", row, null, null, null, 350, 0));

        var boost = page.TabController.ContentTabs[1];
        Add<BoostShopGroup>(boost);
        SlotRow<RunningSlotItem>(boost, "DriverSlots", 300);
        SlotRow<ParkingSlotItem>(boost, "ParkingLots", 0);

        var bgs = Add<BackgroundShopGroup>(page.TabController.ContentTabs[2]);
        var bgRow = List(bgs.gameObject, "BackgroundItem", out var bgContainer);
        Set(bgs, "_bgShopItemPrefab", bgRow);
        Set(bgs, "_bgContainer", bgContainer);
        var bgItem = Add<BackgroundShopItem>(bgRow);
        bgItem.ImgBackground = Add<Image>(bgRow);
        bgItem.ImgBackground.sprite = Spr("BackgroundRow");
        bgItem.ImgIcon = Img("Icon", bgRow, null, -300, 0);
        bgItem.TxtName = Txt("Name", bgRow, "", 0, 50);
        bgItem.ObjHoiCham = Img("QuestionMark", bgRow, "QuestionMark", -300, 0).gameObject;
        bgItem.ObjHoiCham.SetActive(false);
        var buy = Btn("BtnBuy", bgRow, null, null, null, 350, 0);
        bgItem.TxtGemPrice = Txt("Price", buy.gameObject);
        bgItem.BtnBuy = buy.gameObject;
        bgItem.BtnUse = Btn("BtnUse", bgRow, null, null, null, 350, 0).gameObject;
        bgItem.Used = Txt("Used", bgRow, "USED", 350, 0).gameObject;
        bgItem.Lock = Img("Lock", bgRow, "Lock", 350, 0).gameObject;
        return page;
    }

    static void SlotRow<T>(GameObject parent, string name, float y) where T : SlotItemBase
    {
        var row = Obj(name, parent, 0, y, 1000, 250);
        var item = Add<T>(row);
        Set(item, "_txtNumber", Txt("Number", row, "", -200, 0));
        Set(item, "_imgProgress", Img("Progress", row, "SlotProgress", -200, -50, 300, 20));
        var buy = Btn("BtnBuy", row, item, "OnButtonBuyClick", null, 350, 0);
        item.TxtPrice = Txt("Price", buy.gameObject);
        Txt("BtnMax", row, "MAX", 350, 0).gameObject.SetActive(false);
    }

    static GloryPage GloryPage(GameObject canvas)
    {
        var page = Page<GloryPage>(canvas, "GloryPage");
        page.TabController = Tabs(page.gameObject, "Achievements", "Missions", "Daily");

        var achievements = Add<AchievementsGroup>(page.TabController.ContentTabs[0]);
        var aRow = List(achievements.gameObject, "AchievementItem", out var aContainer);
        Set(achievements, "_achievementItemPrefab", aRow);
        Set(achievements, "_achievementsContainer", aContainer);
        var aItem = Add<AchievementItem>(aRow);
        Set(aItem, "_txtName", Txt("Name", aRow, "", -200, 50));
        Set(aItem, "_txtContent", Txt("Content", aRow, "", -200, -20));

        var missions = Add<MissionsGroup>(page.TabController.ContentTabs[1]);
        var mRow = List(missions.gameObject, "MissionItem", out var mContainer);
        Set(missions, "_missionItemPrefab", mRow);
        Set(missions, "_missionContainer", mContainer);
        var mItem = Add<MissionItem>(mRow);
        Set(mItem, "_txtContent", Txt("Content", mRow, "", -200, 50));
        Set(mItem, "_imgProgress", Img("Progress", mRow, "MissionBar", -200, -50, 300, 20));
        var normal = Btn("ButtonClaim", mRow, mItem, "ButtonClaimClick", null, 350, 0).gameObject;
        Set(mItem, "_objNormal", normal);
        Set(mItem, "_txtReward", Txt("Reward", normal));
        var processing = Img("Processing", mRow, "MissionProcessing", 350, 0).gameObject;
        Set(mItem, "_objProcessing", processing);
        Set(mItem, "_txtReward2", Txt("Reward", processing));
        Set(mItem, "_objClaimed", Txt("Claimed", mRow, "CLAIMED", 350, 0).gameObject);

        var daily = Add<DailyGroup>(page.TabController.ContentTabs[2]);
        page.DailyGroup = daily;
        var dRow = List(daily.gameObject, "DailyQuestItem", out var dContainer);
        Set(daily, "_dailyItemPrefab", dRow);
        Set(daily, "_dailyContainer", dContainer);
        var dItem = Add<DailyQuestItem>(dRow);
        Set(dItem, "_txtContent", Txt("Content", dRow, "", -200, 50));
        Set(dItem, "_imgProgress", Img("Progress", dRow, "DailyBar", -200, -50, 300, 20));
        Set(dItem, "_objClaim", Btn("ButtonClaim", dRow, null, null, null, 350, 0).gameObject);
        var skip = Btn("ButtonSkip", dRow, null, null, null, 350, 0);
        Set(dItem, "_objSkip", skip.gameObject);
        Set(dItem, "_txtGemPrice", Txt("Price", skip.gameObject));
        Set(dItem, "_objChecked", Img("Checked", dRow, "Checked", 350, 0).gameObject);
        var merges = new List<GameObject>();
        for (int i = 0; i < 5; i++)
        {
            var marker = Img("Title" + i, daily.gameObject, "TitleOff", -400 + 200 * i, 650).gameObject;
            Img("On", marker, "TitleOn");
            merges.Add(marker);
        }
        Set(daily, "_itemsMerges", merges);
        var gift = Btn("ButtonBigGift", daily.gameObject, daily, "ButtonClaimGiftClick", null, 0, -600);
        Anim(gift.gameObject, "Shake", "1");
        Img("Checked", gift.gameObject, "Checked");
        Set(daily, "_objBtnBigGift", gift.gameObject);
        Set(daily, "_bigGiftContent", Txt("GiftContent", daily.gameObject, "BIG GIFT", 0, -500).gameObject);
        daily.GiftSprite = Spr("Gift");

        var confirm = Obj("ConfirmSkip", page.gameObject, 0, 0, 800, 400);
        Txt("Text", confirm, "SKIP FOR 1 GEM?");
        Btn("ButtonYes", confirm, daily, "ButtonYesConfirm", null, -150, -100);
        Btn("ButtonNo", confirm, daily, "ButtonCloseConfirm", null, 150, -100);
        page.ConfirmSkip = confirm;
        return page;
    }

    static UnlockPage UnlockPage(GameObject canvas)
    {
        var page = Page<UnlockPage>(canvas, "UnlockPage");
        Set(page, "_img1", Img("Car1", page.gameObject, null, -200, 200));
        Set(page, "_img2", Img("Car2", page.gameObject, null, 200, 200));
        Set(page, "_img3", Img("NewCar", page.gameObject, null, 0, 0));
        var anim = Obj("Anim", page.gameObject);
        Set(page, "_anim1", Anim(anim, "Merge", "1.5"));
        page.NextCarObj = Obj("NextCar", page.gameObject, 0, -300);
        Set(page, "_imgNextCar", Img("Icon", page.NextCarObj, "NextCar"));
        Set(page, "ImgIncomeProgress", Img("IncomeProgress", page.gameObject, "IncomeBar", 0, -150, 400, 30));
        Btn("ButtonShare", page.gameObject, page, "ButtonShareClick", null, 0, -600);
        return page;
    }

    static OfflineEarningPage OfflineEarningPage(GameObject canvas)
    {
        var page = Page<OfflineEarningPage>(canvas, "OfflineEarningPage");
        Set(page, "_txtValue", Txt("Value", page.gameObject, "", 0, 200));
        Btn("ButtonX2", page.gameObject, page, "ButtonX2Click", null, -200, -200);
        Btn("ButtonX3", page.gameObject, page, "ButtonX3Click", null, 200, -200);
        return page;
    }

    static ConfigurationPage ConfigurationPage(GameObject canvas)
    {
        var page = Page<ConfigurationPage>(canvas, "ConfigurationPage");
        page.GroupCoinGem = Obj("CoinGem", page.gameObject);
        page.ImgConfigurationIcon = Img("Icon", page.GroupCoinGem, null, 0, 200);
        page.TxtCoinValue = Txt("Coin", page.GroupCoinGem, "", -150, 0);
        page.TxtGemValue = Txt("Gem", page.GroupCoinGem, "", 150, 0);
        page.GroupBackground = Obj("Background", page.gameObject);
        page.ImgConfigurationIcon2 = Img("Icon", page.GroupBackground, null, 0, 200);
        Btn("ButtonConfirm", page.gameObject, page, "ButtonConfigurationConfirmClick", null, 0, -300);
        return page;
    }

    static X2SpeedPage X2SpeedPage(GameObject canvas)
    {
        var page = Page<X2SpeedPage>(canvas, "X2SpeedPage");
        page.X2SpeedProgress = Img("Progress", page.gameObject, "X2Bar", 0, 200, 600, 40);
        page.TxtProgress = Txt("Time", page.gameObject, "", 0, 100);
        Btn("ButtonReward", page.gameObject, page, "ButtonRewardClick", null, -200, -200);
        Btn("ButtonGem", page.gameObject, page, "ButtonGemClick", null, 200, -200);
        return page;
    }

    static RatePopup RatePopup(GameObject canvas)
    {
        var page = Page<RatePopup>(canvas, "RatePopup");
        var rate = Obj("RateGroup", page.gameObject);
        Txt("Text", rate, "DO YOU ENJOY THE GAME?");
        Btn("ButtonYes", rate, page, "ButtonYesClick", null, -200, -200);
        Btn("ButtonNotReady", rate, page, "ButtonNotReadyClick", null, 200, -200);
        Set(page, "_rateGroup", rate);
        var rate2 = Obj("RateGroup2", page.gameObject);
        Btn("ButtonRateOk", rate2, page, "ButtonRateOkClick", null, -200, -200);
        Btn("ButtonNoThanks", rate2, page, "ButtonNoThankClick", null, 200, -200);
        Set(page, "_rateGroup2", rate2);
        var feedback = Obj("FeedbackGroup", page.gameObject);
        var email = Add<InputField>(Obj("Email", feedback, 0, 200, 800, 80));
        var content = Add<InputField>(Obj("Feedback", feedback, 0, 0, 800, 300));
        Set(page, "_email", email);
        Set(page, "_feedbackContent", content);
        page.Content = content;
        page.BtnSend = Btn("BtnSend", feedback, page, "ButtonSendClick", null, 0, -250);
        Btn("ButtonFacebook", feedback, page, "ButtonFacebookClick", null, 0, -400);
        Set(page, "_feedbackGroud", feedback);
        Set(page, "_objSending", Txt("Sending", page.gameObject, "SENDING...").gameObject);
        return page;
    }

    static LevelUpPopup LevelUpPopup(GameObject canvas)
    {
        var page = Page<LevelUpPopup>(canvas, "LevelUpPopup");
        Set(page, "_txtLevel", Txt("Level", page.gameObject, "", 0, 200));
        Set(page, "_txtGold", Txt("Gold", page.gameObject, "", -150, 0));
        Set(page, "_txtGem", Txt("Gem", page.gameObject, "", 150, 0));
        return page;
    }

    static ShopIAP ShopIAP(GameObject canvas)
    {
        var page = Page<ShopIAP>(canvas, "ShopIAP");
        page.TapController = Tabs(page.gameObject, "Gems", "Deals");
        var gems = Add<GemShop>(page.TapController.ContentTabs[0]);
        var row = List(gems.gameObject, "GemItem", out var container);
        Set(gems, "_prefab", row);
        Set(gems, "_container", container);
        var item = Add<GemShopItem>(row);
        Set(item, "_txtName", Txt("Name", row, "", -200, 50));
        Set(item, "_txtValue", Txt("Value", row, "", -200, -20));
        Set(item, "_imgIcon", Img("Icon", row, null, -400, 0));
        var buy = Btn("ButtonBuy", row, null, null, null, 350, 0);
        Set(item, "_btnBuy", buy);
        Set(item, "_txtPrice", Txt("Price", buy.gameObject));

        var deals = page.TapController.ContentTabs[1];
        var removeAds = Add<ButtonRemoveAds>(Obj("RemoveAds", deals, 0, 300, 1000, 250));
        var buyRemove = Btn("ButtonBuy", removeAds.gameObject, null, null, null, 350, 0);
        Set(removeAds, "_btn", buyRemove);
        Set(removeAds, "_txtPrice", Txt("Price", buyRemove.gameObject));
        Set(removeAds, "_btnRestore", Btn("ButtonRestore", removeAds.gameObject, null, null, null, 350, -100));
        var watch = Add<WatchAdsGetGem>(Obj("WatchAds", deals, 0, 0, 1000, 250));
        watch.Btn = Btn("ButtonWatch", watch.gameObject, null, null, null, 350, 0);
        return page;
    }

    static OptionUp2Level OptionUp2Level(GameObject canvas)
    {
        var page = Page<OptionUp2Level>(canvas, "OptionUp2Level");
        Set(page, "_anim", Anim(Obj("Anim", page.gameObject), "Show", "1"));
        Set(page, "Car1", Img("Car1", page.gameObject, null, -200, 200));
        Set(page, "Car2", Img("Car2", page.gameObject, null, 200, 200));
        Btn("ButtonGem", page.gameObject, page, "ButtonGemClick", null, -200, -200);
        Btn("ButtonVideo", page.gameObject, page, "ButtonVideoClick", null, 200, -200);
        return page;
    }

    static UFOPage UFOPage(GameObject canvas)
    {
        var page = Page<UFOPage>(canvas, "UFOPage");
        page.TxtDescription = Txt("Description", page.gameObject, "", 0, 300);
        page.Gr1 = Img("Combo", page.gameObject, "ComboReward").gameObject;
        page.Gr2 = Img("Boxes", page.gameObject, "BoxReward").gameObject;
        page.Spr1 = Spr("ComboReward");
        page.Spr2 = Spr("BoxReward");
        Btn("ButtonGem", page.gameObject, page, "ButtonGemClick", null, -200, -200);
        Btn("ButtonReward", page.gameObject, page, "ButtonRewardClick", null, 200, -200);
        return page;
    }

    static QuickSlotBuy QuickSlotBuy(GameObject canvas)
    {
        var page = Page<QuickSlotBuy>(canvas, "QuickSlotBuy");
        page.TxtContent = Txt("Content", page.gameObject, "", 0, 200);
        page.TxtPrice = Txt("Price", page.gameObject);
        Btn("ButtonBuy", page.gameObject, page, "ButtonBuy", null, 0, -200);
        return page;
    }

    static PlayerInfor PlayerInfor(GameObject canvas)
    {
        var page = Page<PlayerInfor>(canvas, "PlayerInfor");
        // This page animates in and out, as a page's Animator with Show and Hide states does.
        Anim(page.gameObject, "Show", "0.3", "Hide", "0.3");
        page.TabController = Tabs(page.gameObject, "Career", "Settings");
        var career = Add<CareerPopup>(page.TabController.ContentTabs[0]);
        career.Avatar = Img("Avatar", career.gameObject, "Avatar", 0, 400);
        career.TxtPlayerName = Txt("Name", career.gameObject, "PLAYER", 0, 250);
        career.TxtLevel = Txt("Level", career.gameObject, "", 0, 150);
        career.TxtIncome = Txt("Income", career.gameObject, "", 0, 50);
        career.TxtRanking = Txt("Ranking", career.gameObject, "", 0, -50);
        var settings = Add<SettingPopup>(page.TabController.ContentTabs[1]);
        settings.BgmSlider = Add<Slider>(Obj("Music", settings.gameObject, 0, 300, 600, 40));
        settings.SfxSlider = Add<Slider>(Obj("Sound", settings.gameObject, 0, 150, 600, 40));
        settings.OnOffButtonReduceAnimation = Switch(settings.gameObject, "ReduceAnimation", 0);
        settings.OnOffButtonNotification = Switch(settings.gameObject, "Notification", -150);
        return page;
    }

    static OnOffButton Switch(GameObject parent, string name, float y)
    {
        var go = Obj(name, parent, 0, y, 200, 80);
        var button = Add<OnOffButton>(go);
        button.Bg = Add<Image>(go);
        button.Bg.sprite = Spr("Switch");
        Add<Button>(go);
        // The knob is placed from the switch's left edge.
        button.Rect = (RectTransform)Img("Knob", go, "Knob", 0, 0, 80, 80).transform;
        button.Rect.pivot = button.Rect.anchorMin = button.Rect.anchorMax = new Vector2(0, 0.5f);
        button.OnCollor = new Color(0.3f, 0.8f, 0.3f);
        button.OffColor = new Color(0.5f, 0.5f, 0.5f);
        return button;
    }
}
