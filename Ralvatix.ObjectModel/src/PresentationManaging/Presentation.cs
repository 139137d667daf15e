using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Ralvatix.ObjectModel.DataSources;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.PresentationManaging.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Resources;
using System.ComponentModel;
using Ralvatix.ObjectModel.DataSources.ScriptDataSource;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.InterfaceProvider.Interfaces;

namespace Ralvatix.ObjectModel.PresentationManaging
{
  /// <summary>
  /// Provides base class for all presentation descending objects.
  /// </summary>
  [ValidParent(typeof(TaggedObject))]
  [Serializable]
  public abstract class Presentation : ProjectItemBoundObject, IPresentation, ICustomSerializable
  {
    private string m_name;
    private bool m_isLibrary;
    private SecurityObjectCollection m_typesSecurityObjects;
    private PresentationDataSourcesCollection m_dataSources;
    private List<DataSourceDescriptor> m_dataSourcesList;
    private PresentationParameterDescriptorsCollection m_parameterDescriptors;
    private List<IParameterDescriptor> m_parametersList;
    private DataSourceScriptAssembly m_scriptAssembly;
    private const int Version = 3;

    /// <summary>
    /// Initializes a new instance of the <see cref="Presentation"/> class.
    /// </summary>
    /// <param name="name">The display name of a new object.</param>
    protected Presentation(string name)
    {
      Constraints.ParameterNotNullOrEmpty(name, "name");

      m_name = name;
      m_typesSecurityObjects = new SecurityObjectCollection();
      m_dataSourcesList = new List<DataSourceDescriptor>();
      m_dataSources = new PresentationDataSourcesCollection(this, m_dataSourcesList);
      m_parametersList = new List<IParameterDescriptor>();
      m_parameterDescriptors = new PresentationParameterDescriptorsCollection(this, m_parametersList);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Presentation"/> class.
    /// </summary>
    /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
    /// <param name="context">The destination for this serialization.</param>
    protected Presentation(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      // The base constructor has already used info by this point, so this check runs after
      // base-class reading.
      if (info == null)
      {
        throw new ArgumentNullException("info", Strings.ArgumentNull);
      }

      // Read saved data.
      m_name = info.GetString(NameProperty);
      // Each optional value falls back to an empty collection when missing, so data saved without
      // it still loads and later code never sees null.
      if (SerializationUtilities.IsValueExists("typesSecurityObjects", info))
      {
        m_typesSecurityObjects = (SecurityObjectCollection)info.GetValue("typesSecurityObjects", typeof(SecurityObjectCollection));
      }
      else
      {
        m_typesSecurityObjects = new SecurityObjectCollection();
      }
      if (SerializationUtilities.IsValueExists("DataSourcesList", info))
      {
        // The list field is still null while this constructor runs, so GetType() here would throw;
        // the type passed must be the list's declared type instead.
        m_dataSourcesList = (List<DataSourceDescriptor>)info.GetValue("DataSourcesList", typeof(List<DataSourceDescriptor>));
      }
      else
      {
        m_dataSourcesList = new List<DataSourceDescriptor>();
      }
      if (SerializationUtilities.IsValueExists("ParametersList", info))
      {
        m_parametersList = (List<IParameterDescriptor>)info.GetValue("ParametersList", typeof(List<IParameterDescriptor>));
      }
      else
      {
        m_parametersList = new List<IParameterDescriptor>();
      }
      // Older saves carry no script assembly; the field then stays null and
      // DataSourcesScriptAssembly creates one on demand.
      if (SerializationUtilities.IsValueExists("DataSourcesScriptAssembly", info))
      {
        m_scriptAssembly = (DataSourceScriptAssembly)info.GetValue("DataSourcesScriptAssembly", typeof(DataSourceScriptAssembly));
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Presentation"/> class.
    /// </summary>
    /// <param name="deserializer">Deserializer for reading serialized object data.</param>
    protected Presentation(ICustomDeserializer deserializer) : base(deserializer)
    {
      // The custom stream starts with the format version written by Serialize; CheckVersion
      // rejects versions this reader does not know.
      int version = deserializer.ReadInt32();
      Constraints.CheckVersion(version, Version);
      m_name = deserializer.ReadString();
      m_typesSecurityObjects = new SecurityObjectCollection();
      CustomSerializerHelper.ReadObject(deserializer, m_typesSecurityObjects);
      // Version 1 streams carry no data source or parameter lists, so both start empty and the
      // stream position is not advanced for them.
      if (version > 1)
      {
        m_dataSourcesList = new List<DataSourceDescriptor>();
        CustomSerializerHelper.ReadCollection<DataSourceDescriptor>(deserializer, m_dataSourcesList);
        m_parametersList = new List<IParameterDescriptor>();
        CustomSerializerHelper.ReadCollection<IParameterDescriptor>(deserializer, m_parametersList);
      }
      else
      {
        m_dataSourcesList = new List<DataSourceDescriptor>();
        m_parametersList = new List<IParameterDescriptor>();
      }

      // Only the current format writes the script-assembly flag, so for version 2 nothing more is
      // read and the assembly stays null.
      if (version==Version)
      {
        // Serialize writes a boolean first telling whether a script assembly follows; reading must
        // consume it in the same order.
        if (deserializer.ReadBoolean())
        {
          m_scriptAssembly = deserializer.ReadRegisteregObject<DataSourceScriptAssembly>();
        }
      }
    }

    /// <summary>
    /// Gets or sets whether the object is L2 library object.
    /// </summary>
    [LDisplayName("IsLibrary")]
    [LCategory("Basic")]
    [LDescription("Presentation_is_library")]
    public bool IsLibrary
    {
      get { return m_isLibrary; }

      set
      {
        // A library presentation reports read-only, yet must still be switchable back; only
        // objects read-only for other reasons are refused here.
        if (IsReadOnly && (!m_isLibrary))
        {
          throw new InvalidOperationException(Strings.NotSupported_ReadOnly);
        }

        // Check preconditions.
        if (ProjectItem == null)
        {
          throw new NotSupportedException(Strings.ProjectItem_must_be);
        }

        // Check whether mode setting to "true" allowed.
        if (value && (!UndoManager.Instance.IsInOperation) && Owner != null)
        {
          // Check operation preconditions.
          TaggedObject objectWithLibraryTree = (TaggedObject)Owner;
          if ((!objectWithLibraryTree.IsLibrarySupported) || objectWithLibraryTree.LibraryPartLocator == null)
          {
            throw new NotSupportedException(Strings.Library_mode_not_supported) { HelpLink = HelpUtilities.MakeUrl("Presentations", "LibrarianProperty") };
          }

          // Find library item.
          var libraryItemTreeNode = (TaggedObjectHolderTreeNode)objectWithLibraryTree.LibraryPartLocator.Find(Owner.Owner);
          if (libraryItemTreeNode == null)
          {
            throw new ItemNotFoundException(string.Format(CultureInfo.InvariantCulture, Strings.Library_part_not_found, objectWithLibraryTree.LibraryPartLocator.GetHintPath(Owner.Owner)));
          }
          // Compare with library model.
          if (libraryItemTreeNode.StoredObject == null)
          {
            throw new NotSupportedException(Strings.Library_mode_not_supported) { HelpLink = HelpUtilities.MakeUrl("Presentations", "LibrarianProperty") };
          }
          else if (libraryItemTreeNode.StoredObject.Presentations[Name] == null)
          {
            throw new NotSupportedException(Strings.Library_mode_not_supported) { HelpLink = HelpUtilities.MakeUrl("Presentations", "LibrarianProperty") };
          }
        }

        // A value equal to the current one is ignored inside ChangeIsLibrary, so setting false on
        // a non-library object does nothing.
        ChangeIsLibrary(value);
      }
    }

    /// <summary>
    /// Gets or sets whether the object is read-only.
    /// </summary>
    /// <value><b>True</b> if object is marked as library part or <see cref="Object.IsReadOnly"/> returns true, otherwise <b>false.</b></value>
    [LDisplayName("IsReadOnly")]
    [LCategory("Basic")]
    [LDescription("Presentation_is_readonly")]
    public override bool IsReadOnly
    {
      get
      {
        // Library presentations are always read-only, whatever the base state says.
        if (m_isLibrary)
        {
          return true;
        }
        else
        {
          return base.IsReadOnly;
        }
      }
    }

    #region IPresentation Members

    /// <summary>
    /// Gets or sets the collection of data sources.
    /// </summary>
    [LDisplayName("DataSourcesCollection")]
    [LCategory("Data")]
    [LDescription("DataSourcesCollection_description")]
    [Editor(typeof(DataSourcesCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [SortIndex(0)]
    [UniqueMember]
    public IDataSourceDescriptorsCollection DataSourceDescriptors
    {
      get { return m_dataSources; }
      internal set 
      {
        // Copies the incoming items so later changes to the caller's sequence do not affect this
        // presentation.
        m_dataSourcesList = new List<DataSourceDescriptor>(value); 
        // With no data sources left, the compiled script has nothing to serve and is dropped;
        // otherwise its modules are cleared so they are rebuilt for the new set.
        if (m_dataSourcesList.Count <1) {m_scriptAssembly = null;}
        if (m_scriptAssembly != null)  {m_scriptAssembly.RemoveModules();}
        // The wrapper is recreated around the new list because the old wrapper still holds the
        // previous list.
        m_dataSources = new PresentationDataSourcesCollection(this, m_dataSourcesList);

        IsDirty = true;

        EventHandler handler = DataSourceDescriptorsChanged;
        if (handler != null)
        {
          handler(this, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Represents the method that will handle <see cref="DataSourceDescriptorsChanged"/> event.
    /// </summary>
    public event EventHandler DataSourceDescriptorsChanged;

    /// <summary>
    /// Represents the method that will handle <see cref="ParametersDescriptorsChanged"/> event.
    /// </summary>
    public event EventHandler ParametersDescriptorsChanged;

    /// <summary>
    /// Creates data source using specified descriptor for this presentation.
    /// </summary>
    /// <param name="dataSourceDescriptor">Data source descriptor to create data source.</param>
    /// <param name="dataRuntimeProvider">Data runtime provider.</param>
    /// <returns>New data source instance.</returns>
    public DataSource CreateDataSource(DataSourceDescriptor dataSourceDescriptor, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
    {
      return dataSourceDescriptor.CreateDataSource(dataRuntimeProvider);
    }
    /// <summary>
    /// Returns data runtime provider for this presentation if applicable.
    /// </summary>
    /// <returns>Data runtime provider for this presentation.</returns>
    public virtual IDataSourcesAndParametersRuntimeProvider GetRuntimeProvider()
    {
      return null;
    }
    /// <summary>
    /// Used for advising data provider about created data sources.
    /// </summary>
    public virtual void AdviceToDataProvider()
    {

    }

    /// <summary>
    /// Gets or sets the collection of parameters.
    /// </summary>
    [LDisplayName("Parameters")]
    [LCategory("Data")]
    [LDescription("ParametersDescription")]
    [Editor(typeof(ParametersCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [SortIndex(1)]
    [UniqueMember]
    public IParameterDescriptorsCollection ParameterDescriptors
    {
      get { return m_parameterDescriptors; }

      internal set
      {
        // Copies the incoming items and rebuilds the wrapper around the new list, as the old
        // wrapper still points at the previous one.
        m_parametersList = new List<IParameterDescriptor>(value);
        m_parameterDescriptors = new PresentationParameterDescriptorsCollection(this, m_parametersList);

        IsDirty = true;

        EventHandler handler = ParametersDescriptorsChanged;
        if (handler != null)
        {
          handler(this, EventArgs.Empty);
        }
      }
    }


    /// <summary>
    /// Gets whether the object's state has been modified since the last time 
    /// the flag <see cref="IsDirty"/> was set to <b>false</b>, or since the object was loaded from persistence storage.
    /// </summary>
    public override bool IsDirty
    {
      get 
      {
        // The presentation counts as modified when the base state, the script assembly, either
        // collection or any single item in them is dirty.
        if (!(base.IsDirty || //base dirty
              (m_scriptAssembly!=null && m_scriptAssembly.IsDirty) ||// script assembly dirty
              m_dataSources.IsDirty || //data sources collection dirty
              Array.Exists(m_dataSources.ToArray(), item=>(item.IsDirty)) || //some of data sources dirty
              m_parameterDescriptors.IsDirty || //parameters collection dirty
              Array.Exists(m_parameterDescriptors.ToArray(), item => (item.IsDirty)) //some of parameters dirty
              )) {return false;} 
        else {return true;}
      }
    }

    
    /// <summary>
    /// Called when a collection of data sources is changing.
    /// </summary>
    /// <param name="source">Data source descriptors that changing in the collection.</param>
    /// <param name="action">A value indicating how the collection changing.</param>
    protected internal virtual void OnDataSourcesChanging(DataSourceDescriptor source, CollectionChangeAction action)
    {

    }

    /// <summary>
    /// Called when a collection of data sources had been changed.
    /// </summary>
    /// <param name="source">Data source descriptors that changed in the collection.</param>
    /// <param name="action">A value indicating how the collection changed.</param>
    protected internal virtual void OnDataSourcesChanged(DataSourceDescriptor source, CollectionChangeAction action)
    {
      
    }

    /// <summary>
    /// Called when parameter descriptor is changing.
    /// </summary>
    /// <param name="parameterDescriptor">Parameter descriptor that changing in the collection.</param>
    /// <param name="action">A value indicating how the collection changing.</param>
    public void OnArgumentsChanging(IParameterDescriptor parameterDescriptor, CollectionChangeAction action)
    {

    }

    /// <summary>
    /// Called when parameter descriptor had been changed.
    /// </summary>
    /// <param name="parameterDescriptor">Parameter descriptor that changed in the collection.</param>
    /// <param name="action">A value indicating how the collection changed.</param>
    public void OnArgumentsChanged(IParameterDescriptor parameterDescriptor, CollectionChangeAction action)
    {

    }

    #endregion

    /// <summary>
    /// Resets all data sources <see cref="IDirtyState.IsDirty"/> state to false recursively.
    /// </summary>
    /// <seealso cref="IDirtyState.IsDirty"/>
    protected override void ResetDirtyRecursive()
    {
      base.ResetDirtyRecursive();
      // The script assembly keeps its own dirty flag outside the base recursion, so it is cleared
      // here separately.
      if (m_scriptAssembly!=null)
      {
        m_scriptAssembly.IsDirty = false;
      }
    }

    /// <inheritdoc/>
    protected override void OnDesignModeChanged()
    {
      base.OnDesignModeChanged();
      
      if (m_scriptAssembly==null)
      {
        return;
      }

      // Entering design mode stops a running script; leaving it compiles if needed and runs only
      // when compilation succeeded.
      if (IsDesignMode)
      {
        if (m_scriptAssembly.IsRunning)
        {
          m_scriptAssembly.Stop();
        }
      }
      else
      {
        if (!m_scriptAssembly.IsCompiled)
        {
          m_scriptAssembly.Compile();
        }
        if(!m_scriptAssembly.IsRunning && m_scriptAssembly.IsCompiled)
        {
          m_scriptAssembly.Run();
        }
      }
    }

    
    #region Cloneable Members

    /// <summary>
    /// Creates a new <see cref="Object"/> that is a copy of the current instance with the specified context.
    /// </summary>
    /// <param name="context">The purpose of cloning the object.</param>
    /// <returns>A new object that is a copy of this instance.</returns>
    protected internal virtual Presentation CloneWithContext(CloneContext context)
    {
      // The shallow clone shares fields with the source, so each owned part is replaced below with
      // its own copy.
      Presentation clone = (Presentation)base.Clone();
      clone.m_typesSecurityObjects =  (SecurityObjectCollection)m_typesSecurityObjects.Clone();
      // Event subscribers of the source must not receive events raised by the clone.
      clone.ProtectionChanged = null;
      clone.DataSourceDescriptorsChanged = null;
      clone.ParametersDescriptorsChanged = null;
      
      if (m_scriptAssembly != null)
      {
        clone.m_scriptAssembly = (DataSourceScriptAssembly)m_scriptAssembly.Clone();
      }

      clone.m_dataSourcesList = ArrayUtilities.DeepClone(m_dataSourcesList);
      // New wrappers are bound to the clone as owner; reusing the source wrappers would report
      // changes to the original.
      clone.m_dataSources= new PresentationDataSourcesCollection(clone, clone.m_dataSourcesList);

      clone.m_parametersList = ArrayUtilities.DeepClone(m_parametersList);
      clone.m_parameterDescriptors = new PresentationParameterDescriptorsCollection(clone, clone.m_parametersList);

      // A plain clone is never a library object; a clone made for a library part is one and starts
      // unmodified, including its script assembly.
      if (context == CloneContext.Empty)
      {
        clone.m_isLibrary=false;
      }
      else if (context == CloneContext.AssignLibraryPart)
      {
        clone.m_isLibrary = true;
        clone.IsDirty = false;
        if (clone.m_scriptAssembly != null)
        {
          clone.m_scriptAssembly.IsDirty = false;
        }
      }

      return clone;
    }

    /// <summary>
    /// Converts object to library object.
    /// </summary>
    /// <param name="prototype">Object for converting.</param>
    /// <param name="targetProjectItem">Target library part.</param>
    protected internal virtual void ConvertToLibraryObject(Presentation prototype, IProjectItem targetProjectItem)
    {
    }
    #endregion

    internal void ChangeIsLibrary(bool isLibrary)
    {
      // Nothing is recorded or raised when the value does not change, which keeps undo history
      // free of no-op entries.
      if (m_isLibrary == isLibrary)
      {
        return;
      }
      OnIsLibraryChanging(isLibrary);

      // Begin transaction.
      object transaction = null;
      if (UndoPolicy.CanUndo())
      {
        // The undo command stores the old value so undo can restore it through the IsLibrary
        // property.
        transaction = UndoPolicy.BeginTransaction(new SimpleUndoCommandWithChangeMethod(
          string.Format(CultureInfo.InvariantCulture, Strings.Presentation_is_library_changed, Name),
          this, 
          IsLibraryProperty, 
          m_isLibrary));
      }

      // Change state.
      try
      {
        m_isLibrary = isLibrary;
        IsDirty = true;
        OnIsLibraryChanged();
      }
      catch
      {
        // A failure in change handlers rolls back the open transaction and rethrows; note the
        // field itself has already been changed by then.
        if (transaction != null)
        {
          UndoPolicy.RollbackTransaction(transaction);
        }
        throw;
      }

      // End transaction.
      if (transaction != null)
      {
        UndoPolicy.CommitTransaction(transaction);
      }
    }

    /// <summary>
    /// Called after shallow clone, copying of non-referent fields, osolete handlers and checked items,
    /// deep cloning of owned objects, copying of referenced objects.
    /// </summary>
    protected internal virtual void OnReloading()
    {

    }

    /// <summary>
    /// Saves additional data into provided dictionary.
    /// </summary>
    /// <param name="data">Dictionary of data.</param>
    protected internal virtual void SaveAdditionalData(Dictionary<Guid, Object> data)
    {

    }

    /// <summary>
    /// Updates additional data from provided dictionary.
    /// </summary>
    /// <param name="data">Dictionary of data.</param>
    protected internal virtual void UpdateFromAdditionalData(Dictionary<Guid, Object> data)
    {

    }

    #region ISerializable Members

    /// <summary>
    /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
    /// </summary>
    /// <param name="info"><see cref="SerializationInfo"/> to populate with data.</param>
    /// <param name="context">Destination for this serialization.</param>
    /// <exception cref="System.ArgumentNullException"><b>info</b> is null.</exception>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      Constraints.CheckNotNull(info, "info");

      // Save base data.
      base.GetObjectData(info, context);

      // Save specific data.
      info.AddValue(NameProperty, m_name);
      info.AddValue("typesSecurityObjects", m_typesSecurityObjects);
      info.AddValue("DataSourcesList", m_dataSourcesList, m_dataSourcesList.GetType());
      info.AddValue("ParametersList", m_parametersList, m_parametersList.GetType());
      // An uncompiled script assembly is compiled before saving so the stored assembly holds
      // compiled state.
      if (m_scriptAssembly != null)
      {
        if (!m_scriptAssembly.IsCompiled)
        {
          m_scriptAssembly.Compile(false, false);
        }
      }
      // Stored even when null; the reading constructor tolerates both a null value and a missing
      // entry.
      info.AddValue("DataSourcesScriptAssembly", m_scriptAssembly);
    }

    #endregion

    #region ICloneable Members

    /// <summary>
    /// Creates a new <see cref="Object"/> that is a copy of the current instance.
    /// </summary>
    /// <returns>A new object that is a copy of this instance.</returns>
    public override object Clone()
    {
      return CloneWithContext(CloneContext.Empty);
    }

    #endregion

    #region INamed Members

    /// <summary>
    /// Gets or sets the unique display name of an object in accordance with a naming scheme of the owner collection.
    /// </summary>
    /// <value>A display name for the object.</value>
    /// <exception cref="InvalidOperationException">Object is read-only.</exception>
    /// <exception cref="NameAlreadyExistsException">A name already exists in the naming scheme.</exception>
    /// <exception cref="OpcPathPartInvalidException">A name contains nor valid characters.</exception>
    [LDisplayName("Name")]
    [LCategory("Basic")]
    [LDescription("Presentation_name")]
    [UniqueMember]
    public virtual string Name
    {
      get
      {
        return m_name;
      }
      set
      {
        // Read-only and name-format checks run before the equality test, so an invalid value is
        // rejected even if unchanged.
        Constraints.CheckNotIsReadOnly(IsReadOnly);
        Constraints.CheckOPCPathPart(value, NameProperty);
        if (m_name.Equals(value))
        {
          return;
        }

        // Check name uniqueness.
        Constraints.CheckNameNotExist(value, Owner != null ? ((ITaggedObject)Owner).Presentations : null, NameProperty);

        // Change name.
        string oldName = m_name;
        // The transaction is null when undo is not recorded; the name is still changed, only no
        // commit is made.
        using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, StringUtilities.Format(Strings.Presentation_name_changed, m_name), this, NameProperty, m_name))
        {
          m_name = value;
          OnNameChanged(oldName);
          if (transaction != null)
          {
            transaction.Commit();
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the event that occurs after display name changed.
    /// </summary>
    /// <remarks><note type="implement">Raise event <see cref="INamed.NameChanged"/> from <see cref="OnNameChanged"/>.</note></remarks>
    [Browsable(false)]
    public event PropertyChangedEventHandler NameChanged
    {
      add
      {
        PropertyChangedEventHandlerMap.AddHandler(NameProperty, value);
      }
      remove
      {
        PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, NameProperty, value);
      }
    }

    /// <summary>
    /// Gets whether the object's name is allowed to be visible.
    /// </summary>
    /// <value><b>True</b> if the object's name is allowed to be visible.</value>
    [Browsable(false)]
    public bool IsVisibleName
    {
      get
      {
        return true;
      }
    }
    #endregion

    #region IPresentation Members

    /// <summary>
    /// Creates the control that displays this presentation.
    /// </summary>
    /// <param name="window">The window hosting the control.</param>
    /// <returns>A new presentation control.</returns>
    public abstract IPresentationControl CreateControl(IWnd window);

    /// <summary>
    /// Gets the prefered size for associated control.
    /// </summary>
    [Browsable(false)]
    public virtual System.Drawing.Size PreferedSize
    {
      get { return System.Drawing.Size.Empty; }
    }

    /// <summary>
    /// Checks whether the presentation control is suitable for this presentation.
    /// </summary>
    /// <param name="control">Presentation control instance.</param>
    /// <returns><b>True</b> if presentation control is suitable for this presentation.</returns>
    public virtual bool IsValidControl(IPresentationControl control)
    {
      return false;
    }

    /// <summary>
    /// Enforces the control to adopt the size.
    /// </summary>
    /// <param name="size">The size.</param>
    public virtual void EnforceSize(System.Drawing.Size size)
    {
    }

    /// <summary>
    /// Gets the full name of this <see cref="Presentation"/> object.
    /// </summary>
    [Browsable(false)]
    public virtual string FullName
    {
      get
      {
        if (Owner!=null)
        {
          // The owner is expected to implement INamed; the full name is the owner's full name and
          // this name joined by a dot.
          return ((INamed)Owner).FullName+"."+Name;
        }
        return Name;
      }
    }

    /// <summary>
    /// Gets or sets types security objects.
    /// </summary>
    [Browsable(false)]
    public SecurityObjectCollection SecurityObjects
    {
      get
      {
        return m_typesSecurityObjects;
      }
      set
      {
        using (Transaction transaction = PropertyCommand<SecurityObjectCollection>.CreateTransaction(UndoPolicy.Current, Strings.SecuritySettingsChanged,
          this, "SecurityObjects", m_typesSecurityObjects))
        {
          // Protection depends only on whether the collection has entries, so the event fires only
          // when that changes between empty and non-empty.
          bool oldIsProtected = IsProtected;
          m_typesSecurityObjects = value;
          if (oldIsProtected != IsProtected)
          {
            OnProtectionChanged();
          }
          IsDirty = true;

          if (transaction != null)
          {
            transaction.Commit();
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets whether "Not allowed" message should be shown for protected presentations.
    /// </summary>
    [Browsable(false)]
    public bool ShowUnallowedMessage
    {
      get; set;
    }

    private void OnProtectionChanged()
    {
      EventHandler handler = ProtectionChanged;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }
    /// <summary>
    /// Allowes the restricted set of types this presentation has to be constructed from.
    /// </summary>
    /// <returns>Array of types where securing is allowed.</returns>
    public virtual Type[] GetChildTypes()
    {
      return ProtectedTypesMap.Instance.GetChildTypes(GetType());
    }

    /// <summary>
    /// Resets security settings for child objects.
    /// </summary>
    public virtual void ResetChildSecurityObjects()
    {
    }

    /// <summary>
    /// Represents the method that will handle <see cref="ProtectionChanged"/> event.
    /// </summary>
    [field: NonSerialized]
    public event EventHandler ProtectionChanged;
    /// <summary>
    /// Gets a value indicating whether the object is protected.
    /// </summary>
    /// <remarks><note type="implement">Raise <b>PropertyChanged</b> event in OnProtectionChanged when IsProtected property changed. </note></remarks>
    [Browsable(false)]
    public bool IsProtected
    {
      get
      {
        // Any security entry at all marks the presentation protected; an empty collection means
        // unprotected.
        return (m_typesSecurityObjects.Count > 0);
      }
    }

    /// <summary>
    /// Gets the script assembly of this presentation's data sources.
    /// </summary>
    [Browsable(false)]
    internal DataSourceScriptAssembly DataSourcesScriptAssembly
    {
      get
      {
        // Created lazily on first access, so reading this property makes a null script assembly
        // non-null.
        return ((m_scriptAssembly == null) ? m_scriptAssembly = new DataSourceScriptAssembly() : m_scriptAssembly);
      }
    }

    #endregion

    /// <summary>
    /// Gets the property read-only for design-time setting.
    /// </summary>
    /// <param name="propertyName">The name of a property.</param>
    /// <returns><b>True</b> if property must be readonly, otherwise <b>false</b>.</returns>
    public override bool GetPropertyReadOnlyState(string propertyName)
    {
      Constraints.CheckNotNull(propertyName, "propertyName");
      // property name of the library part is readonly
      if ((Owner!=null)&&(Owner.IsReadOnly))
      {
        return true;
      }
      // property IsLibrary is not readonly
      if (propertyName.Equals(IsLibraryProperty) && m_isLibrary)
      {
        return false;
      }
      return base.GetPropertyReadOnlyState(propertyName);
    }

    #region ICustomSerializable Members

    /// <summary>
    /// Serializes object.
    /// </summary>
    /// <param name="serializer">Serializer.</param>
    public virtual void Serialize(ICustomSerializer serializer)
    {
      // The write order must match the reading constructor: version, name, security, data sources,
      // parameters, presence flag, then the assembly.
      serializer.Write(Version);
      serializer.Write(m_name);
      CustomSerializerHelper.WriteObject(serializer, m_typesSecurityObjects);
      CustomSerializerHelper.WriteCollection<DataSourceDescriptor>(serializer, m_dataSourcesList);
      CustomSerializerHelper.WriteCollection<IParameterDescriptor>(serializer, m_parametersList);
      serializer.Write(m_scriptAssembly!=null);
      if (m_scriptAssembly != null)
      {
        if (!m_scriptAssembly.IsCompiled)
        {
          m_scriptAssembly.Compile(false, false);
        }
        serializer.Write(m_scriptAssembly);
      }
    }

    /// <summary>
    /// Deserializes object.
    /// </summary>
    /// <param name="deserializer">Deserializer.</param>
    /// <exception cref="NotSupportedException">Invalid operation.</exception>
    public void Deserialize(ICustomDeserializer deserializer)
    {
      // Loading goes through the deserializing constructor; this method is not used for reading.
      throw new NotSupportedException();
    }
    #endregion

    #region Physically load members

    /// <inheritdoc/>
    protected override void OnCompleteLoading(SerializationType loadingType)
    {
      // Collection wrappers are not part of the saved data, so they are rebuilt here around the
      // loaded lists before the base finishes loading.
      m_dataSources = new PresentationDataSourcesCollection(this, m_dataSourcesList);
      m_parameterDescriptors = new PresentationParameterDescriptorsCollection(this, m_parametersList);
      if (m_scriptAssembly != null)
      {
        // A freshly loaded script assembly must not report changes, or the presentation would
        // appear modified right after loading.
        m_scriptAssembly.IsDirty = false;
      }

      base.OnCompleteLoading(loadingType);
    }
    #endregion

    #region OnChanged members

    
    
    /// <summary>
    /// Called after the value of the name was changed.
    /// </summary>
    /// <param name="oldName">Old object name.</param>
    protected virtual void OnNameChanged(string oldName)
    {
      IsDirty = true;

      if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, NameProperty))
      {
        PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, NameProperty, this, new NameChangedEventArgs(NameProperty, oldName));
      }
    }

    /// <summary>
    /// Name of the <see cref="Name"/> property.
    /// </summary>
    public const string NameProperty = "Name";
    /// <summary>
    /// Name of the <see cref="IsLibrary"/> property.
    /// </summary>
    public const string IsLibraryProperty = "IsLibrary";
    public const string OpenPresentation = "OpenPresentation";

    /// <summary>
    /// Called before the value of the <see cref="IsLibrary"/> is changing.
    /// </summary>
    protected virtual void OnIsLibraryChanging(bool library)
    {
    }

    /// <summary>
    /// Called after the value of the <see cref="IsLibrary"/> was changed.
    /// </summary>
    protected virtual void OnIsLibraryChanged()
    {
      if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, IsLibraryProperty))
      {
        PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, IsLibraryProperty, this, new PropertyChangedEventArgs(IsLibraryProperty));
      }

      // Changing IsLibrary also changes IsReadOnly, so both notifications are raised.
      OnIsReadOnlyChanged();
    }

    #endregion

    /// <summary>
    /// Called when the Owner property changed.
    /// </summary>
    protected override void OnOwnerChanged()
    {
      if (Owner == null)
      {
        // A presentation removed from its owner cannot stay linked to a library part, so library
        // mode is cleared.
        ChangeIsLibrary(false);
      }
    }

    /// <summary>
    /// Gets or sets an object, event handlers of which are called when a property is changed.
    /// </summary>
    /// <remarks>
    /// This event allows for the arbitrary monitoring of properties changes.
    /// Objects should use <see cref="PropertyChangedEventHandlerMap"/> if they are visible to external object model.
    /// </remarks>
    [Browsable(false)]
    public event PropertyChangedEventHandler IsLibraryChanged
    {
      add
      {
        PropertyChangedEventHandlerMap.AddHandler(IsLibraryProperty, value);
      }
      remove
      {
        PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, IsLibraryProperty, value);
      }
    }
  }
}
