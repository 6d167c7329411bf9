/*
 * Runs the in-race HUD page. It draws and gates the on-screen driving controls, shows drift, score
 * and elimination readouts and the countdown timer, and forwards water and mud effects to their
 * managers. A control is hidden by deactivating its object with NGUITools.SetActive. It is made
 * untouchable by clearing UIButton.isEnabled or disabling the XButton's BoxCollider, so each
 * Show/Hide and Enable/Disable pair changes a different state. Under ControlType.Gear1 the steer
 * buttons are drawn. Button presses go to the GameScene component on UIStateManager.Instance, and
 * short-lived labels hide themselves through Invoke timers.
 */
using UnityEngine;

public class UIInGame : UIPage
{
	public UIButton PauseButton;
	public UIButton CamButton;
	public UIButton NitroButtonL;
	public UIButton NitroButtonR;
	
	public UISprite NitroL;
	public UISprite NitroR;

	public XButton SteerL;
	public XButton SteerR;
	
	public XButton BrakeL;
	public XButton BrakeR;
	
	public GameObject ControlButtonRoot;
	
	public UILabel Speed;
	public UILabel currentround;
	public UILabel currentrank;
	public UILabel totaltimeminute;
	public UILabel totaltimesecond;
	public UILabel totalround;
	public UILabel totalrank;
	public UISprite nitropercent;
	public GameObject Parts3D;
	
	
	
	public UILabel DriftDis;
	public UISprite DriftTex;
	public UISprite WrongWay;
	public UILabel ScoreLabel;
	public UILabel Score;
	public UILabel ThisTimeGetScore;
	
	
	public UILabel EliminationInfo;
	
	private bool watershowing = false;
	public WaterManager wm;
	public MudManager mm;
	
	private string Add = "+";
	private string Minus = "-";
	
	/// <summary>
	/// Seconds the per-event score delta stays visible before HideThisTimeScore runs.
	/// </summary>
	private float thistimescoreshowtime = 2;
	
	private string KnockOutInfo = " OUT";
	/// <summary>
	/// Seconds an elimination message stays up before HideEliminationInfo runs.
	/// </summary>
	private float knockoutinfoshowtime = 2;
	
	/// <summary>
	/// Static, so one value is shared by every instance of this page and persists while the page is
	/// hidden.
	/// </summary>
	public static MatchType NowMatchType;
	
	/// <summary>
	/// Plays the click sound first, then calls the GameScene component on the UIStateManager
	/// singleton's object. PausePressed and BackCamPressed follow the same pattern.
	/// </summary>
	public void ResetPressed(){
		AudioController.instance.play(AudioType.Click);
		UIStateManager.Instance.GetComponent<GameScene>().ResetPlayerCar();
	}
	
	public void PausePressed(){
		AudioController.instance.play(AudioType.Click);
		UIStateManager.Instance.GetComponent<GameScene>().GamePause();
	}
	
	public void BackCamPressed(){
		AudioController.instance.play(AudioType.Click);
		UIStateManager.Instance.GetComponent<GameScene>().ChangeCam();
	}
	
	/// <summary>
	/// Only the sprites are toggled here. The steer GameObjects and their colliders are left as
	/// they are, so this changes the graphic and not whether the buttons take touches.
	/// </summary>
	public void AdjustToControlType(){
		if(GamePreferences.Instance.ControlType == ControlType.Gear1){
			SteerL.GetComponent<UISprite>().enabled = true;
			SteerR.GetComponent<UISprite>().enabled = true;
		}else{
			SteerL.GetComponent<UISprite>().enabled = false;
			SteerR.GetComponent<UISprite>().enabled = false;
		}
	}
	
	/// <summary>
	/// Steer visibility is reapplied on each show, so a control-type change made while the page was
	/// hidden takes effect.
	/// </summary>
	public override void Show()
	{
		Parts3D.SetActiveRecursively(true);
		base.Show ();
		
		AdjustToControlType();
	}
	
	public override void Hide ()
	{
		Parts3D.SetActiveRecursively(false);
		base.Hide();
	}	
	
	public void SetDriftDisText(int dis){
		DriftDis.text = dis.ToString();
	}
	
	public void ShowDriftDis(){
		NGUITools.SetActive(DriftDis.gameObject, true);
		NGUITools.SetActive(DriftTex.gameObject, true);
	}
	
	public void HideDriftDis(){
		NGUITools.SetActive(DriftDis.gameObject, false);
		NGUITools.SetActive(DriftTex.gameObject, false);
	}
	
