/*
 * Upgrade screen for the car chosen in the main menu, with four stat bars and a row per car part.
 * Enter loads the car's UserCarData and calls Click(-1). Clicking a part (id 1000 plus index)
 * selects it and redraws the rows, plus the stat bars with a preview of the next level. The part's
 * action button (id 2000 plus index) pays for an upgrade or for skipping a running one. Update
 * counts down running upgrades each frame, prices their speed-up in gold and completes those whose
 * time has gone negative. Levels run up to 5, and that cap is checked in each place.
 */
using UnityEngine;

public class UICarUpgradeState : UICoroutineState, OnButtonClickListener {
	public static string StateName = "UICarUpgradeState";
	private const float PROGRESS_WIDTH = 194f;
	
	public UILabel carName;
	public UILabel carRank;
	public UILabel carTotal;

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

	public Transform[] carParts;

	private long upgradeTime;

	/// <summary>
	/// Per-part widget caches filled in Awake; carParts may hold at most four entries.
	/// </summary>
	private UILabel[] carPartsLevel = new UILabel[4];
	private UILabel[] carPartsUpgradeTime = new UILabel[4];
	private Transform[] carPartsSpeedUp = new Transform[4];
	private UILabel[] carPartsUpgradePrice = new UILabel[4];
	private UISprite[] carPartsUpgradePriceType = new UISprite[4];

	/// <summary>
	/// The selected part, or -1 for none.
	/// </summary>
	private int partIndex = -1;

	private UserCarData data = null;
	private DataCar carData = null;

	private Animation containerAnimation = null;
	private Animation partContainerAnimation = null;

	private void Awake () {

		if(carParts == null)
			return;

		for(int i = 0 ; i < carParts.Length ;i ++)
		{
			// Each part needs the children "buttonSpeedup", "level" and "time", and its speed-up
			// button needs "Label" and "Sprite".
			carPartsSpeedUp[i] = carParts[i].Find("buttonSpeedup");
			carPartsLevel[i] = carParts[i].Find("level").GetComponent<UILabel>();
			carPartsUpgradeTime[i] = carParts[i].Find("time").GetComponent<UILabel>();
			carPartsUpgradePrice[i] = carPartsSpeedUp[i].Find("Label").GetComponent<UILabel>();
			carPartsUpgradePriceType[i] = carPartsSpeedUp[i].Find("Sprite").GetComponent<UISprite>();
			GameHelper.InitButtonClickListener(carParts[i], 1000 + i, this);
			GameHelper.InitButtonClickListener(carPartsSpeedUp[i], 2000 + i, this);
		}
	}

