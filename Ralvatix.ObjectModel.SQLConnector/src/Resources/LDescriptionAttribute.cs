/*
 * Description attribute that treats its text as a resource key and swaps in the localized string
 * once, on first read.
 */
using System;
using System.Text;
using System.ComponentModel;
namespace Ralvatix.ObjectModel.SQLConnector.Resources
{
	[ AttributeUsage( AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event ), Serializable ]
	internal sealed class LDescriptionAttribute : DescriptionAttribute
	{
		private bool m_localized;

		public LDescriptionAttribute( string description ) : base( description ) {}

		public override string Description
		{
			get
			{
				if ( !m_localized ) 
				{
					// ResourceManager returns null for a missing key, so the key itself stays as
					// the description.
					DescriptionValue = LR.GetString( DescriptionValue ) ?? DescriptionValue;
					m_localized = true;
				}
				return base.Description;
			}
		}
	}
}
