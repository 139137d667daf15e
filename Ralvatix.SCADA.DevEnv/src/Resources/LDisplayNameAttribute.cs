/*
 * Supplies a display name resolved lazily: the first DisplayName read replaces the stored key with
 * its Strings resource text.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.SCADA.Devenv.Resources
{
	/// <summary>
	/// Localizable display name attribute.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	sealed class LDisplayNameAttribute : DisplayNameAttribute
	{
		#region Localization

		private bool m_localized;

		#endregion

		public LDisplayNameAttribute(string displayName) : base(displayName)
		{
		}

		public override string DisplayName
		{
			get
			{
				// The flag makes the lookup run once, after which DisplayNameValue already holds
				// the result, whether translated or the unchanged key.
				if (!m_localized)
				{
					DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
					m_localized = true;
				}

				return DisplayNameValue;
			}
		}
	}
}
