/*
 * Wraps an existing IDataParameter in the base DbDataParameter and carries an extra Parameter
 * string next to it.
 */
using System;
using System.Data;

namespace Ralvatix.ObjectModel.SQLConnector.DataSources
{
	[Serializable]
	class ParameterizedDbDataParameter : DataAccess.DbDataParameter
	{
		/// <summary>
		/// The single-argument form sets Parameter to an empty string, not null.
		/// </summary>
		public ParameterizedDbDataParameter(IDataParameter parameter)
			: this(parameter, String.Empty) { }

		public ParameterizedDbDataParameter(IDataParameter parameter, String parameterName)
			: base(parameter)
		{ Parameter = parameterName; }

		internal const String ParameterPropertyDisplayName = "Binding";

		public String Parameter { get; set; }
	}
}
