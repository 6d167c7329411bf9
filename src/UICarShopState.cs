/*
 * Shop screen for browsing, buying and equipping cars and for starting a race. ChangeCar reads the
 * saved UserCarData for the shown car index, or a fresh one when none is saved, and switches the
 * panel between an equip button and a price with a currency icon. Previous/next clicks ask
 * UIStateManager to step the car and then run PlayAnimation, which slides the panel out, reloads
 * the car from SceneMainMenu.carIndex and slides it back in after animTime. The start button and
 * the race entry methods fill GameData from DataLoader.GetLevelData and then load the loading
 * scene.
 */
using UnityEngine;
using System.Collections;

public class UICarShopState : UICoroutineState {
	public static string StateName = "UICarShopState";
	public static int CAR_SHOP_STATE;
	
	public UILottery Lo;
	public UIPlayerResources PRes;

	public GameObject buttonPre;
	public GameObject buttonNext;
	
	public UILabel carName;
	public UILabel carRank;
	public UILabel carTotal;
	public UILabel carPrice;
	public UILabel buttonEquipText;
	public UILabel carParametera;
	public UILabel carParameterb;
	public UILabel carParameterc;
	public UILabel carParameterd;
	public UISprite carParameterProcessa1;
	public UISprite carParameterProcessa2;
	public UISprite carParameterProcessb1;
	public UISprite carParameterProcessb2;
	public UISprite carParameterProcessc1;
	public UISprite carParameterProcessc2;
	public UISprite carParameterProcessd1;
	public UISprite carParameterProcessd2;
	public UISprite carPriceType;

	public GameObject priceContainer;

	public GameObject buttonEquip;
	public GameObject buttonPaint1;
	public GameObject buttonUpgrade;
	public GameObject buttonStart;
	public GameObject buttonJumpStart;
	public GameObject buttonLicense;
	public GameObject buttonBuy;
	public GameObject buttonPaint2;
	public GameObject buttonClear;
	public GameObject buttonLottery;

	public UIPopupList LevelSelect;

	private Animation containerAnimation = null;

	/// <summary>
	/// The car shown now: its saved user state and its static data. ChangeCar sets both.
	/// </summary>
	private UserCarData data = null;
	private DataCar carData = null;
    private int carIndex;
	private const float PROGRESS_WIDTH = 194f;

	/// <summary>
	/// Negative indices are ignored and leave the previous car displayed.
	/// </summary>
	private void ChangeCar(int carIndex) {
		if (carIndex < 0) {
			return;
		}
        this.carIndex = carIndex;

		data = GamePreferences.Instance.GetUserCarData(carIndex);

        if (data == null)
        {
			data = new UserCarData(carIndex);
			carData = data.GetCarData();
        } else
        {
			carData = data.GetCarData();
        }

		NGUITools.SetActive(priceContainer, false);

		if (data.owned) {
			NGUITools.SetActive(buttonBuy, false);
			NGUITools.SetActive(buttonEquip, true);
			NGUITools.SetActive(carPriceType.gameObject, false);
			NGUITools.SetActive(carPrice.gameObject, false);
			// If the owned car is already the user's current car, the equip button is grey and
			// disabled and reads "Equiped".
			if (ItemManager.Instance.GetUser().GetCarIndex() == carIndex) {
				GameHelper.EnableButton(buttonEquip, false);
				buttonEquip.GetComponent<UISprite>().color = Color.gray;
				buttonEquipText.text = "Equiped";
			} else {
				GameHelper.EnableButton(buttonEquip, true);
				buttonEquip.GetComponent<UISprite>().color = Color.white;
				buttonEquipText.text = "Equip";
			}
		} else {
			NGUITools.SetActive(buttonBuy, true);
			NGUITools.SetActive(buttonEquip, false);
			NGUITools.SetActive(carPriceType.gameObject, true);
			NGUITools.SetActive(carPrice.gameObject, true);
			// buyType 1 shows the coin icon; any other value shows the gold icon.
			carPriceType.spriteName = carData.buyType == 1 ? "ICON_Coin" : "ICON_Gold";
			carPrice.text = "" + carData.buyPrice;
		}
	}

	/// <summary>
	/// This coroutine is started on the UIEventManager instance, so it is tied to that object's
	/// lifetime rather than this one's.
	/// </summary>
	IEnumerator PlayAnimation() {
		GameHelper.PlayUICenterInOutAnimation(containerAnimation, false, true);

		// This runs while the panel is animating out, so the new car's data is in place before the
		// panel slides back in.
		ChangeCar(SceneMainMenu.carIndex);
		
		yield return new WaitForSeconds(animTime);

		GameHelper.PlayUICenterInOutAnimation(containerAnimation, true, false);
	}

