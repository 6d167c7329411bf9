using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

// Scene 6: the scene tools and debug helpers, each on objects set up as the editor holds them. The ExecuteInEditMode
// scripts run their Update; an inspector button is `tap Class.Method`.
public static class ToolsScene
{
    public static void Create()
    {
        Road();
        Decals();
        GameObject scenery = Build.Obj("Scenery");
        scenery.AddComponent<DeleteUnUsedMeshCollider>();
        Build.Child<MeshCollider>(scenery.transform, "rock");
        Build.Child<MeshCollider>(Build.Child<MeshCollider>(scenery.transform, "tree").transform, "trunk");
        Build.Child<BoxCollider>(scenery.transform, "fence");
        GameObject probes = Build.Obj("LightProbes");
        LightProbeAutoAdd probeTool = probes.AddComponent<LightProbeAutoAdd>();
        probeTool.lpg = probes.AddComponent<LightProbeGroup>();
        probeTool.lpg.probePositions = new[] { new Vector3(0f, 1f, 0f), new Vector3(10f, 1f, 0f), new Vector3(0f, 1f, 10f) };
        Build.Obj("QuaternionTest").AddComponent<QuaternionTest>();
        DevTools();
        Build.Obj("Fan").AddComponent<AutoRotate>();
        Build.Obj("Camera").AddComponent<Camera>();
        GameObject sign = Build.Obj("Sign");
        sign.transform.position = new Vector3(0f, 0f, 50f);
        sign.AddComponent<MeshRenderer>();
        sign.AddComponent<DistanceCulling>();
        Paint("PaintedCar", typeof(ShaderReader));
        Paint("PaintedCarNew", typeof(ShaderReaderNew));
        Build.Obj("AudioTest").AddComponent<Audio>().clips = new[] { new AudioClip { name = "engine", length = 2f }, new AudioClip { name = "skid", length = 1f } };
        GameObject phone = Build.Obj("PhoneModel");
        phone.AddComponent<UILabel>();
        phone.AddComponent<SelfPhoneModel>();
        Generator();
        Installer();
    }

