namespace AnimationOrTween
{
	/// <summary>
	/// Select the method with which the GameObject should be disabled.  Disabled GameObjects do not have their Update methods invoked.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// When tweening finishes playing forward, disable if the current direction is forward.
		/// </summary>

		DisableAfterForward = 1,

		/// <summary>
		/// GameObject's active state is never changed as a result of using this tween.
		/// </summary>

		DoNotDisable = 0,

		/// <summary>
		/// When tweening finishes playing in reverse, disable if the current direction is reverse.
		/// </summary>

		DisableAfterReverse = -1,
	}
}
