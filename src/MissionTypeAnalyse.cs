/// <summary>
/// Maps mission types between data keys, integer codes and the MissionType enum, and builds an
/// English task description from a type and its target value. Str2Type and Int2Type fall back to
/// FinishGame for anything they do not recognise. MissionDescription picks a phrase for each type
/// and joins the value with a unit suffix. It uses special wording for a zero Crash target, for a
/// single car to destroy and for LeastRank rank words. The text is built in a static field shared
/// by every call.
/// </summary>
public class MissionTypeAnalyse
{
	/// <summary>
	/// Keys accepted by Str2Type, compared against the whole input string.
	/// </summary>
	private const string Key_FinshGame = "FinishGame";						//完成比赛
	private const string Key_FirstPrize = "FirstPrize";						//获得第一
    private const string Key_SecondPrize = "SecondPrize";					//获得第二
	private const string Key_Drift = "Drift";								//Drift xxx 累计漂移
	private const string Key_Crash = "Crash";								//Crash xxx 一场不碰撞
	private const string Key_Destroy = "Destroy";							//Destroy xxx一场摧毁多少电脑车
	private const string Key_FinishInTime = "FinishInTime";					//FinishInTime xxx一场快速通过battle game
	private const string Key_TopSpeed = "TopSpeed";							//TopSpeed xxx 在一场比赛上458超过xxx kmh
	private const string Key_NitroUse = "NitroUse";							//NitroUse xxx 一场使用N后小于 xxx
	private const string Key_NitroTime = "NitroTime";						//NitroTime xxx 一场累计跑N时间
	private const string Key_SuperNitroUse = "SuperNitroUse";				//SuperNitroUse xxx 在一场使用xxx超级N
	private const string Key_PerfectStart = "PerfectStart";					//PerfectStart xxx 在整场比赛开始时机获得x次满分起点油门
	private const string Key_PerfectJump = "PerfectJump";					//PerfectJump xxx 在整场比赛开始时机获得x次满分飞跃起飞
	private const string Key_PerfectLand = "PerfectLand";					//PerfectLand xxx 整场比赛开始时机获得x次满分飞跃落地
	private const string Key_Score = "Score";								//Score xxx 比xxx
	private const string Key_PunishZone = "PunishZone";						//PunishZone xxx 一场比赛得分小于x
	private const string Key_LeastRank = "LeastRank";						//LeastRank xxx获得最小第xx名
	
	
	/// <summary>
	/// Display fragments are joined directly, so the leading and trailing spaces inside them supply
	/// the gaps between words.
	/// </summary>
	private const string Str_FinishGame = "Complete the game";				//完成比赛
	private const string Str_FirstPrize = "Get first place";				//获得第一
    private const string Str_SecondPrize = "Get second place";				//获得第二
	private const string Str_Drift = "Drift ";								//Drift xxx 累计漂移
	private const string Str_Crash = "Crashes less than ";					//Crash xxx 一场不碰撞
    private const string Str_NoCrash = "No Crash";							//Crash xxx 一场不碰撞
	private const string Str_Destroy = "Destroy ";							//Destroy xxx一场摧毁多少电脑车
	private const string Str_Car = " Car";
	private const string Str_Cars = " Cars";
	private const string Str_FinishInTime = "Finish the game in ";			//FinishInTime xxx一场快速通过battle game
	private const string Str_Seconds = " seconds";
    /// <summary>
    /// No leading space, so a drift of 500 reads "Drift 500m".
    /// </summary>
    private const string Str_Meters = "m";
	private const string Str_TopSpeed = "Highest speed reached ";			//TopSpeed xxx 在一场比赛上458超过xxx kmh
	private const string Str_KPH = " km/h";
	private const string Str_Nitro = "Use nitrogen ";						//NitroUse xxx 一场使用N后小于 xxx
    private const string Str_Times = " times";
	private const string Str_NitroTime = "Nitrogen Running ";				//NitroTime xxx 一场累计跑N时间
	private const string Str_SuperNitro = "Use Super Nitrogen ";			//SuperNitroUse xxx 在一场使用xxx超级N
	private const string Str_PerfectStart = "Get perfect start ";			//PerfectStart xxx 在整场比赛开始时机获得x次满分起点油门
	private const string Str_PerfectJump = "Perfect take-off ";				//PerfectJump xxx 在整场比赛开始时机获得x次满分飞跃起飞
	private const string Str_PerfectLand = "Perfect landing ";				//PerfectLand xxx 整场比赛开始时机获得x次满分飞跃落地
	private const string Str_Score = "Get ";								//Score xxx 比xxx
	private const string Str_Points = " points";
	private const string Str_PunishZone = "Deduct points less than ";		//PunishZone xxx 一场比赛得分小于x
	private const string Str_LeastRank = "Get ";							//LeastRank xxx获得最小第xx名
	private const string Str_Place = " place";
	
