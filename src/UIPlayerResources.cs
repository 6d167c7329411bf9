/*
 * Shows or hides a panel of labels for item counts, coin, gold and experience, filling them from
 * PlayerData when shown and after each AddMoney or AddCoin call.
 */
using UnityEngine;
using DG.Tweening;


public class UIPlayerResources : MonoBehaviour {
	
	public UILabel [ ] ItemNum;
	public UILabel Coin;
	public UILabel Money;
	public UILabel Exp;
	
	
	public void Show() {
		gameObject.SetActiveRecursively( true);
		
		UpdatePlayerResources();
    }
	
	public void Hide() {
		gameObject.SetActiveRecursively( false);
    }

	public void UpdatePlayerResources()
	{
		for(int i = 0 ; i < ItemNum.Length ; i++ )
		{
			// Labels map to item indices starting at 1, so ItemNum[0] shows item 1.
			ItemNum[i].text = PlayerData.Instance.GetItem(i + 1 ).ToString();	
		}
		
		Coin.text = PlayerData.Instance.GetCoin().ToString();
		// The Money label shows the gold value.
		Money.text = PlayerData.Instance.GetGold().ToString();
		Exp.text = PlayerData.Instance.UserExp.ToString();
	}	
	
	public void AddItem(){
	}
	
	public void AddMoney(){

		
		// Labels are reread from PlayerData right after saving.
		GamePreferences.Instance.SaveMoney(1, 10000);
		
		UpdatePlayerResources();
		
	}
	
	public void AddCoin(){
		
		GamePreferences.Instance.SaveMoney(2, 10000);
		
		UpdatePlayerResources();
		
	}

}
