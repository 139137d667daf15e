/*
 * Compares the stored history of sources between a master storage and a second storage, which is
 * the project reserve, another reserve at a path, or a second settings group. It keeps a
 * CheckedValue row for each source whose data differ, and in the two-group check also for each
 * source with no data. Each compare call replaces the shared result list, opens history runtimes
 * through the manager's AfterGetDataFromHistory methods, loads both sides per source and runs
 * ValuesCompare. It then closes the runtimes with BeforeGetDataFromHistory. The export methods
 * write that same list to an Excel sheet or a semicolon-separated file, so they reflect only the
 * latest compare call; lookup helpers map settings groups to ids, names, sources and storage
 * types.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Excel;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
    /// <summary>
    /// Holds one row of a check report: the source path as Node.Tag.Attribute, the comparison
    /// message, the point counts loaded from each side and the text of detected data gaps.
    /// </summary>
    public sealed class CheckedValue
    {
        #region Properties

        private string m_path;
        public string Path
        {
            get { return m_path; }
            set { m_path = value; }
        }

        private string m_resMessage;
        public string ResMessage
        {
            get { return m_resMessage; }
            set { m_resMessage = value; }
        }

        /// <summary>
        /// Number of points loaded from the master side; for a no-data row this can be zero.
        /// </summary>
        private int m_masterCount;
        public int MasterCount
        {
            get { return m_masterCount; }
            set { m_masterCount = value; }
        }

        /// <summary>
        /// Number of points from the second side; no-data rows in the two-group check always set it
        /// to 0.
        /// </summary>
        private int m_reserveCount;
        public int ReserveCount
        {
            get { return m_reserveCount; }
            set { m_reserveCount = value; }
        }

        /// <summary>
        /// Comma-separated local-time ranges of the form start-end, plus an end-of-series range
        /// when lengths differ; empty when none was found. Both exports add this column only when
        /// it is non-empty.
        /// </summary>
        private string m_dataInterruption;
        public string DataInterruption
        {
            get { return m_dataInterruption; }
            set { m_dataInterruption = value; }
        }

        #endregion

        #region Constructors

        public CheckedValue(string path, string resMessage, int masterCount, int reserveCount, string dataInterruption)
        {
            m_path = path;
            m_resMessage = resMessage;
            m_masterCount = masterCount;
            m_reserveCount = reserveCount;
            m_dataInterruption = dataInterruption;
        }

        #endregion
    }

    /// <summary>
    /// Works against the one HistoricalManager given at construction and keeps the rows of its
    /// latest compare call for the export methods.
    /// </summary>
    public sealed class CheckHistoryHelper
    {
        #region Constants

        /// <summary>
        /// Tolerance for matching two points' timestamps: 1,000,000 DateTime ticks of 100 ns each,
        /// that is 0.1 second.
        /// </summary>
        private const int DeltaPointTicks = 1000000;

        #endregion

        #region Fields

        private readonly HistoricalManager m_manager;
        /// <summary>
        /// Rows for sources that differed or had no data. Each compare call replaces it with a new
        /// list and both exports read it, so an export must follow a compare call.
        /// </summary>
        private List<CheckedValue> m_checkResults = new List<CheckedValue>();

        #endregion

        #region Constructors

        public CheckHistoryHelper(HistoricalManager manager)
        {
            // A null manager is rejected here, so every member uses m_manager without further
            // checks.
            Constraints.CheckNotNull(manager, "manager");

            m_manager = manager;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Get and comparison values from master and different secondary storages.
        /// </summary>
        internal void GetHistoryAndValuesCompare(GetDataSettings settings, List<HistorySource> historySources, List<HistorySource> anotherHistorySources, Guid selectedGroupId, Guid anotherGroupId, out string resultString, out List<CheckedValue> checkResults)
        {
            // This overload compares two settings groups source by source. The list is replaced
            // first so rows from an earlier call are not exported with this one.
            m_checkResults = new List<CheckedValue>();
            string messageDetails = string.Empty;
            resultString = string.Empty;
            int checkedSuccessfullyCount = 0;
            int noDataCount = 0;
            int totalCount = 0;
            HistorySettingsGroupRuntime firstGroupRuntime, secondGroupRuntime;
            // Both runtimes are opened before any data is read; the two bool results decide
            // whether the comparison runs at all.
            bool isContains1 = m_manager.AfterGetDataFromHistory(selectedGroupId, out firstGroupRuntime);
            bool isContains2 = m_manager.AfterGetDataFromHistory(anotherGroupId, out secondGroupRuntime);
            if (isContains1 && isContains2)
            {
                // Sources are paired by their Node.Tag.Attribute path. The first match in the
                // other list is used, and a source with no match adds to no counter.
                foreach (var firstSource in historySources)
                {
                    CheckResult checkResult;
                    var firstSourcePath = string.Format("{0}.{1}.{2}", firstSource.Node, firstSource.Tag, firstSource.Attribute);
                    // try to find the matching source in the other list
                    foreach (var secondSource in anotherHistorySources)
                    {
                        var secondSourcePath = string.Format("{0}.{1}.{2}", secondSource.Node, secondSource.Tag, secondSource.Attribute);
                        if (firstSourcePath.Equals(secondSourcePath))
                        {
                            // Loads both sides in parallel and appends a row to m_checkResults for
                            // a difference or for no data.
                            CheckHistorySourceData(settings, firstSource, secondSource, out checkResult, firstGroupRuntime, secondGroupRuntime);
                            if (checkResult == CheckResult.Identical)
                            {
                                checkedSuccessfullyCount++;
                            }
                            if (checkResult == CheckResult.NoData)
                            {
                                noDataCount++;
                            }

                            // totalCount rises only when the result equals the default value of
                            // CheckResult, a test separate from the identical and no-data checks
                            // above.
                            if (checkResult == default(CheckResult))
                            {
                                totalCount++;
                            }
                            break;
                        }
                    }
                }

                // finish history processing
                m_manager.BeforeGetDataFromHistory(firstGroupRuntime);
                m_manager.BeforeGetDataFromHistory(secondGroupRuntime);
                // The counts summary is replaced by a single message when every source was
                // identical or every source had no data. With an empty source list both counts are
                // 0 and equal the list count, so the second test wins and the no-data message is
                // returned.
                resultString = String.Format(Strings.CheckHistoryCountsResult, totalCount, checkedSuccessfullyCount, noDataCount, historySources.Count);
                if (checkedSuccessfullyCount == historySources.Count)
                    resultString = Strings.CheckHistoryDataIdentical;
                if (noDataCount == historySources.Count)
                    resultString = Strings.CheckHistoryNoDataByInterval;
                checkResults = m_checkResults;
                return;
            }

            // Failure path: one error message is appended for each group whose runtime did not
            // open, using that runtime's Name.
            if (!isContains1)
            {
                resultString = resultString + String.Format(Strings.GetHistoryAndValuesCompareError, firstGroupRuntime.Name);
            }
            if (!isContains2)
            {
                resultString = resultString + String.Format(Strings.GetHistoryAndValuesCompareError, secondGroupRuntime.Name);
            }
            // finish history processing for the runtime that did open
            if (isContains1)
                m_manager.BeforeGetDataFromHistory(firstGroupRuntime);
            if (isContains2)
                m_manager.BeforeGetDataFromHistory(secondGroupRuntime);
            // No rows were added on this path, so the caller gets an empty list.
            checkResults = m_checkResults;
        }

        /// <summary>
        /// Get and comparison values from master and different storages.
        /// </summary>
        public void GetHistoryAndValuesCompare(GetDataSettings settings, List<HistorySource> historySources, Guid selectedGroupId, out string resultString, out List<CheckedValue> checkResults)
        {
            // This overload compares one group's master storage with the reserve chosen by
            // settings.UseReserveStorageType, one source at a time on the calling thread.
            m_checkResults = new List<CheckedValue>();
            string messageDetails = string.Empty;
            int checkedSuccessfullyCount = 0;
            int noDataCount = 0;
            // The master storage id is passed on to the reserve loader for the AnotherReserve
            // case.
            var masterStorageId = m_manager.GetStorageId(selectedGroupId);
            HistorySettingsGroupRuntime firstGroupRuntime;
            HistorySettingsGroupRuntime secondGroupRuntime = null;
            // The open result is not checked here, unlike in the two-group overload.
            m_manager.AfterGetDataFromHistory(selectedGroupId, out firstGroupRuntime);
            // For ProjectReserve the reserve is read through the same runtime, so the first
            // runtime is also prepared for reserve access and reused as the second. For
            // AnotherReserve a separate runtime is opened at settings.ReserveStoragePath. For any
            // other value secondGroupRuntime stays null.
            if (settings.UseReserveStorageType == UseReserveStorage.ProjectReserve)
            {
                m_manager.AfterGetDataFromHistoryForProjectReserve(firstGroupRuntime);
                secondGroupRuntime = firstGroupRuntime;
            }
            if (settings.UseReserveStorageType == UseReserveStorage.AnotherReserve)
            {
                m_manager.AfterGetDataFromHistoryForReserve(selectedGroupId, out secondGroupRuntime, settings.ReserveStoragePath, masterStorageId);
            }
            foreach (var historySource in historySources)
            {
                CheckResult checkResult;
                // Each per-source message is collected into messageDetails; difference messages
                // end with a newline.
                resultString = CheckHistorySourceData(settings, historySource, masterStorageId, out checkResult, firstGroupRuntime, secondGroupRuntime);
                messageDetails += resultString;
                if (checkResult == CheckResult.Identical)
                {
                    checkedSuccessfullyCount++;
                }
                if (checkResult == CheckResult.NoData)
                {
                    noDataCount++;
                }
            }

            // finish history processing
            m_manager.BeforeGetDataFromHistory(firstGroupRuntime);
            // With ProjectReserve both variables hold the same runtime, so it is closed twice
            // here.
            m_manager.BeforeGetDataFromHistory(secondGroupRuntime);

            resultString = messageDetails;

            // The per-source details are replaced by one message when all sources matched or none
            // had data, and an empty source list yields the no-data message. The count message is
            // used only when the details are empty.
            if (checkedSuccessfullyCount == historySources.Count)
                resultString = Strings.CheckHistoryDataIdentical;
            if (noDataCount == historySources.Count)
                resultString = Strings.CheckHistoryNoDataByInterval;
            if (String.IsNullOrEmpty(resultString))
                resultString = String.Format(Strings.CheckHistoryNotDifferentResults, checkedSuccessfullyCount, noDataCount);

            checkResults = m_checkResults;
        }

        /// <summary>
        /// Get and comparison values from master and reserve storages.
        /// </summary>
        private string CheckHistorySourceData(GetDataSettings settings, HistorySource historySource, string masterStorageId, out CheckResult checkResult, HistorySettingsGroupRuntime groupRuntime, HistorySettingsGroupRuntime reserveGroupRuntime)
        {
            // Reserve data is requested only when the master returned points; otherwise the source
            // is reported as no data. Unlike the two-group variant, no-data results here add no
            // row to m_checkResults.
            var path = historySource.Node + "." + historySource.Tag + "." + historySource.Attribute;
            AttributeValue[] values;
            TimeSpan masterLoadingTime;
            values = GetHistoryFromMasterStorageEx(settings, historySource, groupRuntime, out masterLoadingTime);
            if (values.Length != 0)
            {
                // The reserve loader returns null when it failed, hence the null test below. The
                // loading-time out parameter is reused and not read.
                var valuesReserve = GetHistoryFromReserveStorageEx(settings, historySource, out masterLoadingTime, masterStorageId, reserveGroupRuntime);
                if (valuesReserve != null && valuesReserve.Length != 0)
                {
                    string resultString;
                    string dataInterruption;
                    if (!ValuesCompare(values, valuesReserve, out resultString, out dataInterruption))
                    {
                        var checkedValue = new CheckedValue(path, resultString, values.Length, valuesReserve.Length, dataInterruption);
                        // The difference line holds the message and both point counts, for example
                        // "N.T.A: message 120 118" followed by a newline.
                        var result = path + ": " + resultString + " " + values.Length + " " + valuesReserve.Length + "  " + Environment.NewLine;
                        m_checkResults.Add(checkedValue);
                        checkResult = CheckResult.Different;
                        return result;
                    }
                    checkResult = CheckResult.Identical;
                    // For identical data, resultString is the identical message set by
                    // ValuesCompare.
                    return path + ": " + resultString;
                }
            }
            checkResult = CheckResult.NoData;
            return path + ": " + TypeUtilities.GetEnumValueDisplayName(CheckResult.NoData, typeof(CheckResult));
        }

        /// <summary>
        /// Get values from master storage.
        /// </summary>
        private void GetHistoryValues(GetDataSettings settings, HistorySource historySource, HistorySettingsGroupRuntime groupRuntime, out AttributeValue[] resultValues)
        {
            // Adapts the master loader to an out parameter so it can run inside a Task, dropping
            // the loading time. The two-group check uses it for both sides, each with its own
            // runtime.
            TimeSpan masterLoadingTime;
            resultValues = GetHistoryFromMasterStorageEx(settings, historySource, groupRuntime, out masterLoadingTime);
        }

        /// <summary>
        /// Get and comparison values from master and different secondary storages.
        /// </summary>
        private string CheckHistorySourceData(GetDataSettings settings, HistorySource historySource, HistorySource historySource2, out CheckResult checkResult, HistorySettingsGroupRuntime groupRuntime, HistorySettingsGroupRuntime reserveGroupRuntime)
        {
            try
            {
                // Loads the same path from two groups concurrently and compares the results.
                var path = historySource.Node + "." + historySource.Tag + "." + historySource.Attribute;
                // Initialised because the compiler cannot see that the lambdas assign these
                // captured locals; the lambdas write them through out, and they are read only
                // after WaitAll.
                AttributeValue[] masterValues = new AttributeValue[] { };
                AttributeValue[] reserveStorageValues = new AttributeValue[] { };
                var listTasks = new Task[2];
                var countThreadsStarted = 0;
                // Tasks are created unstarted and started in the loop below; each writes its
                // result into its own captured local.
                var getHistoryValuesThread = new Task(() => GetHistoryValues(settings, historySource, groupRuntime, out masterValues));
                listTasks[countThreadsStarted] = getHistoryValuesThread;
                countThreadsStarted++;
                var getHistoryValuesThread2 = new Task(() => GetHistoryValues(settings, historySource2, reserveGroupRuntime, out reserveStorageValues));
                listTasks[countThreadsStarted] = getHistoryValuesThread2;
                countThreadsStarted++;
                for (int i = 0; i < countThreadsStarted; i++)
                {
                    var task = listTasks[i];
                    if (task != null) task.Start();
                }

                // Blocks until both loads finish, so both arrays are complete before use. A task
                // failure is rethrown by WaitAll as an AggregateException, which the catch below
                // logs and rethrows.
                Task.WaitAll(listTasks);

                if (masterValues.Length != 0)
                {
                    // Both sides must have points before they are compared.
                    if (reserveStorageValues != null && reserveStorageValues.Length != 0)
                    {
                        string resultString;
                        string dataInterruption;
                        if (!ValuesCompare(masterValues, reserveStorageValues, out resultString, out dataInterruption))
                        {
                            var checkedValue = new CheckedValue(path, resultString, masterValues.Length, reserveStorageValues.Length, dataInterruption);
                            var result = path + ": " + resultString + " " + masterValues.Length + " " + reserveStorageValues.Length;
                            m_checkResults.Add(checkedValue);
                            checkResult = CheckResult.Different;
                            return result;
                        }
                        checkResult = CheckResult.Identical;
                        return path + ": " + TypeUtilities.GetEnumValueDisplayName(CheckResult.Identical, typeof(CheckResult));
                    }
                }
                // No-data case: reached when either side is empty. The row records the master
                // count and a reserve count of 0, even when only the master side was empty.
                var value = new CheckedValue(path, TypeUtilities.GetEnumValueDisplayName(CheckResult.NoData, typeof(CheckResult)), masterValues.Length, 0, string.Empty);
                m_checkResults.Add(value);
                checkResult = CheckResult.NoData;
                return path + ": " + TypeUtilities.GetEnumValueDisplayName(CheckResult.NoData, typeof(CheckResult));
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                throw;
            }
        }

        /// <summary>
        /// Get value comparison from messages
        /// </summary>
        private bool ValuesCompare(AttributeValue[] values, AttributeValue[] valuesReserve, out string message, out string dataInterruption)
        {
            try
            {
                // Returns true only when both arrays have the same length and every pair of
                // points, taken by index, lies within DeltaPointTicks; dataInterruption lists the
                // gaps found by the first pass.
                var valueCompareString = string.Empty;
                var result = false;
                dataInterruption = string.Empty;
                // With either array null or empty, the method returns false with an empty message.
                if (valuesReserve != null && valuesReserve.Length != 0 && values != null && values.Length != 0)
                {
                    var different = false;
                    // dataInterruptionEnd is the index into valuesReserve and advances only when a
                    // reserve point is matched; i walks the master points.
                    long dataInterruptionStart = -1;
                    var dataInterruptionEnd = 0;
                    for (var i = 0; i < values.Length; i++)
                    {
                        // The scan stops once every reserve point has been matched, so later
                        // master points are not checked in this pass.
                        if (dataInterruptionEnd >= valuesReserve.Length)
                        {
                            break;
                        }
                        // LastChangingTime holds DateTime ticks.
                        DateTime firstTicks = new DateTime(values[i].LastChangingTime);
                        DateTime secondTicks = new DateTime(valuesReserve[dataInterruptionEnd].LastChangingTime);
                        var deltaTicks = Math.Abs((firstTicks - secondTicks).Ticks);

                        // Matched state: a master point more than 0.1 s from the current reserve
                        // point opens a gap at that master time and holds the reserve cursor;
                        // otherwise both advance. A delta of exactly DeltaPointTicks still counts
                        // as a match here.
                        if (!different)
                        {
                            if (deltaTicks > DeltaPointTicks)
                            {
                                different = true;
                                dataInterruptionStart = values[i].LastChangingTime;
                            }
                            else
                            {
                                dataInterruptionEnd++;
                            }
                        }
                        else
                        {
                            // Gap state: the gap closes at the first master point strictly within
                            // 0.1 s of the held reserve point. Example: master at 0, 1, 2, 3 s and
                            // reserve at 0, 3 s; i=0 matches, i=1 opens a gap at 1 s, i=2 stays in
                            // it, and i=3 closes it, giving the range 1 s-3 s.
                            if (deltaTicks < DeltaPointTicks)
                            {
                                different = false;

                                //записать время начало прерывания dataInterruptionStart
                                DateTime startTime = new DateTime(dataInterruptionStart);
                                DateTime endTime = new DateTime(values[i].LastChangingTime);

                                // Ticks of unspecified kind are treated as UTC by ToLocalTime, so
                                // the ranges are shown in local time.
                                var startTimeString = startTime.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss.fff");
                                var endTimeString = endTime.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss.fff");
                                if (!string.IsNullOrEmpty(dataInterruption))
                                {
                                    dataInterruption += ", ";
                                }
                                dataInterruption += String.Format(startTimeString + "-" + endTimeString);
                                dataInterruptionStart = -1;
                                dataInterruptionEnd++;
                            }
                            else
                            {
                                different = true;
                            }
                        }
                    }
                    // A gap still open when the scan ends is not added. With equal lengths, points
                    // are compared by index using a strict below-threshold test, and any pair 0.1
                    // s or more apart makes the result false.
                    if (values.Length == valuesReserve.Length)
                    {
                        int total = 0;
                        int notEquals = 0;
                        for (int i = 0; i < values.Length; i++)
                        {
                            DateTime firstTicks = new DateTime(values[i].LastChangingTime);
                            DateTime secondTicks = new DateTime(valuesReserve[i].LastChangingTime);
                            var deltaTicks = Math.Abs((firstTicks - secondTicks).Ticks);
                            if (deltaTicks < DeltaPointTicks)
                            {
                                total++;
                            }
                            else
                            {
                                notEquals++;
                            }
                        }

                        if (total == values.Length)
                        {
                            valueCompareString = Strings.CheckHistoryDataIdentical;
                            result = true;
                        }
                        else
                        {
                            valueCompareString = Strings.CheckHistoryDataDifferentDataEqualsPointsCount;
                            result = false;
                        }

                    }
                    else
                    {
                        // Different lengths: the signed difference of the two last timestamps
                        // picks the message. Example: master last at 10:00:05 and reserve last at
                        // 10:00:02 give 30,000,000 ticks, above the threshold, so the message
                        // shows the span 00:00:03. A reserve ending later or within 0.1 s gives
                        // the by-points message, and the result stays false.
                        var lastDataTicks = values[values.Length - 1].LastChangingTime - valuesReserve[valuesReserve.Length - 1].LastChangingTime;
                        var firstTime = values[values.Length - 1].LastChangingDateTime.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss.fff");
                        var secondTime = valuesReserve[valuesReserve.Length - 1].LastChangingDateTime.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss.fff");
                        // The range from the reserve's last time to the master's last time is
                        // added to dataInterruption in the same start-end form.
                        dataInterruption += String.Format(secondTime + "-" + firstTime);
                        TimeSpan timeSpan = new TimeSpan(lastDataTicks);
                        if (lastDataTicks > DeltaPointTicks)
                        {
                            valueCompareString = String.Format(Strings.CheckHistoryDataDifferent, timeSpan.ToString());
                        }
                        else
                        {
                            valueCompareString = String.Format(Strings.CheckHistoryDataDifferentByPoints);
                        }
                    }
                    message = valueCompareString;
                    return result;
                }
                message = string.Empty;
                return false;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and rethrown, so the caller receives no out values.
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                throw;
            }
        }

        public List<HistorySource> GetHistorySources(Guid selectedGroupId)
        {
            // Returns a new list of the manager's sources whose SettingsGroupId equals the given
            // id, in the manager's order; the list is empty when none match.
            List<HistorySource> result = new List<HistorySource>();
            foreach (HistorySource source in m_manager.Sources)
            {
                if (source.SettingsGroupId.Equals(selectedGroupId))
                {
                    result.Add(source);
                }
            }
            return result;
        }

        public Guid GetSettingsGroupId(string settingsGroupNameItem)
        {
            // Name matching uses string.Equals, which is ordinal and case-sensitive. The first
            // match wins, and an unmatched name returns the default Guid.
            var result = new Guid();
            foreach (var group in m_manager.HistorySettingsGroups)
            {
                if (group.Name.Equals(settingsGroupNameItem))
                {
                    result = group.Id;
                    break;
                }
            }
            return result;
        }

        public string GetSettingsGroupName(Guid settingsGroupId)
        {
            // Returns the name of the first group with this id, or an empty string when none
            // matches.
            foreach (var group in m_manager.HistorySettingsGroups)
            {
                if (group.Id.Equals(settingsGroupId))
                {
                    return group.Name;
                }
            }
            return String.Empty;
        }

        public TrendStorageTypes GetSourceTrendStorageType(Guid settingsGroupId)
        {
            // The group is looked up by id through the collection's indexer. A storage type other
            // than compound or file also maps to CompoundStorage.
            var parameterStorage = m_manager.HistorySettingsGroups[settingsGroupId].HistorySettingsGroupStorage;
            if (parameterStorage.TypeId == HistorySettingsGroupCompoundStorage.StorageTypeId)
            {
                return TrendStorageTypes.CompoundStorage;
            }
            if (parameterStorage.TypeId == HistorySettingsGroupFileStorage.StorageTypeId)
            {
                return TrendStorageTypes.FileStorage;
            }
            return TrendStorageTypes.CompoundStorage;
        }

        private AttributeValue[] GetHistoryFromMasterStorageEx(GetDataSettings settings, HistorySource historySource, HistorySettingsGroupRuntime groupRuntime, out TimeSpan loadingTime)
        {
            // Applies the host's language to the current thread before loading; in the two-group
            // check this also runs on the task threads. The call sits outside the try, so an
            // exception there reaches the caller.
            HostConfiguration.Instance.ApplyLanguageToThread();
            try
            {
                loadingTime = TimeSpan.Zero;
                AttributeValue[] resultValues;
                // Start times earlier than 1 Jan 1754, read as UTC and converted to local time,
                // are replaced by DateTime.MinValue before the query.
                DateTime dateTime = new DateTime(1754, 1, 1, 0, 0, 0);
                dateTime = dateTime.ToLocalTime();

                DateTime startTime = settings.StartDateTime;
                if (startTime < dateTime)
                {
                    startTime = DateTime.MinValue;
                }

                // Both branches run the same query; only the true branch keeps the loading time
                // returned by the manager.
                if (settings.SyncAsyncQuery)
                {
                    loadingTime = m_manager.GetDataFromHistorySourcesEx(historySource, startTime, settings.EndDateTime, settings.PointsCount, settings.IncludeBounds, out resultValues, groupRuntime);
                }
                else
                {
                    m_manager.GetDataFromHistorySourcesEx(historySource, startTime, settings.EndDateTime, settings.PointsCount, settings.IncludeBounds, out resultValues, groupRuntime);
                }
                return resultValues;
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
            // On any exception the error is logged and an empty array is returned rather than
            // rethrown, so callers treat the point as having no data.
            loadingTime = TimeSpan.Zero;
            return new AttributeValue[] { };
        }

        private AttributeValue[] GetHistoryFromReserveStorageEx(GetDataSettings settings, HistorySource historySource, out TimeSpan reserveLoadingTime, string masterStorageId, HistorySettingsGroupRuntime reserveGroupRuntime)
        {
            // Returns an empty array when settings is null or UseReserveStorageType is neither
            // ProjectReserve nor AnotherReserve. It returns null when loading throws, unlike the
            // master loader, which returns an empty array.
            HostConfiguration.Instance.ApplyLanguageToThread();
            try
            {
                AttributeValue[] resultReserveValues = new AttributeValue[] { };
                reserveLoadingTime = TimeSpan.Zero;

                if (settings != null)
                {
                    // Same start-time clamp as in the master loader.
                    DateTime dateTime = new DateTime(1754, 1, 1, 0, 0, 0);
                    dateTime = dateTime.ToLocalTime();

                    DateTime startTime = settings.StartDateTime;
                    if (startTime < dateTime)
                    {
                        startTime = DateTime.MinValue;
                    }
                    // ProjectReserve reads the reserve storage through the given runtime;
                    // AnotherReserve reads the storage at settings.ReserveStoragePath, identified
                    // against masterStorageId. In each case both SyncAsyncQuery branches make the
                    // same call and keep the loading time.
                    if (settings.UseReserveStorageType == UseReserveStorage.ProjectReserve)
                    {
                        if (settings.SyncAsyncQuery)
                        {
                            reserveLoadingTime = m_manager.GetDataFromHistorySourcesFromReserveStorageEx(historySource, startTime, settings.EndDateTime, settings.PointsCount, settings.IncludeBounds, out resultReserveValues, reserveGroupRuntime);
                        }
                        else
                        {
                            reserveLoadingTime = m_manager.GetDataFromHistorySourcesFromReserveStorageEx(historySource, startTime, settings.EndDateTime, settings.PointsCount, settings.IncludeBounds, out resultReserveValues, reserveGroupRuntime);
                        }
                    }
                    if (settings.UseReserveStorageType == UseReserveStorage.AnotherReserve)
                    {
                        if (settings.SyncAsyncQuery)
                        {
                            reserveLoadingTime = m_manager.GetDataHistoryFromAnotherStorageEx(historySource, startTime, settings.EndDateTime, settings.PointsCount, settings.IncludeBounds, out resultReserveValues, settings.ReserveStoragePath, masterStorageId, reserveGroupRuntime);
                        }
                        else
                        {
                            reserveLoadingTime = m_manager.GetDataHistoryFromAnotherStorageEx(historySource, startTime, settings.EndDateTime, settings.PointsCount, settings.IncludeBounds, out resultReserveValues, settings.ReserveStoragePath, masterStorageId, reserveGroupRuntime);
                        }
                    }
                }

                return resultReserveValues;
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
            reserveLoadingTime = TimeSpan.Zero;
            return null;
        }

        public bool ExportExcelResults(string path, string firstSourceColumnHeader, string secondSourceColumnHeader, out int totalCount)
        {
            // Writes the rows of the latest compare call to a new workbook at path and returns
            // true with the row count. A FileNotFoundException sets totalCount to -1 and any other
            // exception sets it to 0; both are logged and return false. A null or empty path is
            // rejected by Constraints before the try, so that failure is not caught here.
            Constraints.CheckNotNullOrEmpty(path, "path");

            try
            {
                var optionsPath = path;
                totalCount = 0;
                using (var em = new ExcelManager())
                {
                    em.Create(optionsPath);
                    totalCount = ExportResultsToExcel(em, firstSourceColumnHeader, secondSourceColumnHeader, m_checkResults);
                    em.Save();
                }
                return true;
            }
            catch (FileNotFoundException ex)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                totalCount = -1;
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                totalCount = 0;
            }
            return false;
        }

        private int ExportResultsToExcel(ExcelManager em, string firstSourceColumnHeader, string secondSourceColumnHeader, List<CheckedValue> checkResults)
        {
            int count = 0;
            // Columns are built from character codes: 65 is 'A', so the bold header range spans A1
            // to K1 and the five titles go in A to E.
            int columnIndex = 65;
            em.RenameCurrentSheet("CheckHistory");
            var columnm1 = ((char)(columnIndex)).ToString() + "1";
            var columnmMax1 = ((char)(columnIndex + 10)).ToString() + "1";
            var paragraph1Font = new Font("Calibri", 11f, FontStyle.Bold);
            em.ChangeRangeFont(columnm1, columnmMax1, paragraph1Font);
            em.SetValue(((char)(columnIndex)).ToString() + "1", Strings.CheckHistoryPenFullNameColumn);
            em.SetValue(((char)(columnIndex + 1)).ToString() + "1", Strings.CheckHistoryResultColumn);
            em.SetValue(((char)(columnIndex + 2)).ToString() + "1", firstSourceColumnHeader);
            em.SetValue(((char)(columnIndex + 3)).ToString() + "1", secondSourceColumnHeader);
            em.SetValue(((char)(columnIndex + 4)).ToString() + "1", Strings.DataInterruptionInformation);
            int rowIndex = 2;
            // Data starts at row 2 with one row per CheckedValue. The gap text is added only when
            // non-empty, so such rows supply four values for the five-cell range A to E.
            foreach (var checkedValue in checkResults)
            {
                columnIndex = 65;
                IList<object> objList = new List<object>();
                objList.Add(checkedValue.Path);
                objList.Add(checkedValue.ResMessage);
                objList.Add(checkedValue.MasterCount);
                objList.Add(checkedValue.ReserveCount);
                if (!String.IsNullOrEmpty(checkedValue.DataInterruption))
                {
                    objList.Add(checkedValue.DataInterruption);
                }
                // The cast holds because objList was created as a List<object>.
                var objListToSet = (List<object>)objList;
                em.SetRangeValues(((char)(columnIndex)).ToString() + rowIndex.ToString(CultureInfo.InvariantCulture), ((char)(columnIndex + 4)).ToString() + rowIndex.ToString(CultureInfo.InvariantCulture), objListToSet);
                rowIndex++;
                count++;
            }
            // Columns are auto-fitted after all rows are written; the returned count equals the
            // number of rows.
            em.SetSheetAutoFit();
            return count;
        }

        public bool ExportResultsToCsv(string path, string firstSourceColumnHeader, string secondSourceColumnHeader, out int totalCount)
        {
            try
            {
                using (var fs = new FileStream(path, FileMode.Create))
                {
                    // FileMode.Create overwrites any existing file. NewLine is set to empty, so
                    // WriteLine adds no line break of its own and each line carries an explicit
                    // \n.
                    var writer = new StreamWriter(fs, Encoding.Default) { NewLine = string.Empty };
                    totalCount = 0;

                    var headerValues = new List<string>
                    {
                        Strings.CheckHistoryPenFullNameColumn,
                        Strings.CheckHistoryResultColumn,
                        firstSourceColumnHeader,
                        secondSourceColumnHeader,
                        Strings.DataInterruptionInformation
                    };
                    // The header is the five titles joined by ';'.
                    var headerString = string.Join(";", headerValues) + "\n";
                    writer.WriteLine(headerString);

                    foreach (var checkedValue in m_checkResults)
                    {

                        var line = new StringBuilder();

                        // Row layout is path;message;master count;reserve count, then ;gaps only
                        // when gap text exists, then a closing ';', for example
                        // N.T.A;msg;120;118;\n when no gaps were found.
                        line.Append(checkedValue.Path);
                        line.Append(';');
                        line.Append(checkedValue.ResMessage);
                        line.Append(';');
                        line.Append(checkedValue.MasterCount);
                        line.Append(';');
                        line.Append(checkedValue.ReserveCount);
                        if (!String.IsNullOrEmpty(checkedValue.DataInterruption))
                        {
                            line.Append(';');
                            line.Append(checkedValue.DataInterruption);
                        }
                        line.Append(";\n");
                        writer.WriteLine(line.ToString());
                        totalCount++;
                    }

                    // Closing the writer flushes its buffer before the stream is closed.
                    writer.Close();
                    fs.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
            // After any logged exception the count is reset to 0, even if some rows were already
            // written, and false is returned.
            totalCount = 0;
            return false;
        }

        public List<string> GetHistorySettingsGroupsName()
        {
            // Returns every group's name in the collection's enumeration order.
            var result = new List<string>();
            foreach (var group in m_manager.HistorySettingsGroups)
            {
                result.Add(group.Name);
            }
            return result;
        }
        #endregion
    }
}