	/// <summary>
	/// Ordinal words used only by the LeastRank description, chosen by rank 1 to 6.
	/// </summary>
	private const string Str_RankOne = "first";
	private const string Str_RankTwo = "second";
	private const string Str_RankThree = "third";
	private const string Str_RankFour = "fourth";
	private const string Str_RankFive = "fifth";
	private const string Str_RankSix = "sixth";

	/// <summary>
	/// Keys are matched case-sensitively; unknown strings, null included, become FinishGame.
	/// </summary>
	public static MissionType Str2Type(string s)
	{
		switch(s)
		{
		case Key_FinshGame:
			return MissionType.FinishGame;
		case Key_FirstPrize:
			return MissionType.FirstPrize;
        case Key_SecondPrize:
            return MissionType.SecondPrize;
		case Key_Drift:
			return MissionType.Drift;
		case Key_Crash:	
			return MissionType.Crash;
		case Key_Destroy:
			return MissionType.Destroy;
		case Key_FinishInTime:
			return MissionType.FinishInTime;
		case Key_TopSpeed:
			return MissionType.TopSpeed;
		case Key_NitroUse:
			return MissionType.NitroUse;
		case Key_NitroTime:
			return MissionType.NitroTime;
		case Key_SuperNitroUse:
			return MissionType.SuperNitroUse;
		case Key_PerfectStart:
			return MissionType.PerfectStart;
		case Key_PerfectJump:
			return MissionType.PerfectJump;
		case Key_PerfectLand:
			return MissionType.PerfectLand;
		case Key_Score:
			return MissionType.Score;
		case Key_PunishZone:
			return MissionType.PunishZone;
		case Key_LeastRank:
			return MissionType.LeastRank;
		default:
			return MissionType.FinishGame;
		}

	}

    /// <summary>
    /// Integer codes follow their own order, so 2 is SecondPrize and 3 is FirstPrize, unlike the
    /// key list. No code yields Destroy, and values outside 1 to 16 become FinishGame.
    /// </summary>
    public static MissionType Int2Type(int i)
    {
        switch (i)
        { 
            case 1:
                return MissionType.FinishGame;
            case 2:
                return MissionType.SecondPrize;
            case 3:
                return MissionType.FirstPrize;
            case 4:
                return MissionType.Crash;
            case 5:
                return MissionType.TopSpeed;
            case 6:
                return MissionType.Drift;
            case 7:
                return MissionType.FinishInTime;
            case 8:
                return MissionType.NitroUse;
            case 9:
                return MissionType.NitroTime;
            case 10:
                return MissionType.SuperNitroUse;
            case 11:
                return MissionType.PerfectJump;
            case 12:
                return MissionType.PerfectLand;
            case 13:
                return MissionType.PerfectStart;
            case 14:
                return MissionType.Score;
            case 15:
                return MissionType.PunishZone;
            case 16:
                return MissionType.LeastRank;
            default:
                return MissionType.FinishGame;
        }
    }

	/// <summary>
	/// Static scratch fields rewritten by each MissionDescription call.
	/// </summary>
	private static string description;
    private static string rankWord;

