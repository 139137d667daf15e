/*
 * Binds a settings group to a PostgreSQL connection that is stored only as ConnectionId. The
 * connection string is looked up again on each call, in the connection manager of the first Normal
 * project item, matching both the id and the PostgreSql provider type. Open retries the base open
 * a fixed number of times, opens the container if needed, and writes StorageFormatVersion when the
 * database is new or holds a different version. ReplicateStorage syncs group and tag metadata into
 * the database, and the check methods pass the connection string to PostgreSQLStorageUtilities.
 * Equality, hashing and serialization all rest on the connection id alone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data.OleDb;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Threading;
using System.Threading.Tasks;
using Ralvatix.Tools.HistoryDataStorage.TrendProcessing;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ConnectionManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage
{
    [Serializable]
    internal sealed class HistorySettingsGroupPostgreSQLStorage : HistorySettingsGroupDataBaseStorage
    {
        /// <summary>
        /// The factory's Id and the license's usage check both compare against this value.
        /// </summary>
        public static readonly Guid StorageTypeId = new Guid("{20A0D381-C597-491B-A649-0BF75602C89F}");

        /// <summary>
        /// Written into the database whenever the stored format is missing or different.
        /// </summary>
        public const int StorageFormatVersion = 1;

        private Guid m_сonnectionId;

        /// <summary>
        /// Holds the version read during the last successful Open, before any rewrite.
        /// </summary>
        private int m_version;

        private const int MaxAttemptsCount = 3;

        /// <summary>
        /// In milliseconds, so 10 seconds between attempts.
        /// </summary>
        private const int AttemptsTimeout = 10000;

        #region Properties

        public Guid ConnectionId
        {
            get { return this.m_сonnectionId; }
            set
            {
                // Rejects an empty Guid, so a constructed instance always carries a real
                // connection id.
                Constraints.CheckNotNullOrEmptyGuid(value, "m_сonnectionId");
                this.m_сonnectionId = value;
            }
        }

        #endregion

        #region Open/Close

        /// <summary>
        /// Up to MaxAttemptsCount tries, 10 s apart, while attemptsCount does not exceed the
        /// limit. With a limit of 3, three attempts are made before the final exception.
        /// </summary>
        public override void Open(string projectItemFileName, IHistorySettingsGroup group, TrendStorageTasksQueue taskQueue, string storageId, AccessMode accessMode)
        {
            try
            {
                var attemptsCount = 0;

                for (int i = 0; i < MaxAttemptsCount; i++)
                {
                    attemptsCount++;

                    // Inside this loop attemptsCount always equals i + 1, so the test holds on
                    // each of the MaxAttemptsCount passes.
                    if (attemptsCount <= MaxAttemptsCount)
                    {
                        try
                        {
                            base.Open(projectItemFileName, group, taskQueue, storageId, accessMode);

                            // The cast relies on OpenStorageInternal returning a
                            // PostgreSqlDataBaseStorage, which this class's override does.
                            var storage = (PostgreSqlDataBaseStorage)m_storage;

                            if (!storage.IsOpen)
                            {
                                storage.Open(accessMode);
                            }

                            m_version = storage.ReadVersionFormat();

                            // For example, a stored version of 0 against a current version of 1 is
                            // rewritten to 1; a new database is always stamped.
                            if (storage.IsNew || m_version != StorageFormatVersion)
                            {
                                storage.WriteVersionFormat(StorageFormatVersion);
                            }

                            return;
                        }
                        catch (HistoryDataBaseStorageException)
                        {
                            // Only HistoryDataBaseStorageException is retried; the failed
                            // container is closed before the 10 s wait. Any other exception goes
                            // straight to the outer catch with no retry.
                            if (m_storage != null)
                            {
                                m_storage.Close();
                            }

                            Thread.Sleep(AttemptsTimeout);
                        }
                    }
                }

                // Reached after all three attempts fail; the outer catch then closes, logs and
                // rethrows it.
                throw new HistoryDataBaseStorageException("Can not open storage: " + group.Id);
            }
            catch (Exception exception)
            {
                if (this.m_storage != null)
                {
                    this.m_storage.Close();
                }

                HistoricalServiceLog.Trace.TraceData(
                    TraceEventType.Error,
                    0,
                    exception);

                throw;
            }
        }

        /// <summary>
        /// Unlike the base version, this does not check that the storage is open; m_storage is
        /// passed to the factory as it is.
        /// </summary>
        public override IAttributeValueTrend OpenHistorySource(string id, TypeCode attributeType, AccessMode accessMode)
        {
            return AttributeValueTrendDataBaseFactory.CreateStoredTrend(
                this.m_group, this.m_taskQueue, id, this.m_storage, attributeType);
        }

        #endregion

        public override string GetHistorySourceLocation()
        {
            // The system drive's root; under Mono the system folder is empty, and the separator alone is the root.
            return Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.System) + Path.DirectorySeparatorChar);
        }

        public override void SetStoragePath(string storagePath)
        {
        }

        /// <summary>
        /// Opens the container read-write if needed, creates the group row when it is absent, then
        /// lets CheckTags sort the tags into lists to create, delete and update. Extra tags are
        /// deleted first and missing ones created after. Any exception is logged and turned into a
        /// false result.
        /// </summary>
        public override bool ReplicateStorage(Guid settingsGroupId, string groupName, List<TagMetaData> tagList)
        {
            Constraints.CheckNotNullOrEmptyGuid(settingsGroupId, "settingsGroupId");
            Constraints.CheckNotNullOrEmpty(groupName, "groupName");
            Constraints.CheckNotNull(tagList, "tagList");

            try
            {
                PostgreSqlDataBaseStorage storage = (PostgreSqlDataBaseStorage)m_storage;

                if (!storage.IsOpen)
                {
                    storage.Open(AccessMode.ReadWrite);
                }

                var groupIsExist = storage.CheckGroup(settingsGroupId);

                if (!groupIsExist)
                {
                    storage.CreateStorageGroup(settingsGroupId, groupName);
                }

                // An empty list stops after the group check; a null list has already been rejected
                // above.
                if (tagList != null && tagList.Count > 0)
                {
                    // Проверим каждый тэг из группы
                    List<TagMetaData> createTags;
                    List<string> deleteTags;
                    List<TagMetaData> updateTags;
                    storage.CheckTags(settingsGroupId, tagList, out createTags, out deleteTags, out updateTags);

                    // Удалим лишние теги
                    if (deleteTags.Count > 0)
                    {
                        // The task is waited on at once, so deletion finishes before any tag is
                        // created; a failure comes back wrapped in an AggregateException and is
                        // caught below.
                        Task task = new Task(() => storage.DeleteTags(deleteTags));
                        task.Start();
                        task.Wait();
                    }

                    // Создадим отсутствующие
                    if (createTags.Count > 0)
                    {
                        // When at least one tag is missing, CreateTag is called for every tag in
                        // tagList, for example five calls for five tags with one missing.
                        foreach (var tag in tagList)
                        {
                            storage.CreateTag(tag, settingsGroupId);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                HistoricalServiceLog.Trace.TraceData(
                    TraceEventType.Error,
                    0,
                    exception);

                return false;
            }

            return true;
        }

        /// <summary>
        /// GetLocalProjectItem may return null, and false is then returned with a message; the
        /// connection string is empty when no matching connection is found.
        /// </summary>
        public override bool CheckStorageState(string groupName, Guid groupId, out string errorMessage)
        {
            var connectionString = this.GetConnectionString();

            LocalProjectItem localProjectItem = GetLocalProjectItem();

            if (localProjectItem == null)
            {
                errorMessage = "Local project item not found.";
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, errorMessage);
                return false;
            }

            var ok = PostgreSQLStorageUtilities.CheckGroupStatus(connectionString, groupName, groupId, localProjectItem.Id, out errorMessage);

            // Any non-empty message is logged, even when the check returns true.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, errorMessage);
            }

            return ok;
        }

        public override bool CheckHistorySettings(string groupName, Guid groupId, List<TagMetaData> tagsList, Guid projectItemId, out string troubleMessage)
        {
            Constraints.CheckNotNullOrEmpty(groupName, "groupName");
            Constraints.CheckNotNullOrEmptyGuid(projectItemId, "projectItemId");

            var errorsList = string.Empty;

            // The check runs against the connection string resolved now, which is empty when no
            // matching PostgreSql connection exists.
            var ok = PostgreSQLStorageUtilities.CheckGroup(this.GetConnectionString(), groupName, groupId, tagsList, projectItemId, out errorsList, true);
            troubleMessage = errorsList;

            return ok;
        }

        /// <summary>
        /// Builds a new container on each call and opens it before returning; if OpenInternal
        /// throws, no container is returned and m_storage keeps its previous value.
        /// </summary>
        protected override ITrendStorageContainer OpenStorageInternal(string projectItemFileName, string storageId, AccessMode accessMode)
        {
            Constraints.CheckNotNullOrEmpty(projectItemFileName, "projectItemFileName");
            Constraints.CheckNotNullOrEmpty(storageId, "storageId");

            PostgreSqlDataBaseStorage databaseStorage = new PostgreSqlDataBaseStorage(
                GetConnectionString(),
                storageId,
                HistoricalServiceLog.Trace);

            databaseStorage.OpenInternal(accessMode);

            return databaseStorage;
        }

        protected override void CloseStorageInternal()
        {
            try
            {
                var storage = (PostgreSqlDataBaseStorage)m_storage;

                // An open container closes its own connection; otherwise all pooled connections
                // are cleared instead. Errors are logged and not rethrown, so Close always goes on
                // to clear m_storage.
                if (storage != null && storage.IsOpen)
                {
                    storage.CloseInternal();
                }
                else
                {
                    PostgreSQLStorageUtilities.ClearAllPoolConnection();
                }
                // Its connection check timer runs until the container is disposed.
                storage?.Dispose();
            }
            catch (Exception exception)
            {
                HistoricalServiceLog.Trace.TraceData(
                    TraceEventType.Error,
                    0,
                    exception);
            }
        }

        private string GetConnectionString()
        {
            var connectionString = string.Empty;

            LocalProjectItem localProjectItem = GetLocalProjectItem();
            if (localProjectItem != null)
            {
                IConnectionManager connectionManager =
                    (IConnectionManager)localProjectItem.GetService(typeof(IConnectionManager));

                StorageConnectionCollection connectionCollection =
                    (StorageConnectionCollection)connectionManager.Connections;

                // The loop does not break, so if several connections match, the last one wins.
                foreach (StorageConnection connValue in connectionCollection)
                {
                    if (connValue.Id.Equals(this.ConnectionId) && connValue.ProviderType == ProviderType.PostgreSql)
                    {
                        connectionString = connValue.ConnectionString;
                    }
                }
            }
            return connectionString;
        }

        /// <summary>
        /// Takes the first Normal item and casts it to LocalProjectItem; Project.Instance must be
        /// set when this runs.
        /// </summary>
        private static LocalProjectItem GetLocalProjectItem()
        {
            var project = Project.Instance;
            LocalProjectItem localProjectItem = null;
            foreach (IProjectItem item in project.ProjectItems)
            {
                if (item.ProjectItemType == ProjectItemType.Normal)
                {
                    localProjectItem = (LocalProjectItem)item;
                    break;
                }
            }
            return localProjectItem;
        }

        /// <summary>
        /// Only the id is kept; the connection string is validated here but read again from the
        /// connection manager on each use.
        /// </summary>
        public HistorySettingsGroupPostgreSQLStorage(StorageConnection connection)
        {
            Constraints.CheckNotNull(connection, "connection");
            Constraints.CheckNotNullOrEmpty(connection.ConnectionString, "connectionString");
            Constraints.CheckNotNullOrEmptyGuid(connection.Id, "connectionId");

            this.ConnectionId = connection.Id;
        }

        #region ISerializable members

        private HistorySettingsGroupPostgreSQLStorage(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");
            
            // Reads the same key that GetObjectData writes; nothing else is restored.
            this.m_сonnectionId = (Guid)info.GetValue("ConnectionId", typeof(Guid));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ConnectionId", this.m_сonnectionId);
        }

        #endregion

        public override Guid TypeId
        {
            get { return StorageTypeId; }
        }

        #region Equals, GetHashCode overrides

        public override bool Equals(object obj)
        {
            var storage = obj as HistorySettingsGroupPostgreSQLStorage;

            if (storage == null)
            {
                return false;
            }

            // Хранилище может быть связано только с одним подключением к рабочему накопителю, резервное
            // накопление может быть одинаковым у группы настроек, поэтому мы не будем здесь проверять
            // использование резерва.
            return this.m_сonnectionId == storage.m_сonnectionId;
        }

        /// <summary>
        /// Hashes the same field Equals compares, so equal storages always share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            var result = this.m_сonnectionId;
            return result.GetHashCode();
        }

        #endregion
    }
}
