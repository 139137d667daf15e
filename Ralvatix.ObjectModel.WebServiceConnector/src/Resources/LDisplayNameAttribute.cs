using System;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.WebServiceConnector.Resources
{
	[Serializable]
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LDisplayNameAttribute : DisplayNameAttribute
	{
		private bool m_localized;

		public LDisplayNameAttribute(string displayName) : base(displayName) { }

		public override string DisplayName
		{
			get
			{
				if (!m_localized)
				{
					// The key is replaced once by its localized text. A missing key keeps the
					// given text.
					DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
					m_localized = true;
				}
				return DisplayNameValue;
			}
		}
	}
}
