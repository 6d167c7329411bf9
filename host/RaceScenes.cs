/*
 * Builds the loading scene, the race scene and the race's prefabs. BuildRace lays a circular track
 * of path nodes linked into a ring, the start line, grid and block wall, the nitro pickups and the
 * arrows. It then adds a UI root with the in-game controls, mini map and UI states, plus the
 * camera, audio, tutorial hints and effect manager, and hands the pages and walls to RaceEnd.Race.
 * Trigger is shared with RaceEnd, and every prefab comes through Prefabs.Get, so each name is
 * built once and later requests reuse it.
 */
using System.Collections.Generic;
using UnityEngine;

// The loading scene and the race scenes, and the race's prefabs: each car's race model (the lowpoly
// prefab of XGameConfigs) and the effects that the cars and FXManager copy.
public static class RaceScenes
{
    // The placeholder track: a circle of Nodes path nodes, turning right, with the start line Line metres
    // before node 0 (a car's target node moves on 10 m before the node) and a wall HalfWidth metres to each side.
    // Its radius is the circle that the player's car drives at top speed with a steady tilt of 0.2 (tilt control,
    // sensitivity 0.5). Low-end phones race scene 2 as a segment from node 16 to node 4.
    const float Radius = 42f;
    /// <summary>
    /// Twenty nodes are 18° apart on the circle, so neighbours are a chord of 2 × 42 × sin 9°,
    /// about 13.1 m, apart.
    /// </summary>
    const int Nodes = 20;
    const float Line = 12f;
    public const float HalfWidth = 15f;

    // Scene GameHelper.SCENE_LOADING: the screen with the next level's mode, missions and stars.
    public static void BuildLoading()
    {
        Build.Obj("SceneLoading").AddComponent<SceneLoading>();
        UILoading loading = Build.Wire(Build.Obj("UILoading").AddComponent<UILoading>(), 3);
        foreach (UISprite star in loading.Stars)
            star.spriteName = "Icon_xingXing";
    }

