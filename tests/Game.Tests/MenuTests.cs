/*
 * Drives the main menu through a Session and reads the results from s.Screen(), from found objects
 * and from the PlayerData and GamePreferences singletons. Menu writes a prefs file into the
 * session's folder before Start, so scene 0 boots onto a save already past its first race. Each
 * test then taps and keys its way through the garage, shop, paint, back and camera flows. Calling
 * s.Start() again inside a test reruns scene 0 on the same folder, which is how the tests check
 * that a purchase or setting was saved. Each test ends with NoErrors, which scans the whole
 * session output.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The main menu scene and the garage jobs, each played through scene 0 as the host builds it.
public class MenuTests
{
    // A session on a saved game past its first race, with these saved ints (key, value, ...).
    internal static Session Menu(params object[] prefs)
    {
        // The prefs file goes into the session's folder before Start, so the first scene load
        // already sees it.
        Session s = new Session();
        // Each line is "i", a key and a value, split by tabs, and FirstGameEntered comes first on
        // every save. For example, Menu("UserGold", 1234) writes two lines: FirstGameEntered 1,
        // then UserGold 1234.
        string file = "i\tFirstGameEntered\t1\n";
        // Arguments are read as key/value pairs, so an odd count makes prefs[i + 1] run past the
        // end and throw.
        for (int i = 0; i < prefs.Length; i += 2)
            file += "i\t" + prefs[i] + "\t" + prefs[i + 1] + "\n";
        File.WriteAllText(Path.Combine(s.Folder, "PlayerPrefs.prefs"), file);
        return s.Start();
    }

    /// <summary>
    /// Shown only means Player.Find returned an object for this name or path; the tests use it both
    /// for pages that must be open and for pages that must be gone.
    /// </summary>
    internal static bool Shown(string name)
    {
        return Player.Find(name) != null;
    }

    static float Stat(string name)
    {
        // float.Parse uses the current culture, so this reads a dotted label right only while the
        // culture's decimal mark is a dot; the paint test restores that.
        return float.Parse(Player.Find(name).GetComponent<UILabel>().text);
    }

    internal static void NoErrors(Session s)
    {
        // The check covers the whole output since the session began, so an error logged by an
        // earlier Start in the same test fails it too.
        Assert.DoesNotContain("Error:", s.Output.ToString());
    }

    [Fact]
    public void MenuOpensOnTheTitleWithTheSavedMoneyAndANewDayResetsTheDailyValues()
    {
        // The saved CurrentDate is a day other than the one the run starts on, so boot treats the
        // start as a new day: the saved HasGetDaily 1 is cleared and TodayCoinTime comes back as
        // 6.
        using (Session s = Menu("UserGold", 1234, "UserCoin", 56, "CurrentDate", 20170620, "HasGetDaily", 1, "TodayCoinReward", 0))
        {
            string screen = s.Screen();
            Assert.Contains("TitlePage/Garage", screen);
            Assert.Contains("TopBars0/Gold \"1234\"", screen);
            Assert.Contains("TopBars0/Coin \"56\"", screen);
            Assert.False(PlayerData.Instance.GetHasGetDaily());
            Assert.Equal(6, PlayerData.Instance.GetTodayCoinTime());
            // The same day again keeps what was taken today.
            PlayerData.Instance.SetHasGetDaily(true);
            PlayerData.Instance.SetTodayCoinTime(2);
            // The first boot has already moved to the new day, so this second boot falls on the
            // same day and must keep both values as set.
            s.Start();
            Assert.True(PlayerData.Instance.GetHasGetDaily());
            Assert.Equal(2, PlayerData.Instance.GetTodayCoinTime());
            NoErrors(s);
        }
    }

    [Fact]
    public void BrowsingWrapsAtBothEndsShowsEachCarAndEquipsTheOwnedOnes()
    {
        using (Session s = Menu("Car2Owned", 1, "UserItem2004", 3))
        {
            // The showroom opens on the equipped car, which is index 0 here.
            s.Run("tap Garage");
            Assert.Contains("CarName \"Runner\"", s.Screen());
            // PreCarButton from the first car wraps to the last, the Comet. Its stats, its price
            // and "3/40" (the three UserItem2004 held against forty needed) show, and its body
            // material is loaded. UserCarIndex stays 0 because a car that is not owned is shown
            // but not equipped.
            s.Run("tap PreCarButton");
            string comet = s.Screen();
            Assert.Contains("CarName \"Comet\"", comet);
            Assert.Contains("TopSpeedValue \"245\"", comet);
            Assert.Contains("HandleValue \"210\"", comet);
            Assert.Contains("BuyCarCostNum \"150\"", comet);
            Assert.Contains("ExchangeNum \"3/40\"", comet);
            Assert.Equal("jy04", UIMainMenuController.instance.carShowing.transform.FindChild("body").renderer.sharedMaterial.name);
            Assert.Equal(0, GamePreferences.Instance.UserCarIndex);
            // Leaving puts the equipped car back on show.
            s.Run("key Escape", "tap Garage");
            Assert.Contains("CarName \"Runner\"", s.Screen());
            // Next from the last car wraps back to the first.
            s.Run("tap PreCarButton", "tap NextCarButton");
            Assert.Contains("CarName \"Runner\"", s.Screen());
            // Two more steps reach car 2, owned through Car2Owned, and landing on it equips it.
            s.Run("tap NextCarButton", "tap NextCarButton");
            Assert.Contains("CarName \"Bison\"", s.Screen());
            Assert.Equal(2, GamePreferences.Instance.UserCarIndex);
            // A fresh boot shows the equipped car, so the choice was saved.
            s.Start();
            s.Run("tap Garage");
            Assert.Contains("CarName \"Bison\"", s.Screen());
            NoErrors(s);
        }
    }

    [Fact]
    public void BuyingACarTakesItsPriceOrOpensNotEnoughForItsCurrencyWhichLeadsToTheShop()
    {
        using (Session s = Menu("UserGold", 1999, "UserCoin", 149))
        {
            // Car 1 costs 2000 cash, so 1999 is one short and opens the dialog titled for cash.
            // Its GoToShop closes the dialog and opens the shop on its money page.
            s.Run("tap Garage", "tap NextCarButton", "tap Buy");
            Assert.Contains("NotEnoughTitle \"NOT ENOUGH CASH\"", s.Screen());
            s.Run("tap GoToShop");
            Assert.True(Shown("ShopPage/MoneyPage"));
            Assert.False(Shown("NotEnoughPage"));
            Assert.False(GamePreferences.Instance.GetUserCarData(1).owned);

            // Exactly 2000 is enough: the purchase leaves 0 cash, marks the car owned, equips it
            // and shows the upgrade button.
            PlayerData.Instance.SetGold(2000);
            s.Start();
            s.Run("tap Garage", "tap NextCarButton", "tap Buy");
            Assert.Equal(0, PlayerData.Instance.GetGold());
            Assert.True(GamePreferences.Instance.GetUserCarData(1).owned);
            Assert.Equal(1, GamePreferences.Instance.UserCarIndex);
            Assert.Contains("TopBars0/Gold \"0\"", s.Screen());
            Assert.True(Shown("UpgradeCar"));
            // Car 2 is priced in coins: 149 - 99 = 50.
            s.Run("tap NextCarButton", "tap Buy");
            Assert.Equal(99, PlayerData.Instance.GetCoin());
            Assert.Equal(2, GamePreferences.Instance.UserCarIndex);
            // The bought car is there in the next run.
            s.Start();
            s.Run("tap Garage");
            Assert.Contains("CarName \"Bison\"", s.Screen());
            Assert.True(Shown("UpgradeCar"));
            // The Comet asks 150 coins, above the 99 left, so the dialog is titled for coins and
            // nothing is taken. GoToShop then lands on the gem page.
            s.Run("tap NextCarButton", "tap Buy");
            Assert.Contains("NotEnoughTitle \"NOT ENOUGH COINS\"", s.Screen());
            Assert.Equal(99, PlayerData.Instance.GetCoin());
            s.Run("tap GoToShop");
            Assert.True(Shown("ShopPage/GemPage"));
            Assert.False(GamePreferences.Instance.GetUserCarData(3).owned);
            NoErrors(s);
        }
    }

    [Fact]
    public void EnoughPiecesExchangeForACarAndTooFewOpenNotEnoughForItems()
    {
        // Car 1 takes 20 of item 2002; car 2 takes item 2003, of which 29 are held.
        using (Session s = Menu("UserItem2002", 20, "UserItem2003", 29))
        {
            // 20/20 shows held against needed, and Exchange spends all twenty, then owns and
            // equips car 1.
            s.Run("tap Garage", "tap NextCarButton");
            Assert.Contains("ExchangeNum \"20/20\"", s.Screen());
            s.Run("tap Exchange");
            Assert.Equal(0, PlayerData.Instance.GetItem(2002));
            Assert.True(GamePreferences.Instance.GetUserCarData(1).owned);
            Assert.Equal(1, GamePreferences.Instance.UserCarIndex);
            // Too few pieces open the dialog titled for patches and spend nothing; its shop button
            // leads to the chest page.
            s.Run("tap NextCarButton", "tap Exchange");
            Assert.Contains("NotEnoughTitle \"NOT ENOUGH PATCH\"", s.Screen());
            Assert.Equal(29, PlayerData.Instance.GetItem(2003));
            Assert.False(GamePreferences.Instance.GetUserCarData(2).owned);
            s.Run("tap GoToShop");
            Assert.True(Shown("ShopPage/ChestPage"));
            NoErrors(s);
        }
    }

    [Fact]
    public void UpgradingEachPartTakesItsCostsAndRaisesItsLevelAndStats()
    {
        // These prefs buy exactly one level of each of car 0's four parts: 400 cash and one each
        // of the part items.
        using (Session s = Menu("UserGold", 400, "UserItem1001", 3, "UserItem1009", 1, "UserItem1002", 1, "UserItem1003", 1, "UserItem1006", 1))
        {
            s.Run("tap Garage", "tap UpgradeCar");
            // Each row pairs a part button with the stat label that part raises.
            string[,] parts = { { "Engine", "TopSpeedValue" }, { "Transmission", "AccelerationValue" }, { "Suspension", "HandleValue" }, { "Nitro", "NitroValue" } };
            for (int i = 0; i < 4; i++)
            {
                // Each pass reads the stat, upgrades that part once, checks that the stat rose and
                // the first level star lit, then backs out to the part list.
                float before = Stat(parts[i, 1]);
                s.Run("tap " + parts[i, 0], "tap UpgradePart");
                Assert.True(Stat(parts[i, 1]) > before, parts[i, 0]);
                Assert.Contains("NowUpgradeStars0 [Icon_xingXing]", s.Screen());
                s.Run("key Escape");
            }
            UserCarData car = GamePreferences.Instance.GetUserCarData(0);
            Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { car.engineLevel, car.transmissionLevel, car.suspensionLevel, car.nitroLevel });
            // The four upgrades take all 400 cash and one each of items 1001, 1002, 1003 and 1006.
            // Item 1001 goes from 3 to 2, and 1009 stays at 1.
            Assert.Equal(new[] { 0, 2, 0, 0, 0, 1 }, new[] { PlayerData.Instance.GetGold(), PlayerData.Instance.GetItem(1001),
                PlayerData.Instance.GetItem(1002), PlayerData.Instance.GetItem(1003), PlayerData.Instance.GetItem(1006), PlayerData.Instance.GetItem(1009) });
            // The levels are there in the next run.
            s.Start();
            s.Run("tap Garage");
            // Runner's top speed at engine level 1 reads 207 after a reboot, so the levels were
            // saved.
            Assert.Contains("TopSpeedValue \"207\"", s.Screen());

            // Engine 2 has its parts but not its 200 cash; suspension 2 lacks its parts.
            s.Run("tap UpgradeCar", "tap Engine", "tap UpgradePart");
            Assert.Contains("NotEnoughTitle \"NOT ENOUGH CASH\"", s.Screen());
            // Two Escapes close the dialog and the engine page, then the suspension page is
            // opened.
            s.Run("key Escape", "key Escape", "tap Suspension", "tap UpgradePart");
            Assert.Contains("NotEnoughTitle \"NOT ENOUGH PATCH\"", s.Screen());
            // Neither failed upgrade spends a part item or raises a level.
            Assert.Equal(2, PlayerData.Instance.GetItem(1001));
            Assert.Equal(1, GamePreferences.Instance.GetUserCarData(0).engineLevel);
            NoErrors(s);
        }
    }

    [Fact]
    public void PaintPreviewsASwatchKeepsABoughtColourAndRevertsAnUnboughtOne()
    {
        using (Session s = Menu("UserCoin", 10, "Car0Part0", 2, "Car0Part2", 1))
        {
            // The showcase body's colour is read through its ShaderReaderNew, fetched here before
            // any reboot.
            ShaderReaderNew body = UIMainMenuController.instance.carShowing.transform.FindChild("body").GetComponent<ShaderReaderNew>();
            // The bottom tabs lead from the upgrade page to the paint page and back.
            s.Run("tap Garage", "tap UpgradeCar");
            // Under the invariant culture the table's acceleration shows with a dot.
            Assert.Contains("AccelerationValue \"7.8\"", s.Screen());
            s.Run("tap Paint", "tap UpgradeCar");
            Assert.True(Shown("Engine"));
            // Tapping a swatch previews it on the body at once; a colour not yet bought brings
            // BuyColor up.
            s.Run("tap Paint", "tap Color4");
            Assert.Equal(4, body.colorIndex);
            Assert.True(Shown("BuyColor"));
            // Leaving without buying puts the saved colour 1 back on both the body and the car
            // data.
            s.Run("key Escape");
            Assert.Equal(1, body.colorIndex);
            Assert.Equal(1, GamePreferences.Instance.GetUserCarData(0).colorIndex);

            // Colour 3 costs the 10 coins held, so 10 - 10 = 0. Once it is bought, BuyColor hides
            // and leaving keeps the colour on.
            s.Run("tap Paint", "tap Color3", "tap BuyColor");
            Assert.Equal(0, PlayerData.Instance.GetCoin());
            Assert.False(Shown("BuyColor"));
            s.Run("key Escape");
            Assert.Equal(3, body.colorIndex);
            // The colour is there in the next run.
            s.Start();
            s.Run("tap Garage");
            // The reboot builds a new showcase car, so the body is looked up again rather than
            // read through the earlier reference.
            Assert.Equal(3, UIMainMenuController.instance.carShowing.transform.FindChild("body").GetComponent<ShaderReaderNew>().colorIndex);

            // With 0 coins, buying the next swatch opens the coins dialog.
            s.Run("tap Paint", "tap Color5", "tap BuyColor");
            Assert.Contains("NotEnoughTitle \"NOT ENOUGH COINS\"", s.Screen());

            // On a phone whose locale writes a decimal comma, the car tables still read right.
            CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // This is a copy of the invariant culture with a comma for decimals and a dot for
            // grouping, made current for the next boot.
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
            try
            {
                s.Start();
                s.Run("tap Garage", "tap UpgradeCar");
                // The label reads 7,8, so the tables still parse to 7.8 and only the display takes
                // the comma; a table read with the comma culture would have given 78.
                Assert.Contains("AccelerationValue \"7,8\"", s.Screen());
            }
            finally
            {
                // The invariant culture is set back so that Stat and later tests parse with a dot.
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            }
            NoErrors(s);
        }
    }

    [Fact]
    public void BackWalksThePagesAndLayersAndTheExitDialogQuits()
    {
        using (Session s = Menu())
        {
            // From an open part page, Escape returns only one step, to the part list.
            s.Run("tap Garage", "tap UpgradeCar", "tap Engine", "key Escape");
            Assert.True(Shown("SelectUpgradePart"));
            Assert.False(Shown("UpgradeSelectedPart"));
            // Each walk lists the steps to run and, as its last entry, the object that must then
            // be shown. The walks run in order, each from wherever the previous one left off.
            string[][] walks = { new[] { "key Escape", "CarInfoPage/PreCarButton" }, new[] { "tap Paint", "key Escape", "CarInfoPage/PreCarButton" },
                new[] { "tap Next", "key Escape", "CarInfoPage/PreCarButton" }, new[] { "key Escape", "TitlePage" },
                new[] { "tap Play", "key Escape", "TitlePage" }, new[] { "tap Shop", "key Escape", "TitlePage" },
                new[] { "tap Setting", "tap Credit", "key Escape", "SettingPage" }, new[] { "key Escape", "TitlePage" },
                new[] { "key Escape", "ExitPage" }, new[] { "tap No", "TitlePage" } };
            foreach (string[] walk in walks)
            {
                // walk[..^1] is every step but the last entry, which walk[^1] names as the object
                // expected; the whole walk joined is the failure message.
                s.Run(walk[..^1]);
                Assert.True(Shown(walk[^1]), string.Join(", ", walk));
            }
            // The walks above leave both the credits and the settings pages closed.
            Assert.False(Shown("StaffPage"));
            Assert.False(Shown("SettingPage"));
            // Escape on the title opens the exit dialog in the title's place.
            s.Run("key Escape");
            Assert.False(Shown("TitlePage"));
            // Yes requests a quit and clears the first-in flag.
            s.Run("tap Yes");
            Assert.True(Engine.QuitRequested);
            Assert.False(PlayerData.Instance.GetFirstIn());
            NoErrors(s);
        }
    }

    [Fact]
    public void TheGarageCameraTakesEachPagesViewAndTheFanButtonTogglesTheFan()
    {
        using (Session s = Menu())
        {
            Transform cam = Player.Find("Main Camera").transform;
            // These are the expected camera positions for the title, the garage and the upgrade
            // page, each compared within 0.001.
            Vector3[] views = { new Vector3(198.0958f, 0.5744588f, -105.2319f), new Vector3(196.8627f, 1.894871f, -102.8999f), new Vector3(196.3495f, 2.061419f, -102.051f) };
            // wait 1 lets the title camera arrive. TBOrbit is on for the garage pages only, which
            // is why i > 0 is its expected state.
            string[] taps = { "wait 1", "tap Garage", "tap UpgradeCar" };
            for (int i = 0; i < views.Length; i++)
            {
                s.Run(taps[i]);
                Assert.True(Vector3.Distance(views[i], cam.position) < 0.001f, taps[i]);
                Assert.Equal(i > 0, cam.GetComponent<TBOrbit>().enabled);
            }
            // Two Escapes return to the title, where the camera takes the first view again and the
            // small-angle rotation is on.
            s.Run("key Escape", "key Escape");
            Assert.True(Vector3.Distance(views[0], cam.position) < 0.001f);
            Assert.True(cam.GetComponent<CameraSmallAngleRotate>().enabled);

            Transform fan = Player.Find("CeilingFan").transform;
            // Starting from still, each Fan tap flips the fan: on, off, on is not the order here
            // but off, on, off as checked after each tap.
            bool[] spinning = { false, true, false };
            for (int i = 0; i < spinning.Length; i++)
            {
                // Six seconds pass after the tap before sampling, then a one-second gap; a local
                // rotation unchanged across that gap means the fan is not spinning.
                s.Run("tap Fan", "wait 6");
                Quaternion turn = fan.localRotation;
                s.Run("wait 1");
                Assert.Equal(spinning[i], !turn.Equals(fan.localRotation));
            }
            NoErrors(s);
        }
    }
}
