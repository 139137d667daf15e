/*
 * Extension method that copies a runtime parameter's id, names, flags, value settings and current
 * result value into a new WebParameter for the web layer.
 */
using Ralvatix.SCADA.WebControl.Lib.Parameters;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.WebControl.Helpers
{
	static class WebParameterBuilder
	{
		public static WebParameter CreateWebParameter(this IRuntimeParameter runtimeParameter)
		{
			Constraints.ParameterNotNull(runtimeParameter, "runtimeParameter");

			// Value and Value.ResultValue are dereferenced directly, so both must be non-null.
			// IsBinded is true when either the default or the available value is bound.
			WebParameter webParameter = new WebParameter()
			{
				Id = runtimeParameter.ParameterID,
				Name = runtimeParameter.Name,
				VisibleName = runtimeParameter.Prompt,
				IsMultivalue = runtimeParameter.IsMultiValue,
				DataType = runtimeParameter.Value.DataType,
				AvailableValue = runtimeParameter.Value.AvailableValue,
				DefaultValue = runtimeParameter.Value.DefaultValue,
				Hidden = runtimeParameter.Hidden,
				Value = runtimeParameter.Value.ResultValue.Value,
				IsBinded = (runtimeParameter.IsBindedDefaultValue || runtimeParameter.IsBindedAvailableValue)
			};

			return webParameter;
		}
	}
}
