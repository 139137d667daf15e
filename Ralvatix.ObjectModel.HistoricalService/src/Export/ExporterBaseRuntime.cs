/*
 * Runs one export of historical pen data on a background thread and hands the prepared result to a
 * subclass to save. The export settings are attributes of the "SourceSetup" tag: SetupSourceTag
 * seeds them from the ExporterBase owner when the item is created, the properties read them back,
 * and a write to the "Make" attribute starts a run. StartExport creates a WorkerThread, which
 * builds an ExportState and calls DoExportInternal; that calls PrepareData and then, only if
 * preparation succeeded, SaveData. PrepareData fetches every pen's values in parallel tasks,
 * either as raw changes over a ten-year window or resampled onto fixed time boundaries.
 * m_exportOperation, guarded by m_sync, allows one run at a time, and ExportState carries the
 * results and the shared cancel flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DateTimeTools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.Export
{
    /// <summary>
    /// <para xml:lang="en">Represents an instance of "ExporterBase" object model object.</para>
    /// <para xml:lang="ru">Представляет экземпляр объектной модели "Базовый экспорт".</para>
    /// </summary>
    public abstract class ExporterBaseRuntime : TaggedObjectRuntime
    {
        /// <summary>
        /// Span in years, before or after the start time, that the change-based fetch asks the
        /// archive for.
        /// </summary>
        private const int MaxYearsToExport = 10;
        /// <summary>
        /// Lock object guarding m_exportOperation, which StartExport, StopExport and the worker's
        /// own cleanup all touch from different threads.
        /// </summary>
        private readonly object m_sync = new object();

        /// <summary>
        /// The design-time exporter object this runtime was built from; it supplies the pens, the
        /// full name used in logs and events, and the initial tag values.
        /// </summary>
        private ExporterBase m_owner;
        /// <summary>
        /// The running export worker, or null when idle; a non-null value makes StartExport refuse
        /// a second run.
        /// </summary>
        private WorkerThread m_exportOperation;

        protected ExporterBaseRuntime(TaggedObjectPrimaryTreeNode node) : base(node)
        {
            // A node that is not a TaggedObjectHolderTreeNode fails this cast with
            // InvalidCastException, while a holder storing some other object type gives null and
            // the ArgumentException below.
            var owner = ((TaggedObjectHolderTreeNode)node).StoredObject as ExporterBase;
            if (owner == null)
            {
                throw new ArgumentException(Strings.FailedToGetEporterBase);
            }
            m_owner = owner;
        }

        /// <summary>
        /// <para xml:lang="en">Gets a source fetch technique.</para>
        /// <para xml:lang="ru">Получает технику загрузки.</para>
        /// </summary>
        public ExporterFetchingTechnique FetchingTechnique
        {
            // Each property reads the current tag value on every call and casts the stored integer
            // to the enum, so a change to the tag is seen by the next read.
            get { return ((ExporterFetchingTechnique)GetValue("SourceSetup", "FetchingTechnique").AsInt32); }
        }

        /// <summary>
        /// <para xml:lang="en">Gets an output direction.</para>
        /// <para xml:lang="ru">Получает направление вывода.</para>
        /// </summary>
        public ExporterOutputDirection OutputDirection
        {
            get { return ((ExporterOutputDirection)GetValue("SourceSetup", "OutputDirection").AsInt32); }
        }

        /// <summary>
        /// <para xml:lang="en">Gets a time format.</para>
        /// <para xml:lang="ru">Получает формат отображения времени.</para>
        /// </summary>
        public TrendTimeFormat TimeFormat
        {
            get { return ((TrendTimeFormat)GetValue("SourceSetup", "TimeFormat").AsInt32); }
        }

        /// <summary>
        /// <para xml:lang="en">Gets a time direction.</para>
        /// <para xml:lang="ru">Получает направление времени.</para>
        /// </summary>
        public ExporterFetchMode FetchMode
        {
            get { return ((ExporterFetchMode)GetValue("SourceSetup", "FetchMode").AsInt32); }
        }

        /// <summary>
        /// <para xml:lang="en">Gets a preset time.</para>
        /// <para xml:lang="ru">Получает заданное время.</para>
        /// </summary>
        public DateTime PresetTime
        {
            // PrepareData converts this value with ToUniversalTime and drops its milliseconds
            // before using it as the start of a preset-mode export.
            get { return (GetValue("SourceSetup", "PresetTime").AsDateTime); }
        }

        /// <summary>
        /// <para xml:lang="en">Gets a time direction.</para>
        /// <para xml:lang="ru">Получает направление времени.</para>
        /// </summary>
        public ExporterTimeDirection TimeDirection
        {
            get { return ((ExporterTimeDirection)GetValue("SourceSetup", "TimeDirection").AsInt32); }
        }

        /// <summary>
        /// <para xml:lang="en">Gets a fetch step.</para>
        /// <para xml:lang="ru">Получает шаг дискретизации.</para>
        /// </summary>
        public int FetchStep
        {
            // Multiplied by the row count in GetTimeInterval to size the window; for the interval
            // technique it is also the width of each resampling interval.
            get { return (GetValue("SourceSetup", "FetchStep").AsInt32); }
        }

        /// <summary>
        /// <para xml:lang="en">Gets a fetch step unit.</para>
        /// <para xml:lang="ru">Получает интервал дискретизации.</para>
        /// </summary>
        public DateTimeUnit FetchStepUnit
        {
            get { return ((DateTimeUnit)GetValue("SourceSetup", "FetchStepUnit").AsInt32); }
        }

        /// <summary>
        /// <para xml:lang="en">Gets a Max Fetch Row Count.</para>
        /// <para xml:lang="ru">Получает макс количество строк для выгрузки за один раз.</para>
        /// </summary>
        public int MaxFetchRowCount
        {
            // Below 1, PrepareData logs that there is nothing to export and returns false.
            get { return (GetValue("SourceSetup", "MaxFetchRowCount").AsInt32); }
        }

        /// <summary>
        /// <para xml:lang="en">Gets send a messages to event log.</para>
        /// <para xml:lang="ru">Получает отсылку сообщений в журнал событий.</para>
        /// </summary>
        public bool IsSendMessageToEventLog
        {
            get { return (GetValue("SourceSetup", "IsSendMessageToEventLog").AsBoolean); }
        }

        /// <summary>
        /// <para xml:lang="en">Gets a mark the brackets quality.</para>
        /// <para xml:lang="ru">Получает значение,указывающее,выводить ли качество скобках.</para>
        /// </summary>
        public bool OuttypeQuality
        {
            get { return (GetValue("SourceSetup", "OuttypeQuality").AsBoolean); }
        }

        /// <summary>
        /// <para xml:lang="en">Get a setup value of finding of a point in the interval if there are few points.</para>
        /// <para xml:lang="ru">Получает настройку нахождения точки в интервале если точек несколько.</para>
        /// </summary>
        public PointInIntervalIfMany PointInIntervalIfMany
        {
            // In the interval technique PrepareData copies this and PointInIntervalIfNone onto
            // every pen before fetching, so all pens resample the same way.
            get { return ((PointInIntervalIfMany)GetValue("SourceSetup", "PointInIntervalIfMany").AsInt32); }
        }

        /// <summary>
        /// <para xml:lang="en">Get a setup value of finding of a point in the interval if there are no point.</para>
        /// <para xml:lang="ru">Получает настройку нахождения точки в интервале если там нет точки.</para>
        /// </summary>
        public PointInIntervalIfNone PointInIntervalIfNone
        {
            get { return ((PointInIntervalIfNone)GetValue("SourceSetup", "PointInIntervalIfNone").AsInt32); }
        }

        /// <summary>
        /// <para xml:lang="en">Gets NoData value.</para>
        /// <para xml:lang="ru">Зачения NoData.</para>
        /// </summary>
        public ExporterNoDataValue NoDataValue
        {
            get { return ((ExporterNoDataValue)GetValue("SourceSetup", "NoDataValue").AsInt32); }
        }

        /// <summary>
        /// <para xml:lang="en">Save a append exporter data.</para>
        /// <para xml:lang="ru">Сохраняет добавочные данные.</para>
        /// </summary>
        /// <param name="state">State data.</param>
        protected abstract void SaveData(ExportState state);    

        /// <summary>
        /// <para xml:lang="en">Create a source state.</para>
        /// <para xml:lang="ru">Создать состояние источника.</para>
        /// </summary>
        /// <returns><para xml:lang="en">Returns a source state.</para>
        /// <para xml:lang="ru">Возвращает состояние источника.</para></returns>
        protected virtual ExportState CreateState()
        {
            // The state is tagged with the owner's full name and takes OuttypeQuality from the tag
            // at the moment the worker is constructed.
            return new ExportState(m_owner.FullName) { OuttypeQuality = OuttypeQuality };
        }


        /// <summary>
        /// <para xml:lang="en">Prepare data from archive.</para>
        /// <para xml:lang="ru">Подготовить данные из архива.</para>
        /// </summary>
        /// <param name="state">State data.</param>
        /// <returns><para xml:lang="en">Returns the results of the preparation.</para>
        /// <para xml:lang="ru">Возвращает результаты подготовки.</para></returns>
        protected virtual bool PrepareData(ExportState state)
        {
            // These settings are copied into locals once, so the checks and calls below all use
            // the same value for each of them.
            var maxFetchRowCount = MaxFetchRowCount;
            var fetchStep = FetchStep;
            var fetchStepUnit = FetchStepUnit;
            var outputDirection = OutputDirection;
            var fetchingTechnique = FetchingTechnique;
            
            // With no rows to fetch or no pens, the run ends here; DoExportInternal then sends the
            // canceled-or-no-data message instead of saving.
            if (maxFetchRowCount < 1 || m_owner.Pens.Count < 1)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0, Strings.NothingToExport.Format(m_owner.FullName));
                return false;
            }

            DateTime currentTime;
            var timeDirection = ExporterTimeDirection.ToPast;

            // Real-time mode starts at the current UTC time and always fetches into the past;
            // preset mode starts at PresetTime and uses the configured TimeDirection.
            if (FetchMode == ExporterFetchMode.RealTime)
            {
                currentTime = DateTime.UtcNow;
                // Dropping the milliseconds puts the start time on a whole second; for example,
                // 12:00:07.350 becomes 12:00:07.000.
                currentTime = currentTime.AddMilliseconds(-currentTime.Millisecond);
            }
            else
            {
                currentTime = PresetTime.ToUniversalTime();
                currentTime = currentTime.AddMilliseconds(-currentTime.Millisecond);
                timeDirection = TimeDirection;
            }


            DateTime upperTime;
            DateTime lowerTime;

            // The window computed here is used only to size the progress bar; the two fetch
            // methods work out their own ranges from currentTime.
            GetTimeInterval(timeDirection, currentTime, fetchStep, fetchStepUnit, maxFetchRowCount, out upperTime, out lowerTime);

            // задаем размер прогрессбара
            int correctsteps = 0;
            foreach (ExporterPenInfo pen in m_owner.Pens)
            {
                // Each pen estimates how many points it will return between the bounds, and the
                // sum is the total amount of work.
                correctsteps += pen.ExpectedFetchCount(lowerTime, upperTime, fetchStep);
            }
            // Progress is counted in hundreds through integer division, so an expected 250 points
            // gives 2 steps and anything under 100 gives 0.
            state.CorrectSteps(correctsteps/100);
            
            var pens = m_owner.Pens;

            if (fetchingTechnique == ExporterFetchingTechnique.Changing)
            {
                return PrepareDataByChange(state, pens, currentTime, timeDirection, outputDirection, maxFetchRowCount);
            }

            if (fetchingTechnique == ExporterFetchingTechnique.Interval)
            {
                foreach (var pen in pens)
                {
                    pen.PointInIntervalIfMany = PointInIntervalIfMany;
                    pen.PointInIntervalIfNone = PointInIntervalIfNone;
                }
                return PrepareDataByInterval(state, pens, currentTime, timeDirection, outputDirection, fetchStep, fetchStepUnit, maxFetchRowCount);
            }
            // A fetching technique other than Changing or Interval prepares nothing, and the run
            // ends as if there were no data.
            return false;
        }

        /// <summary>
        /// <para xml:lang="en">Prepare data from archive.</para>
        /// <para xml:lang="ru">Подготовить данные из архива.</para>
        /// </summary>
        /// <param name="state">State data.</param>
        /// <param name="pens">Structure of pen info.</param>
        /// <param name="startFetchingTime">Start fetching time.</param>
        /// <param name="timeDirection">Time Direction.</param>
        /// <param name="outputDirection">Output Direction.</param>
        /// <param name="fetchStep">Fetch step.</param>
        /// <param name="fetchStepUnit">Fetch step unit.</param>
        /// <param name="maxFetchRowCount">Max fetch row count.</param>
        private bool PrepareDataByInterval(ExportState state, List<ExporterPenInfo> pens, DateTime startFetchingTime, ExporterTimeDirection timeDirection, ExporterOutputDirection outputDirection, 
            int fetchStep, DateTimeUnit fetchStepUnit, int maxFetchRowCount)
        {
            int retries = 0;

            try
            {
                // The loop makes up to three passes. The first two call the internal method, and a
                // HistoryOperationException makes it wait five seconds and try again. The third
                // pass only sets IsCancel, so after two failed attempts the method returns false
                // with the state cancelled. Any other exception reaches the outer handler, which
                // also cancels and logs it.
                for (int retry = 0; retry < 3; ++retry)
                {
                    retries++;

                    if (retries < 3)
                    {
                        try
                        {
                            return PrepareDataByIntervalInternal(state, pens, startFetchingTime, timeDirection, outputDirection, fetchStep, fetchStepUnit, maxFetchRowCount);
                        }
                        catch (HistoryOperationException)
                        {
                            Thread.Sleep(5000);
                            continue;
                        }
                    }

                    state.IsCancel = true;
                }
            }
            catch (Exception exception)
            {
                state.IsCancel = true;
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, exception);
            }
            return false;
        }

        /// <summary>
        /// Rounds timeNow down according to the step unit. Second steps over 30 are cut to the
        /// whole minute and shorter ones to the whole second. Milliseconds are cut to the whole
        /// second, and minute or larger units lose only their seconds. Any other unit returns
        /// default(DateTime). For example, 12:34:56.789 with a 45-second step gives 12:34:00.000.
        /// </summary>
        private DateTime GetStartFetchingTime(DateTime timeNow)
        {
            DateTime startFetchingTime = new DateTime();
            if (FetchStepUnit == DateTimeUnit.Second)
            {
                if (FetchStep > 30)
                {
                    startFetchingTime = timeNow.AddSeconds(-timeNow.Second);
                    // The milliseconds are taken from timeNow because the previous line changed
                    // only the seconds, so both readings agree.
                    startFetchingTime = startFetchingTime.AddMilliseconds(-timeNow.Millisecond);
                }
                else
                {
                    startFetchingTime = timeNow.AddMilliseconds(-timeNow.Millisecond);
                }
            }
            if (FetchStepUnit == DateTimeUnit.Millisecond)
            {
                startFetchingTime = timeNow.AddMilliseconds(-timeNow.Millisecond);
            }
            if (FetchStepUnit == DateTimeUnit.Year || FetchStepUnit == DateTimeUnit.Month || 
                FetchStepUnit == DateTimeUnit.Week || FetchStepUnit == DateTimeUnit.Day ||
                FetchStepUnit == DateTimeUnit.Hour ||  FetchStepUnit == DateTimeUnit.Minute)
            {
                // Only the seconds are removed here, so any milliseconds in timeNow remain in the
                // result.
                startFetchingTime = timeNow.AddSeconds(-timeNow.Second);
            }
            return startFetchingTime;
        }
       
        /// <summary>
        /// <para xml:lang="en">Send a message.</para>
        /// <para xml:lang="ru">Отправить сообщение.</para>
        /// </summary>
        /// <param name="message">Message.</param>
        protected void SendMessage(string message)
        {
            // A failure to raise the event is logged rather than thrown, so a broken alarm service
            // does not stop an export.
            try
            {
                AlarmServiceHelper.SendSimpleEvent(m_owner, m_owner.FullName, 2, 1, message);
            }
            catch (Exception exception)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, exception);
            }
        }

        /// <summary>
        /// On Creating the SourceSetup tag is filled from the owner; on Clearing a running export
        /// is cancelled and waited for, so it does not outlive the item.
        /// </summary>
        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            base.OnDesignModeChanging(state);
            if (state == ProjectItemState.Creating)
            {
                // init exporter tag fields
                SetupSourceTag();
            }
            else if (state == ProjectItemState.Clearing)
            {
                StopExport();
            }            
        }

        /// <summary>
        /// Writing SourceSetup.Make is the trigger for a run: StartExport is called before the base
        /// handler stores the new value.
        /// </summary>
        protected override void OnAttributeValueSetting(string tagName, string attributeName, AttributeValue value)
        {
            if (string.Equals(tagName, "SourceSetup") && string.Equals(attributeName, "Make"))
            {
                StartExport();
                ExportersHistoryLog.Trace.TraceData(TraceEventType.Information, 0, string.Format("StartExporter {0}", m_owner.FullName));
            }
            base.OnAttributeValueSetting(tagName, attributeName, value);
        }

        /// <summary>
        /// Copies every setting from the design-time owner into the SourceSetup tag, with Make set
        /// to false, so the property getters have values to read. Each call passes false as the
        /// last argument, the same flag the worker uses when it resets Make after a run.
        /// </summary>
        private void SetupSourceTag()
        {
            SetValueInternal("SourceSetup", "Make", new AttributeValue(false), false);            
            SetValueInternal("SourceSetup", "FetchingTechnique", new AttributeValue(m_owner.FetchingTechnique), false);
            SetValueInternal("SourceSetup", "OutputDirection", new AttributeValue(m_owner.OutputDirection), false);
            SetValueInternal("SourceSetup", "TimeFormat", new AttributeValue(m_owner.TimeFormat), false);
            SetValueInternal("SourceSetup", "FetchMode", new AttributeValue(m_owner.FetchMode), false);
            SetValueInternal("SourceSetup", "PresetTime", new AttributeValue(m_owner.PresetTime), false);
            SetValueInternal("SourceSetup", "TimeDirection", new AttributeValue(m_owner.TimeDirection), false);
            SetValueInternal("SourceSetup", "FetchStep", new AttributeValue(m_owner.FetchStep), false);
            SetValueInternal("SourceSetup", "FetchStepUnit", new AttributeValue(m_owner.FetchStepUnit), false);
            SetValueInternal("SourceSetup", "MaxFetchRowCount", new AttributeValue(m_owner.MaxFetchRowCount), false);
            SetValueInternal("SourceSetup", "IsSendMessageToEventLog", new AttributeValue(m_owner.IsSendMessageToEventLog), false);
            SetValueInternal("SourceSetup", "OuttypeQuality", new AttributeValue(m_owner.OuttypeQuality), false);
            SetValueInternal("SourceSetup", "PointInIntervalIfMany", new AttributeValue(m_owner.PointInIntervalIfMany), false);
            SetValueInternal("SourceSetup", "PointInIntervalIfNone", new AttributeValue(m_owner.PointInIntervalIfNone), false);
            SetValueInternal("SourceSetup", "NoDataValue", new AttributeValue(m_owner.NoDataValue), false);
        }

        private void StartExport()
        {
            // The warning is the default, and it is cleared only when this call actually tries to
            // start a worker. If an operation is already running, no worker is built and the busy
            // warning is logged after the lock is released.
            var isWarning = true;
            lock (m_sync)
            {
                if (m_exportOperation == null)
                {
                    try
                    {
                        isWarning = false;
                        // The worker builds its ExportState in its constructor, so CreateState
                        // runs here, while the lock is held.
                        m_exportOperation = new WorkerThread(this);
                        var isVisibleProgress = m_owner.IsVisibleProgress;
                        m_exportOperation.Start(isVisibleProgress);
                    }
                    catch (Exception exception)
                    {
                        HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, exception);
                    }
                }
            }
            if (isWarning)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0, Strings.CannotStartExportBusy.Format(m_owner.FullName));
            }
        }

        /// <summary>
        /// The field is taken and cleared under the lock, but Cancel runs outside it. Cancel joins
        /// the worker thread, and that thread's DoExportInternal takes m_sync in its finally block,
        /// so joining while holding the lock would never return.
        /// </summary>
        private void StopExport()
        {
            WorkerThread operation;
            lock (m_sync)
            {
                operation = m_exportOperation;
                m_exportOperation = null;
            }

            try
            {
                operation?.Cancel();
            }
            catch (Exception exception)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, exception);
            }
        }

        /// <summary>
        /// Owns one export run: a dedicated thread plus the ExportState that the preparation and
        /// the subclass's SaveData share. Each instance is started once; StartExport creates a new
        /// one for every run.
        /// </summary>
        private class WorkerThread
        {
            private readonly ExporterBaseRuntime m_owner;
            private readonly Thread m_thread;
            private readonly ExportState m_state;

            public WorkerThread(ExporterBaseRuntime owner)
            {
                m_owner = owner;
                m_thread = new Thread(DoWork);
                m_state = owner.CreateState();
            }

            /// <summary>
            /// The visibility flag is stored in the state before the thread starts, so it is set
            /// before DoWork calls StartProgress.
            /// </summary>
            public void Start(bool isVisibleProgress)
            {
                m_state.IsVisibleProgress = isVisibleProgress;
                m_thread.Start();
            }

            /// <summary>
            /// Cancellation is cooperative: it raises the state's IsCancel flag, which the pen
            /// tasks and preparation steps check, and then blocks until the thread finishes.
            /// </summary>
            public void Cancel()
            {
                m_state.IsCancel = true;
                m_thread.Join();
            }

            /// <summary>
            /// Thread body. It applies the host's language settings to the thread, brackets the run
            /// with StartProgress and StopProgress, and logs any exception instead of letting it
            /// end the process.
            /// </summary>
            private void DoWork()
            {
                HostConfiguration.Instance.ApplyLanguageToThread();
                m_state.StartProgress();
                try
                {
                    m_owner.DoExportInternal(m_state);
                }
                catch (Exception exception)
                {
                    HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, exception);
                }
                finally
                {
                    m_state.StopProgress();

                    try
                    {
                        // Resetting Make to false marks the end of the run on the tag, whether the
                        // export succeeded, failed or was cancelled; a failure of this write is
                        // only logged.
                        m_owner.SetValueInternal("SourceSetup", "Make", new AttributeValue(false), false);
                    }
                    catch (Exception exception)
                    {
                        HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, exception);
                    }
                }
            }
        }

        /// <summary>
        /// Runs preparation and then saving, logging the time each takes. SaveData is called only
        /// when PrepareData returned true; otherwise the canceled-or-no-data message is sent.
        /// </summary>
        private void DoExportInternal(ExportState state)
        {
            try
            {
                ExportersHistoryLog.Trace.TraceData(TraceEventType.Information, 0, "Запущен процесс экспортирования");

                if (IsSendMessageToEventLog)
                {
                    // This message is sent only when IsSendMessageToEventLog is set, while the
                    // failure message below is always sent.
                    SendMessage(Strings.ExportStarted);
                }
                var stopWatch = new Stopwatch();
                stopWatch.Start();
                bool preparationResult = PrepareData(state);
                stopWatch.Stop();
                ExportersHistoryLog.Trace.TraceData(TraceEventType.Information, 0,
                    "Подготовка данных для экспорта:" + stopWatch.ElapsedMilliseconds + "мс");

                if (preparationResult)
                {
                    stopWatch.Reset();
                    stopWatch.Start();
                    SaveData(state);
                    stopWatch.Stop();
                    ExportersHistoryLog.Trace.TraceData(TraceEventType.Information, 0,
                        "Сохранение файла экспорта:" + stopWatch.ElapsedMilliseconds + "мс");
                }
                else
                {
                    SendMessage(Strings.ExportCanceledorNothingData);
                }
            }
            finally
            {
                // Clearing the field in finally lets a new StartExport begin once this run ends,
                // even if preparation or saving threw.
                lock (m_sync)
                {
                    m_exportOperation = null;
                }
            }
        }

        /// <summary>
        /// Computes the fetch window from the start time, using step = fetchStep × (rows − 1), so
        /// that the rows land on both ends. For example, 5-minute steps and 100 rows give step =
        /// 495. ToPast then yields [current − 495 min, current] and ToFuture yields [current,
        /// current + 495 min]. Weeks are converted to 7-day multiples. A direction other than these
        /// two, or a unit that is not listed, leaves the affected bound at default(DateTime).
        /// </summary>
        private static void GetTimeInterval(ExporterTimeDirection timeDirection, DateTime currentTime, int fetchStep,
            DateTimeUnit fetchStepUnit, int maxFetchRowCount, out DateTime upperTime, out DateTime lowerTime)
        {
            upperTime = default(DateTime);
            lowerTime = default(DateTime);
            var step = fetchStep*(maxFetchRowCount - 1);
            if (timeDirection == ExporterTimeDirection.ToFuture)
            {
                lowerTime = currentTime;
                switch (fetchStepUnit)
                {
                    case DateTimeUnit.Second:
                        upperTime = currentTime.AddSeconds(step);
                        break;
                    case DateTimeUnit.Millisecond:
                        upperTime = currentTime.AddMilliseconds(step);
                        break;
                    case DateTimeUnit.Minute:
                        upperTime = currentTime.AddMinutes(step);
                        break;
                    case DateTimeUnit.Hour:
                        upperTime = currentTime.AddHours(step);
                        break;
                    case DateTimeUnit.Day:
                        upperTime = currentTime.AddDays(step);
                        break;
                    case DateTimeUnit.Week:
                        upperTime = currentTime.AddDays(7*step);
                        break;
                    case DateTimeUnit.Month:
                        upperTime = currentTime.AddMonths(step);
                        break;
                    case DateTimeUnit.Year:
                        upperTime = currentTime.AddYears(step);
                        break;
                }
            }
            if (timeDirection == ExporterTimeDirection.ToPast)
            {
                switch (fetchStepUnit)
                {
                    case DateTimeUnit.Second:
                        lowerTime = currentTime.AddSeconds(-step);
                        break;
                    case DateTimeUnit.Millisecond:
                        lowerTime = currentTime.AddMilliseconds(-step);
                        break;
                    case DateTimeUnit.Minute:
                        lowerTime = currentTime.AddMinutes(-step);
                        break;
                    case DateTimeUnit.Hour:
                        lowerTime = currentTime.AddHours(-step);
                        break;
                    case DateTimeUnit.Day:
                        lowerTime = currentTime.AddDays(-step);
                        break;
                    case DateTimeUnit.Week:
                        lowerTime = currentTime.AddDays(-7*step);
                        break;
                    case DateTimeUnit.Month:
                        lowerTime = currentTime.AddMonths(-step);
                        break;
                    case DateTimeUnit.Year:
                        lowerTime = currentTime.AddYears(-step);
                        break;
                }
                upperTime = currentTime;
            }
        }

        #region Changing

        /// <summary>
        /// Same retry scheme as PrepareDataByInterval: two attempts five seconds apart, then
        /// IsCancel is set and false is returned. It also accepts an AggregateException that wraps
        /// a HistoryOperationException.
        /// </summary>
        private static bool PrepareDataByChange(ExportState state, IEnumerable<ExporterPenInfo> pens, DateTime currentTime,
            ExporterTimeDirection timeDirection, ExporterOutputDirection outputDirection, int maxFetchRowCount)
        {
            int retries = 0;

            try
            {
                for (int retry = 0; retry < 3; ++retry)
                {
                    retries++;

                    if (retries < 3)
                    {
                        try
                        {
                            return PrepareDataByChangeInternal(state, pens, currentTime, timeDirection, outputDirection, maxFetchRowCount);
                        }
                        catch (AggregateException aggregate) when (aggregate.Flatten().InnerExceptions.Any(inner => inner is HistoryOperationException))
                        {
                            Thread.Sleep(5000);
                            continue;
                        }
                        catch (HistoryOperationException)
                        {
                            Thread.Sleep(5000);
                            continue;
                        }
                    }
                    state.IsCancel = true;
                }
            }
            catch (Exception exception)
            {
                state.IsCancel = true;
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, exception);
            }
            return false;
        }

        private static bool PrepareDataByChangeInternal(ExportState state, IEnumerable<ExporterPenInfo> pens, DateTime currentTime,
            ExporterTimeDirection timeDirection, ExporterOutputDirection outputDirection, int maxFetchRowCount)
        {
            DateTime lowerTime;
            DateTime upperTime;
            // No row-based window is computed here: the archive is asked for the whole
            // MaxYearsToExport span on the requested side of the start time, and maxFetchRowCount
            // is left to each pen to apply.
            if (timeDirection == ExporterTimeDirection.ToFuture)
            {
                lowerTime = currentTime;
                upperTime = currentTime.AddYears(MaxYearsToExport);
            }
            else
            {
                lowerTime = currentTime.AddYears(-MaxYearsToExport);
                upperTime = currentTime;
            }


            ExportersHistoryLog.Trace.TraceInformation("Запрос данных для экспорта по изменению");
            List<ExporterPenInfo> presets = pens.ToList();
            // The pens are copied into a list before the tasks are built; presets keeps the order
            // that ReverseData later walks.
            List<ExporterPenInfo> penCopy = new List<ExporterPenInfo>(presets.ToList());

            Task[] tasks = new Task[penCopy.Count];
            int taskLastIndex = 0;
            for (int i = 0; i < penCopy.Count; ++i)
            {
                // Each loop pass declares a fresh local, so every lambda captures its own pen
                // rather than the last one.
                var pen = penCopy[i];
                var task = new Task(() => PenUpdateRealData(pen, state, timeDirection, lowerTime, upperTime, maxFetchRowCount));
                tasks[i] = task;
                taskLastIndex++;
            }

            // All tasks are created before any is started; the array holds exactly one task per
            // pen.
            for (int i = 0; i < taskLastIndex; ++i)
            {
                var task = tasks[i];
                task?.Start();
            }

            // All pens are fetched in parallel. WaitAll rethrows a task fault as
            // AggregateException. PrepareDataByChange retries when it wraps a
            // HistoryOperationException and otherwise turns it into a cancel.
            Task.WaitAll(tasks);
            
            // A pen task returns early once IsCancel is set, so a cancelled run may hold partial
            // data and must not be saved.
            if (state.IsCancel)
            {
                return false;
            }

            // Both halves of this condition require BottomUp output, so the fetched values are
            // reversed whenever the output is BottomUp, whatever the time direction.
            if ((timeDirection == ExporterTimeDirection.ToPast && outputDirection == ExporterOutputDirection.BottomUp) ||
                (timeDirection == ExporterTimeDirection.ToFuture && outputDirection == ExporterOutputDirection.BottomUp))
            {
                ReverseData(state, presets);
            }
            return true;
        }

        /// <summary>
        /// Body of one pen's task in the change technique. It skips the work once the run is
        /// cancelled, names the pen in the progress text and lets the pen store its own values in
        /// the state, logging the time taken.
        /// </summary>
        private static void PenUpdateRealData(ExporterPenInfo penInfo, ExportState state, ExporterTimeDirection timeDirection,
            DateTime lowerTime, DateTime upperTime, int maxFetchRowCount)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Reset();
            stopWatch.Start();
            if (state.IsCancel)
            {
                return;
            }
            state.SetOperationName(Strings.PreparePen + penInfo.Source.Binding);
            penInfo.UpdateRealData(state, timeDirection, lowerTime, upperTime, maxFetchRowCount);
            stopWatch.Stop();
            ExportersHistoryLog.Trace.TraceData(TraceEventType.Information, 0, "Запрос данных пера:" + penInfo.FullName + "  " + stopWatch.ElapsedMilliseconds + "мс");
        }
        /// <summary>
        /// Converts the times of the first fetchCount values to local time; fetchCount must not
        /// exceed values.Count, or the indexer throws.
        /// </summary>
        private static DateTime[] GetTimeData(int fetchCount, IList<TrendValue> values)
        {
            var timeData = new DateTime[fetchCount];
            for (int i = 0; i < fetchCount; i++)
            {
                timeData[i] = values[i].Time.ToLocalTime();
            }
            return timeData;
        }
        /// <summary>
        /// Binary search over values, which must be sorted by ascending Time. It returns the exact
        /// match or, if there is none, the last point before time, and null when every point is
        /// later or the list is empty. For example, with times 10, 20 and 30, asking for 25 ends
        /// with max = 1 and returns the point at 20.
        /// </summary>
        private static TrendValue GetNearestPoint(IList<TrendValue> values, DateTime time)
        {
            int min = 0;
            int max = values.Count - 1;

            while (min <= max)
            {
                int i = (min + ((max - min) >> 1));
                var value = values[i];
                int index = DateTime.Compare(value.Time, time);
                if (index == 0)
                {
                    return value;
                }
                if (index < 0)
                {
                    min = i + 1;
                }
                else
                {
                    max = i - 1;
                }
            }
            var previousIndex = max;
            if (previousIndex >= 0)
                return values[previousIndex];

            return null;
        }
        /// <summary>
        /// Reverses every pen's values and, in place, the shared TimeData column, so that each row
        /// still pairs a time with its values after the order is flipped.
        /// </summary>
        private static void ReverseData(ExportState state, IEnumerable<ExporterPenInfo> pens)
        {
            state.SetOperationName(Strings.DirectionData);
            foreach (var pen in pens)
            {
                var oldValues = state.GetTrendValues(pen).ToArray();
                Array.Reverse(oldValues);
                state.SetTrendValues(pen, new List<TrendValue>(oldValues));
            }
            // TimeData is reversed only when present; in the change technique it may not have been
            // filled.
            if (state.TimeData != null && state.TimeData.Length != 0)
            {
                Array.Reverse(state.TimeData);
            }
        }
        /// <summary>
        /// Stores the pen's finished value list in the state, replacing whatever the pen held
        /// before.
        /// </summary>
        private static void AddPoints(ExporterPenInfo penInfo, ExportState state, List<TrendValue> newValues)
        {
            state.SetTrendValues(penInfo, newValues);
        }

        #endregion

        #region interval

        private static bool PrepareDataByIntervalInternal(ExportState state, List<ExporterPenInfo> pens, DateTime currentTime,
            ExporterTimeDirection timeDirection, ExporterOutputDirection outputDirection,
            int fetchStep, DateTimeUnit fetchStepUnit, int maxFetchRowCount)
        {
            // The cancel flag is checked before and after building the boundaries, so a run
            // cancelled during the five-second retry wait ends without fetching.
            if (state.IsCancel)
            {
                return false;
            }

            DateTime upperTime;
            DateTime lowerTime;
            GetTimeInterval(timeDirection, currentTime, fetchStep, fetchStepUnit, maxFetchRowCount,
                out upperTime, out lowerTime);
            // The boundaries come from a DateTimeInterval built from rows × step and from the step
            // itself, both in the fetch unit, and split with upperTime as the reference point in
            // the local time zone.
            var timeInterval = new DateTimeInterval(
                                                    (maxFetchRowCount*fetchStep),
                                                    fetchStepUnit,
                                                    DateTimeRounding.None,
                                                    fetchStep,
                                                    fetchStepUnit);
            var timeData = new List<DateTime>(timeInterval.GetSplittedInterval(upperTime, false, TimeZone.CurrentTimeZone));
            // The fetch starts one step before the window, or one unit when the step is 0 or 1.
            // That way the archive query also covers values older than the first boundary, which
            // GetValue and the Previuos fill can use for the first interval.
            int temp = 1;
            if (fetchStep > 1)
            {
                temp = fetchStep;
            }
            switch (fetchStepUnit)
            {
                case DateTimeUnit.Second:
                    lowerTime = lowerTime.AddSeconds(-1 * temp);
                    break;
                case DateTimeUnit.Millisecond:
                    lowerTime = lowerTime.AddMilliseconds(-1 * temp);
                    break;
                case DateTimeUnit.Minute:
                    lowerTime = lowerTime.AddMinutes(-1 * temp);
                    break;
                case DateTimeUnit.Hour:
                    lowerTime = lowerTime.AddHours(-1 * temp);
                    break;
                case DateTimeUnit.Day:
                    lowerTime = lowerTime.AddDays(-1 * temp);
                    break;
                case DateTimeUnit.Week:
                    lowerTime = lowerTime.AddDays(-7 * temp);
                    break;
                case DateTimeUnit.Month:
                    lowerTime = lowerTime.AddMonths(-1 * temp);
                    break;
                case DateTimeUnit.Year:
                    lowerTime = lowerTime.AddYears(-1 * temp);
                    break;
            }
            if (state.IsCancel)
            {
                return false;
            }
            if (timeData.Count > 0)
            {
                var stopWatch = new Stopwatch();
                // Counts, for each boundary, how many pens had no value in the interval ending
                // there. Every key is added up front, so the pen tasks only increment existing
                // entries; a duplicate boundary would make Add throw.
                var emptyIntervalsDic = new Dictionary<DateTime, int>();
                foreach (var time in timeData)
                {
                    emptyIntervalsDic.Add(time, 0);
                }


                var presets = new List<ExporterPenInfo>(pens.ToList().ToList());

                Task[] tasks = new Task[presets.Count];
                int taskLastIndex = 0;
                for (int i = 0; i < presets.Count; ++i)
                {
                    var pen = presets[i];
                    // Each task resamples one pen onto the same boundaries and updates the shared
                    // counter dictionary.
                    var task = new Task(() => UpdateIntervalData(pen, state, timeDirection, lowerTime, upperTime, timeData, emptyIntervalsDic));
                    tasks[i] = task;
                    taskLastIndex++;
                }

                state.SetOperationName(Strings.PreparePens);

                for (int i = 0; i < taskLastIndex; ++i)
                {
                    var task = tasks[i];
                    task?.Start();
                }

                Task.WaitAll(tasks);
                

                if (state.IsCancel)
                {
                    return false;
                }
                if (timeData.Count > 0)
                {
                    // Each value stands for the interval ending at its boundary, so n boundaries
                    // give n − 1 values; removing the first boundary lines the time column up with
                    // the values.
                    timeData.RemoveAt(0);
                    // PrepareData copied the same none-handling mode to every pen, so the first
                    // pen's setting stands for all. In None mode a boundary is dropped only when
                    // all pens reported it empty.
                    if (pens.Count > 0 && ((int)pens[0].PointInIntervalIfNone == (int)PointInIntervalIfNone.None))
                    {
                        foreach (var pair in emptyIntervalsDic)
                        {
                            if (pair.Value == pens.Count)
                            {
                                timeData.Remove(pair.Key);
                            }
                        }
                    }
                }
                if (timeData.Count > 0)
                {
                    state.TimeData = timeData.ToArray();
                    // TimeData is reversed along with the pen values only when its current order
                    // does not already match the requested time and output directions.
                    if (!CheckDirection(state.TimeData, timeDirection, outputDirection))
                    {
                        ReverseData(state, pens);
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Fetches one pen's values for the widened range and resamples them with
        /// GetPointsByInterval. In None mode it also counts the pen's empty intervals. Any
        /// exception is logged with the pen name and swallowed, so that pen does not fault the task
        /// or the WaitAll.
        /// </summary>
        private static void UpdateIntervalData(ExporterPenInfo penInfo, ExportState state, ExporterTimeDirection timeDirection, DateTime lowerTime,
            DateTime upperTime, List<DateTime> timeData, Dictionary<DateTime, int> emptyIntervalsDic)
        {
            try
            {
                var stopWatch = new Stopwatch();
                if (state.IsCancel)
                {
                    return;
                }
                stopWatch.Start();
                var values = penInfo.UpdateIntervalData(timeDirection, lowerTime, upperTime);
                // A pen that returns no values stores nothing and adds no empty counts, so it
                // never helps a boundary reach the count that removes it.
                if (values != null && values.Count > 0)
                {
                    List<DateTime> emptyIntervals = new List<DateTime>();
                    // The cast requires the pen to return an actual List<AttributeValue>; any
                    // other collection type throws and is logged by the handler below.
                    List<TrendValue> trendValues = GetPointsByInterval(timeData, (List<AttributeValue>)values, penInfo, out emptyIntervals);
                    if (trendValues != null && trendValues.Count > 0)
                    {
                        AddPoints(penInfo, state, trendValues);
                    }

                    stopWatch.Stop();
                    ExportersHistoryLog.Trace.TraceInformation("Запрос данных для пера на интервале:" + penInfo.FullName + "  " + stopWatch.Elapsed.ToString() + "  " + trendValues.Count);
                    stopWatch.Reset();

                    if (penInfo.PointInIntervalIfNone == PointInIntervalIfNone.None)
                    {
                        foreach (var time in timeData)
                        {
                            if (state.IsCancel)
                            {
                                return;
                            }
                            foreach (var emtyInterval in emptyIntervals)
                            {
                                if (emtyInterval == time)
                                {
                                    // Several pen tasks increment the same dictionary at once, so
                                    // each increment is done under a lock on the dictionary.
                                    lock (emptyIntervalsDic)
                                    {
                                        emptyIntervalsDic[time]++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, new object[] { penInfo.FullName, exception });
            }
        }

        /// <summary>
        /// Chooses one value for the interval [startTime, endTime). penInterval holds the change
        /// time of each entry in values, at the same index. The two searched positions select the
        /// candidate entries, and a position equal to values.Count means the bound lies past the
        /// last change. It returns false when no value belongs to the interval, leaving value at
        /// 0.0.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Intentionally")]
        private static bool GetValue(DateTime startTime, DateTime endTime, IList<AttributeValue> values, ExporterPenInfo penInfo,
            List<DateTime> penInterval, out AttributeValue value)
        {
            value = new AttributeValue(0.0);
            if (values.Count == 0)
            {
                return false;
            }
            int lowerIndex;
            ArrayUtilities.BinarySearch(penInterval, startTime, out lowerIndex, DateTime.Compare);
            int upperIndex;
            ArrayUtilities.BinarySearch(penInterval, endTime, out upperIndex, DateTime.Compare);
            List<AttributeValue> searchValues = new List<AttributeValue>();
            // When both bounds fall past the last change, the last value is the only candidate.
            if (lowerIndex == upperIndex && upperIndex == values.Count)
            {
                searchValues.Add(values[values.Count - 1]);
            }
            else
            {
                if (lowerIndex == upperIndex)
                {
                    // When both bounds share a position, that entry is a candidate unless it is
                    // the first one and changed at or after endTime.
                    if (upperIndex != 0 || endTime > values[lowerIndex].LastChangingDateTime)
                    {
                        searchValues.Add(values[lowerIndex]);
                    }
                }
                else
                {
                    // Otherwise the candidates are the entries from lowerIndex up to, but not
                    // including, upperIndex, limited to the list's length.
                    for (int i = lowerIndex; i < upperIndex; i++)
                    {
                        if (i < values.Count)
                            searchValues.Add(values[i]);
                    }
                }
            }
            if (searchValues.Count == 0)
            {
                return false;
            }
            if (searchValues.Count == 1)
            {
                // A single candidate counts only if it changed inside the interval. For example,
                // with the interval 10:00–10:05, a change at exactly 10:05 is rejected here and
                // belongs to the next interval. Both None and Previuos then report no value, and
                // the Previuos fill is done by GetPointsByInterval.
                if (startTime > searchValues[0].LastChangingDateTime || (endTime <= searchValues[0].LastChangingDateTime ))
                {
                    switch (penInfo.PointInIntervalIfNone)
                    {
                        case PointInIntervalIfNone.None:
                            return false;
                        case PointInIntervalIfNone.Previuos:
                            return false;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                else
                {
                    value = searchValues[0];
                    return true;
                }
            }
            int shift = 0;
            // If the first candidate changed before the interval started, shift = 1 is passed on,
            // so First picks the second candidate and the aggregate helpers receive the same
            // offset.
            if (startTime > searchValues[0].LastChangingDateTime)
            {
                shift = 1;
            }
            switch (penInfo.PointInIntervalIfMany)
            {
                case PointInIntervalIfMany.Middle:
                    TrendUtilites.GetMiddle(shift, searchValues, out value);
                    // Aggregated values are stamped with the interval start, while First and Last
                    // keep the change time of the entry they pick.
                    value.LastChangingTime = startTime.Ticks;                   
                    return true;
                case PointInIntervalIfMany.Maximum:
                    TrendUtilites.GetMaximum(shift, searchValues, out value);
                    value.LastChangingTime = startTime.Ticks;
                    return true;
                case PointInIntervalIfMany.Minimum:
                    TrendUtilites.GetMinimum(shift, searchValues, out value);
                    value.LastChangingTime = startTime.Ticks;
                    return true;
                case PointInIntervalIfMany.First:
                    value = searchValues[shift];
                    return true;
                case PointInIntervalIfMany.Last:
                    value = searchValues[searchValues.Count - 1];
                    return true;
                case PointInIntervalIfMany.Sum:
                    TrendUtilites.GetSum(shift, searchValues, out value);
                    value.LastChangingTime = startTime.Ticks;
                    return true;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Resamples a pen onto consecutive boundary pairs. Each result is stamped with the
        /// interval's upper boundary, so boundaries 10:00, 10:05 and 10:10 give two slots, stamped
        /// 10:05 and 10:10. Slots without a value keep an empty placeholder, and with None handling
        /// the upper boundary is added to emptyIntervals.
        /// </summary>
        private static List<TrendValue> GetPointsByInterval(List<DateTime> interval, List<AttributeValue> values, ExporterPenInfo penInfo,
            out List<DateTime> emptyIntervals)
        {
            var trendValues = new List<TrendValue>();
            // The change times are collected once and passed to GetValue for its searches, instead
            // of being rebuilt for each interval.
            var dts = new List<DateTime>();
            foreach (var value in values)
            {
                dts.Add(value.LastChangingDateTime);
            }
            emptyIntervals = new List<DateTime>();
            // One shared placeholder fills every slot up front, so results can be written by
            // index; it has an empty value and the current local time.
            var value1 = new TrendValue(DateTime.Now, new AttributeValue());
            for (int i = 0; i < interval.Count - 1; i++)
            {
                trendValues.Add(value1);
            }
            for (int index1 = 1; index1 < interval.Count; index1++)
            {
                DateTime lowerTime = interval[index1 - 1];
                DateTime upperTime = interval[index1];
                AttributeValue value;
                if (GetValue(lowerTime, upperTime, values, penInfo, dts, out value))
                {
                    var newValue = new TrendValue(upperTime, value);
                    trendValues[index1 - 1] = newValue;
                }
                else
                {
                    if (penInfo.PointInIntervalIfNone == PointInIntervalIfNone.Previuos)
                    {
                        int index2 = (index1 - 2);

                        // For the first interval there is no earlier slot, so the pen's first
                        // fetched value is used instead.
                        if (index2 == -1)
                        {
                            var trendValue = new TrendValue(upperTime, values[0]);
                            trendValues[index1 - 1] = trendValue;
                        }
                        else if (index2 >= 0)
                        {
                            if ((trendValues.Count != 0) && (trendValues.Count >= index2))
                            {
                                // Previuos mode copies the value from the slot before this one,
                                // which may itself be a copy or the placeholder, and restamps it
                                // with this interval's upper boundary.
                                TrendValue value2 = trendValues[index2];

                                TrendValue newValue = new TrendValue(upperTime, value2.Value);
                                trendValues[index1 - 1] = newValue;
                            }
                        }
                    }
                    else
                    {
                        emptyIntervals.Add(upperTime);
                    }
                }
            }
            return trendValues;
        }

        /// <summary>
        /// For every pen whose source binding is bound and passes Check for the context, reads the
        /// pen's current value once and repeats it at each given time stamp. If a value cannot be
        /// read, the method returns at once and the remaining pens are not filled.
        /// </summary>
        private static void FillPensCurrentValue(ExportState state, IEnumerable<ExporterPenInfo> pensLessData, object context, ICollection<DateTime> utcTimeStamps)
        {
            {
                foreach (ExporterPenInfo penInfo in pensLessData)
                {
                    // The cast assumes every pen's source binding is a BindingToAttribute; any
                    // other type throws InvalidCastException.
                    BindingToAttribute binding = (BindingToAttribute)penInfo.Source.Binding;
                    if (binding.IsBinding && binding.Check(context))
                    {
                        List<TrendValue> value = new List<TrendValue>(utcTimeStamps.Count);
                        AttributeValue penValue;
                        if (!TryGetCurrentValue(binding, context, out penValue))
                        {
                            return;
                        }
                        foreach (DateTime time in utcTimeStamps)
                        {
                            value.Add(new TrendValue(time, penValue));
                        }
                        state.SetTrendValues(penInfo, value);
                    }
                }
            }
        }
        /// <summary>
        /// Resolves the binding's attribute locator down to its base Locator and finds the node in
        /// the given context. If a node is found, its current value for the binding's tag and
        /// attribute is read; otherwise it returns false with a default value.
        /// </summary>
        private static bool TryGetCurrentValue(BindingToAttribute binding, object context, out AttributeValue value)
        {
            ITaggedObjectTreeNode trendNode = (ITaggedObjectTreeNode)((Locator)((TagDescriptorLocator)binding.AttributeLocator).BaseLocator).Find(context);
            if (trendNode != null)
            {
                value = trendNode.DataAccess.GetValue(binding.Tag, binding.Attribute);
                return true;
            }
            value = default(AttributeValue);
            return false;
        }
        /// <summary>
        /// Builds maxFetchRowCount stamps starting at currentTime, one step apart, going back in
        /// time for any direction other than ToFuture. For example, 3 rows of 10 seconds into the
        /// past from 12:00:30 give 12:00:30, 12:00:20 and 12:00:10.
        /// </summary>
        private static List<DateTime> GetTimeStampsForIntreval(DateTime currentTime, ExporterTimeDirection timeDirection,
            int fetchStepInSeconds, int maxFetchRowCount)
        {
            List<DateTime> timeData = new List<DateTime>(maxFetchRowCount);
            DateTime time = currentTime;
            int fetchStep = timeDirection == ExporterTimeDirection.ToFuture ? fetchStepInSeconds : -fetchStepInSeconds;
            for (int i = 0; i < maxFetchRowCount; i++)
            {
                timeData.Add(time);
                time = time.AddSeconds(fetchStep);
            }
            return timeData;
        }

        /// <summary>
        /// Returns true when the order of the time column already matches the requested pair.
        /// Descending times match ToPast with TopDown or ToFuture with BottomUp, and ascending
        /// times match the other two pairs. Equal first and last stamps return false. The array
        /// must not be empty.
        /// </summary>
        private static bool CheckDirection(DateTime[] timeDate, ExporterTimeDirection timeDirection,
            ExporterOutputDirection outputDirection)
        {
            if (timeDate[0] > timeDate[timeDate.Length - 1])
            {
                return (timeDirection == ExporterTimeDirection.ToPast && outputDirection == ExporterOutputDirection.TopDown ||
                        timeDirection == ExporterTimeDirection.ToFuture && outputDirection == ExporterOutputDirection.BottomUp);
            }
            return timeDate[0] < timeDate[timeDate.Length - 1] &&
                   (timeDirection == ExporterTimeDirection.ToPast && outputDirection == ExporterOutputDirection.BottomUp ||
                    timeDirection == ExporterTimeDirection.ToFuture && outputDirection == ExporterOutputDirection.TopDown);
        }

        /// <summary>
        /// For each pen holding fewer values than CurrentFetchRowCount, walks the time column and
        /// inserts a row for every stamp the pen lacks. The first row gets an empty value, and
        /// later rows repeat the value before them.
        /// </summary>
        private static void AlignmentData(ExportState state, IEnumerable<ExporterPenInfo> pens)
        {
            // The total is counted first, so the operation name is given the full number of steps
            // before any progress is reported.
            int progressSteps = 0;
            foreach (ExporterPenInfo source in pens)
            {
                if (state.GetTrendValues(source).Count < state.CurrentFetchRowCount)
                {
                    progressSteps += state.TimeData.Length;
                }
            }
            state.SetOperationName(Strings.FormatData, progressSteps);
            int currentProgressStep = 0;
            foreach (ExporterPenInfo source in pens)
            {
                List<TrendValue> values = state.GetTrendValues(source);
                if (values.Count < state.CurrentFetchRowCount)
                {
                    for (int j = 0; j < state.TimeData.Length; j++)
                    {
                        currentProgressStep++;
                        // Progress is reported once per hundred steps, in hundreds, the same unit
                        // PrepareData uses for CorrectSteps.
                        if (currentProgressStep % 100 == 0)
                        {
                            state.Progress(currentProgressStep / 100);
                        }
                        if (GetValue(values, state.TimeData[j]) == null)
                        {
                            if (j < 1)
                            {
                                values.Insert(0, new TrendValue(state.TimeData[0], new AttributeValue()));
                            }
                            else
                            {
                                // next values is old values
                                values.Insert(j, new TrendValue(state.TimeData[j], values[j - 1].Value));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first value whose time equals the given time exactly, or
        /// null when there is none.
        /// </summary>
        private static TrendValue GetValue(IEnumerable<TrendValue> values, DateTime time)
        {
            foreach (TrendValue value in values)
            {
                if (value.Time == time)
                {
                    return value;
                }
            }
            return null;
        }
        #endregion
    }
}
