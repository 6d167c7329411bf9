/*
 * Builds the main-menu scene in code: the audio, tutorial and gesture hosts, the showroom anchors
 * and fan, the menu camera, and UIMainMenuController with every page and pop-up it references.
 * Most pages come from Build.Page, which hides them and usually lets Build.Wire create their
 * inspector references. Buttons come from Build.Button or Build.On, which add the click handler, a
 * BoxCollider and, when missing, a caption label. Wire skips any field already filled. So a page
 * that needs references in particular places is built with arrayLength 0, or wired only after
 * those references are set by hand. Objects Wire put under a page's root are reparented afterwards
 * where they belong elsewhere.
 */
using System;
using UnityEngine;
using static Build;

// Scene 0, the main menu, as its scene file holds it: the sound and tutorial managers, the garage with its
// show and park positions and its fan, the menu camera, and the menu controller with its top bar, pages and
// the two pop-up layers. Pages start hidden; buttons run the handlers the scene wires them to and carry
// their own name as caption, so that `show` names what can be tapped.
public static class MenuScene
{
    public static void Create(XGameConfigs configs)
    {
        AudioController audio = Build.Obj("Audio").AddComponent<AudioController>();
        // There is one clip per AudioType value below Null_End. clips[i] is named after
        // (AudioType)i, which keeps the array index and the enum value aligned.
        audio.clips = new AudioClip[(int)AudioType.Null_End];
        for (int i = 0; i < audio.clips.Length; i++)
            audio.clips[i] = new AudioClip { name = ((AudioType)i).ToString(), length = 1f };
        Build.Obj("Tutorial").AddComponent<TutorialManager>();
        Build.Obj("FingerGestures").AddComponent<FingerGestures>();

        Transform garage = Build.Obj("Showroom").transform;
        GameObject show = Build.Obj("CarShowPos", garage);
        // These are world positions: the create spot is 16 units back on x and 13 along z from the
        // show spot, and the fan hangs 3 units up near the show spot.
        show.transform.position = new Vector3(201f, 0f, -108f);
        GameObject park = Build.Obj("CarCreatePos", garage);
        park.transform.position = new Vector3(185f, 0f, -95f);
        FanController fan = Build.Child<FanController>(garage, "CeilingFan");
        fan.transform.position = new Vector3(204f, 3f, -112f);

        UIMainMenuController menu = Build.Obj("MainMenu").AddComponent<UIMainMenuController>();
        Transform ui = menu.transform;
        menu.xGameConfigs = configs;
        // The camera's paths are parented under the showroom, so the showroom must exist first.
        menu.MainCam = MenuCamera(garage);
        menu.carShowPos = show;
        menu.carCreatePos = park;
        menu.fan = fan;
        menu.carBodyCubeMapGarage = new Cubemap { name = "Garage" };
        menu.UIBackGround = Build.Child<UITexture>(ui, "BackGround");
        menu.SaleArea = Build.Obj("SaleArea", ui);
        menu.SaleRemainingTime = Build.Child<UILabel>(menu.SaleArea.transform, "SaleRemainingTime");
        // Button here is Build.Button, through using static. It wires the click, adds a
        // BoxCollider and captions the button with its own name.
        Button(menu.SaleArea.transform, "Sale", menu.ShowSale);
        menu.TutorialPages = new[] { Hint(ui, "Hint0", "TAP THE GARAGE TO UPGRADE YOUR CAR"), Hint(ui, "Hint1", "COME BACK TOMORROW FOR MORE") };
        // The top bar is built with menu in hand, because its Setting and Back buttons call the
        // controller.
        menu.TopBar = TopBar(ui, menu);
        menu.TitlePage = Title(ui);
        menu.CarSelectPage = CarSelect(ui);
        menu.ShopPage = Shop(ui);
        menu.LevelSelectPage = LevelSelect(ui);
        menu.LotteryPage = Lottery(ui);
        menu.ExitPage = Exit(ui);
        menu.SecondLayer = SecondLayer(ui);
        menu.ThirdLayer = ThirdLayer(ui);
    }

