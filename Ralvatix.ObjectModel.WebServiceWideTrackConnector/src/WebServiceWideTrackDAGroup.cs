/*
 * Holds the settings of one group under a web-service connector: whether calls run asynchronously,
 * whether writing data is required, whether the group is enabled, its read interval and a holder
 * time span. The settings persist through a versioned custom serializer. The deserializing
 * constructor reads fields in exactly the order Serialize writes them, after the base class's own
 * data. When the group is given a project item, it adds a "System" tag descriptor built from its
 * current values. Every property setter checks read-only state, skips unchanged values, wraps the
 * change in an undoable transaction and ends in OnPropertyChanged, which marks the object dirty.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using JetBrains.Annotations;
using TagDescriptor = Ralvatix.ObjectModel.TagManaging.TagDescriptor;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector
{
    [PublicAPI]
    [Serializable]
    public class WebServiceWideTrackDAGroup : TaggedObject
    {
        #region const

        /// <summary>
        /// Written right after the base data and checked by the deserializing constructor before
        /// any field is read, so stored data with another version is rejected rather than misread.
        /// </summary>
        private const int VERSION = 1;

        /// <summary>
        /// The ReadInterval setter accepts values from MIN_INTERVAL_VALUE to MAX_INTERVAL_VALUE
        /// inclusive; INITIAL_INTERVAL_VALUE is the default for new groups.
        /// </summary>
        public const int MIN_INTERVAL_VALUE = 100;
        public const int INITIAL_INTERVAL_VALUE = 10000;
        public const int MIN_ATTRIBUTES_INTERVAL_VALUE = 1000;
        public const int MAX_INTERVAL_VALUE = Int32.MaxValue;

        /// <summary>
        /// These strings are passed both as change-notification names and, for Enabled, as the
        /// attribute name in the System tag descriptor, so they must stay equal to the property
        /// names.
        /// </summary>
        private const string ENABLED_PROPERTY_NAME = "Enabled";
        private const string WRITEDATAREQUIRED_PROPERTY_NAME = "WriteDataRequired";
        private const string WIDETRACKPROJECTHOLDERTIME_PROPERTY_NAME = "WideTrackProjectHolderTime";

        #endregion

        #region Private members

        private bool _runAsynchronously;
        private bool _writeDataRequired;
        private TimeSpan _wideTrackProjectHolderTime;

        /// <summary>
        /// These defaults apply only to groups made through Create; the deserializing constructor
        /// overwrites every field.
        /// </summary>
        private int _readInterval = INITIAL_INTERVAL_VALUE;
        private bool _enabled = true;

        #endregion

        /// <summary>
        /// Kept internal so outside code goes through Create, which also runs AfterCreate.
        /// </summary>
        internal WebServiceWideTrackDAGroup()
        {
        }


        protected WebServiceWideTrackDAGroup(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // The version is the first value after the base data; it must be consumed before the
            // fields below.
            Constraints.CheckVersion(deserializer.ReadInt32(), VERSION);

            // Order must match Serialize: async flag, write-required flag, enabled flag, interval,
            // holder time. Reordering either side shifts every later read.
            _runAsynchronously = deserializer.ReadBoolean();
            _writeDataRequired = deserializer.ReadBoolean();
            _enabled = deserializer.ReadBoolean();
            _readInterval = deserializer.ReadInt32();
            _wideTrackProjectHolderTime = CustomSerializerHelper.ReadTimeSpan(deserializer);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            // The base writes first because the base constructor reads its part before this class
            // reads VERSION.
            base.Serialize(serializer);

            serializer.Write(VERSION);
            serializer.Write(_runAsynchronously);
            serializer.Write(_writeDataRequired);
            serializer.Write(_enabled);
            serializer.Write(_readInterval);
            CustomSerializerHelper.WriteTimeSpan(serializer, _wideTrackProjectHolderTime);
        }


        /// <summary>
        /// Static factory that takes a deserializer; the attribute marks it as used without direct
        /// callers.
        /// </summary>
        [UsedImplicitly]
        public static object Load(ICustomDeserializer deserializer)
        {
            return new WebServiceWideTrackDAGroup(deserializer);
        }

        public static WebServiceWideTrackDAGroup Create()
        {
            var group = new WebServiceWideTrackDAGroup();
            // AfterCreate runs only on this creation path, never after loading from a
            // deserializer.
            group.AfterCreate();
            return group;
        }

        public override TaggedObjectRuntime CreateRuntimeObject(TaggedObjectPrimaryTreeNode node)
        {
            // Each tree node gets its own runtime object; this object holds only configuration.
            return new WebServiceWideTrackDAGroupRuntime(node);
        }


        protected override void OnProjectItemChanged()
        {
            base.OnProjectItemChanged();

            // Guard that keeps repeated project-item changes, or a loaded group that already has
            // it, from adding a second System descriptor; with no project item there is no library
            // to register the type in.
            if (ProjectItem == null || TagDescriptors["System"] != null)
                return;

            // The Enabled and ReadInterval attributes take the group's values at this moment, and
            // GroupName takes the current Name.
            var tagDescriptorType = new TagDescriptorType();
            tagDescriptorType.AttributeDescriptors.Add(
                new ObjectModel.AttributeManaging.AttributeDescriptor(
                    ENABLED_PROPERTY_NAME, Strings.Enabled, TypeCode.Boolean, Enabled, false));

            tagDescriptorType.AttributeDescriptors.Add(
                new ObjectModel.AttributeManaging.AttributeDescriptor(
                    "GroupName", Strings.WebServiceWideTrackGroupName, TypeCode.String, Name, true));

            tagDescriptorType.AttributeDescriptors.Add(
                new ObjectModel.AttributeManaging.AttributeDescriptor(
                    "ReadInterval", Strings.ReadInterval, TypeCode.Int32, ReadInterval, false));

            tagDescriptorType.AttributeDescriptors.Add(
                new ObjectModel.AttributeManaging.AttributeDescriptor(
                    "ErrorMessage", Strings.ErrorMessage, TypeCode.String, string.Empty, true));

            tagDescriptorType.AttributeDescriptors.Add(
                new ObjectModel.AttributeManaging.AttributeDescriptor(
                    "IsError", Strings.IsError, TypeCode.Boolean, false, true));

            // Undo is suspended while the library type and descriptor are added, and the finally
            // block re-enables it even if either call throws.
            UndoPolicy.DisableUndo();
            try
            {
                // The returned type replaces the local one, so the descriptor below uses whatever
                // instance the library holds for this type, which need not be the one just built.
                tagDescriptorType = ObjectModel.Utilities.EnsureTagDescriptorTypeExistsInLib(ProjectItem, tagDescriptorType);
                TagDescriptors.Add(new TagManaging.WebServiceWideTrackDASystemTagDescriptor("System", tagDescriptorType));
            }
            finally
            {
                UndoPolicy.EnableUndo();
            }
        }

        /// <summary>
        /// Returns this object if it is itself a connector; otherwise it climbs the Owner chain. It
        /// returns null when no owner's stored object is a connector.
        /// </summary>
        internal WebServiceWideTrackDAConnectorObject GetConnector()
        {
            var connector = this as WebServiceWideTrackDAConnectorObject;
            // The walk stops at the first connector found, or at the first owner that is not an
            // ITreeNode, which includes null.
            for (ProjectItemBoundObject currentOwner = Owner; currentOwner is ITreeNode && connector == null; currentOwner = currentOwner.Owner)
                connector = ((ITreeNode) currentOwner).StoredObject as WebServiceWideTrackDAConnectorObject;

            return connector;
        }


        [LCategory("WebServiceWideTrackConnector"), LDisplayName(nameof(Strings.CallOperationAsynchronously)),
         LDescription(nameof(Strings.CallOperationAsynchronouslyDescription)), SortIndexAttribute(1)]
        public bool RunAsynchronously
        {
            get { return _runAsynchronously; }
            set
            {
                // Same pattern in every setter: reject read-only objects first, then return early
                // on an equal value so no empty undo entry or notification is produced.
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                if (_runAsynchronously == value)
                    return;

                // The old value is handed to the transaction before assignment so the command can
                // restore it on undo; the transaction can be null, hence the null-conditional
                // Commit.
                using (var transaction = PropertyCommand<bool>.CreateTransaction(
                    UndoPolicy, Strings.WebServiceOperationAsyncChanged, this,
                    nameof(RunAsynchronously), _runAsynchronously))
                {
                    _runAsynchronously = value;
                    OnPropertyChanged(nameof(RunAsynchronously));

                    transaction?.Commit();
                }
            }
        }

        [LCategory("WebServiceWideTrackConnector"), LDisplayName(nameof(Strings.ReadInterval)),
         LDescription(nameof(Strings.ReadIntervalDescription)), SortIndexAttribute(3)]
        public int ReadInterval
        {
            get { return _readInterval; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                // Bounds are checked before the equality test, so an out-of-range value such as 50
                // is rejected by CheckBounds even though it never reaches the field.
                Constraints.CheckBounds(value, MIN_INTERVAL_VALUE, MAX_INTERVAL_VALUE, nameof(ReadInterval));
                if (_readInterval == value)
                    return;

                using (var transaction = PropertyCommand<int>.CreateTransaction(
                    UndoPolicy, String.Format(Strings.WebServiceWideTrackGroupReadIntervalChanged, Name), this,
                    nameof(ReadInterval), _readInterval))
                {
                    _readInterval = value;
                    OnPropertyChanged(nameof(ReadInterval));

                    transaction?.Commit();
                }
            }
        }

        [LCategory("WebServiceWideTrackConnector"), LDisplayName(nameof(Strings.Enabled)),
         LDescription(nameof(Strings.EnabledDescription)), SortIndexAttribute(2)]
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                if (_enabled == value)
                    return;

                using (var transaction = PropertyCommand<bool>.CreateTransaction(
                    UndoPolicy, String.Format(Strings.EnabledChanged, Name), this, ENABLED_PROPERTY_NAME, _enabled))
                {
                    _enabled = value;
                    OnPropertyChanged(ENABLED_PROPERTY_NAME);

                    transaction?.Commit();
                }
            }
        }

        /// <summary>
        /// Shares sort index 3 with ReadInterval, so the grid order between these two rests on
        /// something other than the index.
        /// </summary>
        [LCategory("WebServiceWideTrackConnector"), LDisplayName(nameof(Strings.WriteDataRequired)),
         LDescription(nameof(Strings.WriteDataRequiredDescription)), SortIndexAttribute(3)]
        public bool WriteDataRequired
        {
            get { return _writeDataRequired; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                if (_writeDataRequired == value)
                    return;

                using (var transaction = PropertyCommand<bool>.CreateTransaction(
                    UndoPolicy, String.Format(Strings.ConnectorPropertyChanged, Strings.WriteDataRequired, Name), this,
                    WRITEDATAREQUIRED_PROPERTY_NAME, _writeDataRequired))
                {
                    _writeDataRequired = value;
                    OnPropertyChanged(WRITEDATAREQUIRED_PROPERTY_NAME);

                    transaction?.Commit();
                }
            }
        }

        [LCategory("WebServiceWideTrackConnector"), LDisplayName(nameof(Strings.WideTrackProjectHolderTime)),
         LDescription(nameof(Strings.WideTrackProjectHolderTimeDescription)), SortIndexAttribute(4)]
        public TimeSpan WideTrackProjectHolderTime
        {
            get { return _wideTrackProjectHolderTime; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                if (_wideTrackProjectHolderTime == value)
                    return;

                using (var transaction = PropertyCommand<TimeSpan>.CreateTransaction(
                    UndoPolicy, String.Format(Strings.ConnectorPropertyChanged, Strings.WideTrackProjectHolderTime, Name), this,
                    WIDETRACKPROJECTHOLDERTIME_PROPERTY_NAME, _wideTrackProjectHolderTime))
                {
                    _wideTrackProjectHolderTime = value;
                    OnPropertyChanged(WIDETRACKPROJECTHOLDERTIME_PROPERTY_NAME);

                    transaction?.Commit();
                }
            }
        }

        /// <summary>
        /// IsDirty is set before any handler check, so the object is marked changed even when no
        /// listener is registered for this property name.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            Constraints.ParameterNotNullOrEmpty(propertyName, nameof(propertyName));

            IsDirty = true;

            // Handlers are looked up per property name, and the event is raised only when the map
            // reports one can be invoked for that name.
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, propertyName))
                PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, propertyName, this,
                    new PropertyChangedEventArgs(propertyName));
        }
    }
}
