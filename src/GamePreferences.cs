using UnityEngine;

// Cars, controls and achievements of the player, kept in PlayerPrefs. Money is PlayerData's:
// type 1 is its item 1, which this UI shows as coin, and any other type its item 2, shown as
// gold (as the icons and the shop's tabs read a type). Every value is read from PlayerPrefs when
// asked for, so a restart or a wiped save is seen at once; each car keeps one UserCarData object,
// refreshed on every GetUserCarData, so that the pages holding it see a purchase at once.
public class GamePreferences
{
    public delegate void MoneyAddListener(int money, bool animate);

    private const string UserCarIndex_Key_Name = "UserCarIndex";
    private const string ControlType_Key_Name = "ControlType";
    private const string Sensitivity_Key_Name = "Sensitivity";
    private const string Car_Key_Name_Prefix = "Car";
    private const string TaskCollected_Key_Name_Prefix = "TaskCollected";
    private const string Star_Key_Name_Prefix = "Star";

    private static GamePreferences _instance;

    // The top bar shows type 1 on its coin counter and any other type on its gold counter, and each
    // counter listens here with the amount added.
    public MoneyAddListener coinAddListener;
    public MoneyAddListener goldAddListener;

    private UserCarData[] userCars;

    public static GamePreferences Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GamePreferences();
            }
            return _instance;
        }
    }

    public int UserCarIndex
    {
        get { return PlayerPrefs.GetInt(UserCarIndex_Key_Name, 0); }
        set { PlayerPrefs.SetInt(UserCarIndex_Key_Name, value); }
    }

    // 0 button steering, 1 tilt steering.
    public int ControlType
    {
        get { return PlayerPrefs.GetInt(ControlType_Key_Name, 0); }
        set { PlayerPrefs.SetInt(ControlType_Key_Name, value); }
    }

    // Saved in thousandths.
    public float Sensitivity
    {
        get { return PlayerPrefs.GetInt(Sensitivity_Key_Name, 500) / 1000f; }
        set { PlayerPrefs.SetInt(Sensitivity_Key_Name, (int)(value * 1000 + 0.5f)); }
    }

    // Car 0 is owned from the start, and colour slot 0 of every car is owned.
    public UserCarData GetUserCarData(int carIndex)
    {
        if (userCars == null)
        {
            userCars = new UserCarData[DataLoader.GetCarDatas().Length];
        }
        if (userCars[carIndex] == null)
        {
            userCars[carIndex] = new UserCarData(carIndex);
        }
        UserCarData car = userCars[carIndex];
        string key = Car_Key_Name_Prefix + carIndex;
        car.owned = PlayerPrefs.GetInt(key + "Owned", carIndex == 0 ? 1 : 0) == 1;
        car.engineLevel = PlayerPrefs.GetInt(key + "Part0", 0);
        car.suspensionLevel = PlayerPrefs.GetInt(key + "Part1", 0);
        car.transmissionLevel = PlayerPrefs.GetInt(key + "Part2", 0);
        car.nitroLevel = PlayerPrefs.GetInt(key + "Part3", 0);
        car.colorIndex = PlayerPrefs.GetInt(key + "Color", car.GetCarData().colorIndex[0]);
        for (int i = 0; i < car.colorStatus.Length; i++)
        {
            car.colorStatus[i] = PlayerPrefs.GetInt(key + "ColorStatus" + i, i == 0 ? 1 : 0);
        }
        return car;
    }

    public void BuyCar(int carIndex)
    {
        GetUserCarData(carIndex).owned = true;
        PlayerPrefs.SetInt(Car_Key_Name_Prefix + carIndex + "Owned", 1);
    }

    public void UpdateCarColorData(int carIndex, int colorIndex)
    {
        GetUserCarData(carIndex).colorIndex = colorIndex;
        PlayerPrefs.SetInt(Car_Key_Name_Prefix + carIndex + "Color", colorIndex);
    }

    public void UpdateCarColorStatus(int carIndex, int slotIndex, int status)
    {
        GetUserCarData(carIndex).colorStatus[slotIndex] = status;
        PlayerPrefs.SetInt(Car_Key_Name_Prefix + carIndex + "ColorStatus" + slotIndex, status);
    }

    public void UpgradeCarParts(int carIndex, int engineLevel, int suspensionLevel, int transmissionLevel, int nitroLevel)
    {
        string key = Car_Key_Name_Prefix + carIndex + "Part";
        PlayerPrefs.SetInt(key + 0, engineLevel);
        PlayerPrefs.SetInt(key + 1, suspensionLevel);
        PlayerPrefs.SetInt(key + 2, transmissionLevel);
        PlayerPrefs.SetInt(key + 3, nitroLevel);
    }

    // The start time (Utils.GetTimeNow) of the upgrade of one part from one level; 0 when none runs.
    public void SetUpgradeCar(int carIndex, int partIndex, int level, long startTime)
    {
        PlayerPrefs.SetInt(Car_Key_Name_Prefix + carIndex + "Part" + partIndex + "Level" + level + "Time", (int)startTime);
    }

    public long GetUpgradeCarTime(int carIndex, int partIndex, int level)
    {
        return PlayerPrefs.GetInt(Car_Key_Name_Prefix + carIndex + "Part" + partIndex + "Level" + level + "Time", 0);
    }

    public int GetMoney(int moneyType)
    {
        return PlayerData.Instance.GetItem(moneyType == 1 ? 1 : 2);
    }

    public void SaveMoney(int moneyType, int delta)
    {
        PlayerData.Instance.SetItem(moneyType == 1 ? 1 : 2, GetMoney(moneyType) + delta);
        if (moneyType == 1 && coinAddListener != null)
        {
            coinAddListener(delta, true);
        }
        else if (moneyType != 1 && goldAddListener != null)
        {
            goldAddListener(delta, true);
        }
    }

    public bool IsTaskCollected(int taskId)
    {
        return PlayerPrefs.GetInt(TaskCollected_Key_Name_Prefix + taskId, 0) == 1;
    }

    // The reward is money of type 1, the money the achievements count.
    public void CollectAchievement(int taskId)
    {
        PlayerPrefs.SetInt(TaskCollected_Key_Name_Prefix + taskId, 1);
        SaveMoney(1, DataLoader.GetAchievement(taskId).reward);
    }

    public int GetStarCount(int seasonIndex, int missionIndex, int levelIndex)
    {
        return PlayerPrefs.GetInt(Star_Key_Name_Prefix + seasonIndex + "_" + missionIndex + "_" + levelIndex, 0);
    }
}
