/*
 * Persists one table's rows in compound-file storage, inside a substorage named from a Guid that
 * holds a stream of the same name. LoadData reads a header (row count, next record id) and then
 * every column in m_columns order, so SaveData and SaveDataWithClean must write exactly the same
 * sequence. The save paths run only when IsDirty is set. SaveDataWithClean deletes the old stream
 * before writing, whereas SaveData writes over it. SaveStructure prunes streams that no longer
 * belong to the table stream or to any column.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Ralvatix.Tools.CompoundFile;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.DataBase.Resources;

#endregion

namespace Ralvatix.DataBase
{
    public partial class Table
    {
        /// <summary>
        /// Stream layout: row count (int32), next id (int64), then each column's data in m_columns
        /// order, with the deleted flags first. A read failure clears the rows and logs the error
        /// instead of throwing. The index is rebuilt whether or not the table stream existed.
        /// </summary>
        internal void LoadData(Storage tablesStorage, int version)
        {
            // The name comes from m_owner.Id. When the substorage does not exist, the loaded state
            // is left as it is, and only the index rebuild and dirty reset below run.
            string tableStreamName = StringUtilities.GuidToName(m_owner.Id);
            if (tablesStorage.IsExist(tableStreamName))
                using (
                    Storage tableStorage = tablesStorage.OpenStorage(tableStreamName, Storage.OpenMode.OpenExisting,
                        Storage.AccessMode.Read))
                {
                    try
                    {
                        using (
                            Stream stream = tableStorage.OpenStream(tableStreamName, Storage.OpenMode.OpenExisting,
                                Storage.AccessMode.Read))
                        {
                            var reader = new BinaryReader(stream);
                            // The header order must match SaveData: an int32 row count followed by
                            // an int64 next record id. Swapping them would misread every existing
                            // file.
                            m_rows = reader.ReadInt32();
                            m_nextRecordId = reader.ReadInt64();
                            // Удаления считываются всегда (загружаются в самую первую колонку):
                            m_columns[0].LoadData(stream, version);
                            // Each column reads its own bytes from the shared stream position, so
                            // this order must match the save loop. The version lets a column read
                            // an older layout.
                            for (int i = 1; i < m_columns.Count; i++)
                                m_columns[i].LoadData(stream, version);
                        }
                    }
                    catch (Exception exception)
                    {
                        // A failure part-way through may already have replaced m_rows,
                        // m_nextRecordId and some columns, so the table is cleared before logging,
                        // and loading continues without throwing.
                        Clear();
                        Log.System.TraceData(TraceEventType.Error, 0, exception);
                    }
                }
            // This runs on every path, so m_index matches the rows now present, including after
            // Clear or when no stream was found.
            BuildIndex();
            m_isDirty = false;
        }

        /// <summary>
        /// Skipped when nothing is dirty. On failure the storage is reverted and the exception
        /// rethrown. The dirty flags are not cleared here.
        /// </summary>
        internal void SaveData(Storage tablesStorage)
        {
            string tableStreamName = StringUtilities.GuidToName(Id);
            // A table that is not dirty does no I/O, and its existing stream is left untouched.
            if (IsDirty)
                using (
                    Storage tableStorage = tablesStorage.OpenStorage(tableStreamName, Storage.OpenMode.OpenAndCreateIfNotExist,
                        Storage.AccessMode.ReadWrite))
                {
                    try
                    {
                        using (
                            Stream stream = tableStorage.OpenStream(tableStreamName, Storage.OpenMode.OpenAndCreateIfNotExist,
                                Storage.AccessMode.ReadWrite))
                        {
                            var writer = new BinaryWriter(stream);
                            // This writes the same header that LoadData reads. The columns then
                            // follow, with the deleted flags in m_columns[0] first.
                            writer.Write(m_rows);
                            writer.Write(m_nextRecordId);
                            m_columns[0].SaveData(stream);
                            for (int i = 1; i < m_columns.Count; i++)
                                m_columns[i].SaveData(stream);
                        }
                        // The commit happens after the stream's using block has closed it. On any
                        // exception, Revert discards the partial write instead.
                        tableStorage.Commit();
                    }
                    catch (Exception storageException)
                    {
                        DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, storageException);
                        tableStorage.Revert();
                        // After Revert the exception is rethrown unchanged, so the caller sees the
                        // original failure.
                        throw;
                    }
                }
        }

        /// <summary>
        /// Same layout as SaveData, but any existing stream is deleted and committed first, and the
        /// new stream is truncated before writing, so no stale tail bytes remain.
        /// </summary>
        public void SaveDataWithClean(Storage tablesStorage)
        {
            string tableStreamName = StringUtilities.GuidToName(Id);
            if (IsDirty)
            {
                using (Storage tableStorage = tablesStorage.OpenStorage(tableStreamName, Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.ReadWrite))
                {
                    try
                    {
                        // Deleting and committing in a separate storage session means the second
                        // open below starts with no old stream.
                        if (tableStorage.IsExist(tableStreamName))
                        {
                            tableStorage.Delete(tableStreamName);
                            tableStorage.Commit();
                        }
                    }
                    catch (Exception storageException)
                    {
                        DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, storageException);
                        tableStorage.Revert();
                        throw;
                    }
                }

                using (Storage tableStorage = tablesStorage.OpenStorage(tableStreamName, Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.ReadWrite))
                {
                    try
                    {
                        using (Stream stream = tableStorage.OpenStream(tableStreamName, Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.ReadWrite))
                        {
                            // The stream is truncated and rewound before writing. Even if an old
                            // stream were returned here, a shorter new payload would then leave no
                            // old tail bytes for LoadData to read after the last column.
                            stream.SetLength(0);
                            stream.Flush();
                            stream.Seek(0, SeekOrigin.Begin);

                            var writer = new BinaryWriter(stream);
                            writer.Write(m_rows);
                            writer.Write(m_nextRecordId);
                            m_columns[0].SaveData(stream);
                            for (int i = 1; i < m_columns.Count; i++)
                                m_columns[i].SaveData(stream);
                        }
                        tableStorage.Commit();
                    }
                    catch (Exception storageException)
                    {
                        DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, storageException);
                        tableStorage.Revert();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes streams in the table storage that match neither the table stream nor any column.
        /// Column 0 is matched by its name parsed as a Guid; the other columns are matched by Id.
        /// </summary>
        internal void SaveStructure(Storage tablesStorage, bool isForce)
        {
            string tableStreamName = StringUtilities.GuidToName(Id);
            // isForce lets the pruning run on a table that has no unsaved changes.
            if (IsDirty || isForce)
                using (
                    Storage tableStorage = tablesStorage.OpenStorage(tableStreamName, Storage.OpenMode.OpenAndCreateIfNotExist,
                        Storage.AccessMode.ReadWrite))
                {
                    try
                    {
                        // Streams are gathered first and deleted in the second loop, so the
                        // storage is not changed while it is being enumerated.
                        IList<ElementInfo> regularStreams = new List<ElementInfo>();
                        foreach (ElementInfo elementInfo in tableStorage)
                            if (elementInfo.ElementType == ElementInfo.ElementTypeCode.Stream)
                                regularStreams.Add(elementInfo);

                        foreach (ElementInfo regularElement in regularStreams)
                        {
                            if (regularElement.Name != tableStreamName)
                            {
                                bool elementExists = false;
                                if (m_columns.Count > 0)
                                {
                                    Column column = m_columns[0];
                                    // Column 0 is matched by its name parsed as a Guid. A name
                                    // that is not a Guid string makes the Guid constructor throw,
                                    // which falls through to Revert and rethrow.
                                    elementExists =
                                        (StringUtilities.GuidToName(new Guid(column.Name)) == regularElement.Name);
                                    if (!elementExists)
                                        for (int indexColumn = 1; indexColumn < m_columns.Count; indexColumn++)
                                        {
                                            column = m_columns[indexColumn];
                                            // Every other column matches when its Id, formatted by
                                            // the same GuidToName as the table stream, equals the
                                            // stream name.
                                            if (StringUtilities.GuidToName(column.Id) == regularElement.Name)
                                            {
                                                elementExists = true;
                                                break;
                                            }
                                        }
                                }
                                // For example, if the storage holds the table stream plus streams
                                // for columns A and B, and only A remains in m_columns, then only
                                // B's stream is deleted.
                                if (!elementExists) tableStorage.Delete(regularElement.Name);
                            }
                        }
                        tableStorage.Commit();
                    }
                    catch
                    {
                        // Reverting undoes any deletions made before the failure, so the prune is
                        // applied either completely or not at all.
                        tableStorage.Revert();
                        throw;
                    }
                }
        }
    }
}
