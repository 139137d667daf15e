#region using directives

using System.ComponentModel;
using Ralvatix.Reporting.Core.DesignerModel.Styles;

#endregion

namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
	/// <summary>
	/// Only the drop-down list is narrowed. Conversion and validation are inherited, so other
	/// border styles still convert.
	/// </summary>
	internal class ParametrizedLineStyleTypeConverter : ParametrizedBorderStyleTypeConverter
	{
		/// <summary>
		/// Gets a collection of standard enum values that can be selected from a drop-down list.
		/// </summary>
		/// <param name="context">A type descriptor through which additional context can be provided.</param>
		/// <returns>
		/// A collection of standard values (<see cref="StandardValuesCollection"></see>) for the data type this type converter is designed for.
		/// </returns>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// Line style should support only basic set of styles.
			return new StandardValuesCollection(
				new[]
					{
						ReportBorderStyleEnum.Solid,
						ReportBorderStyleEnum.Dotted,
						ReportBorderStyleEnum.Dashed
					});
		}
	}
}
