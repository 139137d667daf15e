/*
 * Models one connection to an OPC HDA server, identified by a server GUID and a computer name,
 * together with its refresh, server-check and re-initialisation settings and its list of tag
 * descriptors. Each property setter rejects read-only edits, wraps the change in an undoable
 * transaction, marks the object dirty and raises a change event keyed by the property name.
 * UpdateTagDescriptorsFromOPCHDATags rebuilds the HDA tags in two steps:
 * RemoveOPCHDATagDescriptors keeps only the descriptors still requested, and
 * AddNewOPCHDATagsDescriptors validates the rest against a live server and infers each data type,
 * trying an async attribute read before a sync one. CheckAllOPCHDATags re-validates existing tags
 * and offers to delete the invalid ones. There are two persistence paths: keyed SerializationInfo,
 * which tolerates missing fields, and a positional custom serializer, whose write and read orders
 * must match exactly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCClient.Design;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.OPCHDAConnector.Design;
using Ralvatix.ObjectModel.OPCHDAConnector.Resources;
using Ralvatix.ObjectModel.OPCHDAConnector.Settings;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.OPCHDAConnector.TagManaging;

namespace Ralvatix.ObjectModel.OPCHDAConnector
{
	/// <summary>
	/// The ValidParent attributes name TaggedObjectTree and TaggedObjectHolderTreeNode as parents.
	/// CreateRuntimeObject pairs every instance with an OPCHDAConnectorRuntime.
	/// </summary>
	[CustomHistorySource]
	[Serializable]
	[ValidParent(typeof(TaggedObjectTree))]
	[ValidParent(typeof(TaggedObjectHolderTreeNode))]
	[LDisplayName("OPCHDAConnectorObjectName")]
	public sealed class OPCHDAConnectorObject : TaggedObject
	{
		#region Constants and Fields

		/// <summary>
		/// Serialize writes this value first, after the base data, and the deserializing
		/// constructor passes it to Constraints.CheckVersion. ValidateTagsPeriod is read only when
		/// the stored version equals this value, so raising it means revisiting that branch.
		/// </summary>
		private const int Version = 2;

		/// <summary>
		/// These names serve as SerializationInfo keys, as keys in PropertyChangedEventHandlerMap
		/// and as property names given to undo transactions. Renaming one stops previously saved
		/// keyed data from being found under the old key.
		/// </summary>
		private const string IsRefreshEnabledProperty = "IsRefreshEnabled";

		private const string ServerIdProperty = "ServerId";

		private const string ServerNameProperty = "ServerName";

		private const string ServerDescriptionProperty = "ServerDescription";

		/// <summary>
		/// The persisted key is "Computer", while the System descriptor built in
		/// OnProjectItemChanged names the same value "ComputerName".
		/// </summary>
		private const string ComputerProperty = "Computer";
        private const string CheckServerPeriodProperty = "CheckServerPeriod";
		private const string AttemptsToReinitializeServerProperty = "AttemptsToReinitializeServer";
        private const string ValidateTagsPeriodProperty = "ValidateTagsPeriod";

        /// <summary>
        /// CheckServerPeriod setter passes these bounds to Constraints.CheckBounds before any
        /// transaction is opened.
        /// </summary>
        internal const int MinCheckServerPeriod = 1000;
        internal const int MaxCheckServerPeriod = 1000000;

        /// <summary>
        /// Bounds for ValidateTagsPeriod. The minimum is also the value given when
        /// custom-serialized data of another version has no stored period.
        /// </summary>
        internal const int MinValidateTagsPeriod = 1;
        internal const int MaxValidateTagsPeriod = 120;

        /// <summary>
        /// Bounds for AttemptsToReinitializeServer, enforced in its setter through
        /// Constraints.CheckBounds.
        /// </summary>
        internal const int MinAttemptsToReinitializeServer = 1;
        internal const int MaxAttemptsToReinitializeServer = 100;

        /// <summary>
        /// The string value ends in "Changed" and is used both as the serialization key and as the
        /// event key. The setter's undo transaction instead passes the literal
        /// "IsOpenTagNamesChangeDialog".
        /// </summary>
        private const string IsOpenTagNamesChangeDialogProperty = "IsOpenTagNamesChangeDialogChanged";
		private const string TagNamesChangeSettingsProperty = "TagNamesChangeSettings";

        private bool m_isOpenTagNamesChangeDialog;
        /// <summary>
        /// Stays Guid.Empty until Create or deserialization assigns it, and is used with
        /// m_computerName to open OPCHDAServer connections.
        /// </summary>
        private Guid m_serverId = Guid.Empty;

        private string m_serverName = string.Empty;

        private string m_serverDescription = string.Empty;

        private string m_computerName = string.Empty;

        /// <summary>
        /// These defaults stand when keyed deserialization finds no value for CheckServerPeriod,
        /// ValidateTagsPeriod or AttemptsToReinitializeServer; IsRefreshEnabled is always read.
        /// </summary>
        private bool m_isRefreshEnabled = true;
        private int m_checkServerPeriod = 10000;
        
        private int m_validateTagsPeriod = 10;
        
        private int m_attemptsToReinitializeServer = 3;

		/// <summary>
		/// Starts as an empty array, and the setter rejects null, so Serialize can read Length
		/// without a null check.
		/// </summary>
		private KeyValuePair<string, string>[] m_tagNamesChangeSettings = new KeyValuePair<string, string>[]{};
        #endregion

		#region Events

        /// <summary>
        /// Each event is a thin accessor over PropertyChangedEventHandlerMap, keyed by a
        /// property-name constant. The matching On...Changed method fires it after the field has
        /// been updated.
        /// </summary>
        public event PropertyChangedEventHandler IsRefreshEnabledChanged
		{
			add => PropertyChangedEventHandlerMap.AddHandler(IsRefreshEnabledProperty, value);
	        remove => PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, IsRefreshEnabledProperty, value);
        }

		/// <summary>
		/// Public name differs from the property, but handlers are stored under
		/// IsOpenTagNamesChangeDialogProperty, the same key OnIsOpenTagNamesChangeDialogChanged
		/// invokes.
		/// </summary>
		public event PropertyChangedEventHandler IsOpenNameChangeDialogChanged
		{
			add => PropertyChangedEventHandlerMap.AddHandler(IsOpenTagNamesChangeDialogProperty, value);
            remove => PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap,
                IsOpenTagNamesChangeDialogProperty, value);
        }

        public event PropertyChangedEventHandler TagNamesChangeSettingsChanged
		{
			add => PropertyChangedEventHandlerMap.AddHandler(TagNamesChangeSettingsProperty, value);
            remove => PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap,
                TagNamesChangeSettingsProperty, value);
        }

        public event PropertyChangedEventHandler ServerIdChanged
        {
            add => PropertyChangedEventHandlerMap.AddHandler(ServerIdProperty, value);
            remove => PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, ServerIdProperty, value);
        }

		public event PropertyChangedEventHandler ServerNameChanged
		{
			add => PropertyChangedEventHandlerMap.AddHandler(ServerNameProperty, value);
			remove => PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, ServerNameProperty, value);
		}

        public event PropertyChangedEventHandler ComputerChanged
        {
            add => PropertyChangedEventHandlerMap.AddHandler(ComputerProperty, value);
            remove => PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, ComputerProperty, value);
        }
		#endregion

		#region Properties

		/// <summary>
		/// Reported read-only by GetPropertyReadOnlyState, yet the setter itself checks only
		/// IsReadOnly, so code can still assign it.
		/// </summary>
		[LCategory("OPCHDAConnector")]
        [LDisplayName("ServerId")]
        [LDescription("OPCHDAConnectorServerId")]
        public Guid ServerId
        {
            get => m_serverId;
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                if (m_serverId.Equals(value))
                    return;

                // CreateTransaction is given the old value so the change can be undone. A null
                // result is tolerated. Only when a transaction exists is Commit called, after the
                // field and event are updated; if the event handler throws, the transaction is
                // disposed without Commit.
                using (var transaction = PropertyCommand<Guid>.CreateTransaction(
                    UndoPolicy,
                    string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.Strings.OPCHDAConnectorServerIdChanged,
                        Name),
                    this,
                    ServerIdProperty,
                    m_serverId))
                {
                    m_serverId = value;
                    OnServerIdChanged();

                    if (transaction != null)
                        transaction.Commit();
                }
                // Runs after the transaction closes and re-validates every HDA tag against the
                // newly selected server, which may open dialogs. It is skipped while UndoManager
                // is replaying an operation, so undo or redo of the id does not prompt the user.
                if (!UndoManager.Instance.IsInOperation)
                    CheckAllOPCHDATags(this);
            }
        }

		[LCategory("OPCHDAConnector")]
		[LDisplayName("ServerName")]
		[LDescription("OPCHDAConnectorServerName")]
		public string ServerName
		{
			get => m_serverName;
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                // CheckNotNull keeps the field non-null, which the Equals comparison on the next
                // line relies on; an unchanged value returns before any transaction is created.
                Constraints.CheckNotNull(value, ServerNameProperty);
                if (m_serverName.Equals(value))
                    return;

                using (var transaction = PropertyCommand<string>.CreateTransaction(
                    UndoPolicy,
                    string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.Strings.OPCHDAConnectorServerNameChanged,
                        Name),
                    this,
                    ServerNameProperty,
                    m_serverName))
                {
                    m_serverName = value;
                    OnServerNameChanged();

                    if (transaction != null)
                        transaction.Commit();
                }
            }
		}

		/// <summary>
		/// Same transaction pattern as ServerName, but with no tag re-validation afterwards.
		/// </summary>
		[LCategory("OPCHDAConnector")]
		[LDisplayName("ServerDescription")]
		[LDescription("OPCHDAConnectorServerDescription")]
		public string ServerDescription
		{
			get => m_serverDescription;
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                Constraints.CheckNotNull(value, ServerDescriptionProperty);
                if (m_serverDescription.Equals(value))
                    return;

                using (var transaction = PropertyCommand<string>.CreateTransaction(
                    UndoPolicy,
                    string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.Strings.OPCHDAConnectorServerDescriptionChanged,
                        Name),
                    this,
                    ServerDescriptionProperty,
                    m_serverDescription))
                {
                    m_serverDescription = value;
                    OnServerDescriptionChanged();

                    if (transaction != null)
                        transaction.Commit();
                }
            }
		}

		/// <summary>
		/// Unlike ServerId, changing the computer does not call CheckAllOPCHDATags, even though
		/// both values are used to open the server.
		/// </summary>
		[LCategory("OPCHDAConnector")]
		[LDisplayName("Computer")]
		[LDescription("OPCHDAConnectorComputerName")]
		public string Computer
		{
			get => m_computerName;
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                Constraints.CheckNotNull(value, ComputerProperty);
                if (m_computerName.Equals(value))
                    return;

                using (var transaction = PropertyCommand<string>.CreateTransaction(
                    UndoPolicy,
                    string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.Strings.OPCHDAConnectorComputerChanged,
                        Name),
                    this,
                    ComputerProperty,
                    m_computerName))
                {
                    m_computerName = value;
                    OnComputerChanged();

                    if (transaction != null)
                        transaction.Commit();
                }
            }
		}

		/// <summary>
		/// Plain boolean setting; an equal value returns early so no empty undo step is recorded.
		/// </summary>
		[LCategory("OPCHDAConnector")]
		[LDisplayName("IsRefreshEnabled")]
		[LDescription("OPCHDAConnectorObjectIsRefreshEnabled")]
		public bool IsRefreshEnabled
		{
			get => m_isRefreshEnabled;
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                if (m_isRefreshEnabled == value)
                    return;

                using (var transaction = PropertyCommand<bool>.CreateTransaction(
                    UndoPolicy,
                    StringUtilities.Format(Resources.Strings.OPCHDAConnectorObjectIsRefreshEnabledChanged, Name),
                    this,
                    IsRefreshEnabledProperty,
                    m_isRefreshEnabled))
                {
                    m_isRefreshEnabled = value;
                    OnIsRefreshEnabledChanged();

                    if (transaction != null)
                        transaction.Commit();
                }
            }
		}

		/// <summary>
		/// Bounds are checked before the equality test, so an out-of-range value throws even if it
		/// could never equal the current one.
		/// </summary>
		[LCategory("OPCHDAConnector")]
		[LDisplayName("CheckServerPeriod")]		                                                                                                                                   
		[LDescription("OPCHDAConnectorCheckServerPeriod")]
		public int CheckServerPeriod
		{
			get => m_checkServerPeriod;
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                // For example 500 is below MinCheckServerPeriod (1000) and is rejected here,
                // before any transaction or event.
                Constraints.CheckBounds(value, MinCheckServerPeriod, MaxCheckServerPeriod, CheckServerPeriodProperty);
                if (m_checkServerPeriod == value)
                    return;

                using (var transaction = PropertyCommand<int>.CreateTransaction(
                    UndoPolicy,
                    string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.Strings.OPCHDAConnectorCheckServerPeriodChanged,
                        Name),
                    this,
                    CheckServerPeriodProperty,
                    m_checkServerPeriod))
                {
                    m_checkServerPeriod = value;
                    OnCheckServerPeriodChanged();

                    if (transaction != null)
                        transaction.Commit();
                }
            }
		}

        /// <summary>
        /// Range-checked against MinValidateTagsPeriod and MaxValidateTagsPeriod, then fires
        /// OnCheckValidateTagsPeriodChanged.
        /// </summary>
        [LCategory("OPCHDAConnector")]
        [LDisplayName("ValidateTagsPeriod")]
        [LDescription("OPCHDAConnectorValidateTagsPeriod")]
        public int ValidateTagsPeriod
        {
            get => m_validateTagsPeriod;
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                Constraints.CheckBounds(value, MinValidateTagsPeriod, MaxValidateTagsPeriod, ValidateTagsPeriodProperty);
                if (m_validateTagsPeriod == value)
                    return;

                using (var transaction = PropertyCommand<int>.CreateTransaction(
                    UndoPolicy,
                    string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.Strings.OPCHDAConnectorValidateTagsPeriodChanged,
                        Name),
                    this,
                    ValidateTagsPeriodProperty,
                    m_validateTagsPeriod))
                {
                    m_validateTagsPeriod = value;
                    OnCheckValidateTagsPeriodChanged();

                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Range-checked against 1..100 through CheckBounds; the default is 3.
        /// </summary>
        [LCategory("OPCHDAConnector")]
		[LDisplayName("AttemptsToReinitializeServer")]
		[LDescription("OPCHDAConnectorAttemptsToReinitializeServer")]
		public int AttemptsToReinitializeServer
		{
			get => m_attemptsToReinitializeServer;
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                Constraints.CheckBounds(value, MinAttemptsToReinitializeServer, MaxAttemptsToReinitializeServer, AttemptsToReinitializeServerProperty);
                if (m_attemptsToReinitializeServer == value)
                    return;

                using (var transaction = PropertyCommand<int>.CreateTransaction(
                    UndoPolicy,
                    string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.Strings.OPCHDAConnectorAttemptsToReinitializeServerChanged,
                        Name),
                    this,
                    AttemptsToReinitializeServerProperty,
                    m_attemptsToReinitializeServer))
                {
                    m_attemptsToReinitializeServer = value;
                    OnAttemptsToReinitializeServerChanged();

                    if (transaction != null)
                        transaction.Commit();
                }
            }
		}

		/// <summary>
		/// Hidden from property grids. With no equality check, each assignment records an undo step
		/// and raises the event, even for the same array. The array is stored by reference, so
		/// later changes to its elements by the caller bypass undo and events.
		/// </summary>
		[Browsable(false)]
		public KeyValuePair<string, string>[] TagNamesChangeSettings
		{
			get => m_tagNamesChangeSettings;
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                Constraints.CheckNotNull(value, TagNamesChangeSettingsProperty);
                using (var transaction = PropertyCommand<KeyValuePair<string, string>[]>.CreateTransaction(
                    UndoPolicy,
                    string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.Strings.OPCHDAConnectorTagNamesChangeSettingsChanged,
                        Name),
                    this,
                    TagNamesChangeSettingsProperty,
                    m_tagNamesChangeSettings))
                {
                    m_tagNamesChangeSettings = value;
                    OnTagNamesChangeSettingsChanged();

                    if (transaction != null)
                        transaction.Commit();
                }
            }
		}

		/// <summary>
		/// Persisted and evented under IsOpenTagNamesChangeDialogProperty; an equal value returns
		/// before a transaction is opened.
		/// </summary>
		[LCategory("OPCHDAConnector")]
		[LDisplayName("IsOpenNameChangeDialog")]
		[LDescription("OPCHDAConnectorIsOpenNameChangeDialog")]
		public bool IsOpenTagNamesChangeDialog
		{
			get => m_isOpenTagNamesChangeDialog;
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                if (m_isOpenTagNamesChangeDialog == value)
                    return;

                using (var transaction = PropertyCommand<bool>.CreateTransaction(
                    UndoPolicy,
                    string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.Strings.OPCHDAConnectorIsOpenNameChangeDialogChanged,
                        Name),
                    this,
                    "IsOpenTagNamesChangeDialog",
                    m_isOpenTagNamesChangeDialog))
                {
                    m_isOpenTagNamesChangeDialog = value;
                    OnIsOpenTagNamesChangeDialogChanged();

                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }

		/// <summary>
		/// Recounts on every read by walking the whole descriptor collection and counting only
		/// entries whose runtime type is OPCHDATagDescriptor or derives from it.
		/// </summary>
		[Browsable(false)]
		public int OPCTagsCount
		{
			get
            {
                var result = 0;
                foreach (TagDescriptor descriptor in TagDescriptors)
                {
                    if (descriptor is OPCHDATagDescriptor)
                        result++;
                }

                return result;
            }
		}

        #endregion

		#region Building And Destroying

		/// <summary>
		/// Entry point for the custom deserializer; it simply forwards to the private constructor
		/// that reads the positional fields.
		/// </summary>
		public static object Load(ICustomDeserializer deserializer) => new OPCHDAConnectorObject(deserializer);
        /// <summary>
        /// Used only by Create, which fills the fields through an object initializer.
        /// </summary>
        private OPCHDAConnectorObject()
		{
		}

		/// <summary>
		/// IsRefreshEnabled, ServerName and Computer are read unconditionally, so keyed data
		/// without them makes SerializationInfo throw. Every other field is read only if its key
		/// exists and otherwise keeps its initializer default.
		/// </summary>
		private OPCHDAConnectorObject(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
            Constraints.CheckNotNull(info, nameof(info));
            m_isRefreshEnabled = info.GetBoolean(IsRefreshEnabledProperty);

            if (SerializationUtilities.IsValueExists(ServerIdProperty, info))
                m_serverId = (Guid) info.GetValue(ServerIdProperty, typeof(Guid));

            m_serverName = info.GetString(ServerNameProperty);

            if (SerializationUtilities.IsValueExists(ServerDescriptionProperty, info))
                m_serverDescription = info.GetString(ServerDescriptionProperty);

            m_computerName = info.GetString(ComputerProperty);


            if (SerializationUtilities.IsValueExists(CheckServerPeriodProperty, info))
                m_checkServerPeriod = info.GetInt32(CheckServerPeriodProperty);

            if (SerializationUtilities.IsValueExists(AttemptsToReinitializeServerProperty, info))
                m_attemptsToReinitializeServer = info.GetInt32(AttemptsToReinitializeServerProperty);

            if (SerializationUtilities.IsValueExists(ValidateTagsPeriodProperty, info))
                m_validateTagsPeriod = info.GetInt32(ValidateTagsPeriodProperty);

            if (SerializationUtilities.IsValueExists(IsOpenTagNamesChangeDialogProperty, info))
                m_isOpenTagNamesChangeDialog = info.GetBoolean(IsOpenTagNamesChangeDialogProperty);

            if (SerializationUtilities.IsValueExists(TagNamesChangeSettingsProperty, info))
                m_tagNamesChangeSettings = (KeyValuePair<string, string>[])info.GetValue(TagNamesChangeSettingsProperty, typeof(KeyValuePair<string, string>[]));
        }

		/// <summary>
		/// Reads fields positionally after the base data, so the order must mirror Serialize:
		/// version, refresh flag, GUID, name, description, computer, check period, attempts, dialog
		/// flag, settings count and pairs, then the validate period.
		/// </summary>
		private OPCHDAConnectorObject(ICustomDeserializer deserializer)
			: base(deserializer)
		{
            var version = deserializer.ReadInt32();
            // The stored version is checked before any field is read; the data after it is read
            // according to the same layout in every case.
            Constraints.CheckVersion(version, Version);
            m_isRefreshEnabled = deserializer.ReadBoolean();
            m_serverId = CustomSerializerHelper.ReadGuid(deserializer);
            m_serverName = deserializer.ReadString();
            m_serverDescription = deserializer.ReadString();
            m_computerName = deserializer.ReadString();
            m_checkServerPeriod = deserializer.ReadInt32();
            m_attemptsToReinitializeServer = deserializer.ReadInt32();

            m_isOpenTagNamesChangeDialog = deserializer.ReadBoolean();
			// A count is followed by that many key/value string pairs. For example, a count of 2
			// reads four strings; a count of 0 leaves an empty array.
			var tagNamesChangeSettingsCount = deserializer.ReadInt32();
			m_tagNamesChangeSettings = new KeyValuePair<string, string>[tagNamesChangeSettingsCount];
			for (var i = 0; i < tagNamesChangeSettingsCount; i++)
			{
				var key = deserializer.ReadString();
				var value = deserializer.ReadString();
				m_tagNamesChangeSettings[i] = new KeyValuePair<string, string>(key, value);
			}
            // ValidateTagsPeriod is the last value written, and it is read only when the stored
            // version equals Version. Other versions get MinValidateTagsPeriod (1), not the field
            // default of 10.
            if (version == Version)
            {
                m_validateTagsPeriod = deserializer.ReadInt32();
            }
            else
            {
                m_validateTagsPeriod = MinValidateTagsPeriod;
            }

        }
        #endregion

		#region Methods
		/// <summary>
		/// Assigns the fields directly rather than through the setters, so no undo transaction,
		/// change event or bounds check runs. The id is not validated, and the other settings keep
		/// their defaults. AfterCreate runs once the fields are set.
		/// </summary>
		public static OPCHDAConnectorObject Create(Guid id, string programId, string description, string computer)
		{
			Constraints.CheckNotNull(programId, "programId");
			Constraints.CheckNotNull(description, "description");
			Constraints.CheckNotNull(computer, "computer");
			var result = new OPCHDAConnectorObject
			{
				m_serverId = id,
				m_serverName = programId,
				m_serverDescription = description,
				m_computerName = computer
			};
			result.AfterCreate();
			return result;
		}

		public override TaggedObjectRuntime CreateRuntimeObject(TaggedObjectPrimaryTreeNode node) => new OPCHDAConnectorRuntime(node);

        /// <summary>
        /// Replaces this connector's HDA tags with the given set. The work is grouped into one undo
        /// transaction sequence only when UndoPolicy.CanUndo(); otherwise a null cookie is passed
        /// to commit or rollback. The progress bar is sized as tags × 3 plus current descriptors,
        /// so 4 tags and 5 descriptors give 17 steps.
        /// </summary>
        public void UpdateTagDescriptorsFromOPCHDATags(OPCHDATagItem[] tagsToInquiry)
        {
            object transactionSequenceCookie = null;
            if (UndoPolicy.CanUndo())
            {
                transactionSequenceCookie = UndoPolicy.BeginTransactionSequence(string.Format(CultureInfo.CurrentUICulture,
                    Resources.Strings.OPCHDAConnectorUpdateTags, Name));
            }

            try
            {
                using (new LongProcessUI(tagsToInquiry.Length * 3 + TagDescriptors.Count,
                    Resources.Strings.ApplyDataToConnector))
                {
                    // Passed by ref: on return the array holds only the requested items that had
                    // no existing descriptor, which are the only ones sent to the server.
                    RemoveOPCHDATagDescriptors(ref tagsToInquiry);

                    AddNewOPCHDATagsDescriptors(tagsToInquiry);
                }
            }
            catch
            {
                UndoPolicy.RollbackTransactionSequence(transactionSequenceCookie);
                throw;
            }

            UndoPolicy.CommitTransactionSequence(transactionSequenceCookie);
        }

        /// <summary>
        /// Returns the OPCItem of each HDA descriptor in collection order; descriptors of other
        /// types are skipped, and with none the array is empty.
        /// </summary>
        public OPCHDATagItem[] GetOPCItems()
        {
            var result = new List<OPCHDATagItem>(TagDescriptors.Count);
            foreach (TagDescriptor descriptor in TagDescriptors)
            {
                var tag = descriptor as OPCHDATagDescriptor;
                if (tag != null)
                    result.Add(tag.OPCItem);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Returns the item of the first HDA descriptor whose OPCItemId equals tagName with
        /// ordinal, case-sensitive comparison. With no match, including a null tagName, result is
        /// default(OPCHDATagItem).
        /// </summary>
        public void GetOPCItem(string tagName, out OPCHDATagItem result)
        {
            foreach (TagDescriptor descriptor in TagDescriptors)
            {
                var tag = descriptor as OPCHDATagDescriptor;
                if (tag != null && tag.OPCItemId.Equals(tagName))
                {
                    result = tag.OPCItem;
                    return;
                }
            }

            result = default;
        }

        /// <summary>
        /// With UI enabled, any answer other than Yes cancels. Without UI, the flags are set with
        /// no prompt.
        /// </summary>
        public void EnableShowTagNamesChangeDialogs()
        {
            if (HostConfiguration.Instance.IsUIEnabled &&
                MessageBox.Show(Resources.Strings.EnableToShowTagNamesChangeDialogs,
                    HostConfiguration.Instance.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(null)) != DialogResult.Yes)
                return;

            // The FileSync is held for the whole open, modify and save cycle so that callers using
            // the same identifier do not interleave their edits of the configuration file.
            using (new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                // The configuration file name is derived from this connector. Every server element
                // in its tagNamesChange section gets IsShowTagNamesChangeDialog set to true.
                var configuration = HostConfiguration.OpenCustomConfiguration(TagNamesChangeConfigurationSection.CreateConfigFileName(this));

                if (configuration.GetSection("tagNamesChange") is TagNamesChangeConfigurationSection section)
                {
                    foreach (TagNamesChangeConfigurationElement element in section.Servers)
                        element.IsShowTagNamesChangeDialog = true;
                }

                // A save failure is only logged, so callers get no signal that the flags were not
                // stored.
                try
                {
                    configuration.Save();
                }
                catch (Exception exception)
                {
                    Log.TraceError(OPCHDAClientLog.Trace, exception);
                }
            }
        }

        /// <summary>
        /// ServerId, ServerName and ServerDescription are always reported read-only, compared by
        /// ordinal case-sensitive name. Every other property defers to the base class.
        /// </summary>
        public override bool GetPropertyReadOnlyState(string propertyName)
        {
            if (propertyName.Equals(ServerIdProperty))
                return true;
            if (propertyName.Equals(ServerNameProperty))
                return true;
            if (propertyName.Equals(ServerDescriptionProperty))
                return true;

            return base.GetPropertyReadOnlyState(propertyName);
        }

		/// <summary>
		/// Removes every HDA descriptor, then re-adds those whose OPCItem is still requested and
		/// drops the matched item from the request. For example, existing A and B with request B
		/// and C leave B re-added at the end and tagsToInquiry = [C]. Descriptors that were not
		/// requested are dropped.
		/// </summary>
		private void RemoveOPCHDATagDescriptors(ref OPCHDATagItem[] tagsToInquiry)
        {
            var existingTagDescriptors = new List<TagDescriptor>();
            var tags = new List<OPCHDATagItem>(tagsToInquiry);

            // The scan restarts after each removal because the collection cannot be modified while
            // being enumerated; this costs O(n²) for n descriptors.
            while (true)
            {
                TagDescriptor existingTagDescriptor = null;

                foreach (TagDescriptor tagDescriptor in TagDescriptors)
                {
                    if (tagDescriptor is OPCHDATagDescriptor)
                    {
                        existingTagDescriptor = tagDescriptor;
                        break;
                    }
                }

                if (existingTagDescriptor == null)
                    break;

                existingTagDescriptors.Add(existingTagDescriptor);
                TagDescriptors.Remove(existingTagDescriptor);
                LongProcessUI.DoStep(existingTagDescriptor.Name);
            }
            foreach (TagDescriptor tagDescriptor in existingTagDescriptors)
            {
                // Matching uses List.Contains and IndexOf, so OPCHDATagItem equality decides. Each
                // re-add consumes one matching request entry: two identical requests and one
                // existing descriptor leave one item still to be created.
                if (tagDescriptor is OPCHDATagDescriptor && tags.Contains(((OPCHDATagDescriptor) tagDescriptor).OPCItem))
                {
                    TagDescriptors.Add(tagDescriptor);
                    tags.RemoveAt(tags.IndexOf(((OPCHDATagDescriptor) tagDescriptor).OPCItem));
                }
            }

            tagsToInquiry = tags.ToArray();

            // One progress step per descriptor left in the collection, counting non-HDA
            // descriptors as well.
            foreach (TagDescriptor tagDescriptor in TagDescriptors)
            {
                LongProcessUI.DoStep(tagDescriptor.Name);
            }
        }

        /// <summary>
        /// Creates descriptors for items that have no descriptor yet. An empty array returns before
        /// any server is opened. The server connection is disposed when the method ends, together
        /// with the sync and async readers created from it.
        /// </summary>
        private void AddNewOPCHDATagsDescriptors(OPCHDATagItem[] hdaTags)
        {
            if (hdaTags.Length == 0)
                return;

            using (var server = new OPCHDAServer(m_serverId, m_computerName))
            {
                // validateItems runs parallel to hdaTags and holds each FullId. It is used for
                // error reports, progress text and the read objects.
                string[] validateItems = new string[hdaTags.Length];
                int[] validateResult;

                for (int i = 0; i < hdaTags.Length; i++)
                {
                    validateItems[i] = hdaTags[i].FullId;
                }

                try
                {
                    // A nonzero code in validateResult at index i marks hdaTags[i] as failing
                    // validation.
                    server.ValidateItems(hdaTags, out validateResult);
                }
                catch (Exception e)
                {
                    Log.TraceError(OPCHDAClientLog.Trace, e);
                    // The fallback array is all zeros, so after a validation exception every item
                    // counts as valid and the errors dialog is not shown.
                    validateResult = new int[hdaTags.Length];
                }

                List<KeyValuePair<string, int>> errors = PrepareErrors(validateItems, validateResult);
                bool ignoreInvalidTags = false;
                // The dialog appears only with UI enabled and at least one error. Choosing Ignore
                // keeps items that failed both checks; any other answer skips them.
                if (HostConfiguration.Instance.IsUIEnabled && errors.Count > 0)
                {
                    using var dialog = new ValidateOPCItemErrorsDialog(errors);
                    if (dialog.ShowDialog() == DialogResult.Ignore)
                    {
                        ignoreInvalidTags = true;
                    }
                }

                // When the server supports async reads, readResult is overwritten by the codes
                // from the async read creation. The sync reader is created in every case.
                using (OPCHDASyncRead opcSyncRead = server.CreateSyncRead(validateItems, out var readResult, true))
                using (OPCHDAAsyncRead opcAsyncRead = server.IsAsyncSupported ? server.CreateAsyncRead(validateItems, out readResult, true) : null)
                {
                    PrepareErrors(validateItems, readResult);
                    var newTagDescriptors = new List<OPCHDATagDescriptor>(hdaTags.Length);
                    for (int i = 0; i < hdaTags.Length; i++)
                    {
                        LongProcessUI.DoStep(validateItems[i]);
                        // An item is skipped only if neither ignore was chosen nor either check
                        // passed. For example, validate 0 and read 5 keeps the item; validate 3
                        // and read 5 skips it.
                        if (!ignoreInvalidTags && validateResult[i] != 0 && readResult[i] != 0)
                            continue;

                        // Items with both Id and FullId empty are skipped even when invalid tags
                        // are being ignored.
                        if (string.IsNullOrEmpty(hdaTags[i].Id) && string.IsNullOrEmpty(hdaTags[i].FullId))
                            continue;

                        // Int16 is the type used when the attribute read throws or the server
                        // returns nothing.
                        AttributeValue.TypeCode requesedType = AttributeValue.TypeCode.Int16;

                        // A RequestedDataType of 0 triggers a type lookup on the server. The
                        // result is written back into the caller's item, and otherwise the stored
                        // type is converted instead.
                        if (hdaTags[i].RequestedDataType == 0 &&
                            (opcSyncRead != null || opcAsyncRead != null))
                        {
                            try
                            {
                                ReadAttribute(server, opcSyncRead, opcAsyncRead, hdaTags[i].TagFullName, ref requesedType);
                            }
                            catch (Exception e)
                            {
                                OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, e);
                            }

                            hdaTags[i].RequestedDataType = (int) OPCItemTypeHelper
                                .GetTypeIdFromAttributeValueTypeId(requesedType);
                        }
                        else
                            requesedType = OPCItemTypeHelper.GetAttributeValueTypeId((OPCItemType) hdaTags[i].RequestedDataType);


                        // The type code is converted back to an OPC type id for the descriptor, so
                        // both branches hand the descriptor the same kind of value.
                        newTagDescriptors.Add(OPCHDATagDescriptor.Create(this, hdaTags[i], OPCItemTypeHelper.GetTypeIdFromAttributeValueTypeId(requesedType)));
                    }

                    // FullIds are collected in the same order as the new descriptors and passed to
                    // AddRange together with the Name property name.
                    var objectNames = new List<AttributeValue>(newTagDescriptors.Count);
                    foreach (var newTagDescriptor in newTagDescriptors)
                    {
                        objectNames.Add(new AttributeValue(newTagDescriptor.OPCItem.FullId));
                    }

                    TagDescriptors.AddRange(newTagDescriptors, true, nameof(TagDescriptor.Name), objectNames);
                }
            }
        }

        /// <summary>
        /// Does nothing without UI. Otherwise it validates every HDA item of the connector against
        /// its server and, if the user confirms, removes descriptors whose items failed. Called
        /// from the ServerId setter outside undo replay.
        /// </summary>
        public static void CheckAllOPCHDATags(OPCHDAConnectorObject connector)
        {
            if (!HostConfiguration.Instance.IsUIEnabled)
                return;

            using (var server = new OPCHDAServer(connector.ServerId, connector.Computer))
            {
                var hdaItems = connector.GetOPCItems();
                List<KeyValuePair<string, int>> invalidItems = new List<KeyValuePair<string, int>>(hdaItems.Length);
                try
                {
                    int[] validateResult;
                    // Nonzero entries are paired with the item's FullId. Items with code 0 are
                    // treated as valid and stay untouched.
                    server.ValidateItems(hdaItems, out validateResult);
                    
                    for (int i = 0; i < hdaItems.Length; i++)
                    {
                        if (validateResult[i] != 0)
                            invalidItems.Add(new KeyValuePair<string, int>(hdaItems[i].FullId, validateResult[i]));
                    }
                }
                catch(Exception e)
                {
                    // If validation throws, every item is reported invalid with the same code: the
                    // COMException ErrorCode (an HRESULT) when available, else 1.
                    int errorId = 1;
                    if (e is COMException exception)
                        errorId = exception.ErrorCode;
                    
                    for (int i = 0; i < hdaItems.Length; i++)
                    {
                        invalidItems.Add(new KeyValuePair<string, int>(hdaItems[i].FullId, errorId));
                    }
                    Log.TraceWarning(OPCHDAClientLog.Trace, e);
                }

                if (invalidItems.Count > 0)
                {
                    using var dialog = new QuestionToDeleteInvalidTagsDialog(invalidItems);
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        object transactionSequenceCookie = null;
                        // Removals are grouped into one undo sequence only when undo is possible,
                        // mirroring UpdateTagDescriptorsFromOPCHDATags.
                        if (connector.UndoPolicy.CanUndo())
                        {
                            transactionSequenceCookie =
                                connector.UndoPolicy.BeginTransactionSequence(string.Format(CultureInfo.CurrentUICulture,
                                    Resources.Strings.OPCHDAConnectorUpdateTags, connector.Name));
                        }

                        try
                        {
                            // The progress bar is sized for one step, while a step is taken per
                            // invalid item.
                            using (new LongProcessUI(1, Resources.Strings.RemoveOldTags))
                            {
                                foreach (var opcItem in invalidItems)
                                {
                                    LongProcessUI.DoStep(opcItem.Key);
                                    foreach (TagDescriptor descriptor in connector.TagDescriptors)
                                    {
                                        // Only the first descriptor with a matching FullId is
                                        // removed per invalid entry. The break is needed anyway
                                        // because the collection was just modified during its
                                        // enumeration.
                                        if (!(descriptor is OPCHDATagDescriptor hdaTag) || !hdaTag.OPCItem.FullId.Equals(opcItem.Key))
                                            continue;
                                        connector.TagDescriptors.Remove(hdaTag);
                                        break;
                                    }
                                }
                            }
                        }
                        catch
                        {
                            connector.UndoPolicy.RollbackTransactionSequence(transactionSequenceCookie);
                            throw;
                        }

                        connector.UndoPolicy.CommitTransactionSequence(transactionSequenceCookie);
                    }
                }
            }
        }


        /// <summary>
        /// Looks up a tag's data type by requesting attribute id 1. The async reader is tried
        /// first; the sync reader is used when there is no async reader or the async attempt did
        /// not finish. typeCode keeps its incoming value if neither path produces a value.
        /// </summary>
        private static void ReadAttribute(OPCHDAServer server, OPCHDASyncRead syncRead, OPCHDAAsyncRead asyncRead, string tagName, ref AttributeValue.TypeCode typeCode)
        {
            bool done = false;
            if (asyncRead != null)
            {
                // A fresh transaction id lets the callback recognise its own completion through
                // FindTransactionOnId.
                int transactionId = OPCHDAConnectorRuntime.QueryNextTransactionId();
                using (var callback = new ReadAttributesAsyncCallback(server, typeCode, transactionId))
                {
                    int cancelId;
                    int[] validateResult;
                    asyncRead.ReadAttribute(transactionId, tagName, new[] {1}, out cancelId, out validateResult);
                    // On timeout or wait failure the request is cancelled. typeCode is still
                    // copied from the callback and then equals the value passed in, unless the
                    // callback has already set it.
                    done = callback.Wait();
                    if (!done)
                        asyncRead.Cancel(cancelId);
                    typeCode = callback.TypeCode;
                }
            }

            if (!done)
            {
                int[] validateResult;
                OPCHDATagAttribute[] attributeValues;
                syncRead.ReadAttribute(tagName, new[] {1}, out attributeValues, out validateResult);
                // Empty arrays from the server are logged and leave typeCode unchanged.
                if (validateResult.Length == 0 || attributeValues.Length == 0)
                {
                    OPCHDAClientLog.Trace.TraceInformation("Результат получения типа тега - сервер не вернул данных");
                    return;
                }

                if (validateResult[0] == 0)
                {
                    // The type is taken from the last element of the first attribute's DataValues
                    // array, converted to int, then to OPCItemType and to an AttributeValue type
                    // code. With three values, index 2 is used.
                    var attributes = (IConvertible)((object[])attributeValues[0].DataValues)[((object[])attributeValues[0].DataValues).Length - 1];
                    typeCode = OPCItemTypeHelper.GetAttributeValueTypeId((OPCItemType)attributes.ToInt32(CultureInfo.InvariantCulture));
                }
                else
                {
                    OPCHDAClientLog.Trace.TraceInformation(string.Format("Результат получения типа тега - {0}", validateResult[0]));
                }
            }
        }

        #region Nested Types

        /// <summary>
        /// Registers itself with the server through Advise in the constructor and unregisters in
        /// Dispose, so it must be used in a using block. It matches only the transaction id it was
        /// created with.
        /// </summary>
        private class ReadAttributesAsyncCallback : OPCHDADataCallback, IDisposable
        {
            /// <summary>
            /// Passed to WaitOne as milliseconds, so an async attribute read waits at most three
            /// seconds.
            /// </summary>
            private const int Timeout = 3000;

            /// <summary>
            /// Set once by OnReadAttributeComplete on every exit path and waited on by Wait.
            /// </summary>
            private readonly ManualResetEvent m_event = new ManualResetEvent(false);

            private readonly OPCHDAServer m_server;

            private readonly int m_transactionId;

            /// <summary>
            /// Public field written by the completion callback and read by ReadAttribute after
            /// Wait. The constructor overwrites the Int16 initializer with the caller's current
            /// type.
            /// </summary>
            public AttributeValue.TypeCode TypeCode = AttributeValue.TypeCode.Int16;
            public ReadAttributesAsyncCallback(OPCHDAServer server, AttributeValue.TypeCode typeCode, int transactionId )
            {
                m_server = server;
                TypeCode = typeCode;
                m_transactionId = transactionId;
                m_server.Advise(this);
            }

            /// <summary>
            /// Returns true only if the completion event was set within Timeout. A timeout or an
            /// exception during the wait is logged and returns false.
            /// </summary>
            public bool Wait()
            {
                try
                {
                    if (!m_event.WaitOne(Timeout, false))
                    {
                        OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, Resources.Strings.AsyncReadAttributesTimeout);
                        return false;
                    }
                }
                catch (Exception e)
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, e);
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Any nonzero status or a nonzero first error is logged and leaves TypeCode unchanged.
            /// An empty errors array counts as success. It returns 0 on every path.
            /// </summary>
            public override int OnReadAttributeComplete(int transactionId, int status, int clientId, OPCHDATagAttribute[] attributeValues, int[] errors)
            {
                try
                {
                    if (status != 0)
                    {
                        OPCHDAClientLog.Trace.TraceInformation(string.Format("Результат получения типа тега - {0}", status));
                        return 0;
                    }

                    if (errors.Length != 0 && errors[0] != 0)
                    {
                        OPCHDAClientLog.Trace.TraceInformation(string.Format("Результат получения типа тега - {0}", errors[0]));
                        return 0;
                    }

                    if (attributeValues.Length > 0)
                    {
                        // Same extraction as the sync path: the last element of the first
                        // attribute's DataValues becomes the type code.
                        var attributes = (IConvertible) ((object[]) attributeValues[0].DataValues)[((object[]) attributeValues[0].DataValues).Length - 1];
                        TypeCode = OPCItemTypeHelper.GetAttributeValueTypeId((OPCItemType) attributes.ToInt32(CultureInfo.InvariantCulture));
                    }
                    else
                        OPCHDAClientLog.Trace.TraceInformation("Результат получения типа тега - сервер не вернул данных");
                }
                finally
                {
                    // The event is set in finally so Wait is released even when the result is
                    // rejected or parsing throws.
                    m_event.Set();
                }

                return 0;
            }

            /// <summary>
            /// Reports a match only for the id given at construction, so completions for other
            /// transactions are not claimed by this callback.
            /// </summary>
            public override bool FindTransactionOnId(int transactionId) => m_transactionId == transactionId;

            /// <summary>
            /// Exceptions from Unadvise or Close are logged as warnings and not rethrown, so
            /// disposal at the end of a using block cannot mask the original result.
            /// </summary>
            public void Dispose()
            {
                try
                {
                    m_server?.Unadvise(this);
                    m_event?.Close();
                }
                catch (Exception e)
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Warning, 0, e);
                }
            }
        }
        #endregion
		#endregion
		#region Serialization





        /// <summary>
        /// Writes all ten fields under the same keys the SerializationInfo constructor reads, after
        /// the base class data.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
            Constraints.CheckNotNull(info, nameof(info));
            base.GetObjectData(info, context);
            info.AddValue(ServerIdProperty, m_serverId);
            info.AddValue(ServerNameProperty, m_serverName);
            info.AddValue(ServerDescriptionProperty, m_serverDescription);
            info.AddValue(ComputerProperty, m_computerName);
            info.AddValue(IsRefreshEnabledProperty, m_isRefreshEnabled);
            info.AddValue(CheckServerPeriodProperty, m_checkServerPeriod);
            info.AddValue(AttemptsToReinitializeServerProperty, m_attemptsToReinitializeServer);
            info.AddValue(ValidateTagsPeriodProperty, m_validateTagsPeriod);
            info.AddValue(IsOpenTagNamesChangeDialogProperty, m_isOpenTagNamesChangeDialog);
            info.AddValue(TagNamesChangeSettingsProperty, m_tagNamesChangeSettings);
        }

        /// <summary>
        /// Order must match the custom deserializing constructor field for field.
        /// ValidateTagsPeriod is written last so readers can skip it for other versions.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            serializer.Write(m_isRefreshEnabled);
            CustomSerializerHelper.WriteGuid(serializer, m_serverId);
            serializer.Write(m_serverName);
            serializer.Write(m_serverDescription);
            serializer.Write(m_computerName);
            serializer.Write(m_checkServerPeriod);
            serializer.Write(m_attemptsToReinitializeServer);
            serializer.Write(m_isOpenTagNamesChangeDialog);
            // Count first, then each key and value as separate strings, matching the read loop in
            // the deserializing constructor.
            serializer.Write(m_tagNamesChangeSettings.Length);
            foreach (KeyValuePair<string, string> pair in m_tagNamesChangeSettings)
            {
                serializer.Write(pair.Key);
                serializer.Write(pair.Value);
            }
            serializer.Write(m_validateTagsPeriod);
        }
		#endregion

		#region Events

		/// <summary>
		/// Every On...Changed method sets IsDirty before invoking handlers, so handlers see the
		/// object already marked dirty. Handlers run only if CanInvoke finds one registered under
		/// the key.
		/// </summary>
		private void OnServerIdChanged()
		{
            IsDirty = true;
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, ServerIdProperty))
            {
                PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, ServerIdProperty, this, new PropertyChangedEventArgs(ServerIdProperty));
            }
		}

		private void OnServerNameChanged()
		{
            IsDirty = true;
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, ServerNameProperty))
            {
                PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, ServerNameProperty, this, new PropertyChangedEventArgs(ServerNameProperty));
            }
        }

		private void OnServerDescriptionChanged()
		{
            IsDirty = true;
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, ServerDescriptionProperty))
            {
                PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, ServerDescriptionProperty, this, new PropertyChangedEventArgs(ServerDescriptionProperty));
            }
        }

		private void OnComputerChanged()
		{
            IsDirty = true;
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, ComputerProperty))
            {
                PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, ComputerProperty, this, new PropertyChangedEventArgs(ComputerProperty));
            }
        }

		private void OnIsRefreshEnabledChanged()
		{
            IsDirty = true;
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, IsRefreshEnabledProperty))
            {
                PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, IsRefreshEnabledProperty, this, new PropertyChangedEventArgs(IsRefreshEnabledProperty));
            }
        }

        /// <summary>
        /// Once the object belongs to a project item, a "System" descriptor is added with seven
        /// attributes describing the connection and its error state. The name check makes this
        /// happen only once, and nothing is added while ProjectItem is null.
        /// </summary>
        protected override void OnProjectItemChanged()
        {
            base.OnProjectItemChanged();
            if (ProjectItem == null)
                return;

            // A null result from the name indexer means no System descriptor exists yet; any
            // existing one is kept as is.
            if (TagDescriptors["System"] != null)
                return;

            var descriptorType = new TagDescriptorType();
            descriptorType.AttributeDescriptors.Add(new AttributeManaging.AttributeDescriptor(
                ServerIdProperty,
                Resources.Strings.ServerId,
                AttributeValue.TypeCode.String,
                512,
                new AttributeValue(AttributeValue.TypeCode.String), true));
            descriptorType.AttributeDescriptors.Add(new AttributeManaging.AttributeDescriptor(
                ServerNameProperty,
                Resources.Strings.ServerName,
                AttributeValue.TypeCode.String,
                512,
                new AttributeValue(AttributeValue.TypeCode.String), true));
            descriptorType.AttributeDescriptors.Add(new AttributeManaging.AttributeDescriptor(
                "ComputerName",
                Resources.Strings.Computer,
                AttributeValue.TypeCode.String,
                512,
                new AttributeValue(AttributeValue.TypeCode.String), true));
            descriptorType.AttributeDescriptors.Add(new AttributeManaging.AttributeDescriptor(
                IsRefreshEnabledProperty,
                Resources.Strings.IsRefreshEnabled,
                AttributeValue.TypeCode.Boolean));
            descriptorType.AttributeDescriptors.Add(new AttributeManaging.AttributeDescriptor(
                "ErrorMessage",
                Resources.Strings.ErrorMessage,
                AttributeValue.TypeCode.String,
                1024,
                new AttributeValue(AttributeValue.TypeCode.String), true));
            descriptorType.AttributeDescriptors.Add(new AttributeManaging.AttributeDescriptor(
                "IsError",
                Resources.Strings.IsError,
                AttributeValue.TypeCode.Boolean,
                new AttributeValue(AttributeValue.TypeCode.Boolean), true));
            descriptorType.AttributeDescriptors.Add(new AttributeManaging.AttributeDescriptor(
                "IsConnectedOnStart",
                Resources.Strings.IsConnectedOnStart,
                AttributeValue.TypeCode.Boolean,
                new AttributeValue(AttributeValue.TypeCode.Boolean), true));

            // Undo is disabled so adding the System descriptor is not recorded as a user step. The
            // finally block re-enables undo even if the library lookup or Add throws.
            UndoPolicy.DisableUndo();
            try
            {
                // The type may be replaced by an instance already held in the project library, and
                // the descriptor is built with whichever instance is returned.
                descriptorType = Utilities.EnsureTagDescriptorTypeExistsInLib(ProjectItem, descriptorType);
                TagDescriptors.Add(new OPCHDASystemTagDescriptor("System", descriptorType));
            }
            finally
            {
                UndoPolicy.EnableUndo();
            }
        }
        /// <summary>
        /// Fires the ValidateTagsPeriod event; it follows the same dirty-then-notify order as the
        /// other change methods.
        /// </summary>
        private void OnCheckValidateTagsPeriodChanged()
        {
            IsDirty = true;
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, ValidateTagsPeriodProperty))
            {
                PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, ValidateTagsPeriodProperty, this, new PropertyChangedEventArgs(ValidateTagsPeriodProperty));
            }
        }
        private void OnCheckServerPeriodChanged()
		{
            IsDirty = true;
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, CheckServerPeriodProperty))
            {
                PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, CheckServerPeriodProperty, this, new PropertyChangedEventArgs(CheckServerPeriodProperty));
            }
        }

		private void OnAttemptsToReinitializeServerChanged()
		{
            IsDirty = true;
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, AttemptsToReinitializeServerProperty))
            {
                PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, AttemptsToReinitializeServerProperty, this, new PropertyChangedEventArgs(AttemptsToReinitializeServerProperty));
            }
        }

        private void OnTagNamesChangeSettingsChanged()
        {
            IsDirty = true;
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, TagNamesChangeSettingsProperty))
            {
                PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, TagNamesChangeSettingsProperty, this, new PropertyChangedEventArgs(TagNamesChangeSettingsProperty));
            }
        }

		private void OnIsOpenTagNamesChangeDialogChanged()
		{
            IsDirty = true;
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, IsOpenTagNamesChangeDialogProperty))
            {
                PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, IsOpenTagNamesChangeDialogProperty, this, new PropertyChangedEventArgs(IsOpenTagNamesChangeDialogProperty));
            }
        }
        #endregion

        #region Service
        /// <summary>
        /// Pairs each nonzero code with the item name at the same index, so result must be at least
        /// as long as validateItems. For example, items [a, b, c] with codes [0, 5, 0] give [(b,
        /// 5)]. When errors exist, it logs the server id, name and description, then each name and
        /// code.
        /// </summary>
        private List<KeyValuePair<string, int>> PrepareErrors(string[] validateItems, int[] result)
        {
            var errors = new List<KeyValuePair<string, int>>(result.Length);

            for (var i = 0; i < validateItems.Length; i++)
            {
                if (result[i] != 0)
                    errors.Add(new KeyValuePair<string, int>(validateItems[i], result[i]));
            }

            if (errors.Count > 0)
            {
                OPCHDAClientLog.Trace.TraceInformation(m_serverId.ToString());
                OPCHDAClientLog.Trace.TraceInformation(m_serverName);
                OPCHDAClientLog.Trace.TraceInformation(m_serverDescription);
                for (var i = 0; i < errors.Count; i++)
                {
                    OPCHDAClientLog.Trace.TraceInformation(errors[i].Key);
                    OPCHDAClientLog.Trace.TraceInformation(errors[i].Value.ToString(CultureInfo.CurrentCulture));
                }
            }

            return errors;
        }

        #endregion
    }
}
