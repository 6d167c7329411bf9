using UnityEngine;

// The main menu's top bar: the player's gold (cash) and coins, and the button that offers a video
// for free coins.
public class UITopBarNew : MonoBehaviour
{
    public UILabel Gold;
    public UILabel Coin;
    public UIButton VideoButton;

    public void Show()
    {
        gameObject.SetActiveRecursively(true);
        UpdateDataNum();
    }

    public void Hide()
    {
        gameObject.SetActiveRecursively(false);
    }

    public void UpdateDataNum()
    {
        Gold.text = PlayerData.Instance.GetGold().ToString();
        Coin.text = PlayerData.Instance.GetCoin().ToString();
    }

    // The video button works only while an ad is ready and coins are left for today.
    public void ChangeVideoButtonStatus(bool adsReady, bool hasCoinsLeft)
    {
        VideoButton.isEnabled = adsReady && hasCoinsLeft;
    }

    public void VideoPressed()
    {
        AudioController.instance.play(AudioType.Click);
        UIMainMenuController.instance.ShowThirdLayerWindow(ThirdLayerState.VideoReward);
    }
}