    // CarInstalling: reference models 1 and 2 (body, wheels FL..RR 0.5 high, chejia), 10 units apart, wheelbases 2
    // and 3; the race car "jy02" to fit to model 2, an asset as scripts do not run in the editor: under "car" its body,
    // front wheels on axes, suspensions, chassis and dust emitters, all at the origin but the body.
    static void Installer()
    {
        CarInstalling installer = Build.Obj("CarInstalling").AddComponent<CarInstalling>();
        Mesh wheel = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(0.25f, 0.5f, 0.5f)) };
        installer.TargetCar = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            Transform model = Build.Obj("Model" + (i + 1)).transform;
            model.position = new Vector3(10f * (i + 1), 0f, 0f);
            Place(model, "body", new Vector3(0f, 0.5f, 0f), 1f);
            Place(model, "chejia", new Vector3(0f, 0.25f, 0f), 1f);
            foreach (string w in new[] { "FL", "FR", "RL", "RR" })
                Place(model, w, new Vector3(w[1] == 'L' ? -1f : 1f, 0.25f, (w[0] == 'F' ? 1f : -1f) * (1f + 0.5f * i)), 1f).gameObject.AddComponent<MeshFilter>().sharedMesh = wheel;
            installer.TargetCar[i] = model.gameObject;
        }
        installer.ToInstallCar = Engine.Prefab("jy02", car =>
        {
            car.AddComponent<XCarController>();
            Transform body = Build.Obj("car", car.transform).transform;
            Place(body, "body", new Vector3(0f, 0.75f, 0f), 1f);
            Transform wheels = Build.Obj("Wheels", body).transform;
            Transform suspensions = Build.Obj("WheelSuspensions", body).transform;
            foreach (string w in new[] { "FL", "FR", "RL", "RR" })
            {
                Build.Obj("Wheel" + w, w[0] == 'F' ? Build.Obj("Wheel" + w + "Axis", wheels).transform : wheels);
                Build.Obj("Suspension" + w, suspensions);
            }
            Build.Obj("chejia", wheels);
            foreach (string dirt in new[] { "PlayerDirt", "AIDirt" })
            {
                Transform emitters = Build.Obj(dirt, body).transform;
                Build.Obj("Dirt0", emitters);
                Build.Obj("Dirt1", emitters);
            }
        });
    }

    // SceneOneKeyGenerate: the level's root, its first child the map (off the origin) with its arrows; the race
    // scene's prefabs in its fields, and the copies that an earlier generation left in the scene. Scripts do not run
    // in the editor's edit mode, so the prefabs' GameScene and XCarCamera are switched off: they do not start here.
    // The interface stands beyond the sign, so that its cameras do not see it; the sound object is named apart from
    // the sound test's sources ("Audio"), which the clear would find first.
    static void Generator()
    {
        SceneOneKeyGenerate generator = Build.Obj("Level").AddComponent<SceneOneKeyGenerate>();
        Transform map = Build.Obj("Map", generator.transform).transform;
        map.position = new Vector3(300f, 0f, 300f);
        Build.Obj("HT_jianTou_01", map);
        generator.UIRoot = Engine.Prefab("UIRoot", root =>
        {
            root.transform.position = new Vector3(0f, 0f, 1000f);
            root.AddComponent<GameScene>().enabled = false;
            Build.Child<Camera>(Build.Obj("UIGameRoot3D", root.transform).transform, "CameraUI3D");
            Build.Obj("OpenChestCam", root.transform);
            Transform ui = Build.Obj("UIGameRoot2D", root.transform).transform;
            Build.Child<Camera>(ui, "cameraUI2D");
            Build.Obj("UIGameOver", ui);
            Transform inGame = Build.Obj("InGameUI", ui).transform;
            Build.Obj("PauseButton", inGame);
            Build.Obj("waterSprite", Build.Obj("WaterManager", inGame).transform);
        });
        generator.GameCamera = Engine.Prefab("GameCamera", camera => camera.AddComponent<XCarCamera>().enabled = false);
        generator.SkidMarkManager = Engine.Prefab("SkidMarkManager", o => { });
        generator.Audio = Engine.Prefab("AudioController", o => { });
        generator.Spawnner = Engine.Prefab("Spawnner", o => { });
        generator._Global = Engine.Prefab("_Global", o => { });
        generator.FingerGesture = Engine.Prefab("FingerGestures", o => { });
        foreach (GameObject prefab in new[] { generator.UIRoot, generator.GameCamera, generator.SkidMarkManager, generator.Audio, generator.Spawnner, generator._Global, generator.FingerGesture })
            Object.Instantiate(prefab).name = prefab.name;
    }

    // RoadSideGenerate: a road mesh modelled Z-up (its object turns it upright): two 10-unit rows of an 8-unit road
    // (normals +Z) between raised kerbs (normals 45 degrees off); walls go on the two road edges of each row.
    static void Road()
    {
        float[] xs = { -5f, -4f, 4f, 5f };
        Vector3[] vertices = new Vector3[12];
        Vector3[] normals = new Vector3[12];
        for (int i = 0; i < 12; i++)
        {
            bool kerb = i % 4 == 0 || i % 4 == 3;
            vertices[i] = new Vector3(xs[i % 4], i / 4 * 10f, kerb ? 1f : 0f);
            normals[i] = kerb ? new Vector3(xs[i % 4], 0f, 5f).normalized : Vector3.forward;
        }
        List<int> triangles = new List<int>();
        for (int a = 0; a < 7; a++)
        {
            if (a % 4 != 3)
                triangles.AddRange(new[] { a, a + 1, a + 5, a, a + 5, a + 4 });
        }
        GameObject road = Build.Obj("Road");
        road.transform.eulerAngles = new Vector3(-90f, 0f, 0f);
        road.AddComponent<MeshRenderer>();
        RoadSideGenerate generator = road.AddComponent<RoadSideGenerate>();
        generator.roadmesh = road.AddComponent<MeshFilter>();
        generator.roadmesh.sharedMesh = new Mesh { vertices = vertices, normals = normals, triangles = triangles.ToArray() };
        generator.WallPrefab = Engine.Prefab("Wall", wall => { wall.AddComponent<MeshRenderer>(); wall.AddComponent<BoxCollider>(); });
        generator.Parent = Build.Obj("RoadSides");
        generator.MaxNormalAngle = 10f;
        generator.WallHeight = 2f;
    }

    // DecalAlign and DecalPosCalculate: a reference car with its body and placed decal, and a car with three decals.
    static void Decals()
    {
        Transform refer = Build.Obj("ReferCar").transform;
        GameObject car = Build.Obj("DecalCar");
        DecalAlign align = car.AddComponent<DecalAlign>();
        align.ReferCarBody = Place(refer, "body", new Vector3(0f, 0.5f, 0f), 1f);
        align.ReferCarDecal = Place(refer, "decal", new Vector3(0f, 1f, 2f), 1f);
        align.CarBody = Place(car.transform, "body", new Vector3(0f, 1f, 0f), 1f);
        align.CarDecal = Place(car.transform, "decalFront", Vector3.zero, 1f);
        DecalPosCalculate calculate = car.AddComponent<DecalPosCalculate>();
        calculate.DecalIndex = 3;
        calculate.CarBody = align.CarBody;
        calculate.FrontDecal = align.CarDecal;
        calculate.LeftDecal = Place(car.transform, "decalLeft", new Vector3(-1f, 1f, 0f), 0.5f);
        calculate.RightDecal = Place(car.transform, "decalRight", new Vector3(1f, 1f, 0f), 0.5f);
    }

    static Transform Place(Transform parent, string name, Vector3 localPosition, float scale)
    {
        Transform t = Build.Obj(name, parent).transform;
        t.localPosition = localPosition;
        t.localScale = Vector3.one * scale;
        return t;
    }

    // Tools: a ground mesh 7 units high, the race UI panels that HideUnUseUI toggles, and each car prefab at its asset
    // path with a body 2 units wide, for PutALLCarInScene.
    static void DevTools()
    {
        Tools tools = Build.Obj("Tools").AddComponent<Tools>();
        tools.Ground = Build.Obj("Ground");
        tools.Ground.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(200f, 200f, 7f)) };
        Transform ui = Build.Obj("UIGameRoot2D").transform;
        foreach (string panel in new[] { "AICarControl", "EliminationCountDown", "EliminationInfo", "GameOverMenu", "gameOverWhiteMask", "LicenseCountDown", "PlayerScore", "RankInfo", "ScoreCombo", "textCoutingDown" })
            Build.Obj(panel, ui);
        foreach (DataCar car in DataLoader.GetCarDatas())
            Engine.RegisterResource("Assets/Prefabs/car/" + car.carCode + ".prefab", Engine.Prefab(car.carCode, c =>
                Build.Child<MeshFilter>(Build.Obj("car", c.transform).transform, "body").sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(2f, 1f, 4f)) }));
    }

    // ShaderReader / ShaderReaderNew: a car body whose renderer has its paint material (colour preset 1).
    static void Paint(string name, Type reader)
    {
        GameObject body = Build.Obj("body", Build.Obj(name).transform);
        body.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "paint" };
        body.AddComponent(reader);
    }
}
