/*
 * Builds the pages and scenery around a race. NewPages makes the game-over, not-enough, daily,
 * chest, store and sale pages under a UI root and returns the four that scenes hold in a Pages
 * record; Race hands them to GameScene, and Jump hands them to JumpRaceManager. Race also rings
 * the track with walls, places the tutorial hint triggers and the seagull on given path nodes, and
 * registers the low-quality materials. JumpCar's model is cached by Prefabs under its own name.
 */
using UnityEngine;
using static Build;

// What a race scene holds for the race's end and around it: the pages (game over, chest, daily bonus,
// not-enough dialog, coin store, sale), the wall round the track, the tutorial's hint triggers and the
// scenery; and the jump-race scene (JumpRaceManager, the player's car on its start, the same pages).
// Pages start hidden; buttons carry their own name as caption, so that `show` names what can be tapped.
public static class RaceEnd
{
    // The low-quality materials that QualityControl swaps in on small phones.
    static readonly string[] lowMaterials = { "SD_qiuLing_Low", "HT_shaTan_Low", "HT_shaTan_water_Low", "jianTou_Left_Low", "jianTou_Right_Low" };

    /// <summary>
    /// Expects the circular track of RaceScenes.BuildRace. The hints read path nodes 1, 4, 7, 10
    /// and 13 and the seagull reads nodes 5 and 6, so road needs at least 14 nodes, and radius must
    /// be the circle the nodes lie on.
    /// </summary>
    public static void Race(GameScene scene, Transform ui, Transform map, XRoadSystem road, float radius)
    {
        Pages p = NewPages(ui);
        scene.GameOverPage = p.Over;
        scene.OpenChestPage = p.Chest;
        scene.DailyPage = p.Chest.DailyPage;
        scene.InGameStorePage = p.Store;
        scene.InGameSalePage = p.Sale;

        // The walls: 24 stretches on each of the circles RaceScenes.HalfWidth outside and inside the track's.
        Vector3 centre = new Vector3(radius, 0, 0);
        for (int i = 0; i < 48; i++)
        {
            // Indices 24 to 47 repeat the same 24 angles for the inner ring; with radius 42 and
            // HalfWidth 15, the outer circle is 57 m and the inner one 27 m.
            float a = 2 * Mathf.PI * i / 24, r = i < 24 ? radius + RaceScenes.HalfWidth : radius - RaceScenes.HalfWidth;
            BoxCollider wall = Build.Child<BoxCollider>(map, (i < 24 ? "Wall" : "InnerWall") + i % 24);
            // This is the track's own circle formula, lifted 1 m: at a = 0 the outer wall is at
            // (-15, 1, 0) and the inner one at (15, 1, 0), on either side of node 0 at the origin.
            wall.transform.position = centre - new Vector3(Mathf.Cos(a), 0, -Mathf.Sin(a)) * r + Vector3.up;
            // Looking outward from the centre points the box's z along the radius, so its x size
            // runs along the ring.
            wall.transform.rotation = Quaternion.LookRotation(wall.transform.position - Vector3.up - centre);
            // Each stretch is 0.28 r long against an arc of 2πr/24, about 0.26 r, so neighbours
            // overlap: on the outer ring that is 15.96 m against 14.92 m.
            wall.size = new Vector3(r * 0.28f, 4, 2);
            wall.gameObject.layer = Var.LAYER_RoadSide;
        }

        // The assignment inside the parentheses stores the group on the scene and parents the
        // hints to it in one step.
        Transform hints = (scene.TutorialTriggers = Build.Obj("TutorialTriggers", map)).transform;
        string[] names = { "ControlSelectHint", "Turn1Hint", "Turn2Hint", "NitroHint", "DriftHint" };
        for (int i = 0; i < names.Length; i++)
            RaceScenes.Trigger(hints, names[i], road.pathNodes[1 + 3 * i].transform, 2 * RaceScenes.HalfWidth);

        Transform flight = Build.Obj("Seagulls", map).transform;
        // The flock waits 8 m above node 6, and its trigger at node 5 is crossed just before it is
        // reached.
        flight.position = road.pathNodes[6].transform.position + new Vector3(0, 8, 0);
        Seagull gull = Build.Child<Seagull>(flight, "Seagull");
        gull.gameObject.AddComponent<UISprite>().spriteName = "Seagull";
        gull.SideBoundaryTr = Child(gull.transform, "Side", new Vector3(3, 0, 0));
        gull.DownBoundaryTr = Child(gull.transform, "Down", new Vector3(0, -5, 0));
        gull.ForwardBoundaryTr = Child(gull.transform, "Forward", new Vector3(0, 0, 30));
        RaceScenes.Trigger(map, "SeagullTrigger", road.pathNodes[5].transform, 2 * RaceScenes.HalfWidth).gameObject.AddComponent<SeagullTrigger>().seagull = gull;

        foreach (string low in lowMaterials)
            Engine.RegisterResource("LowLoadMaterials/" + low, new Material((Shader)null) { name = low });
        // Scenery on two of their high-quality originals and on another material; a billboard gone on one phone.
        foreach (string material in new[] { "HT_shaTan1", "SD_qiuLing_012", "Rock" })
        {
            MeshRenderer r = Build.Child<MeshRenderer>(map, "Scenery_" + material);
            r.sharedMaterial = new Material(Shader.Find("Mobile/Diffuse")) { name = material };
            r.gameObject.AddComponent<QualityControl>();
        }
        Build.Child<SomePhoneDisable>(map, "Billboard");
    }

