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
	}
}
