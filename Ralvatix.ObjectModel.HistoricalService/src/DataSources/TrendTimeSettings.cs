/*
 * Holds the time window for a trend query: query mode, depth, aperture, point count, interval, and
 * the optional names of report parameters that override end time, depth, interval and point count.
 * Each resolver has two overloads, one for ReportParameter[] and one for
 * ParameterValuesCollection. Each looks the parameter up by name and takes it only if its type
 * matches exactly. Out-of-range values are traced as errors and replaced by the stored property.
 * The end time defaults to DateTime.UtcNow, and the start time is computed backwards from it.
 * Serialize and Deserialize write and read the fields in one fixed order behind a version number.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{
	/// <summary>
	/// Временные пределы получения данных тренда.
	/// </summary>
	[Serializable]
	internal class TrendTimeSettings : ICloneable, ICustomSerializable
	{
		#region Constants

		/// <summary>
		/// Written first by Serialize and checked first by Deserialize, so it must change whenever
		/// the field layout changes.
		/// </summary>
		private const int Version = 1;

		public const int MaxDepthValue = 1000;
        public const int MaxIntervalValue = 1000;
        /// <summary>
        /// Upper bound for a point count taken from a parameter. The depth and interval checks
        /// compare against the literal 1000.
        /// </summary>
        public const int MaxPointCount = 100000;

		#endregion

		#region Fields

        /// <summary>
        /// OptionalField lets version-tolerant deserialization accept data lacking these fields,
        /// leaving them null.
        /// </summary>
        [OptionalField]
		private string m_endTimeParameter;
		
        [OptionalField]
        private string m_intervalParameter;
		
        [OptionalField]
        private string m_depthParametr;
        
        [OptionalField]
        private string m_poinCountParametr;

		#endregion



		#region Constructors

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		public TrendTimeSettings()
		{
            // Defaults: on-change mode with a 1-hour depth, no aperture filtering (0), 60 points
            // and a 1-minute interval.
            DataQueryType = TrendDataQueryType.OnChanging;
            DepthValue = 1;
            DepthUnit = TimeUnitMode.Hours;
            Apperture = 0;
            PointCount = 60;
            IntervalValue = 1;
            IntervalUnit = TimeUnitMode.Minutes;
		}

		/// <summary>
		/// Used only through Load. The object is filled entirely by Deserialize.
		/// </summary>
		private TrendTimeSettings(ICustomDeserializer deserializer)
		{
			Constraints.CheckNotNull(deserializer, "deserializer");

			this.Deserialize(deserializer);
		}

		#endregion



		#region Properties

		public int DepthValue { get; set; }

		public TimeUnitMode DepthUnit { get; set; }

		public TrendDataQueryType DataQueryType { get; set; }

		public double Apperture { get; set; }

		public int IntervalValue { get; set; }

		public TimeUnitMode IntervalUnit { get; set; }

		public int PointCount { get; set; }

		/// <summary>
		/// Параметр, указывающий конечное время запроса данных из архива.
		/// </summary>
		public string EndTimeParameter
		{
			get { return m_endTimeParameter; }
			set { m_endTimeParameter = value; }
		}

		/// <summary>
		/// Параметр, указывающий интервал между точками запроса данных при хранении архива.
		/// </summary>
		public string IntervalParameter
		{
			get { return m_intervalParameter; }
			set { m_intervalParameter = value; }
		}

		/// <summary>
		/// Параметр, указывающий глубину запроса данных из архива.
		/// </summary>
		public string DepthParametr
		{
			get { return m_depthParametr; }
			set { m_depthParametr = value; }
		}

		/// <summary>
		/// Параметр, указывающий кол-во точек запрашиваемых данных архива.
		/// </summary>
		public string PoinCountParametr
		{
			get { return m_poinCountParametr; }
			set { m_poinCountParametr = value; }
		}

		#endregion



		#region Methods

        /// <summary>
		/// Возвращает начальное время запроса данных тренда.
		/// </summary>
		public DateTime GetStartTime(DateTime endTime, ReportParameter[] parameters)
		{
			DateTime startTime = endTime;
			switch (this.DataQueryType)
			{
				case TrendDataQueryType.OnChanging:
					int depth;
					// A depth parameter is used only if it is an int between 1 and 1000. The
					// stored DepthValue fallback is not range-checked.
					if (GetParametrValue(parameters, m_depthParametr, out depth))
					{
						if (depth < 1 || depth > 1000)
						{
							HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, string.Format(Strings.ValueOutOfRange, Strings.DepthValue, 1, 1000));
							depth = this.DepthValue;
						}
					}
					else
					{
						depth = this.DepthValue;
					}

					// A negative count moves backwards. For example, depth 2 in Hours with end
					// 12:00 gives start 10:00.
					ChangeTime(ref startTime, -depth, this.DepthUnit);
					break;
				case TrendDataQueryType.Interval:
					// Steps back (pointCount - 1) intervals so that pointCount points end exactly
					// at endTime. For example, a 1-minute interval with 60 points and end 12:00
					// gives start 11:01. For any other mode, start equals end.
					ChangeTime(ref startTime, -this.GetIntervalValue(parameters) * (this.GetPointCount(parameters) - 1), this.IntervalUnit);
					break;
			}
			
			return startTime;
		}

        /// <summary>
        /// Возвращает начальное время запроса данных тренда.
        /// </summary>
        public DateTime GetStartTime(DateTime endTime, ParameterValuesCollection parameters)
        {
            // Same rules as the ReportParameter[] overload, applied to a
            // ParameterValuesCollection.
            DateTime startTime = endTime;

            switch (this.DataQueryType)
            {
                case TrendDataQueryType.OnChanging:
                    int depth;
                    if (GetParametrValue(parameters, m_depthParametr, out depth))
                    {
                        if (depth < 1 || depth > 1000)
                        {
                            HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, string.Format(Strings.ValueOutOfRange, Strings.DepthValue, 1, 1000));
                            depth = this.DepthValue;
                        }
                    }
                    else
                    {
                        depth = this.DepthValue;
                    }

                    ChangeTime(ref startTime, -depth, this.DepthUnit);
                    break;
                case TrendDataQueryType.Interval:
                    ChangeTime(ref startTime, -this.GetIntervalValue(parameters) * (this.GetPointCount(parameters) - 1), this.IntervalUnit);
                    break;
            }

            return startTime;
        }


		/// <summary>
		/// Возвращает конечное время запроса данных тренда.
		/// </summary>
		public DateTime GetEndTime(ParameterValuesCollection parameters)
		{
		    DateTime	retVal;
            // The parameter must hold a DateTime. Its Kind is not adjusted. Without a usable
            // parameter, the current UTC time is used.
            return (GetParametrValue(parameters, m_endTimeParameter, out retVal) ? retVal : DateTime.UtcNow);
		}


        /// <summary>
        /// Возвращает конечное время запроса данных тренда.
        /// </summary>
        public DateTime GetEndTime(ReportParameter[] parameters)
        {
            DateTime retVal;
            return (GetParametrValue(parameters, m_endTimeParameter, out retVal) ? retVal : DateTime.UtcNow);
        }

		/// <summary>
		/// Возвращает кол-во точек в интервале запрешиваемых данных.
		/// </summary>
		public int GetPointCount(ReportParameter[] parameters)
		{
			int pointCount;
			// A parameter outside 1..MaxPointCount is traced and the stored PointCount returned.
			// The stored value itself is not range-checked.
			if (GetParametrValue(parameters, m_poinCountParametr, out pointCount))
			{
				if (pointCount < 1 || pointCount > MaxPointCount)
				{
					HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, string.Format(Strings.ValueOutOfRange, Strings.PointCount, 1, MaxPointCount));
					return this.PointCount;
				}

				return pointCount;
			}
			
			return this.PointCount;
		}

		/// <summary>
		/// Возвращает кол-во точек в интервале запрешиваемых данных.
		/// </summary>
		public int GetPointCount(ParameterValuesCollection parameters)
		{
			int pointCount;
			if (GetParametrValue(parameters, m_poinCountParametr, out pointCount))
			{
				if (pointCount < 1 || pointCount > MaxPointCount)
				{
					HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, string.Format(Strings.ValueOutOfRange, Strings.PointCount, 1, MaxPointCount));
					return this.PointCount;
				}

				return pointCount;
			}

			return this.PointCount;
		}


		/// <summary>
		/// Uses fixed lengths: a year is 365 days and a month is 30 days, so 2 months gives 60
		/// days. ChangeTime steps by calendar months and years instead. An unknown unit throws.
		/// </summary>
		public TimeSpan GetInterval(ParameterValuesCollection parameters)
		{
			int intervalValue = this.GetIntervalValue(parameters);

			switch (this.IntervalUnit)
			{
				case TimeUnitMode.Year:
					return new TimeSpan(365 * intervalValue, 0, 0, 0);
				case TimeUnitMode.Month:
					return new TimeSpan(30 * intervalValue, 0, 0, 0);
				case TimeUnitMode.Days:
					return new TimeSpan(intervalValue, 0, 0, 0);
				case TimeUnitMode.Hours:
					return new TimeSpan(0, intervalValue, 0, 0);
				case TimeUnitMode.Minutes:
					return new TimeSpan(0, 0, intervalValue, 0);
				case TimeUnitMode.Seconds:
					return new TimeSpan(0, 0, 0, intervalValue);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public TimeSpan GetInterval(ReportParameter[] parameters)
		{
			int intervalValue = this.GetIntervalValue(parameters);

			switch (this.IntervalUnit)
			{
				case TimeUnitMode.Year:
					return new TimeSpan(365 * intervalValue, 0, 0, 0);
				case TimeUnitMode.Month:
					return new TimeSpan(30 * intervalValue, 0, 0, 0);
				case TimeUnitMode.Days:
					return new TimeSpan(intervalValue, 0, 0, 0);
				case TimeUnitMode.Hours:
					return new TimeSpan(0, intervalValue, 0, 0);
				case TimeUnitMode.Minutes:
					return new TimeSpan(0, 0, intervalValue, 0);
				case TimeUnitMode.Seconds:
					return new TimeSpan(0, 0, 0, intervalValue);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
		

		/// <summary>
		/// The name must match exactly and case-sensitively. The parameter's declared DataType must
		/// equal T and its value must be non-null. Array.Find throws if parameters is null.
		/// </summary>
		private static bool GetParametrValue<T>(ReportParameter[] parameters, string parametrName, out T value)
		{
			var parameter = Array.Find(parameters, delegate(ReportParameter p)
			                                       {
			                                       	return string.Equals(p.Name, parametrName);
			                                       });

			if (parameter != null && (parameter.DataType == typeof(T) && parameter.Value != null))
			{
				value = (T) parameter.Value;
				return true;
			}

			value = default(T);
			return false;
		}

		/// <summary>
		/// Returns false without looking anything up for an empty name or a null or empty
		/// collection. Otherwise the runtime type of the value must equal T exactly, so a derived
		/// or convertible type is rejected.
		/// </summary>
		private static bool GetParametrValue<T>(ParameterValuesCollection parameters, string parametrName, out T value)
		{
			if (String.IsNullOrEmpty(parametrName) || parameters == null || parameters.Count <= 0)
			{
				value = default(T);
				return false;
			}

			var parameter = parameters[parametrName];
			if (parameter.Value != null && parameter.Value.GetType() == typeof(T))
			{
				value = (T)parameter.Value;
				return true;
			}
			else
			{
				value = default(T);
				return false;
			}
		}

		private int GetIntervalValue(ReportParameter[] parameters)
		{
			int intervalValue;
			if (GetParametrValue(parameters, m_intervalParameter, out intervalValue))
			{
				// Interval parameters outside 1..1000 are traced and replaced by the stored
				// IntervalValue.
				if (intervalValue < 1 || intervalValue > 1000)
				{
					HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, string.Format(Strings.ValueOutOfRange, Strings.IntervalValue, 1, 1000));
					return this.IntervalValue;
				}

				return intervalValue;
			}

			return this.IntervalValue;
		}

		private int GetIntervalValue(ParameterValuesCollection parameters)
		{
			int intervalValue;
			if (GetParametrValue(parameters, m_intervalParameter, out intervalValue))
			{
				if (intervalValue < 1 || intervalValue > 1000)
				{
					HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, string.Format(Strings.ValueOutOfRange, Strings.IntervalValue, 1, 1000));
					return this.IntervalValue;
				}

				return intervalValue;
			}

			return this.IntervalValue;
		}

		/// <summary>
		/// Calendar arithmetic. AddMonths clamps to the month's last day, so March 31 minus one
		/// month becomes the end of February. An unknown unit throws.
		/// </summary>
		private static void ChangeTime(ref DateTime time, int unitCount, TimeUnitMode unitMode)
		{
			switch (unitMode)
			{
				case TimeUnitMode.Year:
					time = time.AddYears(unitCount);
					break;
				case TimeUnitMode.Month:
					time = time.AddMonths(unitCount);
					break;
				case TimeUnitMode.Days:
					time = time.AddDays(unitCount);
					break;
				case TimeUnitMode.Hours:
					time = time.AddHours(unitCount);
					break;
				case TimeUnitMode.Minutes:
					time = time.AddMinutes(unitCount);
					break;
				case TimeUnitMode.Seconds:
					time = time.AddSeconds(unitCount);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public object Clone()
		{
			// A shallow copy is enough because every field is a value type or a string.
			return this.MemberwiseClone();
		}


		public void Serialize(ICustomSerializer serializer)
		{
			Constraints.CheckNotNull(serializer, "serializer");

			// The order written here must match Deserialize exactly: version, query type, depth
			// value and unit, aperture, point count, interval value and unit, then the four
			// parameter names.
			serializer.Write(Version);
			serializer.Write((int)this.DataQueryType);

			serializer.Write(this.DepthValue);
			serializer.Write((int)this.DepthUnit);
			serializer.Write(this.Apperture);

			serializer.Write(this.PointCount);

            serializer.Write(this.IntervalValue);
			serializer.Write((int)this.IntervalUnit);
            
            serializer.Write(EndTimeParameter);
            serializer.Write(IntervalParameter);
            serializer.Write(DepthParametr);
            serializer.Write(PoinCountParametr);
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			Constraints.CheckNotNull(deserializer, "deserializer");
			// The stored version is checked against Version before any field is read.
			Constraints.CheckVersion(deserializer.ReadInt32(), Version);

			// Enum values are cast from raw ints without validation.
			this.DataQueryType = (TrendDataQueryType)deserializer.ReadInt32();

			this.DepthValue = deserializer.ReadInt32();
			this.DepthUnit = (TimeUnitMode) deserializer.ReadInt32();
			this.Apperture = deserializer.ReadDouble();

			this.PointCount = deserializer.ReadInt32();

            this.IntervalValue = deserializer.ReadInt32();
			this.IntervalUnit = (TimeUnitMode) deserializer.ReadInt32();

            EndTimeParameter = deserializer.ReadString();
            IntervalParameter = deserializer.ReadString();
            DepthParametr = deserializer.ReadString();
            PoinCountParametr = deserializer.ReadString();
		}

		/// <summary>
		/// Factory entry point for the custom deserializer. It builds a new instance through the
		/// private constructor.
		/// </summary>
		public static object Load(ICustomDeserializer deserializer)
		{
			return new TrendTimeSettings(deserializer);
		}

        internal void ChangeParameterName(string oldName, string newName)
        {
            // Returning on a null or empty oldName stops every unset (null) reference from being
            // renamed to newName. Any field that matches a non-empty oldName is renamed.
            if (string.IsNullOrEmpty(oldName)) return;

            if (DepthParametr == oldName) DepthParametr = newName;
            if (IntervalParameter == oldName) IntervalParameter = newName;
            if (EndTimeParameter == oldName) EndTimeParameter = newName;
            if (PoinCountParametr == oldName) PoinCountParametr = newName;
        }
        #endregion
    }
}
