using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors
{
	/// <summary>
	/// A <see cref="StringConverter"/> that offers the script names of the arguments of the current <see cref="Trend"/>.
	/// </summary>
	public sealed class TrendNameTypeConverter : StringConverter
	{
        /// <see cref="StringConverter.GetStandardValues(ITypeDescriptorContext)"/>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
            // The empty list returned when no owning trend is found, so the drop-down stays empty.
            var result = new StandardValuesCollection(new List<string>());
		    var currentTrend = TypeDescriptorContextHelpers.GetPropertyOwner<Trend>(context);

			if (currentTrend == null)
				return result;
 
            // The choices are the script names of the trend's arguments, in argument order.
            return new StandardValuesCollection(currentTrend.ArgumentEngine.Arguments.Select(argument => argument.NameForScript).ToList());
		}

	    /// <see cref="StringConverter.GetStandardValuesSupported(ITypeDescriptorContext)"/>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// Standard values are always offered, but the set is not exclusive, so free text is
			// still accepted.
			return true;
		}
	}
}
