/*
 * Reads the stored history of one OPC HDA tag through a connector runtime and tag descriptor that
 * are fixed at construction. LoadHistory picks a synchronous or an asynchronous path. Each path
 * refreshes the connector's tag-name-to-item mapping, asks the connector for a reader and reads
 * raw values. A read that gets a reader then rewrites the values' quality codes; each path clears
 * the connector's readers and returns the elapsed time. When an exception is thrown, either path
 * logs it and returns an empty array with TimeSpan.Zero.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.HistoryReaders;
using Ralvatix.ObjectModel.OPCHDAConnector.TagManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.OPCHDAConnector
{
    /// <summary>
    /// Holds the read state of a single helper instance, so each tag preview gets its own helper
    /// instance.
    /// </summary>
    public class OPCHDATagLoadHistoryHelper : ILoadHistoryHelper
    {
        #region Private fields

        /// <summary>
        /// Stays null until an asynchronous read obtains a reader, and is then replaced by each
        /// later one; CancelRead acts on whichever wrapper is current.
        /// </summary>
        private AsyncReaderWrapper m_asyncReaderWrapper;
        /// <summary>
        /// Per instance, so async loads of other helpers on other tags keep their own handle.
        /// </summary>
        private IAsyncResult m_asyncResult;

        /// <summary>
        /// Both fields are set once by the constructor after its null checks and are never
        /// reassigned.
        /// </summary>
        private readonly OPCHDAConnectorRuntime m_connector;
        private readonly OPCHDATagDescriptor m_tagDescriptor;

        #endregion

        #region Static fields

        //HELP INIT
        private const string HelpTopicID = "opchda_using";

        #endregion

        #region Ctor

        public OPCHDATagLoadHistoryHelper(OPCHDAConnectorRuntime owner, OPCHDATagDescriptor tagDescriptor)
        {
            Constraints.CheckNotNull(owner, @"owner");
            Constraints.CheckNotNull(tagDescriptor, @"tagDescriptor");

            m_connector = owner;
            m_tagDescriptor = tagDescriptor;
        }
        #endregion

        #region ILoadHistoryHelper methods

        /// <summary>
        /// Falls back to an empty string when the descriptor's full name is null or empty, so
        /// callers never get null here.
        /// </summary>
        public string GetSourceFullName()
        {
            if (m_tagDescriptor != null &&
                !string.IsNullOrEmpty(m_tagDescriptor.FullName))
            {
                return m_tagDescriptor.FullName;
            }
            return string.Empty;
        }

        /// <summary>
        /// isSyncQuery chooses the path; only the asynchronous path passes loadAttributeName on to
        /// the reader query.
        /// </summary>
        public TimeSpan LoadHistory(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName)
        {
            Constraints.CheckNotNull(startDateTime, @"startDateTime");
            Constraints.CheckNotNull(endDateTime, @"endDateTime");
            Constraints.CheckNotNull(pointsCount, @"pointsCount");
            Constraints.CheckNotNull(includeBounds, @"includeBounds");
            Constraints.CheckNotNull(isSyncQuery, @"isSyncQuery");
            Constraints.CheckNotNull(loadAttributeName, @"loadAttributeName");

            if (isSyncQuery)
            {
                return SyncGetHistoryFormOPCHDATag(startDateTime, endDateTime, pointsCount, includeBounds,
                    out values, loadAttributeName);
            }

            return AsyncGetHistoryFormOPCHDATag(startDateTime, endDateTime, pointsCount, includeBounds,
                out values, loadAttributeName);
        }

        public TimeSpan LoadReserveHistory(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName)
        {
            throw new NotImplementedException();
        }

        public TimeSpan LoadReserveHistoryFromProject(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName)
        {
            throw new NotImplementedException();
        }

        public TimeSpan LoadReserveHistoryFromAnotherStorage(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName,
            string reserveStoragePath, string masterStorageId)
        {
            throw new NotImplementedException();
        }

        public TimeSpan LoadReserveHistoryFromAnotherGroup(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName,
            string storageGroupName)
        {
            throw new NotImplementedException();
        }

        public TimeSpan LoadReserveHistoryFromAnotherStorage(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName, string reserveStoragePath)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Matches the attribute name that the synchronous path always queries.
        /// </summary>
        public List<string> GetTagAttributesList()
        {
            return new List<string> {"Value"};
        }

        public TrendStorageTypes GetSourceTrendStorageType()
        {
            throw new NotImplementedException();
        }

        public bool GetIsTrendReservation()
        {
            throw new NotImplementedException();
        }

        public List<string> GetHistorySettingsGroupsName()
        {
            throw new NotImplementedException();
        }
        #endregion

        #region Public methods

        public string LoadHistoryHelpTopicId { get { return HelpTopicID; } }

        public string GetMasterStorageId()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Does nothing before the first asynchronous read has created a wrapper.
        /// </summary>
        public void CancelRead()
        {
            if (m_asyncReaderWrapper != null)
            {
                m_asyncReaderWrapper.Cancel();
            }
        }

        #endregion

        #region Private methods

        private TimeSpan AsyncGetHistoryFormOPCHDATag(DateTime startDateTime, DateTime endDateTime, int pointsCount,
            bool includeBounds, out AttributeValue[] values, string loadAttributeName)
        {
            Constraints.CheckNotNull(m_tagDescriptor, @"tagDescriptor");
            Constraints.CheckNotNull(m_connector, @"connector");

            Constraints.CheckNotNull(startDateTime, @"startDateTime");
            Constraints.CheckNotNull(endDateTime, @"endDateTime");
            Constraints.CheckNotNull(pointsCount, @"pointsCount");
            Constraints.CheckNotNull(includeBounds, @"includeBounds");
            Constraints.CheckNotNull(loadAttributeName, @"loadAttributeName");

            try
            {
                // The out parameter is assigned first, so every path out of the try leaves it set,
                // including an exception raised before the read.
                values = new AttributeValue[0];
                var stopwatch = new Stopwatch();
                stopwatch.Start();

                // Runs on both paths before the reader query.
                m_connector.UpdateTagNameToItemId();

                // When asynchronous reads are unsupported, control leaves the try and reaches the
                // empty result with TimeSpan.Zero; there is no fallback to the synchronous path
                // and nothing is logged.
                if (m_connector.IsAsyncSupported)
                {
                    var historyAsyncReader = m_connector.QueryHistoryAsyncReader(m_tagDescriptor.Name, loadAttributeName);

                    // With no reader, values stay empty but the readers are still cleared, and the
                    // measured time is returned rather than TimeSpan.Zero.
                    if (historyAsyncReader != null)
                    {
                        m_asyncReaderWrapper = new AsyncReaderWrapper(historyAsyncReader);

                        // No callback or state is passed, and EndReadRaw is called right away on
                        // the same result. This method therefore waits for the read and returns
                        // its values to the caller directly, while m_asyncResult keeps the handle.
                        m_asyncResult = m_asyncReaderWrapper.BeginReadRaw(startDateTime, endDateTime, pointsCount, includeBounds, null, null);
                        // Copies the returned values into a new array, and ModifyQuality then
                        // edits that array.
                        values = new List<AttributeValue>(m_asyncReaderWrapper.EndReadRaw(m_asyncResult)).ToArray();

                        ModifyQuality(values);
                    }

                    m_connector.ClearingReaders();

                    stopwatch.Stop();
                    return stopwatch.Elapsed;
                }
            }
            catch (Exception e)
            {
                // Logs the exception as an error with event id 0, then control falls through to
                // the empty result below.
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, e);
            }

            values = new AttributeValue[0];
            return TimeSpan.Zero;
        }

        private TimeSpan SyncGetHistoryFormOPCHDATag(DateTime startDateTime, DateTime endDateTime, int pointsCount,
            bool includeBounds, out AttributeValue[] values, string loadAttributeName)
        {
            Constraints.CheckNotNull(startDateTime, @"startDateTime");
            Constraints.CheckNotNull(endDateTime, @"endDateTime");
            Constraints.CheckNotNull(pointsCount, @"pointsCount");
            Constraints.CheckNotNull(includeBounds, @"includeBounds");

            try
            {
                values = new AttributeValue[0];
                var stopwatch = new Stopwatch();
                stopwatch.Start();

                m_connector.UpdateTagNameToItemId();

                // Always asks for the "Value" attribute, whatever loadAttributeName the caller
                // passed to LoadHistory.
                var historySyncReader = m_connector.QueryHistorySyncReader(m_tagDescriptor.Name, @"Value");

                if (historySyncReader != null)
                {
                    // ReadRaw's out argument replaces the empty array assigned above.
                    historySyncReader.ReadRaw(startDateTime, endDateTime, pointsCount, includeBounds, out values);

                    ModifyQuality(values);
                }

                // Skipped when the read throws, so readers from a failed read stay until the next
                // successful load or the close of the Load history window (the runtime's Dispose)
                // clears them.
                m_connector.ClearingReaders();

                stopwatch.Stop();
                return stopwatch.Elapsed;
            }
            catch (Exception e)
            {
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, e);
            }

            values = new AttributeValue[0];
            return TimeSpan.Zero;
        }
        #endregion

        #region Private static methods

        /// <summary>
        /// Rewrites each quality code in place as 192, 64 or 0 according to the OPCQualityUtilities
        /// checks; an empty array leaves the loop without doing anything. The three tests are
        /// separate ifs, not else-if, so each later test sees the value an earlier one may have
        /// written. For example, a value judged good becomes 192, and the uncertain and bad tests
        /// are then run on 192. A quality that matches none of the three tests is kept as it is.
        /// </summary>
        private static void ModifyQuality(AttributeValue[] values)
        {
            for (var i = 0; i < values.Length; i++)
            {
                if (OPCQualityUtilities.IsGoodQuality(values[i].Quality))
                {
                    values[i].Quality = 192;
                }

                if (OPCQualityUtilities.IsUncertainQuality(values[i].Quality))
                {
                    values[i].Quality = 64;
                }

                if (OPCQualityUtilities.IsBadQuality(values[i].Quality))
                {
                    values[i].Quality = 0;
                }
            }
        }
        #endregion
    }
}
