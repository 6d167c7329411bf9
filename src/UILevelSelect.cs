/*
 * Level select page that builds one LevelButton cell per entry in DataLoader.leveldatas, lays them
 * out in a zigzag inside a scroll view and starts a level from the number in a clicked button's
 * name. GenerateLevelButton must run before Show, since Show and RefreshButtonsBeforeN index into
 * Levels. Every entry path sets GameData.levelIndex, lets DataLoader.GetLevelData fill the rest of
 * GameData, records the target scene in GameHelper.SCENE_NEXT and loads the loading scene. Unlock
 * buttons open a confirmation window, and OnUnlockSuccess records the unlock and refreshes the
 * cells up to it.
 */
using System;
using UnityEngine;

public class UILevelSelect : UIPage
{
	private const string LevelButtonPath = "Prefabs/Cell";
	private const string CellNamePrefix = "Cell";
	private const string ButtonNamePrefix = "LevelButton";
	private const string UnlockButtonNamePrefix = "Unlock";

	public UIScrollView LevelScrollView;
	

	private LevelButton[] Levels;
	private string[] nameParts;
	/// <summary>
	/// Set by LevelUnlock and read later by OnUnlockSuccess, so a confirmed unlock applies to the
	/// last unlock button pressed.
	/// </summary>
	private int ToUnlockLevel;
	
	private Transform cellTransform;

	private Vector3 HaveADPos = new Vector3(0, 20f, 0.0f);
	private Vector3 NoADPos = new Vector3(0f, 0f, 0.0f);
	private Vector3 ScrollInitPos = new Vector3(0f, 0f, 0.0f);
	
	/// <summary>
	/// Vertical offset of the zigzag, and the horizontal spacing used by CalculateScrollAmount.
	/// </summary>
	private int YOffset = 58;
	private int CellWidth = 115;
	
	public void UnLockAllLevel()
	{
		PlayerData.Instance.SetLastCanPlayLevel(50, true);
		// Calls Show again so every cell refreshes with the new unlock state.
		this.Show();
	}
	
	public override void Show()
    {
		// The page is raised 20 units only when ads are not removed, the network is reachable and
		// the rate prompt has been shown.
		if(Platform.IsAdsFree() == false && Platform.CheckNetworkAccess() && PlayerData.Instance.RatePoped)
		{
			this.transform.localPosition = HaveADPos;
		}
		else
		{
			this.transform.localPosition = NoADPos;
		}
		
        base.Show();
		// Resetting before the relative move applies the scroll amount from the start position
		// instead of adding it to the previous offset.
		LevelScrollView.ResetPosition();
		LevelScrollView.MoveRelative(CalculateScrollAmount(GameData.LastPlayedLevelIndex));
		
		for(int i=0; i<Levels.Length; i++)
		{
			Levels[i].Refresh();
		}
    }
	
	public void EnterJumpRace() 
	{
		// Fixed level index. The rest matches EnterLevel, without the click sound and
		// HideFeatureView.
		GameData.levelIndex = 14;
		DataLoader.GetLevelData(GameData.levelIndex, out GameData.levelID, out GameData.sceneIndex, out GameData.MapName, 
		out GameData.matchtype, out GameData.Laps, out GameData.StartNode, out GameData.EndNode);
		GameHelper.SCENE_NEXT = GameData.sceneIndex;
		Application.LoadLevel(GameHelper.SCENE_LOADING);
	}
	
	public void EnterScore() 
	{
		GameData.levelIndex = 3;
		DataLoader.GetLevelData(GameData.levelIndex, out GameData.levelID, out GameData.sceneIndex, out GameData.MapName, 
		out GameData.matchtype, out GameData.Laps, out GameData.StartNode, out GameData.EndNode);
		GameHelper.SCENE_NEXT = GameData.sceneIndex;
		Application.LoadLevel(GameHelper.SCENE_LOADING);
	}
	
	public void EnterSeg() 
	{
		GameData.levelIndex = 4;
		DataLoader.GetLevelData(GameData.levelIndex, out GameData.levelID, out GameData.sceneIndex, out GameData.MapName, 
		out GameData.matchtype, out GameData.Laps, out GameData.StartNode, out GameData.EndNode);
		GameHelper.SCENE_NEXT = GameData.sceneIndex;
		Application.LoadLevel(GameHelper.SCENE_LOADING);
	}

	public void SetPlayedLevel()
	{
		PlayerData.Instance.SetLastCanPlayLevel(50, true);
	}
	
