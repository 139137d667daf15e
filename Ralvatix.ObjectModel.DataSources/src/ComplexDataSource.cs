/*
 * Implements a report data source whose table has one column per ColumnSettings and one row per
 * locator position, filling each cell with either an attribute's current value or an aggregate of
 * its history over a time window. QueryTable builds the empty schema, then turns each
 * ColumnSettings into a nested RuntimeColumnSettings that resolves the window and aggregate from
 * the report parameters, and then asks GetValue for every cell. The type is marked obsolete, and
 * ToDataSourceDescriptor converts it to a ComplexDataSource2Descriptor. The static aggregate
 * helpers reduce a list of AttributeValue to one value, marked Uncertain when any input is not of
 * good quality.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools;
using System.Data;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.ObjectModel.DataSources.Resources;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools.DateTimeTools;
using System.Windows.Forms;
using Ralvatix.ObjectModel.DataSources.Design;
using Ralvatix.Tools.Parameters;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.DataSources
{
    [Serializable]
    [Obsolete("Класс устарел и используется только для поднятия проектов предыдущих версий!!!")]
    internal class ComplexDataSource : ReportDataSource
    {
        #region Constructors

        public ComplexDataSource(string name) : base(name)
        {
        }

        #endregion

        #region Properties

        #region public ColumnSettings[] Columns { get; set; }

        [System.ComponentModel.Browsable(false)]
        public ColumnSettings[] Columns
        {
            get
            {
                return m_columns;
            }
            set
            {
                // A null array is rejected; an empty array is accepted and yields a table with no
                // columns.
                Constraints.CheckNotNull(value, "Columns");

                // The transaction is created with the old array before it is replaced, so undo can
                // restore it; it is committed only when one was created.
                using (Transaction transaction = PropertyCommand<ColumnSettings[]>.CreateTransaction(
                    UndoPolicy,
                    StringUtilities.Format(Strings.ComplexDataSourceChanged, Name),
                    this,
                    "Columns",
                    m_columns))
                {
                    m_columns = value;

                    // A data source without an owner can still change; only an owned one flags its
                    // owner as dirty.
                    if (Owner != null)
                    {
                        Owner.IsDirty = true;
                    }

                    OnPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Columns"));

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        #endregion

        #endregion

        #region ReportDataSource Members

        /// <summary>
        /// Relies on the owner's services, so Owner must be set. Example: columns with 3 and 1
        /// locators give 3 rows; the second column holds a value in row 0 and null in rows 1 and 2.
        /// </summary>
        public override DataTable QueryTable(ReportParameter[] parameters)
        {
            DataTable result = QuerySchema();

            IHistoricalManager historicalManager =
                (IHistoricalManager)Owner.GetService(typeof(IHistoricalManager));

            // The object provider is the context passed to each locator's Find and to the history
            // reader.
            object objectProvider = Owner.GetService(typeof(IObjectProvider));

            // Runtime settings are computed once per column, so the time window is fixed for the
            // whole query rather than per row.
            RuntimeColumnSettings[] runtimeSettings = new RuntimeColumnSettings[Columns.Length];

            for (int index = 0; index < runtimeSettings.Length; index++)
            {
                // Inside this class the name resolves to the nested private RuntimeColumnSettings,
                // which takes the ReportParameter array, not to the top-level class of the same
                // name.
                runtimeSettings[index] = new RuntimeColumnSettings(parameters, Columns[index], historicalManager);
            }

            // колличество строк определяется максимальным количество локаторов среди столбцов
            int rows = GetRows();

            for (int row = 0; row < rows; row++)
            {
                object[] resultRow = new object[Columns.Length];

                for (int column = 0; column < resultRow.Length; column++)
                {
                    resultRow[column] = GetValue(objectProvider, row, runtimeSettings[column]);
                }

                // Values are added in column order, matching the schema QuerySchema built.
                result.Rows.Add(resultRow);
            }

            return result;
        }

        /// <summary>
        /// Each column's name and CLR type come from its settings; two settings with the same name
        /// make DataColumnCollection.Add throw a DuplicateNameException.
        /// </summary>
        public override DataTable QuerySchema()
        {
            DataTable result = new DataTable(base.Name);

            foreach (ColumnSettings columnSettings in Columns)
            {
                result.Columns.Add(new DataColumn(columnSettings.Name, AttributeValue.GetValueTypeAsType(columnSettings.Type)));
            }

            return result;
        }

        public override DataSourceDescriptor ToDataSourceDescriptor()
        {
            // Hands this Columns array, together with the name, owner and read-only flag, to the
            // replacement descriptor type.
            return new ComplexDataSource2Descriptor(Name, Owner, IsReadOnly) { Columns = this.Columns };
        }

        #endregion

        #region Implementation

        // колличество строк определяется максимальным количество локаторов среди столбцов
        private int GetRows()
        {
            // Starts from zero, so with no columns, or only empty locator arrays, QueryTable adds
            // no rows.
            int rows = 0;

            foreach (ColumnSettings columnSettings in Columns)
            {
                if (columnSettings.Locators.Length > rows)
                {
                    rows = columnSettings.Locators.Length;
                }
            }

            return rows;
        }

        /// <summary>
        /// A row past the end of this column's locators, or a null locator slot, gives a null cell
        /// instead of an error; otherwise IsBasedOnTrend picks the current-value path or the
        /// history path.
        /// </summary>
        private static object GetValue(object context, int row, RuntimeColumnSettings settings)
        {
            if (row >= settings.ColumnSettings.Locators.Length)
            {
                return null;
            }

            if (settings.ColumnSettings.Locators[row] == null)
            {
                return null;
            }

            if (!settings.ColumnSettings.IsBasedOnTrend)
            {
                return GetValueBasedOnCurrentValue(context, row, settings);
            }
            else
            {
                return GetValueBasedOnTrend(context, row, settings);
            }
        }

        /// <summary>
        /// Resolves the base locator to a tree node and reads the named tag attribute from it,
        /// converted to the column's CLR type. A missing node, or one that is not an
        /// ITaggedObjectTreeNode, throws ReportDataAccessException with the saved hint path, which
        /// ends the whole QueryTable.
        /// </summary>
        private static object GetValueBasedOnCurrentValue(object context, int row, RuntimeColumnSettings settings)
        {
            AttributeDescriptorLocator locator = settings.ColumnSettings.Locators[row];

            ITaggedObjectTreeNode node = locator.BaseLocator.Find(context) as ITaggedObjectTreeNode;

            if (node == null)
            {
                throw new ReportDataAccessException(
                    StringUtilities.Format(Strings.TreeNodeNotFoundException, locator.BaseLocator.SavedHintPath));
            }

            AttributeValue attributeValue = node.DataAccess.GetValue(locator.TagDescriptorName, locator.AttributeDescriptorName);

            return attributeValue.GetValue(settings.Type);
        }

        /// <summary>
        /// Reads raw history for the cell's tag attribute between StartDate and EndDate and reduces
        /// it with the resolved AggregateType. No reader, or no values in the window, gives a null
        /// cell, which also keeps the aggregate helpers from receiving an empty list.
        /// </summary>
        private static object GetValueBasedOnTrend(object context, int row, RuntimeColumnSettings settings)
        {
            // получение агрегированного значения за период
            using (IHistorySyncReaderEx historyReader = settings.Manager.QueryHistorySyncReader(
                    settings.ColumnSettings.Locators[row].BaseLocator,
                    context,
                    settings.ColumnSettings.Locators[row].TagDescriptorName,
                    settings.ColumnSettings.Locators[row].AttributeDescriptorName,
                    settings.ColumnSettings.SettingsGroup))
            {
                AttributeValue[] valueCollection = new AttributeValue[0];

                if (historyReader != null)
                {
                    historyReader.ReadRaw(settings.StartDate, settings.EndDate, false, out valueCollection);
                }

                if (valueCollection.Length == 0)
                {
                    return null;
                }

                // Initial result; an AggregateType not listed in the switch leaves it in place.
                AttributeValue aggregateValue = new AttributeValue(AttributeValue.TypeCode.Double);

                switch (settings.AggregateType)
                {
                    case AggregateType.Minimum:
                        GetMinimum(0, valueCollection, out aggregateValue);
                        break;

                    case AggregateType.Maximum:
                        GetMaximum(0, valueCollection, out aggregateValue);
                        break;

                    case AggregateType.Middle:
                        GetMiddle(0, valueCollection, out aggregateValue);
                        break;

                    // First and Last return a raw sample with its own quality rather than a
                    // computed value.
                    case AggregateType.First:
                        aggregateValue = valueCollection[0];
                        break;

                    case AggregateType.Last:
                        aggregateValue = valueCollection[valueCollection.Length - 1];
                        break;

                    case AggregateType.Sum:
                        GetSum(0, valueCollection, out aggregateValue);
                        break;
                }

                // Converted to the column's declared CLR type, not to the type of the samples.
                return aggregateValue.GetValue(settings.Type);
            }
        }

        #endregion

        #region Aggregates

        /// <summary>
        /// Arithmetic mean from startIndex to the end, always typed Double. Example: good samples
        /// 2, 4 and 9 from index 0 give 15 / 3 = 5 with Good quality; if any sample is not good,
        /// the quality becomes Uncertain but the sample still counts. Callers must supply at least
        /// one value at or after startIndex, otherwise the divisor is zero.
        /// </summary>
        public static void GetMiddle(int startIndex, IList<AttributeValue> values, out AttributeValue value)
        {
            OPCQualityDetailed quality = OPCQualityDetailed.Good;
            double sum = 0d;

            for (int index = startIndex; index < values.Count; index++)
            {
                if (!OPCQualityUtilities.IsGoodQuality(values[index].Quality))
                {
                    quality = OPCQualityDetailed.Uncertain;
                }

                sum += values[index].FastPeekAsDouble;
            }

            value = new AttributeValue(AttributeValue.TypeCode.Double)
            {
                AsDouble = sum / (values.Count - startIndex),
                Quality = (int)quality
            };
        }

        /// <summary>
        /// Largest FastPeekAsDouble from startIndex on, seeded with the first value in range, so
        /// the list must have an element at startIndex. The result takes the value type of
        /// values[0] and is Uncertain if any sample in range is not good. Example: 3, 7, 5 give 7.
        /// </summary>
        public static void GetMaximum(int startIndex, IList<AttributeValue> values, out AttributeValue value)
        {
            OPCQualityDetailed quality = OPCQualityDetailed.Good;
            double maximum = values[startIndex].FastPeekAsDouble;

            for (int index = startIndex; index < values.Count; index++)
            {
                if (!OPCQualityUtilities.IsGoodQuality(values[index].Quality))
                {
                    quality = OPCQualityDetailed.Uncertain;
                }

                if (maximum < values[index].FastPeekAsDouble)
                {
                    maximum = values[index].FastPeekAsDouble;
                }
            }

            value = new AttributeValue(values[0].ValueType)
            {
                AsDouble = maximum,
                Quality = (int)quality
            };
        }

        /// <summary>
        /// Counterpart of GetMaximum that keeps the smallest value; 3, 7, 5 give 3.
        /// </summary>
        public static void GetMinimum(int startIndex, IList<AttributeValue> values, out AttributeValue value)
        {
            OPCQualityDetailed quality = OPCQualityDetailed.Good;
            double minimum = values[startIndex].FastPeekAsDouble;

            for (int index = startIndex; index < values.Count; index++)
            {
                if (!OPCQualityUtilities.IsGoodQuality(values[index].Quality))
                {
                    quality = OPCQualityDetailed.Uncertain;
                }

                if (minimum > values[index].FastPeekAsDouble)
                {
                    minimum = values[index].FastPeekAsDouble;
                }
            }

            value = new AttributeValue(values[0].ValueType)
            {
                AsDouble = minimum,
                Quality = (int)quality
            };
        }

        /// <summary>
        /// Plain total from startIndex on, typed like values[0]; 3, 7, 5 give 15, with quality
        /// following the same rule as the other aggregates.
        /// </summary>
        public static void GetSum(int startIndex, IList<AttributeValue> values, out AttributeValue value)
        {
            OPCQualityDetailed quality = OPCQualityDetailed.Good;
            double sum = 0d;

            for (int index = startIndex; index < values.Count; index++)
            {
                if (!OPCQualityUtilities.IsGoodQuality(values[index].Quality))
                {
                    quality = OPCQualityDetailed.Uncertain;
                }

                sum += values[index].FastPeekAsDouble;
            }

            value = new AttributeValue(values[0].ValueType)
            {
                AsDouble = sum,
                Quality = (int)quality
            };
        }

        #endregion

        #region Nested types

        /// <summary>
        /// Per-query view of one ColumnSettings: it caches the CLR type and, for trend columns, the
        /// time window and aggregate after applying the report parameters. Non-trend columns keep
        /// the default StartDate, EndDate and AggregateType.
        /// </summary>
        private class RuntimeColumnSettings
        {
            public RuntimeColumnSettings(ReportParameter[] parameters, ColumnSettings columnSettings, IHistoricalManager manager)
            {
                ColumnSettings = columnSettings;
                Type = AttributeValue.GetValueTypeAsType(ColumnSettings.Type);
                Manager = manager;

                if (ColumnSettings.IsBasedOnTrend)
                {
                    // Without a usable end-time parameter, the window ends at the current UTC
                    // time.
                    DateTime endTime = DateTime.UtcNow;

                    ReportParameter endTimeParameter = Array.Find(
                        parameters,
                        parameter => String.Equals(parameter.Name, columnSettings.EndTimeParameter));

                    // Parameters are matched by exact, case-sensitive name; a missing parameter, a
                    // null value or a value of another DataType leaves the default.
                    if ((endTimeParameter != null) &&
                        (endTimeParameter.Value != null) &&
                        (endTimeParameter.DataType == typeof(DateTime)))
                    {
                        endTime = (DateTime)endTimeParameter.Value;
                    }

                    // по умолчанию один интервал назад
                    int intervalCount = -1;

                    ReportParameter dateTimeIntervalParameter = Array.Find(
                        parameters,
                        parameter => String.Equals(parameter.Name, columnSettings.DateTimeIntervalParameter));

                    if ((dateTimeIntervalParameter != null) &&
                        (dateTimeIntervalParameter.Value != null) &&
                        (dateTimeIntervalParameter.DataType == typeof(int)))
                    {
                        int intervalParameterValue = (int)dateTimeIntervalParameter.Value;

                        // The accepted range is 0 to MaxIntervalParameter inclusive; -1 or 10001
                        // from the parameter is logged at Error level and the default of -1 is
                        // kept.
                        if ((intervalParameterValue < 0) ||
                            (intervalParameterValue > MaxIntervalParameter))
                        {
                            if (ReportingLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Error))
                            {
                                ReportingLog.Trace.TraceData(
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

                    DateTime startTime;
                    DateTime endTime2;
                    // The interval turns the end time and count into start and end bounds, using
                    // the local time zone.
                    columnSettings.DateTimeInterval.GetIntervalBounds(
                        endTime,
                        intervalCount,
                        out startTime,
                        out endTime2,
                        TimeZone.CurrentTimeZone);

                    StartDate = startTime;
                    EndDate = endTime2;
                    AggregateType = columnSettings.AggregateType;

                    string aggregateTypeDisplayValue = String.Empty;

                    ReportParameter aggregateTypeParameter = Array.Find(
                        parameters,
                        parameter => String.Equals(parameter.Name, columnSettings.AggregateTypeParameter));

                    // Only a string-typed aggregate parameter is used, and its value is compared
                    // as a display name, not as an enum name.
                    if ((aggregateTypeParameter != null) &&
                        (aggregateTypeParameter.DataType == typeof(string)))
                    {
                        aggregateTypeDisplayValue = (string)aggregateTypeParameter.Value;
                    }

                    if (!String.IsNullOrEmpty(aggregateTypeDisplayValue))
                    {
                        // Every enum value is checked, so if several display names match, the last
                        // one in the collection wins; no match keeps the column's own aggregate.
                        foreach (EnumBinder enumValue in EnumBinder.GetCollection(typeof(AggregateType)))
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

            public ColumnSettings ColumnSettings
            {
                get;
                set;
            }

            public Type Type
            {
                get;
                private set;
            }

            public IHistoricalManager Manager
            {
                get;
                private set;
            }

            public DateTime StartDate
            {
                get;
                private set;
            }

            public DateTime EndDate
            {
                get;
                private set;
            }

            public AggregateType AggregateType
            {
                get;
                private set;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Upper bound accepted for the interval-count parameter.
        /// </summary>
        private const int MaxIntervalParameter = 10000;

        /// <summary>
        /// Starts empty so QuerySchema and GetRows work before Columns is assigned.
        /// </summary>
        private ColumnSettings[] m_columns = new ColumnSettings[0];

        #endregion
    }
}
