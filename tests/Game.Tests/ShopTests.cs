/*
 * Plays the menu scene through Session, Player and the MenuTests helpers. Each test starts the
 * menu on the saved values passed to Menu and taps through a page. It then checks what is shown,
 * what PlayerData and GamePreferences hold, and what Platform was asked for, such as billing SKUs
 * and platform calls. Platform.Today pins the day for the daily-bonus tests and is reset in
 * finally blocks, so later tests see the real day. The last test calls the chest draws directly on
 * ItemManager and LotteryData to check their weights and the fifth-opening rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static MenuTests;

// The menu's level select, shop, lottery, sale packs, daily bonus, settings, credits and hints, each played
// through scene 0 as the host builds it; then the rules these jobs rest on.
public class ShopTests
{
    static bool On(string button)
    {
        // A button can be present yet disabled; tests use this for pages that stay shown but
        // refuse taps.
        return Player.Find(button).GetComponent<UIButton>().isEnabled;
    }

    static string Label(string name)
    {
        return Player.Find(name).GetComponent<UILabel>().text;
    }

    // A return to the menu within the same run, as the loading scene makes after a race.
    static void BackToMenu()
    {
        // Loads scene 0 and runs one frame so the new menu is built before the next check. Unlike
        // Session.Start, the run goes on, keeping in-memory state such as GameData.
        Engine.LoadScene(0);
        Engine.Frame();
    }

    [Fact]
    public void LevelSelectShowsEachLevelStartsAnOpenOneAndUnlocksAStarGatedOneOnlyWithTheStars()
    {
        using (Session s = Menu("LastCanPlay", 4, "LevelStar1", 2, "TotalStar", 8))
        {
            s.Run("tap Play");
            string grid = s.Screen();
            // Each cell holds one LevelIndexLabel, so the split's pieces minus one count the
            // cells, which must match the level table's length.
            Assert.Equal(DataLoader.leveldatas.Length, grid.Split("/LevelIndexLabel ").Length - 1);
            Assert.Contains("Cell4/NowLevelType \"SPEED\"", grid);
            // Two stars saved for level 1 show slot 1 with one sprite and slot 2 with the other.
            Assert.Contains("Cell1/LevelStars1 [Icon_xingXing]", grid);
            Assert.Contains("Cell1/LevelStars2 [Icon_kongXingXing]", grid);
            // LastCanPlay 4 opens level 4. Level 5 stays locked, with no stars and no unlock
            // button, and level 6 shows the 8 saved stars against the 9 it needs.
            Assert.DoesNotContain("Cell4/LevelLockMark", grid);
            Assert.DoesNotContain("Cell5/LevelStars0", grid);
            Assert.Contains("Cell5/LevelLockMark", grid);
            Assert.DoesNotContain("Unlock5", grid);
            Assert.Contains("Cell6/UnlockStar \"8/9\"", grid);

            // A locked cell does nothing; 8 stars of 9 cannot open level 6.
            s.Run("tap LevelButton5", "tap Unlock6", "tap ConfirmButton");
            // The confirm stays disabled, and after cancelling, LastCanPlay is still 4.
            Assert.False(On("ConfirmButton"));
            s.Run("tap UnlockCancel");
            Assert.False(Shown("UnlockPage"));
            Assert.Equal(4, PlayerData.Instance._LastCanPlay);

            // A ninth star, won in a race, lets the confirm open it and the levels before it.
            PlayerData.Instance.SetLevelStar(4, 1);
            // With 9 stars the confirm opens level 6, which moves LastCanPlay past the locked
            // level 5 as well.
            s.Run("tap Unlock6", "tap ConfirmButton");
            Assert.Equal(6, PlayerData.Instance._LastCanPlay);
            grid = s.Screen();
            Assert.DoesNotContain("Cell6/LevelLockMark", grid);
            Assert.Contains("Cell6/LevelStars0 [Icon_kongXingXing]", grid);

            s.Run("tap LevelButton4");
            // Tapping level 4 fills GameData from the level's row (id, scene, map, mode, laps,
            // start and end node) and sets the scene after loading to 2. It then loads the loading
            // scene.
            Assert.Equal(new object[] { 4, 2, "NewYork", MatchType.Segment, 1, 2, 12, 2 }, new object[] { GameData.levelID, GameData.sceneIndex,
                GameData.MapName, GameData.matchtype, GameData.Laps, GameData.StartNode, GameData.EndNode, GameHelper.SCENE_NEXT });
            Assert.Equal(GameHelper.SCENE_LOADING, Engine.LoadedLevel);
            NoErrors(s);
        }
    }

    [Fact]
    public void TheShopSwitchesTabsAndOffersOnlyTheSalePacksNeitherBoughtNorEnded()
    {
        // Upgrade 1 and a sale end already past leave BuySale2 as the only pack on offer.
        using (Session s = Menu("Upgrade", 1, "SaleEndDateSeted", 1, "SaleEndYear", 2020, "SaleEndMonth", 1, "SaleEndDay", 1))
        {
            s.Run("tap Shop");
            Assert.True(Shown("ShopPage/MoneyPage"));
            Assert.False(Shown("ShopPage/ChestPage"));
            // Each tab shows its own page and hides the one before.
            s.Run("tap GemTab");
            Assert.True(Shown("ShopPage/GemPage"));
            Assert.False(Shown("ShopPage/MoneyPage"));
            // The chest grid is read after a short wait; the active tab is marked by its sprite.
            s.Run("tap ChestTab", "wait 0.1");
            string chests = s.Screen();
            Assert.Contains("ChestTab [Button_diBuJuSeAnNiu]", chests);
            Assert.Contains("GemTab [Button_diBuHeiSeAnNiu]", chests);
            Assert.False(Shown("ShopPage/GemPage"));
            Assert.Contains("ChestGrid/BuyChest1", chests);
            Assert.Contains("ChestGrid/BuySale2", chests);
            Assert.DoesNotContain("BuySale1", chests);
            Assert.DoesNotContain("BuySale3", chests);
            NoErrors(s);
        }
    }

    [Fact]
    public void EachCashAndCoinPackAsksBillingForItsSku()
    {
        using (Session s = Menu("UserGold", 10, "UserCoin", 20))
        {
            s.Run("tap Shop");
            // Cash packs 1-6 ask for coinSkus 6-11 and gem packs 1-6 for coinSkus 0-5;
            // BillingRequests[^1] is the latest request. For example, AddMoney3 asks for
            // coinSkus[8].
            for (int i = 1; i <= 6; i++)
            {
                s.Run("tap AddMoney" + i);
                Assert.Equal(Platform.coinSkus[5 + i], Platform.BillingRequests[^1]);
            }
            s.Run("tap GemTab");
            for (int i = 1; i <= 6; i++)
            {
                s.Run("tap AddGem" + i);
                Assert.Equal(Platform.coinSkus[i - 1], Platform.BillingRequests[^1]);
            }
            // The gem page is still shown after all the taps.
            Assert.True(Shown("ShopPage/GemPage/AddGem6"));
            NoErrors(s);
        }
    }

    [Fact]
    public void BuyingAChestTakesItsPriceAndTheLotteryCreditsItsPrizeAtOnceThenGoesBackToTheChestTab()
    {
        using (Session s = Menu("UserGold", 2000, "UserCoin", 34, "OpenChest2", 4))
        {
            // A first chest 1, for gold: a row of chest 1's table, credited at the tap, then shown.
            s.Run("tap Shop", "tap ChestTab", "tap BuyChest1", "key Escape");
            Assert.Equal(0, PlayerData.Instance.GetGold());
            // Item counts in DataLoader.itemdatas order, taken before and after the opening, show
            // the prize by which count changed.
            Func<int[]> held = () => DataLoader.itemdatas.Select(i => PlayerData.Instance.GetItem(i.ItemID)).ToArray();
            int[] before = held();
            s.Run("tap TapToOpen");
            int[] after = held();
            // Single needs exactly one count to change, so the prize is already credited at the
            // tap, before anything is shown; won is its index and num the amount gained.
            int won = Enumerable.Range(0, after.Length).Single(i => after[i] != before[i]), num = after[won] - before[won];
            s.Run("wait 2");
            // After 2 s the reward shows the won item's texture and amount, which must match a
            // chest 1 row of the lottery table.
            Assert.Contains("RewardTex [" + DataLoader.itemdatas[won].ItemTexName + "]", s.Screen());
            Assert.Equal(num.ToString(), Label("RewardNum"));
            Assert.Contains(DataLoader.GetLotteryData(), r => r.ItemID == DataLoader.itemdatas[won].ItemID && r.ItemNum == num && r.Chest1Weight > 0);
            // OK returns to the chest tab and enables the main camera again.
            s.Run("tap OKButton");
            Assert.True(Shown("ShopPage/ChestPage"));
            Assert.True(Player.Find("Main Camera").GetComponent<Camera>().enabled);

            // The fifth chest 2, for 10 coins, gives its "five must have" row: 5 of item 1009.
            s.Run("tap BuyChest2");
            // 34 - 10 = 24 coins, and OpenChest2 at 4 makes this the fifth opening.
            Assert.Equal(24, PlayerData.Instance.GetCoin());
            Assert.Equal(2, GameData.ChestType);
            s.Run("tap TapToOpen");
            // From none held, the count is exactly the must-have 5 of item 1009.
            Assert.Equal(5, PlayerData.Instance.GetItem(1009));
            s.Run("wait 2", "tap OKButton");
            Assert.Contains("TopBars0/Coin \"24\"", s.Screen());

            // Chest 3 costs 25 coins.
            s.Run("tap BuyChest3");
            // 24 coins are short of 25, so the not-enough page shows and nothing is taken or
            // counted.
            Assert.Contains("NotEnoughTitle \"NOT ENOUGH COINS\"", s.Screen());
            Assert.Equal(24, PlayerData.Instance.GetCoin());
            Assert.Equal(0, PlayerData.Instance.GetChest3Opened());
            NoErrors(s);
        }
    }

    [Fact]
    public void TheBeginnerPackPopsUpOnAReturnToTheMenuCountsDownToItsEndAndBuyingAsksBilling()
    {
        // The sale ends five seconds from now, so the beginner pack is live for a few seconds;
        // HasGetDaily with today's date marks the daily bonus as taken.
        DateTime now = DateTime.Now, end = now.AddSeconds(5);
        using (Session s = Menu("FirstIn", 0, "HasGetDaily", 1, "CurrentDate", int.Parse(now.ToString("yyyyMMdd")), "SaleEndDateSeted", 1,
            "SaleEndYear", end.Year, "SaleEndMonth", end.Month, "SaleEndDay", end.Day, "SaleEndHour", end.Hour, "SaleEndMinute", end.Minute, "SaleEndSecond", end.Second))
        {
            // Not on the first start of a run.
            Assert.False(Shown("SalePage"));
            BackToMenu();
            // A return to the menu pops the pack, its timer already down to 1-4 s.
            Assert.True(Shown("SalePage/SalePages0"));
            Assert.Matches("^0:00:0[1-4]$", Label("TimeLimitText"));
            Assert.Equal("$4.99", Label("BeginnerPackButtonLabel"));
            s.Run("tap BeginnerPackButton");
            // Buying asks billing for the beginner pack's SKU.
            Assert.Equal(Platform.coinSkus[Platform.BegineerPackPurchaseIndex], Platform.BillingRequests[^1]);

            // After 6 s the end has passed: the button reads SOLDOUT and is disabled, and the sale
            // area hides.
            s.Run("wait 6");
            Assert.Equal("SOLDOUT", Label("BeginnerPackButtonLabel"));
            Assert.False(On("BeginnerPackButton"));
            Assert.False(Shown("SaleArea"));
            s.Run("tap SaleClose");
            Assert.False(Shown("SalePage"));

            // The other packs open from the shop.
            s.Run("tap Shop", "tap ChestTab", "wait 0.1", "tap BuySale3", "tap BuyUpgrade");
            // From the shop, BuySale3 opens the pack page, where BuyUpgrade asks for the upgrade
            // pack's SKU.
            Assert.Equal(Platform.coinSkus[Platform.UpgradePackPurchaseIndex], Platform.BillingRequests[^1]);
            s.Run("tap SaleClose");
            Assert.False(Shown("SalePage"));
            BackToMenu();
            // With the beginner pack ended, a return to the menu no longer pops the page.
            Assert.False(Shown("SalePage"));
            NoErrors(s);
        }
    }

    [Fact]
    public void TheDailyBonusOffersEachDayOnceCreditsItsRewardAndGoesOnTheNextDay()
    {
        // The reward for each day index, as item id and amount credited; day 3, for example, gives
        // 2 of item 1003.
        int[,] rewards = { { 1, 1000 }, { 1009, 5 }, { 1001, 5 }, { 1003, 2 }, { 1, 3000 }, { 1006, 5 }, { 1011, 5 } };
        try
        {
            // Rated is given because the daily pop-up waits for a rating (see the last test but
            // one).
            using (Session s = Menu("Rated", 1))
            {
                // Eight days in a row, so the eighth (d = 7, 7 % 7 = 0) checks that the cycle
                // starts over at day 0.
                for (int d = 0; d < 8; d++)
                {
                    Platform.Today = new DateTime(2030, 1, 1).AddDays(d);
                    // Pinning Platform.Today and restarting opens that day's pop-up.
                    s.Start();
                    int day = d % 7;
                    for (int i = 0; i < 7; i++)
                    {
                        // Past days, today and later days each have their own background sprite,
                        // and only today's button is enabled.
                        Assert.Equal(i < day ? "LianXuDengLu_diQuan4" : i == day ? "LianXuDengLu_diQuan3" : "LianXuDengLu_diQuan1",
                            Player.Find("DailyPage/ItemBG" + i).GetComponent<UISprite>().spriteName);
                        Assert.Equal(i == day, On("DailyPage/Buttons" + i));
                    }
                    int before = PlayerData.Instance.GetItem(rewards[day, 0]);
                    s.Run("tap Buttons" + day);
                    // Claiming adds the day's amount to its item, closes the page and marks today
                    // as taken.
                    Assert.Equal(before + rewards[day, 1], PlayerData.Instance.GetItem(rewards[day, 0]));
                    Assert.False(Shown("DailyPage"));
                    Assert.True(PlayerData.Instance.GetHasGetDaily());
                    // A restart on the same day does not show the pop-up again.
                    s.Start();
                    Assert.False(Shown("DailyPage"));
                }
                Assert.Equal(5, PlayerData.Instance.GetItem(1002));
                NoErrors(s);
            }
        }
        finally
        {
            // Reset so later tests use the real day even if an assert fails.
            Platform.Today = null;
        }
    }

    [Fact]
    public void SettingsChangesAreSavedShownAtTheNextStartAndSwitchTheMusicAndClicks()
    {
        using (Session s = Menu())
        {
            // Switches to tilt steering, sets the slider to 0.8, and turns music, sound and
            // notifications off. The menu music stops and the platform is told notifications are
            // off.
            s.Run("tap Setting", "tap GravityButton", "slide SentivityBar 0.8", "tap MusicToggle", "tap SoundToggle", "tap NotifyToggle");
            Assert.False(AudioController.instance.IsAudioPlaying(AudioType.MainMenuBgm));
            Assert.Equal("SetNotificationStatus False", Platform.Calls[^1]);
            // The back key leaves the page with the slider kept too.
            s.Run("key Escape");
            Assert.False(Shown("SettingPage"));

            // After a restart the music stays off and all three labels read OFF. The gravity
            // button is disabled as the chosen control, the slider holds 0.8 to three decimals,
            // and the control type is 1.
            s.Start();
            Assert.False(AudioController.instance.IsAudioPlaying(AudioType.MainMenuBgm));
            s.Run("tap Setting");
            Assert.Equal(new[] { "OFF", "OFF", "OFF" }, new[] { Label("MusicLabel"), Label("SoundLabel"), Label("NotifyLabel") });
            Assert.False(On("GravityButton"));
            Assert.Equal(0.8f, Player.Find("SentivityBar").GetComponent<UISlider>().value, 3);
            Assert.Equal(1, GamePreferences.Instance.ControlType);

            // Choosing buttons sets control type 0, and with sound off the tap plays no click.
            s.Run("tap VirtualButton");
            Assert.False(AudioController.instance.IsAudioPlaying(AudioType.Click));
            Assert.Equal(0, GamePreferences.Instance.ControlType);
            NoErrors(s);
        }
    }

    [Fact]
    public void TheBrickGameBehindTheCreditsPlaysScoresKeepsItsHighScoreAndPaysItInGold()
    {
        using (Session s = Menu("UserGold", 100, "BrickHighScore", 2))
        {
            // The credits open the brick game only on the third name tap.
            s.Run("tap Setting", "tap Credit", "tap Names0", "tap Names1");
            Assert.False(Shown("BrickCarZone"));
            s.Run("tap Names2");
            Assert.Equal("2", Label("HighScoreLabel"));
            // Lanes are compared by the rounded local x of the enemy car and the player car.
            Transform enemy = Player.Find("EnemyCar").transform, car = Player.Find("PlayerCar").transform;

            // Dodges for a number of frames, then steers into the next car; the score of the run.
            Func<int, int> play = frames =>
            {
                s.Run("tap Restart");
                for (int f = 0; f < 3000 && !Shown("GameOverLabel"); f++)
                {
                    int e = (int)Math.Round(enemy.localPosition.x), p = (int)Math.Round(car.localPosition.x);
                    // For the first frames steps it dodges: when the enemy shares its lane, it
                    // moves left if that lane is right of centre and right otherwise. After that
                    // it steers into the enemy's lane to crash. Each step is one tap or a 0.01 s
                    // wait, up to 3000 steps or game over.
                    string move = f < frames ? (e == p ? (e > 0 ? "tap Left" : "tap Right") : null) : (e < p ? "tap Left" : e > p ? "tap Right" : null);
                    s.Run(move ?? "wait 0.01");
                }
                return int.Parse(Label("ScoreLabel"));
            };
            // 300 dodging steps beat the saved high score of 2, so the hint shows, the score is
            // paid in gold (100 + best) and saved as the new high score.
            int best = play(300);
            Assert.True(best > 2);
            Assert.True(Shown("HighScoreHint"));
            Assert.Equal(100 + best, PlayerData.Instance.GetGold());
            Assert.Equal(best, PlayerData.Instance.GetBrickHighScore());
            // The back key returns from game over to the game zone.
            s.Run("key Escape");
            Assert.True(Shown("BrickCarZone"));

            // 60 dodging steps score less: no hint appears, the gold still grows by that score,
            // and the high score label keeps best.
            int next = play(60);
            Assert.True(next < best);
            Assert.False(Shown("HighScoreHint"));
            Assert.Equal(100 + best + next, PlayerData.Instance.GetGold());
            Assert.Equal(best.ToString(), Label("HighScoreLabel"));
            // Closing both pages leaves the settings page, with the gold bar updated.
            s.Run("tap BrickClose", "tap StaffClose");
            Assert.True(Shown("SettingPage"));
            Assert.Contains("TopBars0/Gold \"" + (100 + best + next) + "\"", s.Screen());
            NoErrors(s);
        }
    }

    [Fact]
    public void WithoutARatingNoDailyPopUpAndTheMenuHintsHoldTheBackKeyUntilThePageIsLeft()
    {
        try
        {
            Platform.Today = new DateTime(2030, 1, 2);
            // The platform bonus was last counted the day before today with count 1, so today's
            // claim is day two, Buttons1.
            using (Session s = Menu("PlatformBonusDay", (new DateTime(2030, 1, 1) - DateTime.MinValue).Days, "PlatformBonusCount", 1))
            {
                // No script sets the rating that the daily pop-up waits for.
                Assert.False(Shown("DailyPage"));

                // The guide after a first lost race holds back the due bonus.
                PlayerData.Instance.SetRatePoped(true);
                // With the rating set and the guide flag raised, a return to the menu shows Hint0
                // in place of the daily pop-up.
                GameData.NeedFirstLoseUpgradeGuide = true;
                BackToMenu();
                Assert.True(Shown("Hint0"));
                Assert.False(Shown("DailyPage"));
                // While a hint is up the back key opens no exit page; leaving for the garage
                // removes the hint.
                s.Run("key Escape");
                Assert.False(Shown("ExitPage"));
                s.Run("tap Garage");
                Assert.False(Shown("Hint0"));

                // Claiming day two shows its hint once.
                s.Start();
                // After the restart the daily page is up, and claiming day two shows Hint1.
                s.Run("tap Buttons1");
                Assert.True(Shown("Hint1"));
                s.Run("key Escape");
                Assert.False(Shown("ExitPage"));
                // Leaving for the shop and backing out returns to the title page without the hint,
                // and the day-two tutorial is saved as entered.
                s.Run("tap Shop", "key Escape");
                Assert.False(Shown("Hint1"));
                Assert.True(Shown("TitlePage"));
                Assert.True(PlayerData.Instance.GetDay2TutorialEntered());
                NoErrors(s);
            }
        }
        finally
        {
            // Reset so later tests use the real day even if an assert fails.
            Platform.Today = null;
        }
    }

    /// <summary>
    /// Matches the out-parameter shape of the OpenChest methods, so all three fit one array.
    /// </summary>
    delegate void Draw(out int id, out int num);

    // Rules: each chest draws its table's rows by their weights, and every fifth opening its "five must have" row.
    [Fact]
    public void ChestDrawsFollowTheirTableWeightsAndEveryFifthOpeningGivesTheMustHaveRow()
    {
        using (Session s = Menu())
        {
            LotteryItemRecord[] rows = DataLoader.GetLotteryData();
            // Index c picks chest c + 1's weight, must-have flag, opened-count setter and draw, in
            // the same order across these arrays.
            Func<LotteryItemRecord, int>[] weight = { r => r.Chest1Weight, r => r.Chest2Weight, r => r.Chest3Weight };
            Func<LotteryItemRecord, bool>[] must = { r => r.Chest1FiveMustHave, r => r.Chest2FiveMustHave, r => r.Chest3FiveMustHave };
            Action<int>[] opened = { PlayerData.Instance.SetChest1Opened, PlayerData.Instance.SetChest2Opened, PlayerData.Instance.SetChest3Opened };
            Draw[] open = { ItemManager.Instance.OpenChest1, ItemManager.Instance.OpenChest2, ItemManager.Instance.OpenChest3 };
            for (int c = 0; c < 3; c++)
            {
                int id, num;
                var drawn = new Dictionary<LotteryItemRecord, int>();
                // The opened count is set to 1 before the sampling, and to 5 and then 10 before
                // the must-have checks.
                opened[c](1);
                for (int n = 0; n < 3000; n++)
                {
                    open[c](out id, out num);
                    // Each draw must match exactly one row this chest can draw; Single fails on an
                    // item outside the table or on an ambiguous match.
                    LotteryItemRecord row = rows.Single(r => r.ItemID == id && r.ItemNum == num && weight[c](r) > 0);
                    drawn[row] = drawn.GetValueOrDefault(row) + 1;
                }
                // Zero-weight rows add nothing to total.
                int total = rows.Sum(weight[c]);
                foreach (LotteryItemRecord r in rows.Where(r => weight[c](r) > 0))
                    Assert.InRange(drawn.GetValueOrDefault(r) / 3000.0, weight[c](r) / (double)total - 0.03, weight[c](r) / (double)total + 0.03);
                foreach (int n in new[] { 5, 10 })
                {
                    // Openings 5 and 10 must give a row flagged as a must-have for this chest.
                    opened[c](n);
                    open[c](out id, out num);
                    Assert.Contains(rows, r => must[c](r) && r.ItemID == id && r.ItemNum == num);
                }
            }
            // A table that guarantees nothing for a chest gives its fifth opening id 1, num 0.
            foreach (LotteryItemRecord r in rows)
                r.Chest2FiveMustHave = false;
            // A fresh LotteryData is built after every row's chest 2 flag is cleared. Its fifth
            // chest 2 opening then falls back to id 1, num 0.
            LotteryData bare = new LotteryData();
            bare.Init();
            opened[1](5);
            bare.OpenChest2(out int none, out int zero);
            Assert.Equal((1, 0), (none, zero));
        }
    }
}
