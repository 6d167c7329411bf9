/*
 * Credits page with a hidden extra. On a device passing GlobalDefine.IsGoodPhone, pressing names
 * colors them green one by one. Once there have been as many presses as names, it opens
 * BrickCarZone and sets GameData.InPaintEgg until the zone or page is closed.
 */
using UnityEngine;

public class UIStaff : UIPage {
	private int namepressedtime;
	public UILabel[] Names;
	public BrickCar BrickCarZone;
	
	private bool BrickCarZoneShowed;

	public override void Show () {
		foreach (UILabel name in Names) 
		{
			name.color = Color.white;
		}
		base.Show();
		namepressedtime = 0;
		BrickCarZoneShowed = false;
		BrickCarZone.gameObject.SetActiveRecursively(false);
	}
	
	public void ClosePressed()
	{
		GameData.InPaintEgg = false;
		UIMainMenuController.instance.Back();
	}
	
	public void CloseBrickZone()
	{
		BrickCarZone.gameObject.SetActiveRecursively(false);
		GameData.InPaintEgg = false;
		if(UIMainMenuController.instance!=null && UIMainMenuController.instance.NowState == MainMenuState.LevelSelect)
		{
			Platform.ShowFeatureView();
		}
	}
	
	public void NamePressed()
	{
		if(!GlobalDefine.IsGoodPhone())
			return ;
		
		// With 4 names, presses 1 to 3 color labels 0 to 2, and press 4 colors label 3 and opens
		// the zone once. The counter is clamped, so further presses recolor only the last label.
		namepressedtime++;
		if(namepressedtime >= Names.Length)
		{
			namepressedtime = Names.Length;	
			if(!BrickCarZoneShowed)
			{
				BrickCarZoneShowed = true;
				BrickCarZone.gameObject.SetActiveRecursively(true);
				BrickCarZone.Init();
				Platform.Flurry_PaintEgg();
				Platform.HideFeatureView();
				GameData.InPaintEgg = true;
			}
		}
		Names[namepressedtime-1].color = Color.green;
	}
}
