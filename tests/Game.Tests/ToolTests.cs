/*
 * Drives the scene tools and cheat buttons through a Session started in a numbered scene, sending
 * text commands ("tap Type.Method", "key", "wait") and then checking scene objects, PlayerPrefs,
 * Time and the captured Output log. Each test opens its own Session in a using block, so it is
 * disposed when the test ends. Cheat writes a PlayerPrefs file into the session folder before
 * Start, so the saved values are in place when the scene loads. Most tests that press buttons end
 * by asserting that the output holds no "Error:" text.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scene tools and debug helpers, run in the host's tools scene (6) as in the editor; the cheat
// buttons in the scenes whose pages hold them (the menu 0, the state-machine garage 5).
public class ToolTests
{
    /// <summary>
    /// Finds the object by hierarchy path with Player.Find and returns its component of type T.
    /// </summary>
    static T Tool<T>(string path) where T : Component
    {
        return Player.Find(path).GetComponent<T>();
    }

    [Fact]
    public void RoadSideGenerateWallsTheRoadEdges()
    {
        using (Session s = new Session().Start(6))
        {
            // The parent is fetched before generating so its children can be read after the tap.
            Transform sides = Player.Find("RoadSides").transform;
            s.Run("tap RoadSideGenerate.GenerateRoadSide");
            // Cast<Transform> walks only the direct children in sibling order, so the name check
            // also fixes the creation order.
            Transform[] walls = sides.Cast<Transform>().ToArray();
            Assert.Equal(new[] { "Wall1", "Wall2", "Wall3", "Wall4" }, walls.Select(w => w.name));
            // X is rounded so a small float error can't break the exact comparison; the walls
            // alternate sides, -4 then 4.
            Assert.Equal(new[] { -4f, 4f, -4f, 4f }, walls.Select(w => (float)System.Math.Round(w.position.x)));
            Assert.All(walls, w => Assert.True(w.localScale == new Vector3(1f, 2f, 10f)));
            s.Run("tap RoadSideGenerate.ShowOrHide", "tap RoadSideGenerate.DisableBoxCollider");
            // The || makes the check fail if either the renderer or the collider is still on after
            // both taps.
            Assert.All(walls, w => Assert.False(w.renderer.enabled || w.GetComponent<BoxCollider>().enabled));
            s.Run("tap RoadSideGenerate.DeleteAllSides");
            Assert.Equal(0, sides.childCount);
        }
    }

    [Fact]
    public void DecalAlignKeepsTheReferenceOffset()
    {
        using (Session s = new Session().Start(6))
        {
            // No tap is sent: the align log and the offset come from scene start alone.
            Assert.Contains("align", s.Output.ToString());
            Assert.True(Player.Find("DecalCar/decalFront").transform.localPosition == new Vector3(0f, 1.5f, 2f));
        }
    }

    [Fact]
    public void DecalPosCalculateRecordsScalesAndOffsets()
    {
        using (Session s = new Session().Start(6))
        {
            s.Run("tap DecalPosCalculate.CalDecalPos");
            // Compared as exact text, so the order of values and their number formatting must
            // match.
            Assert.Equal("3,1,0,0.5,2,0.5,-1,0,0,0.5,1,0,0", Tool<DecalPosCalculate>("DecalCar").ResultString);
        }
    }

    [Fact]
    public void DeleteUnUsedMeshColliderRemovesOnlyMeshColliders()
    {
        using (Session s = new Session().Start(6))
        {
            Transform scenery = Player.Find("Scenery").transform;
            // Three mesh colliders are checked first so the empty result after the tap proves that
            // it removed them.
            Assert.Equal(3, scenery.GetComponentsInChildren<MeshCollider>().Length);
            s.Run("tap DeleteUnUsedMeshCollider.DeleteColliders");
            Assert.Empty(scenery.GetComponentsInChildren<MeshCollider>());
            // The one BoxCollider that is left shows that other collider types are untouched.
            Assert.Single(scenery.GetComponentsInChildren<BoxCollider>());
        }
    }

    [Theory]
    [InlineData("tap LightProbeAutoAdd.GenerateLightProbePos", "(0.0, 1.0, 0.0)|(10.0, 1.0, 0.0)|(0.0, 1.0, 10.0)")]
    [InlineData("tap QuaternionTest.Test", "89.99999 (0.0, -1.0, 0.0)")]
    public void LoggingToolsLogTheirResult(string command, string lines)
    {
        using (Session s = new Session().Start(6))
        {
            // Clearing drops the start-up log, so only the command's lines are compared.
            s.Output.GetStringBuilder().Clear();
            s.Run(command);
            // Output is split on '\n' and trimmed, which strips any '\r'; blank lines and "align"
            // lines are dropped, leaving e.g. three vector lines for the probe tool.
            Assert.Equal(lines.Split('|'), s.Output.ToString().Split('\n').Select(l => l.Trim()).Where(l => l != "" && l != "align"));
        }
    }

    [Fact]
    public void ToolsSetTimeScaleLayOutCarsAndToggleUI()
    {
        using (Session s = new Session().Start(6))
        {
            s.Run("key PageUp");
            // Time.timeScale is global, so this test leaves it changed for the rest of the
            // session.
            Assert.Equal(1.5f, Time.timeScale);
            s.Run("key Keypad3");
            Assert.Equal(5f, Time.timeScale);
            s.Run("tap Tools.GetMeshHighestPoint", "tap Tools.PutALLCarInScene", "tap Tools.HideUnUseUI");
            Assert.Contains("3.5", s.Output.ToString().Split('\n').Select(l => l.Trim()));
            // Clones are found by the "(Clone)" suffix in root order; each one sits 4.5 further
            // down x than the one before, e.g. 537 - 4.5 = 532.5.
            Assert.Equal(new[] { 537f, 532.5f, 528f, 523.5f }, Engine.RootObjects.Where(o => o.name.EndsWith("(Clone)")).Select(o => o.transform.position.x));
            Transform ui = GameObject.Find("UIGameRoot2D").transform;
            // Checks activeSelf on every direct child panel, not activeInHierarchy.
            Assert.All(ui.Cast<Transform>(), panel => Assert.False(panel.gameObject.activeSelf));
        }
    }

    [Fact]
    public void AutoRotateSpinsAboutY()
    {
        using (Session s = new Session().Start(6))
        {
            Transform fan = Player.Find("Fan").transform;
            float before = fan.eulerAngles.y;
            s.Run("wait 0.3");
            // 30 degrees in 0.3 seconds is 100 degrees per second; the range allows for frame
            // timing.
            Assert.InRange(fan.eulerAngles.y - before, 29.9f, 30.1f);
        }
    }

    [Fact]
    public void DistanceCullingMarksVisibility()
    {
        using (Session s = new Session().Start(6))
        {
            // Gizmos.color serves as the visible mark of the culling state: cyan at start, red
            // once the camera faces away.
            Assert.Equal(Color.cyan, Gizmos.color);
            Player.Find("Camera").transform.Rotate(0f, 180f, 0f);
            s.Run("wait 0.1");
            // Turning the camera 180 degrees is enough to change the mark.
            Assert.Equal(Color.red, Gizmos.color);
        }
    }

    [Fact]
    public void ShaderReaderAppliesItsPreset()
    {
        using (new Session().Start(6))
        {
            Material paint = Player.Find("PaintedCar/body").renderer.sharedMaterial;
            // No tap: the preset is applied when the scene starts.
            Assert.Equal(new Color(0.776f, 0.302f, 0.173f, 1f), paint.GetColor("_Color"));
            Assert.Equal(0.3f, paint.GetFloat("_Metalics"));
        }
    }

    // The preset inspector's save: the tuned material's values under a free index, then loaded back by that index.
    [Fact]
    public void ShaderReaderNewSavesAPreset()
    {
        using (Session s = new Session().Start(6))
        {
            ShaderReaderNew reader = Tool<ShaderReaderNew>("PaintedCarNew/body");
            Material paint = reader.renderer.sharedMaterial;
            // Read before any change, so the loaded preset is what is checked here.
            Assert.Equal(new Vector4(0.1f, 0.2f, 0f, 0f), paint.GetVector("_SpecOffset"));
            paint.SetColor("_Color", Color.green);
            int index = ShaderDataNewManager.Instance.GetAvailableColorIndex();
            // The test relies on false leaving the green tint on the material, so that the save
            // stores green.
            reader.SetColorIndex(index, false);
            ShaderDataNewManager.Instance.SaveParameter(reader.GetParameters());
            Assert.Contains("save success!", s.Output.ToString());
            // Loading index 1 first moves the color off green, so the last check proves that the
            // saved index really reloads.
            reader.SetColorIndex(1, true);
            Assert.NotEqual(Color.green, paint.GetColor("_Color"));
            reader.SetColorIndex(index, true);
            Assert.Equal(Color.green, paint.GetColor("_Color"));
        }
    }

    [Fact]
    public void AudioLoopsEveryClip()
    {
        using (Session s = new Session().Start(6))
        {
            // Three seconds gives the sources time to start.
            s.Run("wait 3");
            AudioSource[] sources = Player.Find("AudioTest").transform.GetComponentsInChildren<AudioSource>();
            Assert.Equal(new[] { "engine", "skid" }, sources.Select(a => a.clip.name));
            Assert.All(sources, a => Assert.True(a.isPlaying && a.loop));
        }
    }

    [Fact]
    public void SelfPhoneModelShowsTheModel()
    {
        using (Session s = new Session().Start(6))
        {
            // Screen() returns the shown text; the label must quote the platform's model exactly.
            Assert.Contains("PhoneModel \"" + Platform.GetPhoneModel() + "\"", s.Screen());
        }
    }

    [Fact]
    public void SceneOneKeyGenerateReplacesTheRaceObjectsAndWiresThem()
    {
        using (Session s = new Session().Start(6))
        {
            string[] names = { "UIRoot", "GameCamera", "SkidMarkManager", "AudioController", "Spawnner", "_Global", "FingerGestures" };
            // Captured before generating so the old objects can be checked after the tap.
            GameObject[] old = names.Select(GameObject.Find).ToArray();
            s.Run("tap SceneOneKeyGenerate.Generate");
            // Unity's overloaded == makes a destroyed object equal null while the reference itself
            // is not null, so Assert.Null would not work here.
            Assert.All(old, o => Assert.True(o == null));
            // Where(names.Contains) keeps the root objects in scene order, so each new object must
            // exist once and in the same order as names.
            Assert.Equal(names, Engine.RootObjects.Select(o => o.name).Where(names.Contains));
            Transform root = GameObject.Find("UIRoot").transform;
            GameScene scene = root.GetComponent<GameScene>();
            Assert.Same(root.FindChild("UIGameRoot3D/CameraUI3D").camera, GameObject.Find("GameCamera").GetComponent<XCarCamera>().uiCamera3D);
            Assert.Same(Player.Find("Level/Map"), scene.MapBase);
            // Unity's Vector3 == compares approximately, so a tiny float error still passes.
            Assert.True(scene.MapBase.transform.position == Vector3.zero);
            Assert.Same(GameObject.Find("HT_jianTou_01"), scene.ArrowBase);
            string[] on = { "UIGameRoot2D", "UIGameRoot2D/cameraUI2D", "UIGameRoot2D/InGameUI/PauseButton", "UIGameRoot2D/InGameUI/WaterManager" };
            string[] off = { "OpenChestCam", "UIGameRoot2D/UIGameOver", "UIGameRoot2D/InGameUI/WaterManager/waterSprite" };
            Assert.All(on, p => Assert.True(root.FindChild(p).gameObject.activeSelf, p));
            Assert.All(off, p => Assert.False(root.FindChild(p).gameObject.activeSelf, p));
            s.Run("tap SceneOneKeyGenerate.ClearScene");
            // GameObject.Find returns a true null for a missing object, so Assert.Null is fine
            // here.
            Assert.All(names, n => Assert.Null(GameObject.Find(n)));
            // Split gives one more piece than there are separators: 14 messages make 15 pieces.
            Assert.Equal(14, s.Output.ToString().Split(" Destroy Finish!").Length - 1);
            Assert.DoesNotContain("Error:", s.Output.ToString());
        }
    }

    // "jy02" takes model 2's parts, as offsets from the body, at its own body (0.25 higher); dust half a wheel below.
    [Fact]
    public void CarInstallingFitsTheCarToItsReferenceModel()
    {
        using (Session s = new Session().Start(6))
        {
            s.Run("tap CarInstalling.Fix");
            Transform car = Tool<CarInstalling>("CarInstalling").ToInstallCar.transform.FindChild("car");
            string[] parts = { "Wheels/WheelFLAxis/WheelFL", "WheelSuspensions/SuspensionFR", "Wheels/WheelRR", "Wheels/chejia", "PlayerDirt/Dirt0", "AIDirt/Dirt1" };
            Vector3[] at = { new Vector3(-1f, 0.5f, 1.5f), new Vector3(1f, 0.5f, 1.5f), new Vector3(1f, 0.5f, -1.5f), new Vector3(0f, 0.5f, 0f), new Vector3(-1f, 0.25f, -1.5f), new Vector3(1f, 0.25f, -1.5f) };
            // These are world positions, so each part's place follows from the body's placement as
            // well as its own offset.
            Assert.Equal(at, parts.Select(p => car.FindChild(p).position));
            Assert.DoesNotContain("Error:", s.Output.ToString());
        }
    }

    // A session on a save past the first race with these saved lines ("key value", ints), started in the scene.
    static Session Cheat(int scene, params string[] prefs)
    {
        Session s = new Session();
        // Each pref "key value" becomes a tab line "i\tkey\tvalue", e.g. "UserGold 100" gives
        // "i\tUserGold\t100", and "FirstGameEntered 1" is always added.
        File.WriteAllLines(Path.Combine(s.Folder, "PlayerPrefs.prefs"), prefs.Append("FirstGameEntered 1").Select(p => "i\t" + p.Replace(' ', '\t')));
        // Start comes after the file is written so the scene loads the saved values.
        return s.Start(scene);
    }

    static string Text(string path)
    {
        // Reads the UILabel text of the object at that path.
        return Player.Find(path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void PlayerResourcesAddTenThousandGoldAndCoins()
    {
        using (Session s = Cheat(5, "UserGold 100"))
        {
            // The 0.4 second wait comes between opening the shop and the next tap.
            s.Run("tap btShop", "wait 0.4", "tap btPlayerItem", "tap AddMoney", "tap AddCoin");
            // Gold starts at 100 from the save and becomes 100 + 10000 = 10100; coins start unset
            // and reach 10000.
            Assert.Equal(new[] { "10100", "10000", "10100", "10000" }, new[] { "Money", "Coin", "ItemNum0", "ItemNum1" }.Select(Text));
            // The prefs are checked as well as the labels, so the new amounts are known to be
            // saved.
            Assert.Equal(10100, PlayerPrefs.GetInt("UserGold"));
            Assert.Equal(10000, PlayerPrefs.GetInt("UserCoin"));
            Assert.DoesNotContain("Error:", s.Output.ToString());
        }
    }

    [Fact]
    public void AddItemButtonsAddOneAndFiveOfEveryItem()
    {
        using (Session s = Cheat(0, "UserItem1001 2"))
        {
            s.Run("tap Garage", "tap UpgradeCar", "tap Engine", "tap AddItemOne", "tap AddItemFive");
            // Item 1001 starts at 2 from the save; one plus five more gives 8.
            Assert.Equal("8/1", Text("NowUpgradeItemNums0"));
            // Method group over the item ids; items 2 and 2004 start unset and reach 0 + 1 + 5 =
            // 6.
            Assert.Equal(new[] { 106, 6, 8, 6 }, new[] { 1, 2, 1001, 2004 }.Select(PlayerData.Instance.GetItem));
            Assert.Equal(6, PlayerPrefs.GetInt("UserItem2004"));
            Assert.DoesNotContain("Error:", s.Output.ToString());
        }
    }

    // SetPlayedLevel saves the unlock; UnLockAllLevel saves it and shows the grid again.
    [Fact]
    public void LevelCheatsUnlockEveryLevel()
    {
        using (Session s = Cheat(0))
        {
            s.Run("tap Play", "tap SetPlayedLevel");
            Assert.Equal(50, PlayerPrefs.GetInt("LastCanPlay"));
            // The lock mark is still on screen, so SetPlayedLevel saves without redrawing the
            // grid.
            Assert.Contains("Cell2/LevelLockMark", s.Screen());
            s.Run("tap UnLockAllLevel");
            Assert.DoesNotContain("LevelLockMark", s.Screen());
            Assert.DoesNotContain("Error:", s.Output.ToString());
        }
    }

    [Theory]
    [InlineData(0, "tap Play|tap EnterJumpRace", 14, 4)]
    [InlineData(5, "tap btShop|wait 0.4|tap btLicense", 10, 3)]
    public void DirectEntriesLoadTheirRace(int scene, string taps, int level, int sceneNext)
    {
        using (Session s = Cheat(scene))
        {
            s.Run(taps.Split('|'));
            // Both entries first load the loading scene, with the level index and SCENE_NEXT
            // naming the race that follows.
            Assert.Equal(new[] { GameHelper.SCENE_LOADING, level, sceneNext }, new[] { Engine.LoadedLevel, GameData.levelIndex, GameHelper.SCENE_NEXT });
            Assert.DoesNotContain("Error:", s.Output.ToString());
        }
    }

    [Theory]
    [InlineData(0, "tap DeleteAllData")]
    [InlineData(5, "tap btShop|wait 0.4|tap Clear")]
    public void WipeButtonsDeleteTheSave(int scene, string taps)
    {
        using (Session s = Cheat(scene, "UserGold 500"))
        {
            s.Run(taps.Split('|'));
            // FirstGameEntered was written by Cheat, so its absence shows that the whole save went
            // and not only the gold.
            Assert.False(PlayerPrefs.HasKey("UserGold") || PlayerPrefs.HasKey("FirstGameEntered"));
            Assert.DoesNotContain("Error:", s.Output.ToString());
        }
    }
}
