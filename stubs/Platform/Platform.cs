// Stands in for the bridge to the phone: its native loading overlay, ads, billing, analytics (Flurry), notifications,
// the seven-day daily-bonus counter and the device model. No ad is ever ready or shown; a purchase stays unpaid;
// analytics, notification and store calls are recorded in Calls and logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Platform
{
    const float LoadingOverlayTime = 2f;
    const string BonusDayKey = "PlatformBonusDay";
    const string BonusCountKey = "PlatformBonusCount";

    // 0-5 gem packs, 6-11 money packs, then the sale packs at the three purchase indices.
    public static string[] coinSkus =
    {
        "gems_1", "gems_2", "gems_3", "gems_4", "gems_5", "gems_6",
        "money_1", "money_2", "money_3", "money_4", "money_5", "money_6",
        "beginner_pack", "tools_pack", "upgrade_pack",
    };
    public static int BegineerPackPurchaseIndex = 12;
    public static int ToolsPackPurchaseIndex = 13;
    public static int UpgradePackPurchaseIndex = 14;

    // Test hooks: the date the daily bonus counts from (null: now), and what was asked of the store and the phone.
    public static DateTime? Today;
    public static readonly List<string> BillingRequests = new List<string>();
    public static readonly List<string> Calls = new List<string>();
    public static bool LoadingOverlayShown = true;

    static void Record(string call)
    {
        Calls.Add(call);
        Debug.Log("Platform: " + call);
    }

    public static int GetTimeLeft()
    {
        return LoadingOverlayShown ? (int)Math.Floor(LoadingOverlayTime - Time.realtimeSinceStartup) : -1;
    }

    public static void HideFakeLoading()
    {
        LoadingOverlayShown = false;
        Record("HideFakeLoading");
    }

    public static string GetPhoneModel()
    {
        return Environment.GetEnvironmentVariable("GAME_PHONE_MODEL") ?? "Phone";
    }

    public static bool CheckNetworkAccess()
    {
        return false;
    }

    public static bool IsAdsFree()
    {
        return false;
    }

    public static bool IsFullScreenSmallReady()
    {
        return false;
    }

    public static bool IsFullScreenSmallShowing()
    {
        return false;
    }

    public static bool IsUnityAdsReady()
    {
        return false;
    }

    public static void ShowFullScreenSmall()
    {
    }

    public static void HideFullScreenSmall()
    {
    }

    public static void ShowFullScreenExitSmall()
    {
    }

    public static void ShowFeatureView()
    {
    }

    public static void HideFeatureView()
    {
    }

    public static void ShowMoreGames()
    {
        Record("ShowMoreGames");
    }

    public static void Rating()
    {
        Record("Rating");
    }

    public static void Billing(string sku)
    {
        BillingRequests.Add(sku);
        Debug.Log("Platform: Billing " + sku + " unpaid");
    }

    static int Day()
    {
        return (Today ?? DateTime.Now).Date.Subtract(DateTime.MinValue).Days;
    }

    // The calendar day due (0-6) in a run of consecutive days, 0 again after a missed day, -1 once today's is taken.
    public static int GetBonusCount()
    {
        int last = PlayerPrefs.GetInt(BonusDayKey, 0);
        if (last == Day())
        {
            return -1;
        }
        return last == Day() - 1 ? PlayerPrefs.GetInt(BonusCountKey, 0) % 7 : 0;
    }

    // The days taken in the run, less one: the calendar index of the last day taken (modulo 7).
    public static int GetBonusAlreadyGot()
    {
        return PlayerPrefs.GetInt(BonusCountKey, 0) - 1;
    }

    public static void SetBonusCount()
    {
        int run = PlayerPrefs.GetInt(BonusDayKey, 0) == Day() - 1 ? PlayerPrefs.GetInt(BonusCountKey, 0) : 0;
        PlayerPrefs.SetInt(BonusCountKey, run + 1);
        PlayerPrefs.SetInt(BonusDayKey, Day());
    }

    public static void SetNotificationStatus(bool on)
    {
        Record("SetNotificationStatus " + on);
    }

    public static void SetNotificationAlarm()
    {
        Record("SetNotificationAlarm");
    }

    public static void Flurry_Car_Purchase(string carCode)
    {
        Record("Flurry_Car_Purchase " + carCode);
    }

    public static void Flurry_Car_Exchange(string carCode)
    {
        Record("Flurry_Car_Exchange " + carCode);
    }

    public static void Flurry_Car_Upgrade(string carCode, string part, int level)
    {
        Record("Flurry_Car_Upgrade " + carCode + " " + part + " " + level);
    }

    public static void Flurry_DailyBonus(int day)
    {
        Record("Flurry_DailyBonus " + day);
    }

    public static void Flurry_LevelGameOverRestart(int levelIndex)
    {
        Record("Flurry_LevelGameOverRestart " + levelIndex);
    }

    public static void Flurry_LevelStar(int levelIndex, int stars)
    {
        Record("Flurry_LevelStar " + levelIndex + " " + stars);
    }

    public static void Flurry_LotteryChest(int chestType)
    {
        Record("Flurry_LotteryChest " + chestType);
    }

    public static void Flurry_PaintEgg()
    {
        Record("Flurry_PaintEgg");
    }

    // The sale type is the game's SaleType enum, which this assembly cannot name.
    public static void Flurry_SaleClick(Enum type)
    {
        Record("Flurry_SaleClick " + type);
    }

    public static void Flurry_SaleShow(Enum type)
    {
        Record("Flurry_SaleShow " + type);
    }
}
