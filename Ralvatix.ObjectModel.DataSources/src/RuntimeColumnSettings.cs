/*
 * Resolves one ColumnSettings against a ParameterValuesCollection for a single query: the column's
 * CLR type, the history manager, and, for trend-based columns, the start and end of the time
 * window and the aggregate to apply. All the work happens in the constructor, and the results are
 * exposed as properties with private setters, except ColumnSettings, which stays publicly
 * settable. It parallels the private class nested in ComplexDataSource, but reads parameters
 * through the collection's indexer and logs to HistoricalServiceLog.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools;
using System.Collections;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Tools.Parameters;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Tools.DataSources;
using Ralvatix.ObjectModel.DataSources.Resources;
using Ralvatix.Reporting.Core;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel;

namespace Ralvatix.ObjectModel.DataSources
{
    // final
    internal sealed class RuntimeColumnSettings
    {
        #region Constructors

        /// <summary>
        /// For columns not based on trend, only ColumnSettings, Type and Manager are set; the dates
        /// and aggregate keep their defaults.
        /// </summary>
        public RuntimeColumnSettings(ParameterValuesCollection parameters, ColumnSettings columnSettings, IHistoricalManager manager)
        {
            ColumnSettings = columnSettings;
            Type = AttributeValue.GetValueTypeAsType(ColumnSettings.Type);
            Manager = manager;

            if (ColumnSettings.IsBasedOnTrend)
            {
                DateTime endTime = DateTime.UtcNow;

                // An empty parameter name skips the lookup; with a name, a non-null value must be
                // a DateTime, because it is unboxed directly.
                if (!String.IsNullOrEmpty(columnSettings.EndTimeParameter))
                {
                    ParameterValue endTimeParameterValue = parameters[columnSettings.EndTimeParameter];

                    if (endTimeParameterValue.Value != null)
                    {
                        endTime = (DateTime)endTimeParameterValue.Value;
                    }
                }

                // по умолчанию один интервал назад
                int intervalCount = -1;

                // The same rule applies to the interval count: an int from 0 to
                // MaxIntervalParameter replaces -1, and an out-of-range value is traced at Error
                // level and ignored. Example: 12 becomes the count, while 20000 is logged and the
                // default stays.
                if (!String.IsNullOrEmpty(columnSettings.DateTimeIntervalParameter))
                {
                    ParameterValue dateTimeIntervalParameterValue = parameters[columnSettings.DateTimeIntervalParameter];

                    if (dateTimeIntervalParameterValue.Value != null)
                    {
                        int intervalParameterValue = (int)dateTimeIntervalParameterValue.Value;

                        if ((intervalParameterValue < 0) ||
                            (intervalParameterValue > MaxIntervalParameter))
                        {
                            if (HistoricalServiceLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Error))
                            {
                                HistoricalServiceLog.Trace.TraceData(
                                    System.Diagnostics.TraceEventType.Error,
                                    0,
                                    StringUtilities.Format(
                                        Strings.InvalidReportIntervalParameter,
                                        intervalParameterValue,
                                        0,
                                        MaxIntervalParameter));
                            }
                        }
                        else
                        {
                            intervalCount = intervalParameterValue;
                        }
                    }
                }

                DateTime startTime;
                DateTime endTime2;
                // Bounds come from the end time and count in the local time zone and are fixed
                // once per settings object.
                columnSettings.DateTimeInterval.GetIntervalBounds(
                    endTime,
                    intervalCount,
                    out startTime,
                    out endTime2,
                    TimeZone.CurrentTimeZone);

                StartDate = startTime;
                EndDate = endTime2;
                AggregateType = columnSettings.AggregateType;

                // The aggregate override is looked up by AggregateTypeParameter as given; a
                // non-null value must be a string and is matched against the enum's display names.
                ParameterValue aggregateTypeParameterValue = parameters[columnSettings.AggregateTypeParameter];

                string aggregateTypeDisplayValue = String.Empty;

                if (aggregateTypeParameterValue.Value != null)
                {
                    aggregateTypeDisplayValue = (string)aggregateTypeParameterValue.Value;
                }

                if (!String.IsNullOrEmpty(aggregateTypeDisplayValue))
                {
                    IList enumValueCollection = EnumBinder.GetCollection(typeof(AggregateType));

                    // Matching ignores case under the current culture; if several display names
                    // match, the last wins, and no match keeps the column's configured aggregate.
                    foreach (EnumBinder enumValue in enumValueCollection)
                    {
                        // если отображаемое значение соответствует значению, указанному в параметре
                        if (String.Equals(enumValue.DisplayValue, aggregateTypeDisplayValue, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // присваивает значение, соответствующее этому отображаемому
                            AggregateType = (AggregateType)enumValue.Value;
                        }
                    }
                }
            }
        }

        #endregion

        #region Properties

        #region public ColumnSettings ColumnSettings { get; set; }

        /// <summary>
        /// Settable from outside, unlike the other properties, but Type and the dates were derived
        /// from the value given to the constructor.
        /// </summary>
        public ColumnSettings ColumnSettings
        {
            get;
            set;
        }

        #endregion

        #region public Type Type { get; }

        public Type Type
        {
            get;
            private set;
        }

        #endregion

        #region public IHistoricalManager Manager { get; }

        public IHistoricalManager Manager
        {
            get;
            private set;
        }

        #endregion

        #region public DateTime StartDate { get; }

        public DateTime StartDate
        {
            get;
            private set;
        }

        #endregion

        #region public DateTime EndDate { get; }

        public DateTime EndDate
        {
            get;
            private set;
        }

        #endregion

        #region public AggregateType AggregateType { get; }

        public AggregateType AggregateType
        {
            get;
            private set;
        }

        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// Largest interval count accepted from a parameter.
        /// </summary>
        private const int MaxIntervalParameter = 10000;

        #endregion
    }
}
