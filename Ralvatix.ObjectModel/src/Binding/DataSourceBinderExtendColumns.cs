using System;
using System.Security.Permissions;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DataSources;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.CustomSerialize;
using System.Runtime.Serialization;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Привязка источника данных с пользовательской колонкой, заменяющей колонку данных
    /// </summary>
    [Serializable]
    public sealed class DataSourceBinderExtendColumns : DataSourceBinder, IDataSourceBinderExtendColumns
    {
        #region Constants

        /// <summary>
        /// Версия сериализации
        /// </summary>
        private const int SerializationVersion = 1;
        #endregion

        #region Fields

        /// <summary>
        /// Имя колонки с заголовками
        /// </summary>
        private string m_colLabel;

        /// <summary>
        /// Имя колонки имя, используемое для формирования запросов
        /// </summary>
        private string m_colValue;

        /// <summary>
        /// Признак использования колонки значения в качестве колонки заголовков
        /// </summary>
        private bool m_useValueForLabel;

		#endregion

		#region Constructors

        /// <summary>
        /// Создает привязку источника данных
        /// </summary>
        /// <param name="locator">Локатор, ссылающийся на фильтр данных или дерево</param>
        /// <param name="exchangeStrategy">Стратегия обмена данными</param>
        /// <param name="colLabel">Имя колонки с заголовками</param>
        /// <param name="colValue">Имя колонки имя, используемое для формирования запросов</param>
        public DataSourceBinderExtendColumns(Locator locator, ExchangeStrategy exchangeStrategy, string colLabel, string colValue)
            : base(locator, exchangeStrategy)
		{
            // Label may be empty but not null; value must be non-empty.
            Constraints.CheckNotNull(colLabel, "colLabel");
            Constraints.CheckNotNullOrEmpty(colValue, "colValue");

            m_colValue = colValue;

            // An empty label or one equal to the value column is normalized: label becomes empty
            // and the value column is shown. For example, label "Id" with value "Id" stores label
            // "" and the flag true.
            if (string.IsNullOrEmpty(colLabel))
            {
                // Если наименования нет - то надо отображать значения
                m_colLabel = string.Empty;
                m_useValueForLabel = true;
            }
            else if (string.Equals(colLabel, colValue))
            {
                // Если наименование равно значению - то надо отображать значения
                m_colLabel = string.Empty;
                m_useValueForLabel = true;
            }
            else
            {
                m_colLabel = colLabel;
                m_useValueForLabel = false;
            }
		}
		#endregion

		#region Methods
        #region DataSourceBinder.CreateBoundValue override

        /// <summary>
        /// Создает привязанное значение
        /// </summary>
        /// <param name="context">Контекст привязки</param>
        /// <returns>Привязанное значение</returns>
        protected override BoundValue CreateBoundValue(Object context)
        {
            Guid dataSourceDescriptorId = ((DataSourceDescriptorLocator)Locator).DataSourceDescriptorId;
            // Поиск провайдера
            Object adjustedContext = Locator.AdjustContext(typeof(IDataSourcesAndParametersRuntimeProvider), context);
            IDataSourcesAndParametersRuntimeProvider provider = adjustedContext as IDataSourcesAndParametersRuntimeProvider;
            
            // A runtime provider with at least one data source takes precedence; otherwise the
            // descriptor provider is used at design time.
            if (provider != null)
            {
                // Определение списка источников данных провайдера
                IDataSourcesCollection dataSources = provider.GetDataSources();

                if (dataSources != null && dataSources.Count > 0)
                {
                    // Создание привязанного значения
                    return new DataSourceBoundValueExtendColumns(this, dataSourceDescriptorId, provider, null);
                }
            }
            // Поиск провайдера
            adjustedContext = Locator.AdjustContext(typeof(IDataSourcesAndParametersDescriptorsProvider), context);
            IDataSourcesAndParametersDescriptorsProvider descriptorProvider =
                adjustedContext as IDataSourcesAndParametersDescriptorsProvider;

            // Создание привязанного значения
            if (descriptorProvider != null)
                return new DataSourceDescriptorBoundValue(this, dataSourceDescriptorId, 
                    descriptorProvider);

            // Throws when the context offers neither provider.
            throw new ArgumentException(string.Format(
                Strings.DataSourcesProviderNotFound, context));
        }
        #endregion

        #region CustomSerialize

        /// <summary> 
        /// Создает объект класса с помощью десериализатора
        /// </summary> 
        /// <param name="deserializer">deserializer object</param> 
        public static object Create(ICustomDeserializer deserializer)
        {
            // Создаем копию объекта
            return new DataSourceBinderExtendColumns(deserializer);
        }
        #endregion

        /// <summary>
        /// Создает экземпляр класса из последовательности байт
        /// </summary>
        /// <param name="info">Последовательность байт</param>
        /// <param name="context">Контекст сериализации</param>
        private DataSourceBinderExtendColumns(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{
            // The names LabelColumn, ValueColumn and UseValueForLabel must match those written in
            // GetObjectData.
            m_colLabel = info.GetString("LabelColumn");
            m_colValue = info.GetString("ValueColumn");
            m_useValueForLabel = info.GetBoolean("UseValueForLabel");
        }

        /// <summary>
        /// Создает экземпляр класса из последовательности байт
        /// </summary>
        /// <param name="deserializer">Десериализатор</param>
        private DataSourceBinderExtendColumns(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // Проверка аргументов
            Constraints.CheckNotNull(deserializer, "deserializer");

            // Чтение версии
            int version = deserializer.ReadInt32();

            // Проверка версии
            Constraints.CheckVersion(version, SerializationVersion);

            // The read order must match the write order in Serialize: version, label, value, flag.
            m_colLabel = deserializer.ReadString();
            m_colValue = deserializer.ReadString();
            m_useValueForLabel = deserializer.ReadBoolean();
        }

        /// <summary>
        /// Производит сериализацию класса в последовательность байт
        /// </summary>
        /// <param name="info">Последовательность байт</param>
        /// <param name="context">Контекст сериализации</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Проверка аргументов
            if (info == null)
            {
                throw new ArgumentNullException("info", Strings.ArgumentNull);
            }

            // Вызываем метод базового класса
            base.GetObjectData(info, context);
            // Сериализуем колонку заголовков
            info.AddValue("LabelColumn", m_colLabel);

            // Сериализуем колонку значений
            info.AddValue("ValueColumn", m_colValue);

            // Сериализуем признак использования колонки значений
            info.AddValue("UseValueForLabel", m_useValueForLabel);
        }

        /// <summary>
        /// Производит сериализацию класса в последовательность байт
        /// </summary>
        /// <param name="serializer">Сериализатор</param>
        public override void Serialize(ICustomSerializer serializer)
        {
            // Проверка аргументов
            Constraints.CheckNotNull(serializer, "serializer");

            // Вызов метода базового класса
            base.Serialize(serializer);

            // Сериализация версии
            serializer.Write(SerializationVersion);
            // The label is written as stored, so an empty label is written as an empty string when
            // the value column is used for labels.
            serializer.Write(m_colLabel);
            serializer.Write(m_colValue);
            serializer.Write(m_useValueForLabel);
        }

        /// <summary>
        /// Производит десериализацию класса из последовательности байт
        /// </summary>
        /// <param name="deserializer">Десериализатор</param>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            // Reading goes only through the deserializing constructor via Create; this override
            // always throws.
            throw new NotSupportedException();
        }
		#endregion

		#region Properties

        #region LabelColumn Property. [Serializable]

        /// <summary>
        /// Возвращает и устанавливает имя колонки с заголовками
        /// </summary>
        public string LabelColumn
        {
            get
            {
                return m_colLabel;
            }
            set
            {
                // Null or empty assignments are ignored, so the label cannot be cleared through
                // this setter, and UseValueForLabel is left unchanged.
                if (!string.IsNullOrEmpty(value) && value != m_colLabel)
                {
                    m_colLabel = value;
                }
            }
        }
        #endregion

        #region ValueColumn Property. [Serializable]

        /// <summary>
        /// Возвращает и устанавливает колонку имя, используемое для формирования запросов
        /// </summary>
        public string ValueColumn
        {
            get
            {
                return m_colValue;
            }
            set
            {
                // Null or empty assignments are ignored, which keeps the value column non-empty as
                // the constructor requires.
                if (!string.IsNullOrEmpty(value) && value != m_colValue)
                {
                    m_colValue = value;
                }
            }
        }
        #endregion

        #region UseValueForLabel Property. [Serializable]

        /// <summary>
        /// Возвращает и устанавливает использования колонки значения в качестве колонки заголовков
        /// </summary>
        public bool UseValueForLabel
        {
            get
            {
                return m_useValueForLabel;
            }
            set
            {
                m_useValueForLabel = value;
            }
        }
        #endregion

        #endregion
    }
}
