/*
 * Shows the task list as a two-column scrolling grid of achievement rows and lets the player claim
 * one whose goal is met. Enter registers the click handler, builds or refreshes the rows from
 * DataLoader.taskList, resets the scroll view and plays the in animation. A claim button reports
 * the task id plus 1000; OnButtonClick records the claim through GamePreferences and refreshes
 * every row. Exit hides the panel and removes the handler.
 */
using UnityEngine;

public class UIAchievementState : UICoroutineState, OnButtonClickListener {
	public static string StateName = "UIAchievementState";
	public GameObject itemPrefab;
	public UIScrollView uiScrollView;
	public UIPanel uiScrollViewPanel;

	/// <summary>
	/// Holds one row per task index. It is built on the first refresh and reused afterwards; slots
	/// for null tasks stay null.
	/// </summary>
	private Transform[] achievementList = null;

	private Animation containerAnimation = null;

	private void UpdateScrollView() {
		ItemTask[] all = DataLoader.taskList;
		if (all == null) {
			return;
		}
		if (achievementList == null) {
			achievementList = new Transform[all.Length];
			for (int i = 0; i < all.Length; i++) {
				ItemTask task = all[i];
				if (task == null) {
					continue;
				}
				GameObject newObj = GameHelper.CreateGameObject<GameObject>(itemPrefab, uiScrollView.transform, "item" + i);
				newObj.GetComponent<UIDragScrollView>().scrollView = uiScrollView;
				// Rows sit in two columns 372 apart, with rows 90 apart: index 0 sits at (-186,
				// 0), index 1 at (186, 0) and index 2 at (-186, -90).
				newObj.transform.localPosition = new Vector3(i % 2 * 372 - 186, -(i / 2) * 90, 0);
				achievementList[i] = newObj.transform;
			}
		}

		// This loop runs on every call, so a refresh after a claim only rewrites the existing
		// rows.
		for (int i = 0; i < all.Length; i++) {
			ItemTask task = all[i];
			if (task == null) {
				continue;
			}

			UpdateItem(task, achievementList[i]);
		}
	}

	private void UpdateItem(ItemTask task, Transform item) {
		UILabel name = item.FindChild("Name").GetComponent<UILabel>();
		UILabel reward = item.FindChild("Label").GetComponent<UILabel>();
		UIButton button = item.FindChild("button").GetComponent<UIButton>();
		UILabel count = item.FindChild("count").GetComponent<UILabel>();
		
		name.text = "" + task.count;
		reward.text = task.reward + "*";
		
		if (GamePreferences.Instance.IsTaskCollected(task.id)) {
			count.text = "COMPLETED";
			GameHelper.SetActive(button, false);
			GameHelper.SetActive(count, true);
		} else {
			// Progress against task.count: id_big 6 leaves -1, 1 and above reads money type 1, and
			// anything else counts as 0. Example: with a count of 500 and 320 money the row shows
			// "320/500"; with 500 or more it shows the claim button.
			int value = -1;
			if (task.id_big == 6) {
			} else if (task.id_big >= 1){
				value = GamePreferences.Instance.GetMoney(1);
			} else {
				value = 0;
			}
			if (value >= task.count) {
				GameHelper.SetActive(button, true);
				GameHelper.SetActive(count, false);
				// OnButtonClick subtracts the 1000 again to get the task id, so task 7 reports
				// 1007.
				GameHelper.InitButtonClickListener(button, task.id + 1000, this);
			} else {
				GameHelper.SetActive(button, false);
				GameHelper.SetActive(count, true);
				count.text = value + "/" + task.count;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Forces the scroll panel to rebuild every frame.
		uiScrollViewPanel.Invalidate(true);
	}

	public void OnButtonClick(string buttonName, int buttonId) {
		Debug.Log("onbuttonclick:" + buttonName + " id:" + buttonId);
		if (buttonId > 1000) {
			int idx = buttonId - 1000;
			GamePreferences.Instance.CollectAchievement(idx);
			UpdateScrollView();
		}
	}

	public override string Key () {
		return StateName;
	}
	
	public override void Enter(UIState preState, bool isBack, params object[] objects) {
		if (containerAnimation == null) {
			containerAnimation = transform.Find("Container").GetComponent<Animation>();
		}

		NGUITools.SetActive(gameObject, true);
		Singleton<UIEventManager>.Instance.RegisterListener(OnButtonClick);

		UpdateScrollView();
		// Reset runs after the rows exist, so the view starts from its reset position with the
		// content in place.
		uiScrollView.ResetPosition();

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
