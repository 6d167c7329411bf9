/*
 * Shows the end-of-race results page: the finishing order, the mission stars, a win or lose banner
 * and an animated coin total. Show fills the rank rows from either JumpRaceManager or the
 * GameScene's OverInfos, then scores the level's missions, where any finished mission counts as a
 * win. The reward total only starts counting up once SetCoinAddTrue fires one second later, and
 * Update then advances it frame by frame. The two buttons stay hidden until EnableButton runs
 * after a delay. NextPressed reads the missions cached by Show, so Show must run before it.
 */
using UnityEngine;
using DG.Tweening;

public class UIGameOver : UIPage 
{
	public UIButton NextButton;
	public UIButton MenuButton;
	
	private UILabel NextButtonLabel;
	private UILabel RestartButtonLabel;
	
	public TweenPosition[] RankAnimations;
	
	public TweenAlpha[] StarAlphaAnimations;
	public TweenScale[] StarScaleAnimations;
	public TweenAlpha ResultAlphaAnimation;
	public TweenScale ResultScaleAnimation;
	
	public UILabel[]    PlayerNames;
	public UILabel[]    PlayerCarName;
	public UILabel[]    PlayerTime;
	public UILabel[]    Ranks;
	public UILabel[]	MissionDescription;
	
	public UILabel 		MoneyNum;
	
	/// <summary>
	/// Amount added to the shown coin total per frame; Update recomputes it before every use.
	/// </summary>
	private int coinCountDelta = 1;
	
	
    private const string Yellowstarname 			= "Icon_xingXing";
    private const string Blackstarname				= "Icon_kongXingXing";
	
	public UISprite[]	MissionStars;
	public UISprite		ResultTexture;
	
	private string WinTextureName 				= "You win_";
	private string LoseTextureName 				= "You lose_";
	
	private const string blank					= "";
	private const string colon					= ":";
	
	private const string PlayerStr				= "Player";
	private const string Dot					= ".";
	
	private const string LeftBracket			= "(";
	private const string RightBracket			= ")";
	private const string Slash					= "/";
	private const string One					= "1";
	
	private LevelMission[] missions;
	private string[] missionDescriptions;
	
	private string[] CompleteCondition 			= new string[5];
	
	private PlayerGameOverInfo OverInfos;
	
	private string Text_Restart;
	private string Text_Next;
	
	/// <summary>
	/// The count-up runs from CurrentRewardNum toward TargetRewardNum, and Update stops once the
	/// two are equal.
	/// </summary>
	private int TargetRewardNum;
	private int CurrentRewardNum;
	
	/// <summary>
	/// Blocks the count-up until SetCoinAddTrue runs, so the coins start moving after the result
	/// banner appears.
	/// </summary>
	private bool coinadd;
	
	private int starnum;
	
	private bool FinishAtLeastOne;
	
	public UIGameOver()
	{
		Text_Next		= "NEXT";
        Text_Restart	= "RESTART";
	}
	
	public override void Show()
	{
		base.Show();

		// Resets the count-up and cancels any SetCoinAddTrue still pending from an earlier
		// showing, so a new result never starts counting early.
		coinadd = false;
		CancelInvoke("SetCoinAddTrue");
		TargetRewardNum  = 0;
		CurrentRewardNum = 0;
		
		ShowRankInfo();
		ShowMissionStatus();
		
		NGUITools.SetActive(NextButton.gameObject,false);
		NGUITools.SetActive(MenuButton.gameObject,false);
		
		// Buttons appear after 2.5 s normally, or after 1.2 s when the first-loss upgrade guide is
		// due.
		if(GameData.NeedFirstLoseUpgradeGuide == false)
		{
			Invoke("EnableButton",2.5f);
		}
		else
		{
			Invoke("EnableButton",1.2f);
		}
	}
	
