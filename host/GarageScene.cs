/*
 * Builds the garage scene's object tree in code with Build's helpers. Create makes the gesture
 * host, the garage anchors, the camera rig and the SceneMainMenu controller, then the UI Root with
 * the top bar and one page per state, and hands the states and dialogs to the controller as
 * arrays. Each state builder creates the objects that state refers to, and Hub, CarShop and
 * Upgrade end with Build.Wire to fill whatever public references are still empty. The two arrow
 * buttons and the paint palette are made once and shared between states, so the builders must run
 * in the order Create calls them.
 */
using UnityEngine;

// Scene 5, the state-machine garage, as its scene file holds it: the garage's show and park positions, the
// camera with CameraMove and its paths, SceneMainMenu with the button bus (UIEventManager), and the interface:
// the top bar, the car arrows, one object per state and the two dialogs. A state's object is hidden until it
// is entered, but the paint state's, which its code never shows: its palette panel opens with the paint
// buttons (the scene's button wiring; the state's Exit closes it). Buttons are UITopButtons named as the
// states compare them, with a sprite of their own name, so that `show` names what can be tapped.
public static class GarageScene
{
    /// <summary>
    /// The controller gets its configs and anchors before any UI exists. Positions are set after
    /// Obj has parented each anchor, so they are world coordinates: the show spot lies 16 units
    /// along x and 15 along z from the create spot.
    /// </summary>
    public static void Create(XGameConfigs configs)
    {
        Build.Obj("FingerGestures").AddComponent<FingerGestures>();
        Transform garage = Build.Obj("Garage").transform;
        SceneMainMenu scene = Build.Obj("SceneMainMenu").AddComponent<SceneMainMenu>();
        scene.gameObject.AddComponent<UIEventManager>();
        scene.xGameConfigs = configs;
        scene.carShowPos = Build.Obj("CarShowPos", garage);
        scene.carShowPos.transform.position = new Vector3(446f, 73f, 265f);
        scene.carCreatePos = Build.Obj("CarCreatePos", garage);
        scene.carCreatePos.transform.position = new Vector3(430f, 73f, 250f);
        scene.carBodyCubeMapGarage = new Cubemap { name = "Garage" };
        scene.cameraMove = GarageCamera(garage);

        Transform ui = Build.Obj("UI Root").transform;
        TopBar(ui);
        // The arrows are made once, hidden, and handed to both the paint and car shop states, so
        // both states drive the same two objects.
        GameObject pre = Top(ui, "btPre"), next = Top(ui, "btNext");
        pre.SetActive(false);
        next.SetActive(false);
        // Paint is built before the states array because Hub and CarShop need its panelPalette for
        // their paint buttons. It then takes slot 3 of the eight states.
        UIViewCarState paint = Paint(ui, pre, next);
        scene.states = new UIState[] { Hub(ui, paint.panelPalette), CarShop(ui, pre, next, paint.panelPalette), Upgrade(ui), paint, Career(ui), Shop(ui), Achievements(ui), Demo(ui) };
        // The two dialogs are named and captioned after the DialogName constants of
        // DailyBonusManager and DialogSettings.
        scene.dialogs = new[] { Dialog(ui, DailyBonusManager.DialogName), Dialog(ui, DialogSettings.DialogName) };
    }

    /// <summary>
    /// Puts the motion, orbit and tap components on the camera object itself and the fade on a
    /// child. Two From/To paths go under the garage.
    /// </summary>
    static CameraMove GarageCamera(Transform garage)
    {
        GameObject go = Build.Obj("Main Camera");
        go.AddComponent<Camera>();
        CameraMove cam = go.AddComponent<CameraMove>();
        cam.cameraMoveTween = go.AddComponent<MoveTween>();
        cam.cameraTBOrbit = go.AddComponent<TBOrbit>();
        cam.cameraTapRecognizer = go.AddComponent<TapRecognizer>();
        cam.cameraFadeShader = Build.Child<BlackFadeInOutShader>(go.transform, "Fade");
        cam.cameraPaths = new CameraPath[2];
        // Worked through: path 0 runs from (444,74,269) to (442,74.5,268), and path 1 from
        // (442,74,269) to (442,75.5,268).
        for (int i = 0; i < cam.cameraPaths.Length; i++)
        {
            Transform path = Build.Obj("CameraPath" + i, garage).transform;
            cam.cameraPaths[i] = new CameraPath { path = new[] { Build.Obj("From", path).transform, Build.Obj("To", path).transform } };
            cam.cameraPaths[i].path[0].position = new Vector3(444f - 2 * i, 74f, 269f);
            cam.cameraPaths[i].path[1].position = new Vector3(442f, 74.5f + i, 268f);
        }
        // Wire comes last, so it only creates objects for CameraMove references still null; the
        // ones assigned above are skipped.
        return Build.Wire(cam);
    }

