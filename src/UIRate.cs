/*
 * Rating prompt: Show hides the platform feature view, and both buttons close through Hide, which
 * restores it and clears the first-in flag.
 */
using UnityEngine;

public class UIRate : UIPage {

	public void ClosePressed()
    {
        this.Hide();
    }

    public void RatePressed()
    {
        Platform.Rating();
        this.Hide();
    }
    public override void Hide()
    {
        Platform.ShowFeatureView();
        PlayerData.Instance.SetFirstIn(false);

        base.Hide();
    }
    public override void Show()
    {
        base.Show();
        Platform.HideFeatureView();
    }
}
