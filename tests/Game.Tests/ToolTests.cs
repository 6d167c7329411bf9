using System.Linq;
using UnityEngine;
using Xunit;

// Issue 9: the scene tools and debug helpers, run in the host's tools scene (6) as in the editor.
public class ToolTests
{
    static T Tool<T>(string path) where T : Component
    {
        return Player.Find(path).GetComponent<T>();
    }

    [Fact]
    public void RoadSideGenerateWallsTheRoadEdges()
    {
        using (Session s = new Session().Start(6))
        {
            Transform sides = Player.Find("RoadSides").transform;
            s.Run("tap RoadSideGenerate.GenerateRoadSide");
            Transform[] walls = sides.Cast<Transform>().ToArray();
            Assert.Equal(new[] { "Wall1", "Wall2", "Wall3", "Wall4" }, walls.Select(w => w.name));
            Assert.Equal(new[] { -4f, 4f, -4f, 4f }, walls.Select(w => (float)System.Math.Round(w.position.x)));
            Assert.All(walls, w => Assert.True(w.localScale == new Vector3(1f, 2f, 10f)));
            s.Run("tap RoadSideGenerate.ShowOrHide", "tap RoadSideGenerate.DisableBoxCollider");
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
            Assert.Equal("3,1,0,0.5,2,0.5,-1,0,0,0.5,1,0,0", Tool<DecalPosCalculate>("DecalCar").ResultString);
        }
    }

    [Fact]
    public void DeleteUnUsedMeshColliderRemovesOnlyMeshColliders()
    {
        using (Session s = new Session().Start(6))
        {
            Transform scenery = Player.Find("Scenery").transform;
            Assert.Equal(3, scenery.GetComponentsInChildren<MeshCollider>().Length);
            s.Run("tap DeleteUnUsedMeshCollider.DeleteColliders");
            Assert.Empty(scenery.GetComponentsInChildren<MeshCollider>());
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
            s.Output.GetStringBuilder().Clear();
            s.Run(command);
            Assert.Equal(lines.Split('|'), s.Output.ToString().Split('\n').Select(l => l.Trim()).Where(l => l != "" && l != "align"));
        }
    }

    [Fact]
    public void ToolsSetTimeScaleLayOutCarsAndToggleUI()
    {
        using (Session s = new Session().Start(6))
        {
            s.Run("key PageUp");
            Assert.Equal(1.5f, Time.timeScale);
            s.Run("key Keypad3");
            Assert.Equal(5f, Time.timeScale);
            s.Run("tap Tools.GetMeshHighestPoint", "tap Tools.PutALLCarInScene", "tap Tools.HideUnUseUI");
            Assert.Contains("3.5", s.Output.ToString().Split('\n').Select(l => l.Trim()));
            Assert.Equal(new[] { 537f, 532.5f, 528f, 523.5f }, Engine.RootObjects.Where(o => o.name.EndsWith("(Clone)")).Select(o => o.transform.position.x));
            Transform ui = GameObject.Find("UIGameRoot2D").transform;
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
            Assert.InRange(fan.eulerAngles.y - before, 29.9f, 30.1f);
        }
    }

    [Fact]
    public void DistanceCullingMarksVisibility()
    {
        using (Session s = new Session().Start(6))
        {
            Assert.Equal(Color.cyan, Gizmos.color);
            Player.Find("Camera").transform.Rotate(0f, 180f, 0f);
            s.Run("wait 0.1");
            Assert.Equal(Color.red, Gizmos.color);
        }
    }

    [Fact]
    public void ShaderReaderAppliesItsPreset()
    {
        using (new Session().Start(6))
        {
            Material paint = Player.Find("PaintedCar/body").renderer.sharedMaterial;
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
            Assert.Equal(new Vector4(0.1f, 0.2f, 0f, 0f), paint.GetVector("_SpecOffset"));
            paint.SetColor("_Color", Color.green);
            int index = ShaderDataNewManager.Instance.GetAvailableColorIndex();
            reader.SetColorIndex(index, false);
            ShaderDataNewManager.Instance.SaveParameter(reader.GetParameters());
            Assert.Contains("save success!", s.Output.ToString());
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
            Assert.Contains("PhoneModel \"" + Platform.GetPhoneModel() + "\"", s.Screen());
        }
    }
}
