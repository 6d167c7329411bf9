/*
 * Fills one level-select entry for the 1-based LevelIndex, which is read at LevelIndex - 1 in
 * DataLoader.leveldatas. Refresh first sets the mode icon and label from the level's match type,
 * then splits on PlayerData's _LastCanPlay. Playable levels get an enabled button and stars filled
 * up to the earned count. Later levels get a disabled button, hidden stars and, when the level is
 * listed in Var.NeedUnlockLevel, an unlock button showing star progress. Nothing but Refresh
 * updates the entry.
 */
using UnityEngine;
public class LevelButton : MonoBehaviour {
    public int LevelIndex;
    public UIButton Button;
    public UIButton UnlockButton;
    public UILabel UnlockStar;
    public UILabel NowLevelType;
    public UILabel LevelIndexLabel;
    public UISprite LevelTypeTex;
    public UISprite[] LevelStars;
    public UISprite LevelLockMark;
    public UIDragScrollView DragArea;
    private static string ClassicModeTexName = "XuanGuanJieMian_jingSu";
    private static string EliminationModeTexName = "XuanGuanJieMian_taoTai";
    private static string ScoreModeTexName = "XuanGuanJieMian_jiFen";
    private static string JumpModeTexName = "XuanGuanJieMian_tiaoTai";
    private static string SegModeTexName = "XuanGuanJieMian_fenDuan";
    private static string DriftModeTexName = "XuanGuanJieMian_piaoYi";
    private static string VersusModeTexName = "XuanGuanJieMian_duiKang";

    private static string ClassicTypeName = "RACING";
    private static string ScoreTypeName = "SCORE";
    private static string EliminationTypeName = "KNOCKOUT";
    private static string JumpTypeName = "JUMP";
    private static string SegTypeName = "SPEED";
    private static string OneVsOneTypeName = "1V1";

    private static string BlankStar = "Icon_kongXingXing";
    private static string YellowStar = "Icon_xingXing";
    private static string slash = "/";

    /// <summary>
    /// Earned stars for this level, read fresh from PlayerData on each Refresh.
    /// </summary>
    int starCount;
    public void Refresh() {
        LevelIndexLabel.text = LevelIndex.ToString();
        switch (DataLoader.leveldatas[LevelIndex - 1].Matchtype) {
            case MatchType.Classic:
                LevelTypeTex.spriteName = ClassicModeTexName;
                // The button's normal sprite is set too, so the icon keeps this sprite when the
                // button returns to its normal state.
                LevelTypeTex.GetComponent<UIButton>().normalSprite = ClassicModeTexName;
                NowLevelType.text = ClassicTypeName;
                break;
            case MatchType.Elimination:
                LevelTypeTex.spriteName = EliminationModeTexName;
                LevelTypeTex.GetComponent<UIButton>().normalSprite = EliminationModeTexName;
                NowLevelType.text = EliminationTypeName;
                break;
            case MatchType.Score:
                LevelTypeTex.spriteName = ScoreModeTexName;
                LevelTypeTex.GetComponent<UIButton>().normalSprite = ScoreModeTexName;
                NowLevelType.text = ScoreTypeName;
                break;
            case MatchType.Segment:
                LevelTypeTex.spriteName = SegModeTexName;
                LevelTypeTex.GetComponent<UIButton>().normalSprite = SegModeTexName;
                NowLevelType.text = SegTypeName;
                break;
            case MatchType.JumpRace:
                LevelTypeTex.spriteName = JumpModeTexName;
                LevelTypeTex.GetComponent<UIButton>().normalSprite = JumpModeTexName;
                NowLevelType.text = JumpTypeName;
                break;
            case MatchType.OneVsOne:
                LevelTypeTex.spriteName = VersusModeTexName;
                LevelTypeTex.GetComponent<UIButton>().normalSprite = VersusModeTexName;
                NowLevelType.text = OneVsOneTypeName;
                break;
            // Any other match type shows the drift icon, and is labelled as racing.
            default:
                LevelTypeTex.spriteName = DriftModeTexName;
                LevelTypeTex.GetComponent<UIButton>().normalSprite = DriftModeTexName;
                NowLevelType.text = ClassicTypeName;
                break;
        }

        // Levels up to and including _LastCanPlay are playable: with _LastCanPlay 5, level 5 is
        // open and level 6 is locked.
        if (LevelIndex <= PlayerData.Instance._LastCanPlay) {
            NGUITools.SetActive(LevelLockMark.gameObject, false);
            NGUITools.SetActive(UnlockButton.gameObject, false);
            Button.isEnabled = true;
            starCount = PlayerData.Instance.GetLevelStar(LevelIndex);
            for (int i = 0; i < LevelStars.Length; i++) {
                NGUITools.SetActive(LevelStars[i].gameObject, true);
                // With starCount 2 and three star sprites, the first two turn yellow and the third
                // stays blank. A count above the array length simply fills them all.
                if (i < starCount) {
                    LevelStars[i].spriteName = YellowStar;
                } else {
                    LevelStars[i].spriteName = BlankStar;
                }
            }
        } else {
            // The unlock button is hidden first and shown again only for a listed level; the main
            // button ends up disabled.
            NGUITools.SetActive(UnlockButton.gameObject, false);
            Button.isEnabled = true;
            Button.isEnabled = false;
            for (int i = 0; i < LevelStars.Length; i++) {
                NGUITools.SetActive(LevelStars[i].gameObject, false);
            }
            // NeedUnlockLevel and UnLockStar are read at the same index, so they must be parallel
            // arrays. The first matching entry wins and ends the method.
            for (int i = 0; i < Var.NeedUnlockLevel.Length; i++) {
                if (LevelIndex == Var.NeedUnlockLevel[i]) {
                    NGUITools.SetActive(UnlockButton.gameObject, true);
                    // With 12 stars collected and a requirement of 30, the label reads 12/30.
                    UnlockStar.text = PlayerData.Instance._TotalStar + slash + Var.UnLockStar[i].ToString();
                    return;
                }
            }
        }
    }
}