    static MainMenuCamera MenuCamera(Transform garage)
    {
        GameObject go = Build.Obj("Main Camera");
        go.AddComponent<Camera>();
        MainMenuCamera cam = go.AddComponent<MainMenuCamera>();
        cam.cameraTBOrbit = go.AddComponent<TBOrbit>();
        // The orbit is limited to 4 to 8.5 units. The MoveTween starts disabled, and the
        // small-angle rotation swings between 125 and 140 at speed 1.
        cam.cameraTBOrbit.minDistance = 4f;
        cam.cameraTBOrbit.maxDistance = 8.5f;
        cam.cameraTapRecognizer = go.AddComponent<TapRecognizer>();
        cam.cameraMoveTween = go.AddComponent<MoveTween>();
        cam.cameraMoveTween.enabled = false;
        cam.smallrotate = go.AddComponent<CameraSmallAngleRotate>();
        cam.smallrotate.Angle1 = 125f;
        cam.smallrotate.Angle2 = 140f;
        cam.smallrotate.speed = 1f;
        cam.cameraFadeShader = Build.Child<BlackFadeInOutShader>(go.transform, "Fade");
        cam.cameraFadeShader.gameObject.SetActive(false);
        cam.cameraPaths = new CameraPath[2];
        // Worked through: path 0 runs from (198,1,-104) to (196,2,-103), and path 1 from
        // (195,1,-104) to (196,3,-101). Unlike the garage camera, no Wire follows, so only the
        // references set here are filled.
        for (int i = 0; i < cam.cameraPaths.Length; i++)
        {
            Transform path = Build.Obj("CameraPath" + i, garage).transform;
            cam.cameraPaths[i] = new CameraPath { path = new[] { Build.Obj("From", path).transform, Build.Obj("To", path).transform } };
            cam.cameraPaths[i].path[0].position = new Vector3(198f - 3 * i, 1f, -104f);
            cam.cameraPaths[i].path[1].position = new Vector3(196f, 2f + i, -103f + 2 * i);
        }
        return cam;
    }

    static UITopBarController TopBar(Transform ui, UIMainMenuController menu)
    {
        // Wire at depth 2 also fills the references of the components it creates. TopBars gets one
        // UITopBarNew, and that object's own empty references, VideoButton among them, exist by
        // the next line.
        UITopBarController bar = Build.Wire(Build.Child<UITopBarController>(ui, "TopBar"), 1, 2);
        UITopBarNew top = bar.TopBars[0];
        // On lets a UIButton that Wire already made take a handler and a collider, plus a caption
        // if it has no label.
        On(top.VideoButton, top.VideoPressed);
        Button(top.transform, "Setting", () => menu.ShowSecondLayerWindow(SecondLayerState.Setting));
        // BackButton is a GameObject that Wire created, so it needs a UIButton added before On can
        // hook up menu.Back.
        On(bar.BackButton.AddComponent<UIButton>(), menu.Back);
        return bar;
    }

    static UITitle Title(Transform ui)
    {
        // Page wires TitlePage one level deep, which is why RedPoint already exists when its
        // sprite is named below.
        UITitle title = Page<UITitle>(ui, "TitlePage");
        Transform t = title.transform;
        Button(t, "Play", title.GoToLevelSelect);
        Button(t, "Garage", title.GoToCarSelect);
        Button(t, "Shop", title.GoToShop);
        Button(t, "MoreGame", title.MoreGame);
        Button(t, "Fan", title.FanPressed);
        Button(t, "DeleteAllData", title.DeleteAllData);
        title.RedPoint.spriteName = "RedPoint";
        return title;
    }

