/*
 * Holds the settings of one OPC DA item group and the tag descriptors that stand for its items.
 * The settings are stored in two formats: the SerializationInfo constructor pairs with
 * GetObjectData, and the ICustomDeserializer constructor pairs with Serialize, which writes a
 * version number and then each field in a fixed order that reading must mirror. Every setter goes
 * through SetProperty, which adds undo, dirty marking and a change event.
 * UpdateTagDescriptorsFromOPCDATags brings the tags in line with a picked item list inside one
 * undo transaction sequence. It reaches the server through the connector that FindOwner locates,
 * and only when new items need tags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.Clients.OPCDAClient;
using Ralvatix.ObjectModel.OPCDAConnector.Resources;
using Ralvatix.ObjectModel.OPCDAConnector.TagManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.OPCDAConnector
{
	/// <summary>
	/// A group of OPC DA items: each tag descriptor is one item, read through the server of the
	/// connector that owns the group. The connector itself is such a group.
	/// </summary>
	[Serializable]
	[ValidParent(typeof(OPCDAConnectorObject))]
	[LDisplayName("OPCDAGroup")]
	internal class OPCDAGroup : TaggedObject
	{
		#region Fields

		/// <summary>
		/// Serialize writes this number first, and the custom deserializer passes it to
		/// Constraints.CheckVersion before any field is read, so it goes with the exact field
		/// sequence of those two members.
		/// </summary>
		private const int Version = 1;

		/// <summary>
		/// OPC DA property id of the item's canonical data type.
		/// </summary>
		private const int CanonicalDataTypePropertyId = 1;

		/// <summary>
		/// Key names shared by GetObjectData and the SerializationInfo constructor; a stream holds
		/// values only under these names, so renaming one makes older saved data unreadable under
		/// the new name.
		/// </summary>
		private const string ReadIntervalProperty = "ReadInterval"; //NON-NLS
		private const string ReadAttributesIntervalProperty = "ReadAttributesInterval"; //NON-NLS
		private const string IsRefreshEnabledProperty = "IsRefreshEnabled"; //NON-NLS
		private const string IsRefreshAttributesEnabledProperty = "IsRefreshAttributesEnabled"; //NON-NLS
		private const string IsInitialRefreshAttributesEnabledProperty = "IsInitialRefreshAttributesEnabled"; //NON-NLS
		private const string DataSourceTypeProperty = "DataSourceType"; //NON-NLS
		private const string DeadBandProperty = "DeadBand"; //NON-NLS
		private const string InitializationIntervalProperty = "InitializationInterval"; //NON-NLS
		private const string IsAsyncReadProperty = "IsAsyncRead"; //NON-NLS
		private const string IsDeleteNoActiveGroupProperty = "IsDeleteNoActiveGroup"; //NON-NLS
		private const string IsWriteWithoutSaveProperty = "IsWriteWithoutSave"; //NON-NLS
		private const string LangIdProperty = "LangId"; //NON-NLS

		/// <summary>
		/// These are the defaults for a new group, and they stay in place when a SerializationInfo
		/// stream holds no ReadInterval value.
		/// </summary>
		private int m_readInterval = 1000;
		private int m_readAttributesInterval = 60000;
		private bool m_isRefreshEnabled = true;
		private bool m_isRefreshAttributesEnabled;
		private bool m_isInitialRefreshAttributesEnabled = true;
		private OPCDataSource m_dataSourceType = OPCDataSource.Cache;
		private float m_deadBand;
		private int m_initializationInterval = 250;
		private bool m_isAsyncRead = true;
		private bool m_isDeleteNoActiveGroup;
		private bool m_isWriteWithoutSave;
		/// <summary>
		/// Taken from the current UI culture when the object is constructed; both load paths then
		/// replace it with the stored value.
		/// </summary>
		private int m_langId = CultureInfo.CurrentUICulture.LCID;

		#endregion


		#region Initialization

		/// <summary>
		/// Protected, so outside code builds groups through Create, which also runs AfterCreate, or
		/// through Load.
		/// </summary>
		protected OPCDAGroup()
		{
		}

		protected OPCDAGroup(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Constraints.CheckNotNull(info, "info"); //NON-NLS

			// Only the first key is checked: a stream without ReadInterval keeps every default,
			// and one that has it must hold all the other keys too, or the reads below throw.
			if (!SerializationUtilities.IsValueExists(ReadIntervalProperty, info))
				return;
			m_readInterval = info.GetInt32(ReadIntervalProperty);
			m_readAttributesInterval = info.GetInt32(ReadAttributesIntervalProperty);
			m_isRefreshEnabled = info.GetBoolean(IsRefreshEnabledProperty);
			m_isRefreshAttributesEnabled = info.GetBoolean(IsRefreshAttributesEnabledProperty);
			m_isInitialRefreshAttributesEnabled = info.GetBoolean(IsInitialRefreshAttributesEnabledProperty);
			// The enum is read back as an object of its own type because GetObjectData stores it
			// as the enum value itself, not as an int.
			m_dataSourceType = (OPCDataSource)info.GetValue(DataSourceTypeProperty, typeof(OPCDataSource));
			m_deadBand = info.GetSingle(DeadBandProperty);
			m_initializationInterval = info.GetInt32(InitializationIntervalProperty);
			m_isAsyncRead = info.GetBoolean(IsAsyncReadProperty);
			m_isDeleteNoActiveGroup = info.GetBoolean(IsDeleteNoActiveGroupProperty);
			m_isWriteWithoutSave = info.GetBoolean(IsWriteWithoutSaveProperty);
			m_langId = info.GetInt32(LangIdProperty);
		}

		protected OPCDAGroup(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// The base constructor has already read its own data, matching Serialize, which writes
			// the base data before this version number.
			Constraints.CheckVersion(deserializer.ReadInt32(), Version);
			m_readInterval = deserializer.ReadInt32();
			m_readAttributesInterval = deserializer.ReadInt32();
			m_isRefreshEnabled = deserializer.ReadBoolean();
			m_isRefreshAttributesEnabled = deserializer.ReadBoolean();
			m_isInitialRefreshAttributesEnabled = deserializer.ReadBoolean();
			// The custom format stores the data source as an int, so it is cast back here;
			// Serialize writes the matching int cast.
			m_dataSourceType = (OPCDataSource)deserializer.ReadInt32();
			m_deadBand = deserializer.ReadSingle();
			m_initializationInterval = deserializer.ReadInt32();
			m_isAsyncRead = deserializer.ReadBoolean();
			m_isDeleteNoActiveGroup = deserializer.ReadBoolean();
			m_isWriteWithoutSave = deserializer.ReadBoolean();
			m_langId = deserializer.ReadInt32();
		}

		#endregion


		#region Properties

		[LCategory("OPCDAGroup")]
		[LDisplayName("ReadInterval")]
		[LDescription("OPCDAGroupReadInterval")]
		public int ReadInterval
		{
			get { return m_readInterval; }
			set { SetProperty(ref m_readInterval, value, ReadIntervalProperty, Strings.OPCDAGroupReadIntervalChanged); }
		}

		[LCategory("OPCDAGroup")]
		[LDisplayName("ReadAttributesInterval")]
		[LDescription("OPCDAGroupReadAttributesInterval")]
		public int ReadAttributesInterval
		{
			get { return m_readAttributesInterval; }
			set { SetProperty(ref m_readAttributesInterval, value, ReadAttributesIntervalProperty, Strings.OPCDAGroupReadAttributesIntervalChanged); }
		}

		[LCategory("OPCDAGroup")]
		[LDisplayName("IsRefreshEnabled")]
		[LDescription("OPCDAGroupIsRefreshEnabled")]
		public bool IsRefreshEnabled
		{
			get { return m_isRefreshEnabled; }
			set { SetProperty(ref m_isRefreshEnabled, value, IsRefreshEnabledProperty, Strings.OPCDAGroupIsRefreshEnabledChanged); }
		}

		[LCategory("OPCDAGroup")]
		[LDisplayName("IsRefreshAttributesEnabled")]
		[LDescription("OPCDAGroupIsIsRefreshAttributesEnabled")]
		public bool IsRefreshAttributesEnabled
		{
			get { return m_isRefreshAttributesEnabled; }
			set { SetProperty(ref m_isRefreshAttributesEnabled, value, IsRefreshAttributesEnabledProperty, Strings.OPCDAGroupIsRefreshAttributesEnabledChanged); }
		}

		[LCategory("OPCDAGroup")]
		[LDisplayName("IsInitialRefreshAttributesEnabled")]
		[LDescription("OPCDAGroupIsInitialRefreshAttributesEnabled")]
		public bool IsInitialRefreshAttributesEnabled
		{
			get { return m_isInitialRefreshAttributesEnabled; }
			set { SetProperty(ref m_isInitialRefreshAttributesEnabled, value, IsInitialRefreshAttributesEnabledProperty, Strings.OPCDAGroupIsInitialRefreshAttributesEnabledChanged); }
		}

		[LCategory("OPCDAGroup")]
		[LDisplayName("DataSourceType")]
		[LDescription("OPCDAGroupDataSourceType")]
		public OPCDataSource DataSourceType
		{
			get { return m_dataSourceType; }
			set { SetProperty(ref m_dataSourceType, value, DataSourceTypeProperty, Strings.OPCDAGroupDataSourceTypeChanged); }
		}

		[LCategory("OPCDAGroup")]
		[LDisplayName("DeadBand")]
		[LDescription("OPCDAGroupDeadBand")]
		public float DeadBand
		{
			get { return m_deadBand; }
			set { SetProperty(ref m_deadBand, value, DeadBandProperty, Strings.OPCDAGroupDeadBandChanged); }
		}

		[LCategory("OPCDAGroup")]
		[LDisplayName("InitializationInterval")]
		[LDescription("OPCDAGroupInitializationInterval")]
		public int InitializationInterval
		{
			get { return m_initializationInterval; }
			set { SetProperty(ref m_initializationInterval, value, InitializationIntervalProperty, Strings.OPCDAGroupInitializationIntervalChanged); }
		}

		[LCategory("OPCDAGroup")]
		[LDisplayName("IsAsyncRead")]
		[LDescription("OPCDAGroupIsAsyncRead")]
		public bool IsAsyncRead
		{
			get { return m_isAsyncRead; }
			set { SetProperty(ref m_isAsyncRead, value, IsAsyncReadProperty, Strings.OPCDAGroupIsAsyncReadChanged); }
		}

		[LCategory("OPCDAGroup")]
		[LDisplayName("IsDeleteNoActiveGroup")]
		[LDescription("OPCDAGroupIsDeleteNoActiveGroup")]
		public bool IsDeleteNoActiveGroup
		{
			get { return m_isDeleteNoActiveGroup; }
			set { SetProperty(ref m_isDeleteNoActiveGroup, value, IsDeleteNoActiveGroupProperty, Strings.OPCDAGroupIsDeleteNoActiveGroupChanged); }
		}

		[LCategory("OPCDAGroup")]
		[LDisplayName("IsWriteWithoutSave")]
		[LDescription("OPCDAGroupIsWriteWithoutSave")]
		public bool IsWriteWithoutSave
		{
			get { return m_isWriteWithoutSave; }
			set { SetProperty(ref m_isWriteWithoutSave, value, IsWriteWithoutSaveProperty, Strings.OPCDAGroupIsWriteWithoutSaveChanged); }
		}

		[LCategory("OPCDAGroup")]
		[LDisplayName("LangId")]
		[LDescription("OPCDAGroupLangId")]
		public int LangIdAsInt
		{
			get { return m_langId; }
			set { SetProperty(ref m_langId, value, LangIdProperty, Strings.OPCDAGroupLangIdChanged); }
		}

		#endregion


		#region Public interface

		/// <summary>
		/// Runs AfterCreate only for fresh objects; Load skips it, because a loaded group takes its
		/// state from the stream.
		/// </summary>
		public static OPCDAGroup Create()
		{
			var group = new OPCDAGroup();
			group.AfterCreate();
			return group;
		}

		public static object Load(ICustomDeserializer deserializer)
		{
			return new OPCDAGroup(deserializer);
		}

		/// <summary>
		/// Each primary tree node gets its own runtime object, which reads this group's settings
		/// and tags when it starts.
		/// </summary>
		public override TaggedObjectRuntime CreateRuntimeObject(TaggedObjectPrimaryTreeNode node)
		{
			return new OPCDAGroupRuntime(node);
		}

		/// <summary>
		/// The connector this group belongs to: the group itself for a connector, else the nearest
		/// connector among the owner nodes above it.
		/// </summary>
		public OPCDAConnectorObject FindOwner()
		{
			// A connector is its own owner, so for it the loop below never runs.
			OPCDAConnectorObject connector = this as OPCDAConnectorObject;
			ObjectTreeNode node = Owner as ObjectTreeNode;
			while (connector == null && node != null)
			{
				// The walk moves to the parent before its first check, so the group's own node is
				// never examined. For a group inside a group under a connector, it passes the
				// outer group's node, whose stored object is not a connector, and stops at the
				// connector's node.
				node = node.Parent as ObjectTreeNode;
				ITaggedObjectTreeNode taggedNode = node as ITaggedObjectTreeNode;
				if (taggedNode != null)
					connector = taggedNode.StoredObject as OPCDAConnectorObject;
			}
			// This is reached when the chain of ObjectTreeNode parents ends without a connector,
			// for example for a group not yet placed in a tree.
			if (connector == null)
				throw new InvalidOperationException(Strings.FailedToGetOPCDAGroup);
			return connector;
		}

		public OPCItem[] GetOPCItems()
		{
			// Items come out in TagDescriptors order, and descriptors of other types are skipped.
			var items = new List<OPCItem>();
			foreach (TagDescriptor tagDescriptor in TagDescriptors)
			{
				OPCDATagDescriptor opcTag = tagDescriptor as OPCDATagDescriptor;
				if (opcTag != null)
					items.Add(opcTag.OPCItem);
			}
			return items.ToArray();
		}

		/// <summary>
		/// Keeps the tags whose items are still picked, removes the others and adds one tag per
		/// new item, typed from the item's canonical type and carrying its server properties.
		/// </summary>
		public void UpdateTagDescriptorsFromOPCDATags(OPCItem[] items)
		{
			// A null array throws; an empty one removes every OPC DA tag and adds none.
			Constraints.CheckNotNull(items, "items"); //NON-NLS

			// Duplicate item ids in the picked list collapse into one entry, so a duplicated item
			// yields a single tag.
			var picked = new HashSet<string>();
			foreach (OPCItem item in items)
				picked.Add(item.ItemId);

			// When undo is unavailable the id stays null, and the rollback and commit below
			// receive that null.
			object transactionId = null;
			if (UndoPolicy.CanUndo())
				transactionId = UndoPolicy.BeginTransactionSequence(string.Format(CultureInfo.CurrentUICulture, Strings.OPCDAConnectorUpdateTags, Name));
			try
			{
				var existing = new HashSet<string>();
				// Walks a copy of the list, because tags are removed from TagDescriptors inside
				// the loop.
				foreach (TagDescriptor tagDescriptor in new List<TagDescriptor>(TagDescriptors))
				{
					OPCDATagDescriptor opcTag = tagDescriptor as OPCDATagDescriptor;
					if (opcTag == null)
						continue;
					// Example: with tags for items A and B and a picked list of B and C, A's tag
					// is removed, B is kept, and C is left for the new-item pass.
					if (picked.Contains(opcTag.OPCItemId))
						existing.Add(opcTag.OPCItemId);
					else
						TagDescriptors.Remove(opcTag);
				}

				var newItems = new List<OPCItem>();
				foreach (OPCItem item in items)
				{
					// The picker's added row that names no item makes no tag.
					if (!existing.Contains(item.ItemId) && !string.IsNullOrEmpty(item.ItemId))
						newItems.Add(item);
				}

				// The server is contacted only when tags must be added, so a change that only
				// removes tags needs no reachable server.
				if (newItems.Count != 0)
				{
					OPCDAConnectorObject connector = FindOwner();
					// The server's class id is used when it is set; otherwise the connection is
					// made by the server name.
					using (OPCServer server = connector.ServerId != Guid.Empty
						? new OPCServer(connector.ServerId, connector.Computer)
						: new OPCServer(connector.ServerName, connector.Computer))
					{
						OPCItemProperties properties = server.CreateOPCItemProperties();
						foreach (OPCItem item in newItems)
						{
							// The server's available properties for the item are passed on to the
							// new tag descriptor.
							OPCProperty[] itemProperties = properties.QueryAvailableProperties(item.ItemId);
							OPCItemType typeId = (OPCItemType)item.RequestedDataType;
							// An explicitly requested data type is used as is; only VT_EMPTY asks
							// the server for the item's canonical type, and that type is kept when
							// no state or a null value comes back.
							if (item.RequestedDataType == (int)VarEnum.VT_EMPTY)
							{
								OPCPropertyState[] states = properties.GetItemProperties(item.ItemId, new[] { CanonicalDataTypePropertyId });
								if (states.Length != 0 && states[0].Value != null)
									typeId = (OPCItemType)Convert.ToInt32(states[0].Value, CultureInfo.InvariantCulture);
							}
							OPCDATagDescriptor.AddToConnector(this, item, typeId, itemProperties);
						}
					}
				}
			}
			catch
			{
				// Any failure, including a failed server connection, rolls back the removals and
				// additions made so far before rethrowing; the commit below runs only on success.
				UndoPolicy.RollbackTransactionSequence(transactionId);
				throw;
			}
			UndoPolicy.CommitTransactionSequence(transactionId);
		}

		#endregion


		#region Overrides

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Constraints.CheckNotNull(info, "info"); //NON-NLS

			// The base data goes in first; the keys below must match the ones the
			// SerializationInfo constructor reads.
			base.GetObjectData(info, context);

			info.AddValue(ReadIntervalProperty, m_readInterval);
			info.AddValue(ReadAttributesIntervalProperty, m_readAttributesInterval);
			info.AddValue(IsRefreshEnabledProperty, m_isRefreshEnabled);
			info.AddValue(IsRefreshAttributesEnabledProperty, m_isRefreshAttributesEnabled);
			info.AddValue(IsInitialRefreshAttributesEnabledProperty, m_isInitialRefreshAttributesEnabled);
			info.AddValue(DataSourceTypeProperty, m_dataSourceType);
			info.AddValue(DeadBandProperty, m_deadBand);
			info.AddValue(InitializationIntervalProperty, m_initializationInterval);
			info.AddValue(IsAsyncReadProperty, m_isAsyncRead);
			info.AddValue(IsDeleteNoActiveGroupProperty, m_isDeleteNoActiveGroup);
			info.AddValue(IsWriteWithoutSaveProperty, m_isWriteWithoutSave);
			info.AddValue(LangIdProperty, m_langId);
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);

			// The order here must match the ICustomDeserializer constructor read for read,
			// starting with the version.
			serializer.Write(Version);
			serializer.Write(m_readInterval);
			serializer.Write(m_readAttributesInterval);
			serializer.Write(m_isRefreshEnabled);
			serializer.Write(m_isRefreshAttributesEnabled);
			serializer.Write(m_isInitialRefreshAttributesEnabled);
			serializer.Write((int)m_dataSourceType);
			serializer.Write(m_deadBand);
			serializer.Write(m_initializationInterval);
			serializer.Write(m_isAsyncRead);
			serializer.Write(m_isDeleteNoActiveGroup);
			serializer.Write(m_isWriteWithoutSave);
			serializer.Write(m_langId);
		}

		#endregion


		#region Property changing

		/// <summary>
		/// Records the old value for undo, stores the new one, marks the object dirty and raises
		/// the property's event, as the connector's setters do.
		/// </summary>
		private void SetProperty<T>(ref T field, T value, string propertyName, string changedFormat)
		{
			// Throws for read-only objects even when the value would not change.
			Constraints.CheckNotIsReadOnly(IsReadOnly);
			// Setting an equal value leaves no undo step, no dirty flag and no event.
			if (EqualityComparer<T>.Default.Equals(field, value))
				return;

			// The transaction captures the old field value before the assignment. When no
			// transaction is returned, the change is still applied, only without a commit.
			using (var transaction = PropertyCommand<T>.CreateTransaction(UndoPolicy, string.Format(CultureInfo.InvariantCulture, changedFormat, Name), this, propertyName, field))
			{
				field = value;
				IsDirty = true;
				// The event is raised only when a handler is registered under this property name.
				if (PropertyChangedEventHandlerMap.CanInvoke(propertyName))
					PropertyChangedEventHandlerMap.InvokeHandler(propertyName, this, new PropertyChangedEventArgs(propertyName));
				// The commit comes after the event, so an exception from a handler leaves the
				// transaction uncommitted when the using block disposes it.
				if (transaction != null)
					transaction.Commit();
			}
		}

		#endregion
	}
}