	/// <summary>
	/// Redraws every part row and the stats for the selected part. At level 5 a row shows "LEVEL
	/// MAX" and hides its button and timer; below that the label shows the next level, so level 2
	/// reads "LEVEL 3".
	/// </summary>
	private void Click(int partIndex) {
		this.partIndex = partIndex;
		for (int i = 0 ; i < carParts.Length ; i ++)
		{
			int level = data.GetCurrentLevel(i);
			if (level >= 5) {
				carPartsLevel[i].text = "LEVEL MAX";
				GameHelper.SetActive(carPartsLevel[i], true);
				GameHelper.SetActive(carPartsSpeedUp[i].gameObject, false);
				GameHelper.SetActive(carPartsUpgradeTime[i], false);
				continue;
			} else {
				carPartsLevel[i].text = "LEVEL " + (data.GetCurrentLevel(i) + 1);
			}

			if(i == this.partIndex)
			{
				GameHelper.SetActive(carPartsLevel[i], false);
				GameHelper.SetActive(carPartsSpeedUp[i].gameObject, true);
				
				upgradeTime = data.GetUpgradeTime(i);
				// While an upgrade is running, the selected part's button becomes a gold speed-up.
				// Otherwise it shows the upgrade price, in red when the matching money is short
				// and in white when not, using NGUI color tags.
				if (upgradeTime > 0) {
					GameHelper.SetActive(carPartsUpgradeTime[i], true);
					carPartsUpgradePriceType[i].spriteName = "ICON_Gold";
					carPartsUpgradePrice[i].text = "SPEEDUP";
				} else
				{

					GameHelper.SetActive(carPartsUpgradeTime[i], false);
					int price = data.GetUpgradePrice(i);
					int priceType = data.GetUpgradePriceType(i);
					
					carPartsUpgradePriceType[i].spriteName = priceType == 1 ? "ICON_Coin" : "ICON_Gold";
					if (GamePreferences.Instance.GetMoney(priceType) < price) {
						carPartsUpgradePrice[i].text = "UPGRADE  [ff0000]" + price + "[-]";
					} else {
						carPartsUpgradePrice[i].text = "UPGRADE  [ffffff]" + price + "[-]";
					}
				}
			}
			else
			{
				// Unselected parts show their button only while an upgrade is running.
				upgradeTime = data.GetUpgradeTime(i);
				if(upgradeTime > 0)
				{
					GameHelper.SetActive(carPartsLevel[i], false);
					GameHelper.SetActive(carPartsSpeedUp[i].gameObject, true);
					GameHelper.SetActive(carPartsUpgradeTime[i], true);
					carPartsUpgradePrice[i].text = "SPEEDUP";
				}
				else
				{
					GameHelper.SetActive(carPartsLevel[i], true);
					GameHelper.SetActive(carPartsUpgradeTime[i], false);
					GameHelper.SetActive(carPartsSpeedUp[i].gameObject, false);
				}
			}
		}

		carName.text = carData.carName;
		carRank.text = carData.carRank;
		carTotal.text = "" + (carData.index + 1) + "/" + Var.MAX_CAR_COUNT;

		Debug.Log("upgrade Parameters: " + data.TopSpeed + "  next: " + data.TopSpeedNext);
		Debug.Log("upgrade Parameters: " + data.MaxAcceleration + "  next: " + data.MaxAccelerationNext);
		Debug.Log("upgrade Parameters: " + data.NitroAcceleration + "  next: " + data.NitroAccelerationNext);

		
		carParametera.text = data.TopSpeed + "km/h";
		// Each bar scales to PROGRESS_WIDTH against a fixed maximum for its stat: a top speed of
		// 175 km/h out of 350 gives 97 pixels. The "1" bars preview the next level only for the
		// parts checked: parts 0 and 2 for speed and acceleration, 1 for control, and 3 for nitro.
		carParameterProcessa2.width = (int)(PROGRESS_WIDTH * data.TopSpeed / 350);
		if((partIndex == 0 || partIndex == 2) && (data.GetEngineLevel() < 5 || data.GetTransmissionLevel() < 5))
		{
			carParameterProcessa1.width = (int)(PROGRESS_WIDTH * data.TopSpeedNext / 350);
			GameHelper.SetActive(carParameterProcessa1, true);
		}
		else
		{
			GameHelper.SetActive(carParameterProcessa1, false);
		}
		
		// G7 prints at most seven significant digits.
		carParameterb.text = data.MaxAcceleration.ToString("G7") + "s";
		carParameterProcessb2.width = (int)(PROGRESS_WIDTH * data.MaxAcceleration / 13);
		if((partIndex == 0 || partIndex == 2) && (data.GetEngineLevel() < 5 || data.GetTransmissionLevel() < 5))
		{
			carParameterProcessb1.width = (int)(PROGRESS_WIDTH * data.MaxAccelerationNext / 13);
			GameHelper.SetActive(carParameterProcessb1, true);
		}
		else
		{
			GameHelper.SetActive(carParameterProcessb1, false);
		}
		
		carParameterc.text = data.ControlScore.ToString("G7") + "f";
		carParameterProcessc2.width = (int)(PROGRESS_WIDTH * data.ControlScore / 400);
		if(partIndex == 1 && data.GetSuspensionLevel() < 5)
		{
			carParameterProcessc1.width = (int)(PROGRESS_WIDTH * data.ControlScoreNext / 400);
			GameHelper.SetActive(carParameterProcessc1, true);
		}
		else
		{
			GameHelper.SetActive(carParameterProcessc1, false);
		}
		
		carParameterd.text = "" + data.NitroAcceleration.ToString("G7");
		carParameterProcessd2.width = (int)(PROGRESS_WIDTH * data.NitroAcceleration / 8);
		if(partIndex == 3 && data.GetNitroLevel() < 5)
		{
			carParameterProcessd1.width = (int)(PROGRESS_WIDTH * data.NitroAccelerationNext / 8);
			GameHelper.SetActive(carParameterProcessd1, true);
		}
		else
		{
			GameHelper.SetActive(carParameterProcessd1, false);
		}
	}

