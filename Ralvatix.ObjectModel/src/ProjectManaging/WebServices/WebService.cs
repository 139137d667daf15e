/*
 * Defines a web service project item that holds an id, a name, a list of endpoints and a script
 * module, and shows them in a property grid. It can be saved and loaded in two ways: through an
 * ISerializable formatter, or through the custom serializer. Both loading paths end in
 * OnDeserialization, which wraps the endpoint list in a collection and binds a script module to
 * this service. When the formatter loads the service, it subscribes to no other events until
 * Project.Opened fires. Dirty state combines the service's own flag with the flags of the script
 * module and the endpoints. CompileScript caches the compiled script assembly and hands out copies
 * of it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Permissions;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.ObjectModel.ProjectManaging.WebServices.Scripting;
using Ralvatix.ObjectModel.ProjectManaging.WebServices.Endpoints;
using Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ProjectManaging.WebServices
{
	[Serializable]
	[TypeConverter(typeof(WebServices.Editors.ReadonlyExpandablePropertiesConverter))]
	public class WebService : IWebService, INamed, IDirtyState, ISerializable, ICustomSerializable, IDeserializationCallback, INotifyPropertyChanged, IArgumentHolder3, IArgumentHolder, IReadOnlyState, IScriptModuleClient, IVisitable, ICloneable, INotifyWebEditorChanged, IDisposable
	{
		#region Fields
		/// <summary>
		/// Serialize writes this value first, and Deserialize checks it before reading anything
		/// else.
		/// </summary>
		private const int Version = 1;
		[NonSerialized]
		private WebServicesManager m_Owner;
		private Guid m_Id;
		private string m_Name;
		[NonSerialized]
		public bool m_IsDirty;
		[NonSerialized]
		private bool m_IsLoad;
		[NonSerialized]
		private bool m_IsScripEditorOpened;
		[NonSerialized]
		private byte[] m_ScriptBinaryAssembly;
		[NonSerialized]
		private WebServiceEndpointCollection m_EndPoints;
		/// <summary>
		/// The list that is actually persisted; EndPoints wraps this same list.
		/// </summary>
		private IList<WebServiceEndpoint> m_EndPointsList;
		private WebServiceScriptModule m_ScriptModule;

		#endregion

		#region Constructors
		public WebService(WebServicesManager owner)
			: this(owner, null)
		{
		}

		/// <summary>
		/// The owner is assigned while m_IsLoad is still false, so owner and project events are
		/// subscribed at once. OnDeserialization then creates the endpoint collection and a new,
		/// dirty script module.
		/// </summary>
		public WebService(WebServicesManager owner, string name)
		{
			Constraints.CheckNotNull(owner, "owner");

			// A null or empty name is replaced by a name the owner generates from the base name.
			// Either way the name has to pass the identifier check and the path-part check.
			string calcName = string.IsNullOrEmpty(name) ? owner.CreateServiceName(Strings.WebServiceBaseName) : name;
			Constraints.CheckNameForIdentifier(calcName, "Name");
			Constraints.CheckOPCPathPart(calcName, "Name");
			m_Name = calcName;
			m_IsLoad = false;
			Owner = owner;
			m_Id = Guid.NewGuid();
			m_ScriptModule = null;
			m_EndPointsList = new List<WebServiceEndpoint>();
			OnDeserialization(null);
			IsDirty = true;
		}

		/// <summary>
		/// Owner is not set here. OnDeserialization is left to the formatter callback, and event
		/// subscription waits until the project opens.
		/// </summary>
		protected WebService(SerializationInfo info, StreamingContext context)
		{
			Constraints.CheckNotNull(info, "info");

			m_IsLoad = true;
			m_Id = SerializationUtilities.GetValue<Guid>(info, "Id_Value");
			// A missing name falls back to a new GUID in "D" format, which is 36 characters with
			// hyphens.
			m_Name = SerializationUtilities.GetValueOrDefault<string>(info, "Name_Value", Guid.NewGuid().ToString("D"));
			m_EndPointsList = SerializationUtilities.GetValueOrDefault<IList<WebServiceEndpoint>>(info, "EndPointsList_Value", new List<WebServiceEndpoint>());
			if(SerializationUtilities.IsValueExists(info, "ScriptModule_Value"))
				m_ScriptModule = (WebServiceScriptModule)info.GetValue("ScriptModule_Value", typeof(ScriptModule));
			
			// Subscribes to a static event; OnProjectOpened removes this handler the first time it
			// runs.
			Project.Opened += OnProjectOpened;
		}

		/// <summary>
		/// Writes the same four keys that the formatter constructor reads.
		/// </summary>
		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Constraints.CheckNotNull(info, "info");

			info.AddValue("Id_Value", m_Id);
			info.AddValue("Name_Value", m_Name);
			info.AddValue("EndPointsList_Value", m_EndPointsList, typeof(IList<WebServiceEndpoint>));
			info.AddValue("ScriptModule_Value", m_ScriptModule, typeof(WebServiceScriptModule));
		}
		#endregion //Constructors

		#region ICustomSerializable Members
		/// <summary>
		/// The list must exist before Deserialize runs, because ReadCollection fills the list it is
		/// given. m_IsLoad stays false and Owner stays null.
		/// </summary>
		protected WebService(ICustomDeserializer deserializer)
		{
			m_EndPointsList = new List<WebServiceEndpoint>();
			Deserialize(deserializer);
			OnDeserialization(null);
		}

		public void Serialize(ICustomSerializer serializer)
		{
			Constraints.CheckNotNull(serializer, "serializer");

			// Deserialize reads the fields back in exactly this order: version, id, name,
			// endpoints, script module.
			serializer.Write(Version);
			CustomSerializerHelper.WriteGuid(serializer, m_Id);
			serializer.Write(m_Name);

			CustomSerializerHelper.WriteCollection<WebServiceEndpoint>(serializer, m_EndPointsList);
			CustomSerializerHelper.WriteObject(serializer, m_ScriptModule);
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			Constraints.CheckNotNull(deserializer, "deserializer");

			int version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, Version);
			m_Id = CustomSerializerHelper.ReadGuid(deserializer);
			m_Name = deserializer.ReadString();
			CustomSerializerHelper.ReadCollection<WebServiceEndpoint>(deserializer, m_EndPointsList);
			// If this read returns null, OnDeserialization supplies a new dirty module.
			m_ScriptModule = (WebServiceScriptModule)deserializer.ReadObject<WebServiceScriptModule>();
		}
		#endregion //ICustomSerializable Members

		#region IDeserializationCallback Members
		/// <summary>
		/// A loaded script module is rebound to this service and marked clean; a missing module is
		/// replaced by a new dirty one. Each call creates a new endpoint collection and subscribes
		/// to its editor event.
		/// </summary>
		public void OnDeserialization(object sender)
		{
			m_EndPoints = new WebServiceEndpointCollection(this, m_EndPointsList);
			if (m_ScriptModule != null)
			{
				m_ScriptModule.Client = this;
				m_ScriptModule.IsDirty = false;
			}
			else
			{
				m_ScriptModule = new WebServiceScriptModule(){Client = this, IsDirty = true};
			}
			// Forwards editor changes from the endpoints through OnWebEditorEndpointsChanged to
			// this service's own WebEditorChanged event.
			EndPoints.WebEditorChanged += OnWebEditorEndpointsChanged;
		}
		#endregion //IDeserializationCallback Members

		#region INotifyPropertyChanged Members
		[field: NonSerialized]
		[Browsable(false)]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// A rename marks the script module dirty, so the next CompileScript rebuilds the assembly.
		/// Every notification marks the service dirty.
		/// </summary>
		protected void NotifyPropertyChanged(string propertyName)
		{
			if(propertyName.Equals("Name"))
			{
				ScriptModule.IsDirty = true;
			}
			IsDirty = true;

			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		[field: NonSerialized]
		[Browsable(false)]
		public event PropertyChangedEventHandler IsReadOnlyChanged;

		protected void OnIsReadOnlyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(IsReadOnlyChanged != null)
				IsReadOnlyChanged(sender, e);
		}

		/// <summary>
		/// Loading is over once the project opens. m_IsLoad must be cleared before RegisterEvents
		/// runs, otherwise it would return without subscribing.
		/// </summary>
		private void OnProjectOpened(object sender, EventArgs e)
		{
			m_IsLoad = false;
			RegisterEvents();
			Project.Opened -= OnProjectOpened;
		}
		#endregion //INotifyPropertyChanged Members

		#region FullName Members
		[field: NonSerialized]
		[Browsable(false)]
		public event PropertyChangedEventHandler FullNameChanged;

		/// <summary>
		/// The event arguments carry the full name value itself, not a property name.
		/// </summary>
		protected void NotifyFullNameChanged()
		{
			if(FullNameChanged!= null)
				FullNameChanged(this, new PropertyChangedEventArgs(FullName));
		}

		/// <summary>
		/// Raised when the owner's owner or the project is renamed, since either change alters the
		/// FullName prefix.
		/// </summary>
		protected void OnOwnersNameChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyFullNameChanged();
		}
		#endregion //FullName Members

		#region IWebEditorEndpoint Members

		public void OnWebEditorEndpointsChanged(object sender, WebEditorChangedEventArgs args)
		{
			if(WebEditorChanged != null)
				WebEditorChanged(sender, args);
		}

		public void NotifyFromEditor(bool bCommitChanges)
		{
			OnWebEditorEndpointsChanged(this, new WebEditorChangedEventArgs(bCommitChanges));
		}
		#endregion //IWebEditorEndpoint Members

		#region IWebServiceInternal Members
		protected internal virtual void OnEndpointsCollectionChanging(WebServiceEndpoint item, CollectionChangeAction action)
		{
		}

		/// <summary>
		/// NotifyPropertyChanged marks the service dirty before subscribers hear about the change.
		/// </summary>
		protected internal virtual void OnEndpointsCollectionChanged(WebServiceEndpoint item, CollectionChangeAction action)
		{
			NotifyPropertyChanged("EndPoints");
			if(EndpointsCollectionChanged != null)
				EndpointsCollectionChanged(this, new CollectionChangeEventArgs(action, item));
		}

		protected internal virtual void OnEndpointsPropertyChanged(object item, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged("EndPoints");
		}
		#endregion //IWebServiceInternal Members

		#region IProjectItem Members
		[Browsable(false)]
		public WebServicesManager Owner
		{
			get
			{
				return m_Owner;
			}
			set
			{
				// Unsubscribes from the old owner chain before switching and subscribes through
				// the new one after, unless m_IsLoad suppresses both steps.
				if(m_Owner == value)
					return;

				if(m_Owner != null)
					UnregisterEvents();
				m_Owner = value;

				if(m_Owner != null)
					RegisterEvents();
			}
		}
		#endregion //IProjectItem Members

		#region IReadOnly Members
		private bool IsScripEditorOpened
		{
			get
			{
				// Asks the shell for a window bound to this service and caches the answer.
				m_IsScripEditorOpened = Shell.Instance.GetWnd(this) != null;
				return m_IsScripEditorOpened;
			}
		}

		[Browsable(false)]
		public virtual bool IsReadOnly
		{
			get
			{
				return Owner.IsReadOnly;
			}
		}
		#endregion //IReadOnly Members

		#region IUndoable Members
		[Browsable(false)]
		public UndoPolicy UndoPolicy
		{
			get
			{
				return Owner.UndoPolicy;
			}
		}
		#endregion //IUndoable Members

		#region IDirtyState Members
		[Browsable(false)]
		public bool IsDirty
		{
			get
			{
				// Clearing the flag resets the own flag and the endpoints but not the script
				// module, so a dirty module still keeps this getter true.
				if(m_ScriptModule.IsDirty || EndPoints.IsDirty)
					return true;

				return m_IsDirty;
			}
			set
			{
				m_IsDirty = value;
				if (!m_IsDirty)
					EndPoints.IsDirty = m_IsDirty;
			}
		}
		#endregion //IDirtyState Members

		#region WebService Members
		[Browsable(false)]
		public Guid Id
		{
			get
			{
				return m_Id;
			}
		}

		[LCategory("General")]
		[LDisplayName("WS_Name")]
		[LDescription("WS_Name_Description")]
		[SortIndex(0)]
		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				// The name is validated before the undo helper runs. The first delegate throws
				// when the owner already has the name; the second stores the value and raises both
				// the property and full-name notifications.
				if(value == m_Name)
					return;
				
				string _newName = value;
				Constraints.CheckNameForIdentifier(_newName, "Name");
				Constraints.CheckOPCPathPart(_newName, "Name");

				UndoRedoHelper.SetUndoProperty<string>("Name", FormatProperty(Strings.WS_Name), UndoPolicy, this, m_Name, _newName,
					 (() =>
					 {
						 if (Owner.ContainsServiceName(_newName))
							 throw new Exception(Strings.NameExists);
					 }), 
					 (string newValue) =>
						 {
							 m_Name = newValue;
							 NotifyPropertyChanged("Name");
							 NotifyFullNameChanged();
						 });
			}
		}

		[LCategory("General")]
		[LDisplayName("WS_FullName")]
		[LDescription("WS_FullName_Description")]
		[SortIndex(1)]
		public string FullName
		{
			get
			{
				// For example, an owner's owner named "Project1.Services" and a Name of "Svc" give
				// "Project1.Services.Svc".
				return Owner.Owner.FullName + "." + Name;
			}
		}

		[Browsable(false)]
		public bool IsVisibleName
		{
			get
			{
				return true;
			}
		}

		[Browsable(false)]
		public object OwnerObject
		{
			get
			{
				return this; // this - WebService
			}
		}

		/// <summary>
		/// Контекст применяется при построении выражений.   
		/// </summary>
		[Browsable(false)]
		public object Context
		{
			get
			{
				return this;
			}
		}

		[LCategory("General")]
		[LDisplayName("WS_Script")]
		[LDescription("WS_Script_Description")]
		[SortIndex(2)]
		[TypeConverter(typeof(Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors.WebServiceScriptModuleConverter))]
		[System.ComponentModel.Editor(typeof(Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors.WebServiceScriptModuleEditor), typeof(UITypeEditor))]		
		public ScriptModule ScriptModule
		{
			get
			{
				return m_ScriptModule;
			}
		}

		[Browsable(false)]
		public bool NoScriptInvoke
		{
			get
			{
				return false;
			}
		}

		[LCategory("General")]
		[LDisplayName("WS_EndPoints")]
		[LDescription("WS_EndPoints_Description")]
		[SortIndex(3)]
		public WebServiceEndpointCollection EndPoints
		{
			get
			{
				return m_EndPoints;
			}
		}

		[field: NonSerialized]
		[Browsable(false)]
		public event CollectionChangeEventHandler EndpointsCollectionChanged;

		[field: NonSerialized]
		[Browsable(false)]
		public event WebEditorChangedEventHandler WebEditorChanged;

		[Browsable(false)]
		public IArgumentEngine ArgumentEngine
		{
			get
			{
				return m_ScriptModule.ArgumentEngine;
			}
		}


		#endregion //WebService Members

		#region IArgumentHolder3 Members
		[Browsable(false)]
		public bool IsObjectBinderReadOnly
		{
			get
			{
				return true;
			}
		}

		[Browsable(false)]
		public bool IsRunScriptReadOnly
		{
			get
			{
				return false;
			}
		}

		[Browsable(false)]
		public bool IsArgumentPropertiesReadOnly
		{
			get
			{
				return true;
			}
		}
		#endregion //IArgumentHolder3 Members

		#region ICloneable Members
		public virtual object Clone()
		{
			// Setting Owner to null detaches the clone from any owner. The endpoint list is
			// deep-cloned, but m_EndPoints still points to this instance's collection until
			// OnDeserialization runs, as FullClone does.
			WebService newWebService = (WebService)MemberwiseClone();
			newWebService.Owner = null;

			newWebService.m_EndPointsList = ArrayUtilities.DeepClone(m_EndPointsList);

			//Clone events
			newWebService.PropertyChanged = null;
			newWebService.IsReadOnlyChanged = null;
			newWebService.FullNameChanged = null;
			newWebService.EndpointsCollectionChanged = null;
			newWebService.WebEditorChanged = null;

			if (m_ScriptModule != null)
			{
				// The cloned script module is rebound to the clone and marked clean, while the
				// clone itself is marked dirty.
				newWebService.m_ScriptModule = (WebServiceScriptModule)m_ScriptModule.Clone();
				newWebService.m_ScriptModule.Client = newWebService;
				newWebService.m_ScriptModule.IsDirty = false;
			}
			newWebService.IsDirty = true;
			return newWebService;
		}

		public object FullClone(WebServicesManager owner)
		{
			Constraints.ParameterNotNull(owner, "owner");

			// OnDeserialization rebuilds the endpoint collection around the cloned list, and
			// setting the owner subscribes its events.
			WebService ret = (WebService)Clone();
			ret.Owner = owner;
			ret.OnDeserialization(null);
			return ret;
		}
		#endregion //ICloneable Members

		#region IVisitable Members

		public virtual void AcceptVisitor(Visitor visitor)
		{
			// The visitor receives the script module when it goes to children and the owner
			// otherwise.
			visitor.Visit(this, visitor.IsGoChild() ? new object[] { ScriptModule } : new object[] { Owner });
		}
		#endregion //IVisitable Members		

		#region IReadOnlyState Members
		public virtual bool GetPropertyReadOnlyState(string propertyName)
		{
			return IsReadOnly;
		}
		#endregion //IReadOnlyState Members
		#region IScriptEnvironmentHolder Members
		public string GetPath(PathType type)
		{
			switch(type)
			{
				case PathType.Name:
					return Name;
				case PathType.Full:
					return FullName;
				// Any path type other than Name or Full yields an empty string.
				default:
					return string.Empty;
			}
		}
		#endregion //IScriptEnvironmentHolder Members

		#region IScriptEventClient Members
		public object GetEventSourceInstance(string itemName)
		{
			return null;
		}
		#endregion //IScriptEventClient Members

		#region IScriptModuleClient Members
		public void OnArgumentsChanged()
		{
			IsDirty = true;
		}
		#endregion //IScriptModuleClient Members

		#region ILibraryStatus Members
		public bool IsLibraryStatus()
		{
			return false;
		}
		#endregion //ILibraryStatus Members

		#region IDisposable Members

		public void Dispose()
		{
			UnregisterEvents();
			EndPoints.WebEditorChanged -= OnWebEditorEndpointsChanged;
		}
		#endregion //IDisposable Members

		/// <summary>
		/// Метод вызывается для возвращения массива байтов скомпилированной сборки полного набора 
		/// библиотек, средств и свойств скрипта, если последние успешно компилируются.
		/// Если компилирование неуспешно, возвращается null.
		/// </summary>
		/// <returns>Массив байтов. Или null, если компилирование неуспешно</returns>
		public byte[] CompileScript()
		{
			// The script is recompiled when an editor window is open, when the script is dirty, or
			// when nothing is cached; otherwise the cached bytes are used. IsScripEditorOpened is
			// evaluated first in the condition, so m_IsScripEditorOpened is current when it is
			// checked below.
			byte[] saveBinaryAssembly = m_ScriptBinaryAssembly;

			if ((IsScripEditorOpened) || (ScriptModule.IsDirty) ||
				(m_ScriptBinaryAssembly == null))
			{
				m_ScriptBinaryAssembly = null;

				// Создаем клон скрипта, проверяем его и считываем бинарную сборку
				WebServiceScriptModule cloneScript = (WebServiceScriptModule)ScriptModule.Clone();
				cloneScript.Client = this;
				IScriptChecker scriptChecker = cloneScript.CreateScriptChecker();

				// The cast depends on CreateScriptChecker returning a WebServiceScriptChecker for
				// this module type.
				WebServiceScriptChecker wsc = (WebServiceScriptChecker)scriptChecker;
				byte[] memScripBinary = wsc.BuildBinaryAssembly();
				saveBinaryAssembly = memScripBinary;

				// While an editor is open or the script is dirty, the result is returned but the
				// cache stays null, so the next call compiles again.
				if (!m_IsScripEditorOpened && (!ScriptModule.IsDirty))
				{
					m_ScriptBinaryAssembly = memScripBinary;
				}
			}

			if(saveBinaryAssembly == null)
				return null;

			// Callers get a copy, so changes they make cannot alter the cached assembly.
			byte[] scriptBinaryAssembly = new byte[saveBinaryAssembly.Length];
			saveBinaryAssembly.CopyTo(scriptBinaryAssembly, 0);

			return scriptBinaryAssembly;
		}

		#region Public Methods

		public string CreateEndpointName(string baseName)
		{
			return EndPoints.CreateName(baseName);
		}

		public bool ContainsEndpointName(string name)
		{
			return EndPoints.ContainsName(name);
		}
		#endregion //Public Methods

		#region Private Methods
		private string FormatProperty(string propertyname)
		{
			// Builds the undo description by inserting the property's display name into the
			// WSRight resource string.
			return StringUtilities.FormatString(Strings.WSRight, propertyname);
		}

		/// <summary>
		/// Does nothing during formatter loading. Otherwise it subscribes to name changes of the
		/// owner's owner and of the current project, and to the project's read-only changes.
		/// </summary>
		private void RegisterEvents()
		{
			if(m_IsLoad)
				return;

			if(Owner != null && Owner.Owner != null)
				Owner.Owner.NameChanged += OnOwnersNameChanged;

			Project currentProject = Project.Instance;
			if(currentProject != null)
			{
				currentProject.NameChanged += OnOwnersNameChanged;
				currentProject.IsReadOnlyChanged += OnIsReadOnlyChanged;
			}
		}

		/// <summary>
		/// Mirrors RegisterEvents and removes the same handlers, with the same skip while loading.
		/// </summary>
		private void UnregisterEvents()
		{
			if (m_IsLoad)
				return;

			if(Owner != null && Owner.Owner != null)
				Owner.Owner.NameChanged -= OnOwnersNameChanged;

			Project currentProject = Project.Instance;
			if(currentProject != null)
			{
				currentProject.NameChanged -= OnOwnersNameChanged;
				currentProject.IsReadOnlyChanged -= OnIsReadOnlyChanged;
			}
		}
		#endregion
	}
}
