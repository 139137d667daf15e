/*
 * Builds and edits one history settings group by changing a private HistorySettingsGroup instance,
 * m_result, and hands out copies of it through CreateSettingsGroup. One constructor starts a fresh
 * group with a new Guid and default storage; the other copies every field of an existing group and
 * keeps its id. Each setter runs its check where one exists, returns early when the value equals
 * the stored one, and otherwise stores it and sets m_isDirty. HistorySettingsGroupReplication
 * reads that flag to decide whether a group is replaced. Builders compare and hash by group id
 * alone.
 */
using System;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService
{
    /// <summary>
    /// Данный класс используется для генерации и построения настроек группы найстроек архивирования данных.
    /// </summary>
    public class HistorySettingsGroupBuilder
    {
        /// <summary>
        /// The group being built. Every property reads or writes its fields directly, and
        /// CreateSettingsGroup hands out the result of its Clone rather than this instance.
        /// </summary>
        private readonly HistorySettingsGroup m_result;
        /// <summary>
        /// Set by the name constructor and by any setter that actually changes a value; nothing in
        /// this class sets it back to false. The copying constructor leaves it false, so a builder
        /// over an existing group counts as changed only after an edit.
        /// </summary>
        private bool m_isDirty;

        /// <summary>
        /// Initializes a new instance of the HistorySettingsGroupBuilder class.
        /// </summary>
        /// <param name="name">Наименование группы настроек.</param>
        public HistorySettingsGroupBuilder(string name)
        {
            Constraints.CheckNotNullOrEmpty(name, nameof(name));
                 // A fresh Guid gives the new group an id that matches none of the initial ids,
                 // which is how HistorySettingsGroupReplication treats it as added.
                 m_result = new HistorySettingsGroup
                            {
                                m_id = Guid.NewGuid(),
                                m_name = name
                            };
            // Runs after m_result is assigned, because the storage manager is given the group
            // itself.
            m_result.m_settingsGroupStorage = HistorySettingsGroupStorage.HistorySettingsGroupStorageManager.CreateDefault(m_result);
            // A reserve storage is created only when the new group reports UseReserveStorage;
            // otherwise it is not assigned here.
            if(m_result.UseReserveStorage)
                m_result.m_settingsGroupReserveStorage = HistorySettingsGroupStorage.HistorySettingsGroupStorageManager.CreateDefault(m_result);


            // A new group is dirty from the start, so it counts as a change even if no setter is
            // ever called.
            m_isDirty = true;
        }

        /// <summary>
        /// Initializes a new instance of the HistorySettingsGroupBuilder class.
        /// </summary>
        /// <param name="group">Источник настроек.</param>
        public HistorySettingsGroupBuilder(IHistorySettingsGroup group)
        {
            Constraints.CheckNotNull(group, nameof(group));
                 // Copies each setting field by field without running any of the setter checks, so
                 // values outside the setter ranges arrive unchanged. The storages are taken from
                 // the source group's properties, and m_isDirty stays false.
                 m_result = new HistorySettingsGroup
                            {
                                m_id = group.Id,
                                m_name = group.Name,
                                m_settingsGroupStorage = group.HistorySettingsGroupStorage,
                                m_isTrendingOn = group.IsTrendingOn,
                                m_flushPeriod = group.FlushPeriod,
                                m_bufferSizeInPoints = group.BufferSizeInPoints,
                                m_constrainInquiryByPeriod = group.ConstrainInquiryByPeriod,
                                m_inquiryPeriod = group.InquiryPeriod,
                                m_constrainTrendDepthByPoints = group.ConstrainTrendDepthByPoints,
                                m_trendDepthInPoints = group.TrendDepthInPoints,
                                m_constrainTrendFileSize = group.ConstrainTrendFileSize,
                                m_trendFileSize = group.TrendFileSize,
                                m_constrainTrendDepthByDays = group.ConstrainTrendDepthByDays,
                                m_trendDepthInDays = group.TrendDepthInDays,
                                m_loadingTimerIntervalInMinutes = group.LoadingTimerIntervalInMinutes,
                                m_reserveLoadingTimerIntervalInMinutes = group.ReserveLoadingTimerIntervalInMinutes,
                                m_startLoadingInDays = group.StartLoadingInDays,
                                m_tryUseAsyncForLoading = group.TryUseAsyncForLoading,
                                m_loadingTimerIntervalInMinutesIfFailed = group.LoadingTimerIntervalInMinutesIfFailed,
                                m_StartDownloadMode = group.StartDownloadMode,
                                m_loadingPackageSizeInPoints = group.LoadingPackageSizeInPoints,
                                m_deletePointTimeStampAndQuality = group.DeletePointTimeStampAndQuality,
                                m_useReserveStorage = group.UseReserveStorage,
                                m_settingsGroupReserveStorage = group.HistorySettingsGroupReserveStorage,
                                m_useIntervalGenerate = group.UseIntervalGenerate,
                                m_typeIntervalGenerate = group.TypeIntervalGenerate,
                                m_valueIntervalGenerate = group.ValueIntervalGenerate,
                                m_unitIntervalGenerate = group.UnitIntervalGenerate

                            };
        }

        /// <summary>
        /// Идентификатор группы настроек.
        /// </summary>
        public Guid Id
        {
            // Id has no setter; it is fixed by the constructor and drives Equals, GetHashCode and
            // the id matching done during replication.
            get { return m_result.m_id; }
        }

        /// <summary>
        /// Наименование группы настроек.
        /// </summary>
        public string Name
        {
            get { return m_result.m_name; }
            set
            {
                Constraints.CheckNotNullOrEmpty(value, nameof(Name));

                // string.Equals is ordinal and case-sensitive, so a change of letter case alone
                // counts as a change and marks the builder dirty. Assigning the current name
                // leaves IsDirty as it was.
                if (value.Equals(m_result.m_name))
                    return;
                m_result.m_name = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Хранилище настроек.
        /// </summary>
        public IHistorySettingsGroupStorage SettingsGroupStorage
        {
            get { return m_result.m_settingsGroupStorage; }
            set
            {
                Constraints.CheckNotNull(value, nameof(SettingsGroupStorage));

                // Whether an assigned storage counts as the same one depends on the storage's own
                // Equals. An equal storage is ignored and does not mark the builder dirty.
                if (value.Equals(m_result.m_settingsGroupStorage))
                    return;
                m_result.m_settingsGroupStorage = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Резервное хранилище настроек.
        /// </summary>
        public IHistorySettingsGroupStorage SettingsGroupReserveStorage
        {
            get { return m_result.m_settingsGroupReserveStorage; }
            set
            {
                Constraints.CheckNotNull(value, nameof(SettingsGroupReserveStorage));

                if (value.Equals(m_result.m_settingsGroupReserveStorage))
                    return;
                m_result.m_settingsGroupReserveStorage = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Использование резервного хранилища настроек.
        /// </summary>
        public bool UseReserveStorage
        {
            get { return m_result.m_useReserveStorage; }
            set
            {
                Constraints.CheckNotNull(value, nameof(UseReserveStorage));

                if (value.Equals(m_result.m_useReserveStorage))
                    return;
                m_result.m_useReserveStorage = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Тренд включен.
        /// </summary>
        public bool IsTrendingOn
        {
            get { return m_result.m_isTrendingOn; }
            set
            {
                // An unchanged value returns before m_isDirty is touched, so assigning the current
                // value again never makes the builder dirty.
                if (value == m_result.m_isTrendingOn)
                    return;
                m_result.m_isTrendingOn = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Период сброса из внутренней очереди в архив.
        /// </summary>
        public TimeSpan FlushPeriod
        {
            get { return m_result.m_flushPeriod; }
            set
            {
                if (value == m_result.m_flushPeriod)
                    return;
                m_result.m_flushPeriod = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Размер внутренней очереди (в точках).
        /// </summary>
        public int BufferSizeInPoints
        {
            get { return m_result.m_bufferSizeInPoints; }
            set
            {
                // Constraints.CheckBounds with limits 10 and 100000 runs before the value is
                // compared or stored.
                Constraints.CheckBounds(value, 10, 100000, nameof(BufferSizeInPoints));

                if (value == m_result.m_bufferSizeInPoints)
                    return;
                m_result.m_bufferSizeInPoints = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Использовать период архивирования.
        /// </summary>
        public bool ConstrainInquiryByPeriod
        {
            get { return m_result.m_constrainInquiryByPeriod; }
            set
            {
                if (value == m_result.m_constrainInquiryByPeriod)
                    return;
                m_result.m_constrainInquiryByPeriod = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Период опроса (если опрос по времени).
        /// </summary>
        public TimeSpan InquiryPeriod
        {
            get { return m_result.m_inquiryPeriod; }
            set
            {
                // The limits come from HistorySettingsGroup.MinInquiryPeriod and MaxInquiryPeriod,
                // so changing those constants changes what this setter accepts.
                Constraints.CheckBounds(value, HistorySettingsGroup.MinInquiryPeriod, HistorySettingsGroup.MaxInquiryPeriod, nameof(InquiryPeriod));


                if (value == m_result.m_inquiryPeriod)
                    return;
                m_result.m_inquiryPeriod = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Размер архива ограничен (по размеру на диске).
        /// </summary>
        public bool ConstrainTrendFileSize
        {
            get { return m_result.m_constrainTrendFileSize; }
            set
            {
                if (value == m_result.m_constrainTrendFileSize)
                    return;
                m_result.m_constrainTrendFileSize = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Максимальный размер архива (в МБ).
        /// </summary>
        public int TrendFileSize
        {
            get { return m_result.m_trendFileSize; }
            set
            {
                // Size in megabytes is checked against a lower limit of 1, with int.MaxValue as
                // the upper limit.
                Constraints.CheckBounds(value, 1, int.MaxValue, nameof(TrendFileSize));

                if (value == m_result.m_trendFileSize)
                    return;
                m_result.m_trendFileSize = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Глубина архива ограничена числом точек.
        /// </summary>
        public bool ConstrainTrendDepthByPoints
        {
            get { return m_result.m_constrainTrendDepthByPoints; }
            set
            {
                if (value == m_result.m_constrainTrendDepthByPoints)
                    return;
                m_result.m_constrainTrendDepthByPoints = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Удалять для точки таймштамп и качество данных, если они начальные.
        /// </summary>
        public bool DeletePointTimeStampAndQuality
        {
            get { return m_result.m_deletePointTimeStampAndQuality; }
            set
            {
                if (value == m_result.m_deletePointTimeStampAndQuality)
                    return;
                m_result.m_deletePointTimeStampAndQuality = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Максимальная глубина архива (в точках).
        /// </summary>
        public int TrendDepthInPoints
        {
            get { return m_result.m_trendDepthInPoints; }
            set
            {
                // Depth in points is checked against 10 and int.MaxValue before it is compared or
                // stored.
                Constraints.CheckBounds(value, 10, int.MaxValue, nameof(TrendDepthInPoints));

                if (value == m_result.m_trendDepthInPoints)
                    return;
                m_result.m_trendDepthInPoints = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Глубина архива ограничена числом дней.
        /// </summary>
        public bool ConstrainTrendDepthByDays
        {
            get { return m_result.m_constrainTrendDepthByDays; }
            set
            {
                if (value == m_result.m_constrainTrendDepthByDays)
                    return;
                m_result.m_constrainTrendDepthByDays = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Максимальная глубина архива (в днях).
        /// </summary>
        public int TrendDepthInDays
        {
            get
            {
                // Reads are raised to at least 1, so a stored 0, which can come in through the
                // copying constructor, reads as 1. The field itself is not changed, so
                // CreateSettingsGroup still clones the stored value.
                if (m_result.m_trendDepthInDays >= 1)
                    return m_result.m_trendDepthInDays;
                else
                    return 1;
            }
            set
            {
                // The setter checks the same lower limit of 1 that the getter applies on read.
                Constraints.CheckBounds(value, 1, int.MaxValue, nameof(TrendDepthInDays));

                if (value == m_result.m_trendDepthInDays)
                    return;
                m_result.m_trendDepthInDays = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Состояние настроек: изменены / не изменены.
        /// </summary>
        public bool IsDirty
        {
            // Read by HistorySettingsGroupReplication.SynchronizeChanged, where only dirty
            // builders replace their group in the manager.
            get { return m_isDirty; }
        }

        /// <summary>
        /// Таймер загрузки архива исторических данных (в минутах).
        /// </summary>
        public int LoadingTimerIntervalInMinutes
        {
            get { return m_result.m_loadingTimerIntervalInMinutes; }
            set
            {
                // Zero passes this check, unlike LoadingTimerIntervalInMinutesIfFailed, whose
                // lower limit is 1.
                Constraints.CheckBounds(value, 0, int.MaxValue, nameof(LoadingTimerIntervalInMinutes));

                if (value == m_result.m_loadingTimerIntervalInMinutes)
                    return;
                m_result.m_loadingTimerIntervalInMinutes = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Таймер загрузки резервного архива (в минутах).
        /// </summary>
        public int ReserveLoadingTimerIntervalInMinutes
        {
            get { return m_result.m_reserveLoadingTimerIntervalInMinutes; }
            set
            {
                Constraints.CheckBounds(value, 0, int.MaxValue, nameof(ReserveLoadingTimerIntervalInMinutes));

                if (value == m_result.m_reserveLoadingTimerIntervalInMinutes)
                    return;
                m_result.m_reserveLoadingTimerIntervalInMinutes = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// За какой объем времени в днях будет происходить загрузка архива от текущего момента при старте.
        /// </summary>
        public int StartLoadingInDays
        {
            get { return m_result.m_startLoadingInDays; }
            set
            {
                // Zero days passes the check; the upper limit is int.MaxValue.
                Constraints.CheckBounds(value, 0, int.MaxValue, nameof(StartLoadingInDays));


                if (value == m_result.m_startLoadingInDays)
                    return;
                m_result.m_startLoadingInDays = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Попытка использования асинхронной загрузки, иначе - синхронная загрузка.
        /// </summary>
        public bool TryUseAsyncForLoading
        {
            get { return m_result.m_tryUseAsyncForLoading; }
            set
            {
                if (value == m_result.m_tryUseAsyncForLoading)
                    return;
                m_result.m_tryUseAsyncForLoading = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Таймер которым загружается архив, если в прошлый раз была проблема со связью.
        /// </summary>
        public int LoadingTimerIntervalInMinutesIfFailed
        {
            get { return m_result.m_loadingTimerIntervalInMinutesIfFailed; }
            set
            {
                Constraints.CheckBounds(value, 1, int.MaxValue, nameof(LoadingTimerIntervalInMinutesIfFailed));

                if (value == m_result.m_loadingTimerIntervalInMinutesIfFailed)
                    return;
                m_result.m_loadingTimerIntervalInMinutesIfFailed = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Действие DownloadMode при активации узла и группы настроек.
        /// </summary>
        public DownloadMode StartDownloadMode
        {
            get { return m_result.m_StartDownloadMode; }
            set
            {
                if (value == m_result.m_StartDownloadMode)
                    return;
                m_result.m_StartDownloadMode = value;
                m_isDirty = true;
            }
        }


        /// <summary>
        /// Размер пакета загружаемого архива в точках (0 - всегда загружать всю глубину).
        /// </summary>
        public int LoadingPackageSizeInPoints
        {
            get { return m_result.m_loadingPackageSizeInPoints; }
            set
            {
                Constraints.CheckBounds(value, 1, 100000, nameof(LoadingPackageSizeInPoints));


                if (value == m_result.m_loadingPackageSizeInPoints)
                    return;
                m_result.m_loadingPackageSizeInPoints = value;
                m_isDirty = true;
            }
        }

        #region for generator


        /// <summary>
        /// Использовать интервал для создания виртуальных точек 
        /// </summary>
        public bool UseIntervalGenerate
        {
            get { return m_result.m_useIntervalGenerate; }
            set
            {
                Constraints.CheckNotNull(value, nameof(UseIntervalGenerate));
                // Compares with Equals rather than ==, which gives the same result for a bool: an
                // unchanged value returns without marking the builder dirty.
                if (value.Equals(m_result.m_useIntervalGenerate))
                    return;
                m_result.m_useIntervalGenerate = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Тип интервала для создания виртуальных точек 
        /// </summary>
        public int TypeIntervalGenerate
        {
            get { return m_result.m_typeIntervalGenerate; }
            set
            {
                Constraints.CheckNotNull(value, nameof(TypeIntervalGenerate));
                if (value.Equals(m_result.m_typeIntervalGenerate))
                    return;
                m_result.m_typeIntervalGenerate = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Величина интервала для создания виртуальных точек 
        /// </summary>
        public int ValueIntervalGenerate
        {
            get { return m_result.m_valueIntervalGenerate; }
            set
            {
                Constraints.CheckNotNull(value, nameof(ValueIntervalGenerate));
                if (value.Equals(m_result.m_valueIntervalGenerate))
                    return;
                m_result.m_valueIntervalGenerate = value;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Единица интервала для создания виртуальных точек 
        /// </summary>
        public IntervalTimeUnits UnitIntervalGenerate
        {
            get { return m_result.m_unitIntervalGenerate; }
            set
            {
                Constraints.CheckNotNull(value, nameof(UnitIntervalGenerate));
                if (value.Equals(m_result.m_unitIntervalGenerate))
                    return;
                m_result.m_unitIntervalGenerate = value;
                m_isDirty = true;
            }
        }
        #endregion

        /// <summary>
        /// Создание копии настроек группы.
        /// </summary>
        /// <returns>Созданная копия.</returns>
        public IHistorySettingsGroup CreateSettingsGroup()
        {
            // Returns the object produced by m_result.Clone, cast to IHistorySettingsGroup, rather
            // than m_result itself. The replication calls this for each dirty or added builder.
            return (IHistorySettingsGroup) m_result.Clone();
        }

        /// <summary>
        /// Определяет, равен ли указанный объект текущему объекту.
        /// </summary>
        /// <returns>
        /// true, если указанный объект равен текущему объекту; в противном случае — false.
        /// </returns>
        /// <param name="obj">Объект, который необходимо сравнить с текущим объектом. </param>
        /// <filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            // Two builders are equal when their group ids match, whatever their other settings or
            // dirty state, so a builder made by Clone equals its source.
            var builder = obj as HistorySettingsGroupBuilder;
            return builder != null && m_result.Id.Equals(builder.Id);
        }

        /// <summary>
        /// Служит хэш-функцией по умолчанию.
        /// </summary>
        /// <returns>
        /// Хэш-код для текущего объекта <see cref="T:System.Object"/>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // The hash uses only the id, matching Equals, so it stays the same when a setter
            // marks the builder dirty.
            return m_result.Id.GetHashCode();
        }

        /// <summary>
        /// Goes through the copying constructor with m_result. The new builder has the same Id and
        /// settings, but IsDirty is false even when this builder is dirty.
        /// </summary>
        public HistorySettingsGroupBuilder Clone()
        {
            return new HistorySettingsGroupBuilder((IHistorySettingsGroup)m_result);
        }
    }
}
