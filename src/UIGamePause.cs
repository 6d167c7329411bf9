/*
 * Pause screen. Enter shows a shared background object, found by the name "UIBackground" when not
 * assigned, together with the panel, and registers the click handler; Exit hides both and
 * unregisters it. Only "btGamePauseRetry" does anything, switching to UIGameRunning.
 */
using UnityEngine;

public class UIGamePause : UINormalState {
	public static string StateName = "UIGamePause";
	// 背景图片
	public GameObject uiBackground;
	public GameObject[] playerRanks;

	public UILabel playerRank;
	public UILabel playerReward;
	public UISprite[] spriteStar;

	public void OnButtonClick(string buttonName, int buttonId) {
		switch (buttonName) {
		case "btGamePauseRetry":
			GoNextState(UIGameRunning.StateName);
			break;
		default:
			break;
		}
	}
	
	public override string Key () {
		return StateName;
	}

	public override void Enter(UIState preState, bool isBack, params object[] objects)
	{
		if (uiBackground == null) {
			uiBackground = GameObject.Find("UIBackground");
		}
		NGUITools.SetActive(uiBackground, true);
		NGUITools.SetActive(gameObject, true);
		Singleton<UIEventManager>.Instance.RegisterListener(OnButtonClick);
	}
	
	public override void Exit(UIState nextState, bool isBack, params object[] objects) {
		NGUITools.SetActive(uiBackground, false);
		NGUITools.SetActive(gameObject, false);
		Singleton<UIEventManager>.Instance.UnRegisterListener(OnButtonClick);
	}

	private void Init() {
		// Fills exactly six rows with fixed text, so playerRanks needs at least six entries, each
		// with "name", "time" and "mmr" children.
		if (playerRanks != null) {
			for (int i = 0 ; i < 6 ; i ++) {
				UILabel name = playerRanks[i].transform.FindChild("name").GetComponent<UILabel>();
				UILabel time = playerRanks[i].transform.FindChild("time").GetComponent<UILabel>();
				UILabel mmr = playerRanks[i].transform.FindChild("mmr").GetComponent<UILabel>();
				name.text = "player" + i;
				time.text = "20:10.02";
				mmr.text = "4000";
			}
		}
	}
}