	public void OnButtonClick(string buttonName, int buttonId) {
		switch(buttonName) {
		case "btPre":
			Singleton<UIStateManager>.Instance.RunFunction("ChangeCar", -1, null);
			Singleton<UIEventManager>.Instance.StartCoroutine(PlayAnimation());
			break;
		case "btNext":
			Singleton<UIStateManager>.Instance.RunFunction("ChangeCar", 1, null);
			Singleton<UIEventManager>.Instance.StartCoroutine(PlayAnimation());
			break;
		case "btPaint1":
		case "btPaint2":
		case "UICarShop":
			GoNextState(UIViewCarState.StateName, null);
			break;
		case "btUpgrade":
			break;
		case "btEquip":
			ItemManager.Instance.GetUser().SetCarIndex(carIndex);
			ChangeCar(carIndex);
			break;
		case "btStart":
			// The first five characters of the popup value are dropped and the rest is parsed:
			// "Level3" gives 3. If the remainder is not a number, int.Parse throws.
			GameData.levelIndex = int.Parse(LevelSelect.value.Remove(0, 5));

			// Fills every GameData level field through the out parameters. SCENE_NEXT then takes
			// the level's scene index before the loading scene starts.
			DataLoader.GetLevelData(GameData.levelIndex, out GameData.levelID, out GameData.sceneIndex, out GameData.MapName, out GameData.matchtype, out GameData.Laps, out GameData.StartNode, out GameData.EndNode);
			GameHelper.SCENE_NEXT = GameData.sceneIndex;
			Application.LoadLevel(GameHelper.SCENE_LOADING);
			break;
		case "Clear":
			// Deletes every key stored in PlayerPrefs.
			PlayerPrefs.DeleteAll();
			break;
		case "btBuy":
			// buyType 1 is checked against GetGold and paid from money type 1; other types are
			// checked against GetCoin and paid from type 2. With too little money the click does
			// nothing; otherwise the car is bought, equipped and redrawn.
			if (data != null) {
				if (carData.buyType == 1) {
					if (PlayerData.Instance.GetGold() < carData.buyPrice) {
						return;
					}
					GamePreferences.Instance.SaveMoney(1, -carData.buyPrice);
				} else {
					if (PlayerData.Instance.GetCoin() < carData.buyPrice) {
						return;
					}
					GamePreferences.Instance.SaveMoney(2, -carData.buyPrice);
				}

				GamePreferences.Instance.BuyCar(carIndex);
				ItemManager.Instance.GetUser().SetCarIndex(carIndex);
				ChangeCar(carIndex);
			}
			break;
		}
	}

	public override string Key () {
		return StateName;
	}

	public override void Enter(UIState preState, bool isBack, params object[] objects)
	{
		if (containerAnimation == null) {
			containerAnimation = transform.FindChild("Container").GetComponent<Animation>();
		}
		
		GameHelper.PlayUICenterInOutAnimation(containerAnimation, true, false);

		Debug.Log("car shop enter!");

		NGUITools.SetActive(buttonPre, true);
		NGUITools.SetActive(buttonNext, true);
		
		NGUITools.SetActive(gameObject, true);
		// Shows this state and its buttons but hides its first child and the player resources
		// panel.
		NGUITools.SetActive(gameObject.transform.GetChild(0).gameObject, false);
		NGUITools.SetActive(buttonEquip, true);
		NGUITools.SetActive(buttonStart, true);
		NGUITools.SetActive(buttonJumpStart, true);
		NGUITools.SetActive(buttonLicense, true);
		NGUITools.SetActive(buttonClear, true);
		NGUITools.SetActive(buttonLottery, true);
		NGUITools.SetActive(PRes.gameObject, false);

		// Draws the car chosen in the main menu.
		ChangeCar(SceneMainMenu.carIndex);
		
		Singleton<UIEventManager>.Instance.RegisterListener(OnButtonClick);
	}
	
	public override void PreExit(UIState nextState, bool isBack, params object[] objects) {
		GameHelper.PlayUICenterInOutAnimation(containerAnimation, false, true);
	}
	
	public override void Exit(UIState nextState, bool isBack, params object[] objects)
	{
		// The previous/next buttons are toggled separately from this object, so they are hidden
		// here as well.
		NGUITools.SetActive(buttonPre, false);
		NGUITools.SetActive(buttonNext, false);

		NGUITools.SetActive(gameObject, false);
		
		Singleton<UIEventManager>.Instance.UnRegisterListener(OnButtonClick);
	}
	
	/// <summary>
	/// Starts the race at fixed level index 14, using the same steps as the start button.
	/// </summary>
	public void EnterJumpRace ()
	{
		GameData.levelIndex = 14;
		DataLoader.GetLevelData(GameData.levelIndex, out GameData.levelID, out GameData.sceneIndex, out GameData.MapName, out GameData.matchtype, out GameData.Laps, out GameData.StartNode, out GameData.EndNode);
		GameHelper.SCENE_NEXT = GameData.sceneIndex;
		Application.LoadLevel(GameHelper.SCENE_LOADING);
	}
	
	public void EnterLicenseRace ()
	{
		// Does the same as EnterJumpRace but with level index 10.
		GameData.levelIndex = 10;
		DataLoader.GetLevelData(GameData.levelIndex, out GameData.levelID, out GameData.sceneIndex, out GameData.MapName, out GameData.matchtype, out GameData.Laps, out GameData.StartNode, out GameData.EndNode);	GameHelper.SCENE_NEXT = GameData.sceneIndex;
		Application.LoadLevel(GameHelper.SCENE_LOADING);
	}


	public void ShowPlayerItem()
	{
		PRes.Show ();
	}

	private void ClosePlayerItem()
	{
		PRes.Hide ();
	}

	public void ShowLottery()
	{
		Lo.Show ();
	}
}
