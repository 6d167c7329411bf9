/*
 * Shows a seven-day login reward strip and grants the reward for the current day.
 * Platform.GetBonusCount gives the claimable slot, 0 to 6, or -1 when nothing can be claimed.
 * RefreshAll paints past, current and future slots from that value, and RewardButtonClicked grants
 * the matching reward, advances the count through Platform.SetBonusCount and repaints. After a
 * claim, it tells whichever of the main menu, the in-game UIStateManager or the jump race manager
 * exists to update its counters and close the page.
 */
using UnityEngine;

public class UIDaily : UIPage
{
	const string GreenLink = "LianXuDengLu_lvSeZhiShi";
	const string GrayLink = "LianXuDengLu_huiSeZhiShi";
	const string TodayBG = "LianXuDengLu_diQuan3";
	const string FutureBG = "LianXuDengLu_diQuan1";
	const string BeforeBG = "LianXuDengLu_diQuan4";
	
	public UISprite[] ItemBG;
	public UIButton[] Buttons;
	public UISprite[] Links;
	public GameObject ColliderMask;
	public TweenScale OpenAni;
	
	/// <summary>
	/// Slot index of the last claim. It stays -1 until RewardButtonClicked runs, and Hide reads it.
	/// </summary>
	private int currentday = -1;
	
    public override void Show()
	{
		base.Show();
		this.RefreshAll();
		// Cancelling first stops an earlier timer from an earlier Show from dropping the mask less
		// than 0.5 s after the latest open.
		CancelInvoke("DelayedHideColliderMask");
		Invoke("DelayedHideColliderMask", 0.5f);
		
		if (OpenAni != null)
		{
			OpenAni.ResetToBeginning();
			OpenAni.PlayForward();
		}
    }
	
	public override void Hide()
	{
		if(gameObject.active == false)
		return;
		// Only a claim of slot 1 made while the main menu exists triggers the tutorial hint.
		if(UIMainMenuController.instance != null && currentday==1)//day2
		{
			TutorialManager.instance.onHintDay2();
		}
		base.Hide();
	}
	
	private void DelayedHideColliderMask()
	{
		if(ColliderMask != null)
		{
			ColliderMask.gameObject.active = false;
		}
	}
	
	private void DelayedShowSale()
	{
		GameData.SaType = SaleType.BeginnerPack;
		// The sale type is stored in GameData before the sale window is opened.
		UIMainMenuController.instance.ShowSecondLayerWindow(SecondLayerState.Sale);
	}
	
	public void ClosePressed()
	{
		if(UIMainMenuController.instance != null)
		{
			UIMainMenuController.instance.Back();
		}
		else
		{
			this.Hide();
		}
	}
	
	public void RewardButtonClicked()
	{
		// The slot is read at click time. A value outside 0 to 6 grants nothing and leaves the
		// count and the daily flag unchanged.
		currentday = Platform.GetBonusCount();
			switch(currentday)
			{
			case 0://day1
				{
				PlayerData.Instance.SetGold
				(PlayerData.Instance.GetGold() + 1000);
				Platform.Flurry_DailyBonus(1);
				}
				break;
			case 1://day2
				{
				PlayerData.Instance.SetItem(1009,
				PlayerData.Instance.GetItem(1009) + 5);
				Platform.Flurry_DailyBonus(2);
				}
				break;
			case 2://DAY3
				{ PlayerData.Instance.SetItem(1001,
				PlayerData.Instance.GetItem(1001) + 5);
				PlayerData.Instance.SetItem(1002,
				PlayerData.Instance.GetItem(1002) + 5);
				Platform.Flurry_DailyBonus(3);
				}
				break;
			case 3://DAY4
				{
				PlayerData.Instance.SetItem(1003,
				PlayerData.Instance.GetItem(1003) + 2);
				Platform.Flurry_DailyBonus(4);
				}
				break;
			case 4://DAY5
				{
				PlayerData.Instance.SetGold
				(PlayerData.Instance.GetGold() + 3000);
				Platform.Flurry_DailyBonus(5);
				}
				break;
			case 5://DAY6
				{
				PlayerData.Instance.SetItem(1006,
				PlayerData.Instance.GetItem(1006) + 5);
				Platform.Flurry_DailyBonus(6);
				}
				break;
			case 6:
				{
				PlayerData.Instance.SetItem(1011,
					PlayerData.Instance.GetItem(1011) + 5);
				Platform.Flurry_DailyBonus(7);
				}
				break;
			default:
				break;
			}
			
			if(currentday >= 0 && currentday <= 6)
			{
				Platform.SetBonusCount();
				this.RefreshAll();
				PlayerData.Instance.SetHasGetDaily(true);
			}
			
				if(UIMainMenuController.instance != null)
				{
					UIMainMenuController.instance.TopBar.UpdatePlayerItemNum();
					UIMainMenuController.instance.Back();
				}
				else if(Singleton<UIStateManager>.Instance != null)
				{
					Singleton<UIStateManager>.Instance.GetComponent<GameScene>().OpenChestPage.UpdatePlayerGem();
					Singleton<UIStateManager>.Instance.GetComponent<GameScene>().DailyPage.Hide();
				}
				else if(JumpRaceManager.instance != null)
				{
					JumpRaceManager.instance.OpenChestPage.UpdatePlayerGem();
				}
	}
	
	public void RefreshAll()
	{
		int today = Platform.GetBonusCount();
		int alreadygot = Platform.GetBonusAlreadyGot();
		// Every slot is reset first: button off, future background and gray link. Links[i-2]
		// belongs to slot i, so slots 0 and 1 have no link and Links needs ItemBG.Length - 2
		// entries.
		for(int i = 0; i < ItemBG.Length; i++)
		{
			Buttons[i].isEnabled = false;
			ItemBG[i].spriteName = FutureBG;
			if(i-2 >= 0)
			{
				Links[i-2].spriteName = GrayLink;
			}
		}
		if(today == -1)
		{
			// With nothing claimable, slots 0 through alreadygot % 7 show as claimed. For
			// alreadygot 9, that is slots 0 to 2, with Links[0] turned green.
			for(int i = 0; i <= alreadygot%7; i++)
			{
				ItemBG[i].spriteName = BeforeBG;
				if(i-2 >= 0)
				{
				Links[i-2].spriteName = GreenLink;
				}
			}
		}
		else
		{
			// For today 3, slots 0 to 2 get the claimed background and Links[0] turns green. Slot
			// 3 gets the today background and the only enabled button, and its own link stays
			// gray.
			for(int i = 0; i < today; i++)
			{
				ItemBG[i].spriteName = BeforeBG;
				if(i-2 >= 0)
				{
				Links[i-2].spriteName = GreenLink;
				}
			}
			
			ItemBG[today].spriteName = TodayBG;
			Buttons[today].isEnabled = true;
			
		}
	}
}
