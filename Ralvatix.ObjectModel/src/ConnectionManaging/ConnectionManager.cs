/*
 * Holds a project item's storage connections and offers static helpers that create or check a
 * database through a registered storage factory. The public constructor starts with an empty
 * connection collection. The serialization constructor restores the collection, and GetObjectData
 * writes it back under the same keys together with a version number that the restore checks.
 * Dirtiness combines the manager, the collection and each connection. CreateDataBase and
 * CheckConnection both get a factory from the connection's provider type through GetFactory, and
 * both return an empty string when no matching factory is registered.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConnectionManaging
{
	[Serializable]
	public sealed class ConnectionManager : ProjectItemBoundObject, IConnectionManager
	{
		private const int VERSION = 1;
        public static readonly Guid Id = new Guid("{72C0EBCC-7488-4563-8281-BD69B5521E24}");
		#region Services

		/// <summary>
		/// Answers only requests for IConnectionManager, returning this instance; any other service
		/// type yields null without consulting the base class.
		/// </summary>
		public override object GetService(Type serviceType)
		{
			if (serviceType != typeof (IConnectionManager))
			{
				return null;
			}

			return this;
		}

		#endregion Services

		#region Constructors

		public ConnectionManager()
		{
			Connections = new StorageConnectionCollection(this, new System.Collections.Generic.List<StorageConnection>());
		}


        /// <summary>
        /// Called by the serialization machinery; it reads the base state first, then lets
        /// Constraints.CheckVersion reject a stored version that fails the check against VERSION
        /// before Connections is read.
        /// </summary>
        private ConnectionManager(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{
			//Load data
			int version = info.GetInt32("Version");
			Constraints.CheckVersion(version, VERSION);
			Connections = SerializationUtilities.GetValue<StorageConnectionCollection>(info, "Connections");
		}

		#endregion Constructors

		#region Storing Data

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Base data is written first, matching the order in which the serialization
			// constructor reads it; the keys Version and Connections must match the names read
			// there.
			base.GetObjectData(info, context);

			//write data
			info.AddValue("Version", VERSION);
            info.AddValue("Connections", this.Connections);
		}

		#endregion Storing Data

		#region ISavable Members

		public override bool IsDirty
		{
			get
			{
				// Counts as dirty when the manager itself, the collection, or any single
				// connection is dirty; clearing it clears the connections' flags too (ResetDirtyRecursive).
				return base.IsDirty || Connections.IsDirty || Connections.Any(s => s.IsDirty);
			}
			set
			{
				base.IsDirty = value;
			}
		}

		protected override void ResetDirtyRecursive()
		{
			base.ResetDirtyRecursive();
			// ToList takes a snapshot, so every connection in the collection at this point has its
			// flag cleared.
			Connections.ToList().ForEach(s => s.IsDirty = false);
		}

		#endregion ISavable Members

		public IStorageConnectionCollection Connections { get; private set; }

		protected override void OnDesignModeChanging(ProjectItemState state)
		{
			base.OnDesignModeChanging(state);
		}

		public static string CreateDataBase(StorageConnection connection, System.Collections.Generic.KeyValuePair<string, string> superUserLoginPsw, Guid projectItemId)
        {
            IStorageFactory factory = GetFactory(connection);
            if (factory != null)
            {
                string result = factory.Create(connection, superUserLoginPsw, projectItemId);
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Проверка подключения к базе данных
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="projectItemId"></param>
        /// <returns>Сообщение об ошибке в случае, если не удалось подключиться к базе данных и пустую строку, если подключение успешно</returns>
        public static string CheckConnection(StorageConnection connection, Guid projectItemId)
        {
            IStorageFactory factory = GetFactory(connection);
            if (factory != null)
            {
                string result = factory.Check(connection, projectItemId);
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Copies the registered factories into an array and returns the last one whose Id equals
        /// the type id chosen for the connection, or null when none matches. Only PostgreSql is
        /// mapped to a type id; for any other provider type factoryTypeId stays Guid.Empty. Because
        /// the loop does not stop at a match, a later factory with the same Id replaces an earlier
        /// one.
        /// </summary>
        private static IStorageFactory GetFactory(StorageConnection connection)
        {
            var factories = StorageManager.GetRegisteredFactories();
            IStorageFactory[] factoriesArray = new System.Collections.Generic.List<IStorageFactory>(factories).ToArray();

            IStorageFactory appropriateFactory = null;
            var factoryTypeId = Guid.Empty;
            if (connection.ProviderType == ProviderType.PostgreSql)
                factoryTypeId = PostgreSQLStorageFactory.TypeId;
            
            foreach (IStorageFactory factory in factoriesArray)
            {
                if (factory.Id.Equals(factoryTypeId))
                {
                    appropriateFactory = factory;
                }
            }
            return appropriateFactory;
        }
	}
}
