/*
 * Event arguments that pair a runtime parameter value with the time it last changed. The
 * constructor checks both with Constraints.CheckNotNull, and both stay settable afterwards.
 */
using System;

using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.Tools.DataSources
{
	/// <summary>
	/// Аргументы события для уведомления о том, что значение параметра изменилось.
	/// </summary>
	public class ParamChangeEventArgs : EventArgs
	{
		public ParamChangeEventArgs(ParameterValue parameterValue, DateTime lastChangingTime)
		{
			Constraints.CheckNotNull(parameterValue, "parameterValue");
			Constraints.CheckNotNull(lastChangingTime, "lastChangingTime");

			RuntimeParameterValue = parameterValue;
			LastChangingTime = lastChangingTime;
		}

		public ParameterValue RuntimeParameterValue { get; set; }

		public DateTime LastChangingTime { get; set; }
	}
}
