/*
 * Holds the alarm events read for one pen and time window. Colors is a parallel array of the same
 * length, one color per event, which stays at default(Color) until it is filled in.
 */
using System;
using System.Drawing;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Pen = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
	[Serializable]
	public sealed class AlarmPenDataRange : PenDataRange
	{

		public AlarmPenDataRange(Pen pen, IEventNotification[] eventValues, DateTime startTime, DateTime endTime)
			: base(pen, startTime, endTime)
		{
			// A null array is rejected, but an empty one is allowed and gives an empty Colors
			// array.
			Ralvatix.Tools.Utilities.Constraints.ParameterNotNull(eventValues, "eventValues");

			EventValues = eventValues;
			Colors = new Color[EventValues.Length];
		}

		public IEventNotification[] EventValues { get; private set; }
		public Color[] Colors { get; private set; }
	}
}
