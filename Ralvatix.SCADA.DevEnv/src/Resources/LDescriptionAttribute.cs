/*
 * Supplies a description that is looked up in the Strings resources through LR on its first read,
 * with the result then kept in DescriptionValue.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.SCADA.Devenv.Resources
{
	/// <summary>
	/// Localizable description attribute.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	sealed class LDescriptionAttribute : DescriptionAttribute
	{
		#region Localization

		private bool m_localized;

		#endregion

		public LDescriptionAttribute(string description) : base(description)
		{
		}

		public override string Description
		{
			get
			{
				if (!m_localized)
				{
					// A missing key makes LR.GetString return null, so the original text is kept;
					// for example, an unlisted 'Port' stays 'Port'.
					DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
					m_localized = true;
				}

				return base.Description;
			}
		}
	}
}
