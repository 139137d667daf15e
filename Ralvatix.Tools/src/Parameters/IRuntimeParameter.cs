using System;
using Ralvatix.Tools.Collections;

namespace Ralvatix.Tools.Parameters
{
	/// <summary>
	/// Runtime view of a parameter: read-only identity, prompt and flags, a settable value object
	/// plus an untyped SetValue, and a DataChanged event. Implementations are disposable.
	/// </summary>
	public interface IRuntimeParameter: IDisposable
	{
		Guid ParameterID
		{ 
			get;
		}

		string Name
		{ 
			get;
		}

		string Prompt
		{ 
			get;
		}

		IRuntimeParameterValue Value
		{
			get;
			set;
		}

		void SetValue(object value);

		bool IsMultiValue
		{ 
			get;
		}

		bool Hidden
		{
			get;
		}

		bool IsBindedDefaultValue
		{
			get;
		}

		bool IsBindedAvailableValue
		{
			get;
		}

		event EventHandler<EventArgs> DataChanged;
	}
}
