using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;



using Ralvatix.ObjectModel.SQLConnector.Design;



namespace Ralvatix.ObjectModel.SQLConnector.TypeConverters
{
	/// <summary>
	/// Provides the names of the available parameters as standard values for a parameter binding.
	/// </summary>
	internal sealed class ParameterBindingConverter : TypeConverter
	{
		/// <summary>
		/// Returns whether this object supports a standard set of values that can be picked from a list, using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>	
		/// <returns>
		/// 	<see langword="true" /> if <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues" /> should be called to find a common set of values the object supports; otherwise, <see langword="false" />.
		/// </returns>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// Always offering standard values lets the designer show a drop-down even when no
			// parameter descriptors are available, in which case the list holds only the empty
			// entry.
			return true;
		}

		/// <summary>
		/// Returns a collection of standard values for the data type this validator is designed for.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>	
		/// <returns>
		/// A <see cref="StandardValuesCollection" /> containing a standard set of valid values, or <see langword="null" /> if the data type does not support a standard set of values.
		/// </returns>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The empty string comes first so the binding can be cleared from the list; with no
			// descriptors it is the only entry.
			List<string> bindingSources = new List<string> { string.Empty };

			// Any other instance type, or a null instance, yields just the empty entry.
			DBDataParameterCustomTypeDescriptorWrapper wrapper = context.Instance as DBDataParameterCustomTypeDescriptorWrapper;

			// Names are added in descriptor order with no de-duplication, so repeated parameter
			// names appear repeatedly.
			if (wrapper != null && wrapper.ParameterDescriptors != null)
				bindingSources.AddRange(new List<Tools.Parameters.IParameterDescriptor>(wrapper.ParameterDescriptors).ConvertAll<string>(delegate(Tools.Parameters.IParameterDescriptor parameter) { return parameter.Name ; }));

			return new StandardValuesCollection(bindingSources);
		}
	}
}
