/*
 * Title menu whose buttons play a click and ask UIMainMenuController for the next menu. The
 * more-games red dot stays visible until PlayerData records a more-games click, which MoreGame
 * both stores and applies at once.
 */
using UnityEngine;

public class UITitle : UIPage 
{
	public UISprite RedPoint;

	public override void Show ()
	{
		base.Show ();
		
		if( PlayerData.Instance.MoreGamesClicked )
		{
			NGUITools.SetActive( RedPoint.gameObject , false );
		}
	}
	
	public void GoToLevelSelect()
	{
		AudioController.instance.play( AudioType.Click );
		UIMainMenuController.instance.ShowMenu( MainMenuState.LevelSelect );
	}
	
	public void GoToCarSelect()
	{
		AudioController.instance.play( AudioType.Click );
		UIMainMenuController.instance.ShowMenu( MainMenuState.CarSelect );
	}
	
	public void GoToShop()
	{
		AudioController.instance.play( AudioType.Click );
		UIMainMenuController.instance.ShowMenu( MainMenuState.Shop );
	}
	
	public void MoreGame()
	{
		AudioController.instance.play( AudioType.Click );
		
		Platform.ShowMoreGames();
		
		PlayerData.Instance.SetMoreGamesClicked(true);
		NGUITools.SetActive( RedPoint.gameObject , false );
	}
	
	/// <summary>
	/// Erases every stored PlayerPrefs key at once; nothing on the page is refreshed afterwards.
	/// </summary>
	public void DeleteAllData()
	{
		PlayerPrefs.DeleteAll();
	}
	
	public void FanPressed()
	{
		UIMainMenuController.instance.FanButtonPressed();
	}
}
