/*
 * Stores a connector's configuration as five Guid references (web service, metadata and
 * operational endpoint, metadata and operational contract) and resolves them on demand through an
 * IWebSvcManager obtained from GetService. The Guid properties are hidden from the property grid
 * and reported read-only, so they change only from code, and each setter records an undoable
 * change through PropertyCommand. The visible name and address properties are recomputed on every
 * read by going from the manager to the service, then to an endpoint, and give an empty string
 * when no service resolves. Serialize and the deserializing constructor handle the base data, then
 * a version number, then the five Guids in one fixed order. CreateRuntimeObject hands the tree
 * node to a WebServiceWideTrackDAConnectorRuntime.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceWideTrack;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Exceptions;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector
{
    [Serializable]
    [ValidParent(typeof(TaggedObjectTree))]
    [ValidParent(typeof(TaggedObjectHolderTreeNode))]
    [LDisplayName("WebServiceDAConnectorObjectName")]
    internal sealed class WebServiceWideTrackDAConnectorObject : WebServiceWideTrackDAGroup
    {
        #region Constants

        /// <summary>
        /// Written after the base data and compared on load by Constraints.CheckVersion; adding,
        /// removing or reordering stored Guids means changing this number, Serialize and the
        /// deserializing constructor together.
        /// </summary>
        private const int VERSION = 1;
        /// <summary>
        /// These names are passed to OnPropertyChanged and matched in GetPropertyReadOnlyState, so
        /// each must equal its property's identifier exactly.
        /// </summary>
        private const string METADATA_CONTRACT_ID_PROPERTY_NAME = "MetadataContractId";
        private const string OPERATIONAL_CONTRACT_ID_PROPERTY_NAME = "OperationalContractId";
        private const string METADATA_END_POINT_ID_PROPERTY_NAME = "MetadataEndPointId";
        private const string OPERATIONAL_END_POINT_ID_PROPERTY_NAME = "OperationalEndPointId";
        private const string WEB_SERVICE_ID_PROPERTY_NAME = "WebServiceId";

        #endregion

        #region Fields

        /// <summary>
        /// Filled lazily by GetWebServiceManager; a null lookup result is not kept, so later calls
        /// ask GetService again.
        /// </summary>
        private IWebSvcManager _webSvcManager;

        /// <summary>
        /// Guid.Empty means no service is chosen: GetWebService then returns null and every derived
        /// name or address property reads as an empty string.
        /// </summary>
        private Guid _webServiceId = Guid.Empty;
        /// <summary>
        /// Looked up in the chosen service's Endpoints; once a service resolves, an id with no
        /// matching endpoint makes the endpoint getters throw.
        /// </summary>
        private Guid _metadataEndPointId = Guid.Empty;
        private Guid _operationalEndPointId = Guid.Empty;
        /// <summary>
        /// The contract name properties read the resolved endpoint's Contract, not these two ids.
        /// </summary>
        private Guid _metadataContractId = Guid.Empty;
        private Guid _operationalContractId = Guid.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Used by Create, which adds the AfterCreate call that this constructor alone skips.
        /// </summary>
        internal WebServiceWideTrackDAConnectorObject()
            : base()
        {
        }

        /// <summary>
        /// Reached through Load; the base constructor consumes the base data first, so the stream
        /// is positioned at this class's version number.
        /// </summary>
        private WebServiceWideTrackDAConnectorObject(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // Rejects data whose stored version differs from VERSION before any Guid is read.
            Constraints.CheckVersion(deserializer.ReadInt32(), VERSION);

            // Order is service, metadata endpoint, operational endpoint, metadata contract,
            // operational contract, mirroring Serialize; any mismatch would read values into the
            // wrong fields.
            _webServiceId = CustomSerializerHelper.ReadGuid(deserializer);
            _metadataEndPointId = CustomSerializerHelper.ReadGuid(deserializer);
            _operationalEndPointId = CustomSerializerHelper.ReadGuid(deserializer);
            _metadataContractId = CustomSerializerHelper.ReadGuid(deserializer);
            _operationalContractId = CustomSerializerHelper.ReadGuid(deserializer);
        }

        #endregion

        #region Functions

        /// <summary>
        /// Base data must be written first so that the deserializing constructor, which runs the
        /// base constructor first, reads the same layout back.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);

            serializer.Write(VERSION);

            CustomSerializerHelper.WriteGuid(serializer, _webServiceId);
            CustomSerializerHelper.WriteGuid(serializer, _metadataEndPointId);
            CustomSerializerHelper.WriteGuid(serializer, _operationalEndPointId);
            CustomSerializerHelper.WriteGuid(serializer, _metadataContractId);
            CustomSerializerHelper.WriteGuid(serializer, _operationalContractId);
        }

        /// <summary>
        /// Declared with new, so it hides the base Load and is chosen by the static type the call
        /// is made on.
        /// </summary>
        public new static object Load(ICustomDeserializer deserializer)
        {
            return new WebServiceWideTrackDAConnectorObject(deserializer);
        }

        /// <summary>
        /// Factory for new instances: builds the object, then runs AfterCreate.
        /// </summary>
        public static WebServiceWideTrackDAConnectorObject Create()
        {
            var loggerOwner = new WebServiceWideTrackDAConnectorObject();

            loggerOwner.AfterCreate();

            return loggerOwner;
        }

        public override TaggedObjectRuntime CreateRuntimeObject(TaggedObjectPrimaryTreeNode node)
        {
            return new WebServiceWideTrackDAConnectorRuntime(node);
        }

        /// <summary>
        /// When a project item is attached, re-types every tag descriptor against it; when it is
        /// detached (null), descriptors are left as they were.
        /// </summary>
        protected override void OnProjectItemChanged()
        {
            base.OnProjectItemChanged();

            if (ProjectItem == null)
            {
                return;
            }

            foreach (Ralvatix.ObjectModel.TagManaging.TagDescriptor descriptor in TagDescriptors)
            {
                Utilities.UpdateTagDescriptorTypeAfterProjectItemChanged(descriptor, ProjectItem);
            }
        }

        /// <summary>
        /// True for any of the five Guid property names whatever the base says; any other name is
        /// left to the base implementation.
        /// </summary>
        public override bool GetPropertyReadOnlyState(string propertyName)
        {
            return (propertyName == WEB_SERVICE_ID_PROPERTY_NAME
                || propertyName == METADATA_END_POINT_ID_PROPERTY_NAME
                || propertyName == OPERATIONAL_END_POINT_ID_PROPERTY_NAME
                || propertyName == METADATA_CONTRACT_ID_PROPERTY_NAME
                || propertyName == OPERATIONAL_CONTRACT_ID_PROPERTY_NAME
                || base.GetPropertyReadOnlyState(propertyName));
        }

        public IWebSvcManager GetWebServiceManager()
        {
            if (_webSvcManager == null)
            {
                _webSvcManager = GetService(typeof(IWebSvcManager)) as IWebSvcManager;
            }

            return _webSvcManager;
        }

        /// <summary>
        /// Null when no service id is set or no manager is available; otherwise the result is
        /// whatever the manager's Services indexer returns for the id.
        /// </summary>
        public IWebSvcService GetWebService()
        {
            var svcManager = GetWebServiceManager();

            return ((_webServiceId != Guid.Empty)
                && (svcManager != null))
                ? svcManager.Services[_webServiceId]
                : null;
        }

        /// <summary>
        /// Returns null only when no service resolves; with a resolved service and no endpoint for
        /// the id, including an id still at Guid.Empty, it throws, so the metadata name, contract
        /// and address getters can throw too.
        /// </summary>
        public IWebSvcEndpoint GetMetadataEndPoint()
        {
            IWebSvcService service = GetWebService();

            if (service == null)
            {
                return null;
            }

            var endpoint = service.Endpoints[_metadataEndPointId];

            if (endpoint == null)
            {
                throw new WebServiceWideTrackException(
                    string.Format(CultureInfo.InvariantCulture,
                    Strings.MetadataEndPointNotFound));
            }

            return endpoint;
        }

        /// <summary>
        /// Same rules as GetMetadataEndPoint, but looked up with the operational endpoint id.
        /// </summary>
        public IWebSvcEndpoint GetOperationalEndPoint()
        {
            IWebSvcService service = GetWebService();

            if (service == null)
            {
                return null;
            }

            var endpoint = service.Endpoints[_operationalEndPointId];
            if (endpoint == null)
            {
                throw new WebServiceWideTrackException(
                    string.Format(CultureInfo.InvariantCulture,
                    Strings.MetadataEndPointNotFound));
            }

            return endpoint;
        }

        #endregion

        #region Properties

        #region WebService

        [Browsable(false)]
        public Guid WebServiceId
        {
            get { return _webServiceId; }
            set
            {
                // The read-only check comes first, so a read-only object rejects even a set that
                // would not change the value.
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                // Setting the current value returns before any transaction is created, so it adds
                // no undo entry and raises no notification.
                if (_webServiceId == value)
                {
                    return;
                }

                // The old value is handed to the transaction before the field changes; a null
                // transaction, which the code allows, means the change is applied with nothing to
                // commit.
                using (var transaction = PropertyCommand<Guid>.CreateTransaction(UndoPolicy,
                    string.Format(Strings.WebServiceIdChanged, Name), this, WEB_SERVICE_ID_PROPERTY_NAME, _webServiceId))
                {
                    _webServiceId = value;

                    // The notification is raised inside the transaction, before Commit.
                    OnPropertyChanged(WEB_SERVICE_ID_PROPERTY_NAME);

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// No stored value: each read resolves the service again, so the text follows whatever the
        /// manager currently holds for the id.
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
                    return service.Name;
                }
                return string.Empty;
            }
        }

        #endregion

        #region Metadat End Point

        [Browsable(false)]
        public Guid MetadataEndPointId
        {
            get { return _metadataEndPointId; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                if (_metadataEndPointId == value)
                {
                    return;
                }

                // Same pattern as WebServiceId; the undo text comes from EndPointIdChanged, shared
                // with the operational endpoint setter.
                using (var transaction = PropertyCommand<Guid>.CreateTransaction(UndoPolicy,
                    string.Format(Strings.EndPointIdChanged, Name), this, METADATA_END_POINT_ID_PROPERTY_NAME, _metadataEndPointId))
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

        [LCategory("WebServiceWideTrackConnector")]
        [LDisplayName("MetadataEndPointName")]
        [LDescription("MetadataEndPointNameDescription")]
        [SortIndex(2)]
        public string MetadataEndPointName
        {
            get
            {
                // May throw rather than return empty when a service is set but this endpoint id is
                // not found.
                var endpoint = GetMetadataEndPoint();

                if (endpoint != null)
                {
                    return endpoint.Name;
                }
                return string.Empty;
            }
        }

        #endregion
        #region Metadat Contract

        [Browsable(false)]
        public Guid MetadataContractId
        {
            get { return _metadataContractId; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                if (_metadataContractId == value)
                {
                    return;
                }

                // Same pattern as WebServiceId; the undo text comes from ContractIdChanged, shared
                // with the operational contract setter.
                using (var transaction = PropertyCommand<Guid>.CreateTransaction(UndoPolicy,
                    string.Format(Strings.ContractIdChanged, Name), this, METADATA_CONTRACT_ID_PROPERTY_NAME, _metadataContractId))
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

        [LCategory("WebServiceWideTrackConnector")]
        [LDisplayName("MetadataContractName")]
        [LDescription("MetadataContractNameDescription")]
        [SortIndex(3)]
        public string MetadataContractName
        {
            get
            {
                // The name comes from the metadata endpoint's contract, so it changes with the
                // endpoint even if MetadataContractId does not.
                var endpoint = GetMetadataEndPoint();

                if (endpoint != null)
                {
                    return endpoint.Contract.Name;
                }
                return string.Empty;
            }
        }

        #endregion
        #region Metadat Address

        [LCategory("WebServiceWideTrackConnector")]
        [LDisplayName("MetadataAddress")]
        [LDescription("MetadataAddressDescription")]
        [SortIndex(4)]
        public string MetadataAddress
        {
            get
            {
                var endpoint = GetMetadataEndPoint();

                if (endpoint != null)
                {
                    // Reads the endpoint's MessageAddress; empty only when no service resolves.
                    return endpoint.Address.MessageAddress;
                }
                return string.Empty;
            }
        }

        #endregion
        #region Operational EndPoint

        [Browsable(false)]
        public Guid OperationalEndPointId
        {
            get { return _operationalEndPointId; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                if (_operationalEndPointId == value)
                {
                    return;
                }

                // Same pattern as WebServiceId, for the operational endpoint.
                using (var transaction = PropertyCommand<Guid>.CreateTransaction(UndoPolicy,
                    string.Format(Strings.EndPointIdChanged, Name), this, OPERATIONAL_END_POINT_ID_PROPERTY_NAME, _operationalEndPointId))
                {
                    _operationalEndPointId = value;

                    OnPropertyChanged(OPERATIONAL_END_POINT_ID_PROPERTY_NAME);

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        [LCategory("WebServiceWideTrackConnector")]
        [LDisplayName("OperationalEndPointName")]
        [LDescription("OperationalEndPointNameDescription")]
        [SortIndex(5)]
        public string OperationalEndPointName
        {
            get
            {
                // May throw when a service is set but the operational endpoint id is not found.
                var endpoint = GetOperationalEndPoint();

                if (endpoint != null)
                {
                    return endpoint.Name;
                }
                return string.Empty;
            }
        }

        #endregion
        #region Operational Contract

        [Browsable(false)]
        public Guid OperationalContractId
        {
            get { return _operationalContractId; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                if (_operationalContractId == value)
                {
                    return;
                }

                // Same pattern as WebServiceId, for the operational contract.
                using (var transaction = PropertyCommand<Guid>.CreateTransaction(UndoPolicy,
                    string.Format(Strings.ContractIdChanged, Name), this, OPERATIONAL_CONTRACT_ID_PROPERTY_NAME, _operationalContractId))
                {
                    _operationalContractId = value;

                    OnPropertyChanged(OPERATIONAL_CONTRACT_ID_PROPERTY_NAME);

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        [LCategory("WebServiceWideTrackConnector")]
        [LDisplayName("OperationalContractName")]
        [LDescription("OperationalContractNameDescription")]
        [SortIndex(6)]
        public string OperationalContractName
        {
            get
            {
                // The name comes from the operational endpoint's contract, not from
                // OperationalContractId.
                var endpoint = GetOperationalEndPoint();

                if (endpoint != null)
                {
                    return endpoint.Contract.Name;
                }
                return string.Empty;
            }
        }

        #endregion
        #region Operational Address

        [LCategory("WebServiceWideTrackConnector")]
        [LDisplayName("OperationalAddress")]
        [LDescription("OperationalAddressDescription")]
        [SortIndex(7)]
        public string OperationalAddress
        {
            get
            {
                // Reads the operational endpoint's MessageAddress; empty only when no service
                // resolves.
                var endpoint = GetOperationalEndPoint();

                if (endpoint != null)
                {
                    return endpoint.Address.MessageAddress;
                }
                return string.Empty;
            }
        }

        #endregion

        #endregion
    }
}
