/*
 * Runs the car upgrade page. It has a part chooser that shows star levels and a ready badge for
 * engine, transmission, suspension and nitro, and a detail view for one part that lists its item
 * and currency costs and makes the purchase. Show reads the player's car record from
 * UIMainMenuController and opens the chooser; each GoTo method sets NowUpgradeType, swaps the
 * panels and fills the detail view. UpgradePressed then dispatches on that type to a purchase
 * method that checks items and currency, deducts them, advances the part, redraws and starts a
 * glow sweep. The part indexes passed to UserCarData are 0 engine, 1 suspension, 2 transmission
 * and 3 nitro.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UICarUpgrade : UIPage
{
    /// <summary>
    /// Assigned as a sprite name or label text to clear a widget, and also referenced from outside
    /// as UICarUpgrade.Blank.
    /// </summary>
    public const string Blank = "";
    /// <summary>
    /// Separator between owned and needed counts in CalNeededResourcesStr, giving text such as
    /// "3/5".
    /// </summary>
    public const string Per = "/";

    private const string YellowStar = "Icon_xingXing";
    private const string BlankStar = "Icon_kongXingXing";

    private const string EngineName = "ShengJiJieMian_faDongJi";
    private const string TransmissionName = "ShengJiJieMian_bianSuXiang";
    private const string SuspensionName = "ShengJiJieMian_xuanGua";
    private const string NitroName = "ShengJiJieMian_danQi";

    private const string CanUpgrade = "shengJiJieMian_shengJiHongDian";

    private const string Frame = "ShengJiJieMian_diKuang";

    private const string MoneyTexName = "ShangDianJieMian_papaerMoney1";
    private const string GemTexName = "Icon_baoShi";
    private const int MoneyWidth = 30;
    private const int MoneyHeight = 25;
    private const int GemWidth = 49;
    private const int GemHeight = 24;

    /// <summary>
    /// Selects which part the detail view and UpgradePressed act on. It is set only by the four
    /// GoTo methods and reset to Null in Show, so with Null no switch case runs and pressing
    /// upgrade buys nothing.
    /// </summary>
    private NowSelectedUpgradeType NowUpgradeType = NowSelectedUpgradeType.Null;

    /// <summary>
    /// Root of the part chooser panel; it is toggled as a whole against UpgradeSelectedPart so that
    /// only one of the two views is active.
    /// </summary>
    public GameObject SelectUpgradePart;
    public GameObject UpgradeSelectedPart;

    /// <summary>
    /// Per-car upgrade levels and costs, taken from UIMainMenuController on every Show; each level
    /// check, cost lookup and UpgradeFinished call goes through this object.
    /// </summary>
    private UserCarData data;
    /// <summary>
    /// Static car data, read here only for carCode when an upgrade is reported.
    /// </summary>
    private DataCar carData;

    //选择升级部位界面
    public UISprite UpgradeCostTex;
    public UILabel UpgradeCostNum;
    public UILabel MaxLevel;
    public UISprite EngineCanUpgrade;
    public UISprite TransmissionCanUpgrade;
    public UISprite SuspensionCanUpgrade;
    public UISprite NitroCanUpgrade;
    public UISprite[] EngineStars;
    public UISprite[] TransmissionStars;
    public UISprite[] SuspensionStars;
    public UISprite[] NitroStars;


    //升级物品界面
    public UISprite SweepGlow;
    public UISprite TargetSprite;
    public UISprite NowUpgradeSprite;
    public UISprite[] NowUpgradeStars;
    public UILabel[] NowUpgradeItemNums;
    public UISprite[] NowUpgradeItemSprites;
    public UISprite[] ItemFrames;
    public UICarInfo CarInfoPage;
    public UIButton UpgradeButton;
    public TweenPosition SweepTweenPosition;


    /// <summary>
    /// Duration in seconds of the GlowSweep coroutine; GlowSweep also divides by it to get a speed
    /// that covers maxdis in exactly this time.
    /// </summary>
    private float sweeptime = 0.4f;
    /// <summary>
    /// While true, Update trims SweepGlow's fill each frame to its position; when false, Update
    /// forces the fill to 0. It is set by the purchase methods and cleared by Show and
    /// ResetSweeping.
    /// </summary>
    private bool sweeping = false;

    /// <summary>
    /// The three id and cost pairs below are scratch filled by GetUpgradeCost.
    /// SelectUpgradePageInit, UpgradeSelectedPageInit and every purchase method overwrite them, so
    /// each reader must refill them before use.
    /// </summary>
    private int coincost;
    private int moneycost;
    private int itemcost1;
    private int itemcost2;
    private int itemcost3;
    
    private int itemid1;
    private int itemid2;
    private int itemid3;

    /// <summary>
    /// Starting local position of the glow, captured in Awake and restored before each sweep so
    /// every sweep starts from the same point.
    /// </summary>
    private Vector3 SweepInitPos;

    /// <summary>
    /// Glow and target widths in pixels, used by the fill math. They keep these defaults until
    /// UpgradePressed reads the live widget widths.
    /// </summary>
    private int selfwidth = 64;
    private int targetwidth = 108;
    /// <summary>
    /// Total travel of the glow in GlowSweep: from fully left of the target to fully right of it,
    /// selfwidth + targetwidth, for example 64 + 108 = 172.
    /// </summary>
    private int maxdis;


    // Use this for initialization
    private void Awake()
    {
        // The position must be cached before any tween moves the glow, or the reset in the
        // purchase methods would restore a shifted point.
        SweepInitPos = SweepGlow.transform.localPosition;
        // Replaces whatever SweepTweenPosition the inspector assigned with the TweenPosition on
        // the glow itself, so the tween restarted later is the one that moves SweepGlow.
        SweepTweenPosition = SweepGlow.GetComponent<TweenPosition>();
    }

    /// <summary>
    /// Each time the page opens it returns to the chooser, clears the selected part and the sweep
    /// flag, and rereads data and carData so stars and badges match the controller's current car.
    /// </summary>
    public override void Show()
    {
        
        base.Show();
        // SetActiveRecursively toggles the whole subtree; the two panels are always set to
        // opposite states so only one view is visible.
        SelectUpgradePart.SetActiveRecursively(true);
        UpgradeSelectedPart.SetActiveRecursively(false);
        NowUpgradeType = NowSelectedUpgradeType.Null;
        // Must run before SelectUpgradePageInit, which reads levels and costs from data.
        data = UIMainMenuController.instance.data;
        carData = UIMainMenuController.instance.carData;

        SelectUpgradePageInit();
        sweeping = false;
    }

    /// <summary>
    /// Builds the owned-over-needed label for one item slot, for example Now 3 and Needed 5 give
    /// "3/5". A Needed of 0 or less returns an empty string, so a slot that costs nothing shows no
    /// number.
    /// </summary>
    public string CalNeededResourcesStr(int Now, int Needed)
    {
        if (Needed <= 0)
            return string.Empty;
        return Now.ToString() + Per + Needed.ToString();
    }

    /// <summary>
    /// Adds one of every item in the ItemManager catalog to the player's stock by reading each
    /// count and writing it back plus 1, then redraws the detail view so the new counts show.
    /// </summary>
    public void AddItemOne()
    {
        for (int i = 0; i < ItemManager.Instance.iteminfos.Length; i++)
        {
            PlayerData.Instance.SetItem(ItemManager.Instance.iteminfos[i].ItemID, PlayerData.Instance.GetItem(ItemManager.Instance.iteminfos[i].ItemID) + 1);
        }

		UpgradeSelectedPageInit();
    }

    /// <summary>
    /// Same as AddItemOne but adds 5 of each item before redrawing the detail view.
    /// </summary>
    public void AddItemFive()
    {
        for (int i = 0; i < ItemManager.Instance.iteminfos.Length; i++)
        {
			PlayerData.Instance.SetItem(ItemManager.Instance.iteminfos[i].ItemID, PlayerData.Instance.GetItem(ItemManager.Instance.iteminfos[i].ItemID) + 5);
        }

		UpgradeSelectedPageInit();
    }


    /// <summary>
    /// Fades the glow in and out at the target's edges while a sweep runs; the tween moves the glow
    /// and this code only sets fill and direction from where it now is.
    /// </summary>
    void Update()
    {
        if (sweeping)
        {
            // With the defaults (64 glow, 108 target), this branch covers x < -(54 - 32) = -22,
            // where the glow still hangs past the target's left edge.
            if (SweepGlow.transform.localPosition.x < 0 - (targetwidth / 2 - selfwidth / 2))
            {
                SweepGlow.invert = true;
                // The fill grows with x, from (-86 + 32 + 54) / 64 = 0 at x = -86 to (-22 + 86) /
                // 64 = 1 at x = -22. With invert set, the visible part is the side lying over the
                // target. Between -22 and 22 neither branch runs, so the fill keeps its last
                // value.
                SweepGlow.fillAmount = (SweepGlow.transform.localPosition.x + (selfwidth / 2) - (-targetwidth / 2)) / selfwidth;
            }
            else if (SweepGlow.transform.localPosition.x > targetwidth / 2 - selfwidth / 2)
            {
                // Mirror case past the right threshold: for x > 22 the fill shrinks as 1 - (x -
                // 22) / 64, reaching 0 at x = 86, when the glow has fully left the target.
                SweepGlow.invert = false;
                SweepGlow.fillAmount = 1 - ((SweepGlow.transform.localPosition.x + selfwidth / 2 - (targetwidth / 2)) / selfwidth);
            }
        }
        else
        {
            // Keeps the glow invisible whenever no sweep is active, even if the tween leaves it
            // resting over the target.
            SweepGlow.fillAmount = 0;
        }
    }

    /// <summary>
    /// Entry point from the engine button. The four GoTo methods differ only in the type they
    /// store, and UpgradeSelectedPageInit branches on that type, so it must be set before the panel
    /// is filled.
    /// </summary>
    public void GoToEnginePage()
    {
        AudioController.instance.play(AudioType.Click);
        NowUpgradeType = NowSelectedUpgradeType.Engine;
        SelectUpgradePart.SetActiveRecursively(false);
        UpgradeSelectedPart.SetActiveRecursively(true);
        UpgradeSelectedPageInit();
    }

    public void GoToTransmissionPage()
    {
        AudioController.instance.play(AudioType.Click);
        NowUpgradeType = NowSelectedUpgradeType.Transmission;
        SelectUpgradePart.SetActiveRecursively(false);
        UpgradeSelectedPart.SetActiveRecursively(true);
        UpgradeSelectedPageInit();
    }

    public void GoToSuspensionPage()
    {
        AudioController.instance.play(AudioType.Click);
        NowUpgradeType = NowSelectedUpgradeType.Suspension;
        SelectUpgradePart.SetActiveRecursively(false);
        UpgradeSelectedPart.SetActiveRecursively(true);
        UpgradeSelectedPageInit();
    }

    public void GoToNitroPage()
    {
        AudioController.instance.play(AudioType.Click);
        NowUpgradeType = NowSelectedUpgradeType.Nitro;
        SelectUpgradePart.SetActiveRecursively(false);
        UpgradeSelectedPart.SetActiveRecursively(true);
        UpgradeSelectedPageInit();
    }

    /// <summary>
    /// Redraws the chooser from data: five stars per part, plus the ready badge for any part below
    /// level 5 whose item costs and currency price are all covered by the player's stock.
    /// </summary>
    private void SelectUpgradePageInit()
    {
        // Star i is yellow when i < level. For example, level 3 gives stars 0, 1 and 2 yellow and
        // stars 3 and 4 blank; level 0 leaves all five blank. The arrays must hold at least five
        // sprites.
        for (int i = 0; i < 5; i++)
        {
            if (i > data.engineLevel - 1)
            {
                EngineStars[i].spriteName = BlankStar;
            }
            else
            {
                EngineStars[i].spriteName = YellowStar;
            }

            if (i > data.transmissionLevel - 1)
            {
                TransmissionStars[i].spriteName = BlankStar;
            }
            else
            {
                TransmissionStars[i].spriteName = YellowStar;
            }

            if (i > data.suspensionLevel - 1)
            {
                SuspensionStars[i].spriteName = BlankStar;
            }
            else
            {
                SuspensionStars[i].spriteName = YellowStar;
            }

            if (i > data.nitroLevel - 1)
            {
                NitroStars[i].spriteName = BlankStar;
            }
            else
            {
                NitroStars[i].spriteName = YellowStar;
            }
        }

        // All badges are cleared first so that a part that was ready before and no longer is loses
        // its badge; only the checks below set it again.
        EngineCanUpgrade.spriteName = Blank;
        TransmissionCanUpgrade.spriteName = Blank;
        SuspensionCanUpgrade.spriteName = Blank;
        NitroCanUpgrade.spriteName = Blank;


        // A part at level 5 or above is skipped, so a maxed part never shows a badge even when the
        // player holds the materials.
        if (data.engineLevel < 5)
        {

            // Index 0 is the engine here, while transmission uses 2 and suspension uses 1, which
            // matches the indexes the purchase methods pass.
            data.GetUpgradeCost(0, out itemid1, out itemcost1, out itemid2, out itemcost2, out itemid3, out itemcost3);
            // The currency price is checked through GetItem with the price type as the item id,
            // the same test the purchase methods use before deducting.
            if (PlayerData.Instance.GetItem(itemid1) >= itemcost1
                && PlayerData.Instance.GetItem(itemid2) >= itemcost2
                && PlayerData.Instance.GetItem(itemid3) >= itemcost3
                && PlayerData.Instance.GetItem(data.GetUpgradePriceType(0)) >= data.GetUpgradePrice(0))
            {
                EngineCanUpgrade.spriteName = CanUpgrade;
            }
        }

        if (data.transmissionLevel < 5)
        {
            
            // Transmission uses index 2 in every UserCarData call in this file.
            data.GetUpgradeCost(2, out itemid1, out itemcost1, out itemid2, out itemcost2, out itemid3, out itemcost3);
            if (PlayerData.Instance.GetItem(itemid1) >= itemcost1
                && PlayerData.Instance.GetItem(itemid2) >= itemcost2
                && PlayerData.Instance.GetItem(itemid3) >= itemcost3
                && PlayerData.Instance.GetItem(data.GetUpgradePriceType(2)) >= data.GetUpgradePrice(2))
            {
                TransmissionCanUpgrade.spriteName = CanUpgrade;
            }
        }

        if (data.suspensionLevel < 5)
        {            
            // Suspension uses index 1 in every UserCarData call in this file.
            data.GetUpgradeCost(1, out itemid1, out itemcost1, out itemid2, out itemcost2, out itemid3, out itemcost3);
            if (PlayerData.Instance.GetItem(itemid1) >= itemcost1
                && PlayerData.Instance.GetItem(itemid2) >= itemcost2
                && PlayerData.Instance.GetItem(itemid3) >= itemcost3
                && PlayerData.Instance.GetItem(data.GetUpgradePriceType(1)) >= data.GetUpgradePrice(1))
            {
                SuspensionCanUpgrade.spriteName = CanUpgrade;
            }
        }

        if (data.nitroLevel < 5)
        {
            
            // Nitro uses index 3 in every UserCarData call in this file.
            data.GetUpgradeCost(3, out itemid1, out itemcost1, out itemid2, out itemcost2, out itemid3, out itemcost3);
            if (PlayerData.Instance.GetItem(itemid1) >= itemcost1
                && PlayerData.Instance.GetItem(itemid2) >= itemcost2
                && PlayerData.Instance.GetItem(itemid3) >= itemcost3
                && PlayerData.Instance.GetItem(data.GetUpgradePriceType(3)) >= data.GetUpgradePrice(3))
            {
                NitroCanUpgrade.spriteName = CanUpgrade;
            }
        }
        
    }

    /// <summary>
    /// Fills the detail view for NowUpgradeType. At max level it hides the costs and the upgrade
    /// button and leaves the max-level label visible. Otherwise it shows three item slots, the
    /// currency price and its icon, and hides the label. It runs after panel switches, item grants
    /// and purchases.
    /// </summary>
    private void UpgradeSelectedPageInit()
    {
        // Flags the controller that the detail view is open; this method never clears it.
        UIMainMenuController.instance.InUpgradeSelected = true;

        // The max-level label is shown first and hidden only in a below-max branch, so with Null
        // or a maxed part it stays visible.
        NGUITools.SetActive(MaxLevel.gameObject, true);
		
		// Each case repeats the same steps for one part, changing only the part sprite, the level
		// field and the UserCarData index.
		switch (NowUpgradeType)
        {
            case NowSelectedUpgradeType.Engine:
                NowUpgradeSprite.spriteName = EngineName;

                // Same star rule as the chooser: star i is yellow when i < engineLevel.
                for (int i = 0; i < 5; i++)
                {
                    if (i > data.engineLevel - 1)
                        NowUpgradeStars[i].spriteName = BlankStar;
                    else
                        NowUpgradeStars[i].spriteName = YellowStar;
                }

                // A maxed part blanks the item icons, frames and counts and hides the upgrade
                // button, so UpgradePressed cannot be reached from this view.
                if (data.engineLevel >= 5)
                {
                    NowUpgradeItemSprites[0].spriteName = Blank;
                    NowUpgradeItemSprites[1].spriteName = Blank;
                    NowUpgradeItemSprites[2].spriteName = Blank;
                    ItemFrames[0].spriteName = Blank;
                    ItemFrames[1].spriteName = Blank;
                    ItemFrames[2].spriteName = Blank;
                    NowUpgradeItemNums[0].text = Blank;
                    NowUpgradeItemNums[1].text = Blank;
                    NowUpgradeItemNums[2].text = Blank;

                    // UpgradeCostNum and UpgradeCostTex are not touched in this branch and keep
                    // whatever the last below-max part showed.
                    NGUITools.SetActive(UpgradeButton.gameObject, false);
                }
                else
                {
                    // Refills the shared scratch fields for the engine; every slot and count below
                    // reads from them.
                    data.GetUpgradeCost(0, out itemid1, out itemcost1, out itemid2, out itemcost2, out itemid3, out itemcost3);
                    NowUpgradeItemSprites[0].spriteName = ItemManager.Instance.GetItemSpriteName(itemid1);
                    NowUpgradeItemSprites[1].spriteName = ItemManager.Instance.GetItemSpriteName(itemid2);
                    NowUpgradeItemSprites[2].spriteName = ItemManager.Instance.GetItemSpriteName(itemid3);

                    // A slot with cost 0 loses its item icon but keeps its frame, and
                    // CalNeededResourcesStr gives it empty text, so it shows as an empty box.
                    if (itemcost1 == 0)
                        NowUpgradeItemSprites[0].spriteName = UICarUpgrade.Blank;
                    if (itemcost2 == 0)
                        NowUpgradeItemSprites[1].spriteName = UICarUpgrade.Blank;
                    if (itemcost3 == 0)
                        NowUpgradeItemSprites[2].spriteName = UICarUpgrade.Blank;

                    // Frames are restored here because the max-level branch blanks them, and the
                    // same sprites are reused when switching parts.
                    ItemFrames[0].spriteName = Frame;
                    ItemFrames[1].spriteName = Frame;
                    ItemFrames[2].spriteName = Frame;

                    // Each count shows the player's current stock against the cost, for example
                    // "2/4", and it updates after AddItemOne or AddItemFive.
                    NowUpgradeItemNums[0].text = CalNeededResourcesStr(PlayerData.Instance.GetItem(itemid1), itemcost1);
                    NowUpgradeItemNums[1].text = CalNeededResourcesStr(PlayerData.Instance.GetItem(itemid2), itemcost2);
                    NowUpgradeItemNums[2].text = CalNeededResourcesStr(PlayerData.Instance.GetItem(itemid3), itemcost3);

                    NGUITools.SetActive(UpgradeButton.gameObject, true);

                    // The price number and icon are taken from the same index as the item costs.
                    UpgradeCostNum.text = data.GetUpgradePrice(0).ToString();
                    // Price type 1 gets the money icon at 30 by 25; every other type gets the gem
                    // icon at 49 by 24, with the sprite size set explicitly per icon.
                    if (data.GetUpgradePriceType(0) == 1)
                    {
                        UpgradeCostTex.spriteName = MoneyTexName;
                        UpgradeCostTex.width = MoneyWidth;
                        UpgradeCostTex.height = MoneyHeight;
                    }
                    else
                    {
                        UpgradeCostTex.spriteName = GemTexName;
                        UpgradeCostTex.width = GemWidth;
                        UpgradeCostTex.height = GemHeight;
                    }

                    // Only a part that can still be upgraded reaches this line, which is why the
                    // label was shown at the top.
                    NGUITools.SetActive(MaxLevel.gameObject, false);
                }
                break;
            // Transmission case: same layout as the engine with transmissionLevel and index 2.
            case NowSelectedUpgradeType.Transmission:
                NowUpgradeSprite.spriteName = TransmissionName;
                for (int i = 0; i < 5; i++)
                {
                    if (i > data.transmissionLevel - 1)
                        NowUpgradeStars[i].spriteName = BlankStar;
                    else
                        NowUpgradeStars[i].spriteName = YellowStar;
                }

                if (data.transmissionLevel >= 5)
                {
                    NowUpgradeItemSprites[0].spriteName = Blank;
                    NowUpgradeItemSprites[1].spriteName = Blank;
                    NowUpgradeItemSprites[2].spriteName = Blank;
                    ItemFrames[0].spriteName = Blank;
                    ItemFrames[1].spriteName = Blank;
                    ItemFrames[2].spriteName = Blank;
                    NowUpgradeItemNums[0].text = Blank;
                    NowUpgradeItemNums[1].text = Blank;
                    NowUpgradeItemNums[2].text = Blank;

                    NGUITools.SetActive(UpgradeButton.gameObject, false);
                }
                else
                {
                    data.GetUpgradeCost(2, out itemid1, out itemcost1, out itemid2, out itemcost2, out itemid3, out itemcost3);
                    NowUpgradeItemSprites[0].spriteName =  ItemManager.Instance.GetItemSpriteName(itemid1);
                    NowUpgradeItemSprites[1].spriteName =  ItemManager.Instance.GetItemSpriteName(itemid2);
                    NowUpgradeItemSprites[2].spriteName =  ItemManager.Instance.GetItemSpriteName(itemid3);

                    if (itemcost1 == 0)
                        NowUpgradeItemSprites[0].spriteName = UICarUpgrade.Blank;
                    if (itemcost2 == 0)
                        NowUpgradeItemSprites[1].spriteName = UICarUpgrade.Blank;
                    if (itemcost3 == 0)
                        NowUpgradeItemSprites[2].spriteName = UICarUpgrade.Blank;

                    ItemFrames[0].spriteName = Frame;
                    ItemFrames[1].spriteName = Frame;
                    ItemFrames[2].spriteName = Frame;

                    NowUpgradeItemNums[0].text = CalNeededResourcesStr(PlayerData.Instance.GetItem(itemid1), itemcost1);
                    NowUpgradeItemNums[1].text = CalNeededResourcesStr(PlayerData.Instance.GetItem(itemid2), itemcost2);
                    NowUpgradeItemNums[2].text = CalNeededResourcesStr(PlayerData.Instance.GetItem(itemid3), itemcost3);

                    NGUITools.SetActive(UpgradeButton.gameObject, true);

                    UpgradeCostNum.text = data.GetUpgradePrice(2).ToString();
                    if (data.GetUpgradePriceType(2) == 1)
                    {
                        UpgradeCostTex.spriteName = MoneyTexName;
                        UpgradeCostTex.width = MoneyWidth;
                        UpgradeCostTex.height = MoneyHeight;
                    }
                    else
                    {
                        UpgradeCostTex.spriteName = GemTexName;
                        UpgradeCostTex.width = GemWidth;
                        UpgradeCostTex.height = GemHeight;
                    }

                    NGUITools.SetActive(MaxLevel.gameObject, false);
                }
                break;
            // Suspension case: same layout with suspensionLevel and index 1.
            case NowSelectedUpgradeType.Suspension:
                NowUpgradeSprite.spriteName = SuspensionName;
                for (int i = 0; i < 5; i++)
                {
                    if (i > data.suspensionLevel - 1)
                        NowUpgradeStars[i].spriteName = BlankStar;
                    else
                        NowUpgradeStars[i].spriteName = YellowStar;
                }

                if (data.suspensionLevel >= 5)
                {
                    NowUpgradeItemSprites[0].spriteName = Blank;
                    NowUpgradeItemSprites[1].spriteName = Blank;
                    NowUpgradeItemSprites[2].spriteName = Blank;
                    ItemFrames[0].spriteName = Blank;
                    ItemFrames[1].spriteName = Blank;
                    ItemFrames[2].spriteName = Blank;
                    NowUpgradeItemNums[0].text = Blank;
                    NowUpgradeItemNums[1].text = Blank;
                    NowUpgradeItemNums[2].text = Blank;

                    NGUITools.SetActive(UpgradeButton.gameObject, false);
                }
                else
                {
                    data.GetUpgradeCost(1, out itemid1, out itemcost1, out itemid2, out itemcost2, out itemid3, out itemcost3);
                    NowUpgradeItemSprites[0].spriteName =  ItemManager.Instance.GetItemSpriteName(itemid1);
                    NowUpgradeItemSprites[1].spriteName =  ItemManager.Instance.GetItemSpriteName(itemid2);
                    NowUpgradeItemSprites[2].spriteName =  ItemManager.Instance.GetItemSpriteName(itemid3);

                    if (itemcost1 == 0)
                        NowUpgradeItemSprites[0].spriteName = UICarUpgrade.Blank;
                    if (itemcost2 == 0)
                        NowUpgradeItemSprites[1].spriteName = UICarUpgrade.Blank;
                    if (itemcost3 == 0)
                        NowUpgradeItemSprites[2].spriteName = UICarUpgrade.Blank;

                    ItemFrames[0].spriteName = Frame;
                    ItemFrames[1].spriteName = Frame;
                    ItemFrames[2].spriteName = Frame;

                    NowUpgradeItemNums[0].text = CalNeededResourcesStr(PlayerData.Instance.GetItem(itemid1), itemcost1);
                    NowUpgradeItemNums[1].text = CalNeededResourcesStr(PlayerData.Instance.GetItem(itemid2), itemcost2);
                    NowUpgradeItemNums[2].text = CalNeededResourcesStr(PlayerData.Instance.GetItem(itemid3), itemcost3);

                    NGUITools.SetActive(UpgradeButton.gameObject, true);

                    UpgradeCostNum.text = data.GetUpgradePrice(1).ToString();
                    if (data.GetUpgradePriceType(1) == 1)
                    {
                        UpgradeCostTex.spriteName = MoneyTexName;
                        UpgradeCostTex.width = MoneyWidth;
                        UpgradeCostTex.height = MoneyHeight;
                    }
                    else
                    {
                        UpgradeCostTex.spriteName = GemTexName;
                        UpgradeCostTex.width = GemWidth;
                        UpgradeCostTex.height = GemHeight;
                    }

                    NGUITools.SetActive(MaxLevel.gameObject, false);
                }
                break;
            // Nitro case: same layout with nitroLevel and index 3.
            case NowSelectedUpgradeType.Nitro:
                NowUpgradeSprite.spriteName = NitroName;
                for (int i = 0; i < 5; i++)
                {
                    if (i > data.nitroLevel - 1)
                        NowUpgradeStars[i].spriteName = BlankStar;
                    else
                        NowUpgradeStars[i].spriteName = YellowStar;
                }

                if (data.nitroLevel >= 5)
                {
                    NowUpgradeItemSprites[0].spriteName = Blank;
                    NowUpgradeItemSprites[1].spriteName = Blank;
                    NowUpgradeItemSprites[2].spriteName = Blank;
                    ItemFrames[0].spriteName = Blank;
                    ItemFrames[1].spriteName = Blank;
                    ItemFrames[2].spriteName = Blank;
                    NowUpgradeItemNums[0].text = Blank;
                    NowUpgradeItemNums[1].text = Blank;
                    NowUpgradeItemNums[2].text = Blank;

                    NGUITools.SetActive(UpgradeButton.gameObject, false);
                }
                else
                {
                    data.GetUpgradeCost(3, out itemid1, out itemcost1, out itemid2, out itemcost2, out itemid3, out itemcost3);
                    NowUpgradeItemSprites[0].spriteName =  ItemManager.Instance.GetItemSpriteName(itemid1);
                    NowUpgradeItemSprites[1].spriteName =  ItemManager.Instance.GetItemSpriteName(itemid2);
                    NowUpgradeItemSprites[2].spriteName =  ItemManager.Instance.GetItemSpriteName(itemid3);

                    if (itemcost1 == 0)
                        NowUpgradeItemSprites[0].spriteName = UICarUpgrade.Blank;
                    if (itemcost2 == 0)
                        NowUpgradeItemSprites[1].spriteName = UICarUpgrade.Blank;
                    if (itemcost3 == 0)
                        NowUpgradeItemSprites[2].spriteName = UICarUpgrade.Blank;

                    ItemFrames[0].spriteName = Frame;
                    ItemFrames[1].spriteName = Frame;
                    ItemFrames[2].spriteName = Frame;

                    NowUpgradeItemNums[0].text = CalNeededResourcesStr(PlayerData.Instance.GetItem(itemid1), itemcost1);
                    NowUpgradeItemNums[1].text = CalNeededResourcesStr(PlayerData.Instance.GetItem(itemid2), itemcost2);
                    NowUpgradeItemNums[2].text = CalNeededResourcesStr(PlayerData.Instance.GetItem(itemid3), itemcost3);

                    NGUITools.SetActive(UpgradeButton.gameObject, true);

                    UpgradeCostNum.text = data.GetUpgradePrice(3).ToString();
                    if (data.GetUpgradePriceType(3) == 1)
                    {
                        UpgradeCostTex.spriteName = MoneyTexName;
                        UpgradeCostTex.width = MoneyWidth;
                        UpgradeCostTex.height = MoneyHeight;
                    }
                    else
                    {
                        UpgradeCostTex.spriteName = GemTexName;
                        UpgradeCostTex.width = GemWidth;
                        UpgradeCostTex.height = GemHeight;
                    }

                    NGUITools.SetActive(MaxLevel.gameObject, false);
                }
                break;
        }

        // Refreshes the shared top bar's item counts, which may have changed through a purchase or
        // an item grant.
        UIMainMenuController.instance.TopBar.UpdatePlayerItemNum();
        // Hides the glow on each redraw. A purchase calls this method before it starts the sweep,
        // so the sweep still begins from an empty fill.
        SweepGlow.fillAmount = 0;
    }

    /// <summary>
    /// Returns from the detail view to the chooser. The controller is told to show the upgrade menu
    /// state, then the panels are swapped and the badges are recomputed so spent items are
    /// reflected.
    /// </summary>
    public void UpgradeSelectedPageBackPressed()
    {
        UIMainMenuController.instance.ShowMenu(MainMenuState.Upgrade);
        UpgradeSelectedPart.SetActiveRecursively(false);
        SelectUpgradePart.SetActiveRecursively(true);
        SelectUpgradePageInit();
    }

    /// <summary>
    /// Buys one engine level. Item costs are checked first (a shortfall shows the Item not-enough
    /// window), then currency (the Money or Gem window). Only when both pass are currency and items
    /// deducted, and the level is then advanced and the view redrawn.
    /// </summary>
    void UpgradeEngine()
    {
        // The price type decides both which currency is charged and which not-enough message
        // appears: 1 means Money and gold, anything else means Gem.
        int coinOrGold = data.GetUpgradePriceType(0);
        int value = data.GetUpgradePrice(0);

        // Refills the shared scratch fields; UpgradePressed gives no guarantee the view's values
        // are still current.
        data.GetUpgradeCost(0, out itemid1, out itemcost1, out itemid2, out itemcost2, out itemid3, out itemcost3);

        if (PlayerData.Instance.GetItem(itemid1) >= itemcost1
            && PlayerData.Instance.GetItem(itemid2) >= itemcost2
            && PlayerData.Instance.GetItem(itemid3) >= itemcost3)
        {
            // The balance is read through GetItem with the price type as the id, while the
            // deduction below reads GetGold or GetCoin. Any shortfall here returns early, before
            // anything is spent.
            if (PlayerData.Instance.GetItem(coinOrGold) < value)
            {
                if (coinOrGold == 1)
                    GameData.NEType = NotEnoughType.Money;
                else
                    GameData.NEType = NotEnoughType.Gem;

                UIMainMenuController.instance.ShowSecondLayerWindow(SecondLayerState.NotEnough);
                return;
            }

            // Price type 1 charges gold and type 2 charges coin. The balance is checked again
            // through the dedicated getter just before that currency is deducted.
            if (coinOrGold == 1 && PlayerData.Instance.GetGold() >= value || coinOrGold == 2 && PlayerData.Instance.GetCoin() >= value)
            {
                if (coinOrGold == 1)
                    PlayerData.Instance.SetGold(PlayerData.Instance.GetGold() - value);
                else
                    PlayerData.Instance.SetCoin(PlayerData.Instance.GetCoin() - value);

                // Each item stock is reduced by its cost; a cost of 0 writes back the same count.
                PlayerData.Instance.SetItem(itemid1, PlayerData.Instance.GetItem(itemid1) - itemcost1);
                PlayerData.Instance.SetItem(itemid2, PlayerData.Instance.GetItem(itemid2) - itemcost2);
                PlayerData.Instance.SetItem(itemid3, PlayerData.Instance.GetItem(itemid3) - itemcost3);


                // Reports the purchase with the car code, part name and engineLevel + 1. The level
                // is read before UpgradeFinished runs.
                Platform.Flurry_Car_Upgrade(carData.carCode, "Engine", data.engineLevel + 1);



                AudioController.instance.play(AudioType.Upgrade);


                // Records on the player that the upgrade tutorial has been entered, on every
                // successful purchase.
                PlayerData.Instance.SetUpgradeTutorialEntered(true);
                
                // Must come before the redraw so the stars, costs and max-level state show the new
                // level.
                data.UpgradeFinished(0);
                UpgradeSelectedPageInit();



                //特效播放
                SweepGlow.transform.localPosition = SweepInitPos;
                // The glow is put back at its start and the flag set before the tween restarts, so
                // Update trims the fill from the first frame of motion.
                sweeping = true;
                SweepTweenPosition.ResetToBeginning();
                SweepTweenPosition.PlayForward();
            }
        }
        else
        {
            GameData.NEType = NotEnoughType.Item;
            UIMainMenuController.instance.ShowSecondLayerWindow(SecondLayerState.NotEnough);
        }
    }

    /// <summary>
    /// Transmission purchase: the same checks, deduction order and effects as UpgradeEngine, using
    /// index 2, transmissionLevel and the name "Transmission".
    /// </summary>
    void UpgradeTransmission()
    {
        int coinOrGold = data.GetUpgradePriceType(2);
        int value = data.GetUpgradePrice(2);

        data.GetUpgradeCost(2, out itemid1, out itemcost1, out itemid2, out itemcost2, out itemid3, out itemcost3);

        if (PlayerData.Instance.GetItem(itemid1) >= itemcost1 && PlayerData.Instance.GetItem(itemid2) >= itemcost2 && PlayerData.Instance.GetItem(itemid3) >= itemcost3)
        {
            if (PlayerData.Instance.GetItem(coinOrGold) < value)
            {
                if (coinOrGold == 1)
                    GameData.NEType = NotEnoughType.Money;
                else
                    GameData.NEType = NotEnoughType.Gem;

                UIMainMenuController.instance.ShowSecondLayerWindow(SecondLayerState.NotEnough);
                return;
            }

            if (coinOrGold == 1 && PlayerData.Instance.GetGold() >= value || coinOrGold == 2 && PlayerData.Instance.GetCoin() >= value)
            {
                if (coinOrGold == 1)
                    PlayerData.Instance.SetGold(PlayerData.Instance.GetGold() - value);
                else
                    PlayerData.Instance.SetCoin(PlayerData.Instance.GetCoin() - value);

                PlayerData.Instance.SetItem(itemid1, PlayerData.Instance.GetItem(itemid1) - itemcost1);
                PlayerData.Instance.SetItem(itemid2, PlayerData.Instance.GetItem(itemid2) - itemcost2);
                PlayerData.Instance.SetItem(itemid3, PlayerData.Instance.GetItem(itemid3) - itemcost3);



                Platform.Flurry_Car_Upgrade(carData.carCode, "Transmission", data.transmissionLevel + 1);

                AudioController.instance.play(AudioType.Upgrade);

                PlayerData.Instance.SetUpgradeTutorialEntered(true);
                
                data.UpgradeFinished(2);
                UpgradeSelectedPageInit();

                //特效播放
                SweepGlow.transform.localPosition = SweepInitPos;
                sweeping = true;
                SweepTweenPosition.ResetToBeginning();
                SweepTweenPosition.PlayForward();
            }
        }
        else
        {
            GameData.NEType = NotEnoughType.Item;

            UIMainMenuController.instance.ShowSecondLayerWindow(SecondLayerState.NotEnough);
        }
    }

    /// <summary>
    /// Suspension purchase: the same steps as UpgradeEngine, using index 1, suspensionLevel and the
    /// name "Suspension".
    /// </summary>
    void UpgradeSuspension()
    {
        int coinOrGold = data.GetUpgradePriceType(1);
        int value = data.GetUpgradePrice(1);

        data.GetUpgradeCost(1, out itemid1, out itemcost1, out itemid2, out itemcost2, out itemid3, out itemcost3);

        if (PlayerData.Instance.GetItem(itemid1) >= itemcost1 && PlayerData.Instance.GetItem(itemid2) >= itemcost2 && PlayerData.Instance.GetItem(itemid3) >= itemcost3)
        {
            if (PlayerData.Instance.GetItem(coinOrGold) < value)
            {
                if (coinOrGold == 1)
                    GameData.NEType = NotEnoughType.Money;
                else
                    GameData.NEType = NotEnoughType.Gem;

                UIMainMenuController.instance.ShowSecondLayerWindow(SecondLayerState.NotEnough);
                return;
            }

            if (coinOrGold == 1 && PlayerData.Instance.GetGold() >= value || coinOrGold == 2 && PlayerData.Instance.GetCoin() >= value)
            {
                if (coinOrGold == 1)
                    PlayerData.Instance.SetGold(PlayerData.Instance.GetGold() - value);
                else
                    PlayerData.Instance.SetCoin(PlayerData.Instance.GetCoin() - value);

                PlayerData.Instance.SetItem(itemid1, PlayerData.Instance.GetItem(itemid1) - itemcost1);
                PlayerData.Instance.SetItem(itemid2, PlayerData.Instance.GetItem(itemid2) - itemcost2);
                PlayerData.Instance.SetItem(itemid3, PlayerData.Instance.GetItem(itemid3) - itemcost3);

                Platform.Flurry_Car_Upgrade(carData.carCode, "Suspension", data.suspensionLevel + 1);

                AudioController.instance.play(AudioType.Upgrade);



                PlayerData.Instance.SetUpgradeTutorialEntered(true);
                
                data.UpgradeFinished(1);
                UpgradeSelectedPageInit();

                //特效播放
                SweepGlow.transform.localPosition = SweepInitPos;
                sweeping = true;
                SweepTweenPosition.ResetToBeginning();
                SweepTweenPosition.PlayForward();
            }
        }
        else
        {
            GameData.NEType = NotEnoughType.Item;
            UIMainMenuController.instance.ShowSecondLayerWindow(SecondLayerState.NotEnough);
        }
    }

    /// <summary>
    /// Nitro purchase: the same steps as UpgradeEngine, using index 3, nitroLevel and the name
    /// "Nitro".
    /// </summary>
    void UpgradeNitro()
    {
        int coinOrGold = data.GetUpgradePriceType(3);
        int value = data.GetUpgradePrice(3);

        data.GetUpgradeCost(3, out itemid1, out itemcost1, out itemid2, out itemcost2, out itemid3, out itemcost3);

        if (PlayerData.Instance.GetItem(itemid1) >= itemcost1 && PlayerData.Instance.GetItem(itemid2) >= itemcost2 && PlayerData.Instance.GetItem(itemid3) >= itemcost3)
        {
            if (PlayerData.Instance.GetItem(coinOrGold) < value)
            {
                if (coinOrGold == 1)
                    GameData.NEType = NotEnoughType.Money;
                else
                    GameData.NEType = NotEnoughType.Gem;

                UIMainMenuController.instance.ShowSecondLayerWindow(SecondLayerState.NotEnough);
                return;
            }

            if (coinOrGold == 1 && PlayerData.Instance.GetGold() >= value || coinOrGold == 2 && PlayerData.Instance.GetCoin() >= value)
            {
                if (coinOrGold == 1)
                    PlayerData.Instance.SetGold(PlayerData.Instance.GetGold() - value);
                else
                    PlayerData.Instance.SetCoin(PlayerData.Instance.GetCoin() - value);

                PlayerData.Instance.SetItem(itemid1, PlayerData.Instance.GetItem(itemid1) - itemcost1);
                PlayerData.Instance.SetItem(itemid2, PlayerData.Instance.GetItem(itemid2) - itemcost2);
                PlayerData.Instance.SetItem(itemid3, PlayerData.Instance.GetItem(itemid3) - itemcost3);

                Platform.Flurry_Car_Upgrade(carData.carCode, "Nitro", data.nitroLevel + 1);

                AudioController.instance.play(AudioType.Upgrade);

	

                PlayerData.Instance.SetUpgradeTutorialEntered(true);
                
                data.UpgradeFinished(3);
                UpgradeSelectedPageInit();

                //特效播放
                SweepGlow.transform.localPosition = SweepInitPos;
                sweeping = true;
                SweepTweenPosition.ResetToBeginning();
                SweepTweenPosition.PlayForward();
            }
        }
        else
        {
            GameData.NEType = NotEnoughType.Item;
            UIMainMenuController.instance.ShowSecondLayerWindow(SecondLayerState.NotEnough);
        }
    }

    /// <summary>
    /// Upgrade button handler. It refreshes the sweep geometry from the live widgets, then runs the
    /// purchase for NowUpgradeType; with Null the default case does nothing.
    /// </summary>
    public void UpgradePressed()
    {

        AudioController.instance.play(AudioType.Click);

        // Widths are read before the purchase starts a sweep, so the fill thresholds in Update
        // match the sprites' current sizes rather than the 64 and 108 defaults.
        selfwidth = SweepGlow.width;
        targetwidth = TargetSprite.width;
        // For example, widths 64 and 108 give 172, the distance from where the glow just touches
        // the target's left edge to where it just leaves the right.
        maxdis = selfwidth + targetwidth;

        switch (NowUpgradeType)
        {
            case NowSelectedUpgradeType.Engine:
                UpgradeEngine();
                break;
            case NowSelectedUpgradeType.Transmission:
                UpgradeTransmission();
                break;
            case NowSelectedUpgradeType.Suspension:
                UpgradeSuspension();
                break;
            case NowSelectedUpgradeType.Nitro:
                UpgradeNitro();
                break;
            default:
                break;
        }

        // Runs after every press, whether or not a purchase went through, so the car stats panel
        // is recomputed either way.
        CarInfoPage.UpdateCarInfo();
        
    }

    /// <summary>
    /// Coroutine form of the sweep. Over sweeptime seconds it moves the glow right by maxdis and
    /// applies the same edge fill rules as Update each frame.
    /// </summary>
    IEnumerator GlowSweep()
    {
        // The loop ends once at least sweeptime seconds of frame time have passed, so the final
        // step can overshoot slightly past maxdis.
        float timer = sweeptime;
        while (timer > 0)
        {
            if (SweepGlow.transform.localPosition.x < 0 - (targetwidth / 2 - selfwidth / 2))
            {
                SweepGlow.invert = true;
                SweepGlow.fillAmount = (SweepGlow.transform.localPosition.x + (selfwidth / 2) - (-targetwidth / 2)) / selfwidth;
            }
            else if (SweepGlow.transform.localPosition.x > targetwidth / 2 - selfwidth / 2)
            {
                SweepGlow.invert = false;
                SweepGlow.fillAmount = 1 - ((SweepGlow.transform.localPosition.x + selfwidth / 2 - (targetwidth / 2)) / selfwidth);
            }


            // Speed is maxdis / sweeptime, for example 172 / 0.4 = 430 units per second, scaled by
            // the frame's deltaTime.
            SweepGlow.transform.localPosition += (Vector3.right * maxdis * Time.deltaTime / sweeptime);
            // Yields one frame, and the timer is reduced afterwards, so the first move happens
            // before any time is counted.
            yield return 0;
            timer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Ends a sweep; from the next frame Update holds the glow's fill at 0.
    /// </summary>
    public void ResetSweeping()
    {
        sweeping = false;
    }
}
