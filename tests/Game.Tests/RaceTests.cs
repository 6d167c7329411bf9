/*
 * Drives the race scenes end to end through Session and Player. Each test starts a saved game and
 * taps into a level's race through the menu. It then feeds timed commands (waits, taps, holds,
 * tilts) and checks HUD labels, car controller state, the results table and the logged output.
 * Race builds the common starting point, and the small helpers read labels, cars and the nitro bar
 * by object name. Ranked checks the ranking rules during a classic race. Timings are counted from
 * Race's return, so changes to the countdown, car speeds or track layout shift the expected
 * numbers.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The loading scene and the race, each job played through the scenes as the host builds them,
// on the placeholder track (a loop of about 6 s a lap at top speed, between walls 15 m to each side). The car is
// driven clear of the walls, as a player would: a scrape there turns it and pushes it along.
public class RaceTests
{
    // A saved game past its first launch with this control type (0 buttons, 1 tilt), in the race of the
    // level tapped in the level select: about 0.2 s into the countdown.
    static Session Race(int level, int control, System.Action save = null)
    {
        // The first start is the game's first launch, which goes straight to the loading scene
        // (see the first test). Using it up here lets the restart below reach the menu, and values
        // written between the two starts are read by the restarted game.
        Session s = new Session().Start();
        GamePreferences.Instance.ControlType = control;
        // The optional callback runs at that same point, so a test can buy, equip or upgrade
        // things that the race must then pick up from the save.
        save?.Invoke();
        PlayerData.Instance.SetLastCanPlayLevel(level, true);
        s.Start();
        // "wait 1" covers the loading scene, so by the assert the tapped level's own scene is
        // loaded.
        s.Run("tap Play", "tap LevelButton" + level, "wait 1");
        Assert.Equal(GameData.sceneIndex, Engine.LoadedLevel);
        return s;
    }

    static string Label(string name)
    {
        // The label text is returned as shown, so callers parse numbers themselves.
        return Player.Find(name).GetComponent<UILabel>().text;
    }

    static int Speed()
    {
        // int.Parse throws if the label is not a plain integer; reversing shows as a negative
        // speed such as -54.
        return int.Parse(Label("Speed"));
    }

    static XCarController Car(string name)
    {
        return Player.Find(name).GetComponent<XCarController>();
    }

    static float Bar()
    {
        // The NGUI fill amount of the nitro bar runs from 0 (empty) to 1 (full); tests compare
        // differences of it rather than absolute values.
        return Player.Find("nitropercent").GetComponent<UISprite>().fillAmount;
    }

    // The results in OverInfos, best first: "name time" each.
    static string[] Results()
    {
        PlayerGameOverInfo o = Player.Find("UIRoot").GetComponent<GameScene>().OverInfos;
        // Entries come in OverInfos index order. The second field is whatever GetPlayerTimeStr
        // gives for the mode: a time, a drift score, Survived or Eliminated. It is empty for a car
        // still racing, which leaves a trailing space such as "Lina ".
        return Enumerable.Range(0, o.carnums).Select(i => o.GetPlayerName(i) + " " + o.GetPlayerTimeStr(i)).ToArray();
    }

    [Fact]
    public void TheFirstLaunchShowsLevel1sMissionsAndModeForAWhileThenOpensItsRace()
    {
        using (Session s = new Session().Start())
        {
            // The first launch opens level 1's loading screen at once, without the menu, listing
            // the mode sprite and three mission texts.
            string screen = s.Screen();
            Assert.Contains("UILoading/GameModeSprite [GuanKaLoading_jingSu]", screen);
            Assert.Contains("UILoading/MissionDes0 \"Complete the game\"", screen);
            Assert.Contains("UILoading/MissionDes1 \"Get third place\"", screen);
            Assert.Contains("UILoading/MissionDes2 \"Highest speed reached 150 km/h\"", screen);
            Assert.True(PlayerData.Instance.GetFirstGameEntered());
            // At 0.75 s the loading scene is still up; 0.1 s later scene 2 is loaded with a race
            // of two laps.
            s.Run("wait 0.75");
            Assert.Equal(GameHelper.SCENE_LOADING, Engine.LoadedLevel);
            s.Run("wait 0.1");
            Assert.Equal(2, Engine.LoadedLevel);
            Assert.Contains("InGameUI/totalround \"2\"", s.Screen());
            MenuTests.NoErrors(s);
        }
    }

    [Fact]
    public void AfterTheCountdownTheCarGasesItselfSteersWithTheButtonsAndBrakesIntoReverse()
    {
        using (Session s = Race(1, 0))
        {
            XCarController car = Car("Player");
            s.Run("wait 2.5");
            // About 2.7 s into the countdown the InfoLabel shows "1" and the car has not moved.
            Assert.Equal("1", Label("InfoLabel"));
            Assert.Equal(0, Speed());
            s.Run("wait 1.5");
            string hud = s.Screen();
            // About 4.2 s in, the race runs: no lap done, the player last of four and the clock at
            // one second. With no input held, the car gasses itself up to 20-40 km/h.
            Assert.Contains("InGameUI/currentround \"0\"", hud);
            Assert.Contains("InGameUI/currentrank \"4\"", hud);
            Assert.Contains("InGameUI/totalrank \"4\"", hud);
            Assert.Contains("InGameUI/totaltimeminute \"00:01.\"", hud);
            Assert.InRange(Speed(), 20, 40);
            // forward.x near zero means the car still points down the start straight.
            Assert.True(car.transform.forward.x > -0.01f);
            // Into the track's right-hand turn, so that braking and backing up stay clear of the walls.
            s.Run("hold SteerR", "wait 0.6", "release SteerR", "wait 0.8");
            Assert.True(car.transform.forward.x > 0.3f);
            int speed = Speed();
            // Holding brake first slows the car; held for 3 s more, the controller switches to
            // Reverse and backs up at a steady -54.
            s.Run("hold BrakeL", "wait 0.5");
            Assert.True(Speed() < speed);
            s.Run("wait 3");
            Assert.Equal(XCarController.CarState.Reverse, car.state);
            Assert.Equal(-54, Speed());
            s.Run("release BrakeL", "wait 3");
            // Letting go returns the car to Run, and it gasses forward again.
            Assert.Equal(XCarController.CarState.Run, car.state);
            Assert.True(Speed() > 0);
            MenuTests.NoErrors(s);
        }
    }

    [Fact]
    public void BrakingWhileTiltingAtSpeedDriftsShowingTheDistanceFillingTheNitroBarAndScoring()
    {
        using (Session s = Race(3, 1))
        {
            XCarController car = Car("Player");
            // A tilt of 0.2 steers gently right through the turn; 4 s later the car faces right.
            s.Run("tilt 0.2", "wait 4");
            Assert.True(car.transform.forward.x > 0.1f);
            s.Run("wait 4.6");
            // The bar is read just before the drift, so its rise comes from drifting alone.
            float bar = Bar();
            // A brief brake tap at speed with the tilt held starts the drift. 0.8 s later the
            // drift distance reads 40-80 and the bar has gained 0.1-0.2.
            s.Run("hold BrakeR", "wait 0.1", "release BrakeR", "wait 0.8");
            Assert.Equal(XCarController.CarState.Drift, car.state);
            Assert.InRange(int.Parse(Label("DriftDis")), 40, 80);
            Assert.InRange(Bar() - bar, 0.1f, 0.2f);
            // The drift's score is added only when the drift ends, so it still reads "0" here.
            Assert.Equal("0", Label("Score"));
            // Levelling the tilt ends the drift. The score then lies in 100-200, and
            // ThisTimeGetScore echoes it with a plus sign, e.g. "+150".
            s.Run("tilt 0", "wait 1.5");
            Assert.Equal(XCarController.CarState.Run, car.state);
            int score = int.Parse(Label("Score"));
            Assert.InRange(score, 100, 200);
            Assert.Equal("+" + score, Label("ThisTimeGetScore"));
            s.Run("wait 1.5");
            // The DriftDis label is removed 1.5 s later.
            Assert.Null(Player.Find("DriftDis"));
            MenuTests.NoErrors(s);
        }
    }

    [Fact]
    public void TheNitroButtonBoostsTheTopSpeedAgainForSuperNitroWhileTheBarDrainsTwiceAsFast()
    {
        using (Session s = Race(1, 1))
        {
            XCarController car = Car("Player");
            // A tap at 3 s does nothing: the car is not nitroing and the button keeps its first
            // sprite.
            s.Run("tilt 0.2", "wait 3", "tap NitroButtonL");
            Assert.False(car.nitroing);
            Assert.Contains("NitroButtonL [YouXiJieMian_tanQi]", s.Screen());
            // Past the big nitro pickup, and through the lap's end before the next pickup.
            s.Run("wait 4.6");
            // Once the bar holds nitro from the pickup, the button changes sprite.
            Assert.Contains("NitroButtonL [YouXiJieMian_tanQiBianSe]", s.Screen());
            float bar = Bar();
            // The first tap brings nitro at 201-216 km/h, and step1 is the bar's drop over its 1.2
            // s.
            s.Run("tap NitroButtonL", "wait 1.2");
            Assert.InRange(Speed(), 201, 216);
            float step1 = bar - Bar();
            bar = Bar();
            // The other button, tapped during nitro, gives super nitro at 217-233 km/h.
            s.Run("tap NitroButtonR", "wait 1");
            Assert.InRange(Speed(), 217, 233);
            // The second drop spans 1 s, so it is scaled by 1.2 to compare equal times. A drop of
            // 0.12 in the first 1.2 s and 0.2 in the next second gives 0.2 × 1.2 / 0.12 = 2,
            // inside 1.8-2.2.
            Assert.InRange((bar - Bar()) * 1.2f / step1, 1.8f, 2.2f);
            MenuTests.NoErrors(s);
        }
    }

    // Each car ranked once, and ahead of the player exactly when its distance to the player is positive.
    static void Ranked(XCarController[] cars)
    {
        // Sorted ranks must equal 1..n, so a duplicate or a gap fails; Take lets the same check
        // serve fewer than four cars.
        Assert.Equal(new[] { 1, 2, 3, 4 }.Take(cars.Length), cars.Select(c => c.currentRank).OrderBy(r => r));
        foreach (XCarController c in cars)
            Assert.Equal(c.currentRank < cars[0].currentRank, GameScene.DistanceToPlayer[c.playerId] > 0);
        Assert.Equal(cars[0].currentRank.ToString(), Label("currentrank"));
    }

    [Fact]
    public void AClassicRaceRanksTheCarsCountsTheLapsAndEndsWhenThePlayerFinishes()
    {
        using (Session s = Race(1, 1))
        {
            // The car indices 0-3 follow this order, and cars[0] is the player, as Ranked needs.
            XCarController[] cars = new[] { "Player", "Max", "Lina", "Otto" }.Select(Car).ToArray();
            Assert.Equal(new[] { 0, 1, 2, 3 }, cars.Select(c => c.carData.index));
            s.Run("tilt 0.2", "wait 3");
            // Fifteen checks half a second apart cover 7.5 s of racing after the first 3 s,
            // including the first lap's end.
            for (int i = 0; i < 15; i++)
            {
                s.Run("wait 0.5");
                Ranked(cars);
            }
            // About 10.5 s in, the player is on the second and last lap.
            Assert.Equal("1", Label("currentround"));
            Assert.Equal("LAST LAP", Label("InfoLabel"));
            s.Run("wait 5");
            Assert.Contains("Player (Runner) finished 1. in 11.87 s", s.Output.ToString());
            // When the player finishes, the others are still on their last lap, so their results
            // carry no time yet.
            Assert.All(cars.Skip(1), c => Assert.Equal(1, c.currentRoundNumber));
            // The others in the order they cross the line after the player.
            Assert.Equal(new[] { "Player 0:11:86", "Lina ", "Otto ", "Max " }, Results());
            // By then every mission in LM counts as finished.
            Assert.All(ItemManager.Instance.LM, m => Assert.True(m.Finished));
            Assert.NotNull(Player.Find("InGameUI"));
            // The in-race UI stays 2 s after the finish before the game-over UI replaces it. The
            // AI cars race on and log their finishes within 3 s more.
            s.Run("wait 2");
            Assert.Null(Player.Find("InGameUI"));
            Assert.NotNull(Player.Find("UIGameOver"));
            s.Run("wait 3");
            Assert.Contains("Lina (Bison) finished 2. in 13.53 s\nOtto (Comet) finished 3. in 13.73 s", s.Output.ToString());
            Assert.Contains("Max (Falcon) finished 4.", s.Output.ToString());
            MenuTests.NoErrors(s);
        }
    }

    [Fact]
    public void AnEliminationRaceKnocksOutTheLastCarAtEachIntervalUntilThePlayerFinishes()
    {
        using (Session s = Race(6, 1))
        {
            XCarController otto = Car("Otto"), max = Car("Max");
            s.Run("tilt 0.2", "wait 4.5");
            Assert.Equal("00:04.", Label("totaltimeminute"));
            // In an elimination race the clock label is drawn in red.
            Assert.Equal(Color.red, Player.Find("totaltimeminute").GetComponent<UILabel>().color);
            s.Run("wait 4");
            // Otto is last about 8.5 s in and is knocked out 0.5 s later: the info label names him
            // and his car object is removed.
            Assert.Equal(4, otto.currentRank);
            s.Run("wait 0.5");
            Assert.Equal("Otto OUT", Label("EliminationInfo"));
            Assert.Null(Player.Find("Otto"));
            s.Run("wait 5.5");
            // The next knockout, about six seconds on, takes whichever car is then third of the
            // three left.
            Assert.Equal(3, max.currentRank);
            s.Run("wait 0.5");
            Assert.Equal("Max OUT", Label("EliminationInfo"));
            s.Run("wait 4.5");
            // The log places the last lap between the two knockouts. The results list the
            // survivors first, then the knocked-out cars, last knockout first.
            Assert.Contains("Otto knocked out\nLast lap\nMax knocked out\nPlayer (Runner) finished 1.", s.Output.ToString());
            Assert.Equal(new[] { "Player Survived", "Lina Survived", "Max Eliminated", "Otto Eliminated" }, Results());
            Assert.All(ItemManager.Instance.LM, m => Assert.True(m.Finished));
            MenuTests.NoErrors(s);
        }
    }

    [Fact]
    public void AScoreRaceRanksByTheDriftScoresWhenThePlayerFinishes()
    {
        using (Session s = Race(3, 1))
        {
            // Only tilt and no braking, so the player drifts and scores nothing.
            s.Run("tilt 0.2", "wait 15");
            Assert.Contains("Player (Runner) finished 1.", s.Output.ToString());
            // The AI cars drift at the track's drift points; the player, who never drifted, comes last.
            string[] results = Results();
            Assert.Equal("Player 0", results[3]);
            // Here the second field is the drift score; the first three must be in descending
            // order, so the third being positive makes all three positive.
            int[] scores = results.Take(3).Select(r => int.Parse(r.Split(' ')[1])).ToArray();
            Assert.True(scores[2] > 0);
            Assert.Equal(scores.OrderByDescending(x => x), scores);
            // OverInfos ranks the player by score, fourth, even though the player crossed the line
            // first.
            Assert.Equal(4, Player.Find("UIRoot").GetComponent<GameScene>().OverInfos.GetPlayerRank());
            // Level 3's second mission is not finished in this run.
            Assert.Equal(new[] { true, false, true }, ItemManager.Instance.LM.Select(m => m.Finished));
            MenuTests.NoErrors(s);
        }
    }

    [Fact]
    public void AOneVsOneRaceSetsTheEquippedCarWithItsUpgradesAndColourAgainstTheLevelsRacer()
    {
        GamePreferences p = GamePreferences.Instance;
        // The callback buys car 2, equips it, upgrades its parts and paints it colour 17 before
        // the restart, so the race builds the car from the save.
        using (Session s = Race(5, 1, () => { p.BuyCar(2); p.UserCarIndex = 2; p.UpgradeCarParts(2, 2, 0, 0, 0); p.UpdateCarColorData(2, 17); }))
        {
            XCarController player = Car("Player"), max = Car("Max");
            Assert.Equal(2, player.carData.index);
            // With these upgrades car 2 tops out at 238 km/h, against 219 for the opponent's car
            // 1; the race has two cars.
            Assert.Equal(238, player.topSpeedKPH);
            Assert.Equal(17, player.carBodyMesh.GetComponent<ShaderReaderNew>().colorIndex);
            Assert.Equal(1, max.carData.index);
            Assert.Equal(219, max.topSpeedKPH);
            Assert.Equal("2", Label("totalrank"));
            // A gentler tilt for 6 s, then the usual one, keeps this track's line; the player wins
            // in 10.40 s, logged under car 2's name.
            s.Run("tilt 0.15", "wait 6", "tilt 0.2", "wait 8");
            Assert.Contains("Player (Bison) finished 1. in 10.40 s", s.Output.ToString());
            Assert.Equal(new[] { "Player 0:10:40", "Max " }, Results());
            Assert.Equal(new[] { true, true, false }, ItemManager.Instance.LM.Select(m => m.Finished));
            MenuTests.NoErrors(s);
        }
    }

    [Fact]
    public void ASegmentRaceRunsFromItsStartNodeToItsEndNode()
    {
        using (Session s = Race(4, 1))
        {
            XRoadPathNode[] nodes = Player.Find("RoadSystem").GetComponent<XRoadSystem>().pathNodes;
            // Level 4 is a segment from node 2 to node 12: the player starts within 20 m of node
            // 2, and the finish trigger lies 11-13 m from node 12.
            Assert.True(Vector3.Distance(Car("Player").transform.position, nodes[2].transform.position) < 20);
            Assert.InRange(Vector3.Distance(Player.Find("FinishLineTrigger").transform.position, nodes[12].transform.position), 11, 13);
            s.Run("tilt 0.2");
            // Near a node an AI car's steer limit is three times its base, however many steps it stays there.
            for (int frame = 0; frame < 240; frame++)
            {
                // Stepping one frame at a time checks every AI car's steer limit on each of the
                // 240 steps.
                Engine.Run(Engine.FrameTime);
                Assert.All(new[] { "Max", "Lina", "Otto" }, n => Assert.InRange(Car(n).maxSteerAngle, 0, 3 * Car(n).MaxSteerAngleBase));
            }
            // The race start line gives mode, laps and car count; in this one-lap race the
            // player's finish follows it with no "Last lap" line.
            Assert.Contains("Race: Segment, 1 laps, 4 cars\nPlayer (Runner) finished 1. in 4.43 s", s.Output.ToString());
            Assert.Equal(new[] { "Player 0:04:43", "Lina ", "Otto ", "Max " }, Results());
            Assert.Equal(new[] { true, true, true }, ItemManager.Instance.LM.Select(m => m.Finished));
            MenuTests.NoErrors(s);
        }
    }

    [Fact]
    public void TheResultsListTheCarsInTheOrderTheyCrossTheLine()
    {
        using (Session s = Race(7, 0))
        {
            // With buttons control and no input, the player only gasses along, without steering,
            // for 20 s.
            s.Run("wait 20");
            // Takes the name before "(type) finished" from each finish line, in log order.
            string[] crossed = Regex.Matches(s.Output.ToString(), @"(\w+) \(\w+\) finished").Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(new[] { "Lina", "Otto", "Player", "Max" }, crossed);
            // The results must list the cars in that same order.
            Assert.Equal(crossed, Results().Select(r => r.Split(' ')[0]));
        }
    }

    [Fact]
    public void OnALowEndPhoneARaceOfScene2RunsAsASegmentFromNode16ToNode4()
    {
        // The phone model comes from the process environment, so it is set before Race starts the
        // game.
        Environment.SetEnvironmentVariable("GAME_PHONE_MODEL", "U8800+");
        try
        {
            using (Session s = Race(1, 1))
            {
                XRoadPathNode[] nodes = Player.Find("RoadSystem").GetComponent<XRoadSystem>().pathNodes;
                // For level 1 this loads scene 3, not the scene 2 of the first launch, and the
                // player starts near node 16.
                Assert.Equal(3, Engine.LoadedLevel);
                Assert.True(Vector3.Distance(Car("Player").transform.position, nodes[16].transform.position) < 20);
                s.Run("tilt 0.2", "wait 12");
                // The race still has two laps, so a Last lap line comes before the finish.
                Assert.Contains("Race: Segment, 2 laps, 4 cars\nLast lap\nPlayer (Runner) finished 1. in 8.73 s", s.Output.ToString());
                MenuTests.NoErrors(s);
            }
        }
        finally
        {
            // This is cleared in finally even when an assert fails. The variable is process-wide,
            // and the tests run one after another, as Session's assembly attribute sets.
            Environment.SetEnvironmentVariable("GAME_PHONE_MODEL", null);
        }
    }

    [Fact]
    public void BackingOverTheFinishLineAndCrossingItAgainCountsNoLap()
    {
        using (Session s = Race(1, 1))
        {
            XCarController car = Car("Player");
            // BlockWall stands until the first lap is done, then is removed.
            Assert.NotNull(Player.Find("BlockWall"));
            s.Run("tilt 0.2", "wait 10");
            Assert.Equal("1", Label("currentround"));
            Assert.Null(Player.Find("BlockWall"));
            // The reset sets the car on the road past the line; braking, it stops and backs straight over the line
            // (12 m before node 0), then drives over it again.
            s.Run("wait 0.2", "tap ResetButton", "tilt 0", "hold BrakeL", "wait 6");
            // A z below -14 shows the car backed past the line.
            Assert.True(car.transform.position.z < -14);
            s.Run("release BrakeL", "wait 3");
            // The car then drives forward beyond -8, crossing the line again, yet the lap count
            // stays at 1.
            Assert.True(car.transform.position.z > -8);
            Assert.Equal("1", Label("currentround"));
            MenuTests.NoErrors(s);
        }
    }
}
