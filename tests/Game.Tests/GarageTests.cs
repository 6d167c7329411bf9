/*
 * Plays the garage scene through a Session. Each test writes a save of ints with Garage and starts
 * scene 5. It then drives the scene with taps and waits through Session.Run. Finally it checks the
 * result in the current UI state, in labels and sprites found by path, and in PlayerData,
 * GamePreferences and PlayerPrefs. Several tests call Start(5) again on the same session to check
 * that a purchase, a colour or a running upgrade survives a restart. State, Text, Sprite and Color
 * read whatever scene is live, so they hold only after Garage has started one.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The state-machine garage, each job played through scene 5 as the host builds it. The state UI
// calls money type 1 (PlayerData gold, "UserGold") coins and any other type (PlayerData coins, "UserCoin") gold.
public class GarageTests
{
    // A session on a save with these ints (key, value, ...), started in the garage.
    static Session Garage(params object[] prefs)
    {
        Session s = new Session();
        string file = "";
        // Arguments go in key, value pairs, each written as one tab-separated line after an "i";
        // Garage("UserGold", 2500) writes a single line for UserGold with 2500. An odd count reads
        // past the end of the array and throws.
        for (int i = 0; i < prefs.Length; i += 2)
            file += "i\t" + prefs[i] + "\t" + prefs[i + 1] + "\n";
        // Written before Start so that the scene loads with this save already in place.
        File.WriteAllText(Path.Combine(s.Folder, "PlayerPrefs.prefs"), file);
        return s.Start(5);
    }

    // Taps each target, letting the state change (a 0.3 s closing animation) end.
    static void Go(Session s, params string[] targets)
    {
        foreach (string t in targets)
            s.Run("tap " + t, "wait 0.4");
    }

    static string State()
    {
        // The Key() of the current state, compared below with names such as "UIMainMenu".
        return Singleton<UIStateManager>.Instance.currentState.Key();
    }

    static string Text(string path)
    {
        return Player.Find(path).GetComponent<UILabel>().text;
    }

    static string Sprite(string path)
    {
        return Player.Find(path).GetComponent<UISprite>().spriteName;
    }

    static int Color()
    {
        // The colour the showroom car is painted in, which can be a previewed slot not yet saved
        // in GamePreferences.
        return Player.Find("CarShowPos/carShowing/body").GetComponent<ShaderReaderNew>().colorIndex;
    }

    static void NoErrors(Session s)
    {
        // Scans the whole output of the session, so an "Error:" printed at any step fails the test
        // even when every assertion passed.
        Assert.DoesNotContain("Error:", s.Output.ToString());
    }

    [Fact]
    public void TheHubShowsTheEquippedCarLeadsToEachStateAndOpensTheDailyDialog()
    {
        using (Session s = Garage("Car2Owned", 1, "UserCarIndex", 2))
        {
            Assert.Equal("UIMainMenu", State());
            // The hub follows the saved UserCarIndex 2, and the shown body's material changes with
            // it.
            Assert.Equal(2, SceneMainMenu.carIndex);
            Assert.StartsWith("jy03", Player.Find("CarShowPos/carShowing/body").renderer.material.name);
            // A rect width of 1 means the main camera spans the whole screen in the hub.
            Assert.Equal(1f, Player.Find("Main Camera").GetComponent<Camera>().rect.width);
            // Pairs of a button and the state it leads to. The btBack after each returns to the
            // hub, so every button is tapped from there; btShop and CarShop both reach
            // UICarShopState.
            string[] routes = { "btShop", "UICarShopState", "CarShop", "UICarShopState", "btUpgrade", "UICarUpgradeState", "btPaint", "UIViewCar", "btModeCareer", "UIModeCareerState" };
            for (int i = 0; i < routes.Length; i += 2)
            {
                Go(s, routes[i]);
                Assert.Equal(routes[i + 1], State());
                Go(s, "btBack");
            }
            // The daily dialog is an object, not a state, so it is checked by name: absent before
            // the tap and present right after it.
            Assert.Null(Player.Find(DailyBonusManager.DialogName));
            s.Run("tap btDailyBonus");
            Assert.NotNull(Player.Find(DailyBonusManager.DialogName));
            NoErrors(s);
        }
    }

    [Fact]
    public void TheCarShopBuysWithEachCarsCurrencyEquipsAndStartsTheLevelPicked()
    {
        using (Session s = Garage("UserGold", 2500, "UserCoin", 60))
        {
            Go(s, "btShop");
            // The shop opens on the equipped car 0, whose button reads Equiped.
            Assert.Equal("Equiped", Text("buttonEquipText"));
            Go(s, "btNext");
            // Car 1 costs 2000 with the coin icon, so it is paid from PlayerData gold: 2500 - 2000
            // leaves 500.
            Assert.Equal("2000", Text("carPrice"));
            Assert.Equal("ICON_Coin", Sprite("carPriceType"));
            s.Run("tap btBuy");
            Assert.Equal(500, PlayerData.Instance.GetGold());
            // Buying also equips: car 1 is owned and becomes the UserCarIndex.
            Assert.True(GamePreferences.Instance.GetUserCarData(1).owned);
            Assert.Equal(1, GamePreferences.Instance.UserCarIndex);
            Assert.Equal("Equiped", Text("buttonEquipText"));
            Go(s, "btNext");
            // Car 2 shows the gold icon and is paid from PlayerData coins: 60 falls to 10, so it
            // cost 50, while gold stays at 500.
            Assert.Equal("ICON_Gold", Sprite("carPriceType"));
            s.Run("tap btBuy");
            Assert.Equal(10, PlayerData.Instance.GetCoin());
            Assert.Equal(500, PlayerData.Instance.GetGold());
            // Two more steps from car 2 wrap round to car 0, which is owned but no longer
            // equipped, so its button reads Equip.
            Go(s, "btNext", "btNext");
            Assert.Equal(0, SceneMainMenu.carIndex);
            Assert.Equal("Equip", Text("buttonEquipText"));
            s.Run("tap btEquip");
            Assert.Equal(0, GamePreferences.Instance.UserCarIndex);
            // The player's pick in the popup list.
            Player.Find("LevelSelect").GetComponent<UIPopupList>().value = "Level3";
            // Start loads the loading scene, and the picked "Level3" becomes both the level index
            // and the next scene, 3.
            s.Run("tap btStart");
            Assert.Equal(GameHelper.SCENE_LOADING, Engine.LoadedLevel);
            Assert.Equal(3, GameData.levelIndex);
            Assert.Equal(3, GameHelper.SCENE_NEXT);
            NoErrors(s);
        }
    }

    [Fact]
    public void ATimedUpgradeCountsDownAcrossARestartAndRaisesThePartAndASpeedUpFinishesItAtOnce()
    {
        using (Session s = Garage("UserGold", 350, "UserCoin", 5, "Car0Part3", 5))
        {
            Go(s, "btUpgrade");
            // With Car0Part3 saved as 5, Nitro must show LEVEL MAX and no speed-up button, while
            // the engine shows LEVEL 1.
            Assert.Equal("LEVEL 1", Text("Engine/level"));
            Assert.Equal("LEVEL MAX", Text("Nitro/level"));
            Assert.Null(Player.Find("Nitro/buttonSpeedup"));
            s.Run("tap Engine");
            // Tapping a part shows its upgrade price, 100 here, on its speed-up button.
            Assert.Equal("UPGRADE  [ffffff]100[-]", Text("Engine/buttonSpeedup/Label"));
            s.Run("tap Engine/buttonSpeedup", "wait 0.1");
            // The upgrade is paid from PlayerData gold: 350 - 100 = 250. The same button then
            // offers the speed-up for 1.
            Assert.Equal(250, PlayerData.Instance.GetGold());
            // The upgrade (60 s at level 1) runs on the phone's clock from the start time saved for car 0,
            // part 0, level 0; a speed-up costs one gold a started minute.
            string start = "Car0Part0Level0Time";
            // The start key holds a time within 30 s of Utils.GetTimeNow(), saved when the upgrade
            // began.
            Assert.InRange(Utils.GetTimeNow() - PlayerPrefs.GetInt(start), 0, 30);
            Assert.Equal("SPEEDUP   [ffffff]1[-]", Text("Engine/buttonSpeedup/Label"));
            // The remaining time reads hours:minutes:seconds and must be under two minutes, as the
            // 60 s upgrade has just begun.
            Assert.Matches(new Regex("^0:0[01]:[0-5][0-9]$"), Text("Engine/time"));
            // A restart on the same save must still show the running timer.
            s.Start(5);
            Go(s, "btUpgrade");
            Assert.NotNull(Player.Find("Engine/time"));
            // A minute passes on the clock.
            PlayerPrefs.SetInt(start, PlayerPrefs.GetInt(start) - 61);
            // Moving the start back 61 s puts it past the 60 s length, so the next frame finishes
            // the upgrade. The label reads LEVEL 2 while the stored engineLevel is 1, one below
            // it, and the start key is cleared to 0.
            s.Run("wait 0.1");
            Assert.Equal("LEVEL 2", Text("Engine/level"));
            Assert.Null(Player.Find("Engine/time"));
            Assert.Equal(1, GamePreferences.Instance.GetUserCarData(0).engineLevel);
            Assert.Equal(0, PlayerPrefs.GetInt(start));
            // The next level's upgrade (200 coins, 120 s), then a second tap speeds it up for two gold.
            s.Run("tap Engine", "tap Engine/buttonSpeedup", "wait 0.1", "tap Engine/buttonSpeedup", "wait 0.6");
            // PlayerData gold goes 250 - 200 = 50, shown on textCoin; coins go 5 - 2 = 3, shown on
            // textGold. 208km/h is the speed shown at engine level 2.
            Assert.Equal(2, GamePreferences.Instance.GetUserCarData(0).engineLevel);
            Assert.Equal("208km/h", Text("carParametera"));
            Assert.Equal(new[] { "50", "3" }, new[] { "textCoin", "textGold" }.Select(Text));
            Assert.Equal(3, PlayerData.Instance.GetCoin());
            NoErrors(s);
        }
    }

    [Fact]
    public void PaintPreviewsASlotBuysItAndKeepsTheColour()
    {
        using (Session s = Garage("UserCoin", 30))
        {
            Go(s, "btPaint");
            // The car starts in colour 1 with slot 0 unlocked. Tapping slot 1 previews colour 2
            // but leaves the saved colorIndex at 1.
            Assert.Equal(1, Color());
            Assert.Null(Player.Find("item0/lock"));
            s.Run("tap item1");
            Assert.Equal(2, Color());
            // Slot 1 costs 10 gold, paid from PlayerData coins: 30 - 10 = 20, shown on textGold
            // after the 0.6 s wait.
            Assert.Equal("10", Text("item1/price/value"));
            Assert.Equal("ICON_Gold", Sprite("item1/price/type"));
            Assert.Equal(1, GamePreferences.Instance.GetUserCarData(0).colorIndex);
            s.Run("tap price", "wait 0.6");
            Assert.Equal(20, PlayerData.Instance.GetCoin());
            Assert.Equal("20", Text("textGold"));
            Assert.Null(Player.Find("item1/lock"));
            // Selecting the bought slot before the restart makes the hub car keep colour 2
            // afterwards. Slot 1 stays unlocked while slot 2 stays locked.
            s.Run("tap item1");
            s.Start(5);
            Assert.Equal(2, Color());
            Go(s, "btPaint");
            Assert.Null(Player.Find("item1/lock"));
            Assert.NotNull(Player.Find("item2/lock"));
            NoErrors(s);
        }
    }

    [Fact]
    public void CareerShowsTheSeasonsAndTheirMissionsAndPagesThroughThem()
    {
        using (Session s = Garage("Star0_0_1", 2))
        {
            Go(s, "btModeCareer");
            // A card fills as many of its five stars as are saved for its level.
            Assert.Equal(new[] { "ICON_Star", "ICON_Star", "ICON_Nostar", "ICON_Nostar", "ICON_Nostar" },
                Enumerable.Range(1, 5).Select(l => Sprite("ui_mission_1/stars/star" + l)));
            // One bar per season: bar0 is selected and no bar2 exists. The first season has no
            // previous button, and btMission2's label reads 3, one above its index.
            Assert.Equal("ICON_MissionGroupSelected", Sprite("bar0"));
            Assert.Null(Player.Find("bar2"));
            Assert.Null(Player.Find("btSeasonPre"));
            Assert.Equal("3", Text("btMission2/Label"));
            Assert.Equal(new[] { "BG_Scene_1", "BG_Scene_3", "BG_Scene_5" }, Cards());
            // The second season selects bar1, has no next button and shows two cards, so
            // btMission2 is absent.
            s.Run("tap btSeasonNext", "wait 0.3");
            Assert.Equal("ICON_MissionGroupSelected", Sprite("bar1"));
            Assert.Equal("ICON_MissionGroupunSelected", Sprite("bar0"));
            Assert.Null(Player.Find("btMission2"));
            Assert.Null(Player.Find("btSeasonNext"));
            Assert.Equal(new[] { "BG_Scene_3", "BG_Scene_2" }, Cards());
            // Going back restores season 0 and its three cards.
            s.Run("tap btSeasonPre", "wait 0.3");
            Assert.Equal(0, GameData.seasonIndex);
            Assert.Equal(new[] { "BG_Scene_1", "BG_Scene_3", "BG_Scene_5" }, Cards());
            NoErrors(s);
        }
    }

    static string[] Cards()
    {
        // Sprites of the active mission cards in the order Player.Active() yields them, so the
        // asserted arrays depend on that order.
        return Player.Active().Where(p => p.Value.name.StartsWith("ui_mission_")).Select(p => p.Value.GetComponent<UISprite>().spriteName).ToArray();
    }

    [Fact]
    public void TheShopOpensOnTheTabAskedForAndSwitchesTabs()
    {
        using (Session s = Garage())
        {
            // The gold top-bar button opens the shop on the gold tab, whose btShopGold5 shows
            // ICON_goldCoins_6.
            Go(s, "ui_TopMenu_Gold");
            Assert.Equal("UIShopState", State());
            Assert.Equal("ICON_goldCoins_6", Sprite("btShopGold5/image"));
            s.Run("tap btShopGold5");
            // The tap issues a billing request, and [^1] is the last one sent. For btShopGold5 it
            // must be the SKU at index 11 of coinSkus, while btShopCoin0 maps to index 0.
            Assert.Equal(Platform.coinSkus[11], Platform.BillingRequests[^1]);
            Go(s, "ui_TopMenu_Coin");
            // After the tab switch the gold tab's buttons are gone and the coin tab's are shown.
            Assert.Null(Player.Find("btShopGold0"));
            Assert.Equal("ICON_silverCoins_1", Sprite("btShopCoin0/image"));
            s.Run("tap btShopCoin0");
            Assert.Equal(Platform.coinSkus[0], Platform.BillingRequests[^1]);
            NoErrors(s);
        }
    }

    [Fact]
    public void AchievementsShowProgressAndAReachedTaskPaysOnce()
    {
        using (Session s = Garage("UserGold", 150))
        {
            Go(s, "ui_TopMenu_Achievement");
            // Task 0, named 100 with reward 50, has a claim button; task 1 shows 150/5000 and no
            // button.
            Assert.Equal("100", Text("item0/Name"));
            Assert.Equal("50*", Text("item0/Label"));
            Assert.Equal("150/5000", Text("item1/count"));
            Assert.Null(Player.Find("item1/button"));
            s.Run("tap item0/button");
            // Claiming adds the reward, 150 + 50 = 200, which also moves task 1 to 200/5000.
            Assert.Equal(200, PlayerData.Instance.GetGold());
            Assert.Equal("COMPLETED", Text("item0/count"));
            Assert.Null(Player.Find("item0/button"));
            Assert.Equal("200/5000", Text("item1/count"));
            // After a restart task 0 still reads COMPLETED, so its reward cannot be claimed again.
            s.Start(5);
            Go(s, "ui_TopMenu_Achievement");
            Assert.Equal("COMPLETED", Text("item0/count"));
            NoErrors(s);
        }
    }

    [Fact]
    public void TheTopBarFollowsTheMoneyGoesBackAndOpensTheSettings()
    {
        using (Session s = Garage("UserGold", 2500, "UserCoin", 7))
        {
            // textCoin shows UserGold and textGold shows UserCoin, and the hub has no back button.
            Assert.Equal("2500", Text("textCoin"));
            Assert.Equal("7", Text("textGold"));
            Assert.Null(Player.Find("btBack"));
            Go(s, "btShop", "btNext");
            s.Run("tap btBuy", "wait 0.2");
            // 0.2 s after paying 2000, the label is still counting between the old 2500 and the
            // new 500. By 0.6 s it reads 500.
            Assert.InRange(int.Parse(Text("textCoin")), 501, 2499);
            s.Run("wait 0.4");
            Assert.Equal("500", Text("textCoin"));
            s.Run("tap btPlayerItem", "tap AddMoney", "tap AddCoin", "wait 0.6");
            // AddMoney and AddCoin each add 10000: 500 becomes 10500 and 7 becomes 10007.
            Assert.Equal(new[] { "10500", "10007" }, new[] { "textCoin", "textGold" }.Select(Text));
            // btPaint1 is reached from the car shop, and btBack returns there rather than to the
            // hub. A second btBack reaches the hub, where the back button hides again.
            Go(s, "btPaint1", "btBack");
            Assert.Equal("UICarShopState", State());
            Go(s, "btBack");
            Assert.Equal("UIMainMenu", State());
            Assert.Null(Player.Find("btBack"));
            s.Run("tap ui_TopMenu_Setting");
            // Settings is a dialog found by name, not a state.
            Assert.NotNull(Player.Find(DialogSettings.DialogName));
            NoErrors(s);
        }
    }

    [Fact]
    public void NothingIsBoughtWithoutTheMoneyAndAShortfallOpensTheShopOnThatCurrency()
    {
        using (Session s = Garage("UserGold", 60, "UserCoin", 0, "Car0Part1Level0Time", Utils.GetTimeNow()))
        {
            // Car 2 is priced in PlayerData coins, which are 0 here, so the tap buys nothing and
            // btBuy stays.
            Go(s, "btShop", "btNext", "btNext", "btBuy");
            Assert.False(GamePreferences.Instance.GetUserCarData(2).owned);
            Assert.Equal(0, PlayerData.Instance.GetCoin());
            Assert.NotNull(Player.Find("btBuy"));
            // The engine upgrade costs 100 PlayerData gold against 60, so the shop opens on type 1
            // without charging or saving a start time.
            Go(s, "btBack", "btUpgrade", "Engine", "Engine/buttonSpeedup");
            Assert.Equal("UIShopState", State());
            Assert.Equal(1, UIShopState.SHOP_TYPE);
            Assert.Equal(60, PlayerData.Instance.GetGold());
            Assert.Equal(0, PlayerPrefs.GetInt("Car0Part0Level0Time"));
            // The suspension's running upgrade: its speed-up costs a gold.
            Go(s, "btBack", "Suspension/buttonSpeedup");
            // Type 2 is the shop for the speed-up's currency, PlayerData coins, and the suspension
            // stays at level 0.
            Assert.Equal(2, UIShopState.SHOP_TYPE);
            Assert.Equal(0, GamePreferences.Instance.GetUserCarData(0).suspensionLevel);
            // Paint slot 1 costs 10 PlayerData coins against 0, so the tap opens the shop on its
            // gold buttons, and colorStatus[1] stays 0.
            Go(s, "btBack", "btBack", "btPaint", "item1", "price");
            Assert.Equal("UIShopState", State());
            Assert.NotNull(Player.Find("btShopGold0"));
            Assert.Equal(0, GamePreferences.Instance.GetUserCarData(0).colorStatus[1]);
            NoErrors(s);
        }
    }
}
