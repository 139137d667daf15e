/*
 * Localizes a category attribute by treating its text as a key into the assembly's string
 * resources.
 */
namespace Ralvatix.ObjectModel.NotificationService.Resources
{
	#region Using Directives

	using System;
	using System.ComponentModel;

	#endregion Using Directives

	/// <summary>
	/// This class allows to localize a category attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	[Serializable]
	internal sealed class LCategoryAttribute : CategoryAttribute
	{
		#region Public Constructors

		public LCategoryAttribute(string category) : base(category)
		{
		}

		#endregion Public Constructors





		#region Protected Methods

		protected override string GetLocalizedString(string name)
		{
			// Returns null for a key with no resource entry, and the base class then keeps the key
			// as the category text.
			return LR.GetString(name);
		}

		#endregion Protected Methods
	}
}
