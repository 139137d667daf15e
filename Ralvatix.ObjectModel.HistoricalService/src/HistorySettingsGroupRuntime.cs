/*
 * Runs one history settings group at service time. It reads every setting through from the wrapped
 * IHistorySettingsGroup, and opens and closes the main storage, plus the reserve storage when
 * UseReserveStorage is set. It hands out trends backed either by open storage or by an in-memory
 * online buffer. History sources register in three lists (loading, flushing, interval generation)
 * through the Advise and Unadvise methods. StartTimers, called once all sources exist, creates the
 * timers; each tick copies a list under its lock and calls the sources outside the lock. The flush
 * and loading ticks set the status and free-space flags that the working-status part reads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

using Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.HistoryDataStorage.TrendProcessing;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService
{
   public partial class HistorySettingsGroupRuntime : IHistorySettingsGroup, IDisposable, IExternalResourcesLoadingController
   {
      /// <summary>
      /// Created lazily by TasksQueue, and handed to the main storage when it opens. Dispose
      /// disposes it and sets it to null, so a later read of TasksQueue builds a new queue.
      /// </summary>
      private TrendStorageTasksQueue m_tasksQueue;
      /// <summary>
      /// Reserve storage gets its own queue, separate from m_tasksQueue, so the two storages never
      /// share one queue while they open in parallel.
      /// </summary>
      private TrendStorageTasksQueue m_reserveTasksQueue;
      /// <summary>
      /// Set true only after an open succeeds; it decides whether CreateTrend and
      /// CreateReserveTrend return storage-backed trends or in-memory ones. CloseStorage does not
      /// clear it.
      /// </summary>
      private bool m_isStorageOpen;
      /// <summary>
      /// Stays null when StartTimers finds no loading sources or the loading interval is 0, and
      /// then no loading ticks happen.
      /// </summary>
      private TimerThread m_loadingTimerThread;
      private TimerThread m_flushTimerThread;
      private readonly IHistorySettingsGroup m_historySettingsGroup;
      /// <summary>
      /// Guards the lazy creation of both task queues and of the loading timer.
      /// </summary>
      private readonly object m_syncObject;
      /// <summary>
      /// Each of the three source lists is locked on itself. Readers copy it to an array inside the
      /// lock, so a source can register or unregister during a tick without breaking the
      /// enumeration, and callbacks run without the lock held.
      /// </summary>
      private readonly List<HistorySourceRuntime> m_loadingSources = new List<HistorySourceRuntime>();
      private readonly List<HistorySourceRuntime> m_flushingSources = new List<HistorySourceRuntime>();
      private readonly List<HistorySourceRuntime> m_intervalGeneratingSources = new List<HistorySourceRuntime>();

      /// <summary>
      /// Only sets up state; nothing is opened here. m_isStorageOpen starts false, so trends
      /// created before OpenStorage are in-memory ones. The readonly sync objects and the manager
      /// declared in the other parts must be assigned here.
      /// </summary>
      public HistorySettingsGroupRuntime(HistoricalManager historicalManager, IHistorySettingsGroup settingsGroup)
      {
         m_historySettingsGroup = settingsGroup;

         m_syncObject = new object();
         m_workingStatusSyncObject = new object();
         m_intervalGenerateSyncObject = new object();
         m_manager = historicalManager;
         m_isStorageOpen = false;
         m_lastShowErrorInEventLog = true;
         m_lastShowWriteSuccessInEventLog = true;
      }

      public TrendStorageTasksQueue TasksQueue
      {
         get
         {
            // The check and the creation sit inside the same lock, so concurrent first readers all
            // get the same queue instance.
            lock (m_syncObject)
            {
               if (m_tasksQueue == null)
               {
                  m_tasksQueue = new TrendStorageTasksQueue(HistoricalServiceLog.Trace, Name);
               }

               return m_tasksQueue;
            }
         }
      }

      public TrendStorageTasksQueue ReserveTasksQueue
      {
         get
         {
            lock (m_syncObject)
            {
               if (m_reserveTasksQueue == null)
               {
                  // Named after the group, like the main queue.
                  m_reserveTasksQueue = new TrendStorageTasksQueue(HistoricalServiceLog.Trace, Name);
               }

               return m_reserveTasksQueue;
            }
         }
      }

      #region IHistorySettingsGroup Members

      public Guid Id
      {
         // This and the following settings are read from the wrapped group on every access;
         // nothing is cached in this class.
         get { return m_historySettingsGroup.Id; }
      }

      /// <summary>
      /// Название группы настроек
      /// </summary>
      public string Name
      {
         get { return m_historySettingsGroup.Name; }
      }

      /// <summary>
      /// Флаг включения трендирования
      /// </summary>
      public bool IsTrendingOn
      {
         get { return m_historySettingsGroup.IsTrendingOn; }
      }

      /// <summary>
      /// Период записи тренда на диск (время, по прошествии которого буфер тренда будет сохранен на диск)
      /// </summary>
      public TimeSpan FlushPeriod
      {
         get { return m_historySettingsGroup.FlushPeriod; }
      }

      /// <summary>
      /// Размер буфера истории сохранения в файл по точкам
      /// </summary>
      public int BufferSizeInPoints
      {
         get { return m_historySettingsGroup.BufferSizeInPoints; }
      }

      /// <summary>
      /// Флаг ограничения необходимости выгрузки истории сохранения в файл по периоду запроса
      /// </summary>
      public bool ConstrainInquiryByPeriod
      {
         get { return m_historySettingsGroup.ConstrainInquiryByPeriod; }
      }

      /// <summary>
      /// Период запроса истории
      /// </summary>
      public TimeSpan InquiryPeriod
      {
         get { return m_historySettingsGroup.InquiryPeriod; }
      }

      /// <summary>
      /// Флаг ограничения размера файла истории
      /// </summary>
      public bool ConstrainTrendFileSize
      {
         get { return m_historySettingsGroup.ConstrainTrendFileSize; }
      }

    /// <summary>
    /// Удалять значения времени и качества в выгружаемых точках истории.
    /// </summary>
      public bool DeletePointTimeStampAndQuality
      {
         get { return m_historySettingsGroup.DeletePointTimeStampAndQuality; }
      }

      /// <summary>
      /// Размер файла в мегабайтах (0 - без ограницений)
      /// </summary>
      public int TrendFileSize
      {
         get { return m_historySettingsGroup.TrendFileSize; }
      }

      /// <summary>
      /// Флаг ограничения глубины истории по точкам
      /// </summary>
      public bool ConstrainTrendDepthByPoints
      {
         get { return m_historySettingsGroup.ConstrainTrendDepthByPoints; }
      }

      /// <summary>
      /// Глубина истории в точках
      /// </summary>
      public int TrendDepthInPoints
      {
         get { return m_historySettingsGroup.TrendDepthInPoints; }
      }

      /// <summary>
      /// Флаг ограничения глубины истории по дням
      /// </summary>
      public bool ConstrainTrendDepthByDays
      {
         get { return m_historySettingsGroup.ConstrainTrendDepthByDays; }
      }

      /// <summary>
      /// Глубина истории в днях
      /// </summary>
      public int TrendDepthInDays
      {
         get { return m_historySettingsGroup.TrendDepthInDays; }
      }

      /// <summary>
      /// Интервал периодической докачки в минутах
      /// </summary>
      public int LoadingTimerIntervalInMinutes
      {
         get { return m_historySettingsGroup.LoadingTimerIntervalInMinutes; }
      }

      /// <summary>
      /// Интервал периодической докачки в минутах для резервного сервера
      /// </summary>
      public int ReserveLoadingTimerIntervalInMinutes
      {
         get { return m_historySettingsGroup.ReserveLoadingTimerIntervalInMinutes; }
      }


      /// <summary>
      /// Глубина докачки в днях по умолчанию (ровно стольколго назад будет отставать вермя
      /// при первом запуске проекта)
      /// </summary>
      public int StartLoadingInDays
      {
         get { return m_historySettingsGroup.StartLoadingInDays; }
      }

      /// <summary>
      /// Флаг, определяющий, нужно ли пробовать использовать асинхронный метод
      /// получения истории
      /// </summary>
      public bool TryUseAsyncForLoading
      {
          get { return m_historySettingsGroup.TryUseAsyncForLoading; }
      }

      /// <summary>
      /// Интервал периодической докачки в минутах при ошибке
      /// </summary>
      public int LoadingTimerIntervalInMinutesIfFailed
      {
         get { return m_historySettingsGroup.LoadingTimerIntervalInMinutesIfFailed; }
      }

      /// <summary>
      /// Режим отставания тренда
      /// </summary>
      public DownloadMode StartDownloadMode
      {
         get { return m_historySettingsGroup.StartDownloadMode; }
      }

      /// <summary>
      /// Размер куска докачки в точках
      /// </summary>
      public int LoadingPackageSizeInPoints
      {
         get { return m_historySettingsGroup.LoadingPackageSizeInPoints; }
      }

      /// <summary>
      /// Хранилище исторических данных
      /// </summary>
      public IHistorySettingsGroupStorage HistorySettingsGroupStorage
      {
         get { return m_historySettingsGroup.HistorySettingsGroupStorage; }
      }

      /// <summary>
      /// Резервное Хранилище исторических данных
      /// </summary>
      public IHistorySettingsGroupStorage HistorySettingsGroupReserveStorage
      {
         get { return m_historySettingsGroup.HistorySettingsGroupReserveStorage; }
      }

      /// <summary>
      /// Decides whether OpenStorage and CloseStorage run a second task for the reserve storage,
      /// and whether FlushTimerTick checks free space on the reserve storage.
      /// </summary>
      public bool UseReserveStorage
      {
         get { return m_historySettingsGroup.UseReserveStorage; }
      }

      public bool UseIntervalGenerate
      {
         get { return m_historySettingsGroup.UseIntervalGenerate; }
      }

      public int TypeIntervalGenerate
      {
         get { return m_historySettingsGroup.TypeIntervalGenerate; }
      }

      public int ValueIntervalGenerate
      {
         get { return m_historySettingsGroup.ValueIntervalGenerate; }
      }

      public IntervalTimeUnits UnitIntervalGenerate
      {
         get { return m_historySettingsGroup.UnitIntervalGenerate; }
      }

      public bool CheckHistorySettingsGroup(out string troubleMessage, List<TagMetaData> tagList, Guid projectItemId)
      {
         troubleMessage = String.Empty;

         return true;
      }

      #endregion IHistorySettingsGroup Members

      public bool IsFreeSpace
      {
         // Starts true and is updated on every flush tick from the main storage free-space check.
         get { return m_isFreeSpace; }
      }

      public bool IsFreeSpaceReserve
      {
         // Set false on a flush tick whenever reserve storage is unused or its free-space check
         // fails.
         get { return m_isFreeSpaceReserve; }
      }

      #region IExternalResourcesLoadingController Members

      /// <summary>
      /// Признак текущей догрузки
      /// </summary>
      public bool IsLoading
      {
         get
         {
            HistorySourceRuntime[] sources;
            // The list is copied under its lock and the sources are queried outside it. With no
            // registered sources the result is false.
            lock (m_loadingSources)
            {
               sources = m_loadingSources.ToArray();
            }

            foreach (HistorySourceRuntime source in sources)
            {
               if (source.IsLoading)
               {
                  return true;
               }
            }

            return false;
         }
      }

      /// <summary>
      /// Признак завершения догрузки
      /// </summary>
      public bool IsLoaded
      {
         get
         {
            HistorySourceRuntime[] sources;
            // True when every source reports IsLoaded, so an empty list also gives true.
            lock (m_loadingSources)
            {
               sources = m_loadingSources.ToArray();
            }

            foreach (HistorySourceRuntime source in sources)
            {
               if (!source.IsLoaded)
               {
                  return false;
               }
            }

            return true;
         }
      }

      /// <summary>
      /// Признак ошибки инициализации источника истории или его докачки
      /// </summary>
      public bool IsErrorWhenLoading
      {
         get
         {
            HistorySourceRuntime[] sources;
            lock (m_loadingSources)
            {
               sources = m_loadingSources.ToArray();
            }

            foreach (HistorySourceRuntime source in sources)
            {
               // Also used by the loading tick to decide whether a failure retry pass is due.
               if (source.IsErrorWhenLoading)
               {
                  return true;
               }
            }

            return false;
         }
      }

      /// <summary>
      /// Метод принудительной докачки истории. Вызывается
      /// клиентами для того, чтобы не ждать срабатывания таймера
      /// загрузки истории.
      /// </summary>
      public void LoadData()
      {
         HistorySourceRuntime[] sources;
         lock (m_loadingSources)
         {
            // Calls every source at once, outside the interval checks in OnLoadingTimerThreadTick.
            // Neither m_lastLoadingTime nor m_loadingStatus is changed, so the regular schedule is
            // unaffected.
            sources = m_loadingSources.ToArray();
         }

         foreach (HistorySourceRuntime source in sources)
         {
            source.OnLoadingTimer();
         }
      }

      /// <summary>
      /// Метод прерывания текущей САМОЙ докачки истории(а не сервиса), если она еще не закончилась.
      /// </summary>
      public void CancelLoadingData()
      {
         HistorySourceRuntime[] sources;
         lock (m_loadingSources)
         {
            sources = m_loadingSources.ToArray();
         }

         foreach (HistorySourceRuntime source in sources)
         {
            // Each source is asked to cancel its own load; the loading timer keeps running.
            source.CancelLoading();
         }
      }

      #endregion IExternalResourcesLoadingController Members

      #region IDisposable Members

      public void Dispose()
      {
         // Only the queues and the loading and flush timers are released here. The working-status
         // and interval-generate timers are disposed by StopTimers.
         if (m_tasksQueue != null)
         {
            m_tasksQueue.Dispose();
            m_tasksQueue = null;
         }
         if (m_reserveTasksQueue != null)
         {
            m_reserveTasksQueue.Dispose();
            m_reserveTasksQueue = null;
         }
         DisposeLoadingTimer();
         DisposeFlushTimer();
      }

      #endregion IDisposable Members

      /// <summary>
      /// Метод регистрации источника истории в таймере докачки
      /// </summary>
      /// <param name="historySource">Регистрируемый источник истории</param>
      public void AdviseToLoadingTimer(HistorySourceRuntime historySource)
      {
         lock (m_loadingSources)
         {
            // List.Add accepts duplicates, and a source added twice is called twice per tick.
            // Remove takes out only one occurrence.
            m_loadingSources.Add(historySource);
         }
      }

      /// <summary>
      /// Метод отмены регистрации источника истории в таймере докачки
      /// </summary>
      /// <param name="historySource">Отменяющий регистрацию источник истории</param>
      public void UnadviseFromLoadingTimer(HistorySourceRuntime historySource)
      {
         lock (m_loadingSources)
         {
            m_loadingSources.Remove(historySource);
         }
      }

      /// <summary>
      /// Метод регистрации источника истории в таймере сохранения в файл
      /// </summary>
      /// <param name="historySource">Регистрируемый источник истории</param>
      public void AdviseToFlushingTimer(HistorySourceRuntime historySource)
      {
         // Sources in this list receive OnFlushTimer on each flush tick where the main storage has
         // free space.
         lock (m_flushingSources)
         {
            m_flushingSources.Add(historySource);
         }
      }

      /// <summary>
      /// Метод отмены регистрации источника истории в таймере сохранения в файл
      /// </summary>
      /// <param name="historySource">Отменяющий регистрацию источник истории</param>
      public void UnadviseFromFlushingTimer(HistorySourceRuntime historySource)
      {
         lock (m_flushingSources)
         {
            m_flushingSources.Remove(historySource);
         }
      }

      public void AdviceToIntervalGenerateTimer(HistorySourceRuntime historySourceRuntime)
      {
         lock (m_intervalGeneratingSources)
         {
            // StartTimers only counts this list once, when it runs, so sources must be registered
            // before then for the interval-generate timer to start from there.
            m_intervalGeneratingSources.Add(historySourceRuntime);
         }
      }

      public void UnadviceFromIntervalGenerateTimer(HistorySourceRuntime historySourceRuntime)
      {
         lock (m_intervalGeneratingSources)
         {
            m_intervalGeneratingSources.Remove(historySourceRuntime);
         }
      }



      /// <summary>
      /// Метод запуска таймеров
      /// </summary>
      /// <remarks>
      /// Вызывается объектом, владеющим группой настроек истории,
      /// когда все источники истории в группе были созданы(зарегистрированы).
      /// </remarks>
      public void StartTimers()
      {
         // The loading timer is created only if at least one loading source was registered when
         // this runs.
         bool hasLoadingSources;
         lock (m_loadingSources)
         {
            hasLoadingSources = m_loadingSources.Count > 0;
         }

         if (hasLoadingSources)
         {
            EnsureLoadingTimerCreated();
         }

         // Both timer arguments are FlushPeriod converted to whole milliseconds; for example, a 30
         // second period gives 30000.
         m_flushTimerThread = new TimerThread(((int)FlushPeriod.TotalMilliseconds), ((int)FlushPeriod.TotalMilliseconds),
                                              string.Format("Поток сохранения кеша группы настроек: {0}", Name));
         m_flushTimerThread.Tick += FlushTimerTick;
         m_flushTimerThread.Start();

         // The working-status timer is created before m_loadingStatus is forced true below. Its
         // init also sets the loading and flushing flags true.
         InitWorkingStatusTimer();

         // With no loading sources no loading tick ever reports, so the loading part of the
         // working status is marked healthy here.
         if (!hasLoadingSources)
         {
            m_loadingStatus = true;
         }

         bool needIntervalGenerate = false;
         lock (m_intervalGeneratingSources)
         {
            // Interval generation needs both the group setting and at least one registered source.
            if (UseIntervalGenerate && m_intervalGeneratingSources.Count > 0)
            {
               needIntervalGenerate = true;
            }
         }

         if (needIntervalGenerate)
         {
            InitIntervalGenerateTimer();
         }
      }

      /// <summary>
      /// Метод остановки таймеров
      /// </summary>
      public void StopTimers()
      {
         // Each dispose method checks for null and then clears the field, so calling StopTimers
         // again does nothing more.
         DisposeIntervalGenerateTimer();
         DisposeLoadingTimer();
         DisposeFlushTimer();
         DisposeWorkingStatusTimer();
      }

      /// <summary>
      /// Only AccessMode.Read opens anything; any other mode returns false. Success sets the same
      /// m_isStorageOpen flag that CreateTrend uses for the main storage.
      /// </summary>
      public bool OpenReserveStorageForRead(string storageId, string projectItemFileName, AccessMode accessMode)
      {
         try
         {
            if (accessMode == AccessMode.Read)
            {
               // The three-argument OpenReserveStorage logs and swallows its own exceptions, so a
               // failed reserve open still returns true here.
               OpenReserveStorage(storageId, projectItemFileName, accessMode); 
               m_isStorageOpen = true;
               return true;
            }
         }
         catch (Exception exception)
         {
            HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0,
               string.Format(Strings.HistorySettingsGroupOpenError, Name, exception.Message), exception);
            return false;
         }

         return false;
      }

      /// <summary>
      /// Opens the reserve storage when a valid reserveStoragePath is given or, failing that, when
      /// UseReserveStorage is set. The path is only used for this choice; it is not passed to Open.
      /// </summary>
      private void OpenReserveStorage(string storageId, string projectItemFileName, AccessMode accessMode, string reserveStoragePath)
      {
         try
         {
            if (!string.IsNullOrEmpty(reserveStoragePath) && PathUtilities.IsValidPath(reserveStoragePath))
            {
               HistorySettingsGroupReserveStorage.Open(projectItemFileName, this, ReserveTasksQueue, storageId, accessMode);
            }
            else if (UseReserveStorage)
            {
                  HistorySettingsGroupReserveStorage.Open(projectItemFileName, this, ReserveTasksQueue, storageId, accessMode);
            }
         }
         catch (Exception exception)
         {
            HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0,
               string.Format(Strings.HistorySettingsGroupOpenError, Name, exception.Message), exception);
         }
      }

      public bool OpenStorage(string storageId, string projectItemFileName,  AccessMode accessMode)
      {
         try
         {
            // With trending off, a ReadWrite request reports success without opening anything.
            // m_isStorageOpen stays false, so CreateTrend keeps returning in-memory online trends.
            if (!IsTrendingOn && accessMode == AccessMode.ReadWrite)
            {
               // Если трендинг выключен, с точки зрения дополнительного
               // потока записи, все происходит так, будь-то бы мы открыли
               // примельком на записи.
               return true;
            }

            // A read-only open touches only the main storage and runs on the calling thread.
            if (accessMode == AccessMode.Read)
            {
               HistorySettingsGroupStorage.Open(projectItemFileName, this, TasksQueue, storageId, accessMode);
               m_isStorageOpen = true;
               return true;
            }
            // For ReadWrite, the main storage and, if enabled, the reserve storage open
            // concurrently, and the method waits for both. A main-storage failure surfaces from
            // Task.WaitAll as an AggregateException and makes the method return false. A reserve
            // failure is logged inside OpenReserveStorage and does not.
            if (IsTrendingOn && accessMode == AccessMode.ReadWrite)
            {
               // The array holds one task, or two when reserve storage is used, so WaitAll waits
               // on exactly the tasks started.
               int tasksCount = UseReserveStorage ? 2 : 1;
               var tasks = new Task[tasksCount];

               var taskMain = new Task(() => HistorySettingsGroupStorage.Open(projectItemFileName, this, TasksQueue, storageId, accessMode));
               tasks[0] = taskMain;


               if (tasksCount == 2)
               {
                  var taskReserve = new Task(() => OpenReserveStorage(storageId, projectItemFileName, accessMode));
                  tasks[1] = taskReserve;
               }
               for (int i = 0; i < tasks.Length; i++)
               {
                  Task task = tasks[i];
                  if (task != null) task.Start();
               }

               Task.WaitAll(tasks);
               m_isStorageOpen = true;

               return true;
            }
         }
         catch (Exception exception)
         {
            HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0,
               string.Format(Strings.HistorySettingsGroupOpenError, Name, exception.Message), exception);
            return false;
         }

         // Reached only for an access mode other than Read or ReadWrite.
         return false;
      }

      private void OpenReserveStorage(string storageId, string projectItemFileName, AccessMode accessMode)
      {
         try
         {
            // Exceptions are logged here and not rethrown, so callers cannot tell whether the
            // reserve storage opened.
            HistorySettingsGroupReserveStorage.Open(projectItemFileName, this, ReserveTasksQueue, storageId, accessMode);
         }
         catch (Exception exception)
         {
            HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0,
               string.Format(Strings.HistorySettingsGroupOpenError, Name, exception.Message), exception);
         }
      }

      /// <summary>
      /// Метод закрытия хранилища истории
      /// </summary>
      public void CloseStorage()
      {
         // Without reserve storage the main storage closes synchronously. Otherwise both close in
         // parallel and the method waits for both. There is no catch, so a failing Close reaches
         // the caller, from WaitAll as an AggregateException.
         int tasksCount = UseReserveStorage ? 2 : 1;
         var tasks = new Task[tasksCount];

         if (!UseReserveStorage)
         {
            HistorySettingsGroupStorage.Close();
            return;
         }

         var taskMain = new Task(() => HistorySettingsGroupStorage.Close());
         tasks[0] = taskMain;


         if (tasksCount == 2)
         {
            var taskReserve = new Task(() => HistorySettingsGroupReserveStorage.Close());
            tasks[1] = taskReserve;
         }
         for (int i = 0; i < tasks.Length; i++)
         {
            Task task = tasks[i];
            if (task != null) task.Start();
         }

         Task.WaitAll(tasks);
      }

      public IAttributeValueTrend CreateTrend(string id, Ralvatix.Tools.AttributeValue.TypeCode attributeType)
      {
         // An Undefined attribute type always gets a null trend, whether or not storage is open.
         if (attributeType == Tools.AttributeValue.TypeCode.Undefined)
         {
            return AttributeValueTrendFactory.CreateNullTrend(attributeType);
         }

         if (m_isStorageOpen)
         {
            // With storage open, the trend is a read-write history source inside the main storage.
            return HistorySettingsGroupStorage.OpenHistorySource(id, attributeType, AccessMode.ReadWrite);
         }

         // Without open storage the trend is an in-memory online trend whose size argument is ten
         // times BufferSizeInPoints but at least 1000. For example, 50 gives 1000 and 500 gives
         // 5000.
         return AttributeValueTrendFactory.CreateOnlineTrend(id, Math.Max(BufferSizeInPoints*10, 1000), attributeType);
      }

      public IAttributeValueTrend CreateReserveTrend(string id, Ralvatix.Tools.AttributeValue.TypeCode attributeType)
      {
         if (attributeType == Ralvatix.Tools.AttributeValue.TypeCode.Undefined)
         {
            return AttributeValueTrendFactory.CreateNullTrend(attributeType);
         }
         // The shared m_isStorageOpen flag also decides here; there is no separate open flag for
         // the reserve storage.
         if (!m_isStorageOpen)
         {
            return AttributeValueTrendFactory.CreateOnlineTrend(id, Math.Max(BufferSizeInPoints*10, 1000), attributeType);
         }

         return HistorySettingsGroupReserveStorage.OpenHistorySource(id, attributeType, AccessMode.ReadWrite);
      }

      /// <summary>
      /// Получить статус РС проекта текущего
      /// </summary>
      public ServerStatusEnum ReservationStatus
      {
         get
         {
            // Read anew from Project.Instance on every access, so several reads within one loading
            // tick each query the project again.
            Project project = Project.Instance;
            if (project.IsReservationSupport)
            {
               return project.GetResevationStatus();
            }

            // Undefined is returned when the project does not support reservation, so such a
            // server is treated like a master by the loading tick.
            return ServerStatusEnum.Undefined;
         }
      }

      #region Работа с таймером

      /// <summary>
      /// Метод, вызываемый таймером докачки
      /// </summary>
      /// <param name="sender">Источник события</param>
      /// <param name="e">Параметры события</param>
      private void OnLoadingTimerThreadTick(object sender, EventArgs e)
      {
         // Loading is skipped entirely while the project item exists and is not in the Runtime
         // state.
         if (m_manager.ProjectItem != null && m_manager != null && m_manager.ProjectItem.ProjectItemState != ProjectItemState.Runtime)
         {
            return;
         }

         // Intervals are in minutes. A slave server waits ReserveLoadingTimerIntervalInMinutes
         // between regular loads and a master waits LoadingTimerIntervalInMinutes.
         int timerNextTick = LoadingTimerIntervalInMinutes;

         if (ReservationStatus == ServerStatusEnum.Slave)
         {
            timerNextTick = ReserveLoadingTimerIntervalInMinutes;
         }

         HistorySourceRuntime[] sources;
         lock (m_loadingSources)
         {
            sources = m_loadingSources.ToArray();
         }


         // One timestamp is taken per tick and used for every elapsed-time check and assignment
         // below.
         DateTime now = DateTime.UtcNow;


         // EnsureLoadingTimerCreated resets m_lastLoadingTime to MinValue, so the first tick after
         // timer creation loads every source once, marks loading healthy and returns.
         if (m_lastLoadingTime == DateTime.MinValue)
         {
            HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0, " ReservationStatus" + ReservationStatus);

            if (ReservationStatus != ServerStatusEnum.Slave)
            {
               // Первоначальная выгрузка при старте проекта

               HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0, " Первоначальная выгрузка при старте проекта");

               foreach (var source in sources)
               {
                  source.OnLoadingTimer();
               }
            
               // On a master, both the regular and the failure-retry clocks start from this first
               // load.
               m_lastLoadingIfFailedTime = now;
               m_lastLoadingTime = now;
               m_loadingStatus = true;
               HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0, m_lastLoadingIfFailedTime + " " + m_lastLoadingTime + " " + m_loadingStatus);
            }

            if (ReservationStatus == ServerStatusEnum.Slave)
            {
               // A slave starts only the regular clock; m_lastLoadingIfFailedTime keeps its
               // earlier value.
               m_lastLoadingTime = now;
               foreach (var source in sources)
               {
                  source.OnLoadingTimer();
               }
               m_loadingStatus = true;
            }
            return;
         }

         // Failure retry: only sources reporting an error are reloaded, and only after
         // LoadingTimerIntervalInMinutesIfFailed minutes since the last retry. For example, with 5
         // minutes and a last retry at 10:00, a tick at 10:06 retries. The method does not return
         // afterwards, so the regular check below still runs.
         if (IsErrorWhenLoading)
         {
            if (Math.Abs((now - m_lastLoadingIfFailedTime).TotalMinutes) >= LoadingTimerIntervalInMinutesIfFailed)
            {
               foreach (var source in sources)
               {
                  if (source.IsErrorWhenLoading)
                  {
                     // Докачка при ошибке

                     m_lastLoadingIfFailedTime = now;

                     // Запросить значения
                     source.OnLoadingTimer();
                  }
               }
            }
         }


         // Math.Abs makes a clock moved backwards count too. For example, with a 60 minute
         // interval and a last load at 09:00, a tick at 10:00 reloads every source, and so would
         // one at 08:00.
         if (Math.Abs((now - m_lastLoadingTime).TotalMinutes) >= timerNextTick)
         {
            HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0," Очередной интервал докачки "+ m_lastLoadingTime);
            // Очередной интервал докачки

            m_lastLoadingTime = now;

            // Запросить значения
            foreach (var source in sources)
            {
               source.OnLoadingTimer();
            }

               m_loadingStatus = true;

            return;
         }

         // Between regular loads, a non-slave server keeps calling only the sources that report
         // IsLoadTransaction, once per tick.
         if (ReservationStatus != ServerStatusEnum.Slave)
         {
            HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0, " таймер сработал n-й раз или работает на резервном сервере " + m_lastLoadingTime);
            foreach (var source in sources)
            {
               if (source.IsLoadTransaction)
                  source.OnLoadingTimer();
            }
         }
      }

      /// <summary>
      /// Метод создания и запуска таймера докачки
      /// </summary>
      private void EnsureLoadingTimerCreated()
      {
         // An interval of 0 leaves the group without a loading timer, and loading then happens
         // only through LoadData.
         if (m_historySettingsGroup.LoadingTimerIntervalInMinutes == 0)
         {
            return;
         }

         if (m_loadingTimerThread == null)
         {
            // Double-checked creation under m_syncObject, so concurrent callers create one timer.
            lock (m_syncObject)
            {
               if (m_loadingTimerThread == null)
               {
                  // MinValue makes the next tick take the first-load branch of
                  // OnLoadingTimerThreadTick, overriding the UtcNow the fields were initialized
                  // with.
                  m_lastLoadingTime = DateTime.MinValue;
                  m_lastLoadingIfFailedTime = DateTime.MinValue;
                  // The timer period is IntervalGeneratePeriod (10000 ms), so the tick runs every
                  // ten seconds. The minute-based checks in the tick decide when a load actually
                  // happens.
                  m_loadingTimerThread = new TimerThread(0, IntervalGeneratePeriod, string.Format("Ralvatix.ObjectModel.HistoricalService.TrendIO.TimerThread[{0}]", m_historySettingsGroup.Name));
                  m_loadingTimerThread.Tick += OnLoadingTimerThreadTick;
                  m_loadingTimerThread.Start();
               }
            }
         }
      }

      /// <summary>
      /// Метод, вызываемый таймером сохранения в файл
      /// </summary>
      /// <param name="sender">Источник события</param>
      /// <param name="e">Параметры события</param>
      private void FlushTimerTick(object sender, EventArgs e)
      {
         // Captured before any flag changes so that both free-space checks below get the same
         // previous error flag.
         bool wasLastShowError = m_lastShowErrorInEventLog;
         // The flags passed to TryFreeSpace are set on each tick from the outcome and passed back
         // on the next tick.
         if (FreeSpaceForHistorySourceHelper.TryFreeSpace(HistorySettingsGroupStorage, m_manager, wasLastShowError, m_lastShowWriteSuccessInEventLog))
         {
            m_isFreeSpace = true;
            m_lastShowWriteSuccessInEventLog = false;
            HistorySourceRuntime[] sources;
            lock (m_flushingSources)
            {
               sources = m_flushingSources.ToArray();
            }

            bool isSuccessReserveTry = false;
            // The else branch runs both when reserve storage is not used and when its check fails.
            // In either case m_isFreeSpaceReserve becomes false.
            if (UseReserveStorage && FreeSpaceForHistorySourceHelper.TryFreeSpace(HistorySettingsGroupReserveStorage, m_manager, wasLastShowError, m_lastShowWriteSuccessReserveInEventLog))
            {

               isSuccessReserveTry = true;
               m_lastShowWriteSuccessReserveInEventLog = false;
               m_isFreeSpaceReserve = true;
            }
            else
            {
               m_isFreeSpaceReserve = false;
               m_lastShowErrorInEventLog = false;
               m_lastShowWriteSuccessReserveInEventLog = true;
            }

            foreach (var source in sources)
            {
               // Every flushing source is called, and the flag tells it whether the reserve
               // storage passed its check on this tick.
               source.OnFlushTimer(isSuccessReserveTry);
            }

            // Flushing counts as healthy whenever the main storage passed, even if the reserve
            // check failed.
            m_flushingStatus = true;
            m_lastShowErrorInEventLog = true;
            // When reserve storage is in use but failed its check, the error flag is left false
            // rather than true.
            if (UseReserveStorage && !isSuccessReserveTry)
            {
               m_lastShowErrorInEventLog = false;
               return;
            }
         }
         else
         {
            // With no room on the main storage, no source is flushed and m_flushingStatus becomes
            // false, so the next working-status calculation gives EndWorking.
            m_isFreeSpace = false;
            m_flushingStatus = false;
            m_lastShowErrorInEventLog = false;
            m_lastShowWriteSuccessInEventLog = true;
         }

      }

      /// <summary>
      /// Метод уничтожения таймера, используемого для сохранения истории в файл.
      /// </summary>
      private void DisposeFlushTimer()
      {
         // Checks for null and clears the field, so repeated calls from Dispose and StopTimers do
         // nothing more.
         if (m_flushTimerThread != null)
         {
            m_flushTimerThread.Dispose();
            m_flushTimerThread = null;
         }
      }

      /// <summary>
      /// Метод удаления таймера, используемого для докачки истории
      /// </summary>
      private void DisposeLoadingTimer()
      {
         if (m_loadingTimerThread != null)
         {
            m_loadingTimerThread.Dispose();
            m_loadingTimerThread = null;
         }
      }

      private void DisposeIntervalGenerateTimer()
      {
         // Cleared after disposal so that InitIntervalGenerateTimer can create a new timer.
         if (m_intervalGenerateTimerThread != null)
         {
            m_intervalGenerateTimerThread.Dispose();
            m_intervalGenerateTimerThread = null;
         }
      }

      #endregion Работа с таймером
   }
}
