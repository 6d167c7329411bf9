/*
 * UI state for the selected car's color palette. Enter reads the car's seven color IDs from its
 * DataCar and the player's unlock flags and saved color from GamePreferences, draws the palette
 * through SetColor, and registers OnButtonClick with UIEventManager; Exit removes that listener. A
 * click on a slot previews its color on the car and saves it when the slot is unlocked, and the
 * price button buys the selected slot with coin or gold, opening the shop when funds are short.
 * currentColorIndex, the selected slot, is shared by SetColor and the click handlers, and SetColor
 * updates it.
 */
using UnityEngine;

public class UIViewCarState : UICoroutineState
{
    public static string StateName = "UIViewCar";

    public GameObject panelPalette;
    public GameObject panelColorPalette;
    public GameObject buttonScrollPre;
    public GameObject buttonScrollNext;
    public GameObject buttonPre;
    public GameObject buttonNext;
    public UISprite[] buttonColors;

    /// <summary>
    /// Child parts of each palette button, filled once by AssignParameters at the same indices as
    /// buttonColors.
    /// </summary>
    private UISprite[] buttonColorsBg;
    private UISprite[] spriteLock;
    private UISprite[] spritePriceType;
    private UILabel[] textPrice;
    private GameObject[] priceContainer;

    /// <summary>
    /// Slot position 0..6 of the selected color, not a color ID; lastColorIndex holds the color ID
    /// of the last unlocked slot that SetColor selected.
    /// </summary>
    private int currentColorIndex;
    private int lastColorIndex;
    /// <summary>
    /// Currency and price for each of the seven slots; in SetColor, currency 1 shows the coin icon
    /// and any other value shows the gold icon.
    /// </summary>
    private int[] colorPriceType = new int[] { 0, 0, 0, 0, 1, 1, 0 };
    private int[] colorPrice = new int[] { 10, 10, 10, 10, 10, 10, 10 };
    /// <summary>
    /// colorIndex maps each slot to a color ID; colorStatus holds 1 for unlocked slots and 0 for
    /// locked ones, and it is the array held by the player's car data, so writes to it land there.
    /// </summary>
    private int[] colorIndex;
    private int[] colorStatus;

    private void AssignParameters()
    {
        // A non-null buttonColorsBg means the lookups already ran on an earlier Enter, so they are
        // skipped.
        if (buttonColorsBg != null)
            return;

        int length = buttonColors.Length;
        buttonColorsBg = new UISprite[length];
        spriteLock = new UISprite[length];
        spritePriceType = new UISprite[length];
        textPrice = new UILabel[length];
        priceContainer = new GameObject[length];
        for (int i = 0; i < length; i++)
        {
            Transform trans = buttonColors[i].transform;
            // Each palette button is expected to have children named bg, lock and price, with type
            // and value under price.
            buttonColorsBg[i] = trans.FindChild("bg").GetComponent<UISprite>();
            spriteLock[i] = trans.FindChild("lock").GetComponent<UISprite>();
            priceContainer[i] = trans.FindChild("price").gameObject;
            spritePriceType[i] = trans.FindChild("price/type").GetComponent<UISprite>();
            textPrice[i] = trans.FindChild("price/value").GetComponent<UILabel>();
        }
    }

