using System;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis
{
	/// <summary>
	/// Marks a property so that LEnumExcludeConverter leaves the given enum value out of its
	/// drop-down list.
	/// </summary>
	public class EnumExcludeValueAttribute: Attribute
	{
		private readonly object _exclude;

		/// <summary>
		/// Initializes the EnumExcludeValueAttribute.
		/// </summary>
		public EnumExcludeValueAttribute(object exclude)
		{
			this._exclude = exclude;
		}

		/// <summary>
		/// Gets the enum value that excluded from the drop down list.
		/// </summary>
		public object ExcludeValue
		{
			get { return this._exclude; }
		}
	}
}
