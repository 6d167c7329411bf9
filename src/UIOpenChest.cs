using UnityEngine;

// The chest after a race with a mission done (GameScene.OpenChestPage): the prizes of the level's
// MissionReward row for the race's stars, and a spin that draws one of those left, credited at once.
// The first spin is free and gives the row's first-spin prize; each later one costs SpinCost coins,
// or opens the not-enough dialog. The daily bonus, when due, opens over the page.
public class UIOpenChest : UIPage
{
    public const int SpinCost = 5;

    public UISprite[] ItemIcons;
    public UILabel[] ItemNums;
    public UISprite RewardIcon;
    public UILabel RewardNum;
    public UILabel PlayerGem;
    public UILabel SpinCostLabel;
    public UIButton SpinButton;
    public UINotEnough NotEnoughPage;
    public UIDaily DailyPage;

    private FinishLevelReward reward;
    private int spins;

    public override void Show()
    {
        base.Show();
        int stars = 0;
        foreach (LevelMission mission in ItemManager.Instance.LM)
        {
            if (mission.Finished)
            {
                stars++;
            }
        }
        reward = DataLoader.GetLevelChestData(GameData.levelIndex, stars);
        spins = 0;
        RewardIcon.spriteName = string.Empty;
        RewardNum.text = string.Empty;
        Refresh();
        if (Platform.GetBonusCount() != -1 && PlayerData.Instance.RatePoped)
        {
            DailyPage.Show();
        }
    }

    // The prizes left and the price of the next spin.
    private void Refresh()
    {
        for (int i = 0; i < ItemIcons.Length; i++)
        {
            NGUITools.SetActive(ItemIcons[i].gameObject, i < reward.ItemID.Length);
            if (i < reward.ItemID.Length)
            {
                ItemIcons[i].spriteName = ItemManager.Instance.GetItemSpriteName(reward.ItemID[i]);
                ItemNums[i].text = reward.ItemNum[i].ToString();
            }
        }
        SpinCostLabel.text = spins == 0 ? "FREE" : SpinCost.ToString();
        SpinButton.isEnabled = reward.ItemID.Length > 0;
        UpdatePlayerGem();
    }

    public void UpdatePlayerGem()
    {
        PlayerGem.text = PlayerData.Instance.GetCoin().ToString();
    }

    public void SpinPressed()
    {
        AudioController.instance.play(AudioType.Click);
        int id;
        int num;
        if (spins == 0)
        {
            reward.GetFirstReward(out id, out num);
        }
        else if (PlayerData.Instance.GetCoin() < SpinCost)
        {
            GameData.NEType = NotEnoughType.Gem;
            NotEnoughPage.Show();
            return;
        }
        else
        {
            PlayerData.Instance.SetCoin(PlayerData.Instance.GetCoin() - SpinCost);
            reward.GetReward(out id, out num);
        }
        spins++;
        PlayerData.Instance.SetItem(id, PlayerData.Instance.GetItem(id) + num);
        RewardIcon.spriteName = ItemManager.Instance.GetItemSpriteName(id);
        RewardNum.text = num.ToString();
        Refresh();
    }

    // On to the main menu, through the loading scene.
    public void NextPressed()
    {
        AudioController.instance.play(AudioType.Click);
        if (JumpRaceManager.instance != null)
        {
            JumpRaceManager.instance.MainMenu();
        }
        else
        {
            UIStateManager.Instance.GetComponent<GameScene>().GoToMainMenu();
        }
    }
}
