/*
 * Shop page with three tabs: money (0), gems (1) and chests (2). Each tab is a GameObject page
 * with a tab sprite that becomes OrangeName when selected and BlackName otherwise. Show opens the
 * tab stored in GameData.StoreItemMode, and OpenPage switches tabs on button presses; both record
 * the open tab in NowItemMode. Purchase handlers read the pressed button's GameObject name to pick
 * a store product, a chest or a sale pack. The chest tab removes sale packs that are bought, and
 * also the beginner pack once it is past SaleEndDate, while isInit makes the chest scroll view's
 * reset and offset happen once per instance.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class UIShop : UIPage
{	
	#region Category Related Properties
	public GameObject ChestPage;
	public GameObject MoneyPage;
	public GameObject GemPage;
	
	#region Bg Related Properties
	public UISprite ChestButtonBG;
	public UISprite MoneyButtonBG;
	public UISprite GemButtonBG;
	/// <summary>
	/// Sprite names that SetButtonBg swaps in for the selected and unselected tab backgrounds.
	/// </summary>
	public const string OrangeName = "Button_diBuJuSeAnNiu";
	public const string BlackName = "Button_diBuHeiSeAnNiu";
	#endregion
	#endregion
	
	#region Button Names for Chests
	/// <summary>
	/// Each constant must equal the GameObject name of its button, since the handlers switch on the
	/// object's name. A button whose name matches none falls to the default case and does nothing.
	/// </summary>
	private const string AddMoney1 = "AddMoney1";
	private const string AddMoney2 = "AddMoney2";
	private const string AddMoney3 = "AddMoney3";
	private const string AddMoney4 = "AddMoney4";
	private const string AddMoney5 = "AddMoney5";
	private const string AddMoney6 = "AddMoney6";
	
	private const string AddGem1 = "AddGem1";
	private const string AddGem2 = "AddGem2";
	private const string AddGem3 = "AddGem3";
	private const string AddGem4 = "AddGem4";
	private const string AddGem5 = "AddGem5";
	private const string AddGem6 = "AddGem6";
	
	private const string AddChest1 = "AddChest1";
	private const string AddChest2 = "AddChest2";
	private const string AddChest3 = "AddChest3";
	private const string AddChest4 = "AddChest4";
	private const string AddChest5 = "AddChest5";
	private const string AddChest6 = "AddChest6";
	
	private const string BuyChest1 = "BuyChest1";
	private const string BuyChest2 = "BuyChest2";
	private const string BuyChest3 = "BuyChest3";
	
	private const string BuySale1 = "BuySale1";
	private const string BuySale2 = "BuySale2";
	private const string BuySale3 = "BuySale3";
	#endregion

	public UIShop()
	{
	}
	
	void Awake()
	{
		// Starts at the money tab; Show overwrites this from GameData before any tab is drawn.
		NowItemMode = 0;
	}
	
	#region GUI skin during runtime
	public override void Show()
	{
		base.Show();
		
		// Stored before the switch so that a later OpenPage for the same tab returns early instead
		// of redrawing it.
		NowItemMode = GameData.StoreItemMode;
		
		// All three pages are hidden first. A StoreItemMode outside 0 to 2 therefore leaves the
		// shop with no page open and the tab sprites unchanged.
		InternalCloseAllPage();
		
		switch( NowItemMode )
		{
		case 0:
			MoneyPage.SetActiveRecursively(true);
			SetButtonBg( MoneyButtonBG , true );
			SetButtonBg( GemButtonBG , false );
			SetButtonBg( ChestButtonBG , false );
			break;
		case 1:
			GemPage.SetActiveRecursively(true);
			SetButtonBg( MoneyButtonBG , false );
			SetButtonBg( GemButtonBG , true );
			SetButtonBg( ChestButtonBG , false );
			break;
		case 2:
			ChestPage.SetActiveRecursively(true);
			// Only the first chest tab display per instance clears bought or expired packs here;
			// later Show calls keep whatever is left. The grid is then repositioned, and the
			// scroll view is reset and shifted by ScrollInitPos, -275 along x.
			if( ! isInit ) 
			{
				// The beginner pack goes if it was bought or once the current local time is past
				// SaleEndDate; the other two packs go only when bought.
				if( PlayerData.Instance.BeginnerPackPurchased || DateTime.Now > PlayerData.Instance.SaleEndDate )
				{
					if( BeginnerPack != null )
					{
						Destroy( BeginnerPack );
					}
				}
				if( PlayerData.Instance.ToolsPackPurchased )
				{
					if( ToolsPack != null )
					{
						Destroy( ToolsPack );
					}
				}
				if( PlayerData.Instance.UpgradePackPurchased )
				{
					if( UpgradePack != null )
					{
						Destroy( UpgradePack );
					}
				}	
				ChestGrid.Reposition();
				ChestScrollView.ResetPosition();
				ChestScrollView.MoveRelative( ScrollInitPos );
				isInit = true;
			}
			SetButtonBg( MoneyButtonBG , false );
			SetButtonBg( GemButtonBG , false );
			SetButtonBg( ChestButtonBG , true );
			break;
		default:
			break;
		}
	}
	
	public override void Hide()
	{
		base.Hide();
	}
	
	private void InternalCloseAllPage()
	{
		ChestPage.SetActiveRecursively(false);
		MoneyPage.SetActiveRecursively(false);
		GemPage.SetActiveRecursively(false);
	}
	
	public int NowItemMode;
	
	public void OpenMoneyPage()
	{
		AudioController.instance.play( AudioType.Click );
		OpenPage(0);
	}
	
	public void OpenGemPage()
	{
		AudioController.instance.play( AudioType.Click );
		OpenPage(1);
	}
	
	public void OpenChestPage()
	{
		AudioController.instance.play( AudioType.Click );
		OpenPage(2);
	}
	
	/// <summary>
	/// Returns at once when the requested tab is already open, so pressing the current tab does
	/// nothing, not even a redraw. NowItemMode is updated only after the switch, and it is still
	/// set for an index outside 0 to 2, with every page hidden.
	/// </summary>
	private void OpenPage( int index )
	{
		if( index == NowItemMode )
			return;

		InternalCloseAllPage();

		switch( index )
		{
		case 0:
			MoneyPage.SetActiveRecursively(true);
			SetButtonBg( MoneyButtonBG , true );
			SetButtonBg( GemButtonBG , false );
			SetButtonBg( ChestButtonBG , false );
			break;
		case 1:
			GemPage.SetActiveRecursively(true);
			SetButtonBg( MoneyButtonBG , false );
			SetButtonBg( GemButtonBG , true );
			SetButtonBg( ChestButtonBG , false );
			break;
		case 2:
			// The scroll reset and offset run only if Show has not already done them for this
			// instance.
			if( ! isInit )
			{
				ChestScrollView.ResetPosition();
				ChestScrollView.MoveRelative( ScrollInitPos );
				isInit = true;
			}
			ChestPage.SetActiveRecursively(true);
			SetButtonBg( MoneyButtonBG , false );
			SetButtonBg( GemButtonBG , false );
			SetButtonBg( ChestButtonBG , true );
			// Unlike Show, this path removes the beginner pack through DestroySale, which also
			// hides and re-shows the chest page. The other packs are destroyed directly.
			if( PlayerData.Instance.BeginnerPackPurchased || DateTime.Now > PlayerData.Instance.SaleEndDate )
			{
				if( BeginnerPack != null )
				{
					DestroySale( Platform.BegineerPackPurchaseIndex );
				}
			}
			if( PlayerData.Instance.ToolsPackPurchased )
			{
				if( ToolsPack != null )
				{
					Destroy( ToolsPack );
				}
			}
			if( PlayerData.Instance.UpgradePackPurchased )
			{
				if( UpgradePack != null )
				{
					Destroy( UpgradePack );
				}
			}
			ChestGrid.Reposition();
			break;
		default:
			break;
		}
		
		NowItemMode = index;
	}
	
	private void SetButtonBg( UISprite buttonBg , bool isNowActive )
	{
		if( isNowActive )
			buttonBg.spriteName = OrangeName;
		else
			buttonBg.spriteName = BlackName;
	}
	#endregion
	
	#region BuyOrGo
	/// <summary>
	/// AddMoney1 to AddMoney6 map to Platform.coinSkus entries 6 to 11, so AddMoney3 buys
	/// coinSkus[8]; AddGem uses entries 0 to 5 the same way. The top bar counts are refreshed right
	/// after the Billing call, whichever name was matched.
	/// </summary>
	public void AddMoney( GameObject Obj )
	{
		AudioController.instance.play( AudioType.Click );
		switch( Obj.name )
		{
		case AddMoney1:
			Platform.Billing(Platform.coinSkus[6]);
			break;
		case AddMoney2:
			Platform.Billing(Platform.coinSkus[7]);
			break;
		case AddMoney3:
			Platform.Billing(Platform.coinSkus[8]);
			break;
		case AddMoney4:
			Platform.Billing(Platform.coinSkus[9]);
			break;
		case AddMoney5:
			Platform.Billing(Platform.coinSkus[10]);
			break;
		case AddMoney6:
			Platform.Billing(Platform.coinSkus[11]);
			break;
		default:
			break;
		}
		
		UIMainMenuController.instance.TopBar.UpdatePlayerItemNum();
	}
	
	public void AddGem( GameObject Obj )
	{
		AudioController.instance.play( AudioType.Click );
		switch( Obj.name )
		{
		case AddGem1:
			Platform.Billing(Platform.coinSkus[0]);
			break;
		case AddGem2:
			Platform.Billing(Platform.coinSkus[1]);
			break;
		case AddGem3:
			Platform.Billing(Platform.coinSkus[2]);
			break;
		case AddGem4:
			Platform.Billing(Platform.coinSkus[3]);
			break;
		case AddGem5:
			Platform.Billing(Platform.coinSkus[4]);
			break;
		case AddGem6:
			Platform.Billing(Platform.coinSkus[5]);
			break;
		default:
			break;
		}
		UIMainMenuController.instance.TopBar.UpdatePlayerItemNum();
	}
	
	/// <summary>
	/// Chest 1 is paid in gold (GetGold). Chests 2 and 3 are paid in the currency read by GetCoin,
	/// reported as Gem when the player is short.
	/// </summary>
	private int chest1cost = 2000;
	private int chest2cost = 10;
	private int chest3cost = 25;
	/// <summary>
	/// GameData.ChestType is set before the price check, so it changes even when the purchase
	/// fails. With 1500 gold, BuyChest1 sees 1500 &lt; 2000, shows the NotEnough window with Money
	/// and returns without charging. With 2500 gold it sets gold to 500, counts one more chest 1
	/// opened and opens the Lottery menu.
	/// </summary>
	public void BuyChest( GameObject Obj )
	{
		AudioController.instance.play( AudioType.Click );
		switch( Obj.name )
		{
		case BuyChest1:
			GameData.ChestType = 1;
			if( PlayerData.Instance.GetGold() < chest1cost )
			{
				GameData.NEType = NotEnoughType.Money;
				UIMainMenuController.instance.ShowSecondLayerWindow( SecondLayerState.NotEnough );
				return;
			}
			else
			{
				Platform.Flurry_LotteryChest(1);
				PlayerData.Instance.SetGold( PlayerData.Instance.GetGold() - chest1cost );
				
				PlayerData.Instance.SetChest1Opened(PlayerData.Instance.GetChest1Opened() + 1);
				UIMainMenuController.instance.ShowMenu( MainMenuState.Lottery );
			}
			break;
		case BuyChest2:
			GameData.ChestType = 2;
			if( PlayerData.Instance.GetCoin() < chest2cost )
			{
				GameData.NEType = NotEnoughType.Gem;
				UIMainMenuController.instance.ShowSecondLayerWindow( SecondLayerState.NotEnough );
				return;
			}
			else
			{
				Platform.Flurry_LotteryChest(2);
				PlayerData.Instance.SetCoin( PlayerData.Instance.GetCoin() - chest2cost );
				
				PlayerData.Instance.SetChest2Opened(PlayerData.Instance.GetChest2Opened() + 1);
				UIMainMenuController.instance.ShowMenu( MainMenuState.Lottery );
			}
			break;
		case BuyChest3:
			GameData.ChestType = 3;
			if( PlayerData.Instance.GetCoin() < chest3cost )
			{
				GameData.NEType = NotEnoughType.Gem;
				UIMainMenuController.instance.ShowSecondLayerWindow( SecondLayerState.NotEnough );
				return;
			}
			else
			{
				Platform.Flurry_LotteryChest(3);
				PlayerData.Instance.SetCoin( PlayerData.Instance.GetCoin() - chest3cost );
				
				PlayerData.Instance.SetChest3Opened(PlayerData.Instance.GetChest3Opened() + 1);
				UIMainMenuController.instance.ShowMenu( MainMenuState.Lottery );
			}
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Only records the chosen pack in GameData.SaType and opens the Sale window; no purchase
	/// happens here.
	/// </summary>
	public void BuySale( GameObject obj )
	{
		AudioController.instance.play( AudioType.Click );
		
		switch( obj.name )
		{
		case BuySale1:
			GameData.SaType = SaleType.BeginnerPack;
			UIMainMenuController.instance.ShowSecondLayerWindow( SecondLayerState.Sale );
			break;
		case BuySale2:
			GameData.SaType = SaleType.ToolsPack;
			UIMainMenuController.instance.ShowSecondLayerWindow( SecondLayerState.Sale );
			break;
		case BuySale3:
			GameData.SaType = SaleType.UpgradePack;
			UIMainMenuController.instance.ShowSecondLayerWindow( SecondLayerState.Sale );
			break;
		default:
			break;
		}
	}
	#endregion
	
	#region GoToOpen
	/// <summary>
	/// Opens a chest the player already owns. The name is split at every 't' and the second piece
	/// is parsed, so a name such as "Chest2" gives "2". Fewer than two pieces returns quietly,
	/// while a second piece that is not a whole number makes int.Parse throw. With a stock of 0
	/// nothing happens; otherwise one chest is taken from stock, its opened count rises and the
	/// Lottery menu opens.
	/// </summary>
	public void GoToChestOpenScene( GameObject obj )
	{
		string[] words = obj.name.Split('t');
		int chestCount = 0;
		if( words.Length < 2 )
			return;
		
		switch( int.Parse( words[ 1 ] ) )
		{
		case 1:
			chestCount = PlayerData.Instance.GetChest1 ();
			if(chestCount >= 1)
			{
				PlayerData.Instance.SetChest1(chestCount-1);
				
				PlayerData.Instance.SetChest1Opened(PlayerData.Instance.GetChest1Opened() + 1);
				GameData.ChestType = 1;
				UIMainMenuController.instance.ShowMenu( MainMenuState.Lottery );
			}
			break;
		case 2:
			chestCount = PlayerData.Instance.GetChest2 ();
			if(chestCount >= 1)
			{
				PlayerData.Instance.SetChest2(chestCount-1);
				
				PlayerData.Instance.SetChest2Opened(PlayerData.Instance.GetChest2Opened() + 1);
				GameData.ChestType = 2;
				UIMainMenuController.instance.ShowMenu( MainMenuState.Lottery );
			}
			break;
		case 3:
			chestCount = PlayerData.Instance.GetChest3 ();
			if(chestCount >= 1)
			{
				PlayerData.Instance.SetChest3(chestCount-1);
				
				PlayerData.Instance.SetChest3Opened(PlayerData.Instance.GetChest3Opened() + 1);
				GameData.ChestType = 3;
				UIMainMenuController.instance.ShowMenu( MainMenuState.Lottery );
			}
			break;
		default:
			break;
		}
	}
	#endregion
	
	#region Prev Next button
	/// <summary>
	/// Goes forward to level select rather than back to the previous menu.
	/// </summary>
	public void NextPressed ()
	{
		AudioController.instance.play( AudioType.Click );
		UIMainMenuController.instance.ShowMenu( MainMenuState.LevelSelect );
	}
	#endregion
	
	#region Sale

	public GameObject BeginnerPack;
	public GameObject ToolsPack;
	public UIGrid ChestGrid;
	public UIScrollView ChestScrollView;
	
	/// <summary>
	/// Removes the pack matching a Platform purchase index; an unknown index destroys nothing but
	/// still runs the refresh. The chest page is hidden, and 0.05 seconds later DelayedRefresh
	/// re-enables it and repositions the grid. By then Unity's Destroy, which acts at the end of
	/// the frame, has removed the object.
	/// </summary>
	public void DestroySale( int index )
	{
		if( index == Platform.BegineerPackPurchaseIndex )
		{
			Destroy( BeginnerPack );
		}
		else if( index == Platform.ToolsPackPurchaseIndex )
		{
			Destroy( ToolsPack );
		}
		else if( index == Platform.UpgradePackPurchaseIndex )
		{
			Destroy( UpgradePack );
		}
		
		NGUITools.SetActive( ChestPage , false );
		
		// Invoke finds the method by its name string, so renaming DelayedRefresh breaks this call
		// without a compile error.
		this.Invoke( "DelayedRefresh" , 0.05f );
	}
	
	void DelayedRefresh()
	{
		NGUITools.SetActive( ChestPage , true );
		ChestGrid.Reposition();
	}

	/// <summary>
	/// Set once the chest scroll view has been reset and never cleared, so later openings keep the
	/// scroll position.
	/// </summary>
	private bool isInit = false;
	/// <summary>
	/// Offset applied to the chest scroll view right after each reset.
	/// </summary>
	private Vector3 ScrollInitPos = new Vector3( -275f , 0f , 0f );
	public GameObject UpgradePack;
	
	#endregion
}
