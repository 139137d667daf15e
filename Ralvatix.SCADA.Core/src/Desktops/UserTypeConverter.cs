/*
 * Turns a string property into a drop-down restricted to the names from `UserUtilities.ListUsers`.
 * Because the list is exclusive, free text is not offered.
 */
using System.ComponentModel;

namespace Ralvatix.SCADA.Core.Desktops
{
	public class UserTypeConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(UserUtilities.ListUsers);
		}
	}
}
