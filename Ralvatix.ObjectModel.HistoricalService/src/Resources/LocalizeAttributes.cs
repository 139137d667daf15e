/*
 * Attributes for the component model whose constructor text is used as a resource key: on first
 * use they look it up through LR.GetString and show the localized text, keeping the original text
 * when no resource is found.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.HistoricalService.Resources
{
	[Serializable, AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LCategoryAttribute : CategoryAttribute
	{
		public LCategoryAttribute(string category)
			: base(category)
		{
		}

		/// <summary>
		/// The base CategoryAttribute keeps the given name when this returns null, so a category
		/// without a resource stays unchanged.
		/// </summary>
		protected override string GetLocalizedString(string name)
		{
			return LR.GetString(name);
		}
	}


	[Serializable, AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LDescriptionAttribute : DescriptionAttribute
	{
		public LDescriptionAttribute(string description)
			: base(description)
		{
		}

		private bool m_localized;

		public override string Description
		{
			get
			{
				if (!m_localized)
				{
					// The first read swaps the key for its looked-up text, and the flag stops
					// later reads from using that text as a key again; a null lookup keeps the key
					// as the description.
					DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
					m_localized = true;
				}
				return base.Description;
			}
		}
	}


	[Serializable, AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LDisplayNameAttribute : DisplayNameAttribute
	{
		public LDisplayNameAttribute(string displayName)
			: base(displayName)
		{
		}

		private bool m_localized = false;

		public override string DisplayName
		{
			get
			{
				if (!m_localized)
				{
					// Same one-time lookup as the description attribute, with a null result
					// keeping the key.
					DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
					m_localized = true;
				}
				return DisplayNameValue;
			}
		}
	}
}
