/*
 * Holds one group of trend-recording settings: polling and flush timing, buffer and trend-depth
 * limits, catch-up loading timers, interval-generation options and a pair of primary and reserve
 * storage objects. The interface properties only read the internal fields, so other code in the
 * assembly changes settings by writing those fields directly. The class is binary-serializable.
 * Fields added later are marked optional, and two deserialization callbacks restore their defaults
 * and rebuild any missing storage objects. Validation is handed to the primary storage, and Clone
 * returns a shallow copy.
 */
using Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ralvatix.ObjectModel.HistoricalService
{
    /// <summary>
    /// Группа настроек системы тенденций.
    /// </summary>
    [Serializable]
    class HistorySettingsGroup :
        IHistorySettingsGroup, ICloneable
    {
        #region Поля
        /// <summary>
        /// A new instance gets a fresh identifier. A deserialized group keeps its stored one,
        /// because field initializers do not run during deserialization.
        /// </summary>
        internal Guid m_id = System.Guid.NewGuid();

        internal string m_name = Ralvatix.ObjectModel.HistoricalService.Resources.Strings.OneSettingsGroup;

        internal bool m_isTrendingOn = true;

        /// <summary>
        /// Two minutes.
        /// </summary>
        internal TimeSpan m_flushPeriod = new TimeSpan(0, 2, 0);

        /// <summary>
        /// The default of 150 lies inside the range MinBufferSizeInPoints to MaxBufferSizeInPoints
        /// (10 to 100000).
        /// </summary>
        internal int m_bufferSizeInPoints = 150;

        /// <summary>
        /// One second, which lies inside the range of 100 ms to one minute set by MinInquiryPeriod
        /// and MaxInquiryPeriod.
        /// </summary>
        internal TimeSpan m_inquiryPeriod = new TimeSpan(0, 0, 1);

        /// <summary>
        /// Read only after deserialization, when the primary storage object is absent and has to be
        /// rebuilt; a non-empty value becomes that storage's file path.
        /// </summary>
        internal string m_fileName;

        internal int m_trendFileSize = 50;

        internal bool m_constrainInquiryByPeriod = false;

        internal bool m_constrainTrendFileSize = false;

        internal bool m_constrainTrendDepthByPoints = true;

        /// <summary>
        /// 1024 * 64 = 65536 points.
        /// </summary>
        internal int m_trendDepthInPoints = 1024 * 64;

        internal bool m_constrainTrendDepthByDays = true;

        internal bool m_deletePointTimeStampAndQuality = false;

        internal int m_trendDepthInDays = 10;

        /// <summary>
        /// Every field from here down is optional. Data written without these fields deserializes
        /// with zero, false or null in them, and the deserialization callbacks correct the cases
        /// where zero would be invalid.
        /// </summary>
        [OptionalField]
        internal int m_loadingTimerIntervalInMinutes = 5; //минуты
        [OptionalField]
        internal int m_reserveLoadingTimerIntervalInMinutes = 5; //минуты
        [OptionalField]
        internal int m_startLoadingInDays = 1; //дни

        /// <summary>
        /// Data that lacks this field reads it as false; it returns to true only through the zero
        /// check on the failed-load interval.
        /// </summary>
        [OptionalField]
        internal bool m_tryUseAsyncForLoading = true;
        [OptionalField]
        internal int m_loadingTimerIntervalInMinutesIfFailed = 1; //минуты
       
   
        /// <summary>
        /// When this is absent from the stored data, it holds the enum's zero value.
        /// </summary>
        [OptionalField]
        internal DownloadMode m_StartDownloadMode;

        /// <summary>
        /// A stored or missing zero is raised to 1 after deserialization, matching
        /// MinLoadingPackageSizeInPoints.
        /// </summary>
        [OptionalField]
        internal int m_loadingPackageSizeInPoints = 1;//Размер пакета занесения в архив

        /// <summary>
        /// The storage factories receive this group when they create the storage, both here and for
        /// the reserve storage.
        /// </summary>
        [OptionalField]
        internal IHistorySettingsGroupStorage m_settingsGroupStorage;

        [OptionalField]
        internal IHistorySettingsGroupStorage m_settingsGroupReserveStorage;

        [OptionalField]
        internal bool m_useReserveStorage = false;

        /// <summary>
        /// Делать интервал
        /// </summary>
        [OptionalField]
        internal bool m_useIntervalGenerate = false;

        /// <summary>
        /// This field and the next two are only stored and returned by this class.
        /// </summary>
        [OptionalField]
        internal int m_typeIntervalGenerate;

        [OptionalField]
        internal int m_valueIntervalGenerate;

        [OptionalField]
        internal IntervalTimeUnits m_unitIntervalGenerate;
        #endregion

        #region Конструкторы
        /// <summary>
        /// Конструктор.
        /// </summary>
        public HistorySettingsGroup()
        {
            // The primary storage is created first, because the reserve storage is built from its
            // TypeId, so both storages are of the same kind.
            m_settingsGroupStorage = HistorySettingsGroupStorageManager.CreateDefault(this);

            var guid = m_settingsGroupStorage.TypeId;
            // Reserve storage starts switched off even though the reserve object is created, so
            // the group has both objects from the start.
            m_useReserveStorage = false;
            m_settingsGroupReserveStorage = HistorySettingsGroupStorageManager.CreateReserveStorage(guid, this);

            m_useIntervalGenerate = false;
        }

        /// <summary>
        /// Field initializers do not run on deserialization, so the timer intervals that older data
        /// lacks start from their default of five minutes; a stored value, zero included, replaces it.
        /// </summary>
        [OnDeserializing]
        private void SetLoadingTimerDefaults(StreamingContext context)
        {
            m_loadingTimerIntervalInMinutes = 5;
            m_reserveLoadingTimerIntervalInMinutes = 5;
        }

        [OnDeserialized]
        private void OnDeserializing(StreamingContext context)
        {
            // A missing value reads as 0; it becomes 1, so catch-up loading always starts at least
            // one day back.
            if (m_startLoadingInDays == 0)
            {
                m_startLoadingInDays = 1;
            }
            // A zero here also marks data that predates these fields. The async flag would then
            // read as false, so it is set back to its default of true together with the one-minute
            // retry interval.
            if (m_loadingTimerIntervalInMinutesIfFailed == 0)
            {
                m_tryUseAsyncForLoading = true;
                m_loadingTimerIntervalInMinutesIfFailed = 1;
            }
            // Data without a storage object gets the default one. The old file name is carried
            // into it, so the existing trend file is still used.
            if (m_settingsGroupStorage == null)
            {
                m_settingsGroupStorage = HistorySettingsGroupStorageManager.CreateDefault(this);

                if (!String.IsNullOrEmpty(m_fileName))
                {
                    ((HistorySettingsGroupCompoundStorage)m_settingsGroupStorage).FilePath = m_fileName;
                }
            }
            // This runs after the primary check so that TypeId is always available. Here the
            // reserve object is made with CreateStorage, while the constructor uses
            // CreateReserveStorage.
            if (m_settingsGroupReserveStorage == null)
            {
                var guid = m_settingsGroupStorage.TypeId;
                m_settingsGroupReserveStorage = HistorySettingsGroupStorageManager.CreateStorage(guid, this);
                // The reserve path is the primary path with "\Reserve" put in front. For example,
                // a primary path "\a.trd" gives "\Reserve\a.trd". Storage of any other kind keeps
                // whatever path its factory gave it.
                if (m_settingsGroupReserveStorage is HistorySettingsGroupCompoundStorage)
                {
                    ((HistorySettingsGroupCompoundStorage)m_settingsGroupReserveStorage).FilePath = "\\Reserve" + ((HistorySettingsGroupCompoundStorage)m_settingsGroupStorage).FilePath;
                }
            }
            if (m_loadingPackageSizeInPoints == 0)
            {
                m_loadingPackageSizeInPoints = 1;
            }
        }
        #endregion

        #region Константы
        /// <summary>
        /// Range limits for settings editors. No setter or check in this class uses them.
        /// </summary>
        public const int MinBufferSizeInPoints = 10;

        public const int MaxBufferSizeInPoints = 100000;

        public const int MinLoadingPackageSizeInPoints = 1;

        public const int MaxLoadingPackageSizeInPoints = 100000;

        /// <summary>
        /// 100 milliseconds.
        /// </summary>
        public static readonly TimeSpan MinInquiryPeriod = new TimeSpan(0, 0, 0, 0, 100);

        public static readonly TimeSpan MaxInquiryPeriod = new TimeSpan(0, 1, 0);
        #endregion

        #region IHistorySettingsGroup
        /// <summary>
        /// Идентификатор.
        /// </summary>
        public Guid Id
        {
            get
            {
                return m_id;
            }
        }

        /// <summary>
        /// Имя группы настроек.
        /// </summary>
        public string Name
        {
            get
            {
                return m_name;
            }
        }

        /// <summary>
        /// Включен ли режим записи трендов.
        /// </summary>
        public bool IsTrendingOn
        {
            get
            {
                return m_isTrendingOn;
            }
        }

        /// <summary>
        /// Период опроса.
        /// </summary>
        public TimeSpan FlushPeriod
        {
            get
            {
                return m_flushPeriod;
            }
        }

        /// <summary>
        /// Ограничивать количество опросов размером буфера или нет.
        /// </summary>
        public bool ConstrainInquiryByPeriod
        {
            get
            {
                return m_constrainInquiryByPeriod;
            }
        }

        /// <summary>
        /// Размер буфера опросов в точках.
        /// </summary>
        public int BufferSizeInPoints
        {
            get
            {
                return m_bufferSizeInPoints;
            }
        }

        /// <summary>
        /// Период опроса.
        /// </summary>
        public TimeSpan InquiryPeriod
        {
            get
            {
                return m_inquiryPeriod;
            }
        }

        /// <summary>
        /// Ограничивать ли максимальный размер файла тренда.
        /// </summary>
        public bool ConstrainTrendFileSize
        {
            get
            {
                return m_constrainTrendFileSize;
            }
        }

        /// <summary>
        /// Максимальный размер файла тренда в мегабайтах.
        /// </summary>
        public int TrendFileSize
        {
            get
            {
                return m_trendFileSize;
            }
        }

        /// <summary>
        /// Ограничивать ли максимальную глубину тренда по количеству точек.
        /// </summary>
        public bool ConstrainTrendDepthByPoints
        {
            get
            {
                return m_constrainTrendDepthByPoints;
            }
        }

        /// <summary>
        /// Устанавливать для точки признак заблокирован
        /// </summary>
        public bool DeletePointTimeStampAndQuality
        {
            get
            {
                return m_deletePointTimeStampAndQuality;
            }
        }

        /// <summary>
        /// Максимальная глубина тренда в количестве точек.
        /// </summary>
        public int TrendDepthInPoints
        {
            get
            {
                return m_trendDepthInPoints;
            }
        }

        /// <summary>
        /// Ограничивать ли максимальную глубину тренда количеством дней.
        /// </summary>
        public bool ConstrainTrendDepthByDays
        {
            get
            {
                return m_constrainTrendDepthByDays;
            }
        }

        /// <summary>
        /// Максимальная глубина тренда в количестве дней.
        /// </summary>
        public int TrendDepthInDays
        {
            get
            {
                return m_trendDepthInDays;
            }
        }

        /// <summary>
        /// интервал проверки дозагрузки
        /// </summary>
        public int LoadingTimerIntervalInMinutes
        {
            get
            {
                return m_loadingTimerIntervalInMinutes;
            }
        }
        /// <summary>
        /// интервал проверки дозагрузки резервной базы
        /// </summary>
        public int ReserveLoadingTimerIntervalInMinutes
        {
            get
            {
                return m_reserveLoadingTimerIntervalInMinutes;
            }
        }
        /// <summary>
        /// наименьшее количество дней для дозагрузки
        /// </summary>
        public int StartLoadingInDays
        {
            get
            {
                return m_startLoadingInDays;
            }
        }

        /// <summary>
        /// попробовать использовать асинхронные операции загрузки
        /// </summary>
        public bool TryUseAsyncForLoading
        {
            get
            {
                return m_tryUseAsyncForLoading;
            }
        }

        /// <summary>
        /// интервал проверки дозагрузки в случае неудачной загрузки
        /// </summary>
        public int LoadingTimerIntervalInMinutesIfFailed
        {
            get
            {
                return m_loadingTimerIntervalInMinutesIfFailed;
            }
        }

        /// <summary>
        ///  Режим запуска
        /// </summary>
        public DownloadMode StartDownloadMode
        {
            get
            {
                return m_StartDownloadMode;
            }
        }

        /// <summary>
        ///  Размер пакета занесения в архив
        /// </summary>
        public int LoadingPackageSizeInPoints
        {
            get
            {
                return m_loadingPackageSizeInPoints;
            }
        }

        /// <summary>
        /// Экземпляр хранилища результата группы настроек
        /// </summary>
        public IHistorySettingsGroupStorage HistorySettingsGroupStorage
        {
            get { return m_settingsGroupStorage; }
        }

        /// <summary>
        /// Экземпляр хранилища результата группы настроек
        /// </summary>
        public IHistorySettingsGroupStorage HistorySettingsGroupReserveStorage
        {
            get { return m_settingsGroupReserveStorage; }
        }

        /// <summary>
        /// Использовать резервную базу в случае отсутсвия оперативной
        /// </summary>
        public bool UseReserveStorage
        {
            get { return m_useReserveStorage; }
        }

        /// <summary>
        /// Делать интервал
        /// </summary>
        public bool UseIntervalGenerate
        {
            get
            {
                return m_useIntervalGenerate;
            }
        }

        public int TypeIntervalGenerate
        {
            get
            {
                return m_typeIntervalGenerate;
            }
        }

        public int ValueIntervalGenerate
        {
            get
            {
                return m_valueIntervalGenerate;
            }
        }

        public IntervalTimeUnits UnitIntervalGenerate
        {
            get
            {
                return m_unitIntervalGenerate;
            }
        }

        /// <summary>
        /// The group is valid only when both the local check and the primary storage's check pass.
        /// The storage receives the group's name and id, the tag list and the project item id, and
        /// it supplies the message.
        /// </summary>
        public bool CheckHistorySettingsGroup(out string troubleMessage, List<Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage.TagMetaData> tagList, Guid projectItemId)
        {
            bool settingsIsGood = CheckSettingsInternal();
            // An out parameter has to be assigned on every path. If the local check fails, the
            // storage call is skipped and the message stays empty.
            troubleMessage = String.Empty;
            string name = Name;
            Guid id = Id;
            // The && operator stops evaluation when the local result is false. Otherwise the
            // storage's return value and message become the method's result.
            return settingsIsGood && HistorySettingsGroupStorage.CheckHistorySettings(name, id,
                tagList, projectItemId, out troubleMessage);
        }

        #endregion

        #region Внутренние методы
        /// <summary>
        /// This always returns true, so the outcome depends on the storage check alone.
        /// </summary>
        private bool CheckSettingsInternal()
        {
            return true;
        }
        #endregion

        #region ICloneable Members
        public object Clone()
        {
            // The copy is shallow. The clone shares the same storage objects as the original and
            // has the same Id, so a change made through one storage reference is seen by both
            // groups.
            return this.MemberwiseClone();
        }
        #endregion
    }
}
