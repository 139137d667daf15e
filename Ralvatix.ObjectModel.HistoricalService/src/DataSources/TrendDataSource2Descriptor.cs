/*
 * Describes a trend data source bound to one attribute of one tag. It holds the tag locator, the
 * attribute name, a settings group name and the time settings. Each property setter records an
 * undoable change, marks the descriptor dirty and drops the cached schema table. QuerySchema
 * rebuilds that table on the next call as a UTC time column plus value, quality text and quality
 * number columns. The runtime TrendDataSource2 gets this descriptor, and the descriptor also
 * offers helpers to resample and thin arrays of attribute values.
 */
namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Globalization;
	using System.Linq;
	using System.Text;
	using System.Data;
	using Ralvatix.ObjectModel.AttributeManaging;
	using Ralvatix.ObjectModel.Binding;
	using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
	using Ralvatix.ObjectModel.PresentationManaging;
	using Ralvatix.ObjectModel.TagManaging;
	using Ralvatix.Tools;
	using Ralvatix.Tools.Binding;
	using Ralvatix.Tools.CustomSerialize;
	using Ralvatix.Tools.DataSources;
	using Ralvatix.Tools.Parameters;
	using Ralvatix.Tools.TreeWalking;
	using Ralvatix.Tools.Utilities;
	using Strings = Ralvatix.ObjectModel.HistoricalService.Resources.Strings;
	using Ralvatix.ObjectModel.HistoricalService.Resources;
	using Ralvatix.ObjectModel.Trees;
	using Ralvatix.Tools.UndoServices;

	/// <summary>Трендовый источник данных.</summary>
	[Serializable]
	[TrendSupport]
	internal sealed class TrendDataSource2Descriptor : DataSourceDescriptor
	{
		/// <summary>
		/// Format number written right after the base data by Serialize and checked by the
		/// deserializing constructor.
		/// </summary>
		private const int Version = 1;

		private string				m_attribute;
		private TagDescriptorLocator m_locator;
		private string				 m_settingsGroupName;
		private TrendTimeSettings	 m_timeSettings;

		/// <summary>
		/// Neither the owner nor the cached schema table is written by Serialize, so both are empty
		/// after deserialization until set or rebuilt.
		/// </summary>
		private object				 m_owner;		
		/// <summary>
		/// Cached result of QuerySchema; each property setter sets it to null so the next schema
		/// query builds it again.
		/// </summary>
		private DataTable			 m_dataTable;

		/// <summary>Конструктор.</summary>
		/// <param name="name">Имя.</param>
		public TrendDataSource2Descriptor(string name, object owner)
			: this(name, owner, false)
		{
		}

		/// <summary>Конструктор.</summary>
		/// <param name="name">Имя.</param>
		/// <param name="isReadOnly">Признак доступности для записи.</param>
		public TrendDataSource2Descriptor(string name, object owner, bool isReadOnly)
			: base(name, isReadOnly)
		{
			// The check runs after the base constructor has already received the name.
			Constraints.CheckNotNullOrEmpty(name, "name");
			Owner = owner;
		}

		/// <summary>Конструктор.</summary>
		/// <param name="deserializer">Дезериализатор.</param>
		public TrendDataSource2Descriptor(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// The reads must match the order of writes in Serialize: version, locator, attribute,
			// settings group name, time settings.
			Constraints.CheckVersion(deserializer.ReadInt32(), Version);
			m_locator       = deserializer.ReadRegisteregObject<TagDescriptorLocator>();
			m_attribute     = deserializer.ReadString();

			m_settingsGroupName = deserializer.ReadString();
			m_timeSettings = deserializer.ReadRegisteregObject<TrendTimeSettings>();
		}

		/// <summary>
		/// Аппроксимация массива значений.
		/// </summary>
		/// <param name="values">Значения.</param>
		/// <param name="parameters">Входные параментры.</param>
		public AttributeValue[] GetIntervalValues(AttributeValue[] values, DateTime startTime, ParameterValuesCollection parameters)
		{
			// With fewer than two points there is nothing to spread over intervals, so the same
			// array comes back unchanged.
			if (values.Length < 2)
				return values;

			// Both the point count and the interval length come from the time settings resolved
			// against the current parameter values, so they can change from one query to the next.
			IntervalTrendApproximator approximator = new IntervalTrendApproximator(startTime, m_timeSettings.GetPointCount(parameters), m_timeSettings.GetInterval(parameters));
			return approximator.Approximate(values);
		}

		/// <summary>
		/// Фильтрует точки по aппертуре.
		/// </summary>
		/// <param name="apperture">Апертура.</param>
		/// <param name="values">Значения.</param>
		/// <returns>Отфильтрованные значения.</returns>
		public AttributeValue[] FilterByApperture(double apperture, AttributeValue[] values)
		{
			// An empty or single-point array is returned as it is, not as a copy.
			if (values.Length < 2)
				return values;
			
			var list = new System.Collections.Generic.List<AttributeValue>();

			// Each point is compared with the last kept point, not with the one just before it.
			// With apperture 0.5 and values 1.0, 1.2, 1.6, 1.7, the result is 1.0 and 1.6: 1.2
			// differs by 0.2, 1.6 by 0.6, and 1.7 by 0.1 from 1.6.
			double last = values[0].AsDouble;
			list.Add(values[0]);

			// The loop starts from index 1, since the first point is already kept and must not be
			// tested against itself.
			foreach (var value in values.Skip(1))
			{
				double args = Math.Abs(value.AsDouble - last);
				// The test is strict, so a change exactly equal to the apperture is kept.
				if (args < apperture)
					continue;

				list.Add(value);
				last = value.AsDouble;
			}

			return list.ToArray();
		}

		/// <summary>Уведомляет источник данных об изменении имени параметра.</summary>
		/// <param name="oldName">Старое имя.</param>
		/// <param name="newName">Новое имя.</param>
		protected override void OnParameterNameChanged(string oldName, string newName)
		{
			base.OnParameterNameChanged(oldName, newName);

			// Keeps the parameter names held in the time settings in step with a rename.
			if (m_timeSettings != null)
				m_timeSettings.ChangeParameterName(oldName, newName);
		}

		/// <summary>Сериализует объект.</summary>
		/// <param name="serializer">Сериализатор</param>
		public override void Serialize(ICustomSerializer serializer)
		{
			Constraints.CheckNotNull(serializer, "serializer");

			base.Serialize(serializer);
			// The write order here is the format read back by the deserializing constructor;
			// changing one means changing the other.
			serializer.Write(Version);
			serializer.Write(m_locator);
			serializer.Write(m_attribute);
			serializer.Write(m_settingsGroupName);
			serializer.Write(m_timeSettings);
		}

		/// <summary>Дескриптор тега.</summary>
		[Browsable(false)]
		public TagDescriptorLocator TagLocator
		{
			get { return this.m_locator; }
			set
			{
				// When no locator is set yet, any assignment goes ahead, null included.
				if (this.m_locator != null && this.m_locator.Equals(value))
					return;

				// The old value goes into the undo command; CreateTransaction can return null,
				// which is why Commit is guarded below.
				using (Transaction transaction = PropertyCommand<TagDescriptorLocator>.CreateTransaction(this.UndoPolicy, Strings.TagLocatorChanged, this, "TagLocator", this.m_locator))
				{		
					this.m_locator = value;

					this.IsDirty = true;
					// The schema depends on the tag, so the cached table is dropped here.
					this.m_dataTable = null;
					OnPropertyChanged("TagLocator");

					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		/// <summary>Имя атрибута.</summary>
		[Browsable(false)]
		public string Attribute
		{
			get { return this.m_attribute; }
			set
			{
				// Assigning the same string does nothing, so no undo step or change notice is
				// produced.
				if (this.m_attribute == value)
					return;
			  
				using (Transaction transaction = PropertyCommand<string>.CreateTransaction(this.UndoPolicy, Strings.AttributeNameChanged, this, "Attribute", this.m_attribute))
				{
					this.m_attribute = value;
								
					this.IsDirty = true;
					this.m_dataTable = null;
					OnPropertyChanged("Attribute");

					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Настройки группы.
		/// </summary>
		[Browsable(false)]
		public string SettingsGroupName
		{
			get{ return this.m_settingsGroupName; }
			set
			{
				if (this.m_settingsGroupName == value)
					return;

			   // Same pattern as the other setters: undo record, dirty flag, schema reset,
			   // notification, then commit.
			   using (Transaction transaction = PropertyCommand<string>.CreateTransaction(this.UndoPolicy, Strings.SettingsGroupNameChanged, this, "SettingsGroupName", this.m_settingsGroupName))
				{
					this.m_settingsGroupName = value;

					this.IsDirty = true;
					this.m_dataTable = null;
					OnPropertyChanged("SettingsGroupName");

					if (transaction != null)
						transaction.Commit();
				}
			}
		}


		[Browsable(false)]
		public TrendTimeSettings TimeSettings
		{
			get { return this.m_timeSettings; }
			set
			{
				// Time settings are compared with ==, so an equal but separate settings object
				// still counts as a change.
				if (this.m_timeSettings == value)
					return;
			   using (Transaction transaction = PropertyCommand<TrendTimeSettings>.CreateTransaction(this.UndoPolicy, Strings.TimeSettingsChanged, this, "TimeSettings", this.m_timeSettings))
				{
					this.m_timeSettings = value;

					this.IsDirty = true;
					this.m_dataTable = null;

					OnPropertyChanged("TimeSettings");

					if (transaction != null)
						transaction.Commit();
				}
			}
		}


		/// <summary>Получает или задает владельца источника данных.</summary>
		[Browsable(false)]
		public override object Owner
		{
			get 
			{
				return this.m_owner;
			}
			set
			{
				m_owner = value;
			}
		}

		/// <summary>
		/// Возвращает имена параметров, необходимых для получения данных от источника. 
		/// Имена параметров, определенных в результирующей таблице, включаются в массив, который возвращается.
		/// </summary>
		/// <returns> Имена параметров. </returns>
		public override string[] GetExplotableParameters()
		{
			System.Collections.Generic.List<string> parameters = new System.Collections.Generic.List<string>(base.GetExplotableParameters());

			// Base names come first; each time-settings parameter is added only when its name is
			// non-empty, and duplicates are kept.
			if (!string.IsNullOrEmpty(this.m_timeSettings.DepthParametr))
				parameters.Add(this.m_timeSettings.DepthParametr);

			if (!string.IsNullOrEmpty(this.m_timeSettings.EndTimeParameter))
				parameters.Add(this.m_timeSettings.EndTimeParameter);

			if (!string.IsNullOrEmpty(this.m_timeSettings.IntervalParameter))
				parameters.Add(this.m_timeSettings.IntervalParameter);

			if (!string.IsNullOrEmpty(this.m_timeSettings.PoinCountParametr))
				parameters.Add(this.m_timeSettings.PoinCountParametr);

			return parameters.ToArray();
		}
        
		/// <summary>
		/// Создает объект-источник данных.
		/// </summary>
		/// <param name="dataSourcesProvider">
		/// Поставщик взаимодействия источников данных с runtime-ом.
		/// </param>
		/// <returns>Объект-источник данных.</returns>
		public override DataSource CreateDataSource(IDataSourcesAndParametersRuntimeProvider dataSourcesProvider)
		{
			// The runtime data source reads its configuration from this descriptor.
			return new TrendDataSource2(this, dataSourcesProvider);
		}

		/// <summary>
		/// Возвращает node присоединенного объекта источника данных.
		/// </summary>
		/// <returns>Node объекта.</returns>
		public ObjectTreeNode GetOnwnerNode()
		{
            // Returns null when the owner is not a presentation or the presentation has no owner.
            var presentation = Owner as IPresentation;
            if (presentation == null || presentation.Owner == null)
                return null;

            return (ObjectTreeNode)presentation.Owner.Owner;
		}
        /// <summary>
        /// Возвращает структуру таблица-источника данных. Таблица кэшируется и возвращается только как схема.
        /// </summary>
        /// <returns>
        /// Структура DataTable. Данные не определены.
        /// </returns>
        protected override DataTable QuerySchema(ParameterValuesCollection parameters, bool fullRefresh)
        {
            // The cached table is reused unless a full refresh is requested.
            if (m_dataTable != null && !fullRefresh)
                return m_dataTable;

            var dataTable = new DataTable(this.TableName);
            DataColumn m_column = new DataColumn(Strings.DateTime);
            m_column.DataType = typeof(DateTime);
            // Time values are stored and read as UTC.
            m_column.DateTimeMode = DataSetDateTime.Utc;
            dataTable.Columns.Add(m_column);
            // The tag is looked up from the object three owner levels above the presentation, one
            // level beyond the node that GetOnwnerNode returns.
            TagDescriptor tag = (TagDescriptor)m_locator.Find(((IPresentation)Owner).Owner.Owner.Owner);
            if (tag != null)
            {
                if (tag.AttributeDescriptors.IndexByName(m_attribute) < 0)
                {
                    HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.NotFoundAttribute, m_attribute, m_locator.TagDescriptorName));

                    // A missing attribute or tag yields a table without even the time column.
                    dataTable = new DataTable(this.TableName);
                }
                else
                {
                    AttributeDescriptor attributeDescriptor = tag.AttributeDescriptors[m_attribute];
                    // Column names join tag name, attribute and a resource word; for tag T1 and
                    // attribute Temp, the value column is built from T1_Temp_ followed by that
                    // word.
                    String tagAttributeName = tag.Name + "_" + m_attribute;

                    m_column = new DataColumn(StringUtilities.MakeCLSCompliantName(tagAttributeName + "_" + Strings.Value));
                    // The value column type follows the attribute's value type.
                    m_column.DataType = attributeDescriptor != null ? AttributeValue.GetValueTypeAsType(attributeDescriptor.ValueType) : typeof(object);
                    dataTable.Columns.Add(m_column);

                    m_column = new DataColumn(StringUtilities.MakeCLSCompliantName(tagAttributeName + "_" + Strings.Quality));
                    m_column.DataType = typeof(string);
                    dataTable.Columns.Add(m_column);

                    m_column = new DataColumn(StringUtilities.MakeCLSCompliantName(tagAttributeName + "_" + Strings.QualityN));
                    m_column.DataType = typeof(int);
                    dataTable.Columns.Add(m_column);
                }
            }
            else
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.NotFoundTag, m_locator.TagDescriptorName));


                dataTable = new DataTable(this.TableName);
            }

            // Both the full and the empty table are cached until a setter or a full refresh
            // replaces them.
            this.m_dataTable = dataTable;

            return m_dataTable;
        }

        /// <summary>
        /// Возвращает string для экспорта в Excel.
        /// </summary>
        /// <returns>строка для экспорта в Excel.</returns>
        public override string GetInfoExportToExcel()
        {
            // The loop below starts at 1, so the first column, which is the time column when one
            // exists, is left out of the listing.
            DataTable dataTable = base.QuerySchema();

            var stringBuilder = new StringBuilder();

            stringBuilder.Append(dataTable.TableName);
            stringBuilder.Append(Environment.NewLine);

            for (int i = 1; i < dataTable.Columns.Count; i++)
            {
                stringBuilder.Append(dataTable.Columns[i].ColumnName);
                // A line break follows every third column and a list separator follows the others;
                // with value, quality text and quality number columns, all three end up on one
                // line.
                if (i % 3 == 0 && i != 0)
                    stringBuilder.Append(Environment.NewLine);
                else
                    stringBuilder.Append(CultureInfo.CurrentUICulture.TextInfo.ListSeparator);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Передает посетителю посещение элемента.
        /// </summary>
        /// <param name="visitor">Посетитель.</param>
        public override void AcceptVisitor(Visitor visitor)
        {
            // The visitor is given this descriptor and a null second argument.
            visitor.Visit(this, null);
        }

        /// <summary>
        /// Клонирует объект.
        /// </summary>
        /// <returns>Копия объекта.</returns>
        public override object Clone()
        {
            TrendDataSource2Descriptor clone = (TrendDataSource2Descriptor)base.Clone();
            // The copy is detached from any owner, and its time settings are a separate clone, so
            // editing them leaves the original unchanged.
            clone.m_owner = null;
            clone.m_timeSettings = this.m_timeSettings != null ? (TrendTimeSettings)this.m_timeSettings.Clone() : null;
            return clone;
        }

		public static TrendDataSource2Descriptor Load(ICustomDeserializer deserializer)
		{
			TrendDataSource2Descriptor res = new TrendDataSource2Descriptor(deserializer);
			// Construction is followed by the post-deserialization step, which the deserializing
			// constructor does not run on its own.
			res.OnDeserialization(null);
			return res;
		}
    }
}
