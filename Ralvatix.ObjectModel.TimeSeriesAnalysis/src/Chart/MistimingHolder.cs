/*
 * Groups a moment in time with a list of pen trends and a list of pens; SynchroManager keeps one
 * such holder per trend id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart
{
	[ImmutableObject(true)]
	public class MistimingHolder
	{
		public MistimingHolder(DateTime time, List<PenTrend> penTrendBounds, List<Pen> penTimes)
		{
			Tools.Utilities.Constraints.ParameterNotNull(penTrendBounds, "penTrendBounds");
			Tools.Utilities.Constraints.ParameterNotNull(penTimes, "penTimes");

			Time = time;
			// The lists are stored as passed, not copied, so later changes made by the caller show
			// through here.
			PenBounds = penTrendBounds;
			PenTimes = penTimes;
		}

		#region Properties

		public DateTime Time
		{
			get;
			private set;
		}

		public List<PenTrend> PenBounds
		{
			get;
			private set;
		}

		public List<Pen> PenTimes
		{
			get;
			private set;
		}

		#endregion
	}
}
