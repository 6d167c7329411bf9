/*
 * Plays races entered from the menu. Race boots a save through Menu with ControlType 1 put first,
 * picks a level and waits two seconds, and Won then holds a slight tilt on level 1 until the
 * game-over buttons appear. Until polls in 0.1-second frames, so tests wait for a condition rather
 * than for a fixed time. Car, Gold and Coins read the live singletons on each use. The tests check
 * results, chest, store, daily bonus, sale, resets, crashes, pause, cameras, hints, scenery and
 * the jump race through shown objects, screen text, log markers and saved values.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static MenuTests;

// The race's end and what is around it (game over, chest, daily bonus, not-enough dialog and coin store,
// sale, reset, crashes, pause, camera, tutorials, scenery, the jump race), each played through the scenes as the host
// builds them; then the rules these jobs rest on.
public class RaceEndTests
{
    // Level `level` entered from the menu with tilt control, on a save past its first race with these saved ints.
    static Session Race(int level, params object[] prefs)
    {
        // ControlType 1 is put ahead of the caller's pairs. Play opens the level list, and two
        // seconds of play let the race scene come up.
        Session s = Menu(new object[] { "ControlType", 1 }.Concat(prefs).ToArray());
        s.Run("tap Play", "tap LevelButton" + level, "wait 2");
        return s;
    }

    // Runs frames until done() or for at most that many seconds.
    static bool Until(Session s, Func<bool> done, float seconds)
    {
        // Steps run 0.1 s at a time, so seconds 20 gives at most 200 waits. done() is read again
        // after the loop, so a condition met on the last frame still counts; with seconds 0 no
        // frame runs at all.
        for (float t = 0; t < seconds && !done(); t += 0.1f)
            s.Run("wait 0.1");
        return done();
    }

    // Level 1 driven round to its game over, all three missions done, until its buttons show.
    static Session Won(params object[] prefs)
    {
        Session s = Race(1, prefs);
        // A held tilt of 0.2 keeps the car on level 1's circle through to a win with every mission
        // done; the buttons must show within 20 s.
        s.Run("tilt 0.2");
        Assert.True(Until(s, () => Shown("NextButton"), 20));
        return s;
    }

    /// <summary>
    /// These are expression-bodied, so each read follows the scene and data of that moment,
    /// including after reloads.
    /// </summary>
    static XCarController Car => GameScene.PlayerCarController;
    static int Gold => PlayerData.Instance.GetGold();
    static int Coins => PlayerData.Instance.GetCoin();

    // How far the player's car is from the track's circle (radius 42 round x = 42).
    static float OffTrack() => Mathf.Abs((Car.transform.position - new Vector3(42, 0, 0)).magnitude - 42);

    [Fact]
    public void AWonRaceShowsTheResultsKeepsTheBestStarsUnlocksTheNextLevelAndPaysTheMissions()
    {
        // Level 1 is saved with two stars out of a total of five.
        using (Session s = Won("UserGold", 0, "LevelStar1", 2, "TotalStar", 5))
        {
            string screen = s.Screen();
            // The player ranks first of four, and the fifth row exists but stays blank.
            Assert.Contains("Ranks0 \"1\"", screen);
            Assert.Contains("PlayerNames0 \"Player\"", screen);
            Assert.Contains("PlayerCarName0 \"Runner\"", screen);
            // The time must be under a minute, with its seconds between 10 and 19.
            Assert.Matches("PlayerTime0 \"0:1\\d:\\d\\d\"", screen);
            Assert.Contains("Ranks3 \"4\"", screen);
            Assert.Contains("Ranks4 \"\"", screen);
            Assert.Contains("Mission1 \"Get third place\"", screen);
            Assert.Contains("ResultTexture [You win_]", screen);
            Assert.Contains("NextButton/Label \"NEXT\"", screen);
            // The prize money counts up on screen, so it is polled for up to 2 s until it reads
            // 450.
            Assert.True(Until(s, () => Player.Find("MoneyNum").GetComponent<UILabel>().text == "450", 2));
            for (int i = 0; i < 3; i++)
                Assert.Equal(1f, Player.Find("Mission" + i + "/Star").GetComponent<UISprite>().alpha);
            // Three stars replace the saved two, and the total grows only by the difference: 5 +
            // (3 - 2) = 6. Level 2 is also unlocked and the third mission marked passed.
            Assert.Equal(3, PlayerData.Instance.GetLevelStar(1));
            Assert.Equal(6, PlayerData.Instance.GetTotalStar());
            Assert.Equal(2, PlayerData.Instance.GetLastCanPlayLevel());
            Assert.True(PlayerData.Instance.GetLevelMissionPassed(1, 3));
            Assert.Equal(450, Gold);

            // Menu returns to scene 0, and the log shows scene 1 loading after the race's scene 2
            // on the way back.
            s.Run("tap MenuButton", "wait 1");
            Assert.Equal(0, Engine.LoadedLevel);
            string log = s.Output.ToString();
            Assert.True(log.LastIndexOf("[scene 2 loaded]") < log.LastIndexOf("[scene 1 loaded]"));
            NoErrors(s);
        }
    }

    [Fact]
    public void ALostRaceOffersTheBeginnerPackUnpaidAndNextRunsTheRaceAgain()
    {
        using (Session s = Race(6, "LastCanPlay", 14))
        {
            // Held back, the player is the last car when the first knock-out comes.
            s.Run("hold BrakeL");
            Assert.True(Until(s, () => Shown("NextButton"), 25));
            // The first lost race brings the upgrade guide and marks it shown, so that it comes once.
            Assert.True(Shown("RaceHints5"));
            Assert.True(PlayerData.Instance.FirstLoseTutorialPoped);
            // A loss pays nothing, adds no star and unlocks nothing, so LastCanPlay stays at 14.
            string screen = s.Screen();
            Assert.Contains("ResultTexture [You lose_]", screen);
            Assert.Contains("NextButton/Label \"RESTART\"", screen);
            Assert.Contains("MoneyNum \"0\"", screen);
            Assert.Equal(0, PlayerData.Instance.GetLevelStar(6));
            Assert.Equal(14, PlayerData.Instance.GetLastCanPlayLevel());
            Assert.Contains("BeginnerPackButtonLabel \"$4.99\"", screen);
            // The sale countdown may read 46 or 47 hours left; the pattern accepts either.
            Assert.Matches("TimeLimitText \"4[67]:\\d\\d:\\d\\d\"", screen);
            Assert.Equal(0, UIStateManager.Instance.GetComponent<GameScene>().LoseTime);

            // The pack button sends the beginner pack's SKU to billing, and closing the sale
            // leaves the game-over page.
            s.Run("tap BeginnerPackButton");
            Assert.Equal(Platform.coinSkus[Platform.BegineerPackPurchaseIndex], Platform.BillingRequests.Last());
            s.Run("tap SaleClose");
            Assert.False(Shown("InGameSalePage"));
            // Next, labelled RESTART, loads the race scene a second time, so its marker appears
            // twice in the log.
            s.Run("tap NextButton", "wait 1");
            Assert.Equal(2, s.Output.ToString().Split("[scene 2 loaded]").Length - 1);
            Assert.True(Shown("InGameUI"));
            Assert.False(Shown("UIGameOver"));
            NoErrors(s);
        }
    }

    [Fact]
    public void TheChestGivesTheFirstSpinPrizeFreeThenDrawsFromThePrizesLeftForCoins()
    {
        // Gold 0 leaves the total as prize money alone; 6 coins pay for one 5-coin spin with 1
        // coin left.
        using (Session s = Won("UserGold", 0, "UserCoin", 6))
        {
            s.Run("tap NextButton");
            string chest = s.Screen();
            Assert.False(Shown("UIGameOver"));
            // Level 1 with three stars: its third MissionReward row.
            Assert.Contains("Prize0 [ShangDianJieMian_papaerMoney1]", chest);
            Assert.Contains("Prize0/Num \"300\"", chest);
            Assert.Contains("Prize4 [Icon_item2002]", chest);
            Assert.Contains("SpinCostLabel \"FREE\"", chest);
            Assert.Contains("PlayerGem \"6\"", chest);

            // The first spin is free and pays Prize0's 300 cash, for 450 + 300. The won prize
            // leaves the wheel: slot 0 shows another icon, slot 4 is gone, and the next spin costs
            // 5.
            s.Run("tap Spin");
            Assert.Equal(450 + 300, Gold);
            Assert.Contains("RewardNum \"300\"", s.Screen());
            Assert.Equal("Icon_baoShi", Player.Find("Prize0").GetComponent<UISprite>().spriteName);
            Assert.Null(Player.Find("Prize4"));
            Assert.Contains("SpinCostLabel \"5\"", s.Screen());

            // GetItem(2) drops by the 5-coin spin price, so 5 is added back for it. After that,
            // exactly one of the four items must have grown, and RewardNum must show that gain.
            int[] ids = { 2, 1001, 1009, 2002 };
            int[] before = ids.Select(PlayerData.Instance.GetItem).ToArray();
            s.Run("tap Spin");
            int[] gained = ids.Select((id, i) => PlayerData.Instance.GetItem(id) - before[i] + (id == 2 ? 5 : 0)).ToArray();
            Assert.Single(gained, g => g > 0);
            Assert.Contains(gained.Max().ToString(), Player.Find("RewardNum").GetComponent<UILabel>().text);
            // Five prizes minus two drawn leaves three, each with a /Num label.
            Assert.Equal(3, s.Screen().Split("/Num ").Length - 1);

            s.Run("tap ChestNext", "wait 1");
            Assert.Equal(0, Engine.LoadedLevel);
            NoErrors(s);
        }
    }

    [Fact]
    public void TooFewCoinsForASpinLeadToTheCoinStoreOfTheRaceWhichAsksBilling()
    {
        // With 4 coins the free spin goes through, and the second spin, at 5 coins, is one short.
        using (Session s = Won("UserCoin", 4))
        {
            s.Run("tap NextButton", "tap Spin", "tap Spin");
            string dialog = s.Screen();
            Assert.Contains("NotEnoughTitle \"NOT ENOUGH COINS\"", dialog);
            Assert.Equal(4, Coins);
            s.Run("tap Cancel");
            Assert.False(Shown("NotEnoughPage"));

            // From the chest, GoToShop opens the race's own store in item mode 1 rather than
            // leaving the scene. AddGem3 asks billing for "gems_3", and closing the store returns
            // to the chest, still in scene 2.
            s.Run("tap Spin", "tap GoToShop");
            Assert.False(Shown("NotEnoughPage"));
            Assert.True(Shown("InGameStorePage"));
            Assert.Equal(1, GameData.StoreItemMode);
            s.Run("tap AddGem3");
            Assert.Equal("gems_3", Platform.BillingRequests.Last());
            s.Run("tap StoreClose");
            Assert.False(Shown("InGameStorePage"));
            Assert.True(Shown("OpenChestPage"));
            Assert.Equal(2, Engine.LoadedLevel);
            NoErrors(s);
        }
    }

    [Fact]
    public void TheDailyBonusWhenDueOpensOverTheChestAndIsTakenThere()
    {
        using (Session s = Won("UserGold", 0, "Rated", 1))
        {
            s.Run("tap NextButton");
            Assert.True(Shown("DailyPage"));
            Assert.True(Shown("OpenChestPage"));
            // The first daily button pays 1000 cash and marks today's bonus taken, while the chest
            // stays open beneath it.
            s.Run("tap Buttons0");
            Assert.Equal(450 + 1000, Gold);
            Assert.True(PlayerData.Instance.GetHasGetDaily());
            Assert.False(Shown("DailyPage"));
            Assert.True(Shown("OpenChestPage"));
            NoErrors(s);
        }
    }

    [Fact]
    public void TheResetButtonPutsTheCarBackOnTheRoadAndACarStuckAtTheWallIsPutBackByItself()
    {
        using (Session s = Race(1))
        {
            // A hard left tilt for a second, then a slight one for 4.5 s, leaves the car stopped
            // more than 10 off the circle.
            s.Run("wait 1", "tilt -1", "wait 1", "tilt -0.2", "wait 4.5");
            Assert.True(OffTrack() > 10);
            Assert.True(Car.currentSpeed < 1);
            // Reset puts the car within 2 of the circle, moving at 25 and facing within 30° of the
            // path node it is heading for.
            s.Run("tap ResetButton");
            Assert.True(OffTrack() < 2);
            Assert.Equal(25f, Car.rigidbody.velocity.magnitude, 0);
            Assert.True(Vector3.Angle(Car.transform.forward, Car.roadSystem.pathNodes[Car.currentTargetIndex].transform.forward) < 30);

            // Steered off again, it stops at the wall: a second there brings it back (after the race's first 10 s).
            Assert.True(Until(s, () => Car.currentSpeed < 1, 3));
            Assert.True(Until(s, () => OffTrack() < 2, 4));
            NoErrors(s);
        }
    }

    [Fact]
    public void AHeadOnHitAtSpeedPlaysTheCrashAndResetsTheCarAGlancingOneTurnsItAlongAndTheAIDodgesACar()
    {
        // The Comet, from the start of the segment race of level 10, whose missions hold "No Crash": straight on from
        // the inner side of the road into the outer wall.
        using (Session s = Race(10, "LastCanPlay", 14, "UserCarIndex", 3, "Car3Owned", 1))
        {
            // Six seconds of slight tilt put the Comet on the inner side, and tilt 0 then drives
            // it straight across into the wall.
            s.Run("tilt 0.2", "wait 6", "tilt 0");
            // While the crash plays, time runs at 0.1, the UI state is UIDestroySelf, the car is
            // parented under AnimationBase and an explosion object exists.
            Assert.True(Until(s, () => Car.showingDestoryEffect, 3));
            Assert.Equal(0.1f, Time.timeScale);
            Assert.Equal("UIDestroySelf", UIStateManager.Instance.currentState.Key());
            Assert.Equal("AnimationBase", Car.transform.parent.name);
            Assert.Contains(Engine.RootObjects, o => o.name.StartsWith("Explosion"));
            // The No Crash mission counts this one crash and is not finished.
            LevelMission crash = ItemManager.Instance.LM.Single(m => m.mtype == MissionType.Crash);
            Assert.Equal(1, crash.CompleteValue);
            Assert.False(crash.Finished);

            // When the effect ends, time runs at 1 again, the car has no parent and it is set back
            // on the track.
            Assert.True(Until(s, () => !Car.showingDestoryEffect, 3));
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(Car.transform.parent);
            Assert.True(OffTrack() < 2);
        }
        // Straight on from the grid of level 1, the player runs into the car ahead, which dodges, then meets the
        // wall at a slant and slides along it.
        using (Session s = Race(1))
        {
            s.Run("wait 4.5");
            // After 4.5 s straight on, the car named Max ahead of the player has a nonzero dodge
            // direction.
            XCarController ahead = Engine.RootObjects.Select(o => o.GetComponent<XCarController>()).First(c => c != null && c.name == "Max");
            Assert.NotEqual(0f, ahead.DodgeDir);
            // Within 4 s the player leaves the circle by more than 11. A second later there is
            // still no crash effect, the car is turned more than 40° from world forward and it
            // remains off the track.
            Assert.True(Until(s, () => OffTrack() > 11, 4));
            s.Run("wait 1");
            Assert.False(Car.showingDestoryEffect);
            Assert.True(Vector3.Angle(Car.transform.forward, Vector3.forward) > 40);
            Assert.True(OffTrack() > 10);
            NoErrors(s);
        }
    }

    [Fact]
    public void PauseStopsTheRaceAndRetryGoesOnFromThere()
    {
        using (Session s = Race(1))
        {
            // Pausing after five seconds of driving sets timeScale to 0 and shows the retry button
            // over a background; two seconds later the position and the race time are unchanged.
            s.Run("tilt 0.2", "wait 5", "tap PauseButton");
            Vector3 at = Car.transform.position;
            float time = Car.timeTotal;
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Shown("btGamePauseRetry"));
            Assert.True(Shown("uiBackground"));
            s.Run("wait 2");
            Assert.Equal(at, Car.transform.position);
            Assert.Equal(time, Car.timeTotal);

            // Retry resumes rather than restarts. timeScale is 1 again, and a second later the car
            // is more than 20 from where it paused, while the log still holds a single "Race:"
            // line, the Classic one.
            s.Run("tap btGamePauseRetry", "wait 1");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Shown("btGamePauseRetry"));
            Assert.True(Vector3.Distance(at, Car.transform.position) > 20);
            Assert.Contains("Race: Classic", s.Output.ToString());
            Assert.Single(s.Output.ToString().Split('\n'), l => l.StartsWith("Race:"));
            NoErrors(s);
        }
    }

    [Fact]
    public void TheCameraButtonGoesRoundTheRaceCameras()
    {
        using (Session s = Race(1))
        {
            s.Run("tilt 0.2", "wait 4");
            XCarCamera cam = Car.carCamera;
            // back() is how far the camera sits behind the car along the car's forward; a negative
            // value puts it ahead of the car's origin.
            Func<float> back = () => Vector3.Dot(Car.transform.position - cam.transform.position, Car.transform.forward);
            Assert.Equal(CameraMode.Rear, cam.mode);
            Assert.InRange(back(), 4, 8);
            s.Run("tap CamButton");
            Assert.Equal(CameraMode.Bumper, cam.mode);
            Assert.InRange(back(), -3, -1);
            // The output length is noted first so that only what "show GameCamera" prints is
            // compared.
            int shown = s.Output.GetStringBuilder().Length;
            s.Run("show GameCamera");
            Assert.StartsWith("GameCamera at " + cam.transform.position + " turned " + cam.transform.eulerAngles, s.Output.ToString().Substring(shown));
            s.Run("tap CamButton");
            Assert.Equal(CameraMode.Front, cam.mode);
            // In Front mode back() exceeds 8, and one more tap returns to Rear, so the three modes
            // loop.
            Assert.True(back() > 8);
            s.Run("tap CamButton");
            Assert.Equal(CameraMode.Rear, cam.mode);
            NoErrors(s);
        }
    }

    [Fact]
    public void TheFirstRaceOfLevel1ShowsItsTutorialHintsAtTheirTriggersAndLaterRacesDoNot()
    {
        using (Session s = Race(1))
        {
            // Entering the first race marks the base tutorial as entered.
            Assert.True(PlayerData.Instance.BaseTutorialEntered);
            s.Run("tilt 0.2");
            // Hint 0 shows within 6 s, and hint 1 replaces it within 14 s more.
            Assert.True(Until(s, () => Shown("RaceHints0"), 6));
            Assert.True(Until(s, () => Shown("RaceHints1"), 14));
            Assert.False(Shown("RaceHints0"));
            // A turn hint takes the nitro buttons away while it shows; its end gives them back.
            Assert.False(Shown("NitroButtonL"));
            Assert.True(Until(s, () => Shown("NitroButtonL"), 4));
            Assert.True(Until(s, () => Shown("RaceHints3"), 8));
            // The drift hint is for button control only.
            Assert.False(Until(s, () => Shown("RaceHints4"), 3));

            // In a second run of level 1 in the same session, the map's tutorial triggers are
            // inactive and no RaceHints object becomes active within 3 s.
            s.Start();
            s.Run("tap Play", "tap LevelButton1", "wait 2", "tilt 0.2", "wait 8");
            Assert.DoesNotContain(Engine.RootObjects, o => o.name == "Map" && o.transform.FindChild("TutorialTriggers").gameObject.activeSelf);
            Assert.False(Until(s, () => Player.Active().Any(p => p.Key.Contains("RaceHints")), 3));
            NoErrors(s);
        }
    }

    [Fact]
    public void TheSeagullFliesUpAsThePlayerPassesTheFanTurnsWithTheCarAndSmallPhonesGetTheLowMaterials()
    {
        using (Session s = Race(1, "BaseEntered", 1))
        {
            // The seagull stays hidden until the player passes, and the car's fan is at rest
            // before driving starts.
            Assert.False(Shown("Seagull"));
            Transform fan = Car.transform.FindChild("car/Fan");
            Quaternion still = fan.localRotation;
            s.Run("tilt 0.2");
            Assert.True(Until(s, () => Shown("Seagull"), 14));
            // Its flight's boundary markers stay hidden.
            Assert.All(new[] { "Side", "Down", "Forward" }, m => Assert.False(Shown("Seagull/" + m)));
            // Within one second the bird moves more than 3 along z.
            Vector3 at = Player.Find("Seagull").transform.position;
            s.Run("wait 1");
            Assert.True(Player.Find("Seagull").transform.position.z > at.z + 3);
            Assert.NotEqual(still, fan.localRotation);
            // With no phone model set, level 1 uses the full material and shows the billboard.
            Assert.Equal("HT_shaTan1", Player.Find("Scenery_HT_shaTan1").renderer.sharedMaterial.name);
            Assert.True(Shown("Billboard"));
            NoErrors(s);
        }
        foreach (string phone in new[] { "U8800+", "SM-T210" })
        {
            // GAME_PHONE_MODEL names the phone the game sees; U8800+ counts as small and SM-T210
            // does not.
            Environment.SetEnvironmentVariable("GAME_PHONE_MODEL", phone);
            try
            {
                using (Session s = Race(7, "LastCanPlay", 14))
                {
                    bool small = phone == "U8800+";
                    // A small phone gets the _Low materials, the Unlit/Texture shader in place of
                    // Mobile/Diffuse, and the billboard. The other phone gets the normal materials
                    // and no billboard.
                    Assert.Equal(small ? "HT_shaTan_Low" : "HT_shaTan1", Player.Find("Scenery_HT_shaTan1").renderer.sharedMaterial.name);
                    Assert.Equal(small ? "SD_qiuLing_Low" : "SD_qiuLing_012", Player.Find("Scenery_SD_qiuLing_012").renderer.sharedMaterial.name);
                    Assert.Equal(small ? "Unlit/Texture" : "Mobile/Diffuse", Player.Find("Scenery_Rock").renderer.sharedMaterial.shader.name);
                    Assert.Equal(small, Shown("Billboard"));
                    NoErrors(s);
                }
            }
            finally
            {
                // The variable is cleared after each phone so that later sessions see no model.
                Environment.SetEnvironmentVariable("GAME_PHONE_MODEL", null);
            }
        }
    }

    [Fact]
    public void TheJumpRaceLoadsThePlayersCarAndItsPagesTakeTheJumpRaceWay()
    {
        using (Session s = Race(14, "LastCanPlay", 14, "UserCoin", 0, "Rated", 1))
        {
            // Level 14 is the jump race, in scene 4, with the player object driven by JumpRaceCar
            // and carrying the equipped Runner.
            Assert.Equal(4, Engine.LoadedLevel);
            Assert.NotNull(Player.Find("Player").GetComponent<JumpRaceCar>());
            Assert.Equal("Runner", JumpRaceManager.instance.car.carName);
            s.Run("wait 3");
            // Three seconds in, its timer reads between 3 and 4.5.
            Assert.InRange(JumpRaceManager.instance.GetTime(), 3, 4.5f);

            // How the jump race plays is not in the code: its end comes with no mission done.
            s.Run("tap JumpRaceManager.GameOver", "wait 3");
            // The result has a single row with the time in seconds and up to six decimals. The
            // lost race offers RESTART and the sale, and LoseTime stands at 0.
            string over = s.Screen();
            Assert.Contains("PlayerCarName0 \"Runner\"", over);
            Assert.Matches("PlayerTime0 \"\\d\\.\\d{1,6}\"", over);
            Assert.Contains("Ranks1 \"\"", over);
            Assert.Contains("NextButton/Label \"RESTART\"", over);
            Assert.True(Shown("InGameSalePage"));
            Assert.Equal(0, JumpRaceManager.instance.LoseTime);
            s.Run("tap SaleClose", "tap NextButton", "wait 1");
            // Next reloads scene 4, so its marker appears for the second time.
            Assert.Equal(2, s.Output.ToString().Split("[scene 4 loaded]").Length - 1);

            // With a mission done, as its play would report, Next opens the chest and the daily bonus over it.
            ItemManager.Instance.UpdateMissionStatus(MissionType.PerfectJump, 1);
            // One PerfectJump earns one star, and Next opens the chest. The daily bonus is then
            // taken and closed and the free spin drawn. The second spin is short with 0 coins, and
            // its shop button opens the race store.
            s.Run("tap JumpRaceManager.GameOver", "wait 3", "tap NextButton");
            Assert.Equal(1, PlayerData.Instance.GetLevelStar(14));
            Assert.True(Shown("OpenChestPage"));
            s.Run("tap Buttons0", "tap DailyClose", "tap Spin", "tap Spin", "tap GoToShop");
            Assert.True(Shown("InGameStorePage"));
            s.Run("tap StoreClose", "tap ChestNext", "wait 1");
            Assert.Equal(0, Engine.LoadedLevel);
            NoErrors(s);
        }
    }

    [Fact]
    public void TheSaleFollowsALossOnlyWhileThePackIsOnSaleAndUnboughtAndOnceASession()
    {
        // Both saves keep the pack off sale, one through Beginner 1 and one through a saved sale
        // end date. A loss on either shows game over without the sale, and LoseTime becomes 1.
        foreach (object[] prefs in new[] { new object[] { "Beginner", 1 }, new object[] { "SaleEndDateSeted", 1, "SaleEndYear", 2020 } })
        {
            using (Session s = Race(14, prefs.Concat(new object[] { "LastCanPlay", 14 }).ToArray()))
            {
                s.Run("tap JumpRaceManager.GameOver");
                Assert.True(Shown("UIGameOver"));
                Assert.False(Shown("InGameSalePage"));
                Assert.Equal(1, JumpRaceManager.instance.LoseTime);
            }
        }
        using (Session s = Race(14, "LastCanPlay", 14))
        {
            // On a default save the first loss shows the sale. After closing it, restarting and
            // losing again, the sale stays hidden and LoseTime stands at 1.
            s.Run("tap JumpRaceManager.GameOver", "tap SaleClose", "wait 3", "tap NextButton", "wait 1", "tap JumpRaceManager.GameOver");
            Assert.False(Shown("InGameSalePage"));
            Assert.Equal(1, JumpRaceManager.instance.LoseTime);
            NoErrors(s);
        }
    }
}
