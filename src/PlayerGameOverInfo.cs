/*
 * Holds per-player result strings for the game-over screen in three parallel arrays: names, car
 * names, and a result text. The result text is a formatted time, a score, or a fixed word. Init
 * must run first, because every setter, getter and Clear indexes arrays that Init creates.
 * GetPlayerRank takes array position as rank.
 */
using System;
using UnityEngine;

public class PlayerGameOverInfo
{
    private const string blank = "";
    private const string colon = ":";
    private const string Eliminated      = "Eliminated";
    private const string Survived      = "Survived";
    private const string Zero = "0";
	public int carnums;
	private string[] PlayerNames;
	private string[] PlayerCarNames;
    private string[] PlayerFinishTime;
    private string MinuteTmp;
    private string SecondTmp;
    private string HundredthsTmp;
    private int minutepart, secondpart, hundredthspart;
    private string timeStr;

	public PlayerGameOverInfo(){}

	/// <summary>
	/// Calling Init again discards earlier data and sets every slot to the empty string.
	/// </summary>
	public void Init(int playernum)
	{
        PlayerNames = new string[playernum];
		PlayerCarNames = new string[playernum];
		PlayerFinishTime = new string[playernum];
		carnums = playernum;
		Clear();
	}

	public void SetPlayerTimeStr(int playerindex,float time) 
    {
        // -1 and -2 are marker times, matched within 0.001, that produce the Eliminated or
        // Survived text instead of a clock.
        if (FloatEqual(time,-1f))
        {
            PlayerFinishTime[playerindex] = Eliminated;
            return;
        }
        else if (FloatEqual(time, -2f))
        {
            PlayerFinishTime[playerindex] = Survived;
            return;
        }
        timeStr = blank;
        // For 125.456 s: minutes (int)(125.456/60) = 2, seconds (int)(125.456%60) = 5, hundredths
        // (int)(12545.6%100) = 45, giving "2:05:45".
        minutepart = (int)(time / 60);
        secondpart = (int)(time % 60);
        hundredthspart = (int)((time * 100) % 100);
        MinuteTmp = minutepart.ToString();
        SecondTmp = secondpart.ToString();
        HundredthsTmp = hundredthspart.ToString();
        // Seconds and hundredths are padded to two digits but minutes are not, so 61 minutes
        // prints as "61".
        if (secondpart <= 9) { SecondTmp = Zero + SecondTmp; }
        if (hundredthspart <= 9) { HundredthsTmp = Zero + HundredthsTmp; }
        timeStr = MinuteTmp+ colon;
        timeStr = timeStr + SecondTmp;
        timeStr = timeStr + colon;
        timeStr = timeStr + HundredthsTmp;
        PlayerFinishTime[playerindex] = timeStr;
	}

    /// <summary>
    /// Shares its slot with the time text, so whichever setter runs last decides what is shown.
    /// </summary>
    public void SetPlayerScoreStr(int playerindex, int score)
    {
        PlayerFinishTime[playerindex] = score.ToString();
    }

    public void SetPlayerName(int playerindex, string Name)
    {
        PlayerNames[playerindex] = Name;
    }

    public void SetPlayerCarName(int playerindex, string CarName)
    {
        PlayerCarNames[playerindex] = CarName;
    }

	public string GetPlayerTimeStr (int playerindex)
	{
        return PlayerFinishTime[playerindex];
	}

	public string GetPlayerName(int playerindex)
	{
		return PlayerNames[playerindex];
	}

	public string GetPlayerCarName(int playerindex)
	{
		return PlayerCarNames[playerindex];
	}

	public void Clear()
	{
		for(int i=0; i<PlayerNames.Length; i++)
			PlayerNames[i] = blank;
		for(int i=0; i<PlayerCarNames.Length; i++)
			PlayerCarNames[i] = blank;
		for(int i=0; i<PlayerFinishTime.Length; i++)
			PlayerFinishTime[i] = blank;
    }

    private bool FloatEqual(float a,float b)
    {
        if (Mathf.Abs(a-b) < 0.001f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the 1-based position of the first name exactly equal to "Player", or -1 if none
    /// matches. For example, index 2 gives rank 3.
    /// </summary>
    public int GetPlayerRank()
    {
        for (int i = 0; i < PlayerNames.Length;i++ )
        {
            if (PlayerNames[i].Equals("Player"))
            {
                return i + 1;
            }
        }
        return -1;
    }
}