    // The counters sit on the coin and gold buttons.
    static void TopBar(Transform ui)
    {
        // The bar's in and out clips are 0.3-second clips registered under their own names.
        UITopBar bar = Build.Child<UITopBar>(ui, "UITopBar");
        Clips(bar.gameObject.AddComponent<Animation>(), "UITopIn", "UITopOut");
        Transform t = bar.transform;
        // Each counter is a CoinAdder on a child of its button and gets a UILabel next to it. The
        // achievement button is made for its name only and is kept in no field.
        bar.textCoin = Build.Child<CoinAdder>(Top(t, "ui_TopMenu_Coin").transform, "textCoin");
        bar.textGold = Build.Child<CoinAdder>(Top(t, "ui_TopMenu_Gold").transform, "textGold");
        bar.textCoin.gameObject.AddComponent<UILabel>();
        bar.textGold.gameObject.AddComponent<UILabel>();
        Top(t, "ui_TopMenu_Achievement");
        bar.buttonSetting = Top(t, "ui_TopMenu_Setting");
        bar.buttonBack = Top(t, "btBack");
        bar.namePlayer = Build.Obj("namePlayer", t);
        bar.textNamePlayer = Build.Child<UILabel>(bar.namePlayer.transform, "textNamePlayer");
        bar.nameState = Build.Obj("nameState", t);
        bar.textNameState = Build.Child<UILabel>(bar.nameState.transform, "textNameState");
    }

    /// <summary>
    /// The hub's buttons go inside its animated container, and btPaint opens the shared palette.
    /// Wire then creates any still-empty reference as a child of the state's root, not of the
    /// container.
    /// </summary>
    static UIMainMenuState Hub(Transform ui, GameObject palette)
    {
        UIMainMenuState hub = State<UIMainMenuState>(ui, UIMainMenuState.StateName);
        Transform c = Container(hub.transform);
        foreach (string name in new[] { "CarShop", "btShop", "btUpgrade", "btModeCareer", "btMoreGame", "btDailyBonus" })
            Top(c, name);
        PaintButton(c, "btPaint", palette);
        return Build.Wire(hub);
    }

    // The first child is hidden at each Enter (the price container, which ChangeCar hides too). The lottery
    // page is there but hidden, and its button is not wired: ShowLottery would open a chest for nothing. The
    // debug page of the player's resources (gold, coins, experience, +10000 buttons) opens on btPlayerItem.
    static UICarShopState CarShop(Transform ui, GameObject pre, GameObject next, GameObject palette)
    {
        UICarShopState shop = State<UICarShopState>(ui, UICarShopState.StateName);
        // Created before the Container, so it is the state's first child, the one Enter hides.
        shop.priceContainer = Build.Obj("priceContainer", shop.transform);
        Transform c = Container(shop.transform);
        shop.buttonPre = pre;
        shop.buttonNext = next;
        shop.buttonEquip = Top(c, "btEquip");
        // Top adds no collider of its own, so the equip button gets one here.
        shop.buttonEquip.AddComponent<BoxCollider>();
        shop.buttonEquipText = Build.Child<UILabel>(shop.buttonEquip.transform, "buttonEquipText");
        shop.buttonBuy = Top(c, "btBuy");
        shop.buttonStart = Top(c, "btStart");
        shop.buttonClear = Top(c, "Clear");
        shop.buttonUpgrade = Top(c, "btUpgrade");
        shop.buttonPaint1 = PaintButton(c, "btPaint1", palette);
        shop.buttonPaint2 = PaintButton(c, "btPaint2", palette);
        // The jump-start and license buttons call the shop's race entries straight from their
        // UIButton click list.
        shop.buttonJumpStart = Button(c, "btJumpStart", shop.EnterJumpRace);
        shop.buttonLicense = Button(c, "btLicense", shop.EnterLicenseRace);
        shop.buttonLottery = Sprite(c, "btLottery");
        Button(c, "btPlayerItem", shop.ShowPlayerItem);
        shop.carPrice = Build.Child<UILabel>(c, "carPrice");
        shop.carPriceType = Build.Child<UISprite>(c, "carPriceType");
        shop.LevelSelect = Build.Child<UIPopupList>(c, "LevelSelect");
        shop.LevelSelect.value = "Level1";
        shop.Lo = Build.Child<UILottery>(shop.transform, "LotteryPage");
        shop.Lo.gameObject.SetActive(false);
        // With arrayLength 2, each array reference of the resources page gets two children, named
        // after the field with 0 and 1 appended. Each single reference gets one child.
        shop.PRes = Build.Wire(Build.Child<UIPlayerResources>(shop.transform, "PlayerResources"), 2);
        Button(shop.PRes.transform, "AddMoney", shop.PRes.AddMoney);
        Button(shop.PRes.transform, "AddCoin", shop.PRes.AddCoin);
        // Wire runs last, so only the references left empty above are created, under the shop's
        // root.
        return Build.Wire(shop);
    }

