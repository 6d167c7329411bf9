/*
 * Shows one of three sale pages chosen by GameData.SaType, logs the view and any buy click through
 * Platform, and starts billing for the matching SKU. Page 0, the beginner pack, also runs a
 * countdown to PlayerData.Instance.SaleEndDate once per second via InvokeRepeating. When time runs
 * out, or the pack was already bought, its button is disabled and shows SOLDOUT. TimeToTimeString
 * formats the remaining span as hours:mm:ss.
 */
using UnityEngine;
using System;

public class UISale : UIPage
{

    private const string Colon = ":";
    private const string Zero = "0";
    private const string NullString = "";

    public GameObject[] SalePages;
    public UILabel TimeLimitText;
    

    public UILabel BeginnerPackButtonLabel;
    public UIButton BeginnerPackButton;

    private TimeSpan timeremaining;
    private TimeSpan OneSecond;

    public override void Show()
    {
        base.Show();
        // SaleType.Null or any unlisted value shows no page and logs nothing, so the pages keep
        // whatever active state they had.
        switch (GameData.SaType)
        {
            case SaleType.BeginnerPack:
                ShowPage(0);
                Platform.Flurry_SaleShow(SaleType.BeginnerPack);
                break;
            case SaleType.ToolsPack:
                ShowPage(1);
                Platform.Flurry_SaleShow(SaleType.ToolsPack);
                break;
            case SaleType.UpgradePack:
                ShowPage(2);
                Platform.Flurry_SaleShow(SaleType.UpgradePack);
                break;
            default:
                break;
        }
    }

    public void ShowPage(int index)
    {
        AudioController.instance.play(AudioType.Click);
        // Only the page at index is activated and the rest are deactivated, so an index outside
        // the array deactivates all of them.
        for (int i = 0; i < SalePages.Length; ++i)
        {
            if (i == index)
            {
                SalePages[i].SetActiveRecursively(true);
                if (i == 0)
                {
                    InitTimeLimitSalePage();
                }
            }
            else
            {
                SalePages[i].SetActiveRecursively(false);
            }
        }
    }

    public void ClosePressed()
    {
        AudioController.instance.play(AudioType.Click);
        // With SaType cleared, BuyPressed does nothing until the type is set again.
        GameData.SaType = SaleType.Null;
        UIMainMenuController.instance.Back();
    }

    public void BuyPressed()
    {
        AudioController.instance.play(AudioType.Click);
        if (GameData.SaType == SaleType.BeginnerPack)
        {
            Platform.Flurry_SaleClick(SaleType.BeginnerPack);
            // Each pack has its own index into Platform.coinSkus.
            Platform.Billing(Platform.coinSkus[Platform.BegineerPackPurchaseIndex]);
        }
        else if (GameData.SaType == SaleType.ToolsPack)
        {
            Platform.Flurry_SaleClick(SaleType.ToolsPack);
            Platform.Billing(Platform.coinSkus[Platform.ToolsPackPurchaseIndex]);
        }
        else if (GameData.SaType == SaleType.UpgradePack)
        {
            Platform.Flurry_SaleClick(SaleType.UpgradePack);
            Platform.Billing(Platform.coinSkus[Platform.UpgradePackPurchaseIndex]);
        }
    }

    private void InitTimeLimitSalePage()
    {
        GameData.ThisTimeSaleShowed = true;
        // A countdown left over from an earlier showing is cancelled first, so reopening the page
        // never runs two timers.
        CancelInvoke("TimeCountDown");
        // 10,000,000 ticks of 100 ns make one second, the amount subtracted on each countdown
        // tick.
        OneSecond = new TimeSpan(10000000);
        timeremaining = PlayerData.Instance.SaleEndDate - DateTime.Now;
        TimeLimitText.text = "0:00:00";
        // When already expired or purchased, no countdown starts and the label keeps 0:00:00.
        if (timeremaining.Ticks < 0 || PlayerData.Instance.BeginnerPackPurchased)
        {
            BeginnerPackButtonLabel.text = "SOLDOUT";
            BeginnerPackButtonLabel.fontSize = 28;
            BeginnerPackButton.isEnabled = false;
        }
        else
        {
            BeginnerPackButtonLabel.text = "$4.99";
            BeginnerPackButtonLabel.fontSize = 34;
            BeginnerPackButton.isEnabled = true;
            // The first call runs immediately and then repeats every second, so the full remaining
            // time is shown before the first subtraction.
            InvokeRepeating("TimeCountDown", 0f, 1.0f);
        }
    }

    private void TimeCountDown()
    {
        TimeLimitText.text = TimeToTimeString(timeremaining);
        timeremaining = timeremaining.Subtract(OneSecond);
        // Example: with 1.5 s left, one tick shows 0:00:01 and leaves 0.5 s. The next shows
        // 0:00:00 and leaves -0.5 s, which stops the timer and marks the pack sold out.
        if (timeremaining.TotalSeconds < 0)
        {
            if (IsInvoking("TimeCountDown"))
            {
                CancelInvoke("TimeCountDown");
            }
            BeginnerPackButtonLabel.text = "SOLDOUT";
            BeginnerPackButtonLabel.fontSize = 28;
            BeginnerPackButton.isEnabled = false;
        }
    }

    public static string TimeToTimeString(TimeSpan ts)
    {
        string[] parts = new string[3];
        // Days are folded into hours, which are not padded and can exceed 23. Minutes and seconds
        // under 10 get a leading zero, so 1 day 2 h 3 min 4 s gives 26:03:04.
        parts[0] = (ts.Hours + ts.Days * 24).ToString();
        parts[1] = ts.Minutes.ToString();
        if (parts[1].Length <= 1)
        {
            parts[1] = Zero + parts[1];
        }
        parts[2] = ts.Seconds.ToString();
        if (parts[2].Length <= 1)
        {
            parts[2] = Zero + parts[2];
        }

        string res = parts[0] + Colon;
        res += parts[1];
        res += Colon;
        res += parts[2];
        return res;
    }
}
