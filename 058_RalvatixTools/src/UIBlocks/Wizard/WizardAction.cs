namespace Ralvatix.Tools.UIBlocks.Wizard
{
	/// <summary>
	/// Wizard action.
	/// </summary>
	public enum WizardAction
	{
		/// <summary>
		/// Used when back button is pressed.
		/// </summary>
		Back,

		/// <summary>
		/// Used when next button is pressed.
		/// </summary>
		Next,

		/// <summary>
		/// Used when Ok button is pressed.
		/// </summary>
		Ok,

		/// <summary>
		/// Used when Cancel button is pressed.
		/// </summary>
		Cancel,

		/// <summary>
		/// Used when Go To Step is pressed.
		/// </summary>
		Skip,

		/// <summary>
		/// Used when a button carrying Help is pressed: the page's help is shown.
		/// </summary>
		Help,

		// The same actions under the names some pages use.
		Prev = Back,
		Previous = Back,
		Forward = Next,
		Apply = Next,
		Finish = Ok,
		Finished = Ok,
		Feedback = Ok,
	}
}
