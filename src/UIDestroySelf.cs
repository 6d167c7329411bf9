/*
 * A state whose Enter only asks UIStateManager to run "StartGame" with -1 and no argument. It
 * registers no click handler, and its Exit does nothing.
 */
using UnityEngine;


public class UIDestroySelf : UINormalState
{
	
	public static string StateName = "UIDestroySelf";
	

	public UILabel textDestroy;


	public void OnButtonClick(string buttonName, int buttonId)
	{
	}

	public override string Key ()
	{
		return StateName;
	}
	
	public override void Enter (UIState preState, bool isBack, params object[] objects)
	{
		Singleton <UIStateManager>.Instance.RunFunction ("StartGame", -1, null);
	}
	
	public override void Exit (UIState nextState, bool isBack, params object[] objects)
	{
	}

}
