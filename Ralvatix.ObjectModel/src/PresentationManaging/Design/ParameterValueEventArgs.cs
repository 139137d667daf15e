using System;

namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
	/// <summary>
	/// Provides data for the ParameterValueChanged event
	/// </summary>
	public class ParameterValueEventArgs : EventArgs
	{
		/// <summary>
		/// Gets or sets a value indicating the the parameter value
		/// </summary>	
		public object ParameterValue { get; set; }

		/// <summary>
		/// Gets or sets a value indicating the data-type 
		/// </summary>	
		public Type DataType { get; set; }
	}
}
