using System;
using System.Collections.Generic;

using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.SyncReaders
{
    /// <summary>
    /// Wraps a custom history reader supplied by a tagged object's data access; after Dispose every
    /// read returns an empty array.
    /// </summary>
    internal class TaggedObjectSyncReader : IHistorySyncReaderEx
    {
        #region Fields
        private readonly ITaggedObjectTreeNode m_taggedObjectTreeNode;
        private IHistorySyncReader m_taggedObjectSyncReader;
        #endregion

        #region Constructors
        public TaggedObjectSyncReader(ITaggedObjectTreeNode taggedObjectTreeNode, IHistorySyncReader customReader)
        {
            if (taggedObjectTreeNode == null)
            {
                throw new ArgumentNullException("taggedObjectTreeNode");
            }

            if (customReader == null)
            {
                throw new ArgumentNullException("customReader");
            }

            m_taggedObjectTreeNode = taggedObjectTreeNode;
            m_taggedObjectSyncReader = customReader;
        }
        #endregion

        #region Properties
        public ITaggedObjectTreeNode TaggedObjectTreeNode
        {
            get
            {
                return m_taggedObjectTreeNode;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// True only when the data access is a custom history source and, if it also exposes a
        /// controller, that controller accepts this tag and attribute; without a controller every
        /// tag is accepted.
        /// </summary>
        public static bool SupportsCustomSyncReader(ITaggedObjectTreeNode taggedObjectNode, String tag, String attribute)
        {
            if (!(taggedObjectNode.DataAccess is ICustomHistorySource))
            {
                return false;
            }

            ICustomHistorySourceControl customController = taggedObjectNode.DataAccess as ICustomHistorySourceControl;
            if (customController != null)
            {
                if (!customController.IsReturnCustomHistoryReaderFor(tag, attribute))
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region IHistorySyncReader Members
        public bool IsDisposed
        {
            get { return m_taggedObjectSyncReader == null; }
        }

        public void ReadRaw(DateTime startTime, DateTime endTime, bool isReturnBounds, out AttributeValue[] attributes)
        {
            ReadRaw(startTime, endTime, 0, isReturnBounds, out attributes);
        }

        /// <summary>
        /// Reads attributes from underlying history source.
        /// </summary>
        /// <param name="startTime">
        /// The initial time stamp for the time interval
        /// from which attributes are read
        /// (inclusive).
        /// </param>
        /// <param name="endTime">
        /// The final time stamp for the time interval
        /// from which attributes are read
        /// (exclusive).
        /// </param>
        /// <param name="count">
        /// The maximum count of attributes to read.
        /// Zero value denote infinity.
        /// </param>
        /// <param name="isReturnBounds">
        /// Specifies whether to return bounding values
        /// per time stamps equal to start and end time
        /// that are absent in the database.
        /// </param>
        /// <param name="attributes">
        /// When method returns it is filled with read attributes.
        /// </param>
        /// <seealso cref="Ralvatix.ObjectModel.HistoricalServiceInterfaces.IHistorySyncReader.ReadRaw(DateTime, DateTime, int, bool, out AttributeValue[])"/>
        public void ReadRaw(DateTime startTime, DateTime endTime, int count, bool isReturnBounds, out AttributeValue[] attributes)
        {
            // Read the field once so a concurrent Dispose cannot null it between the check and the
            // call.
            IHistorySyncReader customReader = m_taggedObjectSyncReader;
            if (customReader != null)
            {
                customReader.ReadRaw(startTime, endTime, count, isReturnBounds, out attributes);
            }
            else
            {
                attributes = new AttributeValue[0];
            }
        }

        public IList<AttributeValue> ReadInterpolated(DateTime startTime, DateTime endTime, int count, bool isReturnBounds, int intervalsCount, IntervalSplitMode splitMode)
        {
            // Interpolation is built on this wrapper's raw reads, so it also returns empty data
            // after disposal.
            return InterpolatedHistoryDataHelper.ReadInterpolated(this, startTime, endTime, count, isReturnBounds, intervalsCount, splitMode);
        }     
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            IHistorySyncReader customReader = m_taggedObjectSyncReader;
            if (customReader != null)
            {
                customReader.Dispose();
            }

            // Cleared after disposing the inner reader; IsDisposed reports true from then on.
            m_taggedObjectSyncReader = null;
        }
        #endregion
    }
}
