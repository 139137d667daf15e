using System;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources
{
	#region LDisplayNameAttribute class

	/// <summary>
	/// <b>[Da prikazivanje opisa property polja, uzima vrijednost za displayname iz resource]</b>
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event | AttributeTargets.Class)]
	[Serializable]
	internal sealed class LDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
	{
		#region Fields

		/// <summary>
		/// Indicates whether the display name has been localized.
		/// </summary>
		private bool m_localized = false;

		#endregion

		#region Ctor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="displayName">Property display name.</param>
		public LDisplayNameAttribute(string displayName)
			: base(displayName)
		{
		}

		#endregion

		#region Properties

		/// <summary>Gets the name to display for a property, event, or public void method that takes no arguments stored in this attribute.</summary>
		/// <returns>The name to display for a property, event, or public void method that takes no arguments.</returns>
		public override string DisplayName
		{
			get
			{
				// The same one-time swap of key for text, guarded by the flag so the translated
				// name is never looked up again.
				if (!this.m_localized)
				{
					this.DisplayNameValue = LR.GetString(this.DisplayNameValue) ?? this.DisplayNameValue;
					this.m_localized = true;
				}

				// Reads the stored value directly, which after the first call holds the localized
				// name.
				return base.DisplayNameValue;
			}
		}

		#endregion
	}
	#endregion
}
