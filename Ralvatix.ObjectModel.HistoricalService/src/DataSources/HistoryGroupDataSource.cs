/*
 * Builds a report table from archived tag attribute values for a configured group of items, and is
 * marked obsolete for use only when loading older projects. QuerySchema defines a UTC time column
 * followed by three columns per item. QueryTable reads the report parameters for end time,
 * interval override and granulation, then reads raw archive values for every item through the
 * owner's historical manager. FillTable splits the interval into steps, writes one row per step,
 * and asks GetValue to reduce each item's points in that step to one value. Each property setter
 * records an undo transaction and marks the owner dirty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.DateTimeTools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.UndoServices;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.DataSources;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.AttributeManaging;
using System.Xml.Serialization;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{
	/// <summary>
	/// Источник данных для получения информации по архивным параметрам тегов.
	/// </summary>
	[Serializable,Obsolete("Класс устарел и используется только для поднятия проектов предыдущих версий!!!")]
	internal class HistoryGroupDataSource : ReportDataSource
	{
		#region HistoryGroupDataSource члены

		/// <summary>
		/// Upper limit for the interval override read from the report parameters; QueryTable
		/// accepts values from 0 to 10000 inclusive and logs and ignores anything else.
		/// </summary>
		private const int MaxIntervalParameter = 10000;

		/// <summary>
		/// Качество, записываемое в таблицу при отсутствии значения в шаге.
		/// </summary>
		private const int NoValueQuality = 64;

		/// <summary>
		/// Создать источник данных.
		/// </summary>
		/// <param name="name">Имя источника данных</param>
		public HistoryGroupDataSource(string name) : base(name)
		{
		}

		/// <summary>
		/// Получить или установить интервал запроса.
		/// </summary>
		[Browsable(false)]
		public DateTimeInterval Interval
		{
			get
			{
				return m_interval;
			}
			
			set
			{
				Constraints.CheckNotNull(value, "Interval");
				// Null is rejected before the transaction starts, so an invalid value never
				// reaches the undo history; the old value is handed to the transaction so the
				// change can be undone.
				using (Transaction transaction = PropertyCommand<DateTimeInterval>.CreateTransaction(UndoPolicy, 
					StringUtilities.Format(HistoricalService.Resources.Strings.HistoryGroupDataSourceChanged, Name), 
					this, "Interval", m_interval))
				{
					m_interval = value;
					if(!ReferenceEquals(Owner, null))
						Owner.IsDirty = true;
					OnPropertyChanged(this, new PropertyChangedEventArgs("Interval"));
					// CreateTransaction may return null, for example under some undo policies; the
					// new value is then kept without a commit, and the owner has already been
					// flagged dirty and listeners notified.
					if(!ReferenceEquals(transaction, null))
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Получить или установить имя параметра запроса, необходимого для получения детализации шага архива
		/// </summary>
		[Browsable(false)]
		public string GranulationParameter
		{
			get
			{
				return m_granulationParameter;
			}

			set
			{
				// Follows the same undo and notification pattern as Interval, but accepts null; a
				// null name can then only match a report parameter whose name is also null.
				using (Transaction transaction = PropertyCommand<String>.CreateTransaction(UndoPolicy,
					StringUtilities.Format(HistoricalService.Resources.Strings.HistoryGroupDataSourceChanged, Name),
					this, "GranulationParameter", m_granulationParameter))
				{
					m_granulationParameter = value;
					if (!ReferenceEquals(Owner, null))
						Owner.IsDirty = true;
					OnPropertyChanged(this, new PropertyChangedEventArgs("GranulationParameter"));
					if (!ReferenceEquals(transaction, null))
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Получить или установить историческую группу.
		/// </summary>
		[Browsable(false)]
		public HistoryItemSettings[] HistoryGroup
		{
			get
			{
				return m_historyGroup;
			}
			
			set
			{
				// A null group is rejected because QuerySchema, QueryTable and FillTable all
				// iterate m_historyGroup without checking it.
				Constraints.CheckNotNull(value, "HistoryGroup");
				using (Transaction transaction = PropertyCommand<HistoryItemSettings[]>.CreateTransaction(UndoPolicy, 
					StringUtilities.Format(HistoricalService.Resources.Strings.HistoryGroupDataSourceChanged, Name), 
					this, "HistoryGroup", m_historyGroup))
				{
					m_historyGroup = value;
					if(!ReferenceEquals(Owner, null))
						Owner.IsDirty = true;
					OnPropertyChanged(this, new PropertyChangedEventArgs("HistoryGroup"));
					if(!ReferenceEquals(transaction, null))
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Получить или установить имя параметра запроса, необходимого для получения времени окончания запроса.
		/// </summary>
		[Browsable(false)]
		public string EndTimeParameter
		{
			get
			{
				return m_endTimeParameter;
			}
			
			set
			{
				using (Transaction transaction = PropertyCommand<String>.CreateTransaction(UndoPolicy, 
					StringUtilities.Format(HistoricalService.Resources.Strings.HistoryGroupDataSourceChanged, Name), 
					this, "EndTimeParameter", m_endTimeParameter))
				{
					m_endTimeParameter = value;
					if(!ReferenceEquals(Owner, null))
						Owner.IsDirty = true;
					OnPropertyChanged(this, new PropertyChangedEventArgs("EndTimeParameter"));
					if(!ReferenceEquals(transaction, null))
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Получить или установить имя параметра запроса, необходимого для получения временного интервала запроса указанного в секундах.
		/// </summary>
		[Browsable(false)]
		public string IntervalParameter
		{
			get
			{
				return m_intervalParameter;
			}
			
			set
			{
				using (Transaction transaction = PropertyCommand<String>.CreateTransaction(UndoPolicy, 
					StringUtilities.Format(HistoricalService.Resources.Strings.HistoryGroupDataSourceChanged, Name), 
					this, "IntervalParameter", m_intervalParameter))
				{
					m_intervalParameter = value;
					if(!ReferenceEquals(Owner, null))
						Owner.IsDirty = true;
					OnPropertyChanged(this, new PropertyChangedEventArgs("IntervalParameter"));
					if(!ReferenceEquals(transaction, null))
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Выполняем запрос отчетной таблицы.
		/// </summary>
		/// <param name="parameters">Параметры запроса</param>
		/// <returns>Заполненная таблица данных</returns>
		public override DataTable QueryTable(ReportParameter[] parameters)
		{
			// The schema is built first so that every early return still yields a table with the
			// right columns but no rows.
			DataTable table = QuerySchema();

			IHistoricalManager historicalManager = (IHistoricalManager)Owner.GetService(typeof(IHistoricalManager));
			// Without the historical manager service nothing can be read, so the error is logged
			// and the empty schema table is returned instead of throwing.
			if(historicalManager == null)
			{
				HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, Resources.Strings.HistoricalManagerNotSupported);
				return table;
			}
			// The end time defaults to the current UTC time and is replaced only by a non-null
			// parameter with the configured name and a DateTime type.
			DateTime endTime = DateTime.UtcNow;
			ReportParameter endTimeParameter = Array.Find(parameters, parameter =>
				String.Equals(parameter.Name, m_endTimeParameter));
			if(endTimeParameter != null && endTimeParameter.Value != null && endTimeParameter.DataType == typeof(DateTime))
				endTime = (DateTime)endTimeParameter.Value;
			// -1 means no override; a valid int parameter, for example 3600, replaces it, while -5
			// or 20000 is logged and leaves -1.
			int overridedInterval = -1;
			ReportParameter intervalParameter = Array.Find(parameters, parameter =>String.Equals(parameter.Name, m_intervalParameter));
			if(intervalParameter != null && intervalParameter.Value != null && intervalParameter.DataType == typeof(int))
			{
				int value = (int)intervalParameter.Value;
				if(value < 0 || value > MaxIntervalParameter)
				{
					if(HistoricalServiceLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
						HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0,
						StringUtilities.Format(Resources.Strings.InvalidReportIntervalParameter, value, 0, MaxIntervalParameter));
				}
				else
					overridedInterval = value;
			}
			ReportParameter granulationParameter = Array.Find(parameters, parameter =>
				String.Equals(parameter.Name, m_granulationParameter));
			// Granulation replaces the stored interval for this query only, including the step
			// splitting in FillTable; the stored interval stays as it is.
			DateTimeInterval interval = m_interval;
			if (granulationParameter != null && granulationParameter.Value != null && granulationParameter.DataType == typeof(int))
			{
				// The builder starts from a copy of the stored interval, so setting Granulation
				// changes only the local interval used for this query.
				DateTimeIntervalBuilder builder = new DateTimeIntervalBuilder(m_interval);
				builder.Granulation = (int)granulationParameter.Value;
				interval = builder.ToDateTimeInterval();
			}
			DateTime startTime, endTimeInterval;
			// Bounds are computed in the machine's current time zone from the resolved end time
			// and the optional override, and they limit the raw archive read below.
			interval.GetIntervalBounds(endTime, overridedInterval, out startTime, out endTimeInterval, TimeZone.CurrentTimeZone);
			object itemsFactory = Owner.GetService(typeof(IObjectProvider));
			Dictionary<HistoryItemSettings, AttributeValue[]> buffer = new Dictionary<HistoryItemSettings, AttributeValue[]>(m_historyGroup.Length);
			foreach (HistoryItemSettings settings in m_historyGroup)
			{
				// The using statement skips Dispose when the reader is null, so a missing reader
				// simply leaves an empty value array for that item.
				using (IHistorySyncReaderEx historySyncReader = historicalManager.QueryHistorySyncReader(settings.Locator.BaseLocator, 
					itemsFactory, settings.Locator.TagDescriptorName, settings.Locator.AttributeDescriptorName, settings.HistoryGroup))
				{
					AttributeValue[] values = new AttributeValue[0];
					if(historySyncReader != null)
						historySyncReader.ReadRaw(startTime, endTimeInterval, true, out values);
					// Every item gets an entry, even an empty one, because FillTable looks values
					// up by each item and would fail on a missing key.
					buffer[settings] = values;
				}
			}
			// The resolved end time, not startTime, is passed as the reference time for splitting
			// the interval into steps.
			FillTable(table, endTime, interval, overridedInterval, buffer);
			return table;
		}

		/// <summary>
		/// Выполняем запрос схемы таблицы.
		/// </summary>
		/// <returns>Строгоопределённая таблица данных</returns>
		public override DataTable QuerySchema()
		{
			DataTable table = new DataTable(Name);
			// uniqueNames collects the base names already used, so two items with the same tag and
			// attribute names still get distinct column names.
			List<string> uniqueNames = new List<string>(m_historyGroup.Length * 3 + 2);
			DataColumn column = new DataColumn(Resources.Strings.DateTime)
			{ 
				DataType = typeof(DateTime), 
				DateTimeMode = DataSetDateTime.Utc
			};
			table.Columns.Add(column);
			uniqueNames.Add(Resources.Strings.DateTime);
			foreach (HistoryItemSettings item in m_historyGroup)
			{
				// The descriptor is looked up only to type the value column; if the tag cannot be
				// found, the value column falls back to object.
				TagDescriptor tagDescriptor = (TagDescriptor)item.Locator.Find(Owner.GetService(typeof(IObjectProvider)));
				AttributeDescriptor attributeDescriptor = null;
				if (tagDescriptor != null)
					attributeDescriptor = tagDescriptor.AttributeDescriptors[item.Locator.AttributeDescriptorName];
				string columnName = item.Locator.TagDescriptorName + "_" + item.Locator.AttributeDescriptorName;
				columnName = StringUtilities.MakeUniqueCLSCompliantName(columnName, uniqueNames);
				uniqueNames.Add(columnName);
				// Each item takes three consecutive columns (value, quality name, numeric
				// quality), and FillTable relies on that order through the 1 + i * 3 offset.
				column = new DataColumn(columnName + "_" + Resources.Strings.Value)
				{
					DataType = attributeDescriptor != null
						? AttributeValue.GetValueTypeAsType(attributeDescriptor.ValueType)
						: typeof(object)
				};
				table.Columns.Add(column);
				column = new DataColumn(columnName + "_" + Resources.Strings.Quality)
				{DataType = typeof(string)};
				table.Columns.Add(column);
				column = new DataColumn(columnName + "_" + Resources.Strings.QualityN)
				{DataType = typeof(int)};
				table.Columns.Add(column);
			}
			return table;
		}

		/// <summary>
		/// Создать дескриптор источника данных.
		/// </summary>
		/// <returns>Сформированный дескриптор</returns>
		public override DataSourceDescriptor ToDataSourceDescriptor()
		{
			// Builds a descriptor of another type from the current state, handing it a new list of
			// the same settings objects rather than the array itself.
			return new HistoryGroupDataSource2Descriptor(Name, Owner, IsReadOnly)
			{
				HistoryGroup = new List<HistoryItemSettings>(HistoryGroup),
				Interval = Interval,
				IntervalParameter = IntervalParameter,
				EndTimeParameter = EndTimeParameter
			};
		}

		/// <summary>
		/// Заполнить таблицу данными.
		/// </summary>
		/// <param name="table">Заполняемая таблица данных</param>
		/// <param name="initialTime">Время (UTC) начала интервала в запросе</param>
		/// <param name="interval">The stored interval, or a copy with the query's granulation</param>
		/// <param name="overridedInterval">Указанный в запросе интервал</param>
		/// <param name="values">Сгруппированные по архивному параметру значения</param>
		private void FillTable(DataTable table, DateTime initialTime, DateTimeInterval interval, int overridedInterval, IDictionary<HistoryItemSettings, AttributeValue[]> values)
		{
			// The split yields step boundaries; with n boundaries there are n - 1 steps, and an
			// empty result leaves the table without rows.
			DateTime[] intervalTable = interval.GetSplittedInterval(initialTime, false, TimeZone.CurrentTimeZone, overridedInterval);
			if (intervalTable.Length == 0)
				return;
			// Each row is stamped with the end boundary of its step, so the first row carries
			// intervalTable[1]; only the time cell is set here and the item cells are written
			// below.
			for (int i = 1; i < intervalTable.Length; i++)
			{
				object[] intervalRow = new object[m_historyGroup.Length + 1];
				intervalRow[0] = intervalTable[i];
				table.Rows.Add(intervalRow);
			}
			for (int i = 0; i < m_historyGroup.Length; i++)
			{
				AttributeValue[] historyValues = values[m_historyGroup[i]];
				for (int j = 1; j < intervalTable.Length; j++)
				{
					// Item i starts at column 1 + i * 3; the second item (i = 1) uses columns 4, 5
					// and 6.
					int dataPos = 1 + i * 3;
					DateTime startTime = intervalTable[j - 1];
					DateTime endTime = intervalTable[j];
					AttributeValue value;
					// A step with no usable value gets DBNull plus the quality constant, so the
					// row still shows a quality and not an empty cell.
					if (!GetValue(startTime, endTime, m_historyGroup[i], historyValues, out value))
					{
						table.Rows[j - 1][dataPos++] = DBNull.Value;
						table.Rows[j - 1][dataPos++] = OPCHDAQualityUtilities.GetHDAQualityVisibleName(NoValueQuality);
						table.Rows[j - 1][dataPos] = (Ralvatix.Clients.OPCClient.OPCQualityDetailed)NoValueQuality;
					}
					else
					{
						table.Rows[j - 1][dataPos++] = value.AsObject;
						table.Rows[j - 1][dataPos++] = OPCHDAQualityUtilities.GetHDAQualityVisibleName(value.Quality);
						table.Rows[j - 1][dataPos] = value.Quality;
					}
				}
			}
		}

		private static bool GetValue(DateTime startTime, DateTime endTime, HistoryItemSettings settings, IList<AttributeValue> values, out AttributeValue value)
		{
			// The out value must be assigned on every path; this placeholder is what callers see
			// when the method returns false.
			value = new AttributeValue(111d);
			if (values.Count == 0)
				return false;
			int startIndex;
			// Search keys carry only a timestamp, because the comparison below looks at change
			// times alone; values must therefore be sorted by time.
			AttributeValue startKey = new AttributeValue((AttributeValue.TypeCode)1) {LastChangingTime = startTime.Ticks};
            ArrayUtilities.BinarySearch(values, startKey, out startIndex, (time1, time2) => DateTime.Compare(time1.LastChangingDateTime, time2.LastChangingDateTime));
			int endIndex;
			AttributeValue endKey = new AttributeValue((AttributeValue.TypeCode)1) { LastChangingTime = endTime.Ticks };
			ArrayUtilities.BinarySearch(values, endKey, out endIndex, (time1, time2) => DateTime.Compare(time1.LastChangingDateTime, time2.LastChangingDateTime));
			List<AttributeValue> points = new List<AttributeValue>(values.Count);
			// Both indexes equal to Count means both bounds lie after the last stored point, so
			// that last point becomes the only candidate.
			if (startIndex == endIndex && endIndex == values.Count)
				points.Add(values[values.Count - 1]);
			else
			{
				// Equal indexes mean no point starts inside the step, so at most the point found
				// at that index is taken, and at index 0 only when it lies before endTime.
				if (startIndex == endIndex)
				{
					// последняя точка включена
					if (endIndex != 0 || endTime > values[startIndex].LastChangingDateTime)
						points.Add(values[startIndex]);
				}
				else
				{
					// обработка случая включения конечного индекса в отрезок
					for (int i = startIndex; i < endIndex; i++)
					{
						// The guard keeps the loop within the array when endIndex reaches Count.
						if (i < values.Count)
							points.Add(values[i]);
					}
				}
			}
			if (points.Count == 0)
				return false;
			if (points.Count == 1)
			{
				// A single point outside [startTime, endTime) is a carried-over or later value;
				// the item's PointInIntervalIfNone setting decides whether it is used or the step
				// is left empty.
				if (startTime > points[0].LastChangingDateTime || endTime <= points[0].LastChangingDateTime)
				{
					switch (settings.PointInIntervalIfNone)
					{
						case PointInIntervalIfNone.None:
							return false;
						case PointInIntervalIfNone.Previuos:
							value = points[0];
							return true;
						default:
							// An unknown setting throws, and the exception leaves QueryTable with
							// no table returned.
							throw new ArgumentOutOfRangeException();
					}
				}
				// точка попала в интервал
				value = points[0];
				return true;
			}
			int fixedStartIndex = 0;
			// A first point earlier than startTime is the value carried into the step, so it is
			// skipped by the aggregates and by First. With points at 9:58, 10:02 and 10:05 and a
			// step of 10:00–10:10, fixedStartIndex is 1 and First returns the 10:02 point.
			if (startTime > points[0].LastChangingDateTime)
				fixedStartIndex = 1;
			switch (settings.PointInIntervalIfMany)
			{
				case PointInIntervalIfMany.Middle:
					TrendUtilites.GetMiddle(fixedStartIndex, points, out value);
					// Aggregated values are stamped with the step start, whereas First and Last
					// keep the time of the point they return.
					value.LastChangingTime = startTime.Ticks;
					return true;
				case PointInIntervalIfMany.Maximum:
					TrendUtilites.GetMaximum(fixedStartIndex, points, out value);
					value.LastChangingTime = startTime.Ticks;
					return true;
				case PointInIntervalIfMany.Minimum:
					TrendUtilites.GetMinimum(fixedStartIndex, points, out value);
					value.LastChangingTime = startTime.Ticks;
					return true;
				case PointInIntervalIfMany.First:
					value = points[fixedStartIndex];
					return true;
				case PointInIntervalIfMany.Last:
					// Last ignores fixedStartIndex, but with two or more points the last one
					// always lies at or after startTime.
					value = points[points.Count - 1];
					return true;
				case PointInIntervalIfMany.Sum:
					TrendUtilites.GetSum(fixedStartIndex, points, out value);
					value.LastChangingTime = startTime.Ticks;
					return true;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Поле для хранения значения размера шага запроса.
		/// </summary>
		DateTimeInterval m_interval;

		/// <summary>
		/// Имя параметра запроса, необходимого для получения детализации шага архива
		/// </summary>
		[OptionalField]
		private string m_granulationParameter;

		/// <summary>
		/// Имя параметра запроса, необходимого для получения времени окончания запроса.
		/// </summary>
		[OptionalField]
		string m_endTimeParameter;

		/// <summary>
		/// Имя параметра запроса, необходимого для получения временного интервала запроса.
		/// </summary>
		[OptionalField]
		string m_intervalParameter;

		/// <summary>
		/// Архивная группа.
		/// </summary>
		/// <remarks>
		/// Предназначена для хранения параметров запроса архива тегов.
		/// Взаимодействие осуществляется через локальные сервисы, которые
		/// предоставляет сущность, являющаяся владельцем данного объекта.
		/// </remarks>
		HistoryItemSettings[] m_historyGroup = new HistoryItemSettings[0];
		#endregion
	}
}
