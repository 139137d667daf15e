/*
 * Exposes one compound file on disk as a stream service. Open opens the file, or with ReadWrite
 * also creates it, and then opens or creates the sub-storage named by the storage id; the result
 * becomes RootStorage. CreateStream, OpenStream, RenameStream, DeleteStream and the version-format
 * methods all work through RootStorage, so Open must succeed before any of them is called. Close
 * commits and releases RootStorage first and the file-level storage second, and Dispose simply
 * calls Close. GetStorageLength measures the file through the file system rather than through the
 * storage.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.CompoundFile
{
    public class CompoundStorage : IStreamService, ITrendStorageContainer, IDisposable
    {
        #region Fields
        private readonly string m_filename;
        private readonly string m_storageId;
        /// <summary>
        /// Holds the file-level storage only while a sub-storage is open inside it. With an empty
        /// storage id, Open hands the file-level storage to RootStorage and leaves this field null,
        /// so Close never commits or disposes the same object twice.
        /// </summary>
        private Storage m_fileStorage;
        private readonly FileInfo m_storageFileInfo;
        #endregion

        #region Constructor
        public CompoundStorage(string fileName, string storageId, TraceSource trace)
        {
            Constraints.CheckNotNullOrEmpty(fileName, "fileName");
            // Unlike the file name, the storage id may be empty; an empty id makes Open use the
            // file's own root storage instead of a named sub-storage.
            Constraints.CheckNotNull(storageId, "storageId");

            m_filename = fileName;
            m_storageId = storageId;

            m_storageFileInfo = new FileInfo(m_filename);

            // Checked once, before Open can create the file, and never updated afterwards.
            IsNew = !File.Exists(fileName);
            Trace = trace;
        }
        #endregion

        #region Properties

        public string FileName => m_filename;
        protected Storage RootStorage { get; private set; }
        protected TraceSource Trace { get; private set; }
        public bool IsNew { get; private set; }
        protected virtual string VersionId => "VersionStream";
        #endregion

        #region Public API

        /// <summary>
        /// Returns the stored int only when the version stream is exactly 4 bytes long. A stream of
        /// any other length, a missing stream (reported as IOException) or a COM failure all give
        /// 0, and only COM failures are traced.
        /// </summary>
        public int ReadVersionFormat()
        {
            try
            {
                using (var stream = RootStorage.OpenStream(VersionId, Storage.OpenMode.OpenExisting, Storage.AccessMode.Read))
                {
                    if (stream.Length == 4)
                    {
                        using (var reader = new BinaryReader(stream))
                        {
                            return reader.ReadInt32();
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (COMException com)
            {
                Trace.TraceData(TraceEventType.Error, 0, com);
            }
            return 0;
        }

        public void WriteVersionFormat(int version)
        {
            try
            {
                // CreateNew maps to STGM.CREATE in Storage.OpenStream, so an existing version
                // stream is replaced rather than appended to. Disposing the writer flushes the
                // buffered stream, and any failure is traced and swallowed.
                using (var stream = RootStorage.OpenStream(VersionId, Storage.OpenMode.CreateNew, Storage.AccessMode.Write))
                {
                    using (var writer = new BinaryWriter(stream))
                    {
                        writer.Write(version);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceData(TraceEventType.Error, 0, ex);
            }
        }

        /// <summary>
        /// Both branches ask for ReadWrite access on the storages; they differ only in whether a
        /// missing file or sub-storage is created. Any other AccessMode value opens nothing and
        /// leaves RootStorage null. Exceptions from Storage are not caught here.
        /// </summary>
        public void Open(AccessMode accessMode)
        {
            if (accessMode == AccessMode.ReadWrite)
            {
                m_fileStorage = Storage.OpenCompoundFile(m_filename, Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.ReadWrite);
                if (m_fileStorage != null)
                {
                    // With a non-empty id, RootStorage is a child storage and m_fileStorage keeps
                    // the parent open beneath it.
                    if (m_storageId.Length > 0)
                    {
                        RootStorage = m_fileStorage.OpenStorage(m_storageId, Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.ReadWrite);
                    }
                    else
                    {
                        RootStorage = m_fileStorage;
                        m_fileStorage = null;
                    }
                }
            }
            if (accessMode == AccessMode.Read)
            {
                m_fileStorage = Storage.OpenCompoundFile(m_filename, Storage.OpenMode.OpenExisting, Storage.AccessMode.ReadWrite);
                if (m_fileStorage != null)
                {
                    if (m_storageId.Length > 0)
                    {
                        RootStorage = m_fileStorage.OpenStorage(m_storageId, Storage.OpenMode.OpenExisting, Storage.AccessMode.ReadWrite);
                    }
                    else
                    {
                        RootStorage = m_fileStorage;
                        m_fileStorage = null;
                    }
                }
            }
        }

        /// <summary>
        /// Commits the child before the parent, so the sub-storage's changes reach the file-level
        /// storage before that storage is committed. An IOException goes to IOErrorPublisher and
        /// any other failure is traced. The finally block still releases whatever the try left
        /// open, and because both fields end up null, a second Close does nothing.
        /// </summary>
        public void Close()
        {
            try
            {
                if (RootStorage != null)
                {
                    RootStorage.Commit();
                    RootStorage.Dispose();
                    RootStorage = null;
                }
                if (m_fileStorage != null)
                {
                    m_fileStorage.Commit();
                    m_fileStorage.Dispose();
                    m_fileStorage = null;
                }
            }
            catch (IOException ex)
            {
                IOErrorPublisher.Publish(this, ex);
            }
            catch (Exception ex)
            {
                Trace.TraceData(TraceEventType.Error, 0, ex);
            }
            finally
            {
                RootStorage?.Dispose();
                m_fileStorage?.Dispose();
                m_fileStorage = null;
                RootStorage = null;
            }
        }

        public void Dispose()
        {
            Close();
        }

        public Stream CreateStream(string id)
        {
            // The stream is created with STGM.CREATE, so an existing stream with the same id is
            // replaced by an empty one. OpenStream, below, keeps an existing stream and creates
            // one only when none exists.
            return RootStorage.OpenStream(id, Storage.OpenMode.CreateNew, Storage.AccessMode.ReadWrite);
        }

        public Stream OpenStream(string id)
        {
            return RootStorage.OpenStream(id, Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.ReadWrite);
        }

        public void RenameStream(string oldId, string newId)
        {
            RootStorage.Rename(oldId, newId);
            // Commits straight away, so the rename is kept even if Close is never reached.
            RootStorage.Commit();
        }

        public void DeleteStream(string id)
        {
            // The bool from Storage.Delete, which is false when no element has that id, is not
            // checked; the storage is committed either way.
            RootStorage.Delete(id);
            RootStorage.Commit();
        }

        public long GetStorageLength()
        {
            // FileInfo keeps the length it read earlier, so Refresh is needed to pick up growth
            // since the last call.
            m_storageFileInfo.Refresh();
            return m_storageFileInfo.Length;
        }

        public string GetStorageId() => m_storageId;

        #endregion
    }
}
