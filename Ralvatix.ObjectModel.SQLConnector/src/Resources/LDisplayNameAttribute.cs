/*
 * Display-name attribute, also usable on classes, that treats its text as a resource key and
 * replaces it with the localized value on first read.
 */
using System;
using System.Text;
using System.ComponentModel;
namespace Ralvatix.ObjectModel.SQLConnector.Resources
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event | AttributeTargets.Class), Serializable]
	internal sealed class LDisplayNameAttribute : DisplayNameAttribute
	{

		private bool m_localized;

		public LDisplayNameAttribute(string displayName) : base(displayName)
		{
		}

		public override string DisplayName
		{
			get
			{
				if (!m_localized)
				{
					// Falls back to the key itself when the resources hold no entry for it.
					DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
					m_localized = true;
				}
				return DisplayNameValue;
			}
		}
	}
}
