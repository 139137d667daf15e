/*
 * A mutable time interval with a lower and an upper DateTime, compared by value and cloneable.
 * Only the two-argument constructor checks the bounds; the property setters accept any values, so
 * LowerTime can later exceed UpperTime.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Diag = System.Diagnostics;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend
{
	public class TimePeriod: ICloneable
	{
		#region Fields

		private DateTime _lowerTime;
		private DateTime _upperTime;

		#endregion

		#region Ctor

		public TimePeriod()
		{
		}

		public TimePeriod(DateTime lowerTime, DateTime upperTime)
		{
			// A reversed pair is clamped to an empty interval at upperTime, e.g. (10:00, 9:00)
			// becomes (9:00, 9:00), and a warning is traced instead of throwing.
			if(lowerTime > upperTime)
			{
				lowerTime = upperTime;
                HistoricalServiceLog.Trace.TraceData(Diag.TraceEventType.Warning, 0, Resources.Strings.ArgumentTimePeriod);
			}

			_lowerTime = lowerTime;
			_upperTime = upperTime;
		}

		#endregion

		#region Properties

		public DateTime LowerTime
		{
			get { return _lowerTime; }
			set { _lowerTime = value; }
		}

		public DateTime UpperTime
		{
			get { return _upperTime; }
			set { _upperTime = value; }
		}

		#endregion

		#region System.Object Members

		public override bool Equals(object obj)
		{
			// Exact type match, so a subclass instance never equals a TimePeriod even with the
			// same bounds.
			if(obj == null || obj.GetType() != typeof(TimePeriod))
			{
				return false;
			}

			TimePeriod rightObj = (TimePeriod)obj;

			return LowerTime == rightObj.LowerTime && UpperTime == rightObj.UpperTime;
		}

		public override int GetHashCode()
		{
			return LowerTime.GetHashCode() ^ UpperTime.GetHashCode();
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "{{{0} - {1}}}", LowerTime, UpperTime);
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			// Both fields are DateTime structs, so the clone is fully independent of the original.
			return MemberwiseClone();
		}

		#endregion
	}
}
