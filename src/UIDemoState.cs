/*
 * A minimal state that only shows or hides its panel. Enter activates it, registers a click
 * handler that just logs, and plays the slide-in animation. PreExit slides the top bar and panel
 * out, and Exit deactivates the panel and unregisters the handler.
 */
using UnityEngine;

public class UIDemoState : UICoroutineState {
	public static string StateName = "UIDemoState";
	private Animation containerAnimation = null;

	public void OnButtonClick(string buttonName, int buttonId) {
		Debug.Log("onbuttonclick:" + buttonName + " id:" + buttonId);
	}

	public override string Key () {
		return StateName;
	}

	public override void Enter(UIState preState, bool isBack, params object[] objects)
	{
		// The container animation is looked up once and then cached.
		if (containerAnimation == null) {
			containerAnimation = transform.Find("Container").GetComponent<Animation>();
		}
		NGUITools.SetActive(gameObject, true);
		Singleton<UIEventManager>.Instance.RegisterListener(OnButtonClick);

		GameHelper.PlayUICenterInOutAnimation(containerAnimation, true, isBack);
	}
	
	public override void PreExit(UIState nextState, bool isBack, params object[] objects) {
		Singleton<UITopBar>.Instance.PlayAnimation(false);
		GameHelper.PlayUICenterInOutAnimation(containerAnimation, false, isBack);
	}
	
	public override void Exit(UIState nextState, bool isBack, params object[] objects) {
		NGUITools.SetActive(gameObject, false);
		Singleton<UIEventManager>.Instance.UnRegisterListener(OnButtonClick);
	}
}
