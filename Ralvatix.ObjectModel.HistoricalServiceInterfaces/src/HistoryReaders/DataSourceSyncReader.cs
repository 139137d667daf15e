/*
 * Reads a pen's points in three steps. ReadRaw first finds the bound data source by id, searching
 * the provider and then its child providers depth-first. It then builds the parameters from the
 * provider's runtime parameters, with the range, count and bounds entries replaced, and runs the
 * query. The returned rows are then filtered, sorted, oriented and trimmed in memory. The shorter
 * ReadRaw passes count 0, which means no limit, and ReadInterpolated hands this reader to
 * InterpolatedHistoryDataHelper. Dispose only sets the flag that IsDisposed reports.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.HistoryReaders
{
    /// <summary>
    /// Reads the points of a trend pen from a data source: the binding names the source, its time
    /// stamp, value and quality columns and the parameters that take the requested range.
    /// </summary>
    public sealed class DataSourceSyncReader : IHistorySyncReaderEx, IHistorySyncReader, IDisposable
    {
        private bool m_disposed;
        private readonly IDataSourcesAndParametersRuntimeProvider m_provider;
        private readonly BindingToDataSource m_binding;

        public DataSourceSyncReader(IDataSourcesAndParametersRuntimeProvider provider, BindingToDataSource binding)
        {
            Constraints.ParameterNotNull(provider, "provider");
            Constraints.ParameterNotNull(binding, "binding");

            m_provider = provider;
            m_binding = binding;
        }

        public bool IsDisposed
        {
            get { return m_disposed; }
        }

        public void ReadRaw(DateTime startTime, DateTime endTime, bool isReturnBounds, out AttributeValue[] attributes)
        {
            ReadRaw(startTime, endTime, 0, isReturnBounds, out attributes);
        }

        public void ReadRaw(DateTime startTime, DateTime endTime, int count, bool isReturnBounds, out AttributeValue[] attributes)
        {
            DataSource dataSource = FindDataSource(m_provider, m_binding.DataSourceLocator.DataSourceDescriptorId);

            if (dataSource == null)
            {
                throw new InvalidOperationException(string.Format(Resources.Strings.DataSourceNotFound, m_binding.HintPath));
            }

            // Every parameter name set in the binding must exist among the runtime parameters;
            // otherwise SetValue throws before the query runs.
            DataTable table = dataSource.QueryTable(GetParameterValues(startTime, endTime, count, isReturnBounds));

            // The bounds are normalized, so a reversed range filters the same rows. For example,
            // start 10:00 and end 09:00 give from 09:00 and to 10:00.
            DateTime from = startTime < endTime ? startTime : endTime;
            DateTime to = startTime < endTime ? endTime : startTime;
            List<AttributeValue> values = new List<AttributeValue>();

            foreach (DataRow row in table.Rows)
            {
                DateTime timeStamp = GetTimeStamp(row[m_binding.TimeStampColumn]);

                // Rows outside the range are dropped even if the source returns them; both ends
                // are inclusive.
                if (timeStamp < from || timeStamp > to)
                    continue;

                // A DBNull value becomes a null value, but the quality column goes through
                // Convert.ToInt32, which throws on DBNull.
                AttributeValue value = new AttributeValue(row[m_binding.ValueColumn] is DBNull ? null : row[m_binding.ValueColumn]);
                value.TimeStamp = timeStamp;
                value.Quality = Convert.ToInt32(row[m_binding.QualityColumn], CultureInfo.InvariantCulture);
                values.Add(value);
            }

            // The rows are sorted ascending by time stamp, so the result does not depend on the
            // order the source returns them in.
            values.Sort((x, y) => x.TimeStamp.CompareTo(y.TimeStamp));

            if (endTime < startTime)
                values.Reverse();

            // Trimming happens after orientation. With 5 rows and count 3, an ascending range
            // keeps the 3 oldest and a reversed range keeps the 3 newest.
            if (count > 0 && values.Count > count)
                values.RemoveRange(count, values.Count - count);

            attributes = values.ToArray();
        }

        public IList<AttributeValue> ReadInterpolated(DateTime startTime, DateTime endTime, int count, bool isReturnBounds, int intervalsCount, IntervalSplitMode splitMode)
        {
            return InterpolatedHistoryDataHelper.ReadInterpolated(this, startTime, endTime, count, isReturnBounds, intervalsCount, splitMode);
        }

        public void Dispose()
        {
            m_disposed = true;
        }

        private ParameterValuesCollection GetParameterValues(DateTime startTime, DateTime endTime, int count, bool isReturnBounds)
        {
            List<ParameterValue> values = new List<ParameterValue>();
            IRuntimeParametersCollection runtimeParameters = m_provider.GetRuntimeParameters();

            if (runtimeParameters != null)
                values.AddRange(ParametersHelper.GetParameterValues(runtimeParameters));

            // The time goes in as a DateTime or as an invariant-culture string, as the binding
            // flag says.
            SetValue(values, m_binding.StartTimeParameter, m_binding.IsStartTimeDateTime ? (object)startTime : startTime.ToString(CultureInfo.InvariantCulture));
            SetValue(values, m_binding.EndTimeParameter, m_binding.IsEndTimeDateTime ? (object)endTime : endTime.ToString(CultureInfo.InvariantCulture));
            SetValue(values, m_binding.CountParameter, count);
            SetValue(values, m_binding.IncludeBoundsParameter, isReturnBounds);

            return new ParameterValuesCollection(values);
        }

        private static DateTime GetTimeStamp(object value)
        {
            string text = value as string;
            DateTime timeStamp;

            // Non-string values go through Convert.ToDateTime; strings are parsed with the
            // invariant culture, and a failed parse throws FormatException naming the text.
            if (text == null)
                return Convert.ToDateTime(value, CultureInfo.InvariantCulture);

            if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out timeStamp))
                throw new FormatException(string.Format(Resources.Strings.CannotConvertStringToTimeStamp, text));

            return timeStamp;
        }

        private static void SetValue(List<ParameterValue> values, string name, object value)
        {
            // An empty parameter name means the binding does not use that parameter, so it is
            // skipped.
            if (string.IsNullOrEmpty(name))
                return;

            // The first exact name match is replaced. It keeps its Id but moves to the end of the
            // list.
            int index = values.FindIndex(item => item.Name == name);

            if (index < 0)
                throw new InvalidOperationException(string.Format(Resources.Strings.RuntimeParameterNotFound, name));

            Guid id = values[index].Id;
            values.RemoveAt(index);
            values.Add(new ParameterValue(id, name, value));
        }

        private static DataSource FindDataSource(IDataSourcesAndParametersRuntimeProvider provider, Guid id)
        {
            IDataSourcesCollection dataSources = provider.GetDataSources();

            // A missing collection is an error, but a source missing from the collection falls
            // through to the children.
            if (dataSources == null)
                throw new InvalidOperationException(Resources.Strings.DataSourceCollectionReceivingError);

            DataSource dataSource = dataSources[id];

            if (dataSource != null)
                return dataSource;

            // The search is depth-first and the first match wins. A null result from the whole
            // tree becomes an exception in ReadRaw.
            IEnumerable<IDataSourcesAndParametersRuntimeProvider> children = provider.GetChaildProviders();

            if (children != null)
            {
                foreach (IDataSourcesAndParametersRuntimeProvider child in children)
                {
                    dataSource = FindDataSource(child, id);

                    if (dataSource != null)
                        return dataSource;
                }
            }

            return null;
        }
    }
}