	/// <summary>
	/// The controls stay drawn but ignore touches. UIButtons get isEnabled false and XButtons lose
	/// their BoxCollider. EnableAllButton reverses exactly these eight settings.
	/// </summary>
	public void DisableAllButton(){
		PauseButton.isEnabled = false;
		CamButton.isEnabled = false;
		NitroButtonL.isEnabled = false;
		NitroButtonR.isEnabled = false;
		
		SteerL.GetComponent<BoxCollider>().enabled = false;
		SteerR.GetComponent<BoxCollider>().enabled = false;
		BrakeL.GetComponent<BoxCollider>().enabled = false;
		BrakeR.GetComponent<BoxCollider>().enabled = false;
	}
	
	/// <summary>
	/// Deactivates every control object, including the steer buttons, whatever the control type.
	/// </summary>
	public void HideAllButton(){
		NGUITools.SetActive(PauseButton.gameObject, false);
		NGUITools.SetActive(CamButton.gameObject, false);
		NGUITools.SetActive(NitroButtonL.gameObject, false);
		NGUITools.SetActive(NitroButtonR.gameObject, false);
		NGUITools.SetActive(SteerL.gameObject, false);
		NGUITools.SetActive(SteerR.gameObject, false);
		NGUITools.SetActive(BrakeL.gameObject, false);
		NGUITools.SetActive(BrakeR.gameObject, false);
	}
	
	/// <summary>
	/// Steer buttons return only under Gear1, while the other buttons always come back. Colliders
	/// turned off by DisableAllButton stay off.
	/// </summary>
	public void ShowAllButton(){
		NGUITools.SetActive(PauseButton.gameObject, true);
		NGUITools.SetActive(CamButton.gameObject, true);
		NGUITools.SetActive(NitroButtonL.gameObject, true);
		NGUITools.SetActive(NitroButtonR.gameObject, true);
		if(GamePreferences.Instance.ControlType == ControlType.Gear1){
			NGUITools.SetActive(SteerL.gameObject, true);
			NGUITools.SetActive(SteerR.gameObject, true);
		}
		NGUITools.SetActive(BrakeL.gameObject, true);
		NGUITools.SetActive(BrakeR.gameObject, true);
	}
	
	public void ShowSteerButton(){
		NGUITools.SetActive(SteerL.gameObject, true);
		NGUITools.SetActive(SteerR.gameObject, true);
	}
	
	public void HideBrakeButton(){
		NGUITools.SetActive(BrakeL.gameObject, false);
		NGUITools.SetActive(BrakeR.gameObject, false);
	}
	
	/// <summary>
	/// Unlike the other Show methods, this also re-enables both brake colliders. A brake left
	/// untouchable by SetDriftButtonStatus or DisableAllButton therefore becomes pressable again.
	/// </summary>
	public void ShowBrakeButton(){
		NGUITools.SetActive(BrakeL.gameObject, true);
		NGUITools.SetActive(BrakeR.gameObject, true);
		BrakeL.GetComponent<BoxCollider>().enabled = true;
		BrakeR.GetComponent<BoxCollider>().enabled = true;
	}
	
	public void EnableSteerButton(){
		SteerL.GetComponent<BoxCollider>().enabled = true;
		SteerR.GetComponent<BoxCollider>().enabled = true;
	}
	
	public void ShowNitroButton(){
		NGUITools.SetActive(NitroButtonL.gameObject, true);
		NGUITools.SetActive(NitroButtonR.gameObject, true);
	}
	
	public void ShowOtherButton(){
		NGUITools.SetActive(PauseButton.gameObject, true);
		NGUITools.SetActive(CamButton.gameObject, true);
	}
	
	public void EnableAllButton(){
		PauseButton.isEnabled = true;
		CamButton.isEnabled = true;
		NitroButtonL.isEnabled = true;
		NitroButtonR.isEnabled = true;
		SteerL.GetComponent<BoxCollider>().enabled = true;
		SteerR.GetComponent<BoxCollider>().enabled = true;
		BrakeL.GetComponent<BoxCollider>().enabled = true;
		BrakeR.GetComponent<BoxCollider>().enabled = true;
	}
	
	/// <summary>
	/// First turn step of the tutorial: nitro is hidden. Under Gear1 both steer buttons are drawn
	/// but only SteerL takes touches. Otherwise they are hidden with both colliders on.
	/// </summary>
	public void SetSteer1ButtonStatus(){
		NGUITools.SetActive(NitroButtonL.gameObject, false);
		NGUITools.SetActive(NitroButtonR.gameObject, false);
		if(GamePreferences.Instance.ControlType == ControlType.Gear1){
			NGUITools.SetActive(SteerL.gameObject, true);
			NGUITools.SetActive(SteerR.gameObject, true);
			SteerL.GetComponent<BoxCollider>().enabled = true;
			SteerR.GetComponent<BoxCollider>().enabled = false;
		}else{
			NGUITools.SetActive(SteerL.gameObject, false);
			NGUITools.SetActive(SteerR.gameObject, false);
			SteerL.GetComponent<BoxCollider>().enabled = true;
			SteerR.GetComponent<BoxCollider>().enabled = true;
		}
	}
	
