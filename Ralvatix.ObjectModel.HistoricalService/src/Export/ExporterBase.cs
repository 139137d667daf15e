/*
 * Keeps the settings for exporting historical data (fetching technique, output direction, time
 * format, fetch mode, preset time, time direction, fetch step and unit, row limit, quality and gap
 * handling) together with a pen collection. It persists them in two ways: a SerializationInfo path
 * (a constructor paired with GetObjectData) and a versioned custom binary stream (a constructor
 * paired with Serialize) whose read order must mirror the write order exactly. Every property
 * setter funnels through SetUndoHoldProperty, which skips equal values, wraps the change in an
 * undo transaction, marks the object dirty and raises PropertyChanged. When the object is attached
 * to a project item, its tag descriptors are refreshed and a "SourceSetup" tag is created or
 * rebuilt from the attribute list in FillSourceSetupTagWithAttributes. PresetTime is held in UTC
 * internally and handed out in local time.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Runtime.Serialization;
using System.Linq;

using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.ObjectModel.HistoricalService.Export.Design;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DateTimeTools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.UITypeEditors;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.ObjectModel.HistoricalService.Export
{
	/// <summary>Базовый класс для всех читателей, обеспечивающий стандартный набор характеристик, общих для всех читателей.</summary>
	/// <remarks>PresetTime - из сериализации устанавливается в UTC, с UI в Local
	/// </remarks>
	[Serializable]
	[TypeDescriptionProvider(typeof(ExporterDescriptorProvider))]
	public class ExporterBase: TaggedObject, INotifyPropertyChanged
	{
		#region Constants
		//Version
		private const Int32 Version = 4;

		//TagDescriptors
		/// <summary>Тэг параметров заполнения тренда.</summary>
		public const string SourceSetupTagName = "SourceSetup";
		#endregion

		#region Attributes
		/// <summary>Атрибут метода заполнения тренда.</summary>
		public const string MakeAttribute = "Make";

		/// <summary>Атрибут метода получения данных.</summary>
		public const string FetchingTechniqueAttribute = "FetchingTechnique";

		/// <summary>Атрибут направления вывода точек по времени.</summary>
		public const string OutputDirectionAttribute = "OutputDirection";

		/// <summary>Атрибут формата вывода времени.</summary>
		public const string TimeFormatAttribute = "TimeFormat";

		/// <summary>Атрибут режима опроса: После команды и в реальном времени.</summary>
		public const string FetchModeAttribute = "FetchMode";

		/// <summary>Атрибут времени относительно которого определяется временной интервал опроса.</summary>
		public const string PresetTimeAttribute = "PresetTime";

		/// <summary>Атрибут направления развертки: в прошлое или будущее.</summary>
		public const string TimeDirectionAttribute = "TimeDirection";

		/// <summary>Атрибут размера интервала, на который происходит опрос.</summary>
		public const string FetchStepAttribute = "FetchStep";

		/// <summary>Атрибут единиц измерения размера интервала.</summary>
		public const string FetchStepUnitAttribute = "FetchStepUnit";

		/// <summary>Атрибут максимального количества предоставляемых значений, выбираемых за интервал.</summary>
		public const string MaxFetchRowCountAttribute = "MaxFetchRowCount";

		/// <summary>Атрибут флага отправки сообщений в Журнал Регистрации.</summary>
		public const string IsSendMessageToEventLogAttribute = "IsSendMessageToEventLog";

		/// <summary>Атрибут флага учета качества значения при составлении результирующей выборки.</summary>
		public const string OuttypeQualityAttribute = "OuttypeQuality";

		/// <summary>Атрибут выбора значения из интервала выборки,если значений в выборке несколько(например если OuttypeQuality ==false).</summary>
		public const string PointInIntervalIfManyAttribute = "PointInIntervalIfMany";

		/// <summary>Атрибут выбора значения из интервала выборки,если значений в выборке нет(например,если нет архивных значений до указанного времени начала).</summary>
		public const string PointInIntervalIfNoneAttribute = "PointInIntervalIfNone";

		/// <summary>Атрибут способа передачи значений в случае отсутствия данных.</summary>
		public const string NoDataValueAttribute = "NoDataValue";
		#endregion

		#region Default values
		//ExporterBase
		/// <summary>Значение по умолчанию,определяет алгоритм выборки вспомогательных точек в интервале и конечных точек интервала.
		/// Интервал - ровное разбиение временного диапазона,
		/// Запрос времен по значениям - y-tics опроса.	</summary>
		private const ExporterFetchingTechnique DefaultFetchingTechnique = ExporterFetchingTechnique.Interval;
		/// <summary>
		/// These defaults serve in four places: the parameterless constructor, the fallbacks for
		/// missing keys in the SerializationInfo constructor, the DefaultValue attributes on the
		/// properties and the default values of the SourceSetup tag's attribute descriptors.
		/// </summary>
		private const ExporterOutputDirection DefaultOutputDirection = ExporterOutputDirection.TopDown;
		private const TrendTimeFormat DefaultTimeFormat = TrendTimeFormat.LongDateTime;
		private const ExporterFetchMode DefaultFetchMode = ExporterFetchMode.RealTime;
		private const ExporterTimeDirection DefaultTimeDirection = ExporterTimeDirection.ToPast;
		/// <summary>
		/// With DefaultFetchStepUnit below, the default fetch interval is a step of 1 in the unit
		/// DateTimeUnit.Hour.
		/// </summary>
		private const Int32 DefaultFetchStep = 1;
		private const DateTimeUnit DefaultFetchStepUnit = DateTimeUnit.Hour;
		private const Int32 DefaultMaxFetchRowCount = 60;
		private const Boolean DefaultIsSendMessageToEventLog = false;
		private const Boolean DefaultOuttypeQuality = false;
		private const PointInIntervalIfMany DefaultPointInIntervalIfMany = PointInIntervalIfMany.Last;
		private const PointInIntervalIfNone DefaultPointInIntervalIfNone = PointInIntervalIfNone.None;
		private const ExporterNoDataValue DefaultNoDataValue = ExporterNoDataValue.NoDataString;
		#endregion

		/// <summary>
		/// Every setting is marked NonSerialized because GetObjectData and Serialize write each one
		/// explicitly under its own key or at its own stream position, instead of relying on
		/// automatic field serialization.
		/// </summary>
		[NonSerialized]
		private ExporterFetchingTechnique m_fetchingTechnique;
		[NonSerialized]
		private ExporterOutputDirection m_outputDirection;
		[NonSerialized]
		private TrendTimeFormat m_timeFormat;
		[NonSerialized]
		private ExporterFetchMode m_fetchMode;
		/// <summary>
		/// Held in UTC. The constructors fill it from DateTime.UtcNow or from stored data, and the
		/// PresetTime property converts it to and from local time.
		/// </summary>
		[NonSerialized]
		private DateTime m_presetTime;
		[NonSerialized]
		private ExporterTimeDirection m_timeDirection;
		[NonSerialized]
		private Int32 m_fetchStep;
		[NonSerialized]
		private DateTimeUnit m_fetchStepUnit;

		[NonSerialized]
		private Int32 m_maxFetchRowCount;
		/// <summary>
		/// Owned by this exporter: every place that creates the collection passes the owning
		/// exporter, and Clone builds a fresh one for the copy.
		/// </summary>
		[NonSerialized]
		private ExporterPenInfoCollection m_pens;
		/// <summary>
		/// Cache for the service looked up by HistoricalManager. It is never persisted and stays
		/// null until first use.
		/// </summary>
		[NonSerialized]
		private IHistoricalManager m_historicalMgr;
		//Additional properties
		[NonSerialized]
		private Boolean m_isSendMessageToEventLog;
		[NonSerialized]
		private Boolean m_outtypeQuality;
		[NonSerialized]
		private PointInIntervalIfMany m_pointInIntervalIfMany;
		[NonSerialized]
		private PointInIntervalIfNone m_pointInIntervalIfNone;
		[NonSerialized]
		private ExporterNoDataValue m_noDataValue;
		/// <summary>
		/// Persisted under the key nameof(IsVisibleProgress), not under one of the attribute-name
		/// constants.
		/// </summary>
		[NonSerialized]
		private Boolean m_isVisibleProgress;

		/// <summary>Событие, отсылаемое при изменении свойства объекта.</summary>
		/// <remarks>Cобытие генерится только в случае, если сбойство поддерживает транзакцию при редактировании.</remarks>
		public event PropertyChangedEventHandler PropertyChanged;
							
		#region (De)Serialization
		///<summary>Конструктор.</summary>
		protected ExporterBase()
		{
			// Fresh instances start from the default constants, and m_presetTime starts at the
			// current UTC moment.
			m_fetchingTechnique = DefaultFetchingTechnique;
			m_outputDirection = DefaultOutputDirection;
			m_timeFormat = DefaultTimeFormat;
			m_fetchMode = DefaultFetchMode;
			m_presetTime = DateTime.UtcNow;
			m_timeDirection = DefaultTimeDirection;
			m_fetchStep = DefaultFetchStep;
			m_fetchStepUnit = DefaultFetchStepUnit;
			m_maxFetchRowCount = DefaultMaxFetchRowCount;
			// The pen collection receives this exporter as its owner.
			m_pens = new ExporterPenInfoCollection(this);
			//Additional properties
			m_isSendMessageToEventLog = DefaultIsSendMessageToEventLog;
			m_outtypeQuality = DefaultOuttypeQuality;
			m_pointInIntervalIfMany = DefaultPointInIntervalIfMany;
			m_pointInIntervalIfNone = DefaultPointInIntervalIfNone;
            m_isVisibleProgress = false;
			m_noDataValue = DefaultNoDataValue;
		}

		/// <summary>Конструктор сериализации</summary>
		/// <param name="info">Serializationinformation</param>
		/// <param name="context">StreamingContext</param>
		protected ExporterBase(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The first six values, MaxFetchRowCount and Pens are read without an existence check,
			// so data lacking any of them makes GetValue or GetInt32 throw a
			// SerializationException. The other values are guarded by
			// SerializationUtilities.IsValueExists and fall back to their defaults.
			m_fetchingTechnique = (ExporterFetchingTechnique)info.GetValue(FetchingTechniqueAttribute, typeof(ExporterFetchingTechnique));
			m_outputDirection = (ExporterOutputDirection)info.GetValue(OutputDirectionAttribute, typeof(ExporterOutputDirection));
			m_timeFormat = (TrendTimeFormat) info.GetValue(TimeFormatAttribute, typeof (TrendTimeFormat));
			m_fetchMode = (ExporterFetchMode)info.GetValue(FetchModeAttribute, typeof(ExporterFetchMode));
			// GetDateTime returns the stored DateTime as written by GetObjectData, which is the
			// UTC value from m_presetTime.
			m_presetTime = info.GetDateTime(PresetTimeAttribute);
			m_timeDirection = (ExporterTimeDirection)info.GetValue(TimeDirectionAttribute, typeof(ExporterTimeDirection));
			m_fetchStep = SerializationUtilities.IsValueExists(info, FetchStepAttribute) ? info.GetInt32(FetchStepAttribute) : DefaultFetchStep;
			m_fetchStepUnit = SerializationUtilities.IsValueExists(info, FetchStepUnitAttribute) ? (DateTimeUnit)info.GetValue(FetchStepUnitAttribute, typeof(DateTimeUnit)) : DefaultFetchStepUnit;
			m_maxFetchRowCount = info.GetInt32(MaxFetchRowCountAttribute);
			// The literal key "Pens" must match the one used in GetObjectData.
			m_pens = (ExporterPenInfoCollection) info.GetValue("Pens", typeof (ExporterPenInfoCollection));
			//Additional properties
			m_isSendMessageToEventLog = SerializationUtilities.IsValueExists(info, IsSendMessageToEventLogAttribute) ? info.GetBoolean(IsSendMessageToEventLogAttribute) : DefaultIsSendMessageToEventLog;
			m_outtypeQuality = SerializationUtilities.IsValueExists(info, OuttypeQualityAttribute) ? info.GetBoolean(OuttypeQualityAttribute) : DefaultOuttypeQuality;
			m_pointInIntervalIfMany = SerializationUtilities.IsValueExists(info, PointInIntervalIfManyAttribute) ? (PointInIntervalIfMany)info.GetValue(PointInIntervalIfManyAttribute, typeof(PointInIntervalIfMany)) : DefaultPointInIntervalIfMany;
			m_pointInIntervalIfNone = SerializationUtilities.IsValueExists(info, PointInIntervalIfNoneAttribute) ? (PointInIntervalIfNone)info.GetValue(PointInIntervalIfNoneAttribute, typeof(PointInIntervalIfNone)) : DefaultPointInIntervalIfNone;
			// These keys resolve to "IsVisibleProgress" and "ExporterNoDataValue". The latter
			// differs from NoDataValueAttribute ("NoDataValue"), and GetObjectData uses the same
			// nameof keys, so the two must stay in step.
			m_isVisibleProgress = SerializationUtilities.IsValueExists(info, nameof(IsVisibleProgress)) ? info.GetBoolean(nameof(IsVisibleProgress)) : false;
			m_noDataValue = SerializationUtilities.IsValueExists(info, nameof(ExporterNoDataValue)) ? (ExporterNoDataValue)info.GetValue(nameof(ExporterNoDataValue), typeof(ExporterNoDataValue)) : DefaultNoDataValue;
		}

		/// <summary>Конструктор сериализации. Производится чтение всех данных из потока сериализации.</summary>
		/// <param name="deserializer">Поток сериализации.</param>
		protected ExporterBase(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// The version written by Serialize sits right after the base class data and selects
			// which layout the remaining reads follow.
			Int32 v = deserializer.ReadInt32();
			Constraints.CheckVersion(v, Version);
			m_fetchingTechnique = (ExporterFetchingTechnique)deserializer.ReadInt32();
			m_outputDirection = (ExporterOutputDirection)deserializer.ReadInt32();
			m_timeFormat = (TrendTimeFormat)deserializer.ReadInt32();
			m_fetchMode = (ExporterFetchMode)deserializer.ReadInt32();
			m_presetTime = deserializer.ReadDateTime();
			m_timeDirection = (ExporterTimeDirection)deserializer.ReadInt32();
			// Version 2 stored the fetch step as a Single. The cast to int truncates toward zero,
			// so a stored 2.7 becomes 2. Every other version reads an Int32 here.
			if (v == 2)
			{
				float tmp = deserializer.ReadSingle();
				m_fetchStep = (int)tmp;
			}
			else
			{
				m_fetchStep = deserializer.ReadInt32();
			}
			// Reads must follow the exact order Serialize writes. Any change to one side without
			// the other shifts every later value in the stream.
			m_maxFetchRowCount = deserializer.ReadInt32();
			// Load receives this exporter so the rebuilt pen collection is owned by it, as in the
			// other constructors.
			m_pens = (ExporterPenInfoCollection)ExporterPenInfoCollection.Load(deserializer, this);

			// Streams from version 3 on carry the additional block. Inside it, FetchStepUnit comes
			// after the two point-in-interval values and not next to FetchStep, because Serialize
			// writes it in that position.
			if (v > 2)
			{
				m_isSendMessageToEventLog = deserializer.ReadBoolean();
				m_outtypeQuality = deserializer.ReadBoolean();
				m_pointInIntervalIfMany = (PointInIntervalIfMany)deserializer.ReadInt32();
				m_pointInIntervalIfNone = (PointInIntervalIfNone)deserializer.ReadInt32();
				m_fetchStepUnit = (DateTimeUnit)deserializer.ReadInt32();
				m_isVisibleProgress = deserializer.ReadBoolean();
			}
			else
			{
				// Version 1 and 2 data has none of these values, so the defaults are used.
				// FetchStepUnit falls back to hours, which matches the unit used when only a step
				// existed.
				m_isSendMessageToEventLog = DefaultIsSendMessageToEventLog;
				m_outtypeQuality = DefaultOuttypeQuality;
				m_pointInIntervalIfMany = DefaultPointInIntervalIfMany;
				m_pointInIntervalIfNone = DefaultPointInIntervalIfNone;
				m_fetchStepUnit = DefaultFetchStepUnit;
				m_isVisibleProgress = false;
			}
			// Only version 4 data and later carries the no-data handling value.
			if (v > 3)
			{
				m_noDataValue = (ExporterNoDataValue)deserializer.ReadInt32();
			}
			else
			{
				//v1,v2,v3 никак не пересчитывать
				m_noDataValue = ExporterNoDataValue.NoDataString;
			}
		}

		/// <summary>Метод, вызываемый при сериализации экземпляра.</summary>
		/// <param name="info">SerializationInfo.</param>
		/// <param name="context">StreamingContext.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Base data is written first, matching the base(info, context) call in the
			// deserializing constructor.
			base.GetObjectData(info, context);

			info.AddValue(FetchingTechniqueAttribute, m_fetchingTechnique);
			info.AddValue(OutputDirectionAttribute, m_outputDirection);
			info.AddValue(TimeFormatAttribute, m_timeFormat);
			info.AddValue(FetchModeAttribute, m_fetchMode);
			info.AddValue(PresetTimeAttribute, m_presetTime);
			info.AddValue(TimeDirectionAttribute, m_timeDirection);
			// FetchStep and FetchStepUnit are always written, even though the reader accepts data
			// without them.
			info.AddValue(FetchStepAttribute, m_fetchStep);
			info.AddValue(FetchStepUnitAttribute, m_fetchStepUnit);
			info.AddValue(MaxFetchRowCountAttribute, m_maxFetchRowCount);
			// The pen collection is handed to the formatter as an object graph under the same
			// literal key the constructor reads.
			info.AddValue("Pens", m_pens);

			info.AddValue(IsSendMessageToEventLogAttribute, m_isSendMessageToEventLog);
			info.AddValue(OuttypeQualityAttribute, m_outtypeQuality);
			info.AddValue(PointInIntervalIfManyAttribute, m_pointInIntervalIfMany);
			info.AddValue(PointInIntervalIfNoneAttribute, m_pointInIntervalIfNone);
			// nameof keys here must stay identical to the ones read back in the SerializationInfo
			// constructor.
			info.AddValue(nameof(IsVisibleProgress), m_isVisibleProgress);
			info.AddValue(nameof(ExporterNoDataValue), m_noDataValue);
		}

		/// <summary>Сериализует экземпляр в потоке.</summary>
		/// <param name="serializer">Поток для сериализации.</param>
		public override void Serialize(ICustomSerializer serializer)
		{
			// Base data first, then the version number, then fields in the exact order the
			// ICustomDeserializer constructor reads them.
			base.Serialize(serializer);

			// Always writes the current Version (4), so the v == 2 and v <= 3 branches of the
			// reading constructor only apply to older streams.
			serializer.Write(Version);
			serializer.Write((Int32)m_fetchingTechnique);
			serializer.Write((Int32)m_outputDirection);
			serializer.Write((Int32)m_timeFormat);
			serializer.Write((Int32)m_fetchMode);
			serializer.Write(m_presetTime);
			serializer.Write((Int32)m_timeDirection);
			// Written as Int32, so the Single layout read for version 2 is never produced here.
			serializer.Write(m_fetchStep);
			serializer.Write(m_maxFetchRowCount);
			// The collection writes itself, and ExporterPenInfoCollection.Load reads it back at
			// the same stream position.
			m_pens.Serialize(serializer);

			serializer.Write(m_isSendMessageToEventLog);
			serializer.Write(m_outtypeQuality);
			serializer.Write((Int32)m_pointInIntervalIfMany);
			serializer.Write((Int32)m_pointInIntervalIfNone);
			// FetchStepUnit is written at this point, after the point-in-interval values, to line
			// up with the version 3+ read block.
			serializer.Write((Int32)m_fetchStepUnit);

			// IsVisibleProgress belongs to the version 3 block on the read side and NoDataValue to
			// the version 4 part, so these two writes must stay last and in this order.
			serializer.Write(m_isVisibleProgress);
			serializer.Write((Int32) m_noDataValue);
		}
		#endregion

		#region Service
		/// <summary>Получение IHistoricalManager.</summary>
		[Browsable(false)]
		internal IHistoricalManager HistoricalManager
		{
			// Resolved lazily through GetService on first access and cached. If the lookup yields
			// null, nothing is cached and the next access asks again.
			get
			{
				if (m_historicalMgr == null)
				{
					m_historicalMgr = (IHistoricalManager)GetService(typeof(IHistoricalManager));
				}
				return m_historicalMgr;
			}
		}
		#endregion

		#region Properties
		/// <summary>Флаг отсылки сообщений в журнал регистрации.</summary>
		[LCategory(nameof(Strings.ExporterBase_Enviroment))]
		[LDisplayName(nameof(IsSendMessageToEventLog))]
		[LDescription("IsSendMessageToEventLogDescription")]
		[SortIndex(0)]
		[DefaultValue(DefaultIsSendMessageToEventLog)]
		public Boolean IsSendMessageToEventLog
		{
			get { return m_isSendMessageToEventLog; }
			set
			{
				// Each setter passes the attribute-name constant as the property name for undo and
				// PropertyChanged. These constants are spelled exactly like the property names, so
				// listeners receive the real property name.
				SetUndoHoldProperty(IsSendMessageToEventLogAttribute,
					Strings.Property_ExporterBase_IsSendMessageToEventLog, m_isSendMessageToEventLog,
					value, newValue => { m_isSendMessageToEventLog = newValue; });
			}
		}

		/// <summary>Флаг отображения прогресса создания файла.</summary>
		[LCategory(nameof(Strings.ExporterBase_Enviroment))]
		[LDisplayName(nameof(IsVisibleProgress))]
		[LDescription("IsVisibleProgressDescription")]
		[SortIndex(0)]
		[DefaultValue(false)]
		public Boolean IsVisibleProgress
		{
			get { return m_isVisibleProgress; }
			set
			{
				// The same undo/notify path as the other setters, with the name taken from nameof
				// because this setting has no attribute constant.
				SetUndoHoldProperty(nameof(IsVisibleProgress),
					Strings.Property_ExporterBase_IsVisibleProgress, m_isVisibleProgress,
					value, newValue => { m_isVisibleProgress = newValue; });
			}
		}

		/// <summary>Метод получения данных.</summary>
		[LCategory(nameof(Strings.ExporterBase_SourceSetup))]
		[LDisplayName(nameof(Strings.Property_ExporterBase_FetchingTechnique))]
		[LDescription(nameof(Strings.Description_ExporterBase_FetchingTechnique))]
		[DefaultValue(DefaultFetchingTechnique)]
		[SortIndex(0)]
		[Transform(true)]
		public ExporterFetchingTechnique FetchingTechnique
		{
			get { return m_fetchingTechnique; }
			set
			{
				// Assigning a value equal to the current one is a no-op: no undo entry, no dirty
				// flag and no event (see SetUndoHoldProperty).
				SetUndoHoldProperty(FetchingTechniqueAttribute,
					Strings.Property_ExporterBase_FetchingTechnique, m_fetchingTechnique,
					value, newValue => { m_fetchingTechnique = newValue; });
			}
		}

		/// <summary>Направление вывода точек.</summary>
		[LCategory(nameof(Strings.ExporterBase_SourceSetup))]
		[LDisplayName(nameof(Strings.Property_ExporterBase_OutputDirection))]
		[LDescription(nameof(Strings.Description_ExporterBase_OutputDirection))]
		[DefaultValue(DefaultOutputDirection)]
		[SortIndex(1)]
		[Transform(true)]
		public ExporterOutputDirection OutputDirection
		{
			get { return m_outputDirection; }
			set
			{
				SetUndoHoldProperty(OutputDirectionAttribute,
					Strings.Property_ExporterBase_OutputDirection, m_outputDirection,
					value, newValue => { m_outputDirection = newValue; });
			}
		}

		/// <summary>Формат вывода времени.</summary>
		[LCategory(nameof(Strings.ExporterBase_SourceSetup))]
		[LDisplayName(nameof(Strings.Property_ExporterBase_TimeFormat))]
		[LDescription(nameof(Strings.Description_ExporterBase_TimeFormat))]
		[DefaultValue(DefaultTimeFormat)]
		[SortIndex(2)]
		[Transform(true)]
		public TrendTimeFormat TimeFormat
		{
			get { return m_timeFormat; }
			set
			{
				SetUndoHoldProperty(TimeFormatAttribute,
					Strings.Property_ExporterBase_TimeFormat, m_timeFormat,
					value, newValue => { m_timeFormat = newValue; });
			}
		}

		/// <summary>Режим опроса.</summary>
		[LCategory(nameof(Strings.ExporterBase_SourceSetup))]
		[LDisplayName(nameof(Strings.Property_ExporterBase_FetchMode))]
		[LDescription(nameof(Strings.Description_ExporterBase_FetchMode))]
		[DefaultValue(DefaultFetchMode)]
		[SortIndex(3)]
		[Transform(true)]
		public ExporterFetchMode FetchMode
		{
			get { return m_fetchMode; }
			set
			{
				SetUndoHoldProperty(FetchModeAttribute,
					Strings.Property_ExporterBase_FetchMode, m_fetchMode,
					value, newValue => { m_fetchMode = newValue; });
			}
		}

		/// <summary>Время, относительно которого определяется временной интервал опроса.</summary>
		[LCategory(nameof(Strings.ExporterBase_SourceSetup))]
		[LDisplayName(nameof(Strings.Property_ExporterBase_PresetTime))]
		[LDescription(nameof(Strings.Description_ExporterBase_PresetTime))]
		[SortIndex(4)]
		[Transform(true)]
		[Editor(typeof(DateTimeDropDownEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(PresetTimeTypeConverter))]
		public DateTime PresetTime
		{
			// Converts the stored UTC value for display. For example, a stored 10:00 UTC reads
			// back as 13:00 on a machine at UTC+3.
			get { return m_presetTime.ToLocalTime(); }
			// The equality check in SetUndoHoldProperty compares the local old value with the
			// incoming value. DateTime equality compares ticks only and ignores Kind, and
			// ToUniversalTime treats a value of unspecified kind as local time.
			set
			{
				// The new value is converted to UTC before it is stored. The undo command receives
				// the current value in local time, the same form the getter returns.
				SetUndoHoldProperty(PresetTimeAttribute, 
					Strings.Property_ExporterBase_PresetTime, m_presetTime.ToLocalTime(),
					value, newValue => { m_presetTime = newValue.ToUniversalTime(); });
			}
		}

		/// <summary>Направление развертки: отсчет данных вперед или назад от начала интервала. (не используется при FetchingTechnique==Time).</summary>
		[LCategory(nameof(Strings.ExporterBase_SourceSetup))]
		[LDisplayName(nameof(Strings.Property_ExporterBase_TimeDirection))]
		[LDescription(nameof(Strings.Description_ExporterBase_TimeDirection))]
		[DefaultValue(DefaultTimeDirection)]
		[SortIndex(5)]
		[Transform(true)]
		public ExporterTimeDirection TimeDirection
		{
			get { return m_timeDirection; }
			set
			{
				SetUndoHoldProperty(TimeDirectionAttribute,
					Strings.Property_ExporterBase_TimeDirection, m_timeDirection,
					value, newValue => { m_timeDirection = newValue; });
			}
		}

		/// <summary>Размер интервала, на который происходит опрос.  (не используются при FetchingTechnique==Time).</summary>
		[LCategory(nameof(Strings.ExporterBase_SourceSetup))]
		[LDisplayName(nameof(Strings.Property_ExporterBase_FetchStep))]
		[LDescription(nameof(Strings.Description_ExporterBase_FetchStep))]
		[DefaultValue(DefaultFetchStep)]
		[SortIndex(6)]
		[Transform(true)]
		public Int32 FetchStep
		{
			get { return m_fetchStep; }
			set
			{
				// The comparison with 0.1 on an Int32 rejects 0 and every negative number. Values
				// above 10000 are rejected as well. Rejected values are dropped silently, with no
				// exception, undo entry or event: for example, 0 and 10001 are ignored while 1 and
				// 10000 are stored.
				if (value < 0.1 || value > 10000)
					return;

				SetUndoHoldProperty(FetchStepAttribute,
					Strings.Property_ExporterBase_FetchStep, m_fetchStep,
					value, newValue => { m_fetchStep = newValue; });
			}
		}

		/// <summary>Единицы измерения размера интервала, на который происходит опрос.  (не используются при FetchingTechnique==Time).</summary>
		[LCategory(nameof(Strings.ExporterBase_SourceSetup))]
		[LDisplayName(nameof(Strings.Property_ExporterBase_FetchStepUnit))]
		[LDescription(nameof(Strings.Description_ExporterBase_FetchStepUnit))]
		[DefaultValue(DefaultFetchStepUnit)]
		[SortIndex(7)]
		[Transform(true)]
		public DateTimeUnit FetchStepUnit
		{
			get { return m_fetchStepUnit; }
			set
			{
				SetUndoHoldProperty(FetchStepUnitAttribute,
					Strings.Property_ExporterBase_FetchStepUnit, m_fetchStepUnit,
					value, newValue => { m_fetchStepUnit = newValue; });
			}
		}

		/// <summary>Максимальное количество предоставляемых значений, выбираемых за интервал. (не используются при FetchingTechnique==Time).</summary>
		[LCategory(nameof(Strings.ExporterBase_SourceSetup))]
		[LDisplayName(nameof(Strings.Property_ExporterBase_MaxFetchRowCount))]
		[LDescription(nameof(Strings.Description_ExporterBase_MaxFetchRowCount))]
		[DefaultValue(DefaultMaxFetchRowCount)]
		[SortIndex(8)]
		[Transform(true)]
		public Int32 MaxFetchRowCount
		{
			get { return m_maxFetchRowCount; }
			set
			{
				// Negative values are clamped instead of rejected. For example, -5 is stored as 0,
				// and if the current value is already 0 the equality check turns the assignment
				// into a no-op.
				if (value < 0)
				{
					value = 0;
				}
				SetUndoHoldProperty(MaxFetchRowCountAttribute,
					Strings.Property_ExporterBase_MaxFetchRowCount, m_maxFetchRowCount,
					value, newValue => { m_maxFetchRowCount = newValue; });
			}
		}

		/// <summary>Флаг учета качества значения(архивного) для составления результирующей выборки для экспорта.</summary>
		[LCategory(nameof(Strings.ExporterBase_SourceSetup))]
		[LDisplayName(nameof(OuttypeQuality))]
		[LDescription("OuttypeQualityDescription")]
		[SortIndex(9)]
		[DefaultValue(DefaultOuttypeQuality)]
		public Boolean OuttypeQuality
		{
			get { return m_outtypeQuality; }
			set
			{
				SetUndoHoldProperty(OuttypeQualityAttribute,
					Strings.Property_ExporterBase_OuttypeQuality, m_outtypeQuality,
					value, newValue => { m_outtypeQuality = newValue; });
			}
		}

		/// <summary>Выбор значения из выборки на вывод для интервала выборки,если значений в выборке несколько(например в случае архивного пула экспорта если OuttypeQuality ==false).</summary>
		[LCategory(nameof(Strings.ExporterBase_SourceSetup))]
		[LDisplayName(nameof(PointInIntervalIfMany))]
		[LDescription("PointInIntervalIfManyDescription")]
		[SortIndex(10)]
		[DefaultValue(DefaultPointInIntervalIfMany)]
		public PointInIntervalIfMany PointInIntervalIfMany
		{
			get { return m_pointInIntervalIfMany; }
			set
			{
				SetUndoHoldProperty(PointInIntervalIfManyAttribute, 
					Strings.Property_ExporterBase_PointInIntervalIfMany,m_pointInIntervalIfMany,
					value, newValue => { m_pointInIntervalIfMany = newValue; });
			}
		}

		/// <summary>Выбор значения из выборки на вывод для интервала выборки, если значений в выборке нет(например в случае архивного пула экспорта если до запрошенного временного интервала больше нет архивных значений).</summary>
		[LCategory(nameof(Strings.ExporterBase_SourceSetup))]
		[LDisplayName(nameof(PointInIntervalIfNone))]
		[LDescription("PointInIntervalIfNoneDescription")]
		[SortIndex(11)]
		[DefaultValue(DefaultPointInIntervalIfNone)]
		public PointInIntervalIfNone PointInIntervalIfNone
		{
			get { return m_pointInIntervalIfNone; }
			set
			{
				SetUndoHoldProperty(PointInIntervalIfNoneAttribute,
					Strings.Property_ExporterBase_PointInIntervalIfNone, m_pointInIntervalIfNone,
					value, newValue => { m_pointInIntervalIfNone = newValue; });
			}
		}

		/// <summary>Способ передачи значений в случае отсутствия данных.</summary>
		[LCategory(nameof(Strings.ExporterBase_SourceSetup))]
		[LDisplayName(nameof(ExporterNoDataValue))]
		[LDescription("ExporterNoDataValueDescription")]
		[SortIndex(12)]
		[DefaultValue(DefaultNoDataValue)]
		public ExporterNoDataValue NoDataValue
		{
			get { return m_noDataValue; }
			set
			{
				// The name passed for undo and PropertyChanged here is the property name
				// NoDataValue. Listeners receive that string.
				SetUndoHoldProperty(nameof(NoDataValue),
					Strings.Property_ExporterBase_ExporterNoDataValue, m_noDataValue,
					value, newValue => { m_noDataValue = newValue; });
			}
		}

		/// <summary>Перья Тренда.</summary>
		[LCategory(nameof(Strings.ExporterBase_Pens))]
		[LDisplayName(nameof(Strings.Property_ExporterBase_Pens))]
		[LDescription(nameof(Strings.Description_ExporterBase_Pens))]
		[SortIndex(0)]
		[Transform(false)]
		[UniqueMember]
		public ExporterPenInfoCollection Pens
		{
			get { return m_pens; }
			set
			{
				// Null is refused before any undo transaction is opened, so a failed assignment
				// leaves no trace in the undo history.
				if (value == null)
					throw new ArgumentNullException(nameof(value));

				// The undo command receives the old collection instance, and the new collection
				// replaces it whole. The items are not copied here.
				SetUndoHoldProperty(nameof(Pens),
					Strings.Property_ExporterBase_Pens, m_pens,
					value, newValue => { m_pens = newValue; });
			}
		}
		#endregion

		#region Methods
		/// <summary>Метод установки значения свойства с поддержкой Undo.</summary>
		protected void SetUndoHoldProperty<T>(string propertyName, string propertyDisplayName, T oldValue, T newValue, Action<T> setProperty)
		{
			// Object.Equals compares boxed value types by value, and two nulls count as equal. In
			// both cases the method returns before touching undo, the dirty flag or the event.
			if (Object.Equals(oldValue, newValue))
				return;

			// Stays null when undo is disabled, for example while OnProjectItemChanged rewrites
			// tags.
			Object transaction = null;

			if (UndoPolicy.CanUndo())
			{
				// The command records this object, the property name and the value before the
				// change, which is why callers must pass the current value as oldValue.
				SimpleUndoCommand command = new SimpleUndoCommand(
					String.Format(CultureInfo.CurrentCulture, Strings.UndoCommand_Object_Property, propertyDisplayName), this, propertyName, oldValue);

				transaction = UndoPolicy.BeginTransaction(command);
			}

			try
			{
				// Order: store the value, mark dirty, notify, then commit. PropertyChanged
				// handlers therefore run inside the open transaction and already see the new
				// value.
				setProperty(newValue);

				this.IsDirty = true;

				// Copying the delegate to a local makes the null check and the call act on the
				// same subscriber list, even if a handler unsubscribes in between.
				PropertyChangedEventHandler handler = PropertyChanged;

				if (handler != null)
				{
					handler(this, new PropertyChangedEventArgs(propertyName));
				}

				// CanUndo is checked again at commit time, and the transaction is committed only
				// if undo is enabled at that moment.
				if (UndoPolicy.CanUndo())
				{
					UndoPolicy.CommitTransaction(transaction);
				}
			}
			catch
			{
				// On failure the transaction is still committed and the exception rethrown. If the
				// failure came after setProperty, for example in a PropertyChanged handler, the
				// field already holds the new value.
				if (UndoPolicy.CanUndo())
				{
					UndoPolicy.CommitTransaction(transaction);
				}

				throw;
			}
		}

		/// <summary>Форматирует значение в соотвествии с форматом и с его nativeType.</summary>
		/// <returns>Отформатированное строковое значение.</returns>
		static internal String FormattingValue(String format, AttributeValue value)
		{
			// Unboxes the value to its native type so that type-specific format strings apply. For
			// example, "{0:F2}" with a Double of 3.14159 yields "3.14" in the current culture. If
			// formatting throws, for example on a malformed or null format, the value's own
			// current-locale text is returned instead.
			try
			{
				switch (value.ValueType)
				{
					case AttributeValue.TypeCode.Byte:
						return String.Format(format, value.AsByte);
					case AttributeValue.TypeCode.Int16:
						return String.Format(format, value.AsInt16);
					case AttributeValue.TypeCode.Int32:
						return String.Format(format, value.AsInt32);
					case AttributeValue.TypeCode.Int64:
						return String.Format(format, value.AsInt64);
					case AttributeValue.TypeCode.Single:
						return String.Format(format, value.AsSingle);
					case AttributeValue.TypeCode.Double:
						return String.Format(format, value.AsDouble);
					case AttributeValue.TypeCode.Boolean:
						return String.Format(format, value.AsBoolean);
					case AttributeValue.TypeCode.Decimal:
						return String.Format(format, value.AsDecimal);
					case AttributeValue.TypeCode.DateTime:
						return String.Format(format, value.AsDateTime);
					case AttributeValue.TypeCode.String:
						return String.Format(format, value.AsString);
					case AttributeValue.TypeCode.Object:
						return String.Format(format, value.AsObject);
				}
			}
			catch
			{
				return value.AsStringCurrentLocale;
			}
			// Reached only for a TypeCode not listed in the switch, which then yields an empty
			// string.
			return String.Empty;
		}

		/// <summary>Method is called after the <see cref="ProjectItem"/> property for an item
		/// has been updated.</summary>
		protected override void OnProjectItemChanged()
		{
			// The base class updates its own state first, and the tag work below only runs when
			// the object is attached to a project item.
			base.OnProjectItemChanged();

			if (ProjectItem != null)
			{
				// Undo is disabled so the tag descriptor rewrites are not recorded as user edits.
				// The finally block re-enables it even if an update throws.
				UndoPolicy.DisableUndo();
				try
				{
					foreach (TagDescriptor tagDescriptor in TagDescriptors)
					{
						// Every existing tag descriptor is re-bound to the new project item before
						// the SourceSetup tag is checked, so that tag is built against the current
						// item.
						Utilities.UpdateTagDescriptorTypeAfterProjectItemChanged(tagDescriptor, ProjectItem);
					}

					// Runs after the descriptor updates, so a SourceSetup tag that has just been
					// re-bound is checked for its attributes rather than duplicated.
					EnsureSourceSetupTagCreated();
				}
				finally
				{
					UndoPolicy.EnableUndo();
				}
			}
		}

		/// <summary>Метод заполнения атрибутами необходимого тега.</summary>
		protected virtual void FillSourceSetupTagWithAttributes(TagDescriptorType type)
		{
			// Builds the attribute list for the SourceSetup tag. Enum settings are declared as
			// Int32 with their default enum values, and the flags as Boolean.
			// EnsureSourceSetupTagCreated calls this on a fresh TagDescriptorType each time a tag
			// is built.
			type.AttributeDescriptors.Add(new AttributeDescriptor(FetchingTechniqueAttribute, Strings.Property_ExporterBase_FetchingTechnique, AttributeValue.TypeCode.Int32, DefaultFetchingTechnique));
			type.AttributeDescriptors.Add(new AttributeDescriptor(OutputDirectionAttribute, Strings.Property_ExporterBase_OutputDirection, AttributeValue.TypeCode.Int32, DefaultOutputDirection));
			type.AttributeDescriptors.Add(new AttributeDescriptor(TimeFormatAttribute, Strings.Property_ExporterBase_TimeFormat, AttributeValue.TypeCode.Int32, DefaultTimeFormat));
			type.AttributeDescriptors.Add(new AttributeDescriptor(FetchModeAttribute, Strings.Property_ExporterBase_FetchMode, AttributeValue.TypeCode.Int32, DefaultFetchMode));
			// DateTime.UtcNow is evaluated on each call, so each newly built tag type gets the
			// time of its creation as the default.
			type.AttributeDescriptors.Add(new AttributeDescriptor(PresetTimeAttribute, Strings.Property_ExporterBase_PresetTime, AttributeValue.TypeCode.DateTime, DateTime.UtcNow));
			type.AttributeDescriptors.Add(new AttributeDescriptor(TimeDirectionAttribute, Strings.Property_ExporterBase_TimeDirection, AttributeValue.TypeCode.Int32, DefaultTimeDirection));
			type.AttributeDescriptors.Add(new AttributeDescriptor(FetchStepAttribute, Strings.Property_ExporterBase_FetchStep, AttributeValue.TypeCode.Int32, DefaultFetchStep));
			type.AttributeDescriptors.Add(new AttributeDescriptor(FetchStepUnitAttribute, Strings.Property_ExporterBase_FetchStepUnit, AttributeValue.TypeCode.Int32, DefaultFetchStepUnit));
			type.AttributeDescriptors.Add(new AttributeDescriptor(MaxFetchRowCountAttribute, Strings.Property_ExporterBase_MaxFetchRowCount, AttributeValue.TypeCode.Int32, DefaultMaxFetchRowCount));
			type.AttributeDescriptors.Add(new AttributeDescriptor(IsSendMessageToEventLogAttribute, Strings.Property_ExporterBase_IsSendMessageToEventLog, AttributeValue.TypeCode.Boolean, DefaultIsSendMessageToEventLog));
			type.AttributeDescriptors.Add(new AttributeDescriptor(OuttypeQualityAttribute, Strings.Property_ExporterBase_OuttypeQuality, AttributeValue.TypeCode.Boolean, DefaultOuttypeQuality));
			type.AttributeDescriptors.Add(new AttributeDescriptor(PointInIntervalIfManyAttribute, Strings.Property_ExporterBase_PointInIntervalIfMany, AttributeValue.TypeCode.Int32, DefaultPointInIntervalIfMany));
			type.AttributeDescriptors.Add(new AttributeDescriptor(PointInIntervalIfNoneAttribute, Strings.Property_ExporterBase_PointInIntervalIfNone, AttributeValue.TypeCode.Int32, DefaultPointInIntervalIfNone));
			// The tag attribute uses NoDataValueAttribute ("NoDataValue"), while both
			// serialization paths use their own key or stream position for this value.
			type.AttributeDescriptors.Add(new AttributeDescriptor(NoDataValueAttribute, Strings.Property_ExporterBase_ExporterNoDataValue, AttributeValue.TypeCode.Int32, DefaultNoDataValue));
		}

		/// <summary>Производит полное клонирование экземпляра,
		/// включая клонирование всех внутренних коллекций объекта.</summary>
		public override Object Clone()
		{
			// The copy comes from the base class Clone, and its event and pen collection are then
			// detached from the original below.
			ExporterBase reader = (ExporterBase)base.Clone();
			// Clearing the event keeps listeners of the original from being notified of changes
			// made to the copy.
			reader.PropertyChanged = null;
			//Клонируем перья, иначе курсор указывает на другой список перьев, отличный от его колекции -выдается ошибка.
			reader.m_pens = new ExporterPenInfoCollection(reader, m_pens.Count);
			foreach (ExporterPenInfo pen in m_pens)
			{
				reader.m_pens.Add((ExporterPenInfo)pen.Clone(reader.m_pens));
			}
			return reader;
		}

		/// <summary>Создает тег, отвечающий за заполнение тренда атрибутами, и добавляет его в коллекцию <see cref="NamedObject.TagDescriptors"/>.</summary>
		private void EnsureSourceSetupTagCreated()
		{
			// An existing tag is kept only if it has all seven attributes checked below. These are
			// the ones missing from tags created with a shorter attribute list. The other
			// attributes are not checked.
			if (TagDescriptors[SourceSetupTagName] != null)
			{
				var tag = TagDescriptors[SourceSetupTagName];
				if ((tag.AttributeDescriptors[IsSendMessageToEventLogAttribute] == null)
					|| (tag.AttributeDescriptors[OuttypeQualityAttribute] == null)
					|| (tag.AttributeDescriptors[PointInIntervalIfManyAttribute] == null)
					|| (tag.AttributeDescriptors[PointInIntervalIfNoneAttribute] == null)
					|| (tag.AttributeDescriptors[NoDataValueAttribute] == null)
					|| (tag.AttributeDescriptors[FetchStepAttribute] == null)
					|| (tag.AttributeDescriptors[FetchStepUnitAttribute] == null))
				{
					// The old tag is removed and a new one is built from
					// FillSourceSetupTagWithAttributes. Nothing from the removed tag is copied
					// into the replacement here.
					TagDescriptors.Remove(tag);

					TagDescriptorType tagDescriptorType = new TagDescriptorType();
					FillSourceSetupTagWithAttributes(tagDescriptorType);
					// The type returned by the library lookup replaces the locally built one, and
					// the descriptor is created from whichever instance comes back.
					tagDescriptorType = Utilities.EnsureTagDescriptorTypeExistsInLib(ProjectItem, tagDescriptorType);

					ExporterSourceSetupTagDescriptor descriptor = new ExporterSourceSetupTagDescriptor(SourceSetupTagName, tagDescriptorType);
					TagDescriptors.Add(descriptor);
				}
			}
			else
			{
				// With no SourceSetup tag at all, the same build-and-register steps create it.
				TagDescriptorType tagDescriptorType = new TagDescriptorType();
				FillSourceSetupTagWithAttributes(tagDescriptorType);
				tagDescriptorType = Utilities.EnsureTagDescriptorTypeExistsInLib(ProjectItem, tagDescriptorType);

				ExporterSourceSetupTagDescriptor descriptor = new ExporterSourceSetupTagDescriptor(SourceSetupTagName, tagDescriptorType);
				TagDescriptors.Add(descriptor);
			}

		}

		/// <summary>Получает коллекцию имен перьев в панели.</summary>
		public StringCollection GetExistingChildNames()
		{
			// Names are collected in pen order, and duplicate names are kept as they appear.
			var names = new StringCollection();

			foreach (ExporterPenInfo wave in this.Pens)
			{
				names.Add(wave.Name);
			}

			return names;
		}

		#endregion
	}
}
