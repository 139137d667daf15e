/*
 * Base for history settings group storages kept in a database container, held in m_storage and
 * shared by all members. Open validates its arguments, remembers the group and task queue, and
 * asks the subclass for the container through OpenStorageInternal; members guarded by
 * CheckStorageOpened throw until that has succeeded. Close lets the subclass release the container
 * through CloseStorageInternal before clearing the field, while Dispose closes the container
 * directly. ClearHistorySource maps the attribute TypeCode to a CLR type and clears that trend
 * through a typed storage over the same container. Serialization adds no data at this level;
 * subclasses add their own fields.
 */
using System;
using System.Data.OleDb;
using System.Diagnostics;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Tools.HistoryDataStorage.TrendProcessing;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage;
using Ralvatix.Tools.Utilities;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage
{
    [Serializable]
    public abstract class HistorySettingsGroupDataBaseStorage :
        IHistorySettingsGroupStorage,
        IDisposable,
        ISerializable,
        ICloneable,
        IReplicationStorage
    {
        #region Fields

        // Внутреннее хранилище.
        protected ITrendStorageContainer m_storage;

        /// <summary>
        /// Set by Open and passed to the trend factory for every history source opened.
        /// </summary>
        protected IHistorySettingsGroup m_group;
        protected TrendStorageTasksQueue m_taskQueue;
        #endregion

        #region Abstract methods

        /// <summary>
        /// Identifies the storage kind; the license compares it against the PostgreSQL type id to
        /// decide whether the storage is in use.
        /// </summary>
        public abstract Guid TypeId
        {
            get;
        }

        public abstract string GetHistorySourceLocation();

        public abstract void SetStoragePath(string storagePath);

        public abstract bool CheckStorageState(string groupName, Guid groupId, out string errorMessage);
        public abstract bool CheckHistorySettings(string groupName, Guid groupId, List<TagMetaData> tagsList, Guid projectItemId, out string troubleMessage);
        /// <summary>
        /// The returned container becomes m_storage, so it must be ready for use by the factory and
        /// ClearStorage.
        /// </summary>
        protected abstract ITrendStorageContainer OpenStorageInternal(string projectItemFileName, string storageId, AccessMode accessMode);

        protected abstract void CloseStorageInternal();
        #endregion

        // Реплицирует настройки из группы настроек (имя, id, список тегов с настройками, включая источник и процессоры) 
        // в хранилище. В таблицу с метаданными групп и таблицу тегов.
        public abstract bool ReplicateStorage(Guid settingsGroupId, string groupName, List<TagMetaData> tagList);

        #region IDisposable Members

        /// <summary>
        /// The field is copied and cleared before Close, so a second Dispose finds null and does
        /// nothing; CloseStorageInternal is not called on this path.
        /// </summary>
        public void Dispose()
        {
            ITrendStorageContainer storageCopy = this.m_storage;

            if (storageCopy != null)
            {
                this.m_storage = null;
                storageCopy.Close();
            }
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Only validates info; nothing is written here, so subclasses must store their own state.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");
        }

        #endregion

        #region Open/Close

        public virtual void Open(string projectItemFileName, IHistorySettingsGroup group, TrendStorageTasksQueue taskQueue, string storageId, AccessMode accessMode) 
        {
            Constraints.CheckNotNullOrEmpty(projectItemFileName, "projectItemFileName");
            Constraints.CheckNotNull(group, "group");
            Constraints.CheckNotNull(taskQueue, "taskQueue");
            Constraints.CheckNotNullOrEmpty(storageId, "storageId");
            Constraints.CheckNotNull(accessMode, "accessMode");

            this.m_group = group;
            this.m_taskQueue = taskQueue;

            // If OpenStorageInternal throws, m_group and m_taskQueue are already updated while
            // m_storage keeps its previous value.
            this.m_storage = this.OpenStorageInternal(projectItemFileName, storageId, accessMode);
        }

        /// <summary>
        /// CloseStorageInternal runs while m_storage still refers to the container, so the subclass
        /// can reach it before it is cleared.
        /// </summary>
        public void Close()
        {
            this.CloseStorageInternal();

            this.m_storage = null;
        }

        /// <summary>
        /// accessMode is not passed on; the trend is built over the already opened container.
        /// </summary>
        public virtual IAttributeValueTrend OpenHistorySource(string id, TypeCode attributeType, AccessMode accessMode)
        {
            this.CheckStorageOpened();

            return AttributeValueTrendDataBaseFactory.CreateStoredTrend(
                this.m_group, this.m_taskQueue, id, this.m_storage, attributeType);
        }

        public void CloseHistorySource(string id)
        {
            this.CheckStorageOpened();
        }

        public void DeleteHistorySource(string id)
        {
            this.CheckStorageOpened();
        }

        public void ClearHistorySource(string id, TypeCode attributeType)
        {
            this.CheckStorageOpened();

            // Each supported code selects the matching CLR type, for example TypeCode.Int32 calls
            // ClearStorage<int>; any code not listed throws ArgumentOutOfRangeException.
            switch (attributeType)
            {
                case TypeCode.Byte:
                    ClearStorage<byte>(id, attributeType);
                    break;

                case TypeCode.Int16:
                    ClearStorage<short>(id, attributeType);
                    break;

                case TypeCode.Int32:
                    ClearStorage<int>(id, attributeType);
                    break;

                case TypeCode.Int64:
                    ClearStorage<long>(id, attributeType);
                    break;

                case TypeCode.Single:
                    ClearStorage<float>(id, attributeType);
                    break;

                case TypeCode.Double:
                    ClearStorage<double>(id, attributeType);
                    break;

                case TypeCode.Decimal:
                    ClearStorage<decimal>(id, attributeType);
                    break;

                case TypeCode.Boolean:
                    ClearStorage<bool>(id, attributeType);
                    break;

                case TypeCode.DateTime:
                    ClearStorage<DateTime>(id, attributeType);
                    break;

                case TypeCode.String:
                    ClearStorage<string>(id, attributeType);
                    break;

                case TypeCode.Object:
                    ClearStorage<object>(id, attributeType);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("attributeType");
            }
        }

        #endregion

        #region Clonable Members

        /// <summary>
        /// Shallow copy: the clone shares the same container, group and task queue references with
        /// the original.
        /// </summary>
        public virtual object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion

        protected HistorySettingsGroupDataBaseStorage()
        {
        }

        // Вызывается при десериализации проекта.
        protected HistorySettingsGroupDataBaseStorage(SerializationInfo info, StreamingContext context)
        {
            // Nothing is read back here, matching GetObjectData, which writes nothing at this
            // level.
            Constraints.CheckNotNull(info, "info");
        }

        private void CheckStorageOpened()
        {
            if (this.m_storage == null)
            {
                throw new InvalidOperationException(Strings.StorageNotOpened);
            }
        }

        /// <summary>
        /// Reopens the shared container read-write and always closes it in finally, so it is closed
        /// afterwards even if it was open before. Errors are logged and rethrown. If m_storage is
        /// null, Close in finally throws a NullReferenceException.
        /// </summary>
        private void ClearStorage<T>(string id, TypeCode attributeType)
        {
            try
            {
                if (m_storage != null)
                {
                    // The container is reopened read-write before the typed storage opens over it,
                    // since clearing writes to it.
                    m_storage.Open(AccessMode.ReadWrite);

                    // The using block disposes the typed storage before the finally block closes
                    // the container.
                    using (var storage = new TrendValueHistoryDataStorageFromDataBase<T>(id, m_storage, attributeType))
                    {
                        storage.Open();

                        storage.Clear();
                    }
                }
            }
            catch (Exception exception)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, exception);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
            finally
            {
                this.m_storage.Close();
            }
        }

        public string GetStorageId()
        {
            return string.Empty;
        }
    }
}