	/// <summary>
	/// Mirror of SetSteer1ButtonStatus with the sides swapped: under Gear1 only SteerR takes
	/// touches.
	/// </summary>
	public void SetSteer2ButtonStatus(){
		NGUITools.SetActive(NitroButtonL.gameObject, false);
		NGUITools.SetActive(NitroButtonR.gameObject, false);
		if(GamePreferences.Instance.ControlType == ControlType.Gear1){
			NGUITools.SetActive(SteerL.gameObject, true);
			NGUITools.SetActive(SteerR.gameObject, true);
			SteerL.GetComponent<BoxCollider>().enabled = false;
			SteerR.GetComponent<BoxCollider>().enabled = true;
		}else{
			NGUITools.SetActive(SteerL.gameObject, false);
			NGUITools.SetActive(SteerR.gameObject, false);
			SteerL.GetComponent<BoxCollider>().enabled = true;
			SteerR.GetComponent<BoxCollider>().enabled = true;
		}
	}
	
	/// <summary>
	/// Nitro step of the tutorial: brings the nitro buttons back and enables both steer colliders
	/// whatever the control type.
	/// </summary>
	public void SetNitroButtonStatus(){
		NGUITools.SetActive(NitroButtonL.gameObject, true);
		NGUITools.SetActive(NitroButtonR.gameObject, true);
		if(GamePreferences.Instance.ControlType == ControlType.Gear1){
			NGUITools.SetActive(SteerL.gameObject, true);
			NGUITools.SetActive(SteerR.gameObject, true);
			SteerL.GetComponent<BoxCollider>().enabled = true;
			SteerR.GetComponent<BoxCollider>().enabled = true;
		}else{
			NGUITools.SetActive(SteerL.gameObject, false);
			NGUITools.SetActive(SteerR.gameObject, false);
			SteerL.GetComponent<BoxCollider>().enabled = true;
			SteerR.GetComponent<BoxCollider>().enabled = true;
		}
	}
	
	/// <summary>
	/// Drift step of the tutorial: only the SteerL and BrakeR colliders stay live. Visibility is
	/// not touched, only enabled state.
	/// </summary>
	public void SetDriftButtonStatus(){
		PauseButton.isEnabled = false;
		CamButton.isEnabled = false;
		NitroButtonL.isEnabled = false;
		NitroButtonR.isEnabled = false;
		SteerL.GetComponent<BoxCollider>().enabled = true;
		SteerR.GetComponent<BoxCollider>().enabled = false;
		BrakeL.GetComponent<BoxCollider>().enabled = false;
		BrakeR.GetComponent<BoxCollider>().enabled = true;
	}
	
	/// <summary>
	/// A TutorialType not listed falls through and leaves the buttons unchanged.
	/// </summary>
	public void SetInTutorialButtonStatus(TutorialType type){
		switch(type){
			case TutorialType.Turn1:
				SetSteer1ButtonStatus();
			break;
			case TutorialType.Turn2:
				SetSteer2ButtonStatus();
			break;
			case TutorialType.Nitro:
				SetNitroButtonStatus();
			break;
			case TutorialType.Drift:
				SetDriftButtonStatus();
			break;
		}
	}
	
	/// <summary>
	/// Checks the current active flag, so repeated calls only reach NGUITools.SetActive when the
	/// state actually changes.
	/// </summary>
	public void ShowWrongWay(){
		if(!WrongWay.gameObject.active){
			NGUITools.SetActive(WrongWay.gameObject, true);
		}
	}
		
	
	public void HideWrongWay(){
		if(WrongWay.gameObject.active){
			NGUITools.SetActive(WrongWay.gameObject, false);
		}
	}
	
	public void SetTotalRoundText(int totalroundnumber){
		if(totalround != null){
			// Concatenating with string.Empty gives the plain number, e.g. 3 becomes "3".
			totalround.text = string.Empty + totalroundnumber;
		}
	}
	
	public void SetTotalRankText(int totalranknumber){
		if(totalrank != null){
			totalrank.text = string.Empty + totalranknumber;
		}
	}
	
	public void ShowControlButtons(){
		NGUITools.SetActive(ControlButtonRoot, true);
	}
	
	public void HideControlButtons(){
		NGUITools.SetActive(ControlButtonRoot, false);
	}
	
	public void ShowScoreRelative(){
		NGUITools.SetActive(ScoreLabel.gameObject, true);
		NGUITools.SetActive(Score.gameObject, true);
	}
	
	public void HideScoreRelative(){
		NGUITools.SetActive(ScoreLabel.gameObject, false);
		NGUITools.SetActive(Score.gameObject, false);
		NGUITools.SetActive(ThisTimeGetScore.gameObject, false);
	}
	