    // Scene 4, the jump race's.
    public static void Jump()
    {
        Scenes.Configs();
        // The clip array's length is the numeric value of AudioType.Null_End, and every slot stays
        // null.
        Build.Obj("Audio").AddComponent<AudioController>().clips = new AudioClip[(int)AudioType.Null_End];
        JumpRaceManager jump = Build.Obj("JumpRaceManager").AddComponent<JumpRaceManager>();
        jump.startPosition = Build.Obj("JumpStart").transform;
        // Unlike Race, the jump scene does not take the daily page; only the chest page holds it.
        Pages p = NewPages(Build.Obj("UIGameRoot2D").transform);
        jump.GameOverPage = p.Over;
        jump.OpenChestPage = p.Chest;
        jump.InGameStorePage = p.Store;
        jump.InGameSalePage = p.Sale;
    }

    // A car's jump-race model: JumpRaceCar with the car's body.
    public static GameObject JumpCar(string code)
    {
        // The jump_ prefix keeps this model apart from the race_ and plain car codes in Prefabs'
        // shared dictionary; the build runs only on the first request for a code.
        return Prefabs.Get("jump_" + code, go =>
        {
            go.AddComponent<JumpRaceCar>();
            Build.Child<MeshRenderer>(Build.Obj("car", go.transform).transform, "body").sharedMaterial = new Material((Shader)null) { name = code };
        });
    }

    // The fan on a car's roof, turning with its speed.
    public static void Fan(Transform body, XCarController car)
    {
        CarFan fan = Build.Child<CarFan>(body, "Fan");
        fan.transform.localPosition = new Vector3(0, 1.3f, 0);
        fan.car = car;
        fan.MaxSpeed = 720;
    }

    class Pages
    {
        public UIGameOver Over;
        public UIOpenChest Chest;
        public UIInGameStore Store;
        public UIInGameSale Sale;
    }

