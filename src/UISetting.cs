/*
 * Settings page that shows and edits the control type, music, sound, notification and sensitivity
 * preferences. Show calls UpdateButtonStatus, which copies the stored values from GamePreferences
 * and PlayerData into the buttons, toggles, labels and slider. The change handlers then write each
 * edit straight back to those stores. The slider is the exception: it is read back only in Hide.
 */
using UnityEngine;
using DG.Tweening;

public class UISetting : UIPage
{
	public UIButton GravityButton;
	public UIButton VirtualButton;
	
	#region On Off Toggle Button related properties
	/// <summary>
	/// Label texts shown beside each toggle; UpdateButtonStatus and every handler pick one from the
	/// toggle's current value.
	/// </summary>
	private const string ON = "ON";
	private const string OFF = "OFF";
	
	public UIToggle MusicToggle;
	public UIToggle SoundToggle;
	public UIToggle NotifyToggle;
	
	public UILabel MusicLabel;
	public UILabel SoundLabel;
	public UILabel NotifyLabel;
	#endregion

	public UILabel ButtonControlLabel;
	public UILabel GravityControlLabel;

	public UISlider SentivityBar;

	public override void Show ()
	{
		base.Show ();
		
		UpdateButtonStatus();
		
	}
	
	#region Public functions
	/// <summary>
	/// Switches to tilt control (ControlType 1). UpdateButtonStatus then disables the button that
	/// was pressed and enables the other, so only the inactive mode can be chosen.
	/// </summary>
	public void ChangeToGravity()
	{
		AudioController.instance.play(AudioType.Click);
		
		GamePreferences.Instance.ControlType = 1;
		UpdateButtonStatus();
		
		ButtonControlLabel.color = Color.gray;
		GravityControlLabel.color = Color.white;
	}
	/// <summary>
	/// Mirror of ChangeToGravity for ControlType 0.
	/// </summary>
	public void ChangeToButton()
	{
		AudioController.instance.play(AudioType.Click);
		
		GamePreferences.Instance.ControlType = 0;
		UpdateButtonStatus();
		
		ButtonControlLabel.color = Color.white;
		GravityControlLabel.color = Color.gray;
	}
	
	/// <summary>
	/// Brings every widget in line with stored data. ControlType 0 enables GravityButton and dims
	/// GravityControlLabel, and 1 does the reverse. Any other value leaves the buttons and label
	/// colors as they were. Toggles, labels and slider are refreshed in every case.
	/// </summary>
	private void UpdateButtonStatus()
	{
		if(GamePreferences.Instance.ControlType == 0)
		{
			GravityButton.isEnabled = true;
			VirtualButton.isEnabled = false;
			
			ButtonControlLabel.color = Color.white;
			GravityControlLabel.color = Color.gray;
		}
		else if(GamePreferences.Instance.ControlType == 1)
		{
			GravityButton.isEnabled = false;
			VirtualButton.isEnabled = true;
			
			ButtonControlLabel.color = Color.gray;
			GravityControlLabel.color = Color.white;
		}
		
		NotifyToggle.value = PlayerData.Instance.NotifyOn;
		NotifyLabel.text = (NotifyToggle.value == true) ? ON : OFF;
		
		MusicToggle.value = PlayerData.Instance.MusicOn;
		MusicLabel.text = (MusicToggle.value == true) ? ON : OFF;
		
		SoundToggle.value = PlayerData.Instance.SoundOn;
		SoundLabel.text = (SoundToggle.value == true) ? ON : OFF;
		
		SentivityBar.value = GamePreferences.Instance.Sensitivity;
	}
	
	public void ClosePressed()
	{
		AudioController.instance.play(AudioType.Click);
		UIMainMenuController.instance.Back();
	}
	
	// The slider is saved on every way out of the page, the back key too.
	public override void Hide()
	{
		// The active check keeps a Hide on a page that is already hidden from writing the slider's
		// value over the stored sensitivity.
		if(gameObject.active)
			GamePreferences.Instance.Sensitivity = SentivityBar.value;
		base.Hide();
	}
	
	public void CreditPressed()
	{
		AudioController.instance.play(AudioType.Click);
		UIMainMenuController.instance.ShowThirdLayerWindow(ThirdLayerState.Staff);
	}
	
	/// <summary>
	/// Saves the toggle in either branch. Turning music on starts MainMenuBgm only when it is not
	/// already playing, so the track does not restart; turning music off stops that track.
	/// </summary>
	public void MusicChanged()
	{
		AudioController.instance.play(AudioType.Click);
		
		if(MusicToggle.value)
		{
			PlayerData.Instance.SetMusicOn( MusicToggle.value );
			MusicLabel.text = ON;
			
			if( ! AudioController.instance.IsAudioPlaying( AudioType.MainMenuBgm) )
				AudioController.instance.play(AudioType.MainMenuBgm);
		}
		else
		{
			PlayerData.Instance.SetMusicOn( MusicToggle.value );
			MusicLabel.text = OFF;
			AudioController.instance.stop(AudioType.MainMenuBgm);
		}
	}
	
	//FREE BUY MODE
	public void FreeBuy()
	{
		// Flips a global flag on each call, so a second press restores the previous value.
		Var.PURCHASE_IMMEDIATELY = !Var.PURCHASE_IMMEDIATELY;
	}
	
	public void SoundChanged()
	{
		AudioController.instance.play(AudioType.Click);
		
		if(SoundToggle.value == true)
		{
			SoundLabel.text = ON;
		}
		else
		{
			SoundLabel.text = OFF;
		}
		PlayerData.Instance.SetSoundOn( SoundToggle.value );
	}
	
	/// <summary>
	/// The platform is told the value read back from PlayerData after saving, not the toggle's own
	/// value.
	/// </summary>
	public void NotifyChanged()
	{
		AudioController.instance.play(AudioType.Click);
		
		if(NotifyToggle.value == true)
		{
			NotifyLabel.text = ON;
		}
		else
		{
			NotifyLabel.text = OFF;
		}
		PlayerData.Instance.SetNotifyOn( NotifyToggle.value );
		Platform.SetNotificationStatus( PlayerData.Instance.NotifyOn );
	}
	#endregion
}
