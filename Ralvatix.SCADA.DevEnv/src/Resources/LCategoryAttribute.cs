/*
 * Supplies a property-grid category whose text is a key looked up in the Strings resources through
 * LR, keeping the key itself when no entry exists.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.SCADA.Devenv.Resources
{
	/// <summary>
	/// Localizable category attribute.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	sealed class LCategoryAttribute : CategoryAttribute
	{
		public LCategoryAttribute(string category) : base(category)
		{
		}

		protected override string GetLocalizedString(string name)
		{
			return LR.GetString(name);
		}
	}
}