    /// <summary>
    /// The not-enough and daily pages are built before the chest page because the chest keeps
    /// references to both. Each page's arrays are filled with named children before Build.Wire runs
    /// on it.
    /// </summary>
    static Pages NewPages(Transform ui)
    {
        Pages p = new Pages();
        UIGameOver over = p.Over = Page<UIGameOver>(ui, "UIGameOver", 0);
        over.MissionDescription = new UILabel[3];
        over.MissionStars = new UISprite[3];
        over.StarAlphaAnimations = new TweenAlpha[3];
        over.StarScaleAnimations = new TweenScale[3];
        // Each of the three missions is a label with a Star sprite child that carries its own fade
        // and scale tweens, and the fade starts from 0.
        for (int i = 0; i < 3; i++)
        {
            over.MissionDescription[i] = Build.Child<UILabel>(over.transform, "Mission" + i);
            over.MissionStars[i] = Build.Child<UISprite>(over.MissionDescription[i].transform, "Star");
            over.MissionStars[i].spriteName = "Icon_xingXing";
            over.StarAlphaAnimations[i] = over.MissionStars[i].gameObject.AddComponent<TweenAlpha>();
            over.StarAlphaAnimations[i].from = 0;
            over.StarScaleAnimations[i] = over.MissionStars[i].gameObject.AddComponent<TweenScale>();
        }
        Build.Wire(over, 6);
        On(over.NextButton, over.NextPressed);
        On(over.MenuButton, over.MenuPressed);
        Build.Obj("Label", over.NextButton.transform).AddComponent<UILabel>();
        Button(over.transform, "RestartButton", over.RestartPressed);

        UINotEnough notEnough = Page<UINotEnough>(ui, "NotEnoughPage");
        Button(notEnough.transform, "GoToShop", notEnough.NextPressed);
        Button(notEnough.transform, "Cancel", notEnough.CancelPressed);

        UIDaily daily = Page<UIDaily>(ui, "DailyPage", 0);
        daily.Links = new UISprite[5];
        for (int i = 0; i < daily.Links.Length; i++)
            daily.Links[i] = Build.Child<UISprite>(daily.transform, "Links" + i);
        Build.Wire(daily, 7);
        foreach (UIButton day in daily.Buttons)
            On(day, daily.RewardButtonClicked);
        daily.OpenAni.enabled = false;
        Button(daily.transform, "DailyClose", daily.ClosePressed);

        UIOpenChest chest = p.Chest = Page<UIOpenChest>(ui, "OpenChestPage", 0);
        chest.NotEnoughPage = notEnough;
        chest.DailyPage = daily;
        chest.ItemIcons = new UISprite[5];
        chest.ItemNums = new UILabel[5];
        for (int i = 0; i < 5; i++)
        {
            chest.ItemIcons[i] = Build.Child<UISprite>(chest.transform, "Prize" + i);
            chest.ItemNums[i] = Build.Child<UILabel>(chest.ItemIcons[i].transform, "Num");
        }
        chest.SpinButton = Button(chest.transform, "Spin", chest.SpinPressed);
        Build.Wire(chest);
        Button(chest.transform, "ChestNext", chest.NextPressed);

        UIInGameStore store = p.Store = Page<UIInGameStore>(ui, "InGameStorePage");
        // pack is declared inside the loop, so each closure holds its own button: tapping AddGem3
        // calls AddGem with AddGem3's object.
        for (int i = 1; i <= 6; i++)
        {
            UIButton pack = Build.Child<UIButton>(store.transform, "AddGem" + i);
            On(pack, () => store.AddGem(pack.gameObject));
        }
        Button(store.transform, "StoreClose", store.ClosePressed);

        UIInGameSale sale = p.Sale = Page<UIInGameSale>(ui, "InGameSalePage");
        sale.BeginnerPackButtonLabel.transform.parent = sale.BeginnerPackButton.transform;
        On(sale.BeginnerPackButton, sale.BuyPressed);
        Button(sale.transform, "SaleClose", sale.ClosePressed);
        return p;
    }

    /// <summary>
    /// Returns an empty child placed at a local offset from its parent.
    /// </summary>
    static Transform Child(Transform parent, string name, Vector3 at)
    {
        Transform t = Build.Obj(name, parent).transform;
        t.localPosition = at;
        return t;
    }
}
