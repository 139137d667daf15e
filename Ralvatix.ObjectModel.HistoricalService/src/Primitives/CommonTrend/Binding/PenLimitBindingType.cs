using System;
using System.ComponentModel;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Design;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding
{
	/// <summary>
	/// Types of pen limit binding.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(PenLimitBindingTypeConverter))]
	public enum PenLimitBindingType
	{
		/// <summary>
		/// No limit binding.
		/// </summary>
		None,
		/// <summary>
		/// Constant limit binding.
		/// </summary>
		Constant,
		/// <summary>
		/// Attribute limit binding.
		/// </summary>
		Attribute
	}
}
