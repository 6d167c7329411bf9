/*
 * Main menu UI state. Enter shows the page, subscribes OnButtonClick to UIEventManager, plays the
 * container's slide-in and shows the saved car. Exit hides the page and removes the subscription.
 * Button names decide which state GoNextState moves to.
 */
using UnityEngine;

public class UIMainMenuState : UICoroutineState
{
	public static string StateName = "UIMainMenu";

	private Animation containerAnimation;

	public UILabel textCarName;

	public UILabel textCarRank;

	public override string Key()
	{
		return StateName;
	}

	private void InitMainMenu()
	{
		// The state manager is asked to run "ShowCar" with the saved car index from
		// GamePreferences.
		Singleton<UIStateManager>.Instance.RunFunction("ShowCar", GamePreferences.Instance.UserCarIndex, null);
	}

	public void OnButtonClick(string buttonName, int buttonId)
	{
		Debug.Log("UIMainMenu onbuttonclick:" + buttonName);
		switch (buttonName)
		{
		case "CarShop":
			GoNextState(UICarShopState.StateName);
			break;
		case "btShop":
			GoNextState(UICarShopState.StateName);
			break;
		case "btUpgrade":
			GoNextState(UICarUpgradeState.StateName);
			break;
		case "btPaint":
			GoNextState(UIViewCarState.StateName, null);
			break;
		case "btModeCareer":
			GoNextState(UIModeCareerState.StateName);
			break;
		case "btMoreGame":
			break;
		}
	}

	public override void Enter(UIState preState, bool isBack, params object[] objects)
	{
		// The container's Animation is looked up on the first Enter only and cached.
		if (containerAnimation == null)
		{
			containerAnimation = base.transform.Find("Container").GetComponent<Animation>();
		}
		NGUITools.SetActive(base.gameObject, true);
		Singleton<UIEventManager>.Instance.RegisterListener(OnButtonClick);
		GameHelper.PlayUICenterInOutAnimation(containerAnimation, true, isBack);
		InitMainMenu();
	}

	public override void PreExit(UIState nextState, bool isBack, params object[] objects)
	{
		// The slide-out is skipped when going to the car shop or upgrade states and played for any
		// other next state.
		if (!(nextState is UICarShopState) && !(nextState is UICarUpgradeState))
		{
			GameHelper.PlayUICenterInOutAnimation(containerAnimation, false, isBack);
		}
	}

	public override void Exit(UIState nextState, bool isBack, params object[] objects)
	{
		NGUITools.SetActive(base.gameObject, false);
		Singleton<UIEventManager>.Instance.UnRegisterListener(OnButtonClick);
	}
}
