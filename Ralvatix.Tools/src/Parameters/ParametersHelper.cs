using System;
using System.Collections.Generic;
using System.Globalization;

namespace Ralvatix.Tools.Parameters
{
    /// <summary>
    /// Helpers shared by the runtime parameters.
    /// </summary>
    public static class ParametersHelper
    {
        /// <summary>
        /// The parameters of the given data type, e.g. to offer them in a combo box; with
        /// <paramref name="singleValueOnly"/> multi-value parameters are left out.
        /// </summary>
        public static List<IParameterDescriptor> Filter(IEnumerable<IParameterDescriptor> parameters, Type dataType, bool singleValueOnly)
        {
            var result = new List<IParameterDescriptor>();
            if (parameters == null)
            {
                return result;
            }
            foreach (IParameterDescriptor parameter in parameters)
            {
                if (parameter.DataType == dataType && !(singleValueOnly && parameter.MultiValue))
                {
                    result.Add(parameter);
                }
            }
            return result;
        }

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
        /// <summary>
        /// The runtime parameters of the provider and of all its child providers (scenes), each
        /// parameter once.
        /// </summary>
        public static IRuntimeParametersCollection GetAllRuntimeParameters(DataSources.IDataSourcesAndParametersRuntimeProvider provider)
        {
            var result = new List<IRuntimeParameter>();
            AddRuntimeParameters(provider, result);
            return new RuntimeParametersCollection(result);
        }

        private static void AddRuntimeParameters(DataSources.IDataSourcesAndParametersRuntimeProvider provider, List<IRuntimeParameter> result)
        {
            if (provider == null)
                return;
            IRuntimeParametersCollection parameters = provider.GetRuntimeParameters();
            if (parameters != null)
            {
                foreach (IRuntimeParameter parameter in parameters)
                {
                    if (!result.Contains(parameter))
                        result.Add(parameter);
                }
            }
            IEnumerable<DataSources.IDataSourcesAndParametersRuntimeProvider> children = provider.GetChaildProviders();
            if (children != null)
            {
                foreach (DataSources.IDataSourcesAndParametersRuntimeProvider child in children)
                    AddRuntimeParameters(child, result);
            }
        }

        public static void CorrectQuoteInQueryString(string value, out string result)
        {
            result = value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Gives the date and time parameter values the UTC kind that the data sources compare
        /// with: local and unspecified values are converted from local time.
        /// </summary>
        public static void ArrangeParametersDateTimeKind(ParameterValuesCollection parameters)
        {
            if (parameters == null)
                return;
            for (int i = 0; i < parameters.Count; i++)
            {
                ParameterValue value = parameters[i];
                if (value.Value is DateTime && ((DateTime)value.Value).Kind != DateTimeKind.Utc)
                    parameters[i] = new ParameterValue(value.Id, value.Name, ((DateTime)value.Value).ToUniversalTime());
            }
        }

        /// <summary>
        /// The value of the named parameter as T; the given default when no parameter is named.
        /// When the named parameter has no usable value, error tells why and the default is
        /// returned; otherwise error is empty.
        /// </summary>
        public static T GetParameterValue<T>(ParameterValuesCollection parameters, T defaultValue, string parameterName, out string error)
        {
            error = string.Empty;
            if (string.IsNullOrEmpty(parameterName))
                return defaultValue;
            ParameterValue value = parameters == null ? null : parameters[parameterName];
            if (value == null || value.Value == null)
            {
                error = parameterName;
                return defaultValue;
            }
            try
            {
                return value.Value is T ? (T)value.Value : (T)Convert.ChangeType(value.Value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return defaultValue;
            }
        }
    }
}