    // Parts 0-3: engine, suspension, transmission, nitro; each with its level, time and speed-up button.
    static UICarUpgradeState Upgrade(Transform ui)
    {
        UICarUpgradeState up = State<UICarUpgradeState>(ui, UICarUpgradeState.StateName);
        // This container exists only for the state's in/out animation. The part rows get a second
        // animated Container nested under a "parts" object.
        Container(up.transform);
        Transform parts = Container(Build.Obj("parts", up.transform).transform);
        string[] names = { "Engine", "Suspension", "Transmission", "Nitro" };
        up.carParts = new Transform[names.Length];
        // carParts[i] follows the names order, so carParts[2] is the Transmission row.
        for (int i = 0; i < names.Length; i++)
        {
            // Each row is the part's own sprite, two labels and a speed-up sprite that holds its
            // own label and icon.
            Transform part = up.carParts[i] = Sprite(parts, names[i]).transform;
            Build.Child<UILabel>(part, "level");
            Build.Child<UILabel>(part, "time");
            Transform speedUp = Sprite(part, "buttonSpeedup").transform;
            Build.Child<UILabel>(speedUp, "Label");
            Build.Child<UISprite>(speedUp, "Sprite");
        }
        return Build.Wire(up);
    }

    // The palette: its arrows and the strip of seven colour slots, each with its background, lock and price
    // tag (the button that buys the slot).
    static UIViewCarState Paint(Transform ui, GameObject pre, GameObject next)
    {
        UIViewCarState paint = Build.Child<UIViewCarState>(ui, UIViewCarState.StateName);
        paint.buttonPre = pre;
        paint.buttonNext = next;
        paint.panelPalette = Build.Obj("panelPalette", paint.transform);
        Transform palette = paint.panelPalette.transform;
        paint.buttonScrollPre = Top(palette, "btPalettePre");
        paint.buttonScrollNext = Top(palette, "btPaletteNext");
        paint.panelColorPalette = Build.Obj("panelColorPalette", palette);
        paint.buttonColors = new UISprite[7];
        for (int i = 0; i < paint.buttonColors.Length; i++)
        {
            // Top gives each slot its UISprite and UITopButton, and the UIButton is added
            // afterwards. buttonColors[i] keeps the slot's UISprite, so the seven slots run item0
            // to item6.
            GameObject item = Top(paint.panelColorPalette.transform, "item" + i);
            item.AddComponent<UIButton>();
            paint.buttonColors[i] = item.GetComponent<UISprite>();
            Sprite(item.transform, "bg");
            Sprite(item.transform, "lock");
            // The price tag is itself a Top button, with a currency sprite and a value label under
            // it.
            Transform price = Top(item.transform, "price").transform;
            Build.Child<UISprite>(price, "type");
            Build.Child<UILabel>(price, "value");
        }
        // The palette is hidden only after all its children exist. PaintButton's handler later
        // activates it with NGUITools.SetActive.
        paint.panelPalette.SetActive(false);
        return paint;
    }

    // The season title and mission buttons come from prefabs, one panel per season shown.
    static UIModeCareerState Career(Transform ui)
    {
        UIModeCareerState career = State<UIModeCareerState>(ui, UIModeCareerState.StateName);
        Container(career.transform);
        // Only the length is set here: five null slots. The title prefab's loop reads that length
        // to make bar0 to bar4.
        career.seasonCurrent = new UISprite[5];
        // Each Engine.Prefab call gets a lambda that adds children and components to the object it
        // is handed. The lambdas capture career.
        career.missionPanelPrefab = Engine.Prefab("missionPanel", panel =>
        {
            Transform title = Build.Obj("ui_careertitle_bg", panel.transform).transform;
            Top(title, "btSeasonPre");
            Top(title, "btSeasonNext");
            Build.Child<UILabel>(title, "name").text = "SEASON";
            for (int i = 0; i < career.seasonCurrent.Length; i++)
                Sprite(title, "bar" + i);
        });
        career.btMissionPrefab = Engine.Prefab("btMission", button =>
        {
            button.AddComponent<UISprite>();
            button.AddComponent<UIButton>();
            Build.Child<UILabel>(button.transform, "Label");
        });
        career.btMissionDetailPrefab = Engine.Prefab("btMissionDetail", card =>
        {
            card.AddComponent<UISprite>();
            card.AddComponent<UIButton>();
            Build.Child<UISprite>(card.transform, "image");
            Build.Child<UILabel>(Build.Obj("title", card.transform).transform, "Label");
            Transform stars = Build.Obj("stars", card.transform).transform;
            // Stars are numbered star1 to star5, unlike the zero-based names used elsewhere.
            for (int i = 1; i < 6; i++)
                Build.Child<UISprite>(stars, "star" + i);
        });
        // Returned without Wire, so only the references set above are filled.
        return career;
    }

