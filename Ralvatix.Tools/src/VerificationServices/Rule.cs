namespace Ralvatix.Tools.VerificationServices
{
	/// <summary>
	/// Represents a set of base operations provided by the rule-based verification mechanism.
	/// </summary>
	public abstract class Rule
	{
		#region Abstract methods

		/// <summary>
		/// Performs the verification.
		/// </summary>
		/// <param name="target">The object to validate</param>
		/// <param name="group">The group to be filled with the troubles if any.</param>
		protected internal abstract void Check(object target, TroubleGroup group);

		#endregion

		#region Virtual methods
		/// <summary>
		/// Default does nothing; overrides may add troubles to the group.
		/// </summary>
		public virtual void ParseErrors(object target, TroubleGroup group)
        {

        }
		/// <summary>
		/// Default does nothing.
		/// </summary>
		public virtual void Clear()
        {

        }
        #endregion
    }
}