	private void EnableButton()
	{
		// Shows the upgrade hint once and records it as shown, so later losses skip it.
		if(GameData.NeedFirstLoseUpgradeGuide == true)
		{
			TutorialManager.instance.onHintFirstFailGuideUpgrade();
			PlayerData.Instance.SetFirstLoseTutorialPoped(true);
		}
		
		NGUITools.SetActive(NextButton.gameObject,true);
		NGUITools.SetActive(MenuButton.gameObject,true);
	}
	
	
	void Update()
	{
		if(CurrentRewardNum == TargetRewardNum)
		{
			return;
		}
		
		if ( !coinadd)
		{
			return;
		}
		
		// Moves 10% of the remaining gap each frame, with a minimum of 1. With a target of 100:
		// 0→10→19→27…, and once under 10 coins remain the step is 1. Each step is at most the gap,
		// so the total lands exactly on the target.
		coinCountDelta = (int)((TargetRewardNum - CurrentRewardNum) * 0.1f);
		
		if(coinCountDelta < 1)
		{
			coinCountDelta = 1;
		}
		
		CurrentRewardNum += coinCountDelta;
		
		MoneyNum.text = CurrentRewardNum.ToString();
		
		
		
	}

	private void ShowRankInfo()
	{
		// The jump race mode has only the local player, so only row 0 is filled and highlighted.
		if(JumpRaceManager.instance != null)
		{
			Ranks[0].text = "1";
			PlayerNames[0].text = PlayerStr;
			PlayerCarName[0].text = JumpRaceManager.instance.car.carName;
			PlayerTime[0].text = JumpRaceManager.instance.GetTime().ToString("G7");
			
			Ranks[0].color = Color.green;
			PlayerNames[0].color = Color.green;
			PlayerCarName[0].color = Color.green;
			PlayerTime[0].color = Color.green;

			RankAnimations[0].ResetToBeginning();
			RankAnimations[0].PlayForward();
			
			// Rows 1–5 are cleared and their tweens disabled; all rank arrays are assumed to hold
			// six entries.
			for(int i = 1; i < 6; i++)
			{
				Ranks[i].text = string.Empty;
				PlayerNames[i].text = string.Empty;
				PlayerCarName[i].text = string.Empty;
				PlayerTime[i].text = string.Empty;
				
				RankAnimations[i].ResetToBeginning();
				RankAnimations[i].enabled = false;
			}
			
			return;
		}
		
		// Race mode: rows below OverInfos.carnums get a rank (index + 1), a name, a car and a
		// time; the rest are blanked.
		OverInfos = UIStateManager.Instance.GetComponent<GameScene>().OverInfos;
		for(int i = 0; i < 6; i++)
		{
			if(i < OverInfos.carnums)
			{
				Ranks[i].text = (i+1).ToString();
				PlayerNames[i].text = OverInfos.GetPlayerName(i);
				PlayerCarName[i].text = OverInfos.GetPlayerCarName(i);
				PlayerTime[i].text = OverInfos.GetPlayerTimeStr(i);
				
				RankAnimations[i].enabled = true;
				RankAnimations[i].ResetToBeginning();
				RankAnimations[i].PlayForward();
			}
			else
			{
				Ranks[i].text = string.Empty;
				PlayerNames[i].text = string.Empty;
				PlayerCarName[i].text = string.Empty;
				PlayerTime[i].text = string.Empty;
				
				RankAnimations[i].ResetToBeginning();
				RankAnimations[i].enabled = false;
			}
			
			// The local player is found by a name equal to PlayerStr and drawn green. Every other
			// row is reset to white, because the labels keep their colour between showings.
			if(PlayerNames[i].text == PlayerStr)
			{
				Ranks[i].color = Color.green;
				PlayerNames[i].color = Color.green;
				PlayerCarName[i].color = Color.green;
				PlayerTime[i].color = Color.green;
			}
			else
			{
				Ranks[i].color = Color.white;
				PlayerNames[i].color = Color.white;
				PlayerCarName[i].color = Color.white;
				PlayerTime[i].color = Color.white;
			}
		}
	}
	
