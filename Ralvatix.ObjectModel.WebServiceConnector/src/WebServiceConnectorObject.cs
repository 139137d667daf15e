/*
 * A project tree object that binds a web service, one of its endpoints and a contract by Guid, and
 * shows their names in the property grid. The three Guids are the only state this class persists:
 * Serialize appends a version and the ids after the base group data, and the private constructor
 * reached through Load reads them back in that order. Names are not stored. Each read resolves the
 * service through the IWebSvcManager obtained from GetService, then looks up the endpoint on that
 * service. Id setters run inside undo transactions, and CreateRuntimeObject supplies the runtime
 * object for a tree node.
 */
using CustomSerializerHelper=Ralvatix.Tools.CustomSerialize.CustomSerializerHelper;
using Constraints=Ralvatix.Tools.Utilities.Constraints;

namespace Ralvatix.ObjectModel.WebServiceConnector
{
	[System.Serializable]
	[ValidParent(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectTree))]
	[ValidParent(typeof(Ralvatix.ObjectModel.Trees.TaggedObjectHolderTreeNode))]
	[Ralvatix.ObjectModel.WebServiceConnector.Resources.LDisplayName("WebServiceConnector")]
	public sealed class WebServiceConnectorObject : Ralvatix.ObjectModel.WebServiceConnector.WebServiceGroup
	{
		#region Constructors

		internal WebServiceConnectorObject()
		{
		}

		/// <summary>
		/// Base data is read first, then the version, then the Guids in write order: service,
		/// endpoint, contract. Reading in any other order than Serialize writes would put the wrong
		/// Guid into each field.
		/// </summary>
		private WebServiceConnectorObject(Ralvatix.Tools.CustomSerialize.ICustomDeserializer deserializer)
			: base(deserializer)
		{
			Constraints.CheckVersion(deserializer.ReadInt32(), VERSION);

			_webServiceId = CustomSerializerHelper.ReadGuid(deserializer);
			_endPointId = CustomSerializerHelper.ReadGuid(deserializer);
			_contractId = CustomSerializerHelper.ReadGuid(deserializer);
		}

		#endregion Constructors

		#region Public Methods

		/// <summary>
		/// Writes after the base data so the group part is read back first on load. VERSION
		/// precedes the Guids and is checked against the stored value on load.
		/// </summary>
		public override void Serialize(Ralvatix.Tools.CustomSerialize.ICustomSerializer serializer)
		{
			base.Serialize(serializer);

			serializer.Write(VERSION);

			CustomSerializerHelper.WriteGuid(serializer, _webServiceId);
			CustomSerializerHelper.WriteGuid(serializer, _endPointId);
			CustomSerializerHelper.WriteGuid(serializer, _contractId);
		}

		#endregion Public Methods

		#region Public Proterties

		[System.ComponentModel.Browsable(false)]
		public System.Guid WebServiceId
		{
			get => _webServiceId;
			// The three id setters share one pattern. They reject writes when read-only and return
			// early on an unchanged value, so no transaction or change event is made. Otherwise
			// they assign the value inside an undo transaction created with the old value. The
			// transaction may be null, in which case the value still changes and only the commit
			// is skipped. The commit comes after OnPropertyChanged.
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				if (_webServiceId == value)
				{
					return;
				}

				using (Ralvatix.Tools.UndoServices.Transaction transaction = Ralvatix.Tools.UndoServices.PropertyCommand<System.Guid>.CreateTransaction(
					this.UndoPolicy, string.Format(Ralvatix.ObjectModel.WebServiceConnector.Resources.Strings.WebServiceIdChanged, this.Name), this, WEB_SERVICE_ID_PROPERTY_NAME, _webServiceId))
				{
					_webServiceId = value;

					this.OnPropertyChanged(WEB_SERVICE_ID_PROPERTY_NAME);

					transaction?.Commit();
				}
			}
		}

		[Ralvatix.ObjectModel.WebServiceConnector.Resources.LCategory("WebServiceConnector")]
		[Ralvatix.ObjectModel.WebServiceConnector.Resources.LDisplayName("WebServiceName")]
		[Ralvatix.ObjectModel.WebServiceConnector.Resources.LDescription("WebServiceNameDescription")]
		[Ralvatix.Tools.PropertyGridCustomize.SortIndexAttribute(1)]
		public string WebServiceName
		{
			// Resolved on every read, not cached. It is empty when the service id is Guid.Empty,
			// when no IWebSvcManager is found, or when the lookup returns null.
			get
			{
				Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcService service = this.GetWebService();

				return service != null ? service.Name : string.Empty;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public System.Guid EndPointId
		{
			get => _endPointId;
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				if (_endPointId == value)
				{
					return;
				}

				using (Ralvatix.Tools.UndoServices.Transaction transaction = Ralvatix.Tools.UndoServices.PropertyCommand<System.Guid>.CreateTransaction(
					this.UndoPolicy, string.Format(Ralvatix.ObjectModel.WebServiceConnector.Resources.Strings.EndPointIdChanged, this.Name), this, END_POINT_ID_PROPERTY_NAME, _endPointId))
				{
					_endPointId = value;

					this.OnPropertyChanged(END_POINT_ID_PROPERTY_NAME);

					transaction?.Commit();
				}
			}
		}

		[Ralvatix.ObjectModel.WebServiceConnector.Resources.LCategory("WebServiceConnector")]
		[Ralvatix.ObjectModel.WebServiceConnector.Resources.LDisplayName("EndPointName")]
		[Ralvatix.ObjectModel.WebServiceConnector.Resources.LDescription("EndPointNameDescription")]
		[Ralvatix.Tools.PropertyGridCustomize.SortIndexAttribute(2)]
		public string EndPointName
		{
			// Uses FindEndPoint, not GetEndPoint, so an endpoint missing from the service gives an
			// empty name instead of a WebServiceException.
			get
			{
				Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcEndpoint endPoint = this.FindEndPoint();

				return endPoint != null ? endPoint.Name : string.Empty;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public System.Guid ContractId
		{
			get => _contractId;
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				if (_contractId == value)
				{
					return;
				}

				using (Ralvatix.Tools.UndoServices.Transaction transaction = Ralvatix.Tools.UndoServices.PropertyCommand<System.Guid>.CreateTransaction(
					this.UndoPolicy, string.Format(Ralvatix.ObjectModel.WebServiceConnector.Resources.Strings.ContractIdChanged, this.Name), this, CONTRACT_ID_PROPERTY_NAME, _contractId))
				{
					_contractId = value;

					this.OnPropertyChanged(CONTRACT_ID_PROPERTY_NAME);

					transaction?.Commit();
				}
			}
		}

		[Ralvatix.ObjectModel.WebServiceConnector.Resources.LCategory("WebServiceConnector")]
		[Ralvatix.ObjectModel.WebServiceConnector.Resources.LDisplayName("ContractName")]
		[Ralvatix.ObjectModel.WebServiceConnector.Resources.LDescription("ContractNameDescription")]
		[Ralvatix.Tools.PropertyGridCustomize.SortIndexAttribute(3)]
		public string ContractName
		{
			get
			{
				Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcEndpoint endPoint = this.FindEndPoint();

				// Dereferences endPoint.Contract without a check. An unknown endpoint id yields
				// null here, so this property, like EndPointName and Address, returns empty
				// rather than throwing.
				return endPoint != null ? endPoint.Contract.Name : string.Empty;
			}
		}

		[Ralvatix.ObjectModel.WebServiceConnector.Resources.LCategory("WebServiceConnector")]
		[Ralvatix.ObjectModel.WebServiceConnector.Resources.LDisplayName("Address")]
		[Ralvatix.ObjectModel.WebServiceConnector.Resources.LDescription("AddressDescription")]
		[Ralvatix.Tools.PropertyGridCustomize.SortIndexAttribute(4)]
		public string Address
		{
			get
			{
				Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcEndpoint endPoint = this.FindEndPoint();

				return endPoint != null ? endPoint.Address.MessageAddress : string.Empty;
			}
		}

		#endregion Public Proterties

		#region Internal Methods

		public static object Load(Ralvatix.Tools.CustomSerialize.ICustomDeserializer deserializer)
		{
			return new Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject(deserializer);
		}

		/// <summary>
		/// Create is the path that calls AfterCreate after construction. Objects built by Load come
		/// from the deserializing constructor and do not pass through it.
		/// </summary>
		public static Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject Create()
		{
			var item = new Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject();

			item.AfterCreate();

			return item;
		}

		/// <summary>
		/// The runtime receives the tree node, not this object. Its constructor takes the connector
		/// back from node.StoredObject and throws if that is not a connector.
		/// </summary>
		public override Ralvatix.ObjectModel.TaggedObjectRuntime CreateRuntimeObject(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTreeNode node)
		{
			return new Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorRuntime(node);
		}

		#endregion Internal Methods

		#region Protected Methods  

		/// <summary>
		/// Base handling runs first. With no project item nothing more happens; otherwise every tag
		/// descriptor of this object is updated for the new project item through Utilities.
		/// </summary>
		protected override void OnProjectItemChanged()
		{
			base.OnProjectItemChanged();

			if (this.ProjectItem == null)
			{
				return;
			}

			foreach (Ralvatix.ObjectModel.TagManaging.TagDescriptor tagDescriptor in this.TagDescriptors)
			{
				Utilities.UpdateTagDescriptorTypeAfterProjectItemChanged(tagDescriptor, this.ProjectItem);
			}
		}

		/// <summary>
		/// The three id properties always report read-only, whatever the base says; any other name
		/// is decided by the base class. The setters themselves check IsReadOnly, not this method.
		/// </summary>
		public override bool GetPropertyReadOnlyState(string propertyName)
		{
			return propertyName == WEB_SERVICE_ID_PROPERTY_NAME || propertyName == END_POINT_ID_PROPERTY_NAME || propertyName == CONTRACT_ID_PROPERTY_NAME || base.GetPropertyReadOnlyState(propertyName);
		}

		#endregion Protected Methods

		#region Public Methods

		public Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcManager GetWebServiceManager()
		{
			return this.GetService(typeof(Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcManager)) as Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcManager;
		}

		/// <summary>
		/// Returns null without asking the manager when the service id is Guid.Empty, the value
		/// that marks an unset id. Otherwise it returns whatever the manager's Services indexer
		/// gives for that id.
		/// </summary>
		public Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcService GetWebService()
		{
			Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcManager manager = this.GetWebServiceManager();

			return _webServiceId != System.Guid.Empty && manager != null ? manager.Services[_webServiceId] : null;
		}

		/// <summary>
		/// Strict lookup: it returns null when there is no service, but throws WebServiceException
		/// when the service exists and its Endpoints indexer gives null for _endPointId.
		/// </summary>
		public Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcEndpoint GetEndPoint()
		{
			Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcService service = this.GetWebService();

			if (service == null)
			{
				return null;
			}

			Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcEndpoint endpoint = service.Endpoints[_endPointId];
			if (endpoint == null)
			{
				throw new Ralvatix.ObjectModel.WebServiceConnector.Exceptions.WebServiceException(string.Format(Ralvatix.ObjectModel.WebServiceConnector.Resources.Strings.EndPointNotFound));
			}

			return endpoint;
		}

		/// <summary>
		/// Lenient counterpart of GetEndPoint, used by the display properties: a missing service
		/// and a missing endpoint both give null.
		/// </summary>
		private Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcEndpoint FindEndPoint()
		{
			Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcService service = this.GetWebService();

			return service != null ? service.Endpoints[_endPointId] : null;
		}

		#endregion Public Methods

		#region Private Fields

		private const int VERSION = 1;

		private const string CONTRACT_ID_PROPERTY_NAME = "ContractId";
		private const string END_POINT_ID_PROPERTY_NAME = "EndPointId";
		private const string WEB_SERVICE_ID_PROPERTY_NAME = "WebServiceId";

		private System.Guid _webServiceId = System.Guid.Empty;
		private System.Guid _endPointId = System.Guid.Empty;
		private System.Guid _contractId = System.Guid.Empty;

		#endregion Private Fields
	}
}
