using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Edits a value of the report model that may be an expression.
	/// </summary>
	/// <param name="value">The current value.</param>
	/// <param name="context">The property's context.</param>
	/// <param name="converter">The property's converter.</param>
	/// <returns>The new value.</returns>
	public delegate object EditValueDelegate(object value, ITypeDescriptorContext context, TypeConverter converter);
}