    // The garage page: car info, with the paint and upgrade pages inside it, and the bottom bar whose button
    // groups show by ownership.
    static UICarSelect CarSelect(Transform ui)
    {
        // arrayLength 0 leaves the page unwired, so the bottom bar's buttons are placed first.
        // Wire(sel) later fills only the references still empty.
        UICarSelect sel = Page<UICarSelect>(ui, "CarSelectPage", 0);
        Transform bottom = (sel.Bottom = Build.Obj("Bottom", sel.transform)).transform;
        Transform buy = Build.Obj("BuyGroup", bottom).transform;
        // All three buy references name one button object.
        sel.BuyButton = sel.MoneyBuyButton = sel.GemBuyButton = Button(buy, "Buy", sel.BuyCar);
        sel.BuyCarCostTex = Build.Child<UISprite>(buy, "BuyCarCostTex");
        sel.BuyCarCostNum = Build.Child<UILabel>(buy, "BuyCarCostNum");
        Transform exchange = Build.Obj("ExchangeGroup", bottom).transform;
        sel.ExchangeButton = Button(exchange, "Exchange", sel.ExchangeCar);
        sel.ExchangeTex = Build.Child<UISprite>(exchange, "ExchangeTex");
        sel.ExchangeNum = Build.Child<UILabel>(exchange, "ExchangeNum");
        sel.UpgradeButton = Button(Build.Obj("UpgradeGroup", bottom).transform, "UpgradeCar", sel.GoToUpgradePage);
        // The background sprite goes on the button's own object, beside the caption label that
        // Build.Button added.
        sel.UpgradeButtonBG = sel.UpgradeButton.gameObject.AddComponent<UISprite>();
        sel.PaintButtonRelative = Build.Obj("PaintGroup", bottom);
        sel.PaintButton = Button(sel.PaintButtonRelative.transform, "Paint", sel.GoToPaintPage);
        sel.PaintButtonBG = sel.PaintButton.gameObject.AddComponent<UISprite>();
        sel.NextButton = Button(sel.transform, "Next", sel.Next);
        // This creates CarInfoPage, CarPaintPage and CarUpgradePage, used below, as children of
        // the page root, after the hand-placed references are in.
        Build.Wire(sel);

        // A second Wire fills the info page's own references, its car arrows included.
        UICarInfo info = Build.Wire(sel.CarInfoPage);
        On(info.PreCarButton, sel.PrePressed);
        On(info.NextCarButton, sel.NextPressed);
        Button(info.transform, "Fan", info.FanButtonPressed);

        UICarPaint paint = sel.CarPaintPage;
        paint.ColorSprite = new UISprite[5];
        for (int i = 0; i < paint.ColorSprite.Length; i++)
            paint.ColorSprite[i] = Button(paint.transform, "Color" + (i + 1), paint.ChangeColor).gameObject.AddComponent<UISprite>();
        paint.BuyColorButton = Button(paint.transform, "BuyColor", paint.BuyColor);
        Button(paint.transform, "Fan", paint.FanButtonPressed);

        UICarUpgrade up = sel.CarUpgradePage;
        // Set before Wire(up), so the upgrade page shares the existing info page rather than
        // getting a new one.
        up.CarInfoPage = info;
        Transform pick = (up.SelectUpgradePart = Build.Obj("SelectUpgradePart", up.transform)).transform;
        Button(pick, "Engine", up.GoToEnginePage);
        Button(pick, "Transmission", up.GoToTransmissionPage);
        Button(pick, "Suspension", up.GoToSuspensionPage);
        Button(pick, "Nitro", up.GoToNitroPage);
        // The rows are made before Wire(up), so Wire skips these array fields. For example, the
        // engine row is EngineStars0 to EngineStars4.
        up.EngineStars = Row<UISprite>(pick, "EngineStars", 5);
        up.TransmissionStars = Row<UISprite>(pick, "TransmissionStars", 5);
        up.SuspensionStars = Row<UISprite>(pick, "SuspensionStars", 5);
        up.NitroStars = Row<UISprite>(pick, "NitroStars", 5);
        Transform part = (up.UpgradeSelectedPart = Build.Obj("UpgradeSelectedPart", up.transform)).transform;
        up.UpgradeButton = Button(part, "UpgradePart", up.UpgradePressed);
        Button(part, "AddItemOne", up.AddItemOne);
        Button(part, "AddItemFive", up.AddItemFive);
        up.NowUpgradeStars = Row<UISprite>(part, "NowUpgradeStars", 5);
        up.NowUpgradeItemSprites = Row<UISprite>(part, "NowUpgradeItemSprites", 3);
        up.NowUpgradeItemNums = Row<UILabel>(part, "NowUpgradeItemNums", 3);
        up.ItemFrames = Row<UISprite>(part, "ItemFrames", 3);
        up.SweepGlow = Build.Child<UISprite>(part, "SweepGlow");
        // The glow slides from x -86 to 86, covering 172 units in 0.4. It starts disabled and
        // calls ResetSweeping when it finishes.
        up.SweepTweenPosition = up.SweepGlow.gameObject.AddComponent<TweenPosition>();
        up.SweepTweenPosition.enabled = false;
        up.SweepTweenPosition.duration = 0.4f;
        up.SweepTweenPosition.from = new Vector3(-86f, 0f, 0f);
        up.SweepTweenPosition.to = new Vector3(86f, 0f, 0f);
        up.SweepTweenPosition.onFinished.Add(new EventDelegate(up.ResetSweeping));
        Build.Wire(up);
        // Wire parented everything under up's root. The can-upgrade markers are then moved under
        // the part picker, and the selected-part widgets under the upgrade panel.
        foreach (Component c in new Component[] { up.EngineCanUpgrade, up.TransmissionCanUpgrade, up.SuspensionCanUpgrade, up.NitroCanUpgrade })
            c.transform.parent = pick;
        foreach (Component c in new Component[] { up.NowUpgradeSprite, up.TargetSprite, up.UpgradeCostTex, up.UpgradeCostNum, up.MaxLevel })
            c.transform.parent = part;
        return sel;
    }