    static UIShopState Shop(Transform ui)
    {
        UIShopState shop = State<UIShopState>(ui, UIShopState.StateName);
        Transform c = Container(shop.transform);
        shop.buttonShop = new Transform[6];
        // Makes six buttons, btShop0 to btShop5, stored in order in buttonShop, each with an image
        // sprite and a count label.
        for (int i = 0; i < shop.buttonShop.Length; i++)
        {
            Transform button = shop.buttonShop[i] = Top(c, "btShop" + i).transform;
            Build.Child<UISprite>(button, "image");
            Build.Child<UILabel>(button, "count");
        }
        return shop;
    }

    // One list item per task: its target, reward, progress and collect button.
    static UIAchievementState Achievements(Transform ui)
    {
        UIAchievementState list = State<UIAchievementState>(ui, UIAchievementState.StateName);
        list.uiScrollViewPanel = Build.Child<UIPanel>(Container(list.transform), "ScrollPanel");
        list.uiScrollView = Build.Child<UIScrollView>(list.uiScrollViewPanel.transform, "ScrollView");
        // Each list item carries UIDragScrollView, so dragging an item scrolls the view. Its
        // button is captioned COLLECT through a label on the button object itself.
        list.itemPrefab = Engine.Prefab("AchievementItem", item =>
        {
            item.AddComponent<UIDragScrollView>();
            foreach (string label in new[] { "Name", "Label", "count" })
                Build.Child<UILabel>(item.transform, label);
            Build.Child<UIButton>(item.transform, "button").gameObject.AddComponent<UILabel>().text = "COLLECT";
        });
        return list;
    }

    static UIDemoState Demo(Transform ui)
    {
        UIDemoState demo = State<UIDemoState>(ui, UIDemoState.StateName);
        Top(Container(demo.transform), "btDemo");
        return demo;
    }

    // A dialog page, captioned with its name.
    static GameObject Dialog(Transform ui, string name)
    {
        // Dialogs are bare labels directly under UI Root, captioned with their own name and
        // deactivated. The returned object is what scene.dialogs holds.
        UILabel dialog = Build.Child<UILabel>(ui, name);
        dialog.text = name;
        dialog.gameObject.SetActive(false);
        return dialog.gameObject;
    }

    static T State<T>(Transform ui, string name) where T : UIState
    {
        // Every state except paint comes through here: it is created under UI Root with the given
        // name and then deactivated.
        T state = Build.Child<T>(ui, name);
        state.gameObject.SetActive(false);
        return state;
    }

    // The animated container of a state, with the clips of GameHelper.PlayUICenterInOutAnimation.
    static Transform Container(Transform state)
    {
        // The container is an Animation component on its own child. The four clips are added under
        // the names given, each 0.3 seconds long.
        Animation container = Build.Child<Animation>(state, "Container");
        Clips(container, "UICenterIn", "UICenterOut", "UICenterInBack", "UICenterOutBack");
        return container.transform;
    }

    static void Clips(Animation animation, params string[] names)
    {
        // Each name is both the clip's name and its key in the Animation, so playing by that name
        // finds the clip.
        foreach (string name in names)
            animation.AddClip(new AnimationClip { name = name, length = 0.3f }, name);
    }

    static GameObject Sprite(Transform parent, string name)
    {
        UISprite sprite = Build.Child<UISprite>(parent, name);
        // The sprite uses the atlas entry named like the object; for example, Sprite(c, "btBuy")
        // draws "btBuy".
        sprite.spriteName = name;
        return sprite.gameObject;
    }

    static GameObject Top(Transform parent, string name)
    {
        // A Top button is Sprite plus UITopButton, with no UIButton and no collider.
        GameObject button = Sprite(parent, name);
        button.AddComponent<UITopButton>();
        return button;
    }

    static GameObject Button(Transform parent, string name, EventDelegate.Callback onClick)
    {
        // Unlike Build.Button, this helper adds neither a BoxCollider nor a caption label.
        GameObject button = Sprite(parent, name);
        button.AddComponent<UIButton>().onClick.Add(new EventDelegate(onClick));
        return button;
    }

    static GameObject PaintButton(Transform parent, string name, GameObject palette)
    {
        // The click only ever activates the palette. UITopButton is added as well, so the paint
        // button is named and tagged like the other top buttons.
        GameObject button = Button(parent, name, () => NGUITools.SetActive(palette, true));
        button.AddComponent<UITopButton>();
        return button;
    }
}
