using UnityEngine;

// The coin store of a race scene (InGameStorePage), opened by the not-enough dialog: the menu shop's
// six coin packs, each asked of the store, and a close button.
public class UIInGameStore : UIPage
{
    // AddGem1..AddGem6 ask for coinSkus[0..5], as in the menu's shop.
    public void AddGem(GameObject button)
    {
        AudioController.instance.play(AudioType.Click);
        Platform.Billing(Platform.coinSkus[int.Parse(button.name.Substring(6)) - 1]);
    }

    public void ClosePressed()
    {
        AudioController.instance.play(AudioType.Click);
        Hide();
    }
}
