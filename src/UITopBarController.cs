/*
 * Chooses which top bar, if any, is shown for each main menu state. Index -1 means no bar, and
 * ShowBar and HideBar return early for it. NowTopBarIndex remembers the bar shown so that Lottery
 * and Exit can hide it.
 */
using UnityEngine;
using DG.Tweening;

public class UITopBarController:MonoBehaviour
{
	public UITopBarNew[] TopBars;
	public GameObject BackButton;
	public GameObject BackButtonFilling;
	
	private int NowTopBarIndex;
	
	//bar initPos parameters
	private Vector3 OutOfScreenPos = new Vector3(0,1000,0);

	void Awake()
	{
		NowTopBarIndex = 0;
	}
	
	public void Show( MainMenuState mstate )
	{
		 switch( mstate )
		 {
		 // Title keeps bar 0 but hides the back button, showing BackButtonFilling in its place;
		 // the other menu states below show the back button instead.
		 case MainMenuState.Title :

			NowTopBarIndex = 0;
			ShowBar(NowTopBarIndex);
		 
			NGUITools.SetActive( BackButton, false );
		 	NGUITools.SetActive( BackButtonFilling, true );
		 	break;
		 case MainMenuState.Upgrade :
		 	NowTopBarIndex = 0;
		 	ShowBar(NowTopBarIndex);
		 	
		 	NGUITools.SetActive( BackButton, true );
		 	NGUITools.SetActive( BackButtonFilling, false );
		 	break;
		 case MainMenuState.LevelSelect :

			NowTopBarIndex = 0;
			ShowBar(NowTopBarIndex);
		 	
		 	NGUITools.SetActive( BackButton, true );
		 	NGUITools.SetActive( BackButtonFilling, false );
		 	break;
		 case MainMenuState.CarSelect :
		 	NowTopBarIndex = 0;
		 	ShowBar(NowTopBarIndex);
		 	
		 	NGUITools.SetActive( BackButton, true );
		 	NGUITools.SetActive( BackButtonFilling, false );
		 	break;
		 case MainMenuState.Shop :
		 	NowTopBarIndex = 0;
		 	ShowBar(NowTopBarIndex);
		 	
		 	NGUITools.SetActive( BackButton, true );
		 	NGUITools.SetActive( BackButtonFilling, false );
		 	break;
		 // Lottery and Exit hide the current bar and set -1, so ShowBar then does nothing. A later
		 // menu state shows bar 0 again without hiding anything first.
		 case MainMenuState.Lottery :
		 	HideBar(NowTopBarIndex);
		 	
		 	NowTopBarIndex = -1;
		 	ShowBar(NowTopBarIndex);
		 	break;
		 case MainMenuState.Exit :
		 	HideBar(NowTopBarIndex);
		 	
		 	NowTopBarIndex = -1;
		 	ShowBar(NowTopBarIndex);
		 	break;
		 // Any other state leaves the bars and back button as they were.
		 default:
		 	break;
		 }
	}
	
	//--------------------------------------------------
	private void HideBar( int index )
	{
		if( index == -1 )
			return;
		TopBars[ index ].Hide();
	}
	
	private void ShowBar( int index )
	{
		if( index == -1 )
			return;
		TopBars[ index ].Show();
	}
	
	//--------------------------------------------------
	public void UpdatePlayerItemNum()
	{
		// Refreshes every bar, hidden ones included, not only the one currently shown.
		for( int i = 0; i < TopBars.Length; i++ )
		{
			TopBars[ i ].UpdateDataNum();
		}
	}
}
