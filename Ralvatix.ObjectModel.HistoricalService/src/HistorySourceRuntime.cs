/*
 * Keeps one attribute's history in a main trend and, when the settings group enables it, in a
 * reserve trend as well. Advise picks how data arrives: a source that supports a custom sync
 * reader is polled by OnLoadingTimer, and any other source pushes changes into OnAttributeChanged.
 * The polling path loads windows of past points either synchronously or through an asynchronous
 * reader whose result arrives in OnReadComplete or OnCancelComplete. Incoming points are converted
 * to the trend type and filtered by time and quality before SafeAppendTrend or WriteToTrend store
 * them. Other timer callbacks flush the trends and add repeated points when no new value has
 * arrived for a set interval. The loading flags are shared under m_SyncObj, and the pending
 * asynchronous request is held in m_transaction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Ralvatix.Clients.OPCClient;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalService.SyncReaders;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.HistoryReaders;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.HistoryDataStorage;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using QualityUtilities = Ralvatix.Tools.QualityUtilities;

namespace Ralvatix.ObjectModel.HistoricalService
{
    /// <summary>
    /// это класс в исполняемой ОРВ
    /// он содержит исторический атрибут + группу регистрации
    /// имя архива - Guid, по которому можно однозначно сопоставить тег и атрибут
    /// </summary>
    public class HistorySourceRuntime : IHistorySource, IAttributeChangedCallback, IHistorySyncReader, IDisposable, IHistoryAsyncReaderCallback, IHistorySyncWriter, IHistorySyncUpdate
    {
        /// <summary>
        /// Receives every trend I/O error report through RaiseTrendIOError, and is passed to the
        /// free-space helper before batch writes.
        /// </summary>
        private readonly HistoricalManager m_manager;
        /// <summary>
        /// The registration being served; Id, Node, Tag, Attribute and SettingsGroupId all forward
        /// to it.
        /// </summary>
        private readonly IHistorySource m_source;
        /// <summary>
        /// Main trend. Dispose sets it to null, which is what IsDisposed reports; the read, flush
        /// and batch-write paths check for null before using it.
        /// </summary>
        private IAttributeValueTrend m_trend;
        /// <summary>
        /// Stays null unless UseReserveStorage was set at construction; writes to it are also gated
        /// on that flag at call time.
        /// </summary>
        private IAttributeValueTrend m_reserveTrend;
        private readonly ITaggedObjectTreeNode m_sourceNode;
        /// <summary>
        /// Captured once from InquiryPeriod in the constructor, so later changes to the settings
        /// group do not affect the throttle in OnAttributeChanged.
        /// </summary>
        private readonly long m_inquiryPeriodInTicks;
        /// <summary>
        /// UtcNow ticks of the last change that passed the inquiry throttle. It starts at zero, so
        /// the first change after construction is never throttled by a positive period.
        /// </summary>
        private long m_lastInquiryTime;
        /// <summary>
        /// Decided in Advise. Unadvise reads it again, so the same subscription (loading timer or
        /// change callback) is removed that was added.
        /// </summary>
        private bool m_isUseCustomHistorySource;
        private readonly HistorySettingsGroupRuntime m_historySettingsGroupRuntime;
        /// <summary>
        /// информация по текущей транзакции загрузки старых данных
        /// </summary>
        private Transaction m_transaction;
        /// <summary>
        /// флаг загрузки старых данных
        /// </summary>
        private bool m_isLoading;
        /// <summary>
        /// флаг, что старые данные загружены
        /// </summary>
        private bool m_isLoaded;
        /// <summary>
        /// время последней ошибки загрузки истории -
        /// если ошибок не было, то присваиваем DateTime.MinValue
        /// </summary>
        private DateTime m_lastErrorDt = DateTime.MinValue;
        /// <summary>
        /// точка, который была записана последний раз
        /// </summary>
        private AttributeValue m_lastAppendValue;

        /// <summary>
        /// флаг того, что текущая загрузка исторических данных находится в состоянии транзакции
        /// </summary>
        private bool m_isLoadTransaction = true;
        /// <summary>
        /// Флаг, что происходит попытка загрузки данных
        /// </summary>
        private bool m_isStartupLoadTransaction = true;
        /// <summary>
        /// время создания ссылки на атрибут (с этого момента, будут формироваться
        /// участки интерполяции
        /// </summary>
        private DateTime m_creationTime;
        /// <summary>
        /// Время точки предыдущей попытки получения запроса
        /// </summary>
        private DateTime m_previousPointTime = DateTime.MinValue;
        /// <summary>
        /// Время точки последней загрузки исторических данных
        /// </summary>
        private DateTime m_lastPreviousPointTime = DateTime.MinValue;
        /// <summary>
        /// Guards m_isLoading, m_isLoaded and m_lastErrorDt, and the property read of
        /// m_isLoadTransaction. The timer and the asynchronous completion callbacks update these
        /// from different threads.
        /// </summary>
        private readonly object m_SyncObj = new object();
        /// <summary>
        /// Taken inside lock(this) by ReadRaw. Any other code that takes both locks must use the
        /// same order to avoid deadlock.
        /// </summary>
        private readonly object m_attributeChangingCheckSyncRoot = new object();

        /// <summary>
        /// Builds the main trend, and the reserve trend if enabled, but subscribes to nothing;
        /// Advise must be called afterwards to start receiving data.
        /// </summary>
        public HistorySourceRuntime(HistoricalManager manager, IHistorySource source,
            HistorySettingsGroupRuntime historySettingsGroup)
        {
            m_manager = manager;
            m_source = source;
            m_historySettingsGroupRuntime = historySettingsGroup;
            m_inquiryPeriodInTicks = historySettingsGroup.InquiryPeriod.Ticks;
            m_sourceNode = (ITaggedObjectTreeNode)source.Node.Find(null);

            // If any lookup in the descriptor chain fails, the failure is only traced and the
            // trends are created with the Undefined type code.
            AttributeValue.TypeCode attributeType = AttributeValue.TypeCode.Undefined;
            try
            {
                attributeType = m_sourceNode.StoredObject.TagDescriptors[source.Tag].AttributeDescriptors[source.Attribute].ValueType;
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Information,
                    0,
                    "Не удалось определить тип атрибута тега в конструкторе HistorySourceRuntime.",
                    ex);
            }
            

            // The trend name is derived from the source Guid, so the same source always reopens
            // the same stored archive.
            string sourceName = StringUtilities.GuidToName(source.Id);
            m_trend = historySettingsGroup.CreateTrend(sourceName, attributeType);
            if (historySettingsGroup.UseReserveStorage)
            {
                m_reserveTrend = historySettingsGroup.CreateReserveTrend(sourceName, attributeType);
            }
            // m_creationTime is set only when interval generation is enabled.
            // OnIntervalGenerateTimer uses it as the earliest time from which synthetic points may
            // start.
            if (historySettingsGroup.UseIntervalGenerate)
            {
                m_creationTime = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Does nothing while trending is off for the settings group. Otherwise it registers this
        /// instance with exactly one data feed, then with the flush timer and the
        /// interval-generation timer.
        /// </summary>
        public void Advise()
        {
            if (!m_historySettingsGroupRuntime.IsTrendingOn)
                return;

            // Sources with their own sync reader are polled for history in batches instead of
            // being watched for individual changes.
            m_isUseCustomHistorySource =
                TaggedObjectSyncReader.SupportsCustomSyncReader(m_sourceNode, m_source.Tag, m_source.Attribute);

            if (m_isUseCustomHistorySource)
            {
                // регистрация должна быть последней - чтобы в загружаемых данных не было пропусков
                m_historySettingsGroupRuntime.AdviseToLoadingTimer(this);
            }
            else
            {
                // Change notifications will arrive in OnAttributeChanged with the same tag and
                // attribute.
                m_sourceNode.DataAccess.Advise(m_source.Tag, m_source.Attribute, this);
            }

            // Flushing applies to both feeds, because both of them append to the trends.
            m_historySettingsGroupRuntime.AdviseToFlushingTimer(this);

            // регистрация должна быть последней - чтобы в загружаемых данных не было пропусков
            m_historySettingsGroupRuntime.AdviceToIntervalGenerateTimer(this);
        }

        /// <summary>
        /// Reverses Advise and uses the same IsTrendingOn guard. It removes the feed first, then
        /// the flush timer, then the interval-generation timer.
        /// </summary>
        public void Unadvise()
        {
            if (!m_historySettingsGroupRuntime.IsTrendingOn)
                return;

            // снятие регистрации должно быть первым - чтобы в загружаемых данных не было пропусков
            if (m_isUseCustomHistorySource)
            {
                m_historySettingsGroupRuntime.UnadviseFromLoadingTimer(this);
            }
            else
            {
                m_sourceNode.DataAccess.Unadvise(m_source.Tag, m_source.Attribute, this);
            }

            m_historySettingsGroupRuntime.UnadviseFromFlushingTimer(this);
            // снятие регистрации должно быть первым - чтобы в загружаемых данных не было пропусков
            m_historySettingsGroupRuntime.UnadviceFromIntervalGenerateTimer(this);
        }

        /// <summary>
        /// Handles one change notification. It reads the current value from the sender, converts it
        /// to the trend type, checks the depth window, applies the optional inquiry throttle and
        /// the timestamp/quality check, and then appends the value through SafeAppendTrend. A null
        /// sender throws ArgumentNullException.
        /// </summary>
        public void OnAttributeChanged(ITaggedObjectDataAccess sender, string tag, string attribute)
        {
            if (sender == null)
                throw new ArgumentNullException("sender");

            AttributeValue sourceValue = sender.GetValue(tag, attribute);
            AttributeValue attributeValue;
            // If the value cannot be converted, it is dropped with a warning that names the full
            // path, the source and target types and the source Id.
            if (!TryConvertValueToTrendType(sourceValue, out attributeValue))
            {
                HistoricalServiceLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Warning,
                    0,
                    string.Format(
                        Strings.CannotConvertAttributeValueToTrendType,
                        sourceValue.ValueType,
                        GetAttributeFullPath(sender, tag, attribute),
                        m_trend.AttributeType,
                        Id));
                return;
            }

            // Если свойство ConstrainTrendDepthByDays включено,
            // то в тренд не будут записываться значения, таймштампы которых
            // имеют предел - количество дней глубины тренда
            if (CheckConstrainTrendDepthByDays(attributeValue))
                return;

            // Throttle example: with a one-second InquiryPeriod and a change accepted at T, a
            // change at T+0.4 s is dropped and a change at T+1.2 s is processed.
            if (m_historySettingsGroupRuntime.ConstrainInquiryByPeriod)
            {
                long tick = DateTime.UtcNow.Ticks;

                if (tick - m_lastInquiryTime < m_inquiryPeriodInTicks)
                    return;

                if (CheckCorrectTimeStampsAndQuality(attributeValue))
                {
                    SafeAppendTrend(attributeValue);
                }

                // The timestamp is updated even when CheckCorrectTimeStampsAndQuality rejected the
                // value. A rejected value therefore still starts a new quiet period.
                Interlocked.Exchange(ref m_lastInquiryTime, tick);
            }
            else
            {
                if (CheckCorrectTimeStampsAndQuality(attributeValue))
                {
                    SafeAppendTrend(attributeValue);
                }
            }
        }

        /// <summary>
        /// Производит конвертацию входного значения в тип архивного атрибута, с которым ассоциирован текущий экземпляр.
        /// </summary>
        /// <param name="value">Входное значение.</param>
        /// <param name="convertedValue">Конвертированное значение.</param>
        /// <returns>
        /// True, если конвертация выполнена успешно.
        /// False, если конвертация невозможна.
        /// </returns>
        private bool TryConvertValueToTrendType(AttributeValue value, out AttributeValue convertedValue)
        {
            // If the types already match, the same instance is returned. If they are convertible,
            // a new value of the trend type is filled by AssignFrom. Otherwise an empty value is
            // returned with false.
            if (value.ValueType == m_trend.AttributeType)
            {
                convertedValue = value;
            }
            else if (AttributeValue.IsConvertible(value.ValueType, m_trend.AttributeType))
            {
                convertedValue = new AttributeValue(m_trend.AttributeType);
                convertedValue.AssignFrom(value);
            }
            else
            {
                convertedValue = new AttributeValue();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds "object.tag.attribute". The object part is left empty when the sender does not
        /// expose an object tree node, which gives ".tag.attribute".
        /// </summary>
        private static string GetAttributeFullPath(ITaggedObjectDataAccess sender, string tag, string attribute)
        {
            string objectName = string.Empty;
            var objectTreeNodeProvider = sender as IObjectTreeNodeProvider;
            if (objectTreeNodeProvider != null)
            {
                objectName = objectTreeNodeProvider.ObjectTreeNode.FullName;
            }
            return string.Format("{0}.{1}.{2}", objectName, tag, attribute);
        }

        public Guid Id
        {
            get { return m_source.Id; }
        }

        public ObjectTreeNodeLocator Node
        {
            get { return m_source.Node; }
        }

        public String Tag
        {
            get { return m_source.Tag; }
        }

        public String Attribute
        {
            get { return m_source.Attribute; }
        }

        public Guid SettingsGroupId
        {
            get { return m_source.SettingsGroupId; }
        }

        /// <summary>
        /// Becomes true only after Dispose, because Dispose is where m_trend is set to null.
        /// </summary>
        public bool IsDisposed
        {
            get { return m_trend == null; }
        }

        /// <summary>
        /// A count of 0 is passed through to the trend read, the same way the loading path passes
        /// it for a time-bounded read.
        /// </summary>
        public void ReadRaw(DateTime startTime, DateTime endTime, bool isReturnBounds, out AttributeValue[] attributes)
        {
            ReadRaw(startTime, endTime, 0, isReturnBounds, out attributes);
        }
        public void ReadRaw(DateTime startTime, DateTime endTime, int count, bool isReturnBounds,
            out AttributeValue[] attributes)
        {
            // Dispose also locks this, so a read never runs against a trend that is being
            // disposed. A disposed instance returns an empty array.
            lock (this)            
            {
                lock (m_attributeChangingCheckSyncRoot)
                {
                    if (m_trend != null)
                    {
                        SafeReadTrends(startTime, endTime, count, isReturnBounds, out attributes);
                    }
                    else
                    {
                        attributes = new AttributeValue[0];
                    }
                }
            }
        }

        /// <summary>
        /// Completion callback of the asynchronous load started by AsyncUpload. It takes ownership
        /// of the pending transaction and disposes the reader. It then writes the received values
        /// through WriteToTrend unless the error code counts as an error, and finally marks loading
        /// as finished.
        /// </summary>
        public void OnReadComplete(object cookie, int error, AttributeValue[] values)
        {
            // Whichever of the completion, cancel, CancelLoading or Dispose paths swaps the field
            // to null first is the only one that disposes this transaction.
            Transaction t = Interlocked.Exchange(ref m_transaction, null);

            try
            {
                if (t != null)
                {
                    t.Dispose();
                }
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Error,
                    0,
                    ex);
            }

            // On an error code, errorDt gets the current time; OnLoadingTimer then waits
            // LoadingTimerIntervalInMinutesIfFailed minutes before trying again.
            DateTime errorDt = DateTime.MinValue;
            bool hasError = IsDataError(error);

            try
            {
                if (!hasError)
                {
                    WriteToTrend(values);
                }
                else
                {
                    errorDt = DateTime.UtcNow;
                }
            }
            catch (HistoryDataTrendException)
            {
                // A storage failure while writing the loaded values is reported to the manager
                // with the source path. The load is still marked finished below.
                string hint = string.Format(CultureInfo.CurrentCulture, "{0}.{1}.{2}",
                    m_source.Node.SavedHintPath, m_source.Tag, m_source.Attribute);
                string message = string.Format(CultureInfo.CurrentCulture, Strings.HistorySourceWriteError, hint);
                m_manager.RaiseTrendIOError(message, m_source);
            }
            catch(Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Error,
                    0,
                    ex);
            }            

            // Loading counts as finished even after an error, so the next timer tick can start
            // another request once any error back-off has passed.
            lock (m_SyncObj)
            {
                m_lastErrorDt = errorDt;
                m_isLoaded = true;
                m_isLoading = false;
            }
        }

        /// <summary>
        /// Zero and the three listed codes are treated as success. Any other code is traced as a
        /// COMException that carries the code and the source path, and returns true.
        /// </summary>
        private bool IsDataError(int error)
        {
            if (error == 0)
                return false;

            if (error == 0x40041002)
            {
                return false;
            }

            if (error == 0x40041003)
            {
                return false;
            }

            if (error == 0x00100000)
            {
                return false;
            }

            string hint = string.Format(
                CultureInfo.CurrentCulture,
                "{0}.{1}.{2}",
                m_source.Node.SavedHintPath,
                m_source.Tag,
                m_source.Attribute);

            HistoricalServiceLog.Trace.TraceData(
                System.Diagnostics.TraceEventType.Error,
                0,
                new COMException(StringUtilities.Format(Strings.ErrorWhenAsyncUpload, hint), error));            

            return true;
        }

        /// <summary>
        /// The asynchronous request was cancelled. The transaction is released as in
        /// OnReadComplete, but nothing is written, and any previous error time is cleared so the
        /// next tick is not delayed.
        /// </summary>
        public void OnCancelComplete(object cookie)
        {
            Transaction t = Interlocked.Exchange(ref m_transaction, null);

            try
            {
                if (t != null)
                {
                    t.Dispose();
                }
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Error,
                    0,
                    ex);
            }

            lock (m_SyncObj)
            {
                m_lastErrorDt = DateTime.MinValue;
                m_isLoaded = true;
                m_isLoading = false;
            }
        }

        /// <summary>
        /// Applies the same conversion, depth-window and timestamp/quality checks as
        /// OnAttributeChanged, but without the inquiry throttle. Conversion failures are logged
        /// with an empty path.
        /// </summary>
        public void Append(AttributeValue value)
        {
            AttributeValue attributeValue;
            if (!TryConvertValueToTrendType(value, out attributeValue))
            {
                HistoricalServiceLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Warning,
                    0,
                    string.Format(
                        Strings.CannotConvertAttributeValueToTrendType,
                        value.ValueType,
                        string.Empty,
                        m_trend.AttributeType,
                        Id));
                return;
            }

            // Если свойство ConstrainTrendDepthByDays включено,
            // то в тренд не будут записываться значения, таймштампы которых
            // имеют предел - количество дней глубины тренда
            if (CheckConstrainTrendDepthByDays(attributeValue))
                return;

            if (CheckCorrectTimeStampsAndQuality(attributeValue))
            {
                SafeAppendTrend(attributeValue);
            }
        }

        public void Append(AttributeValue value, bool onlyOperative)
        {
        }

        /// <summary>
        /// Если свойство ConstrainTrendDepthByDays включено,
        /// то в тренд не будут записываться значения, таймштампы которых
        /// имеют предел - количество дней глубины тренда.
        /// Значения, попавшие в этот предел - значения таймштампов выводятся в журнал
        /// с предупреждением.
        /// </summary>
        /// <param name="value">Значение атрибута тренда, которое должно быть записано.</param>
        private bool CheckConstrainTrendDepthByDays(AttributeValue value)
        {
            // When the setting is on, a value outside the window is rejected: it is traced as an
            // error and true is returned, which tells callers to skip it.
            if (m_historySettingsGroupRuntime.ConstrainTrendDepthByDays)
            {
                // The window extends TrendDepthInDays times ten days on each side of UtcNow. For
                // example, a setting of 3 accepts LastChangingDateTime values strictly between now
                // minus 30 days and now plus 30 days.
                int depthDays = m_historySettingsGroupRuntime.TrendDepthInDays * 10;
                DateTime utcNow = DateTime.UtcNow;

                DateTime nowAdd = utcNow.AddDays(depthDays);
                DateTime nowSub = utcNow.AddDays(-1 * depthDays);
                if (value.LastChangingDateTime <= nowSub ||
                    value.LastChangingDateTime >= nowAdd)
                {
                    HistoricalServiceLog.Trace.TraceData(
                        System.Diagnostics.TraceEventType.Error,
                        0,
                        string.Format(Strings.CannotWritePointWithConstrainTrendDepthByDays,
                                               value.TimeStamp, value.AsObject, value.Quality));

                    return true;
                }                
            }
            return false;
        }

        /// <summary>
        /// Метод проверяет на корректность таймштамп и качество значений, записываемых в тренд.
        /// Если свойтво IsDeletePointTimestapAndQuality включено, значения с неккоректными таймштампами
        /// и качествами в тренд не будут записаны.
        /// Некорректными считаются таймштампы, чей год находится за пределами год текущего - 10 и
        /// год текущий + 5, если крайние позиции включены.
        /// </summary>
        /// <param name="value">Значение атрибута тренда, которое должно быть записано.</param>
        private bool CheckCorrectTimeStampsAndQuality(AttributeValue value)
        {
            // Returns true (accept) unless the setting is on and the point is both outside the
            // time range and of bad or uncertain quality.
            if (m_historySettingsGroupRuntime.DeletePointTimeStampAndQuality)
            {
                DateTime max = DateTime.Now;
                max = max.AddYears(5);
                max = max.ToUniversalTime();
                // If the current local year is Y, the accepted range runs from local midnight on 1
                // January of year Y-10 up to, but not including, local now plus five years. Both
                // ends are converted to UTC.
                DateTime min = new DateTime(DateTime.Now.Year - 10, 1, 1, 0, 0, 0);
                min = min.ToUniversalTime();
                string fullPath = string.Format("{0}.{1}.{2}", Node.SavedHintPath, Tag, Attribute);

                if (value.TimeStamp >= min && value.TimeStamp < max)
                {
                    return true;
                }

                // An out-of-range timestamp alone does not reject a point; rejection also requires
                // bad or uncertain quality.
                if(QualityUtilities.IsBadQuality(value.Quality) ||
                   QualityUtilities.IsUncertainQuality(value.Quality))
                {
                    HistoricalServiceLog.Trace.TraceData(
                        System.Diagnostics.TraceEventType.Error,
                        0,
                        string.Format(Strings.CannotWritePointWithNotCorrectTimeStampAndBadQuality,
                                               fullPath, value.TimeStamp, value.AsObject, value.Quality));

                    return false;
                }
                // An out-of-range point with acceptable quality is still written, with only a
                // warning recorded.
                HistoricalServiceLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Warning,
                    0,
                    string.Format(Strings.NotCorrectTimeStampPoint,
                                           fullPath, value.TimeStamp, value.AsObject, value.Quality));
            }
            return true;
        }

        /// <summary>
        /// Each value goes through Append separately, so every value is checked and appended on its
        /// own rather than as one batch.
        /// </summary>
        public void AppendRange(IList<AttributeValue> values)
        {
            foreach (AttributeValue val in values)
            {
                Append(val);
            }
        }

        /// <summary>
        /// Unlike AppendRange, the whole batch goes through WriteToTrend. That means conversion
        /// keyed on the first element's type, filtering, chronological pruning, de-duplication and
        /// a single AppendReplaceRange.
        /// </summary>
        public void AppendRangeCompressed(IList<AttributeValue> values)
        {
            AttributeValue[] values2 = new AttributeValue[values.Count];
            values.CopyTo(values2, 0);
            WriteToTrend(values2);
        }

        /// <summary>
        /// Forwards to the main trend and then to the reserve trend, in each case only if the trend
        /// implements IHistorySyncUpdate. An exception from the main trend skips the reserve.
        /// IOException and HistoryDataTrendException are reported to the manager, and any other
        /// exception propagates to the caller.
        /// </summary>
        public void InsertRange(IList<AttributeValue> points)
        {
            try
            {
                IHistorySyncUpdate h1 = m_trend as IHistorySyncUpdate;
                if (h1 != null)
                {
                    h1.InsertRange(points);
                }

                if (m_historySettingsGroupRuntime.UseReserveStorage)
                {
                    IHistorySyncUpdate h2 = m_reserveTrend as IHistorySyncUpdate;
                    if(h2 != null)
                    {
                        h2.InsertRange(points);
                    }
                }
            }
            catch (IOException ex)
            {
                IOErrorPublisher.Publish(this, ex);
                m_manager.RaiseTrendIOError(string.Format("{0} : {1}", Strings.TrendInsertRangeError, ex.Message), m_source);
            }
            catch (HistoryDataTrendException ex)
            {
                HistoricalServiceLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Error,
                    0,
                    GetSourceInfo(),
                    ex);

                m_manager.RaiseTrendIOError(string.Format("{0} : {1}", Strings.TrendInsertRangeError, ex.Message), m_source);
            }
        }

        /// <summary>
        /// Follows the same pattern as InsertRange (main trend first, then the reserve trend, with
        /// the same error handling), but calls ReplaceRange.
        /// </summary>
        public void ReplaceRange(IList<AttributeValue> points)
        {
            try
            {
                IHistorySyncUpdate h1 = m_trend as IHistorySyncUpdate;
                if(h1 != null)
                {
                    h1.ReplaceRange(points);
                }

                if (m_historySettingsGroupRuntime.UseReserveStorage)
                {
                    IHistorySyncUpdate h2 = m_reserveTrend as IHistorySyncUpdate;
                    if(h2 != null)
                    {
                        h2.ReplaceRange(points);
                    }
                }
            }
            catch (IOException ex)
            {
                IOErrorPublisher.Publish(this, ex);
                m_manager.RaiseTrendIOError(string.Format("{0} : {1}",Strings.TrendReplaceRangeError, ex.Message), m_source);
            }
            catch (HistoryDataTrendException ex)
            {
                HistoricalServiceLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Error,
                    0,
                    GetSourceInfo(),
                    ex);

                m_manager.RaiseTrendIOError(string.Format("{0} : {1}", Strings.TrendReplaceRangeError, ex.Message), m_source);
            }
        }

        /// <summary>
        /// Follows the same pattern as InsertRange, but calls InsertReplaceRange on each trend.
        /// </summary>
        public void InsertReplaceRange(IList<AttributeValue> points)
        {
            try
            {
                IHistorySyncUpdate h1 = m_trend as IHistorySyncUpdate;
                if(h1 != null)
                {
                    h1.InsertReplaceRange(points);
                }

                if (m_historySettingsGroupRuntime.UseReserveStorage)
                {
                    IHistorySyncUpdate h2 = m_reserveTrend as IHistorySyncUpdate;
                    if(h2 != null)
                    {
                        h2.InsertReplaceRange(points);
                    }
                }
            }
            catch (IOException ex)
            {
                IOErrorPublisher.Publish(this, ex);
                m_manager.RaiseTrendIOError(string.Format("{0} : {1}",Strings.TrendInsertReplaceRangeError, ex.Message), m_source);
            }
            catch (HistoryDataTrendException ex)
            {
                HistoricalServiceLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Error,
                    0,
                    GetSourceInfo(),
                    ex);

                m_manager.RaiseTrendIOError(string.Format("{0} : {1}", Strings.TrendInsertReplaceRangeError, ex.Message), m_source);
            }
        }

        /// <summary>
        /// Follows the same pattern as InsertRange, but removes the time range from each trend.
        /// </summary>
        public void RemoveRange(DateTime startTime, DateTime endTime)
        {
            try
            {
                IHistorySyncUpdate h1 = m_trend as IHistorySyncUpdate;
                if(h1 != null)
                {
                    h1.RemoveRange(startTime, endTime);
                }

                if (m_historySettingsGroupRuntime.UseReserveStorage)
                {
                    IHistorySyncUpdate h2 = m_reserveTrend as IHistorySyncUpdate;
                    if(h2 != null)
                    {
                        h2.RemoveRange(startTime, endTime);
                    }
                }
            }
            catch (IOException ex)
            {
                IOErrorPublisher.Publish(this, ex);
                m_manager.RaiseTrendIOError(string.Format("{0} : {1}", Strings.TrendRemoveRangeError, ex.Message), m_source);
            }
            catch (HistoryDataTrendException ex)
            {
                HistoricalServiceLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Error,
                    0,
                    GetSourceInfo(),
                    ex);

                m_manager.RaiseTrendIOError(string.Format("{0} : {1}", Strings.TrendRemoveRangeError, ex.Message), m_source);
            }
        }

        /// <summary>
        /// Holds lock(this) so it cannot overlap ReadRaw. It cancels and releases any pending
        /// asynchronous request, then disposes the trends. The finally block nulls both trends even
        /// if a dispose call throws; that exception then propagates.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                try
                {
                    Transaction t = Interlocked.Exchange(ref m_transaction, null);

                    try
                    {
                        if (t != null)
                        {
                            // The cancel request goes to the reader first, and only then is the
                            // reader released. Dispose performs the release asynchronously.
                            t.Cancel();
                            t.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        HistoricalServiceLog.Trace.TraceData(
                            System.Diagnostics.TraceEventType.Error,
                            0,
                            ex);
                    }

                    if (m_trend != null)
                    {
                        m_trend.Dispose();
                    }

                    // The reserve trend is disposed only while UseReserveStorage is still set, but
                    // it is nulled in the finally block either way.
                    if (m_historySettingsGroupRuntime.UseReserveStorage && m_reserveTrend != null)
                    {
                        m_reserveTrend.Dispose();
                    }
                }
                finally
                {
                    m_trend = null;
                    m_reserveTrend = null;
                }
            }
        }

        public bool IsLoading
        {
            get { lock(m_SyncObj) { return m_isLoading; } }
        }

        public bool IsLoaded
        {
            get { lock(m_SyncObj) { return m_isLoaded; } }
        }

        /// <summary>
        /// Stays true from a failed asynchronous load until OnLoadingTimer clears m_lastErrorDt
        /// after the back-off period, or until OnCancelComplete clears it.
        /// </summary>
        public bool IsErrorWhenLoading
        {
            get { lock(m_SyncObj) { return m_lastErrorDt != DateTime.MinValue; } }
        }

        public bool IsLoadTransaction
        {
            get { lock (m_SyncObj) { return m_isLoadTransaction; } }
        }

        /// <summary>
        /// Returns null when the main trend has no asynchronous read support, or after Dispose,
        /// because the type test on null fails.
        /// </summary>
        public IHistoryAsyncReader1Ex GetAsyncReader()
        {
            var asyncReader = m_trend as IHistoryAsyncReader1;
            if (asyncReader == null)
            {
                return null;
            }
            return new HistoryAsyncReaderWrapper(asyncReader);
        }

        /// <summary>
        /// выполняется сброс тренда на диск по таймеру
        /// </summary>
        public void OnFlushTimer(bool enableReserve)
        {
            // Flushes the main trend, and flushes the reserve trend only when the caller allows it
            // and reserve storage is enabled. IOException is published and any other exception is
            // traced, so the timer never sees an exception.
            try
            {
                if (m_trend != null)
                {
                    m_trend.Flush();
                }

                if (m_historySettingsGroupRuntime.UseReserveStorage &
                    enableReserve &&
                    m_reserveTrend != null)
                {
                    m_reserveTrend.Flush();
                }
            }
            catch (IOException ex)
            {
                IOErrorPublisher.Publish(this, ex);
            }
            catch(Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Error,
                    0,
                    ex);
            }
        }

        /// <summary>
        /// Reads with equal start and end and bounds included, and takes the last returned point as
        /// the newest stored point. Its LastChangingTime, marked UTC, goes into both prevDt and
        /// m_previousPointTime. When nothing is returned, m_previousPointTime is reset and prevDt
        /// keeps its default of now minus StartLoadingInDays.
        /// </summary>
        private bool GetPreviousPointTime(IAttributeValueTrend trend, DateTime nowDt, ref DateTime prevDt)
        {
            AttributeValue[] avs = trend.Read(nowDt, nowDt, 0, true);
            bool previousPointExists = avs != null && avs.Length != 0 ? true : false;
            if (previousPointExists)
            {
                m_previousPointTime = new DateTime(avs[avs.Length - 1].LastChangingTime, DateTimeKind.Utc);
                prevDt = m_previousPointTime;
                return previousPointExists;
            }
            m_previousPointTime = DateTime.MinValue;
            return previousPointExists;
        }

        /// <summary>
        /// Narrows the request according to StartDownloadMode. OneDay caps the end of the window,
        /// and Points switches to a count-based request. Other modes keep the full span from prevDt
        /// to nowDt with no count.
        /// </summary>
        private bool GetLoadParameters(IAttributeValueTrend trend, ref DateTime nowDt, ref DateTime prevDt, ref int countPoints, bool isTrendExistsData)
        {
            switch (m_historySettingsGroupRuntime.StartDownloadMode)
            {
                case DownloadMode.OneDay:
                    // OneDay example: with prevDt three days and two hours before now, Days is 3,
                    // so nowDt becomes prevDt plus one day. A gap under one whole day is left
                    // unchanged.
                    if ((nowDt - prevDt).Days > 0)
                    {
                        nowDt = prevDt.AddDays(1);
                    }
                    break;

                case DownloadMode.Points:
                    // With a package size of 0 the mode falls back to the time window. Otherwise
                    // the end is set to MinValue, and the count is raised by one when the trend
                    // already holds data.
                    countPoints = m_historySettingsGroupRuntime.LoadingPackageSizeInPoints;
                    if (countPoints != 0)
                    {
                        nowDt = DateTime.MinValue;
                        if (isTrendExistsData)
                        {
                            countPoints++;
                        }
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// выполняется интерполяция тренда по таймеру
        /// </summary>
        public void OnIntervalGenerateTimer()
        {
            // Runs only when interval generation is enabled. It finds the latest stored point and
            // the configured interval, and then appends repeated copies of that point.
            // TypeIntervalGenerate 1 spaces the copies from the last point's time, and 2 aligns
            // them to the start of the next whole unit.
            if (m_historySettingsGroupRuntime.UseIntervalGenerate)
            {
                DateTime utcNow = DateTime.UtcNow;
                AttributeValue lastAttributeValue = new AttributeValue();
                AttributeValue[] av;
                // A one-point read at the current instant with bounds included, whose first
                // element is used as the latest stored value.
                ReadRaw(DateTime.UtcNow, DateTime.UtcNow, 1, true, out av);
                if (av.Any())
                {
                    lastAttributeValue = av[0];
                }

                // Without a read point whose time lies strictly inside the DateTime range, no
                // points are generated.
                if (lastAttributeValue.LastChangingDateTime > DateTime.MinValue &&
                   lastAttributeValue.LastChangingDateTime < DateTime.MaxValue)
                {
                    DateTime pointLastDt;
                    // Points older than the creation time are treated as if they were at
                    // m_creationTime, so generation never starts before this instance existed.
                    if (lastAttributeValue.LastChangingDateTime < m_creationTime)
                    {
                        pointLastDt = m_creationTime;
                    }
                    else
                    {
                        pointLastDt = lastAttributeValue.LastChangingDateTime;
                    }
                    TimeSpan intervalGenerate = new TimeSpan();
                    switch (m_historySettingsGroupRuntime.UnitIntervalGenerate)
                    {
                        case IntervalTimeUnits.Hour:
                            intervalGenerate = new TimeSpan(m_historySettingsGroupRuntime.ValueIntervalGenerate, 0, 0);
                            break;

                        case IntervalTimeUnits.Minute:
                            intervalGenerate = new TimeSpan(0, m_historySettingsGroupRuntime.ValueIntervalGenerate, 0);
                            break;

                        case IntervalTimeUnits.Second:
                            intervalGenerate = new TimeSpan(0, 0, m_historySettingsGroupRuntime.ValueIntervalGenerate);
                            break;

                        case IntervalTimeUnits.Millisecond:
                            intervalGenerate = new TimeSpan(0, 0, 0, 0, m_historySettingsGroupRuntime.ValueIntervalGenerate);
                            break;
                    }

                    // последовательная интерполяция
                    if (m_historySettingsGroupRuntime.TypeIntervalGenerate == 1)
                    {
                        TimeSpan delta = utcNow - pointLastDt;
                        if (delta > intervalGenerate)
                        {
                            bool done = true;
                            int generateCount = 0;
                            while (done)
                            {
                                if (delta > intervalGenerate)
                                {
                                    ++generateCount;
                                }
                                else
                                {
                                    done = false;
                                }
                                delta -= intervalGenerate;
                            }

                            // A single clone is reused and modified on each iteration; its
                            // timestamp is reset from the fixed base dateTime, so the offsets do
                            // not add up.
                            AttributeValue atVal = (AttributeValue)lastAttributeValue.Clone();
                            if (atVal.LastChangingDateTime < m_creationTime)
                            {
                                atVal.TimeStamp = m_creationTime;
                            }
                            DateTime dateTime = atVal.TimeStamp;
                            for (int i = 0; i < generateCount; ++i)
                            {
                                if (OPCQualityUtilities.IsGoodQuality(atVal.Quality))
                                {
                                    atVal.Quality = 216; // Good, Local Override
                                }                            
                                TimeSpan nextIntervalDelta = GetNextIntervalDelta(i + 1);
                                atVal.TimeStamp = dateTime + nextIntervalDelta;
                                System.Diagnostics.Trace.WriteLine(atVal.TimeStamp);

                                Append(atVal);
                            }
                        }
                    }

                    // равноотстоящая на заданном интервале
                    if (m_historySettingsGroupRuntime.TypeIntervalGenerate == 2)
                    {                        
                        // Aligned example: with a Minute unit and the last point at 10:05:30,
                        // adding one minute gives 10:06:30, which is truncated to 10:06:00. A
                        // 5-minute interval at 10:21:00 gives a delta of 15 minutes. The counter
                        // loop yields three points, at 10:11, 10:16 and 10:21.
                        DateTime pointLastIntervalDt = pointLastDt;
                        
                        DateTime pointLastTruncateDt = new DateTime();
                        switch (m_historySettingsGroupRuntime.UnitIntervalGenerate)
                        {
                            case IntervalTimeUnits.Hour:
                                pointLastIntervalDt += new TimeSpan(1, 0, 0);
                                pointLastTruncateDt = new DateTime(pointLastIntervalDt.Year, pointLastIntervalDt.Month, pointLastIntervalDt.Day,
                                    pointLastIntervalDt.Hour, 0, 0, 0, DateTimeKind.Utc);
                                break;

                            case IntervalTimeUnits.Minute:                                
                                pointLastIntervalDt += new TimeSpan(0, 1, 0);
                                pointLastTruncateDt = new DateTime(pointLastIntervalDt.Year, pointLastIntervalDt.Month, pointLastIntervalDt.Day,
                                   pointLastIntervalDt.Hour, pointLastIntervalDt.Minute, 0, 0, DateTimeKind.Utc);
                                break;

                            case IntervalTimeUnits.Second:                                
                                pointLastIntervalDt += new TimeSpan(0, 0, 1);
                                pointLastTruncateDt = new DateTime(pointLastIntervalDt.Year, pointLastIntervalDt.Month, pointLastIntervalDt.Day,
                                   pointLastIntervalDt.Hour, pointLastIntervalDt.Minute, pointLastIntervalDt.Second, 0, DateTimeKind.Utc);
                                break;

                            case IntervalTimeUnits.Millisecond:                                
                                pointLastIntervalDt += new TimeSpan(0, 0, 0, 0, 1);
                                pointLastTruncateDt = new DateTime(pointLastIntervalDt.Year, pointLastIntervalDt.Month, pointLastIntervalDt.Day,
                                   pointLastIntervalDt.Hour, pointLastIntervalDt.Minute, pointLastIntervalDt.Second,
                                   pointLastIntervalDt.Millisecond, DateTimeKind.Utc);
                                break;
                        }
                        // Generates points only when more than one full interval has passed since
                        // the aligned start.
                        if (utcNow - pointLastTruncateDt > intervalGenerate)
                        {
                            TimeSpan delta = utcNow - pointLastTruncateDt;
                            bool done = true;
                            int generateCount = 0;
                            while (done)
                            {
                                if (delta > TimeSpan.Zero)
                                {                                    
                                    ++generateCount;
                                    if (delta > intervalGenerate)
                                    {
                                        done = true;
                                    }
                                    else
                                    {
                                        done = false;
                                    }
                                }
                                delta -= intervalGenerate;
                            }

                            // Each point gets a fresh clone whose timestamp is the aligned start
                            // plus (i+1) intervals, so all points sit on the same aligned grid.
                            for (int i = 0; i < generateCount; ++i)
                            {
                                AttributeValue atVal = (AttributeValue)lastAttributeValue.Clone();
                                atVal.TimeStamp = pointLastTruncateDt;
                                TimeSpan nextIntervalDelta = GetNextIntervalDelta(i + 1);
                                if (OPCQualityUtilities.IsGoodQuality(atVal.Quality))
                                {
                                    atVal.Quality = 216; // Good, Local Override
                                }                          
                                atVal.TimeStamp += nextIntervalDelta;
                                Append(atVal);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns index whole intervals in the configured unit; for example, Minute with
        /// ValueIntervalGenerate 5 and index 3 gives 15 minutes. An unmatched unit returns a zero
        /// TimeSpan.
        /// </summary>
        private TimeSpan GetNextIntervalDelta(int index)
        {
            TimeSpan intervalGenerate = new TimeSpan();
            switch (m_historySettingsGroupRuntime.UnitIntervalGenerate)
            {
                case IntervalTimeUnits.Hour:
                    intervalGenerate = new TimeSpan(m_historySettingsGroupRuntime.ValueIntervalGenerate * index, 0, 0);
                    break;

                case IntervalTimeUnits.Minute:
                    intervalGenerate = new TimeSpan(0, m_historySettingsGroupRuntime.ValueIntervalGenerate * index, 0);
                    break;

                case IntervalTimeUnits.Second:
                    intervalGenerate = new TimeSpan(0, 0, m_historySettingsGroupRuntime.ValueIntervalGenerate * index);
                    break;

                case IntervalTimeUnits.Millisecond:
                    intervalGenerate = new TimeSpan(0, 0, 0, 0, m_historySettingsGroupRuntime.ValueIntervalGenerate * index);
                    break;
            }
            return intervalGenerate;
        }

        /// <summary>
        /// выполняется загрузка истории по таймеру
        /// </summary>
        public void OnLoadingTimer()
        {
            // Periodic pull from a custom history source. It backs off after a recent error and
            // skips while a request is still running. It then decides from the stored data whether
            // a load window is due, marks loading, and uploads either asynchronously (finished
            // later in OnReadComplete) or synchronously in place. m_isLoadTransaction switches
            // between catching up on successive windows and waiting for the next gap to grow past
            // the timer interval.
            DateTime nowDt = DateTime.UtcNow;
            bool isLoading = false, isLoaded = true, isTrendExistsData = false;
            DateTime lastErrorDt = DateTime.MinValue;
            // A settings group in the Slave reservation status polls at the reserve interval
            // instead of the normal interval.
            int timerIntervalInMinutes =
                m_historySettingsGroupRuntime.ReservationStatus == ServerStatusEnum.Slave ?
                    m_historySettingsGroupRuntime.ReserveLoadingTimerIntervalInMinutes :
                    m_historySettingsGroupRuntime.LoadingTimerIntervalInMinutes;

            lock (m_SyncObj)
            {
                // Back-off example: with LoadingTimerIntervalInMinutesIfFailed set to 5 and an
                // error recorded 3 minutes ago, the tick returns at once. At 6 minutes the error
                // is cleared and loading resumes.
                if (m_lastErrorDt != DateTime.MinValue)
                {
                    if (Math.Abs((nowDt - m_lastErrorDt).TotalMinutes) <
                        m_historySettingsGroupRuntime.LoadingTimerIntervalInMinutesIfFailed)
                    {
                        return;
                    }
                    m_lastErrorDt = DateTime.MinValue;
                }

                isLoading = m_isLoading;
            }

            // While catching up, a request that is still in flight blocks a new one. Outside a
            // catch-up run this check does not block.
            if (m_isLoadTransaction & isLoading)
            {
                // следующая порция данных еще не загружена
                return;
            }

            // Only a data access object that implements ICustomHistorySource can supply history,
            // so no request is made for any other.
            var historySource = m_sourceNode.DataAccess as ICustomHistorySource;
            if (historySource == null)
            {
                return;
            }

            IAttributeValueTrend strm = null;

            strm = m_trend;

            if (strm == null)
                return;

            try
            {
                // The default start of the window is StartLoadingInDays before now.
                // GetPreviousPointTime replaces it with the newest stored point when the trend has
                // data.
                DateTime prevDt = nowDt;
                prevDt = prevDt.AddDays(-m_historySettingsGroupRuntime.StartLoadingInDays);
                int countPoints = 0;
                // Catch-up mode: when the newest stored point is at least one timer interval old,
                // another window is loaded. The catch-up run ends as soon as the gap is small, or
                // when the start equals the start of the previous request.
                if (m_isLoadTransaction)
                {
                    isTrendExistsData = GetPreviousPointTime(strm, nowDt, ref prevDt);
                    if (Math.Abs((nowDt - prevDt).TotalMinutes) >= timerIntervalInMinutes)
                    {
                        GetLoadParameters(strm, ref nowDt, ref prevDt, ref countPoints, isTrendExistsData);

                        // Если запрос выполняет третий и более раз,
                        // то часть периода с last_TimeStamp по nowDT времени опроса не будет считана,
                        // т.к. будет 99% всегда равен или меньше времени точки, или равно 1 дню,
                        // либо происходит выборка по количеству точек.
                        if (prevDt == m_lastPreviousPointTime)
                        {
                            // m_lastPreviousPointTime holds the start of the previous request. A
                            // repeated start means that request added nothing newer, so catch-up
                            // stops instead of asking for the same window again.
                            m_isLoadTransaction = false;
                            m_lastPreviousPointTime = DateTime.MinValue;
                            return;
                        }
                    }
                    else
                    {
                        m_isLoadTransaction = false;
                        m_lastPreviousPointTime = DateTime.MinValue;
                        return;
                    }
                }
                else
                {
                    // Idle mode uses the newest point time cached by the last read, so no trend
                    // read happens until that time is at least one timer interval old. At that
                    // point the stored data is read again and catch-up mode is entered.
                    if (m_previousPointTime != DateTime.MinValue)
                    {
                        prevDt = m_previousPointTime;
                    }

                    if (Math.Abs((nowDt - prevDt).TotalMinutes) >= timerIntervalInMinutes)
                    {
                        isTrendExistsData = GetPreviousPointTime(strm, nowDt, ref prevDt);
                        GetLoadParameters(strm, ref nowDt, ref prevDt, ref countPoints, isTrendExistsData);

                        m_isLoadTransaction = true;
                    }
                    else
                    {
                        return;
                    }
                }

                // The flags are set before the request is issued, so IsLoading is already true
                // when a completion callback on another thread clears it.
                lock (m_SyncObj)
                {
                    isLoading = m_isLoading = true;
                    isLoaded = m_isLoaded = false;
                }

                // попытка использовать механизм асинхронной передачи данных
                if (m_historySettingsGroupRuntime.TryUseAsyncForLoading)
                {
                    // The asynchronous path is used only when the settings allow it and the source
                    // reports that it supports it; otherwise the synchronous request below runs.
                    var historySource2 = historySource as ICustomHistorySource2;
                    if (historySource2 != null && historySource2.IsAsyncSupported)
                    {
                        try
                        {
                            HistoricalServiceLog.Trace.TraceInformation(nowDt.ToString());
                            // If AsyncUpload started no query, no completion callback will come,
                            // so the loading flag is cleared here.
                            if (!AsyncUpload(historySource2, prevDt, nowDt, countPoints))
                            {
                                lock (m_SyncObj)
                                {
                                    m_isLoading = false;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            lock (m_SyncObj)
                            {
                                m_isLoading = false;
                            }
                            HistoricalServiceLog.Trace.TraceData(
                                System.Diagnostics.TraceEventType.Error,
                                0,
                                ex);
                        }
                        // The asynchronous path records the request start and returns. The error
                        // time and the loaded flag are set later by OnReadComplete or
                        // OnCancelComplete.
                        m_lastPreviousPointTime = prevDt;
                        return;
                    }
                }

                // выполняется синхронный запрос данных
                try
                {
                    // The synchronous read and write happen on the timer thread.
                    SyncUpload(historySource, prevDt, nowDt, countPoints);
                    isLoaded = true;
                }
                catch
                {
                    // The error time is recorded for the finally block, and the rethrown exception
                    // is then handled by the catch clauses of the outer try.
                    lastErrorDt = DateTime.UtcNow;
                    throw;
                }
                finally
                {
                    lock (m_SyncObj)
                    {
                        // The request start is recorded whether the upload succeeded or failed, so
                        // the repeated-start check in catch-up mode also covers windows that
                        // failed.
                        m_lastPreviousPointTime = prevDt;
                        m_lastErrorDt = lastErrorDt;
                        m_isLoaded = isLoaded;
                        m_isLoading = false;
                    }
                }
            }
            catch (IOException ex)
            {
                IOErrorPublisher.Publish(this, ex);
                m_manager.RaiseTrendIOError(string.Format("{0} {1}", GetWriteErrorMessage(), ex.Message), m_source);
            }
            catch (HistoryDataTrendException)
            {
                string sysErrMes = GetWriteErrorMessage();
                m_manager.RaiseTrendIOError(sysErrMes, m_source);
                HistoricalServiceLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Error,
                    0,
                    sysErrMes);
            }
            catch(Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Error,
                    0,
                    ex);
            }
        }

        /// <summary>
        /// Releases a pending asynchronous request, if there is one, and logs a warning with the
        /// source path. AsyncUpload calls it before every new request, so there is never more than
        /// one request outstanding for this source.
        /// </summary>
        public void CancelLoading()
        {
            Transaction t = Interlocked.Exchange(ref m_transaction, null);

            if (t != null)
            {
                string hint = string.Format(CultureInfo.CurrentCulture, "{0}.{1}.{2}",
                    m_source.Node.SavedHintPath, m_source.Tag, m_source.Attribute);

                HistoricalServiceLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Warning,
                    0,
                    StringUtilities.Format(Strings.AsyncWaitLongTime, hint));

                try
                {
                    t.Dispose();
                }
                catch (Exception ex)
                {
                    HistoricalServiceLog.Trace.TraceData(
                        System.Diagnostics.TraceEventType.Error,
                        0,
                        ex);
                }
            }
        }

        private string GetSourceInfo()
        {
            return string.Format("атрибут {0}.{1}.{2} группа настроек {3}",
                Node.GetHintPath(m_sourceNode), Tag, Attribute, SettingsGroupId);
        }

        /// <summary>
        /// Appends one value to the main trend and, when enabled, to the reserve trend. Which
        /// Append overload is used depends on the free-space flags. The value is recorded as
        /// m_lastAppendValue only if no exception occurred. I/O and trend errors are reported to
        /// the manager and not rethrown.
        /// </summary>
        private void SafeAppendTrend(AttributeValue value)
        {
            try
            {
                // With free space available, both trends use the plain Append.
                if (m_historySettingsGroupRuntime.IsFreeSpace)
                {
                    if (m_trend != null)
                        m_trend.Append(value);
                    if (m_historySettingsGroupRuntime.UseReserveStorage
                        && m_historySettingsGroupRuntime.IsFreeSpaceReserve
                        && m_reserveTrend != null)
                        m_reserveTrend.Append(value);
                }
                else
                {
                    // Without free space, the two-argument Append is called with true.
                    if (m_trend != null)
                        m_trend.Append(value, true);
                    if (m_historySettingsGroupRuntime.UseReserveStorage
                        && !m_historySettingsGroupRuntime.IsFreeSpaceReserve
                        && m_reserveTrend != null)
                        m_reserveTrend.Append(value, true);
                }
                m_lastAppendValue = value;
            }
            catch (IOException ex)
            {
                IOErrorPublisher.Publish(this, ex);
                m_manager.RaiseTrendIOError(string.Format("{0} {1}", GetWriteErrorMessage(), ex.Message), m_source);
            }
            catch (HistoryDataTrendException ex)
            {
                string sysErrMes = GetWriteErrorMessage();
                HistoricalServiceLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Error,
                    0,
                    ex.Message,
                    sysErrMes);                
                m_manager.RaiseTrendIOError(sysErrMes, m_source);
            }
        }

        private string GetWriteErrorMessage()
        {
            string hint = string.Format(CultureInfo.CurrentCulture, "{0}.{1}.{2}",
                m_source.Node.SavedHintPath, m_source.Tag, m_source.Attribute);
            return string.Format(CultureInfo.CurrentCulture, Strings.HistorySourceWriteError, hint);
        }

        private string GetReadErrorMessage()
        {
            string hint = string.Format(CultureInfo.CurrentCulture, "{0}.{1}.{2}",
                m_source.Node.SavedHintPath, m_source.Tag, m_source.Attribute);
            return string.Format(CultureInfo.CurrentCulture, Strings.HistorySourceReadError, hint);
        }

        /// <summary>
        /// Reads from a snapshot of m_trend. The result starts as an empty array, so a disposed
        /// trend or a reported I/O or trend error yields an empty result rather than an exception.
        /// </summary>
        private void SafeReadTrends(DateTime startTime, DateTime endTime, int count, bool includeBounds,
            out AttributeValue[] values)
        {
            values = new AttributeValue[0];

            try
            {
                IAttributeValueTrend trend = m_trend;
                if (trend != null)
                {
                    values = trend.Read(startTime, endTime, count, includeBounds);
                }
            }
            catch (IOException ex)
            {
                IOErrorPublisher.Publish(this, ex);
                m_manager.RaiseTrendIOError(string.Format("{0} {1}", GetReadErrorMessage(), ex.Message), m_source);
            }
            catch (HistoryDataTrendException ex)
            {
                string sysErrMes = GetReadErrorMessage();
                HistoricalServiceLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Error,
                    0,
                    ex.Message,
                    sysErrMes);
                m_manager.RaiseTrendIOError(sysErrMes, m_source);
            }
        }

        /// <summary>
        /// Sorts ascending by TimeStamp and then keeps one point per LastChangingTime: the first
        /// one after sorting. For example, points at times 5, 5 and 7 become 5 and 7. The loop
        /// bound is re-read each pass because removals shrink the list.
        /// </summary>
        private static List<AttributeValue> CompressValues(List<AttributeValue> values)
        {
            if (values.Count == 0)
            {
                return values;
            }

            AttributeValueComparer comparer = new AttributeValueComparer();
            comparer.Order = System.Windows.Forms.SortOrder.Ascending;
            comparer.SortField = AttributeValueComparer.SortFieldEnum.TimeStamp;

            // Sorting modifies the caller's list in place before the copy is made.
            values.Sort(comparer);

            List<AttributeValue> iValues = new List<AttributeValue>(values);
            for (int i = 0; i < iValues.Count; i++)
            {
                AttributeValue val = iValues[i];
                List<AttributeValue> alteredValues;
                CheckDuplicateTimeStamp(val, iValues, out alteredValues);
                iValues = alteredValues;
            }
            values = new List<AttributeValue>(iValues);
            return values;
        }

        /// <summary>
        /// Если точки архива содержат такие же значения времени...
        /// </summary>
        static void CheckDuplicateTimeStamp(AttributeValue currentAttributeValue, List<AttributeValue> attributeValues,
            out List<AttributeValue> checkedValues)
        {
            // Collects the indexes of all points that share the current point's LastChangingTime.
            // When there is more than one, all but the lowest index are removed from the passed
            // list itself, and a copy is returned.
            checkedValues = new List<AttributeValue>();
            List<int> duplicateIndexies = new List<int>();
            for (int i = 0; i < attributeValues.Count; i++)
            {
                if (attributeValues[i].LastChangingTime == currentAttributeValue.LastChangingTime)
                {
                    duplicateIndexies.Add(i);
                }
            }
            if (duplicateIndexies.Count > 1)
            {
                // остается первая точка с этим временем, остальные удаляются
                duplicateIndexies.Reverse();                
                // The indexes are reversed, so removal goes from highest to lowest and earlier
                // indexes stay valid. The loop stops one short of the end, which keeps the lowest
                // index.
                for (int j = 0; j < duplicateIndexies.Count - 1; j++)
                {
                    attributeValues.RemoveAt(duplicateIndexies[j]);
                }
            }
            checkedValues = new List<AttributeValue>(attributeValues);
        }

        /// <summary>
        /// Opens a sync reader for the tag and attribute, reads the window with bounds included,
        /// and writes the result through the same pipeline as asynchronous results. The using block
        /// disposes the reader afterwards. A null reader returns without writing.
        /// </summary>
        private void SyncUpload(ICustomHistorySource historySource, DateTime start, DateTime end, int count)
        {
            using (
                IHistorySyncReader syncReader = historySource.QueryHistorySyncReader(m_source.Tag,
                    m_source.Attribute))
            {
                if (syncReader == null)
                    return;

                AttributeValue[] values;
                syncReader.ReadRaw(start, end, count, true, out values);
                WriteToTrend(values);
            }
        }

        /// <summary>
        /// Starts an asynchronous read and returns whether the reader accepted it. The result
        /// arrives later in OnReadComplete, or in OnCancelComplete if the read is cancelled. Any
        /// exception releases the just-created transaction before it propagates.
        /// </summary>
        private bool AsyncUpload(ICustomHistorySource2 historySource, DateTime start, DateTime end, int count)
        {
            bool isAsyncQueryRun = false;

            // Any previous pending request is released first, so only one transaction is stored at
            // a time.
            CancelLoading();

            var hisrotyReader = historySource.QueryHistoryAsyncReader(m_source.Tag, m_source.Attribute);
            if (hisrotyReader == null)
            {
                return isAsyncQueryRun;
            }

            // Readers that accept an owner id get the source Id.
            var ownerEx = hisrotyReader as IHistoryAsyncReaderOwnerEx;
            if (ownerEx != null)
            {
                ownerEx.SetOwnerId(m_source.Id);
            }

            try
            {
                Transaction transaction = new Transaction(hisrotyReader);
                // The transaction is stored before ReadRaw is issued, so a completion callback
                // that arrives at any point after the request can claim and release it.
                Interlocked.Exchange(ref m_transaction, transaction);

                int cancelId = 0;

                // A reader that is already disposed is treated as a failure; the catch below
                // releases its transaction.
                if (hisrotyReader.IsDisposed)
                {
                    throw new Exception(
                        string.Format(
                            "Читатель исторических данных {0}.{1} был удален.",
                            this.Tag,
                            this.Attribute));
                }

                // This instance is passed both as the cookie and as the callback. The returned
                // cancel id is stored so that Transaction.Cancel can refer to this request.
                isAsyncQueryRun = hisrotyReader.ReadRaw(this, start, end, count, true, this, out cancelId);
              transaction.CancelId = cancelId;
            }
            catch
            {
                Transaction t = Interlocked.Exchange(ref m_transaction, null);

                if (t != null)
                {
                    t.Dispose();
                }

                throw;
            }
            return isAsyncQueryRun;
        }

        /// <summary>
        /// Batch write pipeline, used by loaded history and AppendRangeCompressed. It converts the
        /// values, drops points outside the depth window, drops points rejected by the
        /// timestamp/quality check, and keeps only non-decreasing timestamps. It then de-duplicates
        /// the points and, after making sure there is free space, writes them with
        /// AppendReplaceRange to the main trend and then to the reserve trend. Write errors are
        /// reported to the manager and not rethrown.
        /// </summary>
        private void WriteToTrend(AttributeValue[] values)
        {
            IAttributeValueTrend trend = m_trend;
            if (trend == null)
            {
                return;
            }

            // Snapshots of both trends are taken at the start, so a concurrent Dispose that nulls
            // the fields does not affect this batch.
            IAttributeValueTrend reserveTrend = m_reserveTrend;

            if (values != null && values.Length != 0)
            {
                // Conversion is decided from the first element's type only. The caller's non-empty
                // check is what makes indexing element zero valid.
                List<AttributeValue> convertedValues = GetConvertedValues(values, trend.AttributeType);
                if (convertedValues != null && convertedValues.Count > 0)
                {
                    List<AttributeValue> valuesChecked = new List<AttributeValue>();

                    foreach (AttributeValue attributeValue in convertedValues)
                    {
                        if (!CheckConstrainTrendDepthByDays(attributeValue))
                            valuesChecked.Add(attributeValue);
                    }

                    if (valuesChecked.Count > 0)
                    {
                        List<AttributeValue> fullGoodPoints = new List<AttributeValue>();

                        foreach (AttributeValue attributeValue in valuesChecked)
                        {
                            if (CheckCorrectTimeStampsAndQuality(attributeValue))
                                fullGoodPoints.Add(attributeValue);
                        }

                        if (fullGoodPoints.Count > 0)
                        {
                            // Points that go backwards in time are discarded here, before sorting.
                            // Sorting and de-duplication therefore only ever see already ordered
                            // input.
                            List<AttributeValue> chronoGoodPoints = GetChronoGoodPoints(fullGoodPoints);

                            if (chronoGoodPoints != null && chronoGoodPoints.Count > 0)
                            {
                                List<AttributeValue> compressedValues = CompressValues(chronoGoodPoints);

                                if (compressedValues.Count > 0)
                                {
                                    try
                                    {
                                        // Nothing is written unless free space can be secured for
                                        // the main storage. The reserve trend is written only if
                                        // free space is also secured for the reserve storage.
                                        if (FreeSpaceForHistorySourceHelper.TryFreeSpace(
                                                m_historySettingsGroupRuntime.HistorySettingsGroupStorage, m_manager, true))
                                        {
                                            trend.AppendReplaceRange(compressedValues);

                                            if (m_historySettingsGroupRuntime.UseReserveStorage &&
                                                FreeSpaceForHistorySourceHelper.TryFreeSpace(
                                                    m_historySettingsGroupRuntime.HistorySettingsGroupReserveStorage,
                                                    m_manager, true) && reserveTrend != null)
                                                reserveTrend.AppendReplaceRange(compressedValues);
                                        }
                                    }
                                    catch (IOException ex)
                                    {
                                        IOErrorPublisher.Publish(this, ex);
                                        m_manager.RaiseTrendIOError(
                                            string.Format("{0} {1}", GetWriteErrorMessage(), ex.Message), m_source);
                                    }
                                    catch (Exception ex)
                                    {
                                        string sysErrMes = GetWriteErrorMessage();
                                        HistoricalServiceLog.Trace.TraceData(
                                            System.Diagnostics.TraceEventType.Error,
                                            0,
                                            ex.Message,
                                            sysErrMes);
                                        m_manager.RaiseTrendIOError(sysErrMes, m_source);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps each point whose TimeStamp is not earlier than the last point kept. For example,
        /// times 1, 3, 2, 4 yield 1, 3, 4, and equal timestamps are kept.
        /// </summary>
        static private List<AttributeValue> GetChronoGoodPoints(List<AttributeValue> values)
        {
            var chronologicalOrderedPoints = new List<AttributeValue>();
            foreach (var value in values)
            {
                if (chronologicalOrderedPoints.Count > 0)
                {
                    if (chronologicalOrderedPoints[chronologicalOrderedPoints.Count - 1].TimeStamp > value.TimeStamp)
                    {
                        continue;
                    }
                }
                chronologicalOrderedPoints.Add(value);
            }
            return chronologicalOrderedPoints;
        }

        /// <summary>
        /// If the first value already has the trend type, the array is wrapped unchanged. Otherwise
        /// every element is converted with AssignFrom(value, false) into a new value of the main
        /// trend's type.
        /// </summary>
        private List<AttributeValue> GetConvertedValues(AttributeValue[] values, AttributeValue.TypeCode trendTypeCode)
        {
            AttributeValue[] convertedValues = values;
            if (trendTypeCode != values[0].ValueType)
            {
                convertedValues = new AttributeValue[values.Length];
                for (int i = 0; i < convertedValues.Length; i++)
                {
                    convertedValues[i] = new AttributeValue(m_trend.AttributeType);
                    convertedValues[i].AssignFrom(values[i], false);
                }
            }
            return new List<AttributeValue>(convertedValues);
        }

        /// <summary>
        /// Holds the asynchronous reader of one pending load and the cancel id of its request.
        /// Whoever removes it from m_transaction must dispose it.
        /// </summary>
        private sealed class Transaction : IDisposable
        {
            private readonly IHistoryAsyncReader Reader;
            public int CancelId;

            public Transaction(IHistoryAsyncReader reader)
            {
                Reader = reader;
            }

            /// <summary>
            /// The cancel is skipped for a reader that is already disposed.
            /// </summary>
            public void Cancel()
            {
                if (!Reader.IsDisposed)
                {
                    Reader.Cancel(CancelId);
                }
            }

            public void Dispose()
            {
                // Disposal runs through the delegate's BeginInvoke, so the caller does not wait
                // for it. Failures on that thread are traced rather than thrown.
                new Action<IHistoryAsyncReader>(
                    reader =>
                    {
                        try
                        {
                            if (reader != null)
                            {
                                if (!reader.IsDisposed)
                                {
                                    reader.Dispose();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            HistoricalServiceLog.Trace.TraceData(
                                System.Diagnostics.TraceEventType.Error,
                                0,
                                ex);
                        }
                    }).BeginInvoke(Reader, null, null);
            }
        }
    }
}
