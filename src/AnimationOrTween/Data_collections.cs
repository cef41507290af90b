namespace AnimationOrTween
{
	/// <summary>
	/// This enum defines when a Tween Action should be triggered
	/// </summary>
	public enum Trigger
	{
		OnClick,            // UIButton, UIImageButton.
		OnHover,            // UIButton, UIImageButton.
		OnPress,            // UIButton, UIImageButton.
		OnHoverTrue,        // UIButton, UIImageButton.
		OnHoverFalse,       // UIButton, UIImageButton.
		OnPressTrue,        // UIButton, UIImageButton.
		OnPressFalse,       // UIButton, UIImageButton.
		OnActivate,         // UIToggle
		OnActivateTrue,     // UIToggle
		OnActivateFalse,	// UIToggle
		OnDoubleClick,      // First and Last button in scrollbar.
		OnSelect,           // If UICamera.selectedObject == gameObject
		OnSelectTrue,       // If UICamera.selectedObject == gameObject && isHighlighted == true
		OnSelectFalse,      // If UICamera.selectedObject == gameObject && isHighlighted == false
	}

	/// <summary>
	/// When should the tween action be disabled?
	/// </summary>
	public enum DisableCondition
	{
		/// <summary>
		/// The sign of each value matches the Direction value it refers to: -1 reverse, 1 forward.
		/// </summary>
		DisableAfterReverse = -1,           // after playing in reverse
		DoNotDisable = 0,                   // never
		DisableAfterForward = 1,            // after playing forward
	}

	/// <summary>
	/// What happens to tweens that are disabled?
	/// </summary>
	public enum EnableCondition
	{
		DoNothing = 0,                      // Don't touch the tween. The gameObject should be enabled.
		EnableThenPlay = 1,                 // Enable the gameObject and tween, then play.
		/// <summary>
		/// Plays the tween without enabling a disabled object first.
		/// </summary>
		IgnoreDisabledState = 2,            // Just play the tween regardless of whether the object is active or not
	}

	/// <summary>
	/// Which direction the tween action plays in.
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward match the sign of the tween direction; Toggle flips the current
		/// direction.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
