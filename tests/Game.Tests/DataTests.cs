using System.Linq;
using Xunit;

// Issue 2: the game data, saved progress and the chests.
public class DataTests
{
    [Fact]
    public void GameDataLoadsFromResources()
    {
        using (new Session().Start())
        {
            DataCar[] cars = DataLoader.GetCarDatas();
            Assert.Equal(4, cars.Length);
            foreach (DataCar car in cars)
                for (int part = 0; part < 4; part++)
                    for (int level = 1; level < 5; level++)
                        Assert.True(car.upgradeTopSpeed[part * 5 + level] >= car.upgradeTopSpeed[part * 5 + level - 1]);
            Assert.True(cars[0].upgradeTopSpeed[4] > cars[0].upgradeTopSpeed[0]);
            for (int level = 1; level <= 15; level++)
                Assert.Equal(3, DataLoader.GetLevelMission(level).Length);
            Assert.Contains(DataLoader.GetLotteryData(), r => r.Chest3FiveMustHave);
        }
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        using (Session s = new Session().Start())
        {
            PlayerData.Instance.SetGold(1234);
            PlayerData.Instance.SetCoin(56);
            PlayerData.Instance.SetItem(1001, 7);
            PlayerData.Instance.SetLevelStar(2, 3);
            PlayerData.Instance.SetLastCanPlayLevel(3, true);
            GamePreferences.Instance.BuyCar(2);
            GamePreferences.Instance.UpgradeCarParts(2, 2, 1, 0, 3);

            s.Start();
            Assert.Equal(1234, PlayerData.Instance.GetGold());
            Assert.Equal(56, PlayerData.Instance.GetCoin());
            Assert.Equal(7, PlayerData.Instance.GetItem(1001));
            Assert.Equal(3, PlayerData.Instance.GetLevelStar(2));
            Assert.Equal(3, PlayerData.Instance.GetLastCanPlayLevel());
            UserCarData car = GamePreferences.Instance.GetUserCarData(2);
            Assert.True(car.owned);
            Assert.Equal(new[] { 2, 1, 0, 3 }, new[] { car.engineLevel, car.suspensionLevel, car.transmissionLevel, car.nitroLevel });
        }
    }

    [Fact]
    public void EveryFifthChestGivesItsMustHaveEntry()
    {
        using (new Session().Start())
        {
            LotteryItemRecord[] table = DataLoader.GetLotteryData();
            LotteryData lottery = new LotteryData();
            lottery.Init();
            for (int opened = 0; opened < 12; opened++)
            {
                PlayerData.Instance.SetChest3Opened(opened);
                int id, num;
                lottery.OpenChest3(out id, out num);
                LotteryItemRecord entry = table.First(r => r.ItemID == id && r.ItemNum == num);
                Assert.True(opened % 5 == 0 ? entry.Chest3FiveMustHave : entry.Chest3Weight > 0);
            }
        }
    }
}
