namespace Ralvatix.ObjectModel.SQLConnector
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Linq;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.ObjectModel.SQLConnector.DataAccess;
    using Ralvatix.ObjectModel.SQLConnector.DataSources;
    using Ralvatix.ObjectModel.SQLConnector.Resources;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.Parameters;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Contains common functions used by <see cref="GenericSqlCommandBase"/> and <see cref="GenericSqlCommand"/>.
    /// </summary>
    public static class SqlConnectorCommandHelper
    {
        /// <summary>
        /// Separator of a parameter in a select command text.
        /// Parameters are specified as <code>#<i>param_name</i>#</code>.
        /// </summary>
        public const char Separator = '#';

        /// <summary>
        /// Creates a data adapter for the specified <see cref="ISqlConnectorCommand"/>.
        /// </summary>
        /// <param name="sqlCommand">
        /// Single command that is used to fill a DbDataSet and send updates to the data source.
        /// </param>
        /// <returns>
        /// A new <see cref="DbDataAdapter"/> instance.
        /// </returns>
        public static DbDataAdapter CreateAdapter(this ISqlConnectorCommand sqlCommand)
        {
            DataProviderBase provider = sqlCommand.Connector.DataProvider;
            DbDataAdapter adapter = provider.CreateDataAdapter();
            IDbConnection connection = provider.CreateConnection();
            connection.ConnectionString = sqlCommand.FormatConnection();
            adapter.SelectCommand = CreateCommand(provider, connection, sqlCommand.SelectCommandText, sqlCommand.SelectCommandType, sqlCommand.SelectCommandParameters);
            adapter.UpdateCommand = CreateCommand(provider, connection, sqlCommand.UpdateCommandText, sqlCommand.UpdateCommandType, sqlCommand.UpdateCommandParameters);
            return adapter;
        }

        /// <summary>
        /// Gets a list of parameters for a command without parameters bindings.
        /// </summary>
        /// <param name="command">
        /// An <see cref="IDbCommand"/> instance, the method gets parameters from this.
        /// </param>
        /// <returns>
        /// A list of <see cref="IDataParameter"/>s.
        /// </returns>
        public static List<IDataParameter> GetParameters(this IDbCommand command)
        {
            return GetParameters(command, new Dictionary<int, string>(0));
        }

        /// <summary>
        /// Gets parameters for a specified command.
        /// </summary>
        /// <param name="command"><see cref="IDbCommand"/> instance, the method gets parameters from this.</param>
        /// <param name="parametersBinding">Indexes of parameters.</param>
        /// <returns>
        /// A list of <see cref="IDataParameter"/>s.
        /// </returns>
        public static List<IDataParameter> GetParameters(this IDbCommand command, IDictionary<int, string> parametersBinding)
        {
            List<IDataParameter> parameters = new List<IDataParameter>();
            if (command.Parameters != null && command.Parameters.Count > 0)
            {
                for (int i = 0; i < command.Parameters.Count; i++)
                {
                    IDataParameter parameter = (IDataParameter)command.Parameters[i];
                    if (parameter.SourceColumn.Length > 0)
                    {
                        parameter.Value = null;
                    }

                    string parametrizedParameter;
                    parameters.Add(parametersBinding.TryGetValue(i, out parametrizedParameter) ?
                        new ParameterizedDbDataParameter(parameter, parametrizedParameter) : new DbDataParameter(parameter));
                }
            }

            return parameters;
        }

        /// <summary>
        /// Deserializes bindings between query parameters and report parameters
        /// </summary>
        /// <param name="commandParameters">
        /// The adapter command parameters deserialized from a report.
        /// </param>
        public static IDictionary<int,string> GetBindedCommandParameters(this IList<IDataParameter> commandParameters)
        {
            if (commandParameters == null)
            {
                return new Dictionary<int, string>();
            }

            Dictionary<int, string> bindedCommandParameters = new Dictionary<int, string>(commandParameters.Count);

            for (int i = 0; i < commandParameters.Count; i++)
            {
                ParameterizedDbDataParameter dataParameter = commandParameters[i] as ParameterizedDbDataParameter;

                if (dataParameter != null)
                {
                    bindedCommandParameters[i] = dataParameter.Parameter;
                }
            }

            return bindedCommandParameters;
        }

        /// <summary>
        /// Allowed <see cref="CommandType"/>.
        /// </summary>
        /// <param name="dataProvider">
        /// Type of <see cref="IDataProvider"/>.
        /// </param>
        /// <returns>
        /// List of <see cref="EnumBinder"/>s.
        /// </returns>
        public static List<EnumBinder> GetUICommands(this DataProviderBase dataProvider)
        {
            List<EnumBinder> commands = EnumBinder.GetEnumBinders<CommandType>();

            // Remove unsupported types.
            if (dataProvider is SqlDataProvider)
            {
                return commands.Where(binder => !binder.Value.Equals(CommandType.TableDirect)).ToList();
            }

            return commands;
        }

        /// <summary>
        /// Fills parameters values, in the same order as binders.
        /// </summary>
        /// <param name="parameterCollection"><c>IDataParameterCollection</c>.</param>
        /// <param name="presentationParameters">Presentation values.</param>
        /// <param name="parametersBinding">Binders, index corresponds to position.</param>
        /// <param name="errors">List of localized error descriptions.</param>
        public static void FillParametersValues(this IDataParameterCollection parameterCollection, ParameterValuesCollection presentationParameters, IDictionary<int, string> parametersBinding, ref IList<string> errors)
        {
            for (int i = 0; i < parameterCollection.Count; i++)
            {
                string bindedParameter;
                if (parametersBinding.TryGetValue(i, out bindedParameter))
                {
                    string errorMessage;
                    object value = presentationParameters.GetPresentationParameterValue(bindedParameter, out errorMessage);

                    if (errorMessage.Length == 0)
                    {
                        ((IDataParameter)parameterCollection[i]).Value = value;
                    }
                    else
                    {
                        errors.Add(errorMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Fills parameters values, in the same order as binders.
        /// </summary>
        /// <param name="parameterCollection"><c>IDataParameterCollection</c>.</param>
        /// <param name="presentationParameters">Presentation values.</param>
        /// <param name="dataParameters">Binders, index corresponds to position.</param>
        /// <param name="errors">List of localized error descriptions.</param>
        public static void FillParametersValues(this IDataParameterCollection parameterCollection, ParameterValuesCollection presentationParameters, List<IDataParameter> dataParameters, ref IList<string> errors)
        {
            for (int i = 0; i < parameterCollection.Count; i++)
            {
                IDataParameter parameterToAdd = CreateDataParameter((IDataParameter)parameterCollection[i], dataParameters[i]);
                ParameterizedDbDataParameter dataParameter = dataParameters[i] as ParameterizedDbDataParameter;
                if (dataParameter != null && !string.IsNullOrEmpty(dataParameter.Parameter))
                {
                    string errorMessage;
                    object value = presentationParameters.GetPresentationParameterValue(dataParameter.Parameter, out errorMessage);
                    if (errorMessage.Length == 0)
                    {
                        parameterToAdd.Value = value;
                    }
                    else
                    {
                        errors.Add(errorMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Gets data source parameter value.
        /// </summary>
        /// <param name="presentationParameters">Presentation values.</param>
        /// <param name="presentationParamName">Name of the data source parameter.</param>
        /// <param name="error">Description of error if occurred.</param>
        /// <returns>
        /// Current value of the data source parameter; returns null a value is null or an error occurred.
        /// </returns>
        public static object GetPresentationParameterValue(this ParameterValuesCollection presentationParameters, string presentationParamName, out string error)
        {
            ParameterValue presentationParameter = presentationParameters[presentationParamName];

            if (ParameterValue.IsEmpty(presentationParameter))
            {
                error = string.Format(Strings.ParameterNotFoundInCollection, presentationParamName);

                return null;
            }

            object value = presentationParameter.Value;
            error = value == null ?
                string.Format(Strings.ParameterValueNull, presentationParamName) : string.Empty;

            return value;
        }

        /// <summary>
        /// Checks parameters: the specified <c>presentationParameters</c> collection should contain all
        /// parameters specified in <c>parameters</c>.
        /// </summary>
        /// <param name="parameters">Parameters to check.</param>
        /// <param name="presentationParameters">Source of parameters of a report.</param>
        /// <param name="errors">A list of localized error descriptions.</param>
        /// <returns>
        /// false if errors number is greater than 0;
        /// </returns>
        public static bool CheckParameters(this IList<IDataParameter> parameters, ParameterValuesCollection presentationParameters, ref IList<string> errors)
        {
            foreach (IDataParameter parameter in parameters)
            {
                ParameterizedDbDataParameter dataParameter = parameter as ParameterizedDbDataParameter;
                if (dataParameter != null && !string.IsNullOrEmpty(dataParameter.Parameter))
                {
                    string errorMessage;
                    presentationParameters.GetPresentationParameterValue(dataParameter.Parameter, out errorMessage);

                    if (errorMessage.Length > 0)
                    {
                        errors.Add(errorMessage);
                    }
                }
            }

            return errors.Count == 0;
        }

        /// <summary>
        /// Makes a select command text.
        /// <example>
        /// <para>This text <c>SELECT COUNT(ProductID) AS Column1 FROM Product WHERE (ProductID LIKE #ParameterName#)</c></para>
        /// <para>is transformed to the text:</para>
        /// <para><c>SELECT COUNT(ProductID) AS Column1 FROM Product WHERE (ProductID LIKE ?)</c>.</para>
        /// <para>where <c>ParameterName</c> is a name of a parameter and <c>?</c> is the provider's marker of a command parameter
        /// that takes the parameter value (the quotes of <c>'#ParameterName#'</c> go with the tag).</para>
        /// </example>
        /// </summary>
        /// <param name="queryText">A query text.</param>
        /// <param name="command">The command that takes the parameter values.</param>
        /// <param name="presentationParameters">Parameters of a presentation.</param>
        /// <param name="errors">For error details.</param>
        /// <returns>
        /// A prepared query.
        /// </returns>
        public static string GetQuery(this string queryText, IDbCommand command, ParameterValuesCollection presentationParameters, ref IList<string> errors)
        {
            if (queryText.Length == 0)
            {
                return queryText;
            }

            foreach (string param in GetParams(queryText, Separator))
            {
                string error;
                object value = presentationParameters.GetPresentationParameterValue(param, out error);
                if (error.Length == 0)
                {
                    for (int start; (start = queryText.IndexOf(Separator + param + Separator, StringComparison.Ordinal)) >= 0; )
                    {
                        queryText = BindTag(command, queryText, start, param.Length + 2, value);
                    }
                }
                else
                {
                    errors.Add(error);
                }
            }

            return queryText;
        }

        /// <summary>
        /// Makes an exception from errors listed in specified <c>IList&lt;string&gt;</c>.
        /// </summary>
        /// <param name="errors">Errors.</param>
        /// <returns>
        /// A <see cref="CompoundException"/>.
        /// </returns>
        public static Exception MakeException(this IList<string> errors)
        {
            if (errors.Count > 0)
            {
                CompoundException exception = new CompoundException(Strings.SqlQueryExecuteError);
                foreach (string error in errors)
                {
                    exception.Add(new Exception(error));
                }

                return exception;
            }

            return null;
        }

        /// <summary>
        /// Creates and fills command parameters values.
        /// </summary>
        /// <param name="command">
        /// Command used to make runtime value.
        /// </param>
        /// <param name="commandParameters">
        /// List of parameters (bindings).
        /// </param>
        /// <param name="presentationParameters">
        /// Parameters.
        /// </param>
        public static void CreateCommandRuntime(this IDbCommand command, List<IDataParameter> commandParameters, ParameterValuesCollection presentationParameters)
        {
            IList<string> errors = new List<string>();
            command.Parameters.FillParametersValues(presentationParameters, commandParameters, ref errors);
            command.CommandText = command.CommandText.GetQuery(command, presentationParameters, ref errors);

            Exception exception = errors.MakeException();
            if (exception != null)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Enumerates all parameters: from query text and parameters bindings.
        /// </summary>
        /// <param name="commandText">Query text.</param>
        /// <param name="parameters">Parameters bindings.</param>
        /// <returns>
        /// <see cref="IEnumerable{T}"/> of string.
        /// </returns>
        public static IEnumerable<string> GetParamsForCommand(this string commandText, IList<IDataParameter> parameters)
        {
            foreach (string parameter in commandText.GetParametersFromQuery())
            {
                yield return parameter;
            }

            foreach (string parameter in parameters.GetBindedCommandParameters().Values)
            {
                if (!string.IsNullOrEmpty(parameter))
                {
                    yield return parameter;
                }
            }
        }

        /// <summary>
        /// Gets parameters runtime value.
        /// </summary>
        /// <param name="paramNames">
        /// Names of runtime parameters to be extracted.
        /// </param>
        /// <param name="paramDescriptors">
        /// Descriptors collection containing specified parameters.
        /// </param>
        /// <param name="context">
        /// Runtime parameters creation context.
        /// </param>
        /// <returns>
        /// Runtime parameters values collection.
        /// </returns>
        public static ParameterValuesCollection GetRuntimeParameterValues(
            this IEnumerable<string> paramNames,
            IParameterDescriptorsCollection paramDescriptors,
            object context)
        {
            Constraints.ParameterNotNull(paramDescriptors, "paramDescriptors");

            List<IRuntimeParameter> runtimeParams = new List<IRuntimeParameter>();

            foreach (string paramName in paramNames)
            {
                IParameterDescriptor paramDescriptor = (IParameterDescriptor)paramDescriptors[paramName];

                if (paramDescriptor == null)
                {
                    throw new System.ArgumentException(
                        string.Format(Ralvatix.ObjectModel.SQLConnector.Resources.Strings.ParameterNotFoundInCollection,
                        paramName));
                }

                Ralvatix.Tools.DataSources.IDataSourcesAndParametersRuntimeProvider dsProvider = null;

                if (context is System.IServiceProvider)
                {
                    dsProvider = ((System.IServiceProvider)context).GetService(
                        typeof(Ralvatix.Tools.DataSources.IDataSourcesAndParametersRuntimeProvider)) as Ralvatix.Tools.DataSources.IDataSourcesAndParametersRuntimeProvider;
                }

                runtimeParams.Add(RuntimeParameterStrategyFactory.CreateRuntimeParameter(
                    paramDescriptor, dsProvider, context));
            }

            return new ParameterValuesCollection(runtimeParams.ConvertAll(item => item.Value.ResultValue));
            
        }

        /// <summary>
        /// Gets tagges parameters from query text.
        /// </summary>
        /// <param name="commandText">
        /// Query text.
        /// </param>
        /// <returns>
        /// Collection of query text parameter names.
        /// </returns>
        public static IEnumerable<string> GetParametersFromQuery(this string commandText)
        {
            return GetParams(commandText, Separator);
        }

        private static IEnumerable<string> GetParams(string commandText, char marker)
        {
            string[] split = commandText.Split(GetQuerySeparators(), System.StringSplitOptions.RemoveEmptyEntries);

            // Params must starts with ( # ) and ends with ( # ).
            foreach (string item in split)
            {
                if (item.Length > 2 && item[0] == marker && item[item.Length - 1] == marker)
                {
                    yield return item.Substring(1, item.Length - 2);
                }
            }
        }

        /// <summary>
        /// Puts the provider's parameter marker in place of the tag at <paramref name="start"/> (and of the quotes around it)
        /// and gives the command a parameter with the value: in the marker's place among the '?' markers of a positioned
        /// provider, by name for a named one.
        /// </summary>
        private static string BindTag(IDbCommand command, string queryText, int start, int length, object value)
        {
            if (start > 0 && start + length < queryText.Length && queryText[start - 1] == '\'' && queryText[start + length] == '\'')
            {
                start--;
                length += 2;
            }

            DataProviderBase provider = DataProviderBase.InstalledPoviders.Select(DataProviderBase.GetDataProvider).First(item => item.ConnectionType.IsInstanceOfType(command.Connection));
            IDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = "tagged" + command.Parameters.Count;
            parameter.Value = value;
            if (provider.ParametersType == ProviderParametersType.Positioned)
            {
                command.Parameters.Insert(queryText.Substring(0, start).Count(c => c == provider.ParameterSymbol), parameter);
                return queryText.Substring(0, start) + provider.ParameterSymbol + queryText.Substring(start + length);
            }

            command.Parameters.Add(parameter);
            return queryText.Substring(0, start) + provider.ParameterSymbol + parameter.ParameterName + queryText.Substring(start + length);
        }

        private static char[] GetQuerySeparators()
        {
            return new char[] { ' ', ',', '.', ':', ';', '"', '\'', '(', ')', '{', '}', '[', ']', '\r', '\n', '=', '<', '>', '+', '-', '*', '/', '@', '$' };
        }

        private static DbCommand CreateCommand(DataProviderBase dataProvider, IDbConnection connection, string commandText, CommandType commandType, IList commandParameters)
        {
            DbCommand command = (DbCommand)dataProvider.CreateCommand(connection);

            command.CommandText = commandText;
            command.CommandType = commandType;
            if (commandParameters != null && commandParameters.Count > 0)
            {
                FillCommandParametersList(command, commandParameters);
            }

            return command;
        }

        private static void FillCommandParametersList(IDbCommand command, IList commandParameters)
        {
            foreach (IDataParameter parameter in commandParameters)
            {
                command.Parameters.Add(CreateDataParameter(command.CreateParameter(), parameter));
            }
        }

        private static IDataParameter CreateDataParameter(IDataParameter parameterToAdd, IDataParameter parameter)
        {
            parameterToAdd.ParameterName = parameter.ParameterName;
            parameterToAdd.Direction = parameter.Direction;
            parameterToAdd.DbType = parameter.DbType;
            parameterToAdd.SourceVersion = parameter.SourceVersion;
            parameterToAdd.SourceColumn = parameter.SourceColumn;
            parameterToAdd.Value = parameter.Value;

            return parameterToAdd;
        }

        private static string FormatConnection(this ISqlConnectorCommand connectorCommand)
        {
            string connectionStr = connectorCommand.Connector.ConnectionString;

            if (!connectorCommand.Connector.DbAuthorization)
            {
                return connectionStr;
            }

            Project project = Project.Instance;

            if (project != null)
            {
                return ProjectCacheHelper.FormatConnection(project.Cache, connectionStr);
            }

            return connectionStr;
        }

        /// <summary>
        /// Goes through all columns; in DateTime columns sets the specified kind of the values and converts them to local time.
        /// </summary>
        /// <param name="dataTable">DataTable to specify datetime</param>
        /// <param name="kind">Specify DateTimeKind</param>
        internal static void SpecifyDateTime(this DataTable dataTable, DateTimeKind kind)
        {
            Constraints.ParameterNotNull(dataTable, "dataTable");

            foreach (DataColumn dataColumn in dataTable.Columns)
            {
                if (dataColumn.DataType == typeof(System.DateTime))
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        if (!row.IsNull(dataColumn) && (row[dataColumn] != DBNull.Value))
                        {
                            DateTime date = (DateTime)row[dataColumn];
                            row[dataColumn] = (DateTime.SpecifyKind(date, kind)).ToLocalTime();
                        }
                    }
                }
            }
        }
    }
}
