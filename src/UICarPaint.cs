/*
 * Lets the player preview and buy paint for the car picked in the main menu. RGBAS stores five
 * swatch colors per car as 0 to 255 components, Show tints ColorSprite from the car's block, and
 * carcolors holds the car's color ids by swatch slot. ChangeColor previews a slot and saves it
 * only if it is owned, and BuyColor spends 10 coins to own the current slot. Hide puts back slot
 * 0's color when the page closes on an unowned slot, and Refresh shows the buy button only for an
 * unowned slot other than slot 0.
 */
using System;
using UnityEngine;

public class UICarPaint : UIPage {
    public UIButton BuyColorButton;
    public UISprite[] ColorSprite;
    /// <summary>
    /// Color ids by zero-based swatch slot, copied from the car's colorIndex list on Awake and
    /// again on each Show.
    /// </summary>
    private int[] carcolors;
    private Color swatchColor;
    private String[] nameParts;
    /// <summary>
    /// Zero-based slot last picked. It starts at 0 and carries over between Show calls unless Hide
    /// resets it.
    /// </summary>
    private int currentcolorindex;
    /// <summary>
    /// Read at carIndex * 5 + slot; each component is divided by 255 before use.
    /// </summary>
    public static Vector3[] RGBAS = {
                                               new Vector3(198,77,44), new Vector3(179,73,172), new Vector3(58,54,49), new Vector3(202,141,68), new Vector3(77,103,162),   //	小熊种子(76-80)
            new Vector3(230,26,12),new Vector3(255,190,30), new Vector3(245,126,26), new Vector3(158,135,206), new Vector3(70,70,70),                 //	奶牛猫(81-85)
            new Vector3(107,167,61), new Vector3(221,81,76),new Vector3(99,60,196), new Vector3(74,183,155), new Vector3(70,70,70),                         //	树獭(86-90)
            new Vector3(33,69,230), new Vector3(255,52,39),new Vector3(165,29,202), new Vector3(0,100,50), new Vector3(70,70,70),                          //	白熊(91-95)
            new Vector3(226,42,32), new Vector3(255,136,48),new Vector3(0,220,220), new Vector3(221,44,234), new Vector3(255,200,72),                                                  //	小惊雷(96-100)
            new Vector3(255,72,40), new Vector3(255,134,53),new Vector3(74,74,74), new Vector3(255,255,255), new Vector3(0,125,180),              //	山猪剑龙(101-105)
            new Vector3(156,144,57), new Vector3(194,194,194),new Vector3(39,173,185), new Vector3(48,46,42), new Vector3(80,103,50),                  //	长嘴翼龙(106-110)
            new Vector3(255,220,65), new Vector3(255,90,70),new Vector3(52,155,240), new Vector3(150,70,255), new Vector3(247,140,0),               //	长毛象(111-115)
            new Vector3(50,173,119), new Vector3(196,56,48),new Vector3(137,203,206), new Vector3(255,206,88), new Vector3(221,86,181),               //	北美巨鹿(116-120)
            new Vector3(51,118,236), new Vector3(70,165,00),new Vector3(225,177,00), new Vector3(133,63,55), new Vector3(204,131,30)                  //	三角龙(121-125)
        };
    void Awake() {
        carcolors = new int[7];
        for (int i = 0; i < carcolors.Length; i++) {
            carcolors[i] = UIMainMenuController.instance.data.GetCarData().colorIndex[i];
        }
        Refresh();
        // Left fully transparent here; Show sets alpha to 1 before each swatch is tinted.
        swatchColor = new Color(0, 0, 0, 0);
    }

    public override void Show() {
        base.Show();
        carcolors = new int[7];
        for (int i = 0; i < carcolors.Length; i++) {
            carcolors[i] = UIMainMenuController.instance.data.GetCarData().colorIndex[i];
        }
        for (int i = 0; i < ColorSprite.Length; i++) {
            swatchColor.a = 1f;
            // Vector3 components are floats, so dividing by 255 maps them to 0..1. For carIndex 2
            // and slot 3, the entry read is RGBAS[13].
            swatchColor.r = RGBAS[UIMainMenuController.carIndex*5+i].x / 255;
            swatchColor.g = RGBAS[UIMainMenuController.carIndex*5+i].y / 255;
            swatchColor.b = RGBAS[UIMainMenuController.carIndex*5+i].z / 255; 
            ColorSprite[i].color = swatchColor;
        }
        Refresh();
    }

    public void ChangeColor(GameObject obj) {
        AudioController.instance.play(AudioType.Click);
        // The slot number is the text after the 'r' in the button's name: "Color3" splits into
        // "Colo" and "3", giving slot 2. A name without 'r' is ignored, and a non-numeric second
        // part makes int.Parse throw.
        nameParts = obj.name.Split('r');
        if (nameParts.Length >= 2) {
            currentcolorindex = int.Parse(nameParts[1]) - 1;
            // The preview is applied whether or not the color is owned. Only an owned color, with
            // a status other than 0, is stored as the car's color and saved.
            UIMainMenuController.instance.ChangeCarColor(carcolors[currentcolorindex]);
            if (UIMainMenuController.instance.data.colorStatus[currentcolorindex] != 0) {
                UIMainMenuController.instance.data.colorIndex = carcolors[currentcolorindex];
                GamePreferences.Instance.UpdateCarColorData(UIMainMenuController.carIndex, carcolors[currentcolorindex]);
            }
            Refresh();
        }
    }

    public void BuyColor() {
        AudioController.instance.play(AudioType.Click);
        // The price is 10 coins. When the player is short, GameData.NEType is set to Gem before
        // the NotEnough window opens.
        if (PlayerData.Instance.GetCoin() >= 10) {
            PlayerData.Instance.SetCoin(PlayerData.Instance.GetCoin() - 10);
            UIMainMenuController.instance.TopBar.UpdatePlayerItemNum();
            // Marks the slot as owned in memory and in GamePreferences, and saves it as the car's
            // current color.
            UIMainMenuController.instance.data.colorStatus[currentcolorindex] = 1;
            GamePreferences.Instance.UpdateCarColorData(UIMainMenuController.carIndex, carcolors[currentcolorindex]);
            GamePreferences.Instance.UpdateCarColorStatus(UIMainMenuController.carIndex, currentcolorindex, 1);
            Refresh();
        } else {
            GameData.NEType = NotEnoughType.Gem;
            UIMainMenuController.instance.ShowSecondLayerWindow(SecondLayerState.NotEnough);
        }
    }

    private void Refresh() {
        // Slot 0 never shows the buy button, even when its status is 0.
        if (UIMainMenuController.instance.data.colorStatus[currentcolorindex] == 0 && currentcolorindex != 0) {
            NGUITools.SetActive(BuyColorButton.gameObject, true);
        } else {
            NGUITools.SetActive(BuyColorButton.gameObject, false);
        }
    }

    public override void Hide() {
        // Closing on an unowned slot restores slot 0's color and resets the slot, so an unbought
        // preview does not stay on the car.
        if (UIMainMenuController.instance.data.colorStatus[currentcolorindex] == 0) {
            GamePreferences.Instance.UpdateCarColorData(UIMainMenuController.carIndex, carcolors[0]);
            UIMainMenuController.instance.ChangeCarColor(carcolors[0]);
            currentcolorindex = 0;
        }
        base.Hide();
    }

    public void FanButtonPressed() {
        UIMainMenuController.instance.FanButtonPressed();
    }
}
