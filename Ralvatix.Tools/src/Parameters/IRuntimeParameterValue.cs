/*
 * Read-only runtime parameter value: available values as a DataTable, plus the default, result and
 * data type.
 */
using System;
using System.Data;

namespace Ralvatix.Tools.Parameters
{
	public interface IRuntimeParameterValue
	{
		DataTable AvailableValue
		{
			get;
		}

		object DefaultValue
		{
			get;
		}

		ParameterValue ResultValue
		{
			get;
		}

		Type DataType
		{ 
			get;
		}
	}
}
