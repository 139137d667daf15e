/*
 * Models one parameter of a web service operation: native name, type name string, direction and
 * position, all fixed at construction. Only Name can be edited, through the undo helper, which
 * checks that sibling names stay unique. The parameter persists both as SerializationInfo pairs
 * and as a versioned custom stream whose read order mirrors Serialize.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceBase.Resources;

using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Contracts
{
  [Serializable]
  [TypeConverter(typeof(ExpandablePropertiesConverter))]
  public class ParameterDescriptor: WebItemBase, IWebSvcParameterDescriptor
  {
    #region Private and protected members
    /// <summary>
    /// Written after the base data; DeserializeImpl checks it against this value with
    /// Constraints.CheckVersion.
    /// </summary>
    private const int Version = 1;
    private string m_NativeName;
    private string m_Type;
    private WebParameterDirection m_Direction;
    private int m_Position;

    #endregion
    #region Constructors
    /// <summary>
    /// Defaults to the System.Object type name, direction In and position 0.
    /// </summary>
    public ParameterDescriptor(IModelItemOwner owner, string nativename)
      : this(owner, nativename, typeof(object).FullName, WebParameterDirection.In, 0)
    {
    }

    public ParameterDescriptor(IModelItemOwner owner, string nativename, string type, WebParameterDirection direction, int position)
      : base(owner, nativename)
    {
      Constraints.CheckNotNullOrEmpty("type", type);
      m_NativeName = nativename;      
      m_Type = type;
      m_Direction = direction;
      // Return parameters always get position -1 whatever is passed: (Return, 3) gives -1, while
      // (In, 3) keeps 3.
      m_Position = (direction == WebParameterDirection.Return ? -1 : position);
    }    
    #region Serialization
    public ParameterDescriptor(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {      
      m_NativeName = info.GetString("NativeName_Value");
      m_Type = info.GetString("Type_Value");
      m_Direction = (WebParameterDirection)info.GetInt32("Direction_Value");       
      // The position is kept under the Index_Value key, which GetObjectData also uses.
      m_Position = info.GetInt32("Index_Value");       
    }

    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue("NativeName_Value", m_NativeName);
      info.AddValue("Type_Value", m_Type);
      info.AddValue("Direction_Value", m_Direction);
      info.AddValue("Index_Value", m_Position);
    }
    #endregion
    #region Deserialize ctor
    protected ParameterDescriptor(ICustomDeserializer deserializer)
      : base(deserializer)
    {      
      DeserializeImpl(deserializer);
    }
    #endregion
    #region CustomSerializable
    /// <summary>
    /// Write order is base data, Version, native name, type name, direction as int, then position;
    /// DeserializeImpl reads them in that order.
    /// </summary>
    public override void Serialize(ICustomSerializer serializer)
    {
      base.Serialize(serializer);
      serializer.Write(Version);
      serializer.Write(m_NativeName);
      serializer.Write(m_Type);
      serializer.Write((int)m_Direction);
      serializer.Write(m_Position);      
    }

    public override void Deserialize(ICustomDeserializer deserializer)
    {
      base.Deserialize(deserializer);
      DeserializeImpl(deserializer);
    }

    private void DeserializeImpl(ICustomDeserializer deserializer)
    {
      Constraints.CheckVersion(deserializer.ReadInt32(), Version);
      m_NativeName = deserializer.ReadString();
      m_Type = deserializer.ReadString();
      // The direction is stored as its integer value and cast back on read.
      m_Direction = (WebParameterDirection)deserializer.ReadInt32();
      m_Position = deserializer.ReadInt32();
    }

    /// <summary>
    /// Factory for the custom deserializer; the protected constructor fills all fields.
    /// </summary>
    public static object Create(ICustomDeserializer deserializer)
      {
        return new ParameterDescriptor(deserializer);
      }
    #endregion
    #endregion
    /// <summary>
    /// Returns a single entry that wraps this object with its read-only state and a
    /// ParameterDescriptorPropertiesStrategy.
    /// </summary>
    public virtual IDictionary<string, object> GetNestedObjects()
    {
      return new Dictionary<string, object>
             {
               {Strings.MainProperties, new CustomTypeDescriptorWrapper(this, IsReadOnly, new ParameterDescriptorPropertiesStrategy())},  
             };
    }
    #region IWebSvcParameterDescriptor

        #region ICompositeObjectProvider implementation

    #region Design properties

    [LCategory("General")]
    [LDisplayName("Prop_Name")]
    [LDescription("Desc_Name_Parameter")]
    [SortIndex(0)]
    public override string Name
    {
      get { return m_Name; }
      set
      {
        // Assigning the current name returns early, with no undo entry or notification.
        if (value == m_Name)
          return;
        string _newName = value;

        Constraints.CheckNotNullOrEmpty(value, "Name");
        Constraints.CheckOPCPathPart(_newName, "Name");
        Constraints.CheckNotIsReadOnly(IsReadOnly);
        
        // The validation delegate asks the owner whether another parameter already has the name.
        // OperationDescriptor answers that through its parameter collection. The apply delegate
        // sets m_Name and raises the notification. The Owner cast throws if the owner is not an
        // IChildNameProvider.
        UndoRedoHelper.SetUndoProperty("Name",
           FormatProperty(Strings.BaseName_Parameter, Strings.Prop_Name),
           UndoPolicy,
           this,
           m_Name,
           _newName,
           () =>
           {
             if (((IChildNameProvider)Owner).ContainsChildItemName<IWebSvcParameterDescriptor>(_newName))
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
    [LDisplayName("Prop_NativeName")]
    [LDescription("Desc_NativeName_Parameter")]
    [ReadOnly(true)]
    [SortIndex(1)]
    public string NativeName { get { return m_NativeName; } }

    [LCategory("General")]
    [LDisplayName("Prop_CodeType")]
    [LDescription("Desc_CodeType_Parameter")]
    [ReadOnly(true)]
    [Browsable(false)]
    public AttributeValue.TypeCode CodeType
    {
      get
      {
        // The fallback value: if resolving the type name or converting it throws, the exception is
        // swallowed and Object is returned.
        AttributeValue.TypeCode result = AttributeValue.TypeCode.Object;
        try
        {
          result = AttributeValue.GetValueTypeAsTypeCode(Type.GetType(m_Type));
        }
        catch
        {
          
        }
        return result;
      }
    }

    [LCategory("General")]
    [LDisplayName("Prop_Type")]
    [LDescription("Desc_Type_Parameter")]
    [ReadOnly(true)]
    [SortIndex(2)]
    public string FullNameType { get { return m_Type; } }

    [LCategory("General")]
    [LDisplayName("Prop_Direction")]
    [LDescription("Desc_Direction_Parameter")]
    [ReadOnly(true)]
    [SortIndex(3)]
    public WebParameterDirection Direction { get { return m_Direction; } }

    [LCategory("General")]
    [LDisplayName("Prop_Position")]
    [LDescription("Desc_Position_Parameter")]
    [ReadOnly(true)]
    [SortIndex(3)]
    public int Position { get { return m_Position; } }
    #endregion
    #region INamed
    [Browsable(false)]    
    public override string FullName
    { get { return string.Format("{0}{1}{2}[{3}({4})]", Owner.FullName, '.', Strings.BaseName_Parameter, Name, NativeName); } }    
    #endregion
    #region ICloneable

    /// <summary>
    /// Copies the four fixed fields onto the base clone and marks the copy dirty.
    /// </summary>
    public override object Clone()
    {
      var ret = (ParameterDescriptor)base.Clone();
      ret.m_NativeName = m_NativeName;      
      ret.m_Type = m_Type;
      ret.m_Direction = m_Direction;
      ret.m_Position = m_Position;      
      ret.m_IsDirty = true;
      return ret;
    }
    #endregion
    #endregion

    #endregion
#region IPropertyReadOnlyStateControl

    /// <summary>
    /// The listed names are always read-only; null, empty and other names go to the base.
    /// </summary>
    public override bool GetPropertyReadOnlyState(string propertyName)
    {
      if (!string.IsNullOrEmpty(propertyName))
      {
        if (propertyName == "NativeName" || propertyName == "Type" || propertyName == "Direction" || propertyName == "Position")
        {
          return true;
        }
      }
      return base.GetPropertyReadOnlyState(propertyName);
    }
    #endregion
  }
}
