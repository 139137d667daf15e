/*
 * Category attribute whose text the base class resolves by name against the Strings resources
 * through LR the first time the category is read.
 */
using System;
using System.Text;
using System.ComponentModel;
namespace Ralvatix.ObjectModel.SQLConnector.Resources
{
	[ AttributeUsage( AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event ), Serializable ]
	internal sealed class LCategoryAttribute : CategoryAttribute
	{
		
		public LCategoryAttribute( string category ) : base( category ) {
		}

		/// <summary>
		/// A null result leaves the original name as the category.
		/// </summary>
		protected override string GetLocalizedString(string name)
		{
			return LR.GetString( name );
		}
	}
}
