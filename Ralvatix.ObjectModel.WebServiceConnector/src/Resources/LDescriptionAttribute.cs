using System;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.WebServiceConnector.Resources
{
	[Serializable]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LDescriptionAttribute : DescriptionAttribute
	{
		private bool m_localized;

		public LDescriptionAttribute(string description) : base(description) { }

		public override string Description
		{
			get
			{
				if (!m_localized)
				{
					// The key is swapped for the localized text on the first read and cached. If
					// the key is missing, the given text is kept.
					DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
					m_localized = true;
				}
				return base.Description;
			}
		}
	}
}
