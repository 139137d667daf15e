/*
 * Localizes a property-grid category by looking its name up in LR's string resources.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.WebServiceConnector.Resources
{
	[Serializable]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LCategoryAttribute : CategoryAttribute
	{
		public LCategoryAttribute(string category) : base(category) { }

		protected override string GetLocalizedString(string name)
		{
			// For a missing key this returns null, and the base then keeps the given name.
			return LR.GetString(name);
		}
	}
}
