namespace AnimationOrTween
{
	/// <summary>
	/// Special logic to use when enabling the object in question.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// If the GameObject is already in an enabled state when the TweenPlay function is called, do nothing.
		/// </summary>

		DoNothing = 0,

		/// <summary>
		/// If the GameObject is already enabled, this will also enable it, then play the tweens again from the beginning.
		/// </summary>

		EnableThenPlay = 1,

		/// <summary>
		/// Do not use the disabled / enabled state of the GameObject.
		/// </summary>

		IgnoreDisabledState = 2,
	}
}
