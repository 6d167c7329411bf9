/// <summary>
/// Converts match type names and integer codes from data into MatchType values. Names must equal
/// the constants exactly, and any unknown name or code, null included, falls back to Classic.
/// </summary>
public class MatchTypeAnalyse
{
	private const string Key_Classic = "Classic";						        //经典比赛
	private const string Key_Elimination = "Elimination";					    //淘汰赛
	private const string Key_Score = "Score";								    //积分赛
    private const string Key_Segment = "Segment";
    private const string Key_OneVsOne = "OneVsOne";                             //VS
    private const string Key_JumpRace = "JumpRace";                             //跳台

	/// <summary>
	/// Matching is case-sensitive, so "score" does not match Key_Score and yields Classic.
	/// </summary>
	public static MatchType GetMatchTypeFromString(string str)
	{
		switch(str)
		{
		case Key_Classic:
			return MatchType.Classic;
		case Key_Elimination:
			return MatchType.Elimination;
		case Key_Score:
			return MatchType.Score;
		case Key_JumpRace:
			return MatchType.JumpRace;
		case Key_Segment:
			return MatchType.Segment;
		case Key_OneVsOne:
			return MatchType.OneVsOne;
		default:
			return MatchType.Classic;
		}
	}

    /// <summary>
    /// Integer codes follow their own order: 4 is OneVsOne, 5 Segment and 6 JumpRace.
    /// </summary>
    public static MatchType GetMatchTypeFromInt(int i)
    {
        switch(i)
        {
            case 1:
                return MatchType.Classic;
            case 2:
                return MatchType.Elimination;
            case 3:
                return MatchType.Score;
            case 4:
                return MatchType.OneVsOne;
            case 5:
                return MatchType.Segment;
            case 6:
                return MatchType.JumpRace;
            default:
                return MatchType.Classic;
        }
    }
}
