using System;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart
{
	/// <summary>
	/// Диапазон времени.
	/// </summary>
	public sealed class DateTimeRange
	{
		/// <summary>
		/// Both bounds are kept in UTC. Local or unspecified kinds are converted, and nothing
		/// checks that start comes before end.
		/// </summary>
		public DateTimeRange(DateTime startTime, DateTime endTime)
		{
			StartTime = startTime.ToUniversalTime();
			EndTime = endTime.ToUniversalTime();
		}

		#region Properties

		/// <summary>
		/// The start time.
		/// </summary>
		/// <value>
		/// The start time.
		/// </value>
		public DateTime StartTime
		{
			get;
			private set;
		}

		/// <summary>
		/// The end time.
		/// </summary>
		/// <value>
		/// The end time.
		/// </value>
		public DateTime EndTime
		{
			get;
			private set;
		}

		#endregion Properties
	}
}
