namespace AnimationOrTween
{
	/// <summary>
	/// Different ways of triggering animation.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Always triggered when the object is clicked.
		/// </summary>

		OnClick,

		/// <summary>
		/// Always triggered when the mouse hovers over the collider.
		/// </summary>

		OnHover,

		/// <summary>
		/// Always triggered when the mouse or touch event goes down on the collider.
		/// </summary>

		OnPress,

		/// <summary>
		/// Triggered when the object starts or stops hovering based on the final value.
		/// </summary>

		OnHoverTrue,

		/// <summary>
		/// Triggered when the object starts or stops hovering based on the final value.
		/// </summary>

		OnHoverFalse,

		/// <summary>
		/// Triggered when the object gets or loses the mouse / touch based on the final value.
		/// </summary>

		OnPressTrue,

		/// <summary>
		/// Triggered when the object gets or loses the mouse / touch based on the final value.
		/// </summary>

		OnPressFalse,

		/// <summary>
		/// Triggered when the object gets activated via UITooltip.
		/// </summary>

		OnActivate,

		/// <summary>
		/// Triggered when the object gets activated via UITooltip.
		/// </summary>

		OnActivateTrue,

		/// <summary>
		/// Triggered when the object gets activated via UITooltip.
		/// </summary>

		OnActivateFalse,

		/// <summary>
		/// Double-click event.
		/// </summary>

		OnDoubleClick,

		/// <summary>
		/// Triggered when the checkbox switches between on and off states.
		/// </summary>

		OnSelect,

		/// <summary>
		/// Triggered when the checkbox turns active.
		/// </summary>

		OnSelectTrue,

		/// <summary>
		/// Triggered when the checkbox turns inactive..
		/// </summary>

		OnSelectFalse,
	}
}
