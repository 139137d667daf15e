/*
 * Stores the design-time settings of a historical data connector that reads through a web service.
 * The settings are the chosen service, its metadata and historical endpoints and contracts, an
 * enabled flag, a holder time span and a write flag. They persist through a versioned custom
 * serializer and change through undoable transactions that mark the object dirty and raise
 * PropertyChanged. When the object gets a project item, it installs a system tag descriptor whose
 * attributes the runtime later fills and reads. Read-only display properties turn the stored Guids
 * into names and addresses through the web service manager, and CreateRuntimeObject passes the
 * settings on to a runtime object.
 */
using System;
using System.ComponentModel;

using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Exceptions;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.TagManaging;
using Ralvatix.ObjectModel.WebServicesInterfaces;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector
{
    /// <summary>
    /// Represents the WebService Wide Track historical data connector object.
    /// </summary>
    [Serializable]
    [ValidParent(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectTree))]
    [ValidParent(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectHolderTreeNode))]
    [LDisplayName("WebServiceHDAConnectorObjectName")]
    internal sealed class WebServiceWideTrackHDAConnectorObject : TaggedObject
    {
        #region Data Members

        /// <summary>
        /// Format version written right after the base data; on load, Constraints.CheckVersion
        /// compares the stored number with this value.
        /// </summary>
        private const Int32 VERSION = 1;
        /// <summary>
        /// These names serve as undo command keys, PropertyChanged names and read-only lookups.
        /// ENABLED_PROPERTY_NAME also names the Enabled attribute of the system tag, which the
        /// runtime reads back by the literal "Enabled".
        /// </summary>
        private const string ENABLED_PROPERTY_NAME = "Enabled";
        private const string METADATA_CONTRACT_ID_PROPERTY_NAME = "MetadataContractId";
        private const string HISTORICAL_CONTRACT_ID_PROPERTY_NAME = "HistoricalContractId";
        private const string METADATA_END_POINT_ID_PROPERTY_NAME = "MetadataEndPointId";
        private const string HISTORICAL_END_POINT_ID_PROPERTY_NAME = "HistoricalEndPointId";
        private const string WEB_SERVICE_ID_PROPERTY_NAME = "WebServiceId";
        private const string WIDETRACKPROJECTHOLDERTIME_PROPERTY_NAME = "WideTrackProjectHolderTime";
        private const string WRITEDATAREQUIRED_PROPERTY_NAME = "WriteDataRequired";

        /// <summary>
        /// Guid.Empty means no web service is chosen: GetWebService then returns null, so every
        /// name and address property below shows an empty string.
        /// </summary>
        private Guid _webServiceId = Guid.Empty;
        private Guid _metadataEndPointId = Guid.Empty;
        private Guid _historicalEndPointId = Guid.Empty;
        private Guid _metadataContractId = Guid.Empty;
        private Guid _historicalContractId = Guid.Empty;
        private Boolean _enabled = true;
        /// <summary>
        /// The runtime copies this value and the write flag below, and passes both to every
        /// historical reader query.
        /// </summary>
        private TimeSpan _wideTrackProjectHolderTime = TimeSpan.Zero;
        private Boolean _writeDataRequired = false;

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves every field at its declared default; Create also runs AfterCreate, which this
        /// constructor does not.
        /// </summary>
        internal WebServiceWideTrackHDAConnectorObject()
        {
        }

        /// <summary>
        /// The base class reads its own part first, then the version is checked, then the eight
        /// fields are read in exactly the order Serialize writes them. Reordering, adding or
        /// removing a field on one side only misaligns every field after it.
        /// </summary>
        private WebServiceWideTrackHDAConnectorObject(ICustomDeserializer deserializer) : base(deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), VERSION);
            _webServiceId = CustomSerializerHelper.ReadGuid(deserializer);
            _metadataEndPointId = CustomSerializerHelper.ReadGuid(deserializer);
            _historicalEndPointId = CustomSerializerHelper.ReadGuid(deserializer);
            _metadataContractId = CustomSerializerHelper.ReadGuid(deserializer);
            _historicalContractId = CustomSerializerHelper.ReadGuid(deserializer);
            _enabled = deserializer.ReadBoolean();
            _wideTrackProjectHolderTime = CustomSerializerHelper.ReadTimeSpan(deserializer);
            _writeDataRequired = deserializer.ReadBoolean();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The layout is base data, then VERSION, then the five Guids, Enabled, the holder time and
        /// the write flag, which is the order the deserializing constructor expects.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(VERSION);
            CustomSerializerHelper.WriteGuid(serializer, _webServiceId);
            CustomSerializerHelper.WriteGuid(serializer, _metadataEndPointId);
            CustomSerializerHelper.WriteGuid(serializer, _historicalEndPointId);
            CustomSerializerHelper.WriteGuid(serializer, _metadataContractId);
            CustomSerializerHelper.WriteGuid(serializer, _historicalContractId);
            serializer.Write(_enabled);
            CustomSerializerHelper.WriteTimeSpan(serializer, _wideTrackProjectHolderTime);
            serializer.Write(_writeDataRequired);
        }

        /// <summary>
        /// Deserialization entry point; it builds the object through the private constructor that
        /// consumes the stream.
        /// </summary>
        public static Object Load(ICustomDeserializer deserializer)
        {
            return (new WebServiceWideTrackHDAConnectorObject(deserializer));
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// The result has the default settings: enabled, no service or endpoints, zero holder time
        /// and no write, and AfterCreate has already run on it.
        /// </summary>
        public static WebServiceWideTrackHDAConnectorObject Create()
        {
            WebServiceWideTrackHDAConnectorObject result = new WebServiceWideTrackHDAConnectorObject();
            result.AfterCreate();
            return (result);
        }

        #endregion

        #region TaggedObject

        /// <summary>
        /// Each call builds a new runtime, which copies the current settings in its constructor, so
        /// edits made here later do not reach a runtime that already exists.
        /// </summary>
        public override TaggedObjectRuntime CreateRuntimeObject(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTreeNode node)
        {
            return new WebServiceWideTrackHDAConnectorRuntime(node);
        }

        protected override void OnProjectItemChanged()
        {
            base.OnProjectItemChanged();

            /// ProjectItem is null in TaggedObject Constructor when the connector
            /// object is deserialized or restored from Undo/Redo operation
            if (ProjectItem == null)
            {
                return;
            }

            /// When the system tag descriptor already exists, there is nothing to install
            if (TagDescriptors[WebServiceWideTrackHDAConnectorRuntime.SYSTEM_TAG_NAME] != null)
            {
                return;
            }

            #region Create and install the system tag descriptor type
            // The type holds four attributes: Enabled, ConnectorName, ErrorMessage and IsError.
            // The runtime's SetupSystemTag writes values under these same names and its queries
            // read "Enabled", so a rename here has to be matched there.
            TagDescriptorType typeOfSystemDesc = new TagDescriptorType();
            typeOfSystemDesc.AttributeDescriptors.Add(
                    new AttributeDescriptor(
                        ENABLED_PROPERTY_NAME,
                        Strings.Enabled, AttributeValue.TypeCode.Boolean,  /// type code
                        true, /// default value
                        false));
            // Default is the object's Name at install time; at runtime SetupSystemTag overwrites
            // it with FullName.
            typeOfSystemDesc.AttributeDescriptors.Add(
                    new AttributeDescriptor(
                        "ConnectorName",
                        Strings.WebServiceWideTrackConnectorName,
                        AttributeValue.TypeCode.String,
                        Name,   /// default value
                        true));
            typeOfSystemDesc.AttributeDescriptors.Add(
                    new AttributeDescriptor(
                        "ErrorMessage",
                            Strings.ErrorMessage,
                            AttributeValue.TypeCode.String,
                            string.Empty,
                            true));
            typeOfSystemDesc.AttributeDescriptors.Add(
                    new AttributeDescriptor(
                        "IsError",
                        Strings.IsError,
                        AttributeValue.TypeCode.Boolean,
                        false,
                        true));

            // Installing the system tag is kept out of the undo history; the finally block turns
            // undo back on even when the library lookup or the Add throws.
            this.UndoPolicy.DisableUndo();
            try
            {
                /// Check whether there is already a matching type
                typeOfSystemDesc = Utilities.EnsureTagDescriptorTypeExistsInLib(
                    ProjectItem,
                    typeOfSystemDesc);

                // Attach system tag desciptor
                TagDescriptors.Add(
                    new WebServiceWideTrackDASystemTagDescriptor(
                        WebServiceWideTrackHDAConnectorRuntime.SYSTEM_TAG_NAME,
                        typeOfSystemDesc));
                /// Refresh the system type related properties from the library
                foreach (TagDescriptor tagDescriptor in TagDescriptors)
                {
                    // Every descriptor, not only the new system one, has its type refreshed
                    // against the current project item.
                    Utilities.UpdateTagDescriptorTypeAfterProjectItemChanged(tagDescriptor, ProjectItem);
                }
            }
            finally
            {
                this.UndoPolicy.EnableUndo();
            }

            #endregion Create and install the system tag descriptor type
        }

        /// <summary>
        /// The five Guid identifiers always report read-only, so they change only through code; any
        /// other name falls through to the base rule.
        /// </summary>
        public override bool GetPropertyReadOnlyState(string propertyName)
        {
            if (propertyName == WEB_SERVICE_ID_PROPERTY_NAME ||
                propertyName == METADATA_END_POINT_ID_PROPERTY_NAME ||
                propertyName == HISTORICAL_END_POINT_ID_PROPERTY_NAME ||
                propertyName == METADATA_CONTRACT_ID_PROPERTY_NAME ||
                propertyName == HISTORICAL_CONTRACT_ID_PROPERTY_NAME)
            {
                return true;
            }

            return base.GetPropertyReadOnlyState(propertyName);
        }

        #endregion

        /// <summary>
        /// The manager comes from GetService; a null result is treated by GetWebService and the
        /// runtime's connection setup as no manager.
        /// </summary>
        public IWebSvcManager GetWebServiceManager()
        {
            return (this.GetService(typeof(IWebSvcManager)) as IWebSvcManager);
        }

        /// <summary>
        /// Returns null when no service is chosen or no manager is available; otherwise what an
        /// unknown id yields is left to the manager's Services indexer.
        /// </summary>
        public IWebSvcService GetWebService()
        {
            IWebSvcManager manager = GetWebServiceManager();

            if ((_webServiceId != Guid.Empty) &&
                (manager != null))
            {
                return (manager.Services[_webServiceId]);
            }

            return (null);
        }

        /// <summary>
        /// A missing service gives null. A service that exists but has no endpoint under
        /// _metadataEndPointId throws WebServiceWideTrackException instead, so the metadata display
        /// properties built on this can throw as well.
        /// </summary>
        public IWebSvcEndpoint GetMetadataEndPoint()
        {
            IWebSvcService service = GetWebService();

            if (service == null)
            {
                return null;
            }

            IWebSvcEndpoint endpoint = service.Endpoints[_metadataEndPointId];
            if (endpoint == null)
            {
                throw (new WebServiceWideTrackException(string.Format(Strings.MetadataEndPointNotFound)));
            }
            return (endpoint);
        }

        /// <summary>
        /// Same steps as GetMetadataEndPoint, keyed by _historicalEndPointId and with its own
        /// not-found message.
        /// </summary>
        public IWebSvcEndpoint GetHistoricalEndPoint()
        {
            IWebSvcService service = GetWebService();

            if (service == null)
            {
                return null;
            }

            IWebSvcEndpoint endpoint = service.Endpoints[_historicalEndPointId];
            if (endpoint == null)
            {
                throw (new WebServiceWideTrackException(string.Format(Strings.HistoricalEndPointNotFound)));
            }
            return (endpoint);
        }

        /// <summary>
        /// Hidden from the grid; users see the choice only through WebServiceName. This setter
        /// shows the pattern every setter below repeats.
        /// </summary>
        [Browsable(false)]
        public Guid WebServiceId
        {
            get
            {
                return (_webServiceId);
            }
            set
            {
                // The read-only check comes before the comparison, so even assigning the current
                // value to a read-only object throws.
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                // An equal value returns here, so it creates no undo entry, sets no dirty flag and
                // raises no event.
                if (_webServiceId == value)
                {
                    return;
                }

                // The transaction records the old value so undo can restore it. When it comes back
                // null, the field still changes and the event still fires, but nothing is
                // committed.
                using (Transaction transaction = PropertyCommand<Guid>.CreateTransaction(
                    UndoPolicy,
                    string.Format(Strings.WebServiceIdChanged, Name),
                    this,
                    WEB_SERVICE_ID_PROPERTY_NAME,
                    _webServiceId))
                {
                    _webServiceId = value;
                    OnPropertyChanged(WEB_SERVICE_ID_PROPERTY_NAME);

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }


        /// <summary>
        /// Example: with _webServiceId equal to Guid.Empty, GetWebService returns null and this
        /// shows an empty string.
        /// </summary>
        [LCategory("WebServiceWideTrackConnector")]
        [LDisplayName("WebServiceName")]
        [LDescription("WebServiceNameDescription")]
        [SortIndex(1)]
        public string WebServiceName
        {
            get
            {
                IWebSvcService service = GetWebService();

                if (service != null)
                {
                    return (service.Name);
                }
                return (string.Empty);
            }
        }



        /// <summary>
        /// Only meaningful inside the service chosen by WebServiceId, because GetMetadataEndPoint
        /// searches that service's Endpoints for it.
        /// </summary>
        [Browsable(false)]
        public Guid MetadataEndPointId
        {
            get
            {
                return (_metadataEndPointId);
            }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                if (_metadataEndPointId == value)
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<Guid>.CreateTransaction(
                    UndoPolicy,
                    string.Format(Strings.EndPointIdChanged, Name),
                    this,
                    METADATA_END_POINT_ID_PROPERTY_NAME,
                    _metadataEndPointId))
                {
                    _metadataEndPointId = value;
                    OnPropertyChanged(METADATA_END_POINT_ID_PROPERTY_NAME);

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }



        /// <summary>
        /// Empty when no service resolves; throws through GetMetadataEndPoint when the service
        /// exists but the endpoint does not.
        /// </summary>
        [LCategory("WebServiceWideTrackConnector")]
        [LDisplayName("MetadataEndPointName")]
        [LDescription("MetadataEndPointNameDescription")]
        [SortIndex(2)]
        public string MetadataEndPointName
        {
            get
            {
                IWebSvcEndpoint endpoint = GetMetadataEndPoint();

                if (endpoint != null)
                {
                    return (endpoint.Name);
                }
                return (string.Empty);
            }
        }

        /// <summary>
        /// Persisted and undoable, but no getter in this class reads it; MetadataContractName takes
        /// the contract from the endpoint itself.
        /// </summary>
        [Browsable(false)]
        public Guid MetadataContractId
        {
            get 
            { 
                return (_metadataContractId);
            }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                if (_metadataContractId == value)
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<Guid>.CreateTransaction(
                    UndoPolicy,
                    string.Format(Strings.ContractIdChanged, Name),
                    this,
                    METADATA_CONTRACT_ID_PROPERTY_NAME,
                    _metadataContractId))
                {
                    _metadataContractId = value;
                    OnPropertyChanged(METADATA_CONTRACT_ID_PROPERTY_NAME);

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Resolved again on every get through the metadata endpoint's Contract.
        /// </summary>
        [LCategory("WebServiceWideTrackConnector")]
        [LDisplayName("MetadataContractName")]
        [LDescription("MetadataContractNameDescription")]
        [SortIndex(3)]
        public string MetadataContractName
        {
            get
            {
                IWebSvcEndpoint endpoint = GetMetadataEndPoint();

                if (endpoint != null)
                {
                    return (endpoint.Contract.Name);
                }
                return (string.Empty);
            }
        }

        /// <summary>
        /// The metadata endpoint's Address.MessageAddress; empty when no service is chosen.
        /// </summary>
        [LCategory("WebServiceWideTrackConnector")]
        [LDisplayName("MetadataAddress")]
        [LDescription("MetadataAddressDescription")]
        [SortIndex(4)]
        public string MetadataAddress
        {
            get
            {
                IWebSvcEndpoint endpoint = GetMetadataEndPoint();

                if (endpoint != null)
                {
                    return (endpoint.Address.MessageAddress);
                }
                return (string.Empty);
            }
        }

        /// <summary>
        /// The runtime copies this id and passes it to both its sync and its async historical
        /// reader queries.
        /// </summary>
        [Browsable(false)]
        public Guid HistoricalEndPointId
        {
            get 
            { 
                return (_historicalEndPointId);
            }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                if (_historicalEndPointId == value)
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<Guid>.CreateTransaction(
                    UndoPolicy,
                    string.Format(Strings.EndPointIdChanged, Name),
                    this,
                    HISTORICAL_END_POINT_ID_PROPERTY_NAME,
                    _historicalEndPointId))
                {
                    _historicalEndPointId = value;
                    OnPropertyChanged(HISTORICAL_END_POINT_ID_PROPERTY_NAME);

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Same resolution as MetadataEndPointName, but through GetHistoricalEndPoint.
        /// </summary>
        [LCategory("WebServiceWideTrackConnector")]
        [LDisplayName("HistoricalEndPointName")]
        [LDescription("HistoricalEndPointNameDescription")]
        [SortIndex(5)]
        public string HistoricalEndPointName
        {
            get
            {
                IWebSvcEndpoint endpoint = GetHistoricalEndPoint();

                if (endpoint != null)
                {
                    return (endpoint.Name);
                }
                return (string.Empty);
            }
        }

        [Browsable(false)]
        public Guid HistoricalContractId
        {
            get
            {
                return (_historicalContractId);
            }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                if (_historicalContractId == value)
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<Guid>.CreateTransaction(
                    UndoPolicy,
                    string.Format(Strings.ContractIdChanged, Name),
                    this,
                    HISTORICAL_CONTRACT_ID_PROPERTY_NAME,
                    _historicalContractId))
                {
                    _historicalContractId = value;
                    OnPropertyChanged(HISTORICAL_CONTRACT_ID_PROPERTY_NAME);

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// The contract attached to the historical endpoint, not _historicalContractId.
        /// </summary>
        [LCategory("WebServiceWideTrackConnector")]
        [LDisplayName("HistoricalContractName")]
        [LDescription("HistoricalContractNameDescription")]
        [SortIndex(6)]
        public string HistoricalContractName
        {
            get
            {
                IWebSvcEndpoint endpoint = GetHistoricalEndPoint();

                if (endpoint != null)
                {
                    return (endpoint.Contract.Name);
                }
                return (string.Empty);
            }
        }

        /// <summary>
        /// The historical endpoint's Address.MessageAddress; it throws like HistoricalEndPointName
        /// when the endpoint id is unknown to the service.
        /// </summary>
        [LCategory("WebServiceWideTrackConnector")]
        [LDisplayName("HistoricalAddress")]
        [LDescription("HistoricalAddressDescription")]
        [SortIndex(7)]
        public string HistoricalAddress
        {
            get
            {
                IWebSvcEndpoint endpoint = GetHistoricalEndPoint();

                if (endpoint != null)
                {
                    return (endpoint.Address.MessageAddress);
                }
                return (string.Empty);
            }
        }

        /// <summary>
        /// Seeds the system tag's Enabled attribute when a runtime is built. The runtime's queries
        /// then check that attribute, not this property.
        /// </summary>
        [LCategory("WebServiceWideTrackConnector")]
        [LDisplayName("Enabled")]
        [LDescription("EnabledDescription")]
        [SortIndex(8)]
        public Boolean Enabled
        {
            get { return (_enabled); }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                if (_enabled == value)
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<Boolean>.CreateTransaction(
                    UndoPolicy,
                    string.Format(Strings.EnabledChanged, Name),
                    this,
                    ENABLED_PROPERTY_NAME,
                    _enabled))
                {
                    _enabled = value;
                    OnPropertyChanged(ENABLED_PROPERTY_NAME);

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// The undo text uses the shared ConnectorPropertyChanged format with the property's
        /// display text and the connector name, unlike the Guid setters, which have their own
        /// formats.
        /// </summary>
        [LCategory("WebServiceWideTrackConnector")]
        [LDisplayName("WideTrackProjectHolderTime")]
        [LDescription("WideTrackProjectHolderTimeDescription")]
        [SortIndex(9)]
        public TimeSpan WideTrackProjectHolderTime
        {
            get
            {
                return (_wideTrackProjectHolderTime);
            }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                if (_wideTrackProjectHolderTime == value)
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<TimeSpan>.CreateTransaction(
                    UndoPolicy,
                    String.Format(Strings.ConnectorPropertyChanged,
                    Strings.WideTrackProjectHolderTime,
                    Name),
                    this,
                    WIDETRACKPROJECTHOLDERTIME_PROPERTY_NAME,
                    _wideTrackProjectHolderTime))
                {
                    _wideTrackProjectHolderTime = value;
                    OnPropertyChanged(WIDETRACKPROJECTHOLDERTIME_PROPERTY_NAME);

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Passed unchanged to the runtime's reader queries; what it does there is up to the web
        /// service runtime.
        /// </summary>
        [LCategory("WebServiceWideTrackConnector")]
        [LDisplayName("WriteDataRequired")]
        [LDescription("WriteDataRequiredDescription")]
        [SortIndex(10)]
        public Boolean WriteDataRequired
        {
            get { return (_writeDataRequired); }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                if (_writeDataRequired == value)
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<Boolean>.CreateTransaction(
                    UndoPolicy,
                    String.Format(Strings.ConnectorPropertyChanged,
                    Strings.WriteDataRequired,
                    Name),
                    this,
                    WRITEDATAREQUIRED_PROPERTY_NAME,
                    _writeDataRequired))
                {
                    _writeDataRequired = value;
                    OnPropertyChanged(WRITEDATAREQUIRED_PROPERTY_NAME);

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Shared by every setter: it requires a non-empty name, marks the object dirty, and
        /// invokes only the handlers registered in the map for that property name.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            #region PreConditions

            Constraints.ParameterNotNullOrEmpty(propertyName, "propertyName");

            #endregion

            // Dirty is set before, and regardless of, whether any handler is registered.
            IsDirty = true;

            /// fire the PropertyChanged event
            if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, propertyName))
            {
                PropertyChangedEventHandlerMap.InvokeHandler(
                    PropertyChangedEventHandlerMap,
                    propertyName,
                    this,
                    new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
