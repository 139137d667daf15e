
/*
 * Turns a runtime parameter into a new web parameter through an extension method, copying its
 * identity, prompt, flags and value fields onto the new object.
 */
namespace Ralvatix.SCADA.WebControl.Process.Helpers
{
    using global::System;
    using Ralvatix.SCADA.WebControl.Lib.Parameters;
    using Ralvatix.Tools.Parameters;
    using Ralvatix.Tools.Utilities;

    internal static class WebParameterBuilder
    {
        /// <summary>
        /// Copies a runtime parameter into its web form; Value and its ResultValue must be
        /// non-null.
        /// </summary>
        public static WebParameter CreateWebParameter(this IRuntimeParameter runtimeParameter)
        {
            // A null parameter fails here, before any of its properties are read.
            Constraints.ParameterNotNull(runtimeParameter, "runtimeParameter");
            
            // IsBinded is true when either the default or the available value is bound, so the web
            // side sees one combined flag; Value takes the result value, not the default.
            var webParameter = new WebParameter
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
                IsBinded =
                    runtimeParameter.IsBindedDefaultValue || runtimeParameter.IsBindedAvailableValue                
            };
            
            return webParameter;
        }
    }
}
