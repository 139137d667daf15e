namespace Ralvatix.Tools.VerificationServices
{
	using System;

	/// <summary>
	/// This interface will be implemented by all root type visitors so that they can
	/// implement their own trouble grouping mechanism.
	/// </summary>
	public interface ITroubleGroupRoot
	{
		/// <summary>
		/// Gets the unique group Id for this <paramref name="target"/>.
		/// </summary>
		/// <param name="target">Represents the object for the group being searched.</param>
		/// <returns>Unique group Id for this <paramref name="target"/>.</returns>
		Guid GetGroupId(object target);

		/// <summary>
		/// Creates and returns a fresh <see cref="TroubleGroup"/> for the given <paramref name="target"/>.
		/// </summary>
		/// <param name="target">Represents the object for the group being searched.</param>
		/// <returns><see cref="TroubleGroup"/> for the given <paramref name="target"/>.</returns>
		TroubleGroup CreateGroup(object target);
	}
}