    // The level grid, with the debug buttons that unlock every level or go straight into a race.
    static UILevelSelect LevelSelect(Transform ui)
    {
        UILevelSelect select = Page<UILevelSelect>(ui, "LevelSelectPage");
        // Page has already wired the level page, so LevelScrollView exists to hold the Grid.
        Build.Obj("Grid", select.LevelScrollView.transform);
        Transform t = select.transform;
        Button(t, "UnLockAllLevel", select.UnLockAllLevel);
        Button(t, "SetPlayedLevel", select.SetPlayedLevel);
        Button(t, "EnterJumpRace", select.EnterJumpRace);
        Button(t, "EnterScore", select.EnterScore);
        Button(t, "EnterSeg", select.EnterSeg);
        return select;
    }

    // The shop: a tab of cash packs, one of coin packs and one of chests and sale packs in a scroll view.
    static UIShop Shop(Transform ui)
    {
        // arrayLength 0 means the shop is never wired, so every reference below is placed by hand.
        UIShop shop = Page<UIShop>(ui, "ShopPage", 0);
        Transform t = shop.transform;
        shop.MoneyButtonBG = Button(t, "MoneyTab", shop.OpenMoneyPage).gameObject.AddComponent<UISprite>();
        shop.GemButtonBG = Button(t, "GemTab", shop.OpenGemPage).gameObject.AddComponent<UISprite>();
        shop.ChestButtonBG = Button(t, "ChestTab", shop.OpenChestPage).gameObject.AddComponent<UISprite>();
        Button(t, "ShopNext", shop.NextPressed);
        shop.MoneyPage = Build.Obj("MoneyPage", t);
        shop.GemPage = Build.Obj("GemPage", t);
        shop.ChestPage = Build.Obj("ChestPage", t);
        shop.ChestScrollView = Build.Child<UIScrollView>(shop.ChestPage.transform, "ChestScrollView");
        shop.ChestGrid = Build.Child<UIGrid>(shop.ChestScrollView.transform, "ChestGrid");
        Transform grid = shop.ChestGrid.transform;
        // Builds six money packs and six gem packs, AddMoney1 to AddMoney6 and AddGem1 to AddGem6,
        // all sharing one handler per tab.
        for (int i = 1; i <= 6; i++)
        {
            Button(shop.MoneyPage.transform, "AddMoney" + i, shop.AddMoney);
            Button(shop.GemPage.transform, "AddGem" + i, shop.AddGem);
        }
        // The three sale packs share BuySale, and each button object is also stored in its own
        // pack field.
        shop.BeginnerPack = Button(grid, "BuySale1", shop.BuySale).gameObject;
        shop.ToolsPack = Button(grid, "BuySale2", shop.BuySale).gameObject;
        shop.UpgradePack = Button(grid, "BuySale3", shop.BuySale).gameObject;
        for (int i = 1; i <= 3; i++)
        {
            Button(grid, "BuyChest" + i, shop.BuyChest);
            Button(grid, "Chest" + i, shop.GoToChestOpenScene);
        }
        return shop;
    }

