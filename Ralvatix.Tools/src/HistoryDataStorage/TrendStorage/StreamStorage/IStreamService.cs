/*
 * Stream-based trend container that creates, opens, renames and deletes streams by id and reports
 * its total length and storage id.
 */
using System;
using System.IO;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage
{
    public interface IStreamService : ITrendStorageContainer, IDisposable
    {
        Stream CreateStream (string id);
        Stream OpenStream (string id);

        void RenameStream (string oldId, string newId);
        void DeleteStream (string id);

        long GetStorageLength ();
        string GetStorageId ();
    }
}