	private void ShowMissionStatus()
	{
		// Counts finished missions as stars and adds up their mreward values as this game's coin
		// reward.
		starnum					 						= 0;
		int thisGameReward								= 0;
		
		missions										= ItemManager.Instance.LM;
		missionDescriptions								= ItemManager.Instance.MissionDes;
		
		// missions.Length also indexes missionDescriptions, MissionDescription and both star tween
		// arrays, so each must hold at least that many entries.
		for(int i = 0; i < missions.Length; i++)
		{
			MissionDescription[i].text					= missionDescriptions[i];
			
			if(missions[i].Finished == true)
			{	
				StarAlphaAnimations[i].enabled			= true;
				StarScaleAnimations[i].enabled			= true;
				
				StarAlphaAnimations[i].ResetToBeginning();
				StarScaleAnimations[i].ResetToBeginning();
				
				StarAlphaAnimations[i].PlayForward();
				StarScaleAnimations[i].PlayForward();
				
				thisGameReward							+= missions[i].mreward;
				starnum++;
			
			}
			else
			{
				StarAlphaAnimations[i].enabled			= false;
				StarScaleAnimations[i].enabled			= false;
				
				StarAlphaAnimations[i].ResetToBeginning();
				StarScaleAnimations[i].ResetToBeginning();
			}
		}
		
		
		// Saves the star count for the current level whether the result is a win or a loss.
		PlayerData.Instance.SetLevelStar(GameData.levelIndex,starnum);
		// At least one star counts as a win. The next level index is passed on, the button reads
		// NEXT, and SuccessTimes is increased. EnableButton later shows MenuButton again.
		if(starnum > 0)
		{
			NextButton.transform.FindChild("Label").GetComponent<UILabel>().text 			= Text_Next;
            NextButton.transform.FindChild("Label").GetComponent<UILabel>().fontSize 		= 26;
			
            NGUITools.SetActive(MenuButton.gameObject,false);
            PlayerData.Instance.SetLastCanPlayLevel(GameData.levelIndex + 1,false);
					ResultTexture.spriteName									= WinTextureName;
					GameData.SuccessTimes++;
		}
		else
		{
			ResultTexture.spriteName									= LoseTextureName;
			
			NextButton.transform.FindChild("Label").GetComponent<UILabel>().text			= Text_Restart;
			NextButton.transform.FindChild("Label").GetComponent<UILabel>().fontSize 		= 24;
			
			// On a loss, the lose counter is increased on whichever race controller is active.
			if(JumpRaceManager.instance != null)
			{
				JumpRaceManager.instance.LoseTime++;
			}
			else
			{
				UIStateManager.Instance.GetComponent<GameScene>().LoseTime++;
			}
		}
		
		ResultAlphaAnimation.ResetToBeginning();
		ResultScaleAnimation.ResetToBeginning();

		ResultAlphaAnimation.PlayForward();
		ResultScaleAnimation.PlayForward();
		
		Platform.Flurry_LevelStar(GameData.levelIndex, starnum);

		//money
		coinCountDelta = (int)(thisGameReward * 0.25f);
		// CurrentRewardNum was reset to 0 by Show, so the label starts at 0 and counts up to
		// TargetRewardNum.
		MoneyNum.text = CurrentRewardNum.ToString();
		TargetRewardNum = thisGameReward;
		
		Invoke("SetCoinAddTrue",1);
	}
	
	private void SetCoinAddTrue()
	{
		coinadd = true;
	}
	
	/// <summary>
	/// Restart leaves through the loading scene, the same as the menu.
	/// </summary>
	public void RestartPressed()
	{
		MenuPressed();
	}

	public void NextPressed()
	{
		AudioController.instance.play(AudioType.Click);
		FinishAtLeastOne = false;
		
		// Re-checks the cached missions: with none finished, the level restarts; otherwise the
		// chest menu opens.
		for(int i = 0; i < missions.Length; i++)
		{
			if(missions[i].Finished == true)
			{
				FinishAtLeastOne = true;
			}
		}

		if(FinishAtLeastOne == false)
		{
			Platform.Flurry_LevelGameOverRestart(GameData.levelIndex);
			AudioController.instance.play(AudioType.Click);
			
			// Here UIStateManager is checked before JumpRaceManager, the reverse of ShowRankInfo's
			// order.
			if(UIStateManager.Instance != null)
			{
				UIStateManager.Instance.GetComponent<GameScene>().GameRestart();				
			}
			else if(JumpRaceManager.instance != null)
			{
				JumpRaceManager.instance.Restart();
			}
			return;
		}
		
		if(UIStateManager.Instance != null)
		{
			UIStateManager.Instance.GetComponent<GameScene>().GoToOpenChestMenu();
		}
		else if(JumpRaceManager.instance != null)
		{
			JumpRaceManager.instance.GoToOpenChestPage();
		}
	}
	
	public void MenuPressed()
	{
        Platform.HideFeatureView();
		// Sets SCENE_NEXT before loading the loading scene.
		GameHelper.SCENE_NEXT = 0;
		Application.LoadLevel(GameHelper.SCENE_LOADING);
	}

	public override void Hide()
	{
		// Cancels the pending button reveal so that it cannot fire after the page is hidden.
		CancelInvoke("EnableButton");
		base.Hide();
	}
}
