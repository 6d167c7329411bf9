/*
 * Runs the car selection screen. It shows the selected car's info, and it swaps between buy and
 * exchange controls for an unowned car and upgrade and paint controls for an owned one. Ownership
 * and pricing come from UIMainMenuController's data and carData. Purchases spend PlayerData items,
 * record the car in GamePreferences and equip it. RefreshButton runs from Show, ShowBottom and
 * each successful purchase so the visible buttons follow ownership, and Hide puts the saved user
 * car back on display when the shown car is not owned.
 */
using UnityEngine;

public class UICarSelect : UIPage
{
    /// <summary>
    /// Sprite names put on UpgradeButtonBG and PaintButtonBG: orange marks the open tab and black
    /// marks a closed one.
    /// </summary>
    private const string OrangeBg = "Button_diBuJuSeAnNiu";
    private const string BlackBg = "Button_diBuHeiSeAnNiu";

    public const string Zero = "0";
    /// <summary>
    /// Joins owned and needed piece counts in ExchangeNum; for example, 3 owned of 10 needed shows
    /// "3/10".
    /// </summary>
    private const string slash = "/";

    private const string MoneyTexName = "ShangDianJieMian_papaerMoney1";
    private const string GemTexName = "Icon_baoShi";

    /// <summary>
    /// Size given to BuyCarCostTex when it shows the money icon; the gem icon uses 60 by 30
    /// instead.
    /// </summary>
    private const int MoneyWidth = 54;
    private const int MoneyHeight = 40;

    private const int GemWidth = 60;
    private const int GemHeight = 30;
	
	public UICarInfo CarInfoPage;
	public UICarPaint CarPaintPage;
	public UICarUpgrade CarUpgradePage;
	
	public UIButton PaintButton;
	public UIButton UpgradeButton;
	
	public UIButton MoneyBuyButton;
    public UIButton GemBuyButton;
	
	public UIButton BuyButton;
    public UIButton ExchangeButton;
    public UILabel MoneyCost;
    public UILabel GemCost;
	
	public UIButton NextButton;

    public GameObject Bottom;

    public UISprite BuyCarCostTex;
    public UILabel BuyCarCostNum;

    public UISprite ExchangeTex;
    public UILabel ExchangeNum;

    public UISprite UpgradeButtonBG;
    public UISprite PaintButtonBG;

    public GameObject PaintButtonRelative;
	
	/// <summary>
	/// Item index of the current car's pieces, set by RefreshButton only for an unowned car and
	/// used for the exchange icon and count.
	/// </summary>
	private int pieceitemindex;

	void Awake()
	{
		
	}

	/// <summary>
	/// Activates this page, shows car info without its name or change-car button, opens the upgrade
	/// panel and highlights the upgrade tab.
	/// </summary>
	public void ShowUpgradePage()
	{
		NGUITools.SetActive(gameObject, true);
		
		CarInfoPage.Show();
		CarInfoPage.HideCarName();
		CarInfoPage.HideChangeCarButton();
		CarUpgradePage.Show();

        UpgradeButtonBG.spriteName = OrangeBg;
        PaintButtonBG.spriteName = BlackBg;
	}
	
	/// <summary>
	/// Unlike ShowUpgradePage, this opens only the paint panel and leaves the car info panel as it
	/// is.
	/// </summary>
	public void ShowPaintPage()
	{
		NGUITools.SetActive(gameObject, true);
		
		CarPaintPage.Show();

        UpgradeButtonBG.spriteName = BlackBg;
        PaintButtonBG.spriteName = OrangeBg;
	}

    public void ShowBottom()
    {
        NGUITools.SetActive(Bottom, true);
        RefreshButton();
    }
	
	public void HideUpgradePage()
	{
	}
	
	public void HidePaintPage()
	{
	}
	
	public void GoToUpgradePage()
	{
		AudioController.instance.play(AudioType.Click);
		UIMainMenuController.instance.ShowMenu(MainMenuState.Upgrade);
	}
	
