using UnityEngine;

// Offers a video for free coins and says how many of today's rewards are left.
public class UIVideoReward : UIPage
{
    public UILabel TimesLeft;

    public override void Show()
    {
        base.Show();
        TimesLeft.text = PlayerData.Instance.TodayCoinTime.ToString();
    }

    public void ClosePressed()
    {
        AudioController.instance.play(AudioType.Click);
        UIMainMenuController.instance.Back();
    }
}