	public void EnterLevel(GameObject obj)
	{
        // Button names are "LevelButton" plus the number; "LevelButton12" splits on 'n' into
        // "LevelButto" and "12", so nameParts[1] is the level number.
        nameParts = obj.name.Split('n');
        if (nameParts.Length >= 2)
        {
			AudioController.instance.play(AudioType.Click);
            GameData.levelIndex = int.Parse(nameParts[1]);
			DataLoader.GetLevelData(GameData.levelIndex, out GameData.levelID, out GameData.sceneIndex, out GameData.MapName, 
			out GameData.matchtype, out GameData.Laps, out GameData.StartNode, out GameData.EndNode);
			GameHelper.SCENE_NEXT = GameData.sceneIndex;
			Platform.HideFeatureView();
			Application.LoadLevel(GameHelper.SCENE_LOADING);
        }
	}
	
	public void LevelUnlock(GameObject obj)
	{
        // Unlock button names are "Unlock" plus the number; splitting on 'k' leaves the number in
        // nameParts[1].
        nameParts = obj.name.Split('k');
        if (nameParts.Length >= 2)
        {
			AudioController.instance.play(AudioType.Click);
			ToUnlockLevel = int.Parse(nameParts[1]);
			
			// Only numbers listed in Var.NeedUnlockLevel open the confirm window. Any other unlock
			// button does nothing.
			for(int i=0; i<Var.NeedUnlockLevel.Length; i++)
			{
				if(ToUnlockLevel == Var.NeedUnlockLevel[i])
				{
					GameData.LevelToUnlock = ToUnlockLevel;
					UIMainMenuController.instance.ShowSecondLayerWindow(SecondLayerState.UnlockConfirm);
				}
			}
        }
	}
	
	public void OnUnlockSuccess()
	{
		PlayerData.Instance.SetLastCanPlayLevel(ToUnlockLevel, true);
		// Cells 0 to N-1 hold levels 1 to N, so this refreshes every level up to and including the
		// one unlocked.
		RefreshButtonsBeforeN(ToUnlockLevel);
	}
	
	public void GenerateLevelButton()
	{
		// Cells that are already built are kept, so repeated calls do not create duplicates.
		if(Levels != null)
		return;
		
		Levels = new LevelButton[DataLoader.leveldatas.Length];
		for(int i=0; i<Levels.Length; i++)
		{
			Levels[i] = (Instantiate(Resources.Load(LevelButtonPath) as GameObject) as GameObject).GetComponent<LevelButton>();
			// Dragging on the button, the unlock button or the drag area scrolls LevelScrollView.
			Levels[i].Button.GetComponent<UIDragScrollView>().scrollView = LevelScrollView;
			Levels[i].UnlockButton.GetComponent<UIDragScrollView>().scrollView = LevelScrollView;
			Levels[i].DragArea.scrollView = LevelScrollView;
			
			Levels[i].LevelIndex = i+1;//one based
			
			cellTransform = Levels[i].transform;
			// EnterLevel and LevelUnlock parse the numbers in these names back into level numbers.
			cellTransform.name = CellNamePrefix + (i + 1).ToString();
			Levels[i].Button.name = ButtonNamePrefix + (i + 1).ToString();
			Levels[i].UnlockButton.name = UnlockButtonNamePrefix + (i + 1).ToString();
			cellTransform.parent = LevelScrollView.transform.GetChild(0);
			cellTransform.localScale = Vector3.one;
			cellTransform.localPosition = Vector3.one;

			// Odd i (levels 2, 4, ...) sit 58 units up and even i sit 58 units down, which gives
			// the zigzag.
			if(i%2!=0)
			{
				Levels[i].Button.transform.localPosition = Vector3.up* YOffset;
				Levels[i].UnlockButton.transform.localPosition = Vector3.up* YOffset;
			}
			else
			{
				Levels[i].Button.transform.localPosition = -Vector3.up* YOffset;
				Levels[i].UnlockButton.transform.localPosition = -Vector3.up* YOffset;
			}
			
			UIEventListener.Get(Levels[i].Button.gameObject).onClick = EnterLevel;
			UIEventListener.Get(Levels[i].UnlockButton.gameObject).onClick = LevelUnlock;
			
			Levels[i].Refresh();
			// Each cell is left inactive after its first refresh.
			Levels[i].gameObject.SetActiveRecursively(false);
		}

	}
	
	private void RefreshButtonsBeforeN(int N)
	{
		for(int i=0; i < N; i++)
		{
			Levels[i].Refresh();
		}
	}
	
	/// <summary>
	/// For level 10, the scroll is -115 * 7 + 75 = -730. Levels 1 to 3 give no scroll, and a level
	/// within the last three of leveldatas jumps to a fixed -5050. That check runs second, so it
	/// wins when both apply.
	/// </summary>
	private Vector3 CalculateScrollAmount(int levelnum) 
	{
	//one based
		Vector3 scroll = new Vector3(-CellWidth * (levelnum-3) + 75, 0, 0);
		if(levelnum <= 3)
		{
			scroll = new Vector3(0, 0, 0);
		}
		if(levelnum > DataLoader.leveldatas.Length - 3)
		{
			scroll = new Vector3(-5050, 0, 0);
		}
		return scroll;
		
	}
	
}