	public void GoToPaintPage()
	{
		AudioController.instance.play(AudioType.Click);
		UIMainMenuController.instance.ShowMenu(MainMenuState.Paint);
	}
	
    public override void Show()
    {
        base.Show();

        CarInfoPage.Show();

        UpgradeButtonBG.spriteName = BlackBg;
        PaintButtonBG.spriteName = BlackBg;

        // An owned car loses the buy button groups and an unowned one loses the upgrade and paint
        // groups; RefreshButton then sets the buy, exchange, upgrade and paint groups again.
        if (UIMainMenuController.instance.data.owned)
        {
            NGUITools.SetActive(MoneyBuyButton.transform.parent.gameObject, false);
            NGUITools.SetActive(GemBuyButton.transform.parent.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(UpgradeButton.transform.parent.gameObject, false);
            NGUITools.SetActive(PaintButton.transform.parent.gameObject, false);
        }

        RefreshButton();

        // Phones that GlobalDefine.IsGoodPhone rejects never see PaintButtonRelative.
        if (!GlobalDefine.IsGoodPhone())
        {
            NGUITools.SetActive(PaintButtonRelative, false);
        }

        // Both sub-panels close so Show opens with no tab active, which matches both tab
        // backgrounds being black.
        CarUpgradePage.Hide();
        CarPaintPage.Hide();
    }

    public void PrePressed()
    {
        AudioController.instance.play(AudioType.Click);

        // Steps back one car. The car is equipped only when the new selection is owned, so
        // browsing unowned cars leaves the user's car unchanged.
        UIMainMenuController.instance.ChangeCar(-1);

        if (UIMainMenuController.instance.data.owned)
        {
            EquipCar();
        }
    }

    public void NextPressed()
    {
        AudioController.instance.play(AudioType.Click);

        UIMainMenuController.instance.ChangeCar(1);

        if (UIMainMenuController.instance.data.owned)
        {
            EquipCar();
        }
    }

    public void EquipCar()
    {
        // Saves the menu's current carIndex as the user's selected car.
        ItemManager.Instance.GetUser().SetCarIndex(UIMainMenuController.carIndex);
    }

	public void BuyCar()
	{
        AudioController.instance.play(AudioType.Click);

        int itemUseNum = UIMainMenuController.instance.carData.buyPrice;

        int itemNum = PlayerData.Instance.GetItem(UIMainMenuController.instance.carData.buyType);

        // Holdings of the buyType item are checked against buyPrice. For example, 500 held and a
        // price of 300 leaves 200, and equal amounts still succeed with 0 left.
        if (itemNum >= itemUseNum)
        {
            Platform.Flurry_Car_Purchase(UIMainMenuController.instance.carData.carCode);

            PlayerData.Instance.SetItem(UIMainMenuController.instance.carData.buyType, itemNum - itemUseNum);

            GamePreferences.Instance.BuyCar(UIMainMenuController.carIndex);

            // After the sale, the buttons and the top bar counts are refreshed, the car is
            // equipped and the upgrade tutorial is flagged as entered.
            RefreshButton();
            UIMainMenuController.instance.TopBar.UpdatePlayerItemNum();

            EquipCar();

            PlayerData.Instance.SetUpgradeTutorialEntered(true);
        }
        else
        {
            // NEType is set before the NotEnough window opens, and IsGem on buyType decides
            // between the gem and money shortfall.
            if (ItemManager.Instance.IsGem(UIMainMenuController.instance.carData.buyType))
            {
                GameData.NEType = NotEnoughType.Gem;
                
                UIMainMenuController.instance.ShowSecondLayerWindow(SecondLayerState.NotEnough);
            }
            else
            {
                GameData.NEType = NotEnoughType.Money;

                UIMainMenuController.instance.ShowSecondLayerWindow(SecondLayerState.NotEnough);
            }
        }
	}

    public void ExchangeCar()
    {
        AudioController.instance.play(AudioType.Click); 

        // Same flow as BuyCar, but the cost is CarPiecesNum items at CarPiecesIndex, and a
        // shortfall is reported as Item.
        int itemUseNum = UIMainMenuController.instance.carData.CarPiecesNum;

        int itemNum = PlayerData.Instance.GetItem(UIMainMenuController.instance.carData.CarPiecesIndex);

        if (itemNum >= itemUseNum)
        {
            Platform.Flurry_Car_Exchange(UIMainMenuController.instance.carData.carCode);

            PlayerData.Instance.SetItem(UIMainMenuController.instance.carData.CarPiecesIndex, itemNum - itemUseNum);

            GamePreferences.Instance.BuyCar(UIMainMenuController.carIndex);

            RefreshButton();
            UIMainMenuController.instance.TopBar.UpdatePlayerItemNum();
            EquipCar();
            PlayerData.Instance.SetUpgradeTutorialEntered(true);
        }
        else
        {
            GameData.NEType = NotEnoughType.Item;

            UIMainMenuController.instance.ShowSecondLayerWindow(SecondLayerState.NotEnough);
        }
    }

    public void RefreshButton()
    {
        // An owned car gets the upgrade and paint buttons and an enabled NextButton.
        if (UIMainMenuController.instance.data.owned)
        {
            NGUITools.SetActive(BuyButton.transform.parent.gameObject, false);
            NGUITools.SetActive(ExchangeButton.transform.parent.gameObject, false);
            NGUITools.SetActive(UpgradeButton.transform.parent.gameObject, true);
            NGUITools.SetActive(PaintButton.transform.parent.gameObject, true);

            NextButton.isEnabled = true;
        }
        else
        {
            // An unowned car gets the buy and exchange groups with their costs filled in, and
            // NextButton is disabled.
            pieceitemindex = UIMainMenuController.instance.carData.CarPiecesIndex;
			
            NGUITools.SetActive(BuyButton.transform.parent.gameObject, true);
            NGUITools.SetActive(ExchangeButton.transform.parent.gameObject, true);
            NGUITools.SetActive(UpgradeButton.transform.parent.gameObject, false);
            NGUITools.SetActive(PaintButton.transform.parent.gameObject, false);

            // A buyType of 1 shows the money icon and size, and any other value shows the gem
            // icon.
            if (UIMainMenuController.instance.carData.buyType == 1)
            {
                BuyCarCostTex.spriteName = MoneyTexName;
                BuyCarCostTex.width = MoneyWidth;
                BuyCarCostTex.height = MoneyHeight;
            }
            else
            {
                BuyCarCostTex.spriteName = GemTexName;
                BuyCarCostTex.width = GemWidth;
                BuyCarCostTex.height = GemHeight;
            }

            BuyCarCostNum.text = UIMainMenuController.instance.carData.buyPrice.ToString();

            ExchangeTex.spriteName = ItemManager.Instance.GetItemSpriteName(pieceitemindex);
            // Shows the pieces held against the pieces needed, read fresh from PlayerData on each
            // refresh.
            ExchangeNum.text = PlayerData.Instance.GetItem(pieceitemindex) + slash + UIMainMenuController.instance.carData.CarPiecesNum.ToString();

            NextButton.isEnabled = false;
        }

        if (!GlobalDefine.IsGoodPhone())
        {
            NGUITools.SetActive(PaintButtonRelative, false);
        }
    }

    public void Next()
    {
        AudioController.instance.play(AudioType.Click);

        // Leaves car selection for the level select menu.
        UIMainMenuController.instance.ShowMenu(MainMenuState.LevelSelect);
    }

    public override void Hide()
    {
        // When the displayed car is not owned, the car saved at UserCarIndex is shown again before
        // the page hides, so an unbought car does not stay on display.
        if (!UIMainMenuController.instance.data.owned)
        {
            UIMainMenuController.instance.ShowCar(GamePreferences.Instance.UserCarIndex);
        }

        base.Hide();
    }
}
