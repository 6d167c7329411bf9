namespace AnimationOrTween
{
	/// <summary>
	/// Type of the action to perform on click.
	/// </summary>
	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

	/// <summary>
	/// Conditions that must be met for the on-click active state to actually deactivate the object at the end.
	/// </summary>
	public enum DisableCondition
	{
		/// <summary>
		/// The sign matches the Direction value that must finish before the object is disabled.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// Conditions that must be met for the on-click active state to be activated.
	/// </summary>
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}

	/// <summary>
	/// Play the forward, reverse, or toggle the animation.
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// Values are signed so the direction can be applied as a multiplier on playback.
		/// </summary>
		Reverse = -1, // Play the animation in reverse
		Toggle = 0,   // If the animation is playing in reverse (or was reversed and hasn't yet begun playing forward), it will go forward instead, and vice versa.
		Forward = 1,  // Play the animation forward
	}
}
