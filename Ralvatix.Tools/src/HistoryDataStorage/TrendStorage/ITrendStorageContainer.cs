/*
 * Disposable container that is opened with an access mode and closed explicitly.
 */
using System;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage
{
    public interface ITrendStorageContainer : IDisposable
    {
        void Open(AccessMode accessMode);
        void Close();        
    }
}
