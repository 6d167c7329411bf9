using System;
using UnityEngine;

// Asks to open the star-gated level GameData.LevelToUnlock. It opens once the player's stars reach
// the level's Var.UnLockStar entry; with fewer stars the page only says how many are missing.
public class UIUnlockConfirm : UIPage
{
    public UILabel Hint;
    public UIButton ConfirmButton;

    private bool enoughStars;

    public override void Show()
    {
        base.Show();
        int level = GameData.LevelToUnlock;
        int needed = Var.UnLockStar[Array.IndexOf(Var.NeedUnlockLevel, level)];
        int stars = PlayerData.Instance._TotalStar;
        enoughStars = stars >= needed;
        if (enoughStars)
        {
            Hint.text = "Unlock level " + level + " with your " + stars + " stars?";
        }
        else
        {
            Hint.text = "Level " + level + " needs " + needed + " stars.\nYou have " + stars + ".";
        }
        ConfirmButton.isEnabled = enoughStars;
    }

    public void ConfirmPressed()
    {
        AudioController.instance.play(AudioType.Click);
        if (enoughStars)
        {
            UIMainMenuController.instance.LevelSelectPage.OnUnlockSuccess();
        }
        UIMainMenuController.instance.Back();
    }

    public void CancelPressed()
    {
        AudioController.instance.play(AudioType.Click);
        UIMainMenuController.instance.Back();
    }
}
