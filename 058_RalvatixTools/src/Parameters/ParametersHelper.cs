using System.Collections.Generic;

namespace Ralvatix.Tools.Parameters
{
    /// <summary>
    /// Helpers shared by the runtime parameters.
    /// </summary>
    public static class ParametersHelper
    {
        /// <summary>
        /// The current values of the runtime parameters.
        /// </summary>
        public static ParameterValuesCollection GetParameterValues(IRuntimeParametersCollection parameters)
        {
            var values = new List<ParameterValue>();
            foreach (IRuntimeParameter parameter in parameters)
            {
                values.Add(parameter.Value != null ? parameter.Value.ResultValue : new ParameterValue(parameter.ParameterID, parameter.Name, null));
            }
            return new ParameterValuesCollection(values);
        }

        /// <summary>
        /// Doubles the single quotes of a text, so that it can stand quoted in a DataTable.Select
        /// expression.
        /// </summary>
        public static void CorrectQuoteInQueryString(string value, out string result)
        {
            result = value == null ? null : value.Replace("'", "''");
        }
    }
}
