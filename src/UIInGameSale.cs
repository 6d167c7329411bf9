/*
 * Runs the beginner-pack sale popup with a countdown to PlayerData's sale end date. Show logs the
 * impression, clears the success and loss counters, then calls InitTimeLimitSalePage. That method
 * marks the pack sold out if the sale has expired or the pack was bought. Otherwise it enables the
 * price button and starts a once-per-second TimeCountDown, which formats with TimeToTimeString.
 */
using System;
using UnityEngine;


public class UIInGameSale : UIPage
{
    public UILabel TimeLimitText;
    public UILabel BeginnerPackButtonLabel;
    public UIButton BeginnerPackButton;
	
	
	private TimeSpan timeremaining;
	private TimeSpan OneSecond;
	
	private const string Colon    = ":";
	
	private const string Zero = "0";
	
	private const string NullString = "";
	
	public override void Show()
    {
		
		base.Show();
		
		Platform.Flurry_SaleShow(SaleType.BeginnerPack);
		
		GameData.SuccessTimes = 0;
		// The loss count lives on GameScene when a UIStateManager exists, otherwise on
		// JumpRaceManager.
		if(Singleton<UIStateManager>.Instance != null){
			Singleton<UIStateManager>.Instance.GetComponent<GameScene>().LoseTime = 0;
		}else{
			JumpRaceManager.instance.LoseTime = 0;
		}
		
		InitTimeLimitSalePage();
		
    }
	
	public void ClosePressed()
    {
        AudioController.instance.play(AudioType.Click);
        Hide();
    }

    public void BuyPressed()
    {
        AudioController.instance.play(AudioType.Click);
		Platform.Flurry_SaleClick(SaleType.BeginnerPack);
		Platform.Billing(Platform.coinSkus[Platform.BegineerPackPurchaseIndex]);
    }
	
	private void InitTimeLimitSalePage(){
		GameData.ThisTimeSaleShowed = true;
		
		// Stops any countdown still running, so showing the page again never stacks two repeating
		// timers.
		CancelInvoke("TimeCountDown");
		
		// 10,000,000 ticks of 100 ns each make one second.
		OneSecond = new TimeSpan(10000000);
		
		timeremaining = PlayerData.Instance.SaleEndDate - DateTime.Now;
		
		TimeLimitText.text = "0:00:00";
		
		if(timeremaining.Ticks < 0 || PlayerData.Instance.BeginnerPackPurchased){
			BeginnerPackButtonLabel.text = "SOLDOUT";
			BeginnerPackButtonLabel.fontSize = 28;
			BeginnerPackButton.isEnabled = (false);
			return;
		}
		
		BeginnerPackButtonLabel.text = "$4.99";
		BeginnerPackButtonLabel.fontSize = 34;
		BeginnerPackButton.isEnabled = (true);
		InvokeRepeating("TimeCountDown", 0, 1);
		
	}
	
	/// <summary>
	/// Displays the value, then subtracts a second. With 2.5 s left it shows 0:00:02, 0:00:01 and
	/// 0:00:00. The next value, -0.5, stops the timer and marks the pack sold out.
	/// </summary>
	private void TimeCountDown(){
		TimeLimitText.text = TimeToTimeString(timeremaining);
		
		timeremaining = timeremaining.Subtract(OneSecond);
		if (timeremaining.TotalSeconds < 0) {
			
			if(IsInvoking("TimeCountDown")){
				CancelInvoke("TimeCountDown");
			}
			BeginnerPackButtonLabel.text = "SOLDOUT";
			BeginnerPackButtonLabel.fontSize = 28;
			BeginnerPackButton.isEnabled = (false);
		}
	}
	
	/// <summary>
	/// Days fold into the hour field, so 1 day 2 h 3 m 4 s becomes "26:03:04". Minutes and seconds
	/// are zero-padded to two digits; hours are not.
	/// </summary>
	public static string TimeToTimeString(TimeSpan ts){
		string[] strtime = new string[3];
		strtime[0] = (ts.Hours + ts.Days * 24).ToString();
		strtime[1] = ts.Minutes.ToString();
		if(strtime[1].Length <= 1)
			strtime[1] = "0" + strtime[1];
		strtime[2] = ts.Seconds.ToString();
		if(strtime[2].Length <= 1)
			strtime[2] = "0" + strtime[2];
		
		string str = string.Empty;
		str = strtime[0] + Colon;
		str += strtime[1];
		str += Colon;
		str += strtime[2];
		return str;
	}
	
	
}