    // A race scene: the track, the race UI with its states, the camera, sound, effects and hints.
    public static void BuildRace()
    {
        Scenes.Configs();
        Transform map = Build.Obj("Map").transform;
        // Centred 0.5 m down with a height of 1 m, the ground's top face lies at y = 0 across 1000
        // m each way.
        BoxCollider ground = Build.Child<BoxCollider>(map, "Ground");
        ground.center = new Vector3(0, -0.5f, 0);
        ground.size = new Vector3(1000, 1, 1000);
        ground.gameObject.layer = Var.LAYER_Road;

        XRoadSystem road = Build.Child<XRoadSystem>(map, "RoadSystem");
        road.pathNodes = new XRoadPathNode[Nodes];
        for (int i = 0; i < Nodes; i++)
        {
            float a = 2 * Mathf.PI * i / Nodes;
            XRoadPathNode node = road.pathNodes[i] = Build.Child<XRoadPathNode>(road.transform, "Node" + i);
            // The nodes lie on a circle centred at (Radius, 0, 0) that passes through the origin:
            // node 0 is at (0, 0, 0), node 5 at (42, 0, 42), node 10 at (84, 0, 0) and node 15 at
            // (42, 0, -42).
            node.transform.position = new Vector3(Radius * (1 - Mathf.Cos(a)), 0, Radius * Mathf.Sin(a));
            // (sin a, 0, cos a) is the direction in which the position moves as a grows, so each
            // node faces along the track; node 0 faces +z and node 5 faces +x.
            node.transform.rotation = Quaternion.LookRotation(new Vector3(Mathf.Sin(a), 0, Mathf.Cos(a)));
            // The checkpoints are the odd nodes from 3 to 17, eight in all; nodes 1 and 19, next
            // to the start, are left out.
            node.isCheckPoint = i % 2 == 1 && i > 1 && i < Nodes - 1;
            // AI cars drift round two stretches, and a drift there is helped round to the right.
            node.isDriftPoint = i % 8 >= 5;
            node.isDriftOverPoint = i % 8 == 7;
            node.DriftHelpDriftDir = SteerDirection.Right;
            node.DriftHelpValue = 10;
        }
        for (int i = 0; i < Nodes; i++)
        {
            // The links close the ring: node 19's next node is node 0, and adding Nodes before
            // subtracting keeps the index non-negative, so node 0's previous node is (0 + 20 - 1)
            // % 20 = 19.
            road.pathNodes[i].nextPoints = new[] { road.pathNodes[(i + 1) % Nodes] };
            road.pathNodes[i].prePoints = new[] { road.pathNodes[(i + Nodes - 1) % Nodes] };
        }
        road.StartNode = road.pathNodes[0];
        road.minCheckPoints = 4;

        // The start line before node 0 with the grid ahead of it, and behind the grid the wall that keeps the
        // cars from backing over the line until the first car finishes a lap.
        Transform line = Build.Obj("StartLine", map).transform;
        // Node 0 is at the origin facing +z, so the line lands at (0, 0, -12).
        line.position = road.pathNodes[0].transform.position - road.pathNodes[0].transform.forward * Line;
        line.rotation = road.pathNodes[0].transform.rotation;
        // The Finish-tagged trigger and OriginTrigger share the line's spot and both span the full
        // 30 m between the walls.
        BoxCollider finish = Trigger(map, "FinishLineTrigger", line, 2 * HalfWidth);
        finish.gameObject.tag = "Finish";
        Trigger(map, "OriginTrigger", line, 2 * HalfWidth);
        Transform grid = Build.Obj("StartPositions", map).transform;
        var starts = new Transform[4];
        for (int i = 0; i < starts.Length; i++)
        {
            starts[i] = Build.Obj("Start" + i, grid).transform;
            // The slots alternate 3 m left and right and step back 4 m each: (-3, 0, 18), (3, 0,
            // 14), (-3, 0, 10) and (3, 0, 6) in the grid's space.
            starts[i].localPosition = new Vector3(i % 2 == 0 ? -3 : 3, 0, 18 - 4 * i);
        }
        BoxCollider wall = Build.Child<BoxCollider>(grid, "BlockWall");
        // At local z 2, the wall stands behind the last slot at z 6 and spans the full 30 m width
        // on the same layer as the track walls.
        wall.transform.localPosition = new Vector3(0, 1, 2);
        wall.size = new Vector3(2 * HalfWidth, 2, 1);
        wall.gameObject.layer = Var.LAYER_RoadSide;
        road.BlockWall = wall.gameObject;
        // The pickups sit at nodes 2 and 10, and the big one carries an ItemValue of 50.
        Trigger(map, "NitroPickup", road.pathNodes[2].transform, 2 * HalfWidth).gameObject.tag = "Nitro";
        BoxCollider big = Trigger(map, "NitroPickupBig", road.pathNodes[10].transform, 2 * HalfWidth);
        big.gameObject.tag = "Nitro";
        big.gameObject.AddComponent<ItemValue>().Value = 50;
        GameObject arrows = Build.Obj("HT_jianTou_01", map);
        Material arrowMaterial = new Material((Shader)null) { name = "jianTou" };
        // Arrows stand 3 m above nodes 2, 6, 10, 14 and 18, all sharing the one material that
        // MapArrowController also receives as M1.
        for (int i = 2; i < Nodes; i += 4)
        {
            MapArrow arrow = Build.Child<MapArrow>(arrows.transform, "Arrow" + i);
            arrow.transform.position = road.pathNodes[i].transform.position + Vector3.up * 3;
            arrow.gameObject.AddComponent<MeshRenderer>().sharedMaterial = arrowMaterial;
            Clips(arrow.gameObject.AddComponent<Animation>(), "zhishiUV", "zhishiUVReverse");
            arrow.m1 = arrow.m3 = arrowMaterial;
            arrow.AnimType = AnimationType.zhishiUV;
        }
        Build.Obj("AnimationBase").AddComponent<AnimationBase>();

        // The interface sits far above the track, so that its button boxes never meet a car.
        GameObject root = Build.Obj("UIRoot");
        root.transform.position = new Vector3(0, 1000, 0);
        UIStateManager states = root.AddComponent<UIStateManager>();
        root.AddComponent<UIEventManager>();
        GameScene scene = root.AddComponent<GameScene>();
        root.AddComponent<MapArrowController>().M1 = arrowMaterial;
        scene.roadSystem = road;
        scene.startPositions = starts;
        scene.finishLine = finish.transform;
        scene.MapBase = map.gameObject;
        scene.ArrowBase = arrows;
        // This camera later becomes the parent of the in-game 3D parts and is handed to the car
        // camera as uiCamera3D.
        Camera camera3D = Build.Child<Camera>(Build.Obj("UIGameRoot3D", root.transform).transform, "CameraUI3D");
        Transform ui = Build.Obj("UIGameRoot2D", root.transform).transform;
        Build.Child<Camera>(ui, "cameraUI2D");
        UIInGame inGame = Build.Child<UIInGame>(ui, "InGameUI");
        inGame.NitroButtonL = Build.Child<UIButton>(inGame.transform, "NitroButtonL");
        inGame.NitroButtonR = Build.Child<UIButton>(inGame.transform, "NitroButtonR");
        // The nitro sprites are added to the buttons before Build.Wire runs on the page.
        inGame.NitroL = inGame.NitroButtonL.gameObject.AddComponent<UISprite>();
        inGame.NitroR = inGame.NitroButtonR.gameObject.AddComponent<UISprite>();
        Build.Wire(inGame, 1, 2);
        // Each control shows its object name as its sprite, reusing a sprite already there, and
        // gets a box collider, so `show` names it and Tap's collider test finds an enabled box.
        foreach (Component button in new Component[] { inGame.PauseButton, inGame.CamButton, inGame.NitroButtonL, inGame.NitroButtonR, inGame.SteerL, inGame.SteerR, inGame.BrakeL, inGame.BrakeR })
        {
            (button.GetComponent<UISprite>() ?? button.gameObject.AddComponent<UISprite>()).spriteName = button.name;
            button.gameObject.AddComponent<BoxCollider>();
        }
        inGame.Parts3D.transform.parent = camera3D.transform;
        inGame.wm.waterSprite.gameObject.SetActive(false);
        // EventDelegate.Set replaces the button's click list with this single handler.
        EventDelegate.Set(inGame.PauseButton.onClick, new EventDelegate(inGame.PausePressed));
        EventDelegate.Set(inGame.CamButton.onClick, new EventDelegate(inGame.BackCamPressed));
        UIButton reset = Build.Child<UIButton>(inGame.transform, "ResetButton");
        reset.gameObject.AddComponent<UISprite>().spriteName = "ResetButton";
        reset.gameObject.AddComponent<BoxCollider>();
        EventDelegate.Set(reset.onClick, new EventDelegate(inGame.ResetPressed));
        scene.InGamePage = inGame;
        scene.infoLabel = Build.Child<UILabel>(ui, "InfoLabel");
        MiniMap miniMap = scene.miniMap = Build.Child<MiniMap>(ui, "MiniMap");
        miniMap.mapBgX = Build.Child<MeshRenderer>(miniMap.transform, "mapBgX").gameObject;
        miniMap.mapBgX.AddComponent<MeshFilter>().sharedMesh = new Mesh { uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) } };
        miniMap.playerFlag = new GameObject[4];
        for (int i = 0; i < miniMap.playerFlag.Length; i++)
            miniMap.playerFlag[i] = Build.Child<MeshRenderer>(miniMap.transform, "playerFlag" + i).gameObject;
        // This runs once the road, the map and the 2D UI root exist, because RaceEnd.Race places
        // walls and triggers on the nodes and pages under ui.
        RaceEnd.Race(scene, ui, map, road, Radius);

        UIGamePause pause = Build.Wire(Build.Child<UIGamePause>(root.transform, "UIGamePause"), 6);
        GameObject retry = Build.Obj("btGamePauseRetry", pause.transform);
        retry.AddComponent<UISprite>().spriteName = "btGamePauseRetry";
        retry.AddComponent<BoxCollider>();
        retry.AddComponent<UITopButton>();
        pause.gameObject.SetActive(false);
        // After the move, the background's active state no longer follows the pause page's, so it
        // is hidden separately.
        pause.uiBackground.transform.parent = ui;
        pause.uiBackground.SetActive(false);
        // The order is loading, running, pause and the self-destroying state, so index 3 is
        // UIDestroySelf, which is then turned off together with all its children.
        states.states = new UIState[]
        {
            Build.Child<UIGameLoading>(root.transform, "UIGameLoading"),
            Build.Child<UIGameRunning>(root.transform, "UIGameRunning"),
            pause,
            Build.Wire(Build.Child<UIDestroySelf>(root.transform, "UIDestroySelf"))
        };
        states.states[3].gameObject.SetActiveRecursively(false);

        GameObject cameraObject = Build.Obj("GameCamera");
        cameraObject.AddComponent<Camera>();
        XCarCamera carCamera = cameraObject.AddComponent<XCarCamera>();
        carCamera.uiCamera3D = camera3D;
        scene.carCamera = carCamera;
        Build.Obj("Audio").AddComponent<AudioController>().clips = new AudioClip[(int)AudioType.Null_End];
        // Each race hint gets a label that reads its own name and starts hidden, so `show` prints
        // the hint's name once the game turns it on.
        foreach (GameObject hint in Build.Wire(Build.Obj("TutorialManager").AddComponent<TutorialManager>(), 6).RaceHints)
        {
            hint.AddComponent<UILabel>().text = hint.name;
            hint.SetActive(false);
        }
        FXManager fx = Build.Obj("FXManager").AddComponent<FXManager>();
        fx.speedLine = Build.Obj("FX_Speedline", fx.transform);
        fx.speedLine.SetActive(false);
        // The spark and both nitro bursts remove themselves after one second through SelfDestruct;
        // the explosion uses FXDestroyMove with its own settings.
        fx.spark = Effect("Spark", typeof(SelfDestruct));
        fx.explosion = Effect("Explosion", typeof(FXDestroyMove));
        fx.nosEffects = new[] { Effect("NOSBlue", typeof(SelfDestruct)), Effect("NOSYellow", typeof(SelfDestruct)) };
    }

    // A trigger across the track at the node, width wide.
    public static BoxCollider Trigger(Transform parent, string name, Transform node, float width)
    {
        BoxCollider box = Build.Child<BoxCollider>(parent, name);
        // Copying the node's rotation turns the box's x across the track, so width spans the road
        // while the 2 m depth runs along it.
        box.transform.position = node.position;
        box.transform.rotation = node.rotation;
        box.size = new Vector3(width, 4, 2);
        box.isTrigger = true;
        return box;
    }

    static void Clips(Animation animation, params string[] names)
    {
        foreach (string name in names)
            animation.AddClip(new AnimationClip { name = name, length = 1f }, name);
    }

    // An effect prefab: a particle system that goes away by itself.
    static GameObject Effect(string name, System.Type remover)
    {
        // Only the first request for a name builds the prefab, so a later call with the same name
        // but another remover gets the first prefab unchanged.
        return Prefabs.Get(name, go =>
        {
            go.AddComponent<ParticleSystem>();
            Component c = go.AddComponent(remover);
            if (c is SelfDestruct)
                ((SelfDestruct)c).lifeTime = 1f;
        });
    }

    // The effect prefabs that a car copies onto itself (XCarController.EffectItemGenerate).
    public static void Effects(XGameConfigs configs)
    {
        // Each effect is cached under its name, so every scene that calls this shares the same
        // seven prefabs.
        configs.FX_ShadowProjector = Prefabs.Get("FX_ShadowProjector", go => go.AddComponent<Projector>());
        configs.FX_ShadowPlane = Prefabs.Get("FX_ShadowPlane", go => go.AddComponent<MeshRenderer>());
        configs.FX_PlayerDirt = Prefabs.Get("FX_PlayerDirt", go => go.AddComponent<ParticleSystem>());
        configs.FX_AIDirt = Prefabs.Get("FX_AIDirt", go => go.AddComponent<ParticleSystem>());
        configs.FX_tailLightPrefab = Prefabs.Get("FX_tailLight", go => go.AddComponent<TrailRenderer>());
        configs.FX_NOS = Prefabs.Get("FX_NOS", go => go.AddComponent<ParticleSystem>());
        configs.FX_SuperNOS = Prefabs.Get("FX_SuperNOS", go => go.AddComponent<ParticleSystem>());
    }

    // A car's race model: XCarController on a rigidbody, with the named parts that it looks up under
    // "car" (body, collider, lights, nitro flames, dust anchors, wheels and their suspensions), the AI
    // inputs, the rank sign and the crash clips. About 1.8 m wide and 4.2 m long, resting on y = 0.
    public static GameObject CarPrefab(string code)
    {
        // The race_ prefix keeps this model apart from the garage and jump models of the same
        // code.
        return Prefabs.Get("race_" + code, go =>
        {
            go.layer = Var.LAYER_Car;
            XCarController car = go.AddComponent<XCarController>();
            Clips(go.AddComponent<Animation>(), "carFlipOver", "carFlipLeft", "carFlipRight", "carFlipLeftx", "carFlipRightx");
            Transform body = Build.Obj("car", go.transform).transform;
            Build.Child<MeshRenderer>(body, "body").sharedMaterial = new Material((Shader)null) { name = code };
            RaceEnd.Fan(body, car);
            BoxCollider box = Build.Child<BoxCollider>(body, "ColliderBody");
            // A centre 0.6 m up with a height of 1.2 m puts the box's bottom at y = 0 and its top
            // at 1.2 m.
            box.center = new Vector3(0, 0.6f, 0);
            box.size = new Vector3(1.8f, 1.2f, 4.2f);
            box.gameObject.tag = "car";
            foreach (string part in new[] { "Shadow projector", "ShadowPlane", "FX_NOS1", "FX_NOS2", "FX_SPNOS1", "FX_SPNOS2" })
                Build.Obj(part, body);
            Transform lights = Build.Obj("lights", body).transform;
            foreach (string light in new[] { "lightFL", "lightFR", "lightRL", "lightRR" })
                Build.Child<LensFlare>(lights, light).gameObject.AddComponent<LensFlareSensor>();
            foreach (string dirt in new[] { "AIDirt", "PlayerDirt" })
            {
                Transform anchors = Build.Obj(dirt, body).transform;
                Build.Obj("Dirt0", anchors);
                Build.Obj("Dirt1", anchors);
            }
            // One mesh that holds only bounds, 0.3 m wide and 0.7 m across, is shared by all four
            // wheels.
            Mesh wheel = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(0.3f, 0.7f, 0.7f)) };
            Transform wheels = Build.Obj("Wheels", body).transform;
            Transform suspensions = Build.Obj("WheelSuspensions", body).transform;
            var w = new Transform[4];
            var s = new XWheelSuspension[4];
            string[] corners = { "FL", "FR", "RL", "RR" };
            for (int i = 0; i < 4; i++)
            {
                // Even indices are the left side and the first two are the front: FL is at (-0.8,
                // 0.35, 1.3) and RR at (0.8, 0.35, -1.3); a height of 0.35, half the wheel's 0.7,
                // sets each wheel on y = 0.
                Vector3 at = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0.35f, i < 2 ? 1.3f : -1.3f);
                w[i] = Build.Child<MeshRenderer>(wheels, "Wheel" + corners[i]).transform;
                w[i].gameObject.AddComponent<MeshFilter>().sharedMesh = wheel;
                w[i].localPosition = at;
                s[i] = Build.Child<XWheelSuspension>(suspensions, "Suspension" + corners[i]);
                s[i].transform.localPosition = at;
            }
            car.wheelFL = w[0];
            car.wheelFR = w[1];
            car.wheelRL = w[2];
            car.wheelRR = w[3];
            car.suspensionFL = s[0];
            car.suspensionFR = s[1];
            car.suspensionRL = s[2];
            car.suspensionRR = s[3];
            Transform inputs = Build.Obj("AI Inputs", go.transform).transform;
            Build.Child<XAIInput>(inputs, "Steer");
            Build.Child<XInput>(inputs, "Brake");
            Build.Child<MeshRenderer>(go.transform, "rank");
            car.COM = Build.Obj("COM", go.transform).transform;
            car.COM.localPosition = new Vector3(0, 0.5f, 0);
            // The front and rear rotation centres sit on the axles at z ±1.3, the wheels' own z,
            // while the centre one gets no offset.
            car.frontRotateCenter = Build.Obj("frontRotateCenter", go.transform).transform;
            car.frontRotateCenter.localPosition = new Vector3(0, 0, 1.3f);
            car.backRotateCenter = Build.Obj("backRotateCenter", go.transform).transform;
            car.backRotateCenter.localPosition = new Vector3(0, 0, -1.3f);
            car.centerRotateCenter = Build.Obj("centerRotateCenter", go.transform).transform;
            // Keyframes built from a time and a value alone have flat tangents, so both curves
            // ease through their keys: the torque falls to 0.2 at 1 and the steering limit to
            // 0.35.
            car.torqueCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.7f, 0.8f), new Keyframe(1, 0.2f));
            car.steerLimitCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0.6f), new Keyframe(1, 0.35f));
        });
    }
}