    // The chest opening: an animated chest with lights, the reward and the full screen shine.
    static UILottery Lottery(Transform ui)
    {
        // arrayLength 3 gives each array reference of the page three children. Chest and
        // BreathGlow are GameObjects made by Wire, so their Animation is added here with a single
        // default clip.
        UILottery lottery = Page<UILottery>(ui, "LotteryPage", 3);
        lottery.Chest.AddComponent<Animation>().clip = new AnimationClip { name = "ChestOpen", length = 1.5f };
        lottery.BreathGlow.AddComponent<Animation>().clip = new AnimationClip { name = "Breath", length = 1f };
        // Both tweens are added disabled so they stay still until enabled.
        lottery.GalaxyYChest.gameObject.AddComponent<TweenRotation>().enabled = false;
        lottery.TapToContinue.gameObject.AddComponent<TweenAlpha>().enabled = false;
        lottery.FullScreenAlpha.enabled = false;
        lottery.FullScreenScale.enabled = false;
        // The reveal timings rise from 0.5 to 2: blue light on at 0.5, off at 1 together with the
        // yellow light, full-screen shine at 1.3, reward at 1.5 and the OK button at 2.
        lottery.ShowBlueLightTime = 0.5f;
        lottery.HideBlueLightTime = 1f;
        lottery.ShowYellowLightTime = 1f;
        lottery.FullScreenShineTime = 1.3f;
        lottery.ShowRewardTime = 1.5f;
        lottery.ShowOKButtonTime = 2f;
        lottery.TapToOpen.text = "TAP TO OPEN";
        lottery.TapToContinue.text = "TAP TO CONTINUE";
        // TapToOpen is already a UILabel, so On keeps its text and adds no second caption.
        On(lottery.TapToOpen.gameObject.AddComponent<UIButton>(), lottery.OpenChest);
        On(lottery.OKButton, lottery.Back);
        return lottery;
    }

    static UIExit Exit(Transform ui)
    {
        UIExit exit = Page<UIExit>(ui, "ExitPage");
        // Page has wired Title, RedPoint and the Yes, No and MoreGames buttons, so each only needs
        // its text or handler here.
        exit.Title.text = "EXIT THE GAME?";
        exit.RedPoint.spriteName = "RedPoint";
        On(exit.Yes, exit.YesPressed);
        On(exit.No, exit.NoPressed);
        On(exit.MoreGames, exit.MoreGamePressed);
        return exit;
    }

    static SecondLayerController SecondLayer(Transform ui)
    {
        SecondLayerController layer = Build.Child<SecondLayerController>(ui, "SecondLayer");
        Transform t = layer.transform;
        // Each layer's black mask starts hidden.
        layer.BlackMask = Build.Child<UISprite>(t, "BlackMask");
        layer.BlackMask.gameObject.SetActive(false);

        UISetting setting = layer.SettingPage = Page<UISetting>(t, "SettingPage");
        On(setting.GravityButton, setting.ChangeToGravity);
        On(setting.VirtualButton, setting.ChangeToButton);
        setting.ButtonControlLabel.text = "BUTTONS";
        setting.GravityControlLabel.text = "TILT";
        // The toggles report changes through onChange rather than a click.
        setting.MusicToggle.onChange.Add(new EventDelegate(setting.MusicChanged));
        setting.SoundToggle.onChange.Add(new EventDelegate(setting.SoundChanged));
        setting.NotifyToggle.onChange.Add(new EventDelegate(setting.NotifyChanged));
        Button(setting.transform, "SettingClose", setting.ClosePressed);
        Button(setting.transform, "Credit", setting.CreditPressed);
        Button(setting.transform, "FreeBuy", setting.FreeBuy);

        // DailyPage is made with Child rather than Page. That lets Links be set as a five-sprite
        // row first, so Wire(daily, 7) skips it and gives Buttons seven entries.
        UIDaily daily = layer.DailyPage = Build.Child<UIDaily>(t, "DailyPage");
        daily.Links = Row<UISprite>(daily.transform, "Links", 5);
        daily.gameObject.SetActive(false);
        Build.Wire(daily, 7);
        // Every day button gets the same handler.
        foreach (UIButton day in daily.Buttons)
            On(day, daily.RewardButtonClicked);
        daily.OpenAni.enabled = false;
        Button(daily.transform, "DailyClose", daily.ClosePressed);

        UINotEnough notEnough = layer.NotEnoughPage = Page<UINotEnough>(t, "NotEnoughPage");
        Button(notEnough.transform, "GoToShop", notEnough.NextPressed);
        Button(notEnough.transform, "Cancel", notEnough.CancelPressed);

        // With three sale pages, page 0 receives the time limit and the beginner-pack button, both
        // of which Wire had put under the sale root. The button's label then moves inside the
        // button.
        UISale sale = layer.SalePage = Page<UISale>(t, "SalePage", 3);
        sale.TimeLimitText.transform.parent = sale.SalePages[0].transform;
        sale.BeginnerPackButton.transform.parent = sale.SalePages[0].transform;
        sale.BeginnerPackButtonLabel.transform.parent = sale.BeginnerPackButton.transform;
        On(sale.BeginnerPackButton, sale.BuyPressed);
        // Pages 1 and 2 get new buy buttons. All three buy buttons call BuyPressed.
        Button(sale.SalePages[1].transform, "BuyTools", sale.BuyPressed);
        Button(sale.SalePages[2].transform, "BuyUpgrade", sale.BuyPressed);
        Button(sale.transform, "SaleClose", sale.ClosePressed);

        UIUnlockConfirm unlock = layer.UnlockPage = Page<UIUnlockConfirm>(t, "UnlockPage");
        On(unlock.ConfirmButton, unlock.ConfirmPressed);
        Button(unlock.transform, "UnlockCancel", unlock.CancelPressed);
        return layer;
    }

