/*
 * Holds the settings of one WideTrack connector: storage id, connection string, refresh interval,
 * inquiry flag and a database-authorization flag, along with the tag descriptors it owns. Each
 * property setter rejects unchanged values, records the old value in an undoable transaction,
 * marks the object dirty where needed and raises a per-property event through the shared handler
 * map. The object persists in two ways: standard .NET serialization through GetObjectData and the
 * SerializationInfo constructor, and the custom serializer through Serialize and Load. Before
 * writing, Serialize brings older WideTrack descriptors' attribute lists up to date.
 * UpdateTagDescriptorsFromWideTrackTags replaces all WideTrack descriptors in one undo sequence
 * while showing a progress window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Security.Policy;

using Ralvatix.Clients.OPCClient;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.TagManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector
{
    /// <summary>
    /// Can sit under a TaggedObjectTree or a TaggedObjectHolderTreeNode; at runtime it is
    /// represented by a WideTrackConnectorRuntime built in CreateRuntimeObject.
    /// </summary>
    [Serializable]
    [ValidParentAttribute(typeof(TaggedObjectTree))]
    [ValidParentAttribute(typeof(TaggedObjectHolderTreeNode))]
    [LDisplayName("WideTrackConnector")]
    internal sealed class WideTrackConnectorObject : TaggedObject
    {
        /// <summary>
        /// Format version written first by Serialize; the deserializing constructor uses it to
        /// decide which trailing fields exist.
        /// </summary>
        private const int Version = 3;
        /// <summary>
        /// Inclusive bounds enforced by the RefreshInterval setter; 100 and 1000000 are accepted,
        /// 99 is rejected.
        /// </summary>
        public const int MinIntervalValue = 100;
        public const int MaxIntervalValue = 1000000;
        /// <summary>
        /// These names serve both as SerializationInfo keys and as keys in
        /// PropertyChangedEventHandlerMap, so renaming one breaks reading previously serialized
        /// data.
        /// </summary>
        private const string StorageIdProperty = "StorageId";
        private const string ConnectionStringProperty = "ConnectionString";
        private const string RefreshIntervalProperty = "RefreshInterval";
        private const string IsInquiryEnabledProperty = "IsInquiryEnabled";
        private const string NameAttributeValue = "NameAttributeValue";
        /// <summary>
        /// Name of the attribute whose type the version-2 upgrade copies into a new "Value"
        /// attribute. It is persisted by both formats and overwritten on each tag added by
        /// AddNewWideTrackTagDescriptors.
        /// </summary>
        private string m_nameValueAttribute;
        internal static TraceSource TraceValue;

        #region Event

        /// <summary>
        /// Handlers are stored in the inherited handler map under the property-name key and invoked
        /// by OnStorageFactoryIdChanged; the other three events follow the same pattern with their
        /// own keys.
        /// </summary>
        public event PropertyChangedEventHandler StorageIdChanged
        {
            add
            {
                PropertyChangedEventHandlerMap.AddHandler(StorageIdProperty, value);
            }
            remove
            {
                PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, StorageIdProperty, value);
            }
        }

        public event PropertyChangedEventHandler ConnectionStringChanged
        {
            add
            {
                PropertyChangedEventHandlerMap.AddHandler(ConnectionStringProperty, value);
            }
            remove
            {
                PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, ConnectionStringProperty, value);
            }
        }

        public event PropertyChangedEventHandler RefreshIntervalChanged
        {
            add
            {
                PropertyChangedEventHandlerMap.AddHandler(RefreshIntervalProperty, value);
            }
            remove
            {
                PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, RefreshIntervalProperty,  value);
            }
        }

        public event PropertyChangedEventHandler IsInquiryEnabledChanged
        {
            add
            {
                PropertyChangedEventHandlerMap.AddHandler(IsInquiryEnabledProperty, value);
            }
            remove
            {
                PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, IsInquiryEnabledProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// Defaults used by Create; a deserialized object replaces them, except StorageId and
        /// DbAuthorization when the SerializationInfo lacks those keys.
        /// </summary>
        private string m_storageId = "MSSQL";
        private string m_connectionString = string.Empty;
        private int m_refreshInterval = 1000;
        private bool m_isInquiryEnabled = true;
        private bool m_dbAuthorization;

        /// <summary>
        /// Read-only access to the static TraceValue field.
        /// </summary>
        public static TraceSource Trace
        {
            get
            {
                return TraceValue;
            }
        }

        #region Creation and Loading

        /// <summary>
        /// Reached through Create, which also runs AfterCreate.
        /// </summary>
        private WideTrackConnectorObject()
        {
        }

        /// <summary>
        /// Key names come from the constants above. StorageId, NameAttributeValue and
        /// DbAuthorization are read only when present; ConnectionString, RefreshInterval and
        /// IsInquiryEnabled are read unconditionally, so SerializationInfo throws if any of them is
        /// missing.
        /// </summary>
        private WideTrackConnectorObject(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");

            if (SerializationUtilities.IsValueExists(StorageIdProperty, info))
            {
                m_storageId = info.GetString(StorageIdProperty);
            }

            m_connectionString = info.GetString(ConnectionStringProperty);
            m_refreshInterval = info.GetInt32(RefreshIntervalProperty);
            m_isInquiryEnabled = info.GetBoolean(IsInquiryEnabledProperty);

            if (SerializationUtilities.IsValueExists(NameAttributeValue, info))
            {
                m_nameValueAttribute = info.GetString(NameAttributeValue);

                // One specific stored attribute name is replaced by "Item Value", the same value
                // used when the key is missing.
                if (m_nameValueAttribute == "Значение элемента")
                {
                    m_nameValueAttribute = "Item Value";
                }
            }
            else
            {
                m_nameValueAttribute = "Item Value";
            }

            // The && short-circuits, so GetBoolean runs only when the key exists and a missing key
            // yields false.
            m_dbAuthorization = SerializationUtilities.IsValueExists("DbAuthorization", info) && info.GetBoolean("DbAuthorization");
        }

        /// <summary>
        /// Fields must be read in exactly the order Serialize writes them. The version read first
        /// decides the tail: 1 reads no name and no flag, 2 reads the name, 3 reads both.
        /// </summary>
        private WideTrackConnectorObject(ICustomDeserializer deserializer) : base(deserializer)
        {
            int version = deserializer.ReadInt32();
            Constraints.CheckVersion(version, Version);

            m_storageId = deserializer.ReadString();
            m_connectionString = deserializer.ReadString();
            m_refreshInterval = deserializer.ReadInt32();
            m_isInquiryEnabled = deserializer.ReadBoolean();

            if (version > 1)
            {
                m_nameValueAttribute = deserializer.ReadString();

                if (m_nameValueAttribute == "Значение элемента")
                {
                    m_nameValueAttribute = "Item Value";
                }
            }
            else
            {
                m_nameValueAttribute = "Item Value";
            }

            // For version 2 data the && stops before ReadBoolean, so no extra value is consumed
            // from the stream.
            m_dbAuthorization = version > 2 && deserializer.ReadBoolean();
        }

        #endregion

        #region Properties

        [Browsable(false)]
        public string StorageId
        {
            get
            {
                return m_storageId;
            }
            set
            {
                // An equal value returns before any transaction is created, so a repeated
                // assignment adds no undo entry and raises no event.
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                if (m_storageId.Equals(value))
                {
                    return;
                }

                // The transaction is given the old value so undo can restore it. The code treats a
                // null transaction as possible and commits only a real one, after both the field
                // change and the event have happened.
                using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, string.Format(CultureInfo.InvariantCulture, Resources.Strings.WideTrackConnectorStorageFactoryIdChanged, Name), this, StorageIdProperty, m_storageId))
                {
                    m_storageId = value;
                    OnStorageFactoryIdChanged();

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        [LCategory("WideTrackConnector")]
        [LDisplayName("ConnectionString")]
        [LDescription("WideTrackConnectorConnectionString")]
        [Browsable(true)]
        [Editor(typeof(WideTrackConnectionStringEditor), typeof(UITypeEditor))]
        public string ConnectionString
        {
            get
            {
                return m_connectionString;
            }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                // Null is rejected here, so m_connectionString never becomes null through this
                // setter and the Equals call below cannot fail on the stored value.
                Constraints.CheckNotNull(value, ConnectionStringProperty);

                if (m_connectionString.Equals(value))
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, string.Format(CultureInfo.InvariantCulture, Resources.Strings.WideTrackConnectorConnectionStringChanged, Name), this, ConnectionStringProperty, m_connectionString))
                {
                    m_connectionString = value;
                    OnConnectionStringChanged();

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        [LDisplayName("DbAuthorization")]
        [LCategory("WideTrackConnector")]
        [LDescription("DbAuthorizationDescription")]
        public bool DbAuthorization
        {
            get
            {
                return m_dbAuthorization;
            }
            set
            {
                // Unlike the other setters, there is no On... helper here: it only sets IsDirty
                // and raises no event.
                if (value == m_dbAuthorization)
                {
                    return;
                }
                using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(UndoPolicy, string.Format(CultureInfo.InvariantCulture, Resources.Strings.DbAuthorizationChanged, Name), this, "DbAuthorization", m_dbAuthorization))
                {
                    m_dbAuthorization = value;
                    IsDirty = true;

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        [LCategory("WideTrackConnector")]
        [LDisplayName("RefreshInterval")]
        [LDescription("WideTrackConnectorRefreshInterval")]
        public int RefreshInterval
        {
            get
            {
                return m_refreshInterval;
            }
            set
            {
                // The bounds check runs before the equality check, so an out-of-range value throws
                // even if it equals the current one.
                Constraints.CheckBounds(value, MinIntervalValue, MaxIntervalValue, RefreshIntervalProperty);

                if (m_refreshInterval == value)
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<int>.CreateTransaction(UndoPolicy, string.Format(CultureInfo.InvariantCulture, Resources.Strings.WideTrackConnectorRefreshIntervalChanged, Name), this, RefreshIntervalProperty, m_refreshInterval))
                {
                    m_refreshInterval = value;
                    // OnRefreshIntervalChanged marks the object dirty only in design mode, so a
                    // runtime change raises the event without flagging the object for saving.
                    OnRefreshIntervalChanged();

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        [LCategory("WideTrackConnector")]
        [LDisplayName("IsInquiryEnabled")]
        [LDescription("WideTrackConnectorIsInquiryEnabled")]
        public bool IsInquiryEnabled
        {
            get
            {
                return m_isInquiryEnabled;
            }
            set
            {
                if (m_isInquiryEnabled == value)
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(UndoPolicy, string.Format(CultureInfo.InvariantCulture, Resources.Strings.WideTrackConnectorIsInquiryEnabledChanged, Name), this, IsInquiryEnabledProperty, m_isInquiryEnabled))
                {
                    m_isInquiryEnabled = value;
                    // Like RefreshInterval, this sets the dirty flag only in design mode.
                    OnIsInquiryEnabledChanged();

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Entry point for the custom deserializer; all field reading happens in the private
        /// constructor.
        /// </summary>
        public static object Load(ICustomDeserializer deserializer)
        {
            return new WideTrackConnectorObject(deserializer);
        }

        /// <summary>
        /// The only public way to create an object with default settings; AfterCreate runs before
        /// the object is handed out.
        /// </summary>
        public static WideTrackConnectorObject Create()
        {
            WideTrackConnectorObject result = new WideTrackConnectorObject();
            result.AfterCreate();
            return result;
        }

        public override TaggedObjectRuntime CreateRuntimeObject(TaggedObjectPrimaryTreeNode node)
        {
            return new WideTrackConnectorRuntime(node);
        }

        /// <summary>
        /// Builds a new list on each call, keeping TagDescriptors order and skipping descriptors
        /// that are not WideTrackTagDescriptor. Changing the list does not change the connector.
        /// </summary>
        public List<WideTrackTagDescriptor> GetWideTrackTags()
        {           
            List<WideTrackTagDescriptor> wideTrackTags = new List<WideTrackTagDescriptor>();

            foreach (TagDescriptor tagDescriptor in TagDescriptors)
            {
                var wideTrackTagDescriptor = tagDescriptor as WideTrackTagDescriptor;
                if (wideTrackTagDescriptor != null)
                {
                    wideTrackTags.Add(wideTrackTagDescriptor);
                }
            }

            return wideTrackTags;
        }

        /// <summary>
        /// Replaces every WideTrack descriptor with descriptors built from tagsToInquiry. When undo
        /// is available, all removals and additions are grouped into one transaction sequence.
        /// Otherwise transactionSequence stays null and that null is what gets passed to rollback
        /// or commit.
        /// </summary>
        public void UpdateTagDescriptorsFromWideTrackTags(IList<TagInfo> tagsToInquiry)
        {
            object transactionSequence = null;
            if (UndoPolicy.CanUndo())
            {
                transactionSequence = UndoPolicy.BeginTransactionSequence(Ralvatix.Tools.Utilities.StringUtilities.Format(Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources.Strings.WideTrackConnectorUpdateTags, Name));
            }

            try
            {
                // Total progress steps = new tags + current descriptors, which matches the steps
                // taken below. Example: 3 descriptors, 2 of them WideTrack, plus 4 tags gives 7: 2
                // removal steps, 1 step for the remaining descriptor and 4 add steps.
                using (new LongProcessUI(tagsToInquiry.Count + TagDescriptors.Count, Resources.Strings.ApplyDataToConnector))
                {
                    RemoveAllWideTrackTagDescriptors();
                    AddNewWideTrackTagDescriptors(tagsToInquiry);
                }
            }
            catch
            {
                // Any failure undoes the partial removals and additions as one sequence and
                // rethrows the original exception.
                UndoPolicy.RollbackTransactionSequence(transactionSequence);
                throw;
            }

            UndoPolicy.CommitTransactionSequence(transactionSequence);
        }

        /// <summary>
        /// Runs when the owning project item changes. With a non-null item, a connector with no
        /// descriptors gets its System tag, and existing descriptors have their types refreshed
        /// against the new item.
        /// </summary>
        protected override void OnProjectItemChanged()
        {
            base.OnProjectItemChanged();

            if (ProjectItem != null)
            {
                if (TagDescriptors.Count == 0)
                {
                    CreateSystemTag();
                }
                else
                {
                    foreach (TagDescriptor tagDescriptor in TagDescriptors)
                    {
                        Utilities.UpdateTagDescriptorTypeAfterProjectItemChanged(tagDescriptor, ProjectItem);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the same keys the SerializationInfo constructor reads, always including the
        /// optional ones, so the constructor's fallback branches apply only to data that lacks
        /// them.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");

            base.GetObjectData(info, context);

            info.AddValue(StorageIdProperty, m_storageId);
            info.AddValue(ConnectionStringProperty, m_connectionString);
            info.AddValue(RefreshIntervalProperty, m_refreshInterval);
            info.AddValue(IsInquiryEnabledProperty, m_isInquiryEnabled);
            info.AddValue(NameAttributeValue, m_nameValueAttribute);
            info.AddValue("DbAuthorization", m_dbAuthorization);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            // The upgrade runs before anything is written, including the base class output, so
            // upgraded attribute lists are what get persisted.
            CheckAndModifyVersionTagDescriptor();

            base.Serialize(serializer);

            // The version must precede the fields, because the reading constructor checks it
            // before reading any of them.
            serializer.Write(Version);

            serializer.Write(m_storageId);
            serializer.Write(m_connectionString);
            serializer.Write(m_refreshInterval);
            serializer.Write(m_isInquiryEnabled);
            serializer.Write(m_nameValueAttribute);
            serializer.Write(m_dbAuthorization);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Always marks the object dirty, then invokes handlers only when the map reports some are
        /// registered for this key. OnConnectionStringChanged does the same for its key.
        /// </summary>
        private void OnStorageFactoryIdChanged()
        {
            IsDirty = true;
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, StorageIdProperty))
            {
                PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, StorageIdProperty, this, new PropertyChangedEventArgs(StorageIdProperty));
            }
        }

        private void OnConnectionStringChanged()
        {
            IsDirty = true;
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, ConnectionStringProperty))
            {
                PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, ConnectionStringProperty, this, new PropertyChangedEventArgs(ConnectionStringProperty));
            }
        }

        /// <summary>
        /// IsDirty is set only in design mode; the event is raised in every mode.
        /// </summary>
        private void OnRefreshIntervalChanged()
        {
            if (IsDesignMode)
            {
                IsDirty = true;
            }
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, RefreshIntervalProperty))
            {
                PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, RefreshIntervalProperty, this, new PropertyChangedEventArgs(RefreshIntervalProperty));
            }
        }

        private void OnIsInquiryEnabledChanged()
        {
            if (IsDesignMode)
            {
                IsDirty = true;
            }
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, IsInquiryEnabledProperty))
            {
                PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, IsInquiryEnabledProperty, this, new PropertyChangedEventArgs(IsInquiryEnabledProperty));
            }
        }

        /// <summary>
        /// Walks each WideTrack descriptor whose CurrentVersion is not 5 and steps a local version
        /// forward, adding attributes at each step until it reaches 5. Example: version 1 adds
        /// "#TimeStamp" at index 2 and moves to 2, step 2 adds the value and quality attributes,
        /// then 3 goes to 4 and 4 goes to 5. Version 0 jumps straight to 5 with no changes.
        /// </summary>
        private void CheckAndModifyVersionTagDescriptor()
        {
            foreach (TagDescriptor descriptor in TagDescriptors)
            {
                WideTrackTagDescriptor wideTrackTagDescriptor = descriptor as WideTrackTagDescriptor;
                if (wideTrackTagDescriptor != null && wideTrackTagDescriptor.CurrentVersion != 5)
                {
                    int version = wideTrackTagDescriptor.CurrentVersion;
                    while (version != 5)
                    {
                        switch (version)
                        {
                            case 0:
                                version = 5;
                                break;
                            case 1:
                                version = 2;
                                var timeStamp = new AttributeDescriptor("#TimeStamp", Resources.Strings.TimeStamp, TypeCode.DateTime, DateTime.MinValue, true);
                                // Insertion is skipped when the list already contains an equal
                                // descriptor, so running the upgrade again does not duplicate the
                                // attribute.
                                if (!wideTrackTagDescriptor.AttributeDescriptors.Contains(timeStamp))
                                {
                                    wideTrackTagDescriptor.AttributeDescriptors.Insert(2, timeStamp);
                                }
                                break;
                            case 2:
                                version = 3;
                                AttributeDescriptor value;
                                // Finds the first attribute named m_nameValueAttribute and inserts
                                // "Value" with that attribute's type at the front. The break right
                                // after the insert also ends the enumeration before the modified
                                // list is iterated again.
                                foreach (AttributeDescriptor attribute in wideTrackTagDescriptor.AttributeDescriptors)
                                {
                                    if (attribute.Name == m_nameValueAttribute)
                                    {
                                        value = new AttributeDescriptor("Value", Resources.Strings.Value, attribute.ValueType, null, false);
                                        if (!wideTrackTagDescriptor.AttributeDescriptors.Contains(value))
                                        {
                                            wideTrackTagDescriptor.AttributeDescriptors.Insert(0, value);
                                        }
                                        break;
                                    }
                                }

                                // Each following insert goes to index 0 and pushes earlier ones
                                // back. After this step the list starts Quality, QualityN, Time,
                                // then Value if it was added.
                                value = new AttributeDescriptor("Time", Resources.Strings.TimeStamp, TypeCode.DateTime, DateTime.MinValue, true);
                                if (!wideTrackTagDescriptor.AttributeDescriptors.Contains(value))
                                {
                                    wideTrackTagDescriptor.AttributeDescriptors.Insert(0, value);
                                }

                                value = new AttributeDescriptor("QualityN", Resources.Strings.QualityN, TypeCode.Int32, 0, true);
                                if (!wideTrackTagDescriptor.AttributeDescriptors.Contains(value))
                                {
                                    wideTrackTagDescriptor.AttributeDescriptors.Insert(0, value);
                                }

                                // The default Quality text is the visible name of the OPC Bad
                                // quality code.
                                value = new AttributeDescriptor("Quality", Resources.Strings.Quality, TypeCode.String, OPCQualityUtilities.GetQualityVisibleName((int)OPCQualityDetailed.Bad), true);
                                if (!wideTrackTagDescriptor.AttributeDescriptors.Contains(value))
                                {
                                    wideTrackTagDescriptor.AttributeDescriptors.Insert(0, value);
                                }
                                    
                                break;
                            case 3:
                                version = 4;
                                break;
                            case 4:
                                version = 5; break;
                            case 5:
                                version = 6;
                                AttributeDescriptor addAttribute = new AttributeDescriptor("#TimeStampWt", Resources.Strings.TimeStampWt, TypeCode.DateTime, DateTime.MinValue, true);
                                if (!wideTrackTagDescriptor.AttributeDescriptors.Contains(addAttribute))
                                {
                                    wideTrackTagDescriptor.AttributeDescriptors.Insert(2, addAttribute);
                                }

                                addAttribute = new AttributeDescriptor("TimeStampWt", Resources.Strings.TimeStampWt, TypeCode.DateTime, DateTime.MinValue, true);
                                if (!wideTrackTagDescriptor.AttributeDescriptors.Contains(addAttribute))
                                {
                                    wideTrackTagDescriptor.AttributeDescriptors.Insert(0, addAttribute);
                                }
                                break;
                        }
                    }
                }
                 
            }
        }

        /// <summary>
        /// Builds a type with four attributes, making ErrorMessage and IsError with explicit
        /// defaults, and adds a descriptor named "System" that uses it.
        /// </summary>
        private void CreateSystemTag()
        {
            TagDescriptorType systemDescriptorType = new TagDescriptorType();
            systemDescriptorType.AttributeDescriptors.Add(new AttributeDescriptor("ReadInterval", Resources.Strings.RefreshInterval, TypeCode.Int32));
            systemDescriptorType.AttributeDescriptors.Add(new AttributeDescriptor("IsRefreshEnabled", Resources.Strings.IsInquiryEnabled, TypeCode.Boolean));
            systemDescriptorType.AttributeDescriptors.Add(new AttributeDescriptor("ErrorMessage", Resources.Strings.ErrorMessage, TypeCode.String, 1024, new AttributeValue(TypeCode.String), true));
            systemDescriptorType.AttributeDescriptors.Add(new AttributeDescriptor("IsError", Resources.Strings.IsError, TypeCode.Boolean, (object)new AttributeValue(TypeCode.Boolean), true));

            // Undo is off while the type is registered and the descriptor is added, so neither
            // becomes an undo step. The finally block turns undo back on even if registration
            // throws.
            UndoPolicy.DisableUndo();
            try
            {
                // The returned type replaces the local one, so the descriptor is built from the
                // instance the library returns rather than the one built above.
                systemDescriptorType = Utilities.EnsureTagDescriptorTypeExistsInLib(ProjectItem, systemDescriptorType);
                TagDescriptors.Add(new WideTrackSystemTagDescriptor("System", systemDescriptorType));
            }
            finally
            {
                UndoPolicy.EnableUndo();
            }
        }

        /// <summary>
        /// Each pass scans all descriptors, keeps the last WideTrack one, removes it outside the
        /// enumeration and starts over. The loop ends on the first pass that finds none. One
        /// progress step is taken per removal.
        /// </summary>
        private void RemoveAllWideTrackTagDescriptors()
        {
            while (true)
            {
                TagDescriptor tagDescriptor = null;

                foreach (TagDescriptor tagDesc in TagDescriptors)
                {
                    if (tagDesc is WideTrackTagDescriptor)
                    {
                        tagDescriptor = tagDesc;
                    }
                }
                if (tagDescriptor == null)
                {
                    break;
                }

                TagDescriptors.Remove(tagDescriptor);
                LongProcessUI.DoStep(tagDescriptor.Name);
            }

            // One more step is taken for each descriptor left, so every descriptor that existed at
            // the start counts exactly once toward the total set in
            // UpdateTagDescriptorsFromWideTrackTags.
            foreach (TagDescriptor tagDescriptor in TagDescriptors)
            {
                LongProcessUI.DoStep(tagDescriptor.Name);
            }
        }

        /// <summary>
        /// Adds one descriptor per tag through WideTrackTagDescriptor.AddToConnector, taking one
        /// progress step before each.
        /// </summary>
        private void AddNewWideTrackTagDescriptors(IEnumerable<TagInfo> tagsToInquiry)
        {
            foreach (TagInfo tagToInquiry in tagsToInquiry)
            {
                LongProcessUI.DoStep(tagToInquiry.Name);
                // Each call overwrites m_nameValueAttribute, so the name returned for the last tag
                // is the one kept; an empty sequence leaves the field unchanged.
                m_nameValueAttribute = WideTrackTagDescriptor.AddToConnector(this, tagToInquiry);
            }
        }

        #endregion
    }
}