	/// <summary>
	/// Needs the data loaded by Enter. A time of 0 means no upgrade and a positive time is the time
	/// left. A negative time means the upgrade's time has passed; that upgrade is completed here
	/// and its row is reset.
	/// </summary>
	void Update() {
		for (int i = 0 ; i < carParts.Length ; i ++) {
			int level = data.GetCurrentLevel(i);
			upgradeTime = data.GetUpgradeTime(i);
			if (upgradeTime == 0) {
				continue;
			}
			if (upgradeTime > 0) {
				// The speed-up cost is the gold value of the time left. It is checked against
				// money type 2 and shown in red when the player is short.
				int price = ItemManager.TimeToGold(upgradeTime);
				carPartsUpgradeTime[i].text = "" + Utils.FormatTimeWithHour(upgradeTime);
				if (price > GamePreferences.Instance.GetMoney(2)) {
					carPartsUpgradePrice[i].text = "SPEEDUP   [ff0000]" + price + "[-]";
				} else {
					carPartsUpgradePrice[i].text = "SPEEDUP   [ffffff]" + price + "[-]";
				}
			} else {
				data.UpgradeFinished(i);
				GameHelper.SetActive(carPartsUpgradeTime[i], false);
				
				level = data.GetCurrentLevel(i);
				if (level >= 5) {
					carPartsLevel[i].text = "LEVEL MAX";
					GameHelper.SetActive(carPartsLevel[i], true);
					GameHelper.SetActive(carPartsSpeedUp[i].gameObject, false);
					continue;
				} else {
					carPartsLevel[i].text = "LEVEL " + (data.GetCurrentLevel(i) + 1);
					GameHelper.SetActive(carPartsLevel[i], true);
					GameHelper.SetActive(carPartsSpeedUp[i].gameObject, false);
				}
			}
		}
	}

	public void OnButtonClick(string buttonName, int buttonId) {
		Debug.Log("onbuttonclick:" + buttonName + " id:" + buttonId);
		// Part ids 1000-1099 select a part; button ids 2000-2099 buy or skip that part's upgrade.
		if (buttonId >= 1000 && buttonId < 1100) {
			Click(buttonId - 1000);
		} else if (buttonId >= 2000 && buttonId < 2100) {
			int idx = buttonId - 2000;
			// A negative time, meaning an upgrade already past its end but not yet completed by
			// Update, is ignored below.
			upgradeTime = data.GetUpgradeTime(idx);
			// While the upgrade runs, the button is its speed-up: the gold of the time left, in
			// money type 2, finishes it.
			if (upgradeTime >= 0) {
				int priceType = upgradeTime > 0 ? 2 : data.GetUpgradePriceType(idx);
				int price = upgradeTime > 0 ? ItemManager.TimeToGold(upgradeTime) : data.GetUpgradePrice(idx);
				if (GamePreferences.Instance.GetMoney(priceType) < price) {
					// When money is short, the shop opens on the missing currency and the upgrade
					// is left untouched.
					UIShopState.SHOP_TYPE = priceType;
					GoNextState(UIShopState.StateName);
					return;
				}
				// The negative amount deducts the price before the upgrade starts (or finishes).
				// Click then refreshes the labels.
				GamePreferences.Instance.SaveMoney(priceType, -price);
				if (upgradeTime > 0) {
					data.UpgradeFinished(idx);
				} else {
					data.Upgrade(idx);
				}
				Click(idx);
			}
		}
	}
	
	public override string Key () {
		return StateName;
	}

	/// <summary>
	/// Falls back to a new UserCarData when nothing is saved for the index, so data is set after
	/// this call.
	/// </summary>
	private void UpdateUserData() {
		data = GamePreferences.Instance.GetUserCarData(SceneMainMenu.carIndex);
		carData = null;
		Debug.Log("carIndex: " + SceneMainMenu.carIndex + "  " + data);
		
		if (data == null)
		{
			data = new UserCarData(SceneMainMenu.carIndex);
			carData = data.GetCarData();
		} else
		{
			carData = data.GetCarData();
		}
	}
	
	public override void Enter(UIState preState, bool isBack, params object[] objects)
	{
		if (containerAnimation == null) {
			containerAnimation = transform.Find("Container").GetComponent<Animation>();
		}
		if (partContainerAnimation == null) {
			partContainerAnimation = transform.Find("parts/Container").GetComponent<Animation>();
		}
		
		GameHelper.PlayUICenterInOutAnimation(containerAnimation, true, true);
		GameHelper.PlayUICenterInOutAnimation(partContainerAnimation, true, false);

		// Loaded before Click(-1), which reads data and carData for every row.
		UpdateUserData ();

		partIndex = -1;

		NGUITools.SetActive(gameObject, true);
		// -1 selects no part, so no preview bars show, and buttons appear only for running
		// upgrades.
		Click(-1);
		
		Singleton<UIEventManager>.Instance.RegisterListener(OnButtonClick);
	}

	public override void PreExit(UIState nextState, bool isBack, params object[] objects) {
		// Slides the top bar out along with both panels.
		Singleton<UITopBar>.Instance.PlayAnimation(false);
		GameHelper.PlayUICenterInOutAnimation(containerAnimation, false, false);
		GameHelper.PlayUICenterInOutAnimation(partContainerAnimation, false, true);
	}
	
	public override void Exit(UIState nextState, bool isBack, params object[] objects)
	{
		NGUITools.SetActive(gameObject, false);
		
		Singleton<UIEventManager>.Instance.UnRegisterListener(OnButtonClick);
	}
}
