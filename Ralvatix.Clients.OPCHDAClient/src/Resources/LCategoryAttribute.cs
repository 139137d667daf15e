using System;
using System.ComponentModel;

namespace Ralvatix.Clients.OPCHDAClient.Resources
{
	/// <summary>
	/// Specifies that an property or a field should be associated with a group in the property grid.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event)]
    internal sealed class LCategoryAttribute : CategoryAttribute
	{
		/// <summary>
		/// The category passed in is a resource key, not display text; the base attribute calls
		/// GetLocalizedString to turn it into text.
		/// </summary>
		public LCategoryAttribute(string category) : base(category)
		{
		}

		/// <summary>
		/// Looks up the localized name of a specified category.
		/// </summary>
		/// <param name="name">name.</param>
		/// <returns></returns>
		protected override string GetLocalizedString(string name)
		{
            // A key that is not found gives null.
            return LR.GetString(name);
        }
	}
}
