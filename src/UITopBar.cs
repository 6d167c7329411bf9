/*
 * Top menu bar showing coin and gold totals. It stays in sync with GamePreferences by subscribing
 * its two CoinAdder displays to the money listeners in Awake, removing them in OnDestroy, and
 * seeding them in Start with money types 1 and 2. ChangeState picks which parts show for each UI
 * state, and OnButtonClick routes button events by button name.
 */
using UnityEngine;

public class UITopBar : Singleton<UITopBar>
{
    public CoinAdder textCoin;
    public CoinAdder textGold;

    public GameObject buttonBack;
    public GameObject buttonSetting;

    public GameObject namePlayer;
    public UILabel textNamePlayer;
    public GameObject nameState;
    public UILabel textNameState;

    protected override void Awake()
    {
        base.Awake();

        // Subscribing here and unsubscribing in OnDestroy stops GamePreferences from calling
        // AddMoney on a bar that has been destroyed.
        GamePreferences.Instance.coinAddListener += textCoin.AddMoney;
        GamePreferences.Instance.goldAddListener += textGold.AddMoney;
    }

    protected override void OnDestroy()
    {
        GamePreferences.Instance.coinAddListener -= textCoin.AddMoney;
        GamePreferences.Instance.goldAddListener -= textGold.AddMoney;

        base.OnDestroy();
    }

    void Start()
    {
        // Money type 1 feeds the coin display and type 2 the gold display, matching the SHOP_TYPE
        // values that the coin and gold buttons set below.
        textCoin.AddMoney(GamePreferences.Instance.GetMoney(1), false);
        textGold.AddMoney(GamePreferences.Instance.GetMoney(2), false);
    }

    public void ChangeState(UIState state)
    {
        // The main menu shows the bar with the player name but without the state name or back
        // button, in-game and loading states hide the whole bar, and every other state shows the
        // state name and back button instead of the player name.
        if (state is UIMainMenuState)
        {
            NGUITools.SetActive(gameObject, true);
            NGUITools.SetActive(nameState, false);
            NGUITools.SetActive(buttonBack, false);
        }
        else if (state is UIGameRunning || state is UIGameLoading)
        {
            NGUITools.SetActive(gameObject, false);
        }
        else
        {
            NGUITools.SetActive(gameObject, true);
            NGUITools.SetActive(namePlayer, false);
            NGUITools.SetActive(nameState, true);
            NGUITools.SetActive(buttonBack, true);
        }

        PlayAnimation(true);
    }

    public void PlayAnimation(bool isIn)
    {
        if (isIn)
        {
            animation.Play("UITopIn");
            // Setting the speed to 1 / timeScale keeps the clip's real-time length steady when
            // game time is scaled; for example, timeScale 0.5 gives a speed of 2.
            animation["UITopIn"].speed = 1f / Time.timeScale;
        }
        else
        {
            animation.Play("UITopOut");
            animation["UITopOut"].speed = 1f / Time.timeScale;
        }
    }

    public void OnButtonClick(string buttonName, int buttonId)
    {
        switch (buttonName)
        {
            case "ui_TopMenu_Coin":
                UIShopState.SHOP_TYPE = 1;
                Singleton<UIStateManager>.Instance.GoNext(UIShopState.StateName);
                break;
            case "ui_TopMenu_Gold":
                UIShopState.SHOP_TYPE = 2;
                Singleton<UIStateManager>.Instance.GoNext(UIShopState.StateName);
                break;
            case "ui_TopMenu_Achievement":
                Singleton<UIStateManager>.Instance.GoNext(UIAchievementState.StateName);
                break;
            case "btBack":
                // Back is handed to whichever state is current.
                Singleton<UIStateManager>.Instance.currentState.BackState(null);
                break;
            case "showColorPalette":
                if (buttonBack.active)
                {
                    GameHelper.SetActive(gameObject, false);
                    gameObject.active = true;
                }
                else
                {
                    // Restores the same layout that ChangeState uses for non-menu states.
                    NGUITools.SetActive(gameObject, true);
                    NGUITools.SetActive(namePlayer, false);
                    NGUITools.SetActive(nameState, true);
                    NGUITools.SetActive(buttonBack, true);
                }
                break;
            case "ui_TopMenu_Setting":
                // The bar slides out before the settings dialog opens.
                PlayAnimation(false);
                Singleton<UIStateManager>.Instance.ShowDialog(DialogSettings.DialogName);
                break;
        }
    }
}