    static ThirdLayerController ThirdLayer(Transform ui)
    {
        ThirdLayerController layer = Build.Child<ThirdLayerController>(ui, "ThirdLayer");
        Transform t = layer.transform;
        layer.BlackMask = Build.Child<UISprite>(t, "BlackMask");
        layer.BlackMask.gameObject.SetActive(false);

        // arrayLength 3 with depth 2 gives Names three labels, matching the three titles below.
        // The BrickCarZone that Wire creates also gets its own references, such as GameOverLabel.
        UIStaff staff = layer.StaffPage = Page<UIStaff>(t, "StaffPage", 3, 2);
        string[] names = { "PRODUCER", "PROGRAMMER", "ARTIST" };
        // The loop runs over Names, so a larger arrayLength would index past the names array.
        for (int i = 0; i < staff.Names.Length; i++)
        {
            staff.Names[i].text = names[i];
            On(staff.Names[i].gameObject.AddComponent<UIButton>(), staff.NamePressed);
        }
        Button(staff.transform, "StaffClose", staff.ClosePressed);
        BrickCar brick = staff.BrickCarZone;
        brick.GameOverLabel.text = "GAME OVER";
        brick.HighScoreHint.text = "NEW HIGH SCORE";
        Button(brick.transform, "Left", brick.PlayerGoLeft);
        Button(brick.transform, "Right", brick.PlayerGoRight);
        Button(brick.transform, "Restart", brick.Restart);
        // Closing the brick game goes through the staff page, not the brick component.
        Button(brick.transform, "BrickClose", staff.CloseBrickZone);

        UIVideoReward video = layer.VideoRewardPage = Page<UIVideoReward>(t, "VideoRewardPage");
        Button(video.transform, "VideoClose", video.ClosePressed);
        return layer;
    }

    static T[] Row<T>(Transform parent, string name, int length) where T : Component
    {
        // Children are named name0 to name(length-1); for example, Row<UISprite>(pick,
        // "NitroStars", 5) gives NitroStars0 to NitroStars4. A length of 0 returns an empty array,
        // which a later Wire would treat as unfilled.
        T[] row = new T[length];
        for (int i = 0; i < length; i++)
            row[i] = Build.Child<T>(parent, name + i);
        return row;
    }

    static GameObject Hint(Transform parent, string name, string text)
    {
        // Hints are captioned with their text rather than their name, and start hidden.
        UILabel hint = Build.Child<UILabel>(parent, name);
        hint.text = text;
        hint.gameObject.SetActive(false);
        return hint.gameObject;
    }
}
