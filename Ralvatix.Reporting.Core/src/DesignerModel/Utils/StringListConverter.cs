using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
	/// <summary>
	/// A string property with a list of suggested values; any other text (e.g. an expression) is
	/// accepted too.
	/// </summary>
	public class StringListConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}
	}
}
