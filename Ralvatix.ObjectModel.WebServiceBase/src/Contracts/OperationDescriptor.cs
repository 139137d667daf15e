/*
 * Models one web service operation for an editable model: an Id, a native name, a one-way flag,
 * optional async begin/end method names and a parameter list. The parameters live in
 * m_ParametersList, which is persisted. They are reached through a ParameterDescriptorCollection
 * wrapper that DoAfterCreate builds over that same list. The regular constructor, Create and Clone
 * build the wrapper; the SerializationInfo constructor does not, and leaves it to
 * OnDeserialization. Two persistence forms are kept: SerializationInfo key/value pairs, and a
 * versioned sequential custom stream whose read order must match its write order. Renames go
 * through the undo helper and are checked against sibling names held by the owner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Contracts
{
  [Serializable]
  [TypeConverter(typeof(ExpandablePropertiesConverter))]
  public class OperationDescriptor: WebItemOwnerBase, IWebSvcOperationDescriptor
  {
    #region Private and protected members
    /// <summary>
    /// Written right after the base data in the custom stream; DeserializeImpl passes the stored
    /// number and this one to Constraints.CheckVersion.
    /// </summary>
    private const int Version = 1;

    protected Guid m_Id;   
    private string m_NativeName;
    private bool m_IsOneWay;
    /// <summary>
    /// This list is the persisted storage, and m_ParametersCollection is a wrapper over this exact
    /// instance. Whenever the list reference is replaced, DoAfterCreate must run again so the
    /// wrapper does not keep serving the old list.
    /// </summary>
    private IList<IWebSvcParameter> m_ParametersList;
    [NonSerialized]
    private ParameterDescriptorCollection m_ParametersCollection;    
    #endregion
    #region Constructors

    public OperationDescriptor(IModelItemOwner owner,
      string nativename)
      : this(owner, nativename, false, string.Empty, string.Empty )
    {

    }

    public OperationDescriptor(IModelItemOwner owner, 
      string nativename, 
      bool isoneway,
      string asyncbeginmethod,
      string asyncendmethod)
      : base(owner, nativename)
    {
      // Each construction gets a new Guid, and Clone also assigns a fresh one, so an Id survives
      // only through serialization.
      m_Id = Guid.NewGuid();      
      m_NativeName = nativename;
      m_IsOneWay = isoneway;      
      // A null begin name becomes empty, so IsAsyncSupported, which tests IsNullOrEmpty, reports
      // false rather than failing.
      m_NativeBeginMethodName = asyncbeginmethod ?? string.Empty;
      m_NativeEndMethodName = asyncendmethod ?? string.Empty;
      
      m_ParametersList = new List<IWebSvcParameter>();      
      // Must come after the list is created, because the wrapper is built over that list.
      DoAfterCreate();
    }

    private void DoAfterCreate()
    {
      m_ParametersCollection = new ParameterDescriptorCollection(this, m_ParametersList);
    }

    #region Serialization
    /// <summary>
    /// Reads the keys that GetObjectData writes. The parameter list falls back to an empty list
    /// when its key is absent. The wrapper is not built here.
    /// </summary>
    public OperationDescriptor(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {      
      m_Id = SerializationUtilities.GetValue<Guid>(info, "Id_Value");
      m_NativeName = info.GetString("NativeName_Value");
      m_IsOneWay = info.GetBoolean("IsOneWay_Value");
      m_NativeBeginMethodName = info.GetString("NativeBeginMethodName_Value");
      m_NativeEndMethodName = info.GetString("NativeEndMethodName_Value");      
      m_ParametersList = SerializationUtilities.GetValueOrDefault<IList<IWebSvcParameter>>(info, "ParametersList_Value", new List<IWebSvcParameter>());      
    }

    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue("Id_Value", m_Id);
      info.AddValue("NativeName_Value", m_NativeName);
      info.AddValue("IsOneWay_Value", m_IsOneWay);
      info.AddValue("NativeBeginMethodName_Value", m_NativeBeginMethodName);
      info.AddValue("NativeEndMethodName_Value", m_NativeEndMethodName);
      // Stored with the declared type IList<IWebSvcParameter>, which is the type the deserializing
      // constructor asks for under the same key.
      info.AddValue("ParametersList_Value", m_ParametersList, typeof(IList<IWebSvcParameter>));
    }
    #endregion

    #region Custom deserialization/serialization
    /// <summary>
    /// The base reads its part of the stream first, then DeserializeImpl reads this class's fields
    /// in the order Serialize wrote them.
    /// </summary>
    protected OperationDescriptor(ICustomDeserializer deserializer)
      : base(deserializer)
    {
      DeserializeImpl(deserializer);
    }

    /// <summary>
    /// Write order is base data, Version, Id, native name, one-way flag, begin name, end name, then
    /// parameters; DeserializeImpl must read in the same order.
    /// </summary>
    public override void Serialize(ICustomSerializer serializer)
    {
      base.Serialize(serializer);
      serializer.Write(Version);
      CustomSerializerHelper.WriteGuid(serializer, m_Id);
      serializer.Write(m_NativeName);
      serializer.Write(m_IsOneWay);
      serializer.Write(m_NativeBeginMethodName);
      serializer.Write(m_NativeEndMethodName);
      // Cast throws InvalidCastException if any list entry is not a ParameterDescriptor.
      CustomSerializerHelper.WriteCollection(serializer, m_ParametersList.Cast<ParameterDescriptor>().ToList());
    }

    /// <summary>
    /// Replaces m_ParametersList; the wrapper is rebuilt only when OnDeserialization runs.
    /// </summary>
    public override void Deserialize(ICustomDeserializer deserializer)
    {
      base.Deserialize(deserializer);
      DeserializeImpl(deserializer);
    }

    private void DeserializeImpl(ICustomDeserializer deserializer)
    {
      Constraints.CheckVersion(deserializer.ReadInt32(), Version);
      m_Id = CustomSerializerHelper.ReadGuid(deserializer);
      m_NativeName = deserializer.ReadString();
      m_IsOneWay = deserializer.ReadBoolean();
      m_NativeBeginMethodName = deserializer.ReadString();
      m_NativeEndMethodName = deserializer.ReadString();
      // Read into concrete descriptors, then copied into a new interface-typed list so the field
      // keeps its declared element type.
      var parameters = new List<ParameterDescriptor>();
      CustomSerializerHelper.ReadCollection(deserializer, parameters);
      m_ParametersList = new List<IWebSvcParameter>(parameters.Cast<IWebSvcParameter>());      
    }

    /// <summary>
    /// Factory method needed for serialization tool <see cref="ICustomSerializable"/>
    /// </summary>
    public static object Create(ICustomDeserializer deserializer)
    {
      var ret = new OperationDescriptor(deserializer);
      // Needed because the deserializing constructor leaves the parameter wrapper unbuilt;
      // OnDeserialization calls DoAfterCreate.
      ret.OnDeserialization(null);
      return ret;
    }

    public override void OnDeserialization(object sender)
    {
      base.OnDeserialization(sender);
      DoAfterCreate();
    }
    #endregion

    #endregion
    #region ICompositeObjectProvider implementation
    public virtual IDictionary<string, object> GetNestedObjects()
    {
      return new Dictionary<string, object>
             {
               {Strings.MainProperties, new CustomTypeDescriptorWrapper(this)},  
             };
    }
    #endregion
    #region IWebSvcOperationDescriptor members
    [Browsable(false)]
    public virtual Guid Id { get { return m_Id; }}
    #region Design properties

    [LCategory("General")]
    [LDisplayName("Prop_Name")]
    [LDescription("Desc_Name_Operation")]
    [SortIndex(0)]
    public override string Name
    {
      get { return m_Name; }
      set
      {
        // Assigning the current name returns early, so no undo entry or change notification is
        // produced.
        if (value == m_Name)
          return;
        string _newName = value;

        // These checks run before anything is handed to the undo helper.
        Constraints.CheckNotNullOrEmpty(value, "Name");
        Constraints.CheckOPCPathPart(_newName, "Name");
        Constraints.CheckNotIsReadOnly(IsReadOnly);

        // The helper receives the old and new values plus two delegates: a validation that asks
        // the owner whether another operation already uses the name, and an apply step that writes
        // m_Name and raises the notification. Owner must implement IChildNameProvider, or the cast
        // throws.
        UndoRedoHelper.SetUndoProperty("Name",
           FormatProperty(Strings.BaseName_Operation, Strings.Prop_Name),
           UndoPolicy,
           this,
           m_Name,
           _newName,
           () =>
           {
             if (((IChildNameProvider)Owner).ContainsChildItemName<IWebSvcOperationDescriptor>(_newName))
               throw new Exception(Strings.NameExists);
           },
           (string newValue) =>
           {
             m_Name = newValue;
             NotifyPropertyChanged("Name");
           } );
      }
    }

    [LCategory("General")]
    [LDisplayName("Prop_NativeName_Operation")]
    [LDescription("Desc_NativeName_Operation")]
    [ReadOnly(true)]
    [SortIndex(1)]
    public string NativeName { get { return m_NativeName; } }

    [LCategory("General")]
    [LDisplayName("Prop_IsAsyncSupported")]
    [LDescription("Desc_IsAsyncSupported_Operation")]
    [ReadOnly(true)]
    [SortIndex(2)]
    public bool IsAsyncSupported { get { return !string.IsNullOrEmpty(m_NativeBeginMethodName); } }
    
    [LCategory("General")]
    [LDisplayName("Prop_IsOneWay")]
    [LDescription("Desc_IsOneWay_Operation")]
    [ReadOnly(true)]
    [SortIndex(3)]
    [Browsable(false)]
    public bool IsOneWay { get { return m_IsOneWay; } }
    #endregion
    #region Properties
    private string m_NativeBeginMethodName = string.Empty;
    private string m_NativeEndMethodName = string.Empty;

    /// <summary>
    /// Parameters are not DesignTime properties!
    /// </summary>

    [LCategory("General")]
    [LDisplayName("Prop_Params")]
    [LDescription("Desc_Params_Operation")]
    [SortIndex(4)]
    [Browsable(false)]
    public ParameterDescriptorCollection ParametersCollection { get { return m_ParametersCollection; } }

    /// <summary>
    /// Member for web service export
    /// </summary>
    [Browsable(false)]
    public IWebSvcParameterCollection Parameters { get { return m_ParametersCollection; } }

    /// <summary>
    /// Both accessors return the raw async method names, which are empty when the operation has
    /// none.
    /// </summary>
    [Browsable(false)]
    protected internal string NativeBeginMethod { get { return m_NativeBeginMethodName; } }

    [Browsable(false)]
    protected internal string NativeEndMethod { get { return m_NativeEndMethodName; } }

    #endregion
    #endregion
    #region IModelItemOwnerItem

    [Browsable(false)]
    public override bool IsDirty
    {
      // Dirty if this item or its parameter collection is dirty. Setting true marks only this
      // item; setting false clears both, so a clean state covers the parameters too.
      get { return base.IsDirty || m_ParametersCollection.IsDirty; }
      set
      {
        base.IsDirty = value;
        if (value)
          return;
        m_ParametersCollection.IsDirty = false;
      }
    }
    #endregion
    
    #region INamed
    /// <summary>
    /// With owner full name Svc, Name Get and NativeName GetData, the result is Svc.&lt;operation
    /// label&gt;[Get(GetData)].
    /// </summary>
    [Browsable(false)]
    public override string FullName
    { get { return string.Format("{0}{1}{2}[{3}({4})]", Owner.FullName, '.', Strings.BaseName_Operation, Name, NativeName); } }        
    #endregion
#region IPropertyReadOnlyStateControl

    /// <summary>
    /// These three names are always read-only; null, empty and other names fall through to the
    /// base.
    /// </summary>
    public override bool GetPropertyReadOnlyState(string propertyName)
    {
      if (!string.IsNullOrEmpty(propertyName))
      {
        if (propertyName == "NativeName" || propertyName == "IsAsyncSupported" || propertyName == "IsOneWay")
        {
          return true;
        }
      }
      return base.GetPropertyReadOnlyState(propertyName);
    }
    #endregion
#region IChildNameProvider

    /// <summary>
    /// Parameter types get a name from the parameter collection; any other type gets a braced Guid
    /// string, since this item owns no other named children.
    /// </summary>
    public override string CreateChildItemName<T>(string baseName)
    {
      if (typeof(IWebSvcParameterDescriptor).IsAssignableFrom(typeof(T)))
        return ParametersCollection.CreateName(baseName);
      return Guid.NewGuid().ToString("B");      
    }

    /// <summary>
    /// Only parameter names are tracked here, so any other child type answers false.
    /// </summary>
    public override bool ContainsChildItemName<T>(string name)
    {
      return typeof(IWebSvcParameterDescriptor).IsAssignableFrom(typeof(T)) &&
        ParametersCollection.ContainsName(name);      
    }
    #endregion    
#region IModelItemChildPropertyChanged
    /// <summary>
    /// A parameter change is re-raised as a ParametersCollection change of this operation, and
    /// other item types are ignored. A null item throws when GetType is called.
    /// </summary>
    public void OnChildItemPropertyChanged(object item, PropertyChangedEventArgs args)
    {
      if (typeof(IWebSvcParameterDescriptor).IsAssignableFrom(item.GetType()))
      {
        NotifyPropertyChanged("ParametersCollection");
      }
    }
#endregion
    #region ICloneable

    /// <summary>
    /// Gives the copy a new Id and a deep-cloned parameter list, so edits to the clone leave the
    /// original alone. DoAfterCreate then wraps the cloned list, and the clone starts dirty.
    /// </summary>
    public override object Clone()
    {
      var ret = (OperationDescriptor)base.Clone();
      ret.m_Id = Guid.NewGuid();
      ret.m_NativeName = m_NativeName;      
      ret.m_IsOneWay = m_IsOneWay;
      ret.m_NativeBeginMethodName = m_NativeBeginMethodName;
      ret.m_NativeEndMethodName = m_NativeEndMethodName;      
      ret.m_ParametersList = ArrayUtilities.DeepClone(m_ParametersList);
      ret.DoAfterCreate();      
      ret.m_IsDirty = true;
      return ret;
    }
    #endregion
  }  
}
