using System;
using System.Diagnostics.CodeAnalysis;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource
{
	/// <summary>
	/// The <see cref="DateTime"/> Helper.
	/// </summary>
	public static class DateTimeHelper
	{
	    /// <summary>
		/// Compares two <see cref="DateTime"/> values that are coordinated with Utc.
		/// </summary>
		/// <param name="time1">The first <see cref="DateTime"/> value.</param>
		/// <param name="time2">The second <see cref="DateTime"/> value.</param>
		/// <returns>Returns 0 - if time1 is equal to time2, less then 0 -  time1 is less then time2, greater then 0 - time1 is greater then time2</returns>
		public static int CoordinatedCompare(DateTime time1, DateTime time2)
		{
			// Both sides are converted to UTC before comparing, so local and UTC values for the
			// same instant compare equal. Unspecified kind counts as local.
			return DateTime.Compare(time1.ToUniversalTime(), time2.ToUniversalTime());
		}

	    [SuppressMessage("ReSharper", "PossibleInvalidOperationException")]
	    public static DateTime AttributeLastChangingTime(long lastChangingTime)
		{
			// The stored ticks are always read back as UTC.
			return new DateTime(lastChangingTime, DateTimeKind.Utc);
		}

	    [SuppressMessage("ReSharper", "PossibleInvalidOperationException")]
	    public static long AttributeLastChangingTime(DateTime lastChangingTime)
		{
			// Local times are converted to UTC ticks. UTC and Unspecified ticks are stored as they
			// are, with no conversion.
			if (lastChangingTime.Kind == DateTimeKind.Local)
			{
				return lastChangingTime.ToUniversalTime().Ticks;
			}

			return lastChangingTime.Ticks;
		}
	}
}
