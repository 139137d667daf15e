/*
 * Builds PostgreSQL settings group storages from the connections of the first Normal project item
 * in the current project. Create takes the first connection in the collection as it stands, while
 * CreateReserve takes the first connection with a non-empty connection string. Check reports
 * whether such a connection exists, using the same condition as CreateReserve. Each of the three
 * returns null or false when there is no local item or no suitable connection. Reserve storage and
 * storage size limits are reported as unsupported.
 */
using System;

using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ConnectionManaging;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage
{
    internal sealed class HistorySettingsGroupPostgreSQLStorageFactory : IHistorySettingGroupStorageFactory
    {
        #region Implementation of IHistorySettingGroupStorageFactory

        /// <summary>
        /// Uses the storage's type id, so the factory matches storages by their TypeId.
        /// </summary>
        public Guid Id => HistorySettingsGroupPostgreSQLStorage.StorageTypeId;

        public IHistorySettingsGroupStorage Create(IHistorySettingsGroup group)
        {
            var project = Project.Instance;
            LocalProjectItem localProject = null;
            foreach (IProjectItem item in project.ProjectItems)
            {
                if (item.ProjectItemType == ProjectItemType.Normal)
                {
                    localProject = (LocalProjectItem)item;
                    break;
                }
            }

            if (localProject != null)
            {
                StorageConnectionCollection connectionCollection =
                        (StorageConnectionCollection) ((IConnectionManager) localProject.GetService(typeof (IConnectionManager)))
                            .Connections;

                // Neither the provider type nor the connection string is checked here; the storage
                // constructor throws when the string or id is empty, and a non-PostgreSql
                // connection later resolves to an empty connection string in GetConnectionString.
                if (connectionCollection.Count >= 1)
                {
                    return new HistorySettingsGroupPostgreSQLStorage(connectionCollection[0]);
                }
            }

            return null;
        }

        public IHistorySettingsGroupStorage CreateReserve(IHistorySettingsGroup group)
        {
            var project = Project.Instance;
            LocalProjectItem localProject = null;
            foreach (IProjectItem item in project.ProjectItems)
            {
                if (item.ProjectItemType == ProjectItemType.Normal)
                {
                    localProject = (LocalProjectItem)item;
                    break;
                }
            }
            if (localProject != null)
            {
                var connectionCollection =
                    (StorageConnectionCollection)((IConnectionManager)localProject.GetService(typeof(IConnectionManager))).Connections;
                // The first connection with a non-empty string is used, whatever its position in
                // the collection.
                foreach (StorageConnection connection in connectionCollection)
                {
                    if (!string.IsNullOrEmpty(connection.ConnectionString))
                    {
                        return new HistorySettingsGroupPostgreSQLStorage(connection);
                    }
                }
            }

            return null;
        }

        public string UserFriendlyName
        {
            get { return Strings.DataBaseStorage; }
        }

        public IHistorySettingsGroupStorageControl CreateControl(IServiceProvider provider)
        {
            // Builds the design-time editing control from the given service provider.
            return new Design.SettingsGroupPostgreSQLStorageControl(provider);
        }

        public bool UseReserveStorage
        {
            // Reported as false, so no reserve storage is offered for this storage type.
            get { return false; }
        }

        public bool UseStorageSizeConstraints
        {
            // Reported as false, so no storage size limits are offered for this storage type.
            get { return false; }
        }

        public bool Check()
        {
            var project = Project.Instance;
            LocalProjectItem localProject = null;
            foreach (IProjectItem item in project.ProjectItems)
            {
                if (item.ProjectItemType == ProjectItemType.Normal)
                {
                    localProject = (LocalProjectItem)item;
                    break;
                }
            }

            if (localProject != null)
            {
                StorageConnectionCollection connectionCollection =
                        (StorageConnectionCollection)((IConnectionManager)localProject.GetService(typeof(IConnectionManager))).Connections;

                // Gives true as soon as one connection has a non-empty string, the same test that
                // CreateReserve uses to choose a connection.
                if (connectionCollection.Count > 0)
                {
                    foreach (StorageConnection item in connectionCollection)
                    {
                        if (!string.IsNullOrEmpty(item.ConnectionString))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        #endregion

        public override string ToString()
        {
            // Returns the localized user-friendly name.
            return this.UserFriendlyName;
        }
    }
}
