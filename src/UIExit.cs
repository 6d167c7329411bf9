/*
 * Exit confirmation page that requests a small full-screen ad on Show and picks one of two
 * layouts. Its buttons then quit the app, return to the title menu or open more games.
 */
using UnityEngine;

public class UIExit : UIPage
{
	public bool FeatureViewShowed;
	
	public UILabel Title;
	public UIButton Yes;
	public UIButton No;
	public UIButton MoreGames;
	public UISprite RedPoint;
	
	/// <summary>
	/// Spread layout: the title sits higher and the buttons lower than in the compact Last
	/// positions, leaving room between them for the ad.
	/// </summary>
	private Vector3 TitleInitPos = new Vector3(5f, 177f, 0f);
	private Vector3 YesInitPos = new Vector3(-130f, -172f, 0f);
	private Vector3 NoInitPos = new Vector3(130f, -172f, 0f);
	private Vector3 MoreGamesInitPos = new Vector3(0f, -172f, 0f);
	
	private Vector3 TitleLastPos = new Vector3(5f, 75f, 0f);
	private Vector3 YesLastPos = new Vector3(-144f, -26f, 0f);
	private Vector3 NoLastPos = new Vector3(144f, -26f, 0f);
	private Vector3 MoreGamesLastPos = new Vector3(0f, -26f, 0f);
	
	public override void Show()
    {
        base.Show();
		
		Platform.ShowFullScreenExitSmall();
		
		SetToHaveAdPos();
		// The compact layout replaces the spread one unless the rate prompt has already appeared,
		// ads are not removed and the small ad is ready.
		if(PlayerData.Instance.RatePoped == false || Platform.IsAdsFree() || !Platform.IsFullScreenSmallReady())
		{
			SetToNoAdPos();
		}
		
		// The red point stays hidden once MoreGamePressed has stored the click in PlayerData.
		if(PlayerData.Instance.MoreGamesClicked == true)
		{
			NGUITools.SetActive(RedPoint.gameObject, false);
		}
    }
	
	public void SetToHaveAdPos()
	{
		Title.transform.localPosition = TitleInitPos;
		Yes.transform.localPosition = YesInitPos;
		No.transform.localPosition = NoInitPos;
		MoreGames.transform.localPosition = MoreGamesInitPos;
	}
	
	public void SetToNoAdPos()
	{
		Title.transform.localPosition = TitleLastPos;
		Yes.transform.localPosition = YesLastPos;
		No.transform.localPosition = NoLastPos;
		MoreGames.transform.localPosition = MoreGamesLastPos;
	}
	
	public void YesPressed()
	{
		AudioController.instance.play(AudioType.Click);
		// The notification alarm and the first-in flag are set before Application.Quit ends the
		// app.
		Platform.SetNotificationAlarm();
		PlayerData.Instance.SetFirstIn(false);
		Application.Quit();
	}
	
	public void NoPressed()
	{
		AudioController.instance.play(AudioType.Click);
		// Hides the ad requested in Show before going back to the title menu.
		Platform.HideFullScreenSmall();		
		UIMainMenuController.instance.ShowMenu(MainMenuState.Title);
	}
	
	public void MoreGamePressed()
	{
		AudioController.instance.play(AudioType.Click);
		Platform.ShowMoreGames();
		
		PlayerData.Instance.SetMoreGamesClicked(true);
		NGUITools.SetActive(RedPoint.gameObject, false);
	}
}