	/// <summary>
	/// Returns the text for one mission, with missionvalue inserted as a plain integer; FinishGame,
	/// FirstPrize and SecondPrize ignore the value.
	/// </summary>
	public static string MissionDescription(MissionType mt, int missionvalue)
	{
		// Cleared first so any type without a case below returns an empty string rather than the
		// previous call's text.
		description = string.Empty;

		switch(mt)
		{
		case MissionType.FinishGame:
			description = Str_FinishGame;
			break;
		case MissionType.FirstPrize:
			description = Str_FirstPrize;
			break;
        case MissionType.SecondPrize:
            description = Str_SecondPrize;
            break;
		case MissionType.Drift:
			description = Str_Drift+missionvalue.ToString() + Str_Meters;
			break;
		case MissionType.Crash:
            // A target of zero reads "No Crash"; otherwise 3 gives "Crashes less than 3" with no
            // unit.
            if (missionvalue == 0)
            {
                description = Str_NoCrash;
            }
            else
            {
                description = Str_Crash + missionvalue.ToString();
            }
            break;
		case MissionType.Destroy:
			// Singular only for exactly 1: 1 gives "Destroy 1 Car", while 0 or 2 give "Destroy 0
			// Cars" or "Destroy 2 Cars".
			if(missionvalue == 1)
			{	description = Str_Destroy+missionvalue.ToString() + Str_Car;}
			else
			{	description = Str_Destroy+missionvalue.ToString() + Str_Cars;	}
			break;
		case MissionType.FinishInTime:
			// Time and count phrases share suffixes: 90 here reads "Finish the game in 90
			// seconds".
			description = Str_FinishInTime+missionvalue.ToString() + Str_Seconds;
			break;
		case MissionType.TopSpeed:
			// For example, 200 gives "Highest speed reached 200 km/h".
			description = Str_TopSpeed+missionvalue.ToString() + Str_KPH;
			break;
		case MissionType.NitroUse:
			description = Str_Nitro+missionvalue.ToString() + Str_Times;
			break;
		case MissionType.NitroTime:
			description = Str_NitroTime+missionvalue.ToString() + Str_Seconds;
			break;
		case MissionType.SuperNitroUse:
			// For example, 2 gives "Use Super Nitrogen 2 times".
			description = Str_SuperNitro+missionvalue.ToString() + Str_Times;
			break;
		case MissionType.PerfectStart:
			description = Str_PerfectStart+missionvalue.ToString() + Str_Times;
			break;
		case MissionType.PerfectJump:
			description = Str_PerfectJump+missionvalue.ToString() + Str_Times;
			break;
		case MissionType.PerfectLand:
			description = Str_PerfectLand+missionvalue.ToString() + Str_Times;
			break;
		case MissionType.Score:
			// Score and LeastRank both begin with "Get "; 1500 here reads "Get 1500 points".
			description = Str_Score+missionvalue.ToString() + Str_Points;
			break;
		case MissionType.PunishZone:
			// PunishZone reuses the times suffix, so 2 reads "Deduct points less than 2 times".
			description = Str_PunishZone+missionvalue.ToString() + Str_Times;
			break;
		case MissionType.LeastRank:
			// Ranks 1 to 6 get their own ordinal word, so 3 reads "Get third place". Any other
			// value, including 0 or 7, falls back to "fifth".
			switch(missionvalue)
			{
			case 1:
				rankWord = Str_RankOne;
				break;
			case 2:
				rankWord = Str_RankTwo;
				break;
			case 3:
				rankWord = Str_RankThree;
				break;
			case 4:
				rankWord = Str_RankFour;
				break;
			case 5:
				rankWord = Str_RankFive;
				break;
			case 6:
				rankWord = Str_RankSix;
				break;
			default:
				rankWord = Str_RankFive;
				break;
			}
			description = Str_LeastRank+rankWord + Str_Place;
			break;
		default:
			break;
		}
		
		return description;
	}
}