	public void SetScoreText(int nowscore, int thistimescore){
		// Cancelling the pending hide first makes each new score restart the full two-second
		// display. Otherwise an earlier timer would cut it short.
		CancelInvoke("HideThisTimeScore");
		NGUITools.SetActive(ThisTimeGetScore.gameObject, true);
		// Positive deltas get a plus sign, so 50 shows "+50". Zero and negatives use ToString
		// as-is, so -20 shows "-20" and 0 shows "0".
		if(thistimescore > 0){
			ThisTimeGetScore.text = Add + thistimescore.ToString();
		}else{
			ThisTimeGetScore.text = thistimescore.ToString();
		}
		Score.text = nowscore.ToString();
		Invoke("HideThisTimeScore", thistimescoreshowtime);
	}
	
	/// <summary>
	/// Updates only the running total and leaves the delta label and its timer untouched.
	/// </summary>
	public void SetScoreText(int nowscore){
		Score.text = nowscore.ToString();
	}
	
	/// <summary>
	/// Called by name through Invoke and CancelInvoke strings, so renaming it breaks SetScoreText
	/// silently.
	/// </summary>
	private void HideThisTimeScore(){
		NGUITools.SetActive(ThisTimeGetScore.gameObject, false);
	}
	
	public void ShowEliminationRelative(){
		NGUITools.SetActive(EliminationInfo.gameObject, true);
	}
	
	public void HideEliminationRelative(){
		NGUITools.SetActive(EliminationInfo.gameObject, false);
	}
	
	/// <summary>
	/// Uses the same restartable timer pattern as SetScoreText. Passing "Racer2" shows "Racer2 OUT"
	/// for two seconds.
	/// </summary>
	public void SetEliminationInfo(string playername){
		CancelInvoke("HideEliminationInfo");
		NGUITools.SetActive(EliminationInfo.gameObject, true);
		EliminationInfo.text = playername + KnockOutInfo;
		Invoke("HideEliminationInfo", knockoutinfoshowtime);
	}
	
	public void HideEliminationInfo(){
		NGUITools.SetActive(EliminationInfo.gameObject, false);
	}
	
	public void HideDriftRelative(){
		NGUITools.SetActive(DriftTex.gameObject, false);
		NGUITools.SetActive(DriftDis.gameObject, false);
	}
	
	public void SetEliminationTime(float time){
		
		
		// Both time labels turn red when under five seconds remain.
		if(time < 5){
			totaltimeminute.color = Color.red;
			totaltimesecond.color = Color.red;
		}else{
			totaltimeminute.color = Color.white;
			totaltimesecond.color = Color.white;
		}		
		
		// The minute label is Utils.FormatTimeWithMinute of the whole seconds plus a dot. The
		// second label is the millisecond part padded to three digits. For example 3.25 gives 3250
		// % 1000 = 250, shown as "250", and 0.05 shows as about "050".
		totaltimeminute.text = Utils.FormatTimeWithMinute((int)time) + ".";
		totaltimesecond.text = string.Format("{0:d3}", (int)(((time * 1000) % 1000)));
	}
	
	public void StartShowWater()
	{
		watershowing = true;
		// Requires wm to be assigned. The effect itself runs in WaterManager.
		wm.StartShowWater();
	}
	
	public void IncreaseMud(){
		mm.IncreaseMud();
	}
	
	/// <summary>
	/// Passes the level straight to MudManager.SetInstantMud; IncreaseMud likewise only forwards to
	/// mm.
	/// </summary>
	public void InstantSetMud(float mud){
		mm.SetInstantMud(mud);
	}
	
	private string NitroCanSpriteName = "YouXiJieMian_tanQiBianSe";
	private string NitroCanNotSpriteName = "YouXiJieMian_tanQi";
	
	/// <summary>
	/// Switches both nitro sprites to the ready look; SetNitroCanNot uses the other sprite name.
	/// Only NitroL is null-checked, so NitroR must be assigned whenever NitroL is.
	/// </summary>
	public void SetNitroCan(){
		if(NitroL != null){
			NitroL.spriteName = NitroCanSpriteName;
			NitroR.spriteName = NitroCanSpriteName;
		}else{
			NitroL = NitroButtonL.GetComponent<UISprite>();
			NitroR = NitroButtonR.GetComponent<UISprite>();
		}
	}
	
	public void SetNitroCanNot(){
		if(NitroL != null){
			NitroL.spriteName = NitroCanNotSpriteName;
			NitroR.spriteName = NitroCanNotSpriteName;
		}else{
			NitroL = NitroButtonL.GetComponent<UISprite>();
			NitroR = NitroButtonR.GetComponent<UISprite>();
		}
	}
}