    public void OnButtonClick(string buttonName, int buttonId)
    {
        switch (buttonName)
        {

            case ("btPalettePre"):
                {
                    // Adding 7 before the modulo keeps the result non-negative, so slot 0 wraps to
                    // 6; the click is then replayed as itemN so the slot's own handling runs.
                    currentColorIndex = (currentColorIndex - 1 + 7) % 7;
                    OnButtonClick("item" + currentColorIndex, -1);
                    break;
                }
            case ("btPaletteNext"):
                {
                    // Slot 6 wraps to 0 the same way.
                    currentColorIndex = (currentColorIndex + 1 + 7) % 7;
                    OnButtonClick("item" + currentColorIndex, -1);
                    break;
                }
            // Matched only so that this handler ignores it; UITopBar has its own case for this
            // button name.
            case ("showColorPalette"):
                {
                    break;
                }
            case "btPre":
                {
                    // Steps to the previous (-1) or next (1) car through the state manager.
                    Singleton<UIStateManager>.Instance.RunFunction("ChangeCar",-1, null);
                    break;
                }
            case "btNext":
                {
                    Singleton<UIStateManager>.Instance.RunFunction("ChangeCar",1, null);
                    break;
                }
            case ("item0"):
                {
                    // Slot 0's color is saved as the car's color regardless of its unlock flag.
                    Singleton<UIStateManager>.Instance.RunFunction("ChangeCarColor", colorIndex[0], null);
                    GamePreferences.Instance.UpdateCarColorData(SceneMainMenu.carIndex, colorIndex[0]);
                    SetColor(colorIndex[0]);
                    break;
                }
            case ("item1"):
                {
                    Singleton<UIStateManager>.Instance.RunFunction("ChangeCarColor", colorIndex[1], null);
                    // Slots 1..6 preview on the car whenever they are clicked, but they are saved
                    // only when colorStatus is 1, so a locked color can be viewed without being
                    // kept.
                    if (colorStatus[1] == 1)
                    {
                        GamePreferences.Instance.UpdateCarColorData(SceneMainMenu.carIndex, colorIndex[1]);
                    }
                    SetColor(colorIndex[1]);
                    break;
                }
            case ("item2"):
                {
                    Singleton<UIStateManager>.Instance.RunFunction("ChangeCarColor", colorIndex[2], null);
                    if (colorStatus[2] == 1)
                    {
                        GamePreferences.Instance.UpdateCarColorData(SceneMainMenu.carIndex, colorIndex[2]);
                    }
                    SetColor(colorIndex[2]);
                    break;
                }
            case ("item3"):
                {
                    Singleton<UIStateManager>.Instance.RunFunction("ChangeCarColor", colorIndex[3], null);
                    if (colorStatus[3] == 1)
                    {
                        GamePreferences.Instance.UpdateCarColorData(SceneMainMenu.carIndex, colorIndex[3]);
                    }
                    SetColor(colorIndex[3]);
                    break;
                }
            case ("item4"):
                {
                    Singleton<UIStateManager>.Instance.RunFunction("ChangeCarColor", colorIndex[4], null);
                    if (colorStatus[4] == 1)
                    {
                        GamePreferences.Instance.UpdateCarColorData(SceneMainMenu.carIndex, colorIndex[4]);
                    }
                    SetColor(colorIndex[4]);
                    break;
                }
            case ("item5"):
                {
                    Singleton<UIStateManager>.Instance.RunFunction("ChangeCarColor", colorIndex[5], null);
                    if (colorStatus[5] == 1)
                    {
                        GamePreferences.Instance.UpdateCarColorData(SceneMainMenu.carIndex, colorIndex[5]);
                    }
                    SetColor(colorIndex[5]);
                    break;
                }
            case ("item6"):
                {
                    Singleton<UIStateManager>.Instance.RunFunction("ChangeCarColor", colorIndex[6], null);
                    if (colorStatus[6] == 1)
                    {
                        GamePreferences.Instance.UpdateCarColorData(SceneMainMenu.carIndex, colorIndex[6]);
                    }
                    SetColor(colorIndex[6]);
                    break;
                }
            case ("price"):
                {

                    // Buys the selected slot: with enough of the slot's currency, it hides the
                    // lock and price, marks the slot unlocked, deducts the price by passing a
                    // negative amount to SaveMoney and persists the status; otherwise it opens the
                    // shop on that currency.
                    int type = colorPriceType[currentColorIndex];
                    if (GamePreferences.Instance.GetMoney(type) >= colorPrice[currentColorIndex])
                    {
                        GameHelper.SetActive(spriteLock[currentColorIndex].gameObject, false);
                        GameHelper.SetActive(priceContainer[currentColorIndex], false);
                        colorStatus[currentColorIndex] = 1;
                        GamePreferences.Instance.SaveMoney(type,-colorPrice[currentColorIndex]);
                        GamePreferences.Instance.UpdateCarColorStatus(SceneMainMenu.carIndex, currentColorIndex, 1);
                    }
                    else
                    {
                        UIShopState.SHOP_TYPE = type;
                        GoNextState(UIShopState.StateName);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// index is a color ID, not a slot. Every slot's sprite is set from its own ID in all button
    /// states. The slot whose ID matches becomes currentColorIndex, gets the white highlight and
    /// scrolls into view at x = -40 * slot, so slot 3 gives -120; it shows its lock and price only
    /// while locked. Other slots lose the highlight and show the lock only when locked. If no slot
    /// matches, currentColorIndex keeps its old value and nothing is highlighted.
    /// </summary>
    private void SetColor(int index)
    {
        // The loop stops at the shorter of the two arrays.
        for (int i = 0; i < buttonColors.Length && i < colorIndex.Length; i++)
        {
            string spriteName = "ICON_carpaint_" + colorIndex[i];
            buttonColors[i].spriteName = spriteName;
            UIButton button = buttonColors[i].GetComponent<UIButton>();
            if (button)
            {
                button.pressedSprite = spriteName;
                button.hoverSprite = spriteName;
                button.disabledSprite = spriteName;
                button.normalSprite = spriteName;
            }
            if (index == colorIndex[i])
            {
                currentColorIndex = i;
                GameHelper.SetActive(buttonColorsBg[i].gameObject, true);
                buttonColorsBg[i].color = Color.white;
                buttonColors[i].color = Color.white;
                button.defaultColor = Color.white;
                SpringPanel.Begin(panelColorPalette, new Vector3(-40 * i, 0f, 0f), 6f);
                if (colorStatus[i] == 1)
                {
                    lastColorIndex = colorIndex[i];
                    GameHelper.SetActive(spriteLock[i].gameObject, false);
                    GameHelper.SetActive(priceContainer[i], false);
                }
                else
                {
                    GameHelper.SetActive(spriteLock[i].gameObject, true);
                    GameHelper.SetActive(priceContainer[i], true);
                    // Uses currentColorIndex, which was just set to i, to pick this slot's
                    // currency and price.
                    spritePriceType[i].spriteName = colorPriceType[currentColorIndex] == 1 ? "ICON_Coin" : "ICON_Gold";
                    textPrice[i].text = "" + colorPrice[currentColorIndex];
                }
            }
            else
            {
                GameHelper.SetActive(spriteLock[i].gameObject, colorStatus[i] == 0);
                GameHelper.SetActive(buttonColorsBg[i].gameObject, false);
                GameHelper.SetActive(priceContainer[i], false);
                buttonColors[i].color = Var.buttonDefaultColor;
                button.defaultColor = Var.buttonDefaultColor;
            }
        }
    }

    public override string Key()
    {
        return StateName;
    }

    /// <summary>
    /// AssignParameters and the loading of colorIndex and colorStatus must come before SetColor,
    /// which reads all of them.
    /// </summary>
    public override void Enter(UIState preState, bool isBack, params object[] objects)
    {
        NGUITools.SetActive(buttonPre,false);
        NGUITools.SetActive(buttonNext,false);
        AssignParameters();
        DataCar dataCar = XGameConfigs.instance.GetDataCar(SceneMainMenu.carIndex);
        UserCarData carData = GamePreferences.Instance.GetUserCarData(SceneMainMenu.carIndex);
        colorIndex = dataCar.colorIndex;
        colorStatus = carData.colorStatus;
        SetColor(carData.ColorIndex);
        // Paired with UnRegisterListener in Exit.
        Singleton<UIEventManager>.Instance.RegisterListener(OnButtonClick);
    }

    public override void PreExit(UIState nextState, bool isBack, params object[] objects)
    {

    }

    /// <summary>
    /// Hides the palette and arrow buttons and stops receiving button events.
    /// </summary>
    public override void Exit(UIState nextState, bool isBack, params object[] objects)
    {
        NGUITools.SetActive(panelPalette,false);
        NGUITools.SetActive(buttonPre,false);
        NGUITools.SetActive(buttonNext,false);
        Singleton<UIEventManager>.Instance.UnRegisterListener(OnButtonClick);
    }
}
