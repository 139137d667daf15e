namespace Ralvatix.ObjectModel.WebServiceConnector.TagManaging
{
	#region using

	using System;
	using System.ComponentModel;
	using System.Linq;
	using Ralvatix.ObjectModel.AttributeManaging;
	using Ralvatix.ObjectModel.ProjectManaging;
	using Ralvatix.ObjectModel.ScriptManaging;
	using Ralvatix.ObjectModel.TagManaging;
	using Ralvatix.ObjectModel.Trees;
	using Ralvatix.ObjectModel.WebServiceConnector.Resources;
	using Ralvatix.ObjectModel.WebServiceConnector.Scripting;
	using Ralvatix.ObjectModel.WebServicesInterfaces;
	using Ralvatix.Tools;
	using Ralvatix.Tools.CustomSerialize;
	using Ralvatix.Tools.Scripting;
	using Ralvatix.Tools.Scripting.Arguments;
	using Ralvatix.Tools.UndoServices;
	using Ralvatix.Tools.Utilities;
	using IParameter = Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcParameter;
	using IOperation = Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcOperation;
	using WebParameterDirection = Ralvatix.ObjectModel.WebServicesInterfaces.WebParameterDirection;

	#endregion

	/// <summary>
	/// Represents a set of parameters <see cref="IParameter"/> for <see cref="IOperation"/>.
	/// </summary>
	[Serializable]
	public sealed class WebServiceTagDescriptor : TagDescriptor, IArgumentHolder2, IScriptModuleClient
	{
		#region WebServiceTagDescriptor(string name, TagDescriptorType type)
		/// <summary>
		/// Creates a new instance of the WebServiceTagDescriptor class with the specified values.
		/// </summary>
		/// <param name="name">The wanted name of the new one.</param>
		/// <param name="type">The wanted type of the new one.</param>
		public WebServiceTagDescriptor(string name, TagDescriptorType type)
			: base(name, type)
		{
			// The module needs Client set to this tag so the generated script can pass it to the
			// execute helper.
			_scriptModule = new WebServiceTagScriptModule(new ArgumentEngineWithBoundValues()) { Client = this };
			this.IsRunScriptPropertyEnabled = true;
			this.IsUseWithPropertyGrid = true;
			this.NoScriptInvoke = false;
		}
		#endregion

		#region Deserialization logic
		#region WebServiceTagDescriptor(ICustomDeserializer)
		// Constructor for deserialization.
		private WebServiceTagDescriptor(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// Read order must exactly match Serialize: version, operation id, async flag, script
			// module, then the three flags.
			int version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, VERSION);

			_webSvcOperationId = CustomSerializerHelper.ReadGuid(deserializer);
			_callOperationAsynchronously = deserializer.ReadBoolean();
			_scriptModule = deserializer.ReadRegisteregObject<WebServiceTagScriptModule>();
			// Client is not part of the serialized module, so it is re-linked here after loading.
			_scriptModule.Client = this;

			this.IsRunScriptPropertyEnabled = deserializer.ReadBoolean();
			this.IsUseWithPropertyGrid = deserializer.ReadBoolean();
			this.NoScriptInvoke = deserializer.ReadBoolean();
		}
		#endregion

		#region Load(ICustomDeserializer deserializer)
		/// <summary>
		/// Creates an object and sets its state.
		/// </summary>
		/// <param name="deserializer">Object that implementes the deserialization.</param>
		public static object Load(ICustomDeserializer deserializer)
		{
			return new WebServiceTagDescriptor(deserializer);
		}
		#endregion

		#region OnCompleteLoading(SerializationType loadingType)
		/// <summary>
		/// Invokes when deserialization for all objects, modules and local types has completed.
		/// Allows make additional correction in procedures of deserialization and creation the object.
		/// </summary>
		/// <param name="loadingType">The type of object loading.</param>
		protected override void OnCompleteLoading(SerializationType loadingType)
		{
			base.OnCompleteLoading(loadingType);
			// This runs after all objects have loaded and resets the module's dirty flag, so a
			// freshly loaded tag is not reported as modified.
			_scriptModule.OnDeserialization(null);
		}
		#endregion
		#endregion

		#region Create
		#region Create(WebServiceGroup group, string name, bool callAsync, IWebSvcOperation operation)
		/// <summary>
		/// Creates a new instance of WebServiceTagDescriptor with the specified values.
		/// </summary>
		/// <param name="group">The <see cref="WebServiceGroup"/> that created this tag. The TagStorage property value will gotten from this object.</param>
		/// <param name="name">The wanted tag descriptor name.</param>
		/// <param name="callAsync">Creates the async invoke for operation.</param>
		/// <param name="operation">Determines the <see cref="WebServices.IWebSvcOperation"/> from which this instance will be created.</param>
		/// <returns>Returns a new created <see cref="WebServiceTagDescriptor"/>.</returns>
		/// <exception cref="System.ArgumentNullException"><c>group</c> or <c>operation</c> is null.</exception>
		public static WebServiceTagDescriptor Create(WebServiceGroup group, string name, bool callAsync, IOperation operation)
		{
			// The name passed in is "connector" although the argument is group, so the exception
			// names a different parameter.
			Constraints.ParameterNotNull(group, "connector");
			Constraints.ParameterNotNull(operation, "operation");

			TagDescriptorType type = new TagDescriptorType();
			foreach (IParameter parameter in operation.Parameters)
			{
				// Out parameters become read-only attributes. A parameter whose type is Undefined gets
				// a null default, and every other one gets default(AttributeValue).
				type.AttributeDescriptors.Add(new AttributeDescriptor(parameter.Name, parameter.NativeName, parameter.CodeType,
												parameter.CodeType == AttributeValue.TypeCode.Undefined ? null : (object)default(AttributeValue), parameter.Direction == WebParameterDirection.Out));
			}
			//add signal attributes
			type.AttributeDescriptors.Add(
				new AttributeDescriptor(
					IS_EXECUCING_ATTRIBUTE_NAME, IS_EXECUCING_ATTRIBUTE_NAME,
					AttributeValue.TypeCode.Boolean, false, true));
			type.AttributeDescriptors.Add(
				new AttributeDescriptor(
					IS_ERROR_ATTRIBUTE_NAME, IS_ERROR_ATTRIBUTE_NAME,
					AttributeValue.TypeCode.Boolean, false, true));
			type.AttributeDescriptors.Add(
				new AttributeDescriptor(
					ERROR_ATTRIBUTE_NAME, ERROR_ATTRIBUTE_NAME,
					AttributeValue.TypeCode.String, string.Empty, true));
			// The built type may be replaced by an equivalent type that already exists in the
			// project library.
			type = Utilities.EnsureTagDescriptorTypeExistsInLib(group.ProjectItem, type);

			return new WebServiceTagDescriptor(
				Utilities.CreateNameWithRequireLength(name), type)
			{
				CallOperationAsynchronously = callAsync,
				_webSvcOperationId = operation.Id
			};
		}
		#endregion
		#endregion

		#region Serialization
		#region Serialize(ICustomSerializer serializer)
		/// <summary>
		/// Serializes the object.
		/// </summary>
		/// <param name="serializer">The serializer that will be used for serialization.</param>
		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(VERSION);

			// Write order defines the stored format and must match the deserializing constructor
			// field by field.
			CustomSerializerHelper.WriteGuid(serializer, _webSvcOperationId);
			serializer.Write(_callOperationAsynchronously);
			serializer.Write(_scriptModule);

			serializer.Write(this.IsRunScriptPropertyEnabled);
			serializer.Write(this.IsUseWithPropertyGrid);
			serializer.Write(this.NoScriptInvoke);
		}
		#endregion
		#endregion

		#region IsDirty
		/// <summary>
		/// Gets the state of the element. 
		/// Returns true if the element has been modified since the last load, save or undo state restore; 
		/// otherwise, it returns false.
		/// </summary>
		public override bool IsDirty
		{
			get
			{
				// Editing only the script still marks the tag as dirty.
				return base.IsDirty || _scriptModule.IsDirty;
			}
		}
		#endregion

		#region WebSvcOperationId
		/// <summary>
		/// Gets Id of associated web service operation.
		/// </summary>
		[Browsable(false)]
		public Guid WebSvcOperationId
		{
			get
			{
				return _webSvcOperationId;
			}
		}
		#endregion

		#region CallOperationAsynchronously
		/// <summary>
		/// Gets or sets the value that determines invoke type of the operations: Async, Sync.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">Condition: this.IsReadOnly == true.</exception>
		[LCategory("WebServiceTagDescriptor")]
		[LDisplayName("CallOperationAsynchronously")]
		[LDescription("CallOperationAsynchronouslyDescription")]
		[Browsable(false)]
		public bool CallOperationAsynchronously
		{
			get
			{
				return _callOperationAsynchronously;
			}
			set
			{
				// This throws when read-only, even if the value would not change.
				Constraints.CheckNotIsReadOnly(this.IsReadOnly);

				if (_callOperationAsynchronously == value)
				{
					return;
				}

				// The transaction records the old value for undo. It can be null, for example when
				// undo is off, so Commit is guarded.
				using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(
					UndoPolicy, Strings.WebServiceOperationAsyncChanged,
					this, CALLOPERATIONASYNCHRONOUSLYPROPERTY_NAME, _callOperationAsynchronously))
				{
					_callOperationAsynchronously = value;
					OnPropertyChanged(CALLOPERATIONASYNCHRONOUSLYPROPERTY_NAME);

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}
		#endregion

		#region Overrides
		#region OnProjectItemChanging(IProjectItem item)
		/// <summary>
		/// Invokes before the ProjectItem property value changes.
		/// <param name="newProjectItem">The new value of the ProjectItem property.</param>
		/// </summary>
		protected override void OnProjectItemChanging(IProjectItem newProjectItem)
		{
			// The script module is unregistered only when the tag leaves a project, and only for
			// tags under a primary tree node, matching where OnProjectItemChanged registers it.
			if (ProjectItem != null)
			{
				if (newProjectItem == null)
				{
					if (_scriptModule != null)
					{
						if (Owner.Owner is TaggedObjectPrimaryTreeNode)
						{
							var scriptManager = (TaggedObjectScriptManager)this.GetService(typeof(TaggedObjectScriptManager));
							if (scriptManager != null)
							{
								scriptManager.RemoveModule(_scriptModule);
							}
						}
					}
				}
			}
			base.OnProjectItemChanging(newProjectItem);
		}
		#endregion

		#region OnProjectItemChanged()
		/// <summary>
		/// Invokes after the ProjectItem property value was changed.
		/// </summary>
		protected override void OnProjectItemChanged()
		{
			// The module is registered after the change, once ProjectItem is set, so the script
			// manager can be resolved from the new project.
			if (ProjectItem != null)
			{
				if (Owner.Owner is TaggedObjectPrimaryTreeNode)
				{
					var scriptManager = (TaggedObjectScriptManager)this.GetService(typeof(TaggedObjectScriptManager));
					if (scriptManager != null)
					{
						scriptManager.AddModule(_scriptModule);
					}
				}
			}
			base.OnProjectItemChanged();
		}
		#endregion
		#endregion

		#region IsOperationChanged(IWebSvcOperation operation)
		/// <summary>
		/// Determines whether a state of the operation is changed.
		/// </summary>
		/// <returns>Returns true if operation's info is changed; otherwise, return false.</returns>
		internal bool IsOperationChanged(IOperation operation)
		{
			Constraints.ParameterNotNull(operation, "operation");

			// NOTE: Compares count of parameters in the Operation.
			// An additional 3 parameters are used for internal processes of the operation. 
			// These additional parameters are hide in the Operation but they exists in tag. For this are removed from check.
			if (operation.Parameters.Count != this.AttributeDescriptors.Count - _serviceAttributeNames.Length)
			{
				return true;
			}

			// Parameters are matched by Name against attribute Name. Since counts are
			// already equal, any parameter name missing from the attributes means the signature
			// changed. Attributes with extra names are not detected if the count matches.
			var paramNames = from param in operation.Parameters select param.Name;
			var attrNames = from attr in this.AttributeDescriptors select attr.Name;

			return paramNames.Except(attrNames).Count() > 0;
		}
		#endregion

		#region OnPropertyChanged(string propertyName)
		// Invokes when property was changed.
		private void OnPropertyChanged(string propertyName)
		{
			Constraints.ParameterNotNullOrEmpty(propertyName, "propertyName");

			// The tag is marked dirty before handlers run, so listeners already see IsDirty as
			// true.
			this.IsDirty = true;
			if (this.PropertyChangedEventHandlerMap.CanInvoke(propertyName))
			{
				this.PropertyChangedEventHandlerMap.InvokeHandler(propertyName,
					this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region IArgumentHolder2
		/// <summary>
		/// Owner object. Gets the owner of this descriptor.
		/// </summary>
		[Browsable(false)]
		public object OwnerObject
		{
			get
			{
				return this.Owner;
			}
		}

		/// <summary>
		/// Context object. Gets an instance of <see cref="WebServiceTagDescriptor"/>.
		/// </summary>
		/// <remarks>Returns an instance of <see cref="WebServiceTagDescriptor"/>
		/// for which an <see cref="ArgumentEngine"/> was instanciated.</remarks>
		[Browsable(false)]
		public object Context
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// <see cref="Ralvatix.Tools.Scripting.ScriptModule"/> associated with this descriptor.
		/// </summary>
		[Browsable(false)]
		public ScriptModule ScriptModule
		{
			get
			{
				return _scriptModule;
			}
		}

		[Browsable(false)]
		public bool NoScriptInvoke
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the Name or FullName property of self TagDescriptor.
		/// </summary>
		public string GetPath(PathType type)
		{
			switch (type)
			{
				case PathType.Name:
					{
						return this.Name;
					}
				case PathType.Full:
					{
						return this.FullName;
					}
				default:
					{
						// Any path type other than Name or FullName yields an empty string, never
						// null.
						return string.Empty;
					}
			}
		}

		public object GetEventSourceInstance(string itemName)
		{
			return null;
		}

		/// <summary>
		/// Invokes when the property of <see cref="ScriptModule"/> was changed.
		/// </summary>
		/// <remarks>Cause call for <see cref="IsDirty"/> = true.</remarks>
		public void OnArgumentsChanged()
		{
			this.IsDirty = true;
		}

		public bool IsLibraryStatus()
		{
			return false;
		}
		#endregion

		#region Arguments
		/// <summary>
		/// Gets <see cref="Ralvatix.Tools.Scripting.Arguments.ArgumentEngine"/> of the module.
		/// </summary>
		[Browsable(false)]
		public IArgumentEngine ArgumentEngine
		{
			get
			{
				return _scriptModule.ArgumentEngine;
			}
		}
		#endregion

		#region IsRunScriptPropertyEnabled
		/// <summary>
		/// Returns True if "Run script" property will be visible and accessible in property grid
		/// </summary>
		[Browsable(false)]
		public bool IsRunScriptPropertyEnabled
		{
			get;
			private set;
		}
		#endregion

		#region IsUseWithPropertyGrid
		/// <summary>
		/// Returns True if the current object should be used with property grid.
		/// </summary>
		[Browsable(false)]
		public bool IsUseWithPropertyGrid
		{
			get;
			private set;
		}
		#endregion

		/// <summary>
		/// These names must not clash with operation parameter names, or Create adds duplicate
		/// attributes.
		/// </summary>
		internal const string IS_EXECUCING_ATTRIBUTE_NAME = "IsExecuting";
		internal const string IS_ERROR_ATTRIBUTE_NAME = "IsError";
		internal const string ERROR_ATTRIBUTE_NAME = "ErrorMessage";

		private const int VERSION = 1;
		private const string CALLOPERATIONASYNCHRONOUSLYPROPERTY_NAME = "CallOperationAsynchronously";

		private Guid _webSvcOperationId = default(Guid);
		private bool _callOperationAsynchronously;
		private readonly WebServiceTagScriptModule _scriptModule;

		private readonly string[] _serviceAttributeNames = new[] { IS_ERROR_ATTRIBUTE_NAME, IS_EXECUCING_ATTRIBUTE_NAME, ERROR_ATTRIBUTE_NAME };
	}
}
