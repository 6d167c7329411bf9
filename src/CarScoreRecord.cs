/*
 * Keeps one car's running total and combo count: each positive score raises the combo and, from
 * the third since the last reset, earns a bonus, while a zero or negative score only changes the
 * total and, for a non-AI car, advances the punish-zone mission. Totals reach the screen only for
 * playerId 0.
 */
using UnityEngine;

//小车的得分状态

//分数可以叠加，例如漂移圈数，漂移角度、Y型射击目标等可以得到奖励的操作都是叠加计算的

//在这里可以定义信息确保需要的分数得到叠加得分的情况下，同时能够通过叠加条件来及时结清得分

//这样，每个组件在给Score赋值时，都只需要关心什么时候能够得分，而不用考虑周围要不要立即结算

public class CarScoreRecord
{
	public int NowScore;
	public int ComboNum;
	XCarController CarBase;
	
	public CarScoreRecord(XCarController car)
	{
		// Set before Reset runs, because Reset reads playerId.
		CarBase = car;
		Reset();
	}
	
	//每有一个分数进来，都会有足够多的信息来判定，能不能作为一个新的Combo的开始，如果可以，那么新的Combo将全额结算，否者将加到到当前Combo上
	int thisTimeScore;//小于0返回扣除分数
	public void GetScore(int score)
	{
		thisTimeScore = score;
		if (score > 0)
		{
			ComboNum++;
			
			NowScore += score;
			
			thisTimeScore = score;
			// The bonus is ComboNum minus 2, so a score of 10 arriving as the fourth in a combo
			// adds 12.
			if (ComboNum >= 3)
			{
				NowScore += ComboNum-2;
				thisTimeScore = score + ComboNum-2;
			}
		}
		else
		{
			NowScore += score;
			
			//判断是否为玩家车
			if (!CarBase.isAICar)
			{
				ItemManager.Instance.UpdateMissionStatus(MissionType.PunishZone, 1);
			}
		}
		//处理分数文字信息
		if (CarBase.playerId == 0) Singleton<UIStateManager>.Instance.GetComponent<GameScene>().PlayerGetScore(NowScore, thisTimeScore);
	}
	
	public void Reset()
	{
		ComboNum = 0;
		NowScore = 0;
		if (CarBase.playerId == 0) Singleton<UIStateManager>.Instance.GetComponent<GameScene>().SetPlayerScore(NowScore);
	}
	
	public void ResetCombo()
	{
		ComboNum = 0;
	}
}
