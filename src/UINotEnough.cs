/*
 * Shows a dialog saying the player lacks cash, coins or patches, and on confirm sends them toward
 * a store. Show picks the hint and title from GameData.NEType, and NextPressed reads the same
 * value to set GameData.StoreItemMode and choose a route. The route depends on which singleton is
 * present: the main-menu controller, the UIStateManager's GameScene, or JumpRaceManager. NEType
 * therefore has to be set before Show and stay unchanged until a button is pressed.
 */
using UnityEngine;

public class UINotEnough : UIPage {

    public UILabel NotEnoughHint;
    public UILabel NotEnoughTitle;

    private string NotEnoughMoney = "Cash is insufficient,\n whether to go to the store to buy?";
    private string NotEnoughGem = "Coins is insufficient,\n whether to go to the store to buy?";
    private string NotEnoughItem = "Patch is Insufficient, in the Chest \n or Mission have the chance to get it.";
    private string NotEnoughMoneyTitle = "NOT ENOUGH CASH";
    private string NotEnoughGemTitle = "NOT ENOUGH COINS";
    private string NotEnoughItemTitle = "NOT ENOUGH PATCH";

    override public void Show()
    {
        base.Show();
        switch(GameData.NEType)
        {
            case NotEnoughType.Gem:
                NotEnoughHint.text = NotEnoughGem;
                NotEnoughTitle.text = NotEnoughGemTitle;
                break;
            case NotEnoughType.Money:
                NotEnoughHint.text = NotEnoughMoney;
                NotEnoughTitle.text = NotEnoughMoneyTitle;
                break;
            case NotEnoughType.Item:
                NotEnoughHint.text = NotEnoughItem;
                NotEnoughTitle.text = NotEnoughItemTitle;
                break;
            // Any NEType value outside the three listed cases shows the cash text, matching
            // NextPressed's default branch.
            default:
                NotEnoughHint.text = NotEnoughMoney;
                NotEnoughTitle.text = NotEnoughMoneyTitle;
                break;
        }
    }

    public void NextPressed()
    {
        AudioController.instance.play(AudioType.Click);
        switch(GameData.NEType)
        {
            case NotEnoughType.Gem:
                GameData.StoreItemMode = 1;
                // Routes are tried in a fixed order: main-menu controller, then UIStateManager,
                // then JumpRaceManager. The last branch needs JumpRaceManager.instance to be set
                // when both others are null.
                if(UIMainMenuController.instance != null)
                {
                    // In the main menu, Back is called before ShowMenu(Shop), and this page's own
                    // Hide is not called.
                    UIMainMenuController.instance.Back();
                    UIMainMenuController.instance.ShowMenu(MainMenuState.Shop);
                }
                else if(UIStateManager.Instance != null)
                {
                    // In a game scene, Gem opens the in-game store page on top and hides this
                    // dialog without leaving the scene, unlike the other types.
                    UIStateManager.Instance.GetComponent<GameScene>().InGameStorePage.Show();
                    this.Hide();
                }
                else
                {
                    JumpRaceManager.instance.InGameStorePage.Show();
                    this.Hide();
                }
                break;
            case NotEnoughType.Money:
                GameData.StoreItemMode = 0;
                if(UIMainMenuController.instance != null)
                {
                    UIMainMenuController.instance.Back();
                    UIMainMenuController.instance.ShowMenu(MainMenuState.Shop);
                }
                else if(UIStateManager.Instance != null)
                {
                    // The flag is stored, with StoreItemMode already 0, before the call that
                    // navigates to the main menu.
                    GameData.OpenStoreOnMainMenu = true;
                    UIStateManager.Instance.GetComponent<GameScene>().GoToMainMenu();
                }
                else
                {
                    GameData.OpenStoreOnMainMenu = true;
                    JumpRaceManager.instance.MainMenu();
                }
                break;
            case NotEnoughType.Item:
                // Item takes the same routes as Money, differing only in StoreItemMode 2.
                GameData.StoreItemMode = 2;
                if(UIMainMenuController.instance != null)
                {
                    UIMainMenuController.instance.Back();
                    UIMainMenuController.instance.ShowMenu(MainMenuState.Shop);
                }
                else if(UIStateManager.Instance != null)
                {
                    GameData.OpenStoreOnMainMenu = true;
                    UIStateManager.Instance.GetComponent<GameScene>().GoToMainMenu();
                }
                else
                {
                    GameData.OpenStoreOnMainMenu = true;
                    JumpRaceManager.instance.MainMenu();
                }
                break;
            default:
                // The default repeats the Money branch.
                GameData.StoreItemMode = 0;
                if(UIMainMenuController.instance != null)
                {
                    UIMainMenuController.instance.Back();
                    UIMainMenuController.instance.ShowMenu(MainMenuState.Shop);
                }
                else if(UIStateManager.Instance != null)
                {
                    GameData.OpenStoreOnMainMenu = true;
                    UIStateManager.Instance.GetComponent<GameScene>().GoToMainMenu();
                }
                else
                {
                    GameData.OpenStoreOnMainMenu = true;
                    JumpRaceManager.instance.MainMenu();
                }
                break;
        }
    }

    public void CancelPressed()
    {
        AudioController.instance.play(AudioType.Click);
        // With a main-menu controller, the dialog is left through Back. Elsewhere, Hide is called
        // on the page itself.
        if(UIMainMenuController.instance != null)
        {
            UIMainMenuController.instance.Back();
        }
        else
        {
            this.Hide();
        }
    }

}
