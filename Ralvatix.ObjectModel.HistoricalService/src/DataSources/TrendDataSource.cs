/*
 * Reads the raw history of one tag attribute for one settings group over a time window computed by
 * TrendTimeSettings. It returns the history as a DataTable with a timestamp column, a value column
 * and two quality columns. QueryTable first builds the columns through QuerySchema, which resolves
 * the tag and fails if the tag or attribute is missing. It then calls FillTable, which queries the
 * historical manager and optionally thins the values by aperture or resamples them to fixed
 * intervals. Each property setter records an undoable transaction, marks the owner dirty and
 * raises PropertyChanged. ToDataSourceDescriptor turns the object into a
 * TrendDataSource2Descriptor carrying the same settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{
	/// <summary>
	/// Представляет описатель источника данных <see cref="ReportDataSource"/> для связывания с хранилищем данных.
	/// </summary>
	[Serializable]
    [Obsolete("Класс устарел и используется только для поднятия проектов предыдущих версий!!!")]
	internal class TrendDataSource : ReportDataSource
	{
		#region Fields

		private string m_attribute;


		private TagDescriptorLocator m_locator;


		private string m_settingsGroupName;


		private TrendTimeSettings m_timeSettings;

		#endregion


		#region Constructors

		/// <summary>
		/// Every argument except name is validated, so a constructed instance starts with a
		/// non-empty group name and attribute and non-null locator and time settings.
		/// </summary>
		public TrendDataSource(string name, string settingsGroupName, TagDescriptorLocator tagLocator, string attributeName, TrendTimeSettings timeSettings)
			: base(name)
		{
			Constraints.CheckNotNullOrEmpty(settingsGroupName, "settingsGroupName");
			Constraints.CheckNotNull(tagLocator, "tagLocator");
			Constraints.CheckNotNullOrEmpty(attributeName, "attributeName");
			Constraints.CheckNotNull(timeSettings, "timeSettings");

			m_attribute = attributeName;
			m_locator = tagLocator;
			m_timeSettings = timeSettings;
            m_settingsGroupName = settingsGroupName;
		}

		#endregion



		#region Properties		

		public TagDescriptorLocator TagLocator
		{
			get { return m_locator; }
			set
			{
				// If the current locator is null, the early return cannot happen, so assigning the
				// same value still creates a transaction.
				if (m_locator != null && m_locator.Equals(value)) return;

				// The transaction captures the old value for undo. CreateTransaction may return
				// null, so Commit is called only on a non-null transaction. If an exception occurs
				// before Commit, the transaction is disposed uncommitted.
				using (Transaction t = PropertyCommand<TagDescriptorLocator>.CreateTransaction(UndoPolicy, Strings.TagLocatorChanged, this, "TagLocator", m_locator))
				{
					m_locator = value;
					if (Owner != null) Owner.IsDirty = true;

					OnPropertyChanged(this, new PropertyChangedEventArgs("TagLocator"));
					if (t != null) t.Commit();
				}
			}
		}

		public string Attribute
		{
			get { return m_attribute; }
			set
			{
				if (m_attribute == value) return;

				using (Transaction t = PropertyCommand<string>.CreateTransaction(UndoPolicy, Strings.AttributeNameChanged, this, "Attribute", m_attribute))
				{
					m_attribute = value;
					if (Owner != null) Owner.IsDirty = true;

					OnPropertyChanged(this, new PropertyChangedEventArgs("Attribute"));
					if (t != null) t.Commit();
				}
			}
		}

        public string SettingsGroupName
        {
            get { return m_settingsGroupName; }
            set
            {
                if (m_settingsGroupName == value) return;

                using (Transaction t = PropertyCommand<string>.CreateTransaction(UndoPolicy, Strings.SettingsGroupNameChanged, this, "SettingsGroupName", m_settingsGroupName))
                {
                    m_settingsGroupName = value;
                    if (Owner != null) Owner.IsDirty = true;

                    OnPropertyChanged(this, new PropertyChangedEventArgs("SettingsGroupName"));
                    if (t != null) t.Commit();
                }
            }
        }

		public TrendTimeSettings TimeSettings
		{
			get { return m_timeSettings; }
			set
			{
                // Reference comparison: assigning an equal but separate TrendTimeSettings instance
                // still counts as a change and records an undo step.
                if (ReferenceEquals(m_timeSettings, value)) return;

				using (Transaction t = PropertyCommand<TrendTimeSettings>.CreateTransaction(UndoPolicy, Strings.TimeSettingsChanged, this, "TimeSettings", m_timeSettings))
				{
					m_timeSettings = value;
					if (Owner != null) Owner.IsDirty = true;

					OnPropertyChanged(this, new PropertyChangedEventArgs("TimeSettings"));
					if (t != null) t.Commit();
				}
			}
		}

		#endregion



        #region Methods				

        public override DataTable QueryTable(ReportParameter[] parameters)
		{
			// The schema comes first because FillTable adds rows positionally into these columns.
			DataTable t = QuerySchema();
			this.FillTable(t, parameters);

			return t;
		}

		public override DataTable QuerySchema()
		{
			#region Table

			DataTable t = new DataTable(Name);

			DataColumn c = new DataColumn(Strings.DateTime);
			c.DataType = typeof(DateTime);
			// Marks the timestamp column as UTC for DataSet serialization.
			c.DateTimeMode = DataSetDateTime.Utc;
			t.Columns.Add(c);

			// Resolving the tag needs Owner and its IObjectProvider service, so this throws if
			// Owner is null.
			TagDescriptor tag = (TagDescriptor)((Locator)m_locator).Find(Owner.GetService(typeof(IObjectProvider)));
			if (tag == null) throw new ReportDataAccessException(string.Format(Strings.NotFoundTag, m_locator.TagDescriptorName));
			// The attribute is checked by name before it is indexed, so a missing attribute raises
			// ReportDataAccessException naming both the attribute and the tag.
			if (tag.AttributeDescriptors.IndexByName(m_attribute) < 0) throw new ReportDataAccessException(string.Format(Strings.NotFoundAttribute, m_attribute, m_locator.TagDescriptorName));

			var attribute = tag.AttributeDescriptors[m_attribute];
			// For example, tag "Pump1" with attribute "Flow" gives "Pump1_Flow". The localized
			// Value, Quality and QualityN suffixes are appended and passed through
			// MakeCLSCompliantName.
			string columnName = tag.Name + "_" + m_attribute;
			c = new DataColumn(StringUtilities.MakeCLSCompliantName(columnName + "_" + Strings.Value));
			// The value column takes the attribute's CLR value type. It falls back to object if
			// the descriptor is null.
			c.DataType = (attribute != null) ? AttributeValue.GetValueTypeAsType(attribute.ValueType) : typeof(object);
			t.Columns.Add(c);

			c = new DataColumn(StringUtilities.MakeCLSCompliantName(columnName + "_" + Strings.Quality));
			c.DataType = typeof(string);
			t.Columns.Add(c);

			c = new DataColumn(StringUtilities.MakeCLSCompliantName(columnName + "_" + Strings.QualityN));
			c.DataType = typeof(int);
			t.Columns.Add(c);

			#endregion


			return t;
		}

		/// <summary>
		/// Passes the current property values to the newer descriptor type, along with Name, Owner
		/// and IsReadOnly.
		/// </summary>
		public override DataSourceDescriptor ToDataSourceDescriptor()
		{
			return new TrendDataSource2Descriptor(Name, Owner, IsReadOnly)
				   {
					   Attribute = Attribute,
					   TagLocator = TagLocator,
                       SettingsGroupName = SettingsGroupName,
					   TimeSettings = TimeSettings
				   };
		}

		public override object Clone()
		{
			TrendDataSource clone = (TrendDataSource)base.Clone();
			// Replaces the time settings with a copy so the clone and the original can change them
			// independently.
			clone.m_timeSettings = (TrendTimeSettings)m_timeSettings.Clone();

			return clone;
		}

		private void FillTable(DataTable table, ReportParameter[] parameters)
		{
			// Depends on Owner supplying an IHistoricalManager service.
			var m = (IHistoricalManager)Owner.GetService(typeof(IHistoricalManager));
			
			// The end time is computed first because the start time is derived backwards from it.
			DateTime endTime = m_timeSettings.GetEndTime(parameters);
			DateTime startTime = m_timeSettings.GetStartTime(endTime, parameters);

			// Starts empty, so a null reader produces a table with no rows instead of failing.
			AttributeValue[] values = new AttributeValue[]{};
            using (var reader = m.QueryHistorySyncReader(m_locator.ObjectLocator, Owner.GetService(typeof(IObjectProvider)), m_locator.TagDescriptorName, m_attribute, m_settingsGroupName))
            {
                if (reader != null)
                    reader.ReadRaw(startTime, endTime, m_timeSettings.DataQueryType == TrendDataQueryType.Interval, out values);
            }

			// OnChanging thins the values only when Apperture is positive. Interval resamples
			// them. Any other mode keeps the raw values.
			switch (m_timeSettings.DataQueryType)
			{
				case TrendDataQueryType.OnChanging:
					if (m_timeSettings.Apperture > 0) values = FilterByApperture(m_timeSettings.Apperture, values);
					break;
				case TrendDataQueryType.Interval:
					values = this.GetIntervalValues(values, startTime, parameters);
					break;
			}


			table.Rows.Clear();
			// LastChangingTime is read as UTC ticks and converted to local time. Each row gets the
			// timestamp, the value object and the readable HDA quality name.
			foreach (var value in values) 
				table.Rows.Add(new DateTime(value.LastChangingTime, DateTimeKind.Utc).ToLocalTime(), value.AsObject, OPCHDAQualityUtilities.GetHDAQualityVisibleName(value.Quality));
		}

		private AttributeValue[] GetIntervalValues(AttributeValue[] values, DateTime startTime, ReportParameter[] parameters)
		{
			// With fewer than two samples there is nothing to approximate between, so they are
			// returned unchanged.
			if (values.Length < 2) return values;

			// Resampling starts at the same start time used for the query, with the same
			// parameter-resolved point count and interval.
			IntervalTrendApproximator approximator = new IntervalTrendApproximator(startTime, m_timeSettings.GetPointCount(parameters), m_timeSettings.GetInterval(parameters));

			return approximator.Approximate(values);
		}


		/// <summary>
		/// Фильтрует <see cref="AttributeValue"/> по апертуре.
		/// </summary>
		/// <param name="apperture"> Разрешающая способность алгоритма компрессии данных.</param>
		/// <param name="values">Значения атрибутов из архива.</param>
		private static AttributeValue[] FilterByApperture(double apperture, AttributeValue[] values)
		{
			// Each value is compared with the last kept value, not the previous raw one. For
			// aperture 0.5 and values 1.0, 1.2, 1.6, 1.7, 2.2, the result is 1.0, 1.6, 2.2. The
			// first value is always kept.
			if(values.Length < 2) return values;
			List<AttributeValue> allowedValues = new List<AttributeValue>();

			double lastValue = values[0].AsDouble;
			allowedValues.Add(values[0]);
            // The loop starts again at values[0]. Its difference from itself is 0, so it is not
            // added twice while apperture is positive.
            foreach(var v in values)
			{
				if (Math.Abs(v.AsDouble - lastValue) >= apperture)
				{
					allowedValues.Add(v);
					lastValue = v.AsDouble;
				}
			}

			return allowedValues.ToArray();
		}
        #endregion
    }
}
