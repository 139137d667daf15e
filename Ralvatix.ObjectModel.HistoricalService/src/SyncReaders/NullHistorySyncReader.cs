/*
 * A reader with no data behind it: it never reports itself disposed, returns an empty array for
 * any time range, count or bounds setting, and its Dispose does nothing, so it can be read and
 * disposed any number of times.
 */
using System;

using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.HistoricalService.SyncReaders
{
    internal class NullHistorySyncReader : IHistorySyncReader, IDisposable
    {
        #region IHistorySyncReader Members
        public bool IsDisposed
        {
            get
            {
                return false;
            }
        }

        public void ReadRaw(DateTime startTime, DateTime endTime, bool isReturnBounds, out AttributeValue[] attributes)
        {
            ReadRaw(startTime, endTime, 0, isReturnBounds, out attributes);
        }

        public void ReadRaw(DateTime startTime, DateTime endTime, int count, bool isReturnBounds, out AttributeValue[] attributes)
        {
            attributes = new AttributeValue[0];
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
        }
        #endregion
    }
}
