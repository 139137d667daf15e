/*
 * Localizes a display name on classes, properties, fields or events: the constructor text is a
 * resource key, swapped for its localized string on the first read of DisplayName.
 */
namespace Ralvatix.ObjectModel.NotificationService.Resources
{
	#region Using Directives

	using System;
	using System.ComponentModel;

	#endregion Using Directives
	
	/// <summary>
	/// This class allows to localize a display name attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	[Serializable]
	internal sealed class LDisplayNameAttribute : DisplayNameAttribute
	{
		#region Public Constructors

		public LDisplayNameAttribute(string displayName) : base(displayName)
		{
		}

		#endregion Public Constructors





		#region Public Properties

		public override string DisplayName
		{
			get
			{
				if (!m_localized)
				{
					// An unknown key gives null, so the key is kept as the display name; after one
					// lookup the flag makes later reads return the stored value.
					DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
					m_localized = true;
				}
				return DisplayNameValue;
			}
		}

		#endregion Public Properties





		#region Private Fields

		private bool m_localized;

		#endregion Private Fields
	}
}
