using UnityEngine;

// Items, chests and the current level's missions. Items are the rows of DataLoader.itemdatas; ids 1
// and 2 are the two currencies, gold (cash) and coins. Chests are drawn by LotteryData.
public class ItemManager
{
    private const int GoldItemID = 1;
    private const int CoinItemID = 2;

    private static ItemManager _instance;

    // The missions of the race's level and their texts; UpdateMissionStatus fills in the results.
    public LevelMission[] LM;
    public string[] MissionDes;

    private LotteryData lottery = new LotteryData();
    private GameUser user = new GameUser();

    public static ItemManager Instance
    {
        get
        {
            if (_instance == null)
            {
                DataLoader.LoadDatas();
                _instance = new ItemManager();
                _instance.lottery.Init();
            }
            return _instance;
        }
    }

    public ItemInfo[] iteminfos
    {
        get { return DataLoader.itemdatas; }
    }

    // Speeding up an upgrade costs one gold for each minute, or part of one, still to run.
    public static int TimeToGold(long time)
    {
        return (int)((time + 59) / 60);
    }

    public GameUser GetUser()
    {
        return user;
    }

    // An id with no row gives an empty name.
    public string GetItemSpriteName(int itemId)
    {
        foreach (ItemInfo item in DataLoader.itemdatas)
        {
            if (item.ItemID == itemId)
            {
                return item.ItemTexName;
            }
        }
        return string.Empty;
    }

    public bool IsGem(int itemId)
    {
        return itemId == CoinItemID;
    }

    public bool IsMoney(int itemId)
    {
        return itemId == GoldItemID;
    }

    public void OpenChest1(out int itemId, out int itemNum)
    {
        lottery.OpenChest1(out itemId, out itemNum);
    }

    public void OpenChest2(out int itemId, out int itemNum)
    {
        lottery.OpenChest2(out itemId, out itemNum);
    }

    public void OpenChest3(out int itemId, out int itemNum)
    {
        lottery.OpenChest3(out itemId, out itemNum);
    }

    // Starts the missions of GameData.levelIndex afresh. The "less than" missions (Crash,
    // PunishZone) start met; every other one starts unmet.
    public void InitMissions()
    {
        LM = DataLoader.GetLevelMission(GameData.levelIndex);
        MissionDes = new string[LM.Length];
        for (int i = 0; i < LM.Length; i++)
        {
            MissionDes[i] = MissionTypeAnalyse.MissionDescription(LM[i].mtype, LM[i].mvalue);
            LM[i].Finished = LM[i].mtype == MissionType.Crash || LM[i].mtype == MissionType.PunishZone;
        }
    }

    // value is a rank for FinishGame, FirstPrize, SecondPrize and LeastRank, the race time for
    // FinishInTime, the best so far for TopSpeed and NitroTime, and an amount to add for the rest.
    // A met mission stays met, except Crash and PunishZone, which fail once their count reaches
    // the limit (a limit of 0, "No Crash", fails at the first).
    public void UpdateMissionStatus(MissionType type, int value)
    {
        foreach (LevelMission mission in LM)
        {
            if (mission.mtype != type)
            {
                continue;
            }
            bool met;
            switch (type)
            {
                case MissionType.Crash:
                case MissionType.PunishZone:
                    mission.CompleteValue += value;
                    mission.Finished = mission.CompleteValue < Mathf.Max(mission.mvalue, 1);
                    continue;
                case MissionType.FinishGame:
                    met = true;
                    break;
                case MissionType.FirstPrize:
                    met = value == 1;
                    break;
                case MissionType.SecondPrize:
                    met = value <= 2;
                    break;
                case MissionType.LeastRank:
                case MissionType.FinishInTime:
                    met = value <= mission.mvalue;
                    break;
                case MissionType.TopSpeed:
                case MissionType.NitroTime:
                    mission.CompleteValue = Mathf.Max(mission.CompleteValue, value);
                    met = mission.CompleteValue >= mission.mvalue;
                    break;
                default:
                    mission.CompleteValue += value;
                    met = mission.CompleteValue >= mission.mvalue;
                    break;
            }
            mission.Finished = mission.Finished || met;
        }
    }
}
