using System;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources
{
	#region LDescriptionAttribute class

	/// <summary>
	/// <b>[Da prikazivanje opisa property polja, uzima vrijednost za description iz resource]</b>
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event)]
	[Serializable]
	internal sealed class LDescriptionAttribute : System.ComponentModel.DescriptionAttribute
	{
		#region Fields

		/// <summary>
		/// Indicates whether the description has been localized.
		/// </summary>
		private bool m_localized = false;

		#endregion

		#region Ctor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="description">Property description.</param>
		public LDescriptionAttribute(string description)
			: base(description)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Overrides attribute description.
		/// </summary>
		public override string Description
		{
			get
			{
				// The key is swapped for its localized text only once, so later reads do not look
				// up the text again as if it were a key.
				if (!this.m_localized)
				{
					// DescriptionValue holds the key before this line and the translated text
					// after it; a missing resource keeps the given text.
					this.DescriptionValue = LR.GetString(this.DescriptionValue) ?? this.DescriptionValue;
					this.m_localized = true;
				}

				return base.Description;
			}
		}

		#endregion
	}
	#endregion
}
