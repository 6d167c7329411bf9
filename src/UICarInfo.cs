/*
 * Displays the stats of the car currently chosen in the main menu. Each Show reads the player's
 * UserCarData and the car's DataCar from UIMainMenuController and writes the four numeric labels.
 * It also sizes two bars per stat: the Now bar from the player's value and the Max bar from the
 * DataCar getter called with 5. Each bar is its value as a fraction of a fixed full-scale value,
 * times the background width.
 */
using UnityEngine;

public class UICarInfo : UIPage {
    private const string KPH = "km/h";
    private const string second = "s";
    private const string nitrosymbol = "f";

    public UILabel CarName;
    public UISprite CarRank;
    public UISprite CarNameBG;

    public UILabel TopSpeedValue;
    public UILabel AccelerationValue;
    public UILabel NitroValue;
    public UILabel HandleValue;

    public UISprite TopSpeedMax;
    public UISprite AccelerationMax;
    public UISprite NitroMax;
    public UISprite HandleMax;

    public UISprite TopSpeedNow;
    public UISprite AccelerationNow;
    public UISprite NitroNow;
    public UISprite HandleNow;

    public UISprite TopSpeedBG;
    public UISprite AccelerationBG;
    public UISprite NitroBG;
    public UISprite HandleBG;

    public UIButton PreCarButton;
    public UIButton NextCarButton;


    UserCarData data;
    DataCar carData;

    /// <summary>
    /// Name background width for a five-character name; UpdateCarInfo widens or narrows it from
    /// there.
    /// </summary>
    int BaseCarNameBGWidth = 200;

    public override void Hide() {
        base.Hide();
    }
    /// <summary>
    /// Refreshing after base.Show means the page always shows the car that is selected when it
    /// opens.
    /// </summary>
    public override void Show() {
        base.Show();
        UpdateCarInfo();
    }

    public void UpdateCarInfo() {
        data = UIMainMenuController.instance.data;
        carData = UIMainMenuController.instance.carData;
        TopSpeedValue.text = data.TopSpeed.ToString();
        // The G7 format prints at most seven significant digits.
        AccelerationValue.text = data.MaxAcceleration.ToString("G7");
        NitroValue.text = data.NitroAcceleration.ToString("G7");
        HandleValue.text = data.ControlScore.ToString("G7");

        // The full scales are 350 for top speed, 13 for acceleration, 8 for nitro and 400 for
        // handling. With a top speed of 210 and a 300-wide background, the bar is 210 / 350 * 300
        // = 180. The int cast truncates, and a value above the full scale gives a bar wider than
        // its background.
        TopSpeedMax.width = (int)((carData.GetTopSpeed(5, 5) / 350f) * TopSpeedBG.width);
        TopSpeedNow.width = (int)((data.TopSpeed / 350f) * TopSpeedBG.width);
        AccelerationMax.width = (int)((carData.GetMaxAccleration(5, 5) / 13f) * AccelerationBG.width);
        AccelerationNow.width = (int)((data.MaxAcceleration / 13f) * AccelerationBG.width);
        NitroMax.width = (int)((carData.GetNitroAcceleration(5) / 8f) * NitroBG.width);
        NitroNow.width = (int)((data.NitroAcceleration / 8f) * NitroBG.width);
        HandleMax.width = (int)((carData.GetControlScore(5) / 400f) * HandleBG.width);
        HandleNow.width = (int)((data.ControlScore / 400f) * HandleBG.width);

        CarName.text = carData.carName;

        // Each character beyond five adds 16: a nine-character name gives (9 - 5) * 16 + 200 =
        // 264, and a three-character name shrinks the width to 168.
        CarNameBG.width = (carData.carName.Length - 5) * 16 + BaseCarNameBGWidth;
        CarRank.spriteName = carData.carRank;
    }
   
    public void HideChangeCarButton() {
        NGUITools.SetActive(PreCarButton.gameObject, false);
        NGUITools.SetActive(NextCarButton.gameObject, false);
    }

    public void HideCarName() {
        NGUITools.SetActive(CarName.gameObject, false);
        NGUITools.SetActive(CarRank.gameObject, false);
        NGUITools.SetActive(CarNameBG.gameObject, false);
    }

    public void ShowCarName() {
        NGUITools.SetActive(CarName.gameObject, true);
        NGUITools.SetActive(CarRank.gameObject, true);
        NGUITools.SetActive(CarNameBG.gameObject, true);
    }

    public void FanButtonPressed() {
        UIMainMenuController.instance.FanButtonPressed();
    }
}
