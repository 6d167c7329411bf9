/*
 * Prepares the level loading screen once, in Start. It records the level being loaded and, on
 * scene 2 for certain devices, swaps in the level data of entry 3 as a Segment race. If a next
 * scene is set, it decides whether a tutorial runs, writes the mission texts, picks the mode icon
 * and its size, and blanks the stars for missions not yet passed. Otherwise it hides the stars,
 * the mission texts and the icon.
 */
using System;
using UnityEngine;

public class UILoading : MonoBehaviour {
    public UISprite[] Stars;
    public UISprite GameModeSprite;
    public UILabel[] MissionDes;
    private LevelMission[] missions;

    private const string VS = "GuanKaLoading_duiKang";
    private const string DRIFT = "GuanKaLoading_piaoYi";
    private const string CLASSIC = "GuanKaLoading_jingSu";
    private const string SCORE = "GuanKaLoading_jiFen";
    private const string JUMP = "GuanKaLoading_tiaoTai";
    private const string ELIMINATION = "GuanKaLoading_taoTai";
    private const string SEGMENT = "GuanKaLoading_fenDuan";

    private int EliminationWidth = 92;
    private int EliminationHeight = 84;
    private int JumpWidth = 107;
    private int JumpHeight = 98;
    private int NormalWidth = 75;
    private int NormalHeight = 65;

    private const string YellowStar = "Icon_xingXing";
    private const string BlankStar = "Icon_kongXingXing";

    void Start() {
		// Saved before GetLevelData can overwrite the level fields, so levelIndex can be put back
		// afterwards.
		GameData.LastPlayedLevelIndex = GameData.levelIndex;
        String phoneModel = Platform.GetPhoneModel();
        if (GameData.sceneIndex == 2) {
            //不是高配运行分段赛一会运行不到不显示bug
            if (GlobalDefine.IsGalaxyY() || phoneModel.Equals("U8800+") || phoneModel.Equals("MT25i") || phoneModel.Equals("Z1i") || phoneModel.Equals("XT702")) {
                // Every out argument is refilled from entry 3, including sceneIndex, MapName and
                // Laps. If that entry is not a Segment race, the match type is forced to Segment
                // with start node 16 and end node 4.
                DataLoader.GetLevelData(3, out GameData.levelID, out GameData.sceneIndex, out GameData.MapName, out GameData.matchtype, out GameData.Laps, out GameData.StartNode, out GameData.EndNode);
                if (GameData.matchtype != MatchType.Segment) {
                    GameData.matchtype = MatchType.Segment;
                    GameData.StartNode = 16;
                    GameData.EndNode = 4;
                }
                //pay attention,because the mode only show in local menu,and the load scene is local loading scene can not set levelIndex
                GameData.levelIndex = GameData.LastPlayedLevelIndex;
                // The next scene follows the sceneIndex that entry 3 supplied.
                GameHelper.SCENE_NEXT = GameData.sceneIndex;
            }
        }

        // Cleared first, then any one of the four checks below can set it, so it ends true when at
        // least one matching tutorial has not been entered yet.
        GameData.OnloadTutorial = false;
        // A SCENE_NEXT of 0 sends control to the branch that hides the level details.
        if (GameHelper.SCENE_NEXT != 0) {
            if (!PlayerData.Instance.BaseTutorialEntered && GameData.levelIndex == 1)
                GameData.OnloadTutorial = true;
            if (!PlayerData.Instance.DriftTutorialEntered && GameData.levelIndex == 2)
                GameData.OnloadTutorial = true;
            if (!PlayerData.Instance.VSTutorialEntered && GameData.matchtype == MatchType.OneVsOne)
                GameData.OnloadTutorial = true;
            if (!PlayerData.Instance.EliminationTutorialEntered && GameData.matchtype == MatchType.Elimination)
                GameData.OnloadTutorial = true;

            // Each mission label reads missions at the same index, so the mission array must be at
            // least as long as MissionDes.
            missions = DataLoader.GetLevelMission(GameData.levelIndex);
            for (int i = 0; i < MissionDes.Length; i++) {
                MissionDes[i].text = MissionTypeAnalyse.MissionDescription(missions[i].mtype, missions[i].mvalue);
            }

            // There is no default case, so any other match type leaves the icon's sprite and size
            // unchanged.
            switch (GameData.matchtype) {
                case MatchType.Classic:
                    GameModeSprite.spriteName = CLASSIC;
                    GameModeSprite.width = NormalWidth;
                    GameModeSprite.height = NormalHeight;
                    break;
                case MatchType.Elimination:
                    GameModeSprite.spriteName = ELIMINATION;
                    GameModeSprite.width = EliminationWidth;
                    GameModeSprite.height = EliminationHeight;
                    // Small phones play an Elimination level as a one-lap Classic race, and the
                    // tutorial flag is cleared whichever check set it.
                    if (GlobalDefine.IsSmallPhone()) {
                        GameModeSprite.spriteName = CLASSIC;
                        GameModeSprite.width = NormalWidth;
                        GameModeSprite.height = NormalHeight;
                        GameData.matchtype = MatchType.Classic;
                        GameData.OnloadTutorial = false;
                        GameData.Laps = 1;
                    }
                    break;
                case MatchType.OneVsOne:
                    GameModeSprite.spriteName = VS;
                    GameModeSprite.width = NormalWidth;
                    GameModeSprite.height = NormalHeight;
                    break;
                case MatchType.Score:
                    GameModeSprite.spriteName = SCORE;
                    GameModeSprite.width = NormalWidth;
                    GameModeSprite.height = NormalHeight;
                    break;
                case MatchType.Segment:
                    GameModeSprite.spriteName = SEGMENT;
                    GameModeSprite.width = NormalWidth;
                    GameModeSprite.height = NormalHeight;
                    break;
                case MatchType.JumpRace:
                    GameModeSprite.spriteName = JUMP;
                    GameModeSprite.width = JumpWidth;
                    GameModeSprite.height = JumpHeight;
                    break;
            }
            // Mission numbers are 1-based and checked against levelID, not levelIndex. Stars for
            // passed missions keep their existing sprite.
            for (int i = 0; i < Stars.Length; i++) {
                if (!PlayerData.Instance.GetLevelMissionPassed(GameData.levelID, i + 1)) {
                    Stars[i].spriteName = BlankStar;
                }
            }
        } else {
            HideStars();
            HideMissionDes();
            HideGameModeSprite();
        }
    }

    /// <summary>
    /// Used with the two helpers below when no next scene is set.
    /// </summary>
    private void HideStars() {
        for (int i = 0; i < Stars.Length; i++) {
            NGUITools.SetActive(Stars[i].gameObject, false);
        }
    }

    private void HideGameModeSprite() {
        NGUITools.SetActive(GameModeSprite.gameObject, false);
    }

    private void HideMissionDes() {
        for (int i = 0; i < MissionDes.Length; i++) {
            NGUITools.SetActive(MissionDes[i].gameObject, false);
        }
    }
}
