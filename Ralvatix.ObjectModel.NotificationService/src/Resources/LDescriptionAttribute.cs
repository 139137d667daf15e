/*
 * Localizes a description attribute: the given text is a resource key, replaced by its localized
 * string the first time Description is read.
 */
namespace Ralvatix.ObjectModel.NotificationService.Resources
{
	#region Using Directives

	using System;
	using System.ComponentModel;

	#endregion Using Directives

	/// <summary>
	/// This class allows to localize a description attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	[Serializable]
	internal sealed class LDescriptionAttribute : DescriptionAttribute
	{
		#region Public Constructors

		public LDescriptionAttribute(string description) : base(description)
		{
		}

		#endregion Public Constructors





		#region Public Properties

		public override string Description
		{
			get
			{
				if (!m_localized)
				{
					// A key with no resource entry yields null, so the key itself stays as the
					// description; the flag stops the lookup from running on later reads.
					DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
					m_localized = true;
				}
				return base.Description;
			}
		}

		#endregion Public Properties





		#region Private Fields

		private bool m_localized;

		#endregion Private Fields
	}
}
