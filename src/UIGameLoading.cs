/*
 * Loading screen state. Enter shows the panel and registers a handler that switches to
 * UIGameRunning on any button click, whatever its name or id; Exit hides the panel and unregisters
 * the handler.
 */
using UnityEngine;

public class UIGameLoading : UINormalState {
	public static string StateName = "UIGameLoading";

	public void OnButtonClick(string buttonName, int buttonId) {
		GoNextState (UIGameRunning.StateName);
	}

	public override string Key () {
		return StateName;
	}

	public override void Enter(UIState preState, bool isBack, params object[] objects)
	{
		NGUITools.SetActive(gameObject, true);
		Singleton<UIEventManager>.Instance.RegisterListener(OnButtonClick);
	}
	
	public override void Exit(UIState nextState, bool isBack, params object[] objects)
	{
		NGUITools.SetActive(gameObject, false);
		Singleton<UIEventManager>.Instance.UnRegisterListener(OnButtonClick);
	}
}
