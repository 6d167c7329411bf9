/*
 * Career screen that browses seasons and the missions inside them. Enter reads the season count
 * and calls ShowSeason. ShowSeason makes a fresh missionPanel from the prefab, rebinds the header
 * widgets, lays out the season bars and mission buttons, then calls ShowMission to build the level
 * cards. Panels and cards that are replaced either slide out over 0.2 seconds and are destroyed by
 * an Invoke at 0.21 seconds, or are destroyed at once. The chosen indices are written to GameData.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIModeCareerState : UICoroutineState
{
	public static string StateName = "UIModeCareerState";

	private Transform container;

	private Animation containerAnimation;

	public GameObject btMissionPrefab;

	public GameObject btMissionDetailPrefab;

	public GameObject missionPanelPrefab;

	public Transform missionPanel;

	public Transform missionPanelOld;

	public GameObject btSeasonPre;

	public GameObject btSeasonNext;

	public UILabel seasonText;

	public UISprite[] seasonCurrent;

	private int seasonCount;

	/// <summary>
	/// -1 means nothing has been picked yet. Both Show methods turn an out-of-range index into 0,
	/// so the first Enter opens season 0, mission 0. Later Enters reopen the last season.
	/// </summary>
	private int seasonIndex = -1;

	private int missionIndex = -1;

	private DataSeason mDataSeason;

	private List<GameObject> missionGameObjectList = new List<GameObject>();

	private List<GameObject> missionDetailList = new List<GameObject>();

	/// <summary>
	/// Cards that are sliding out wait here until ClearOldMissionDetail destroys them.
	/// </summary>
	private List<GameObject> missionDetailBackupList = new List<GameObject>();

	public override string Key()
	{
		return StateName;
	}

	public override void Enter(UIState preState, bool isBack, params object[] objects)
	{
		if (containerAnimation == null)
		{
			container = base.transform.Find("Container");
			containerAnimation = container.GetComponent<Animation>();
		}
		NGUITools.SetActive(base.gameObject, true);
		seasonCount = DataLoader.mapSeasons.Length;
		ShowSeason(seasonIndex);
		GameHelper.PlayUICenterInOutAnimation(containerAnimation, true, isBack);
		Singleton<UIEventManager>.Instance.RegisterListener(OnButtonClick);
	}

	public override void PreExit(UIState nextState, bool isBack, params object[] objects)
	{
		Singleton<UITopBar>.Instance.PlayAnimation(false);
		GameHelper.PlayUICenterInOutAnimation(containerAnimation, false, isBack);
	}

	public override void Exit(UIState nextState, bool isBack, params object[] objects)
	{
		NGUITools.SetActive(base.gameObject, false);
		Singleton<UIEventManager>.Instance.UnRegisterListener(OnButtonClick);
	}

	private void AssignGameObject()
	{
		btSeasonPre = missionPanel.FindChild("ui_careertitle_bg/btSeasonPre").gameObject;
		btSeasonNext = missionPanel.FindChild("ui_careertitle_bg/btSeasonNext").gameObject;
		seasonText = missionPanel.FindChild("ui_careertitle_bg/name").GetComponent<UILabel>();
		// Reads exactly five bar sprites, so seasonCurrent needs at least five slots.
		for (int i = 0; i < 5; i++)
		{
			seasonCurrent[i] = missionPanel.FindChild("ui_careertitle_bg/bar" + i).GetComponent<UISprite>();
		}
	}

	public void OnButtonClick(string buttonName, int buttonId)
	{
		if (buttonName == "btSeasonPre" || buttonName == "btSeasonNext")
		{
			// Next adds 1 and passes isLeft true, so the old panel slides to -800. Pre subtracts 1
			// and slides it to +800.
			ShowSeason(seasonIndex + (buttonName == "btSeasonNext" ? 1 : -1), true, buttonName == "btSeasonNext");
		}
	}

	private void ShowSeason(int seasonIndex, bool showAnimation = false, bool isLeft = false)
	{
		// Any index out of range, such as the initial -1, falls back to 0.
		if (seasonIndex < 0 || seasonIndex >= seasonCount)
		{
			Debug.Log("uimodecareerstate show season: " + seasonIndex + "  " + DataLoader.mapSeasons.Length);
			seasonIndex = 0;
		}
		this.seasonIndex = seasonIndex;
		mDataSeason = DataLoader.mapSeasons[seasonIndex];
		// Any panel still waiting from an earlier slide is removed first, so only one old panel
		// exists at a time.
		DestroyOld();
		missionPanelOld = missionPanel;
		missionPanel = GameHelper.CreateGameObject(missionPanelPrefab, container, "missionPanel").transform;
		missionPanel.localPosition = new Vector3(0f, -16f, 0f);
		// The old panel moves 800 units out while the new one comes from the opposite side to its
		// place. Both tweens take 0.2 seconds, and the old one is destroyed just after, at 0.21.
		if (showAnimation && missionPanelOld != null)
		{
			Vector3 localPosition = missionPanelOld.localPosition;
			Vector3 slide = new Vector3(isLeft ? (-800) : 800, 0f, 0f);
			TweenPosition.Begin(missionPanelOld.gameObject, 0.2f, localPosition, localPosition + slide);
			TweenPosition.Begin(missionPanel.gameObject, 0.2f, localPosition - slide, localPosition);
			Invoke("DestroyOld", 0.21f);
		}
		else if (missionPanelOld != null)
		{
			DestroyOld();
		}
		// The header references have to be rebound because they belong to the newly created panel.
		AssignGameObject();
		// Bars sit 36 apart, centred on seasonCount. With 3 seasons firstX is -36, giving -36, 0
		// and 36. Bars beyond seasonCount are then hidden.
		int firstX = -(seasonCount * 18) + 18;
		for (int i = 0; i < seasonCurrent.Length; i++)
		{
			seasonCurrent[i].spriteName = "ICON_MissionGroupunSelected";
			seasonCurrent[i].transform.localPosition = new Vector3(i * 36 + firstX, -14f, 0f);
		}
		seasonCurrent[seasonIndex].spriteName = "ICON_MissionGroupSelected";
		for (int j = seasonCount; j < seasonCurrent.Length; j++)
		{
			GameHelper.SetActive(seasonCurrent[j].gameObject, false);
		}
		// The arrows hide at either end, so clicks stay inside 0 to seasonCount-1.
		GameHelper.SetActive(btSeasonPre, seasonIndex != 0);
		GameHelper.SetActive(btSeasonNext, seasonIndex != seasonCount - 1);
		missionGameObjectList.Clear();
		int count = mDataSeason.count;
		// Mission buttons sit 60 apart, centred. With count 4 firstX is -90, giving -90, -30, 30
		// and 90.
		firstX = -(count * 30) + 30;
		for (int k = 0; k < count; k++)
		{
			GameObject button = GameHelper.CreateGameObject(btMissionPrefab, missionPanel, "btMission" + k);
			button.transform.localPosition = new Vector3(k * 60 + firstX, -135f, 0f);
			UISprite sprite = button.GetComponent<UISprite>();
			UILabel label = button.transform.Find("Label").GetComponent<UILabel>();
			sprite.MakePixelPerfect();
			label.text = string.Empty + (k + 1);
			missionGameObjectList.Add(button);
		}
		// Paging to another season starts at mission 0, while Enter keeps the earlier mission.
		// ShowMission runs without animation here, so the cards are replaced at once.
		if (showAnimation)
		{
			missionIndex = 0;
		}
		ShowMission(missionIndex);
	}

	public void DestroyOld()
	{
		if (missionPanelOld != null)
		{
			UnityEngine.Object.Destroy(missionPanelOld.gameObject);
			missionPanelOld = null;
		}
	}

	private void ShowMission(int missionIndex, bool showAnimation = false)
	{
		// An index out of range, such as the initial -1, becomes 0 before it is stored.
		if (missionIndex < 0 || missionIndex >= mDataSeason.missions.Length)
		{
			missionIndex = 0;
		}
		this.missionIndex = missionIndex;
		// The selection is written to GameData every time it changes.
		GameData.seasonIndex = seasonIndex;
		GameData.missionIndex = missionIndex;
		for (int i = 0; i < missionGameObjectList.Count; i++)
		{
			GameHelper.ChangeButtonSpriteName(missionGameObjectList[i], "BT_MissionGroup_1");
		}
		GameHelper.ChangeButtonSpriteName(missionGameObjectList[missionIndex], "BT_MissionGroup_1_1");
		Vector3 slide = new Vector3(-800f, 0f, 0f);
		// With animation the current cards slide left and move to the backup list. Otherwise they
		// are destroyed here.
		for (int j = 0; j < missionDetailList.Count; j++)
		{
			if (showAnimation)
			{
				Vector3 localPosition = missionDetailList[j].transform.localPosition;
				TweenPosition.Begin(missionDetailList[j], 0.2f, localPosition, localPosition + slide);
				missionDetailBackupList.Add(missionDetailList[j]);
			}
			else
			{
				UnityEngine.Object.Destroy(missionDetailList[j]);
			}
		}
		missionDetailList.Clear();
		DataMission dataMission = mDataSeason.missions[missionIndex];
		// Two cards get 250 spacing and any other count gets 230, centred on 0. With 3 cards
		// firstX is -690/2+115=-230, giving -230, 0 and 230. With 2 cards it is -125, giving -125
		// and 125.
		int spacing = (dataMission.count != 2) ? 230 : 250;
		int firstX = -dataMission.count * spacing / 2 + spacing / 2;
		for (int k = 0; k < dataMission.count; k++)
		{
			DataLevel dataLevel = dataMission.levels[k];
			GameObject card = GameHelper.CreateGameObject(btMissionDetailPrefab, missionPanel, "ui_mission_" + k);
			if (showAnimation)
			{
				Vector3 to = new Vector3(k * spacing + firstX, 0f, 0f);
				TweenPosition.Begin(card, 0.2f, to - slide, to);
			}
			else
			{
				card.transform.localPosition = new Vector3(k * spacing + firstX, 0f, 0f);
			}
			Transform image = card.transform.FindChild("image");
			Transform titleLabel = card.transform.FindChild("title/Label");
			GameHelper.ChangeButtonSpriteName(card, "BG_Scene_" + dataLevel.map_type);
			GameHelper.ChangeSpriteName(image.gameObject, "ICON_MatchType" + dataLevel.map_type);
			titleLabel.GetComponent<UILabel>().text = "123123";
			// Stars 1 to 5 light while their number is at or below the saved count, so a count of
			// 3 lights stars 1 to 3.
			int starCount = GamePreferences.Instance.GetStarCount(seasonIndex, missionIndex, k);
			for (int l = 1; l < 6; l++)
			{
				Transform star = card.transform.FindChild("stars/star" + l);
				GameHelper.ChangeSpriteName(star.gameObject, (l <= starCount) ? "ICON_Star" : "ICON_Nostar");
			}
			missionDetailList.Add(card);
		}
		// Scheduled on every call, including calls without animation, when the backup list is
		// simply empty.
		Invoke("ClearOldMissionDetail", 0.21f);
	}

	public void ClearOldMissionDetail()
	{
		for (int i = 0; i < missionDetailBackupList.Count; i++)
		{
			UnityEngine.Object.Destroy(missionDetailBackupList[i]);
		}
		missionDetailBackupList.Clear();
	}
}
