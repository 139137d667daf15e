using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.TreeWalking;

namespace Ralvatix.ObjectModel.AttributeManaging
{
  #region AttributeDescriptor

  /// <summary>
  /// Declares attribute type as described by the <see cref="AttributeDescriptor"/> object.
  /// </summary>
  [Serializable]
  public sealed class AttributeDescriptor :
    ISerializable,
    IEquatable<AttributeDescriptor>,
    IVisitable
  {

    #region Private data members

    /// <summary>
    /// Attribute name.
    /// </summary>
    private readonly string m_name;

    /// <summary>
    /// Attribute's user name.
    /// </summary>
    private readonly string m_userName;

    /// <summary>
    /// Attribute's type code.
    /// </summary>
    private readonly AttributeValue.TypeCode m_valueType;

    /// <summary>
    /// Size of string attribute if type code <see cref="Ralvatix.Tools.AttributeValue.TypeCode.String"/>.
    /// By default the size 256 is used.
    /// The size of boolean, bytes, date time, int32, int64, single and double attributes are constant.
    /// </summary>
    private readonly int m_size = 256;

    /// <summary>
    /// Attribute's default value.
    /// </summary>
    private readonly AttributeValue m_defaultValue;

    /// <summary>
    /// Flag that denotes whether attribute's value is readonly or not.
    /// </summary>
    private readonly bool m_isValueReadOnly;

    #endregion
    #region Constructors

    /// <summary>
    /// Constructor for name and type code.
    /// </summary>
    /// <param name="name">New attribute name.</param>
    /// <param name="typeCode">New attribute type code.</param>
    public AttributeDescriptor(string name, AttributeValue.TypeCode typeCode)
      : this(name, name, typeCode, 256, new AttributeValue(typeCode), false)
    {
    }

    /// <summary>
    /// Constructor for name, type code and size.
    /// </summary>
    /// <param name="name">New attribute name.</param>
    /// <param name="typeCode">New attribute type code.</param>
    /// <param name="typeSize">New attribute size.</param>
    public AttributeDescriptor(string name, AttributeValue.TypeCode typeCode, int typeSize)
      : this(name, name, typeCode, typeSize, new AttributeValue(typeCode), false)
    {
    }
    
    /// <summary>
    /// Constructor for name, type code, size and default value.
    /// </summary>
    /// <param name="name">New attribute name.</param>
    /// <param name="typeCode">New attribute type code.</param>
    /// <param name="typeSize">New attribute size.</param>
    /// <param name="defaultValue">New attribute default value.</param>
    public AttributeDescriptor(string name, AttributeValue.TypeCode typeCode, int typeSize, AttributeValue defaultValue)
      : this(name, name, typeCode, typeSize, defaultValue, false)
    {
    }

    /// <summary>
    /// Constructor for name, type code, size, default value and readonly value flag.
    /// </summary>
    /// <param name="name">New attribute name.</param>
    /// <param name="userName">New attribute user name.</param>
    /// <param name="typeCode">New attribute type code.</param>
    /// <param name="typeSize">New attribute size.</param>
    /// <param name="defaultValue">New attribute default value.</param>
    /// <param name="isValueReadOnly">New attribute value readonly flag.</param>
    public AttributeDescriptor(string name, string userName, AttributeValue.TypeCode typeCode, int typeSize,
      AttributeValue defaultValue, bool isValueReadOnly)
    {
      // Unlike the alternative constructors, this one does not check the name as an OPC path part
      // nor the user name for null or empty.
      m_name = name;
      Utilities.CheckNameLengthLessMax(name, "name");
      m_userName = userName;
      m_valueType = typeCode;
      m_size = typeSize;
      m_defaultValue = defaultValue;
      m_isValueReadOnly = isValueReadOnly;
    }

    /// <summary>
    /// Alternative constructor for name, type code, size, default value and readonly value flag.
    /// </summary>
    /// <param name="name">New attribute name.</param>
    /// <param name="userName">New attribute user name.</param>
    /// <param name="typeCode">New attribute type code.</param>
    /// <param name="defaultValue">New attribute default value.</param>
    /// <param name="isValueReadOnly">New attribute value readonly flag.</param>
    public AttributeDescriptor(string name, string userName, AttributeValue.TypeCode typeCode,
      object defaultValue, bool isValueReadOnly)
    {
      // The name must be a valid OPC path part and within the maximum length; the user name must
      // not be null or empty.
      Constraints.CheckOPCPathPart(name, "name");
      Utilities.CheckNameLengthLessMax(name, "name");
      Constraints.CheckNotNullOrEmpty(userName, "userName");

      m_name = name;
      m_userName = userName;
      m_valueType = typeCode;
      // Size is always 256 here since this overload takes no size argument.
      m_size = 256;
      m_isValueReadOnly = isValueReadOnly;

      m_defaultValue = new AttributeValue(typeCode);

      // A default that cannot be converted to the type code is traced at Verbose level and the
      // empty value of that type is kept instead of throwing.
      try
      {
        // A null default leaves the empty value of the given type.
        if(defaultValue != null)
          m_defaultValue.SetValue(defaultValue);
      }
      catch (Exception e)
      {
        ObjectModelLog.Trace.TraceData(TraceEventType.Verbose, 0, e);
      }
    }

    /// <summary>
    /// Alternative constructor for name, user name, type code and default value; the value is writable.
    /// </summary>
    public AttributeDescriptor(string name, string userName, AttributeValue.TypeCode typeCode, object defaultValue)
      : this(name, userName, typeCode, defaultValue, false)
    {
    }

    /// <summary>
    /// Alternative constructor for name, type code, size and readonly value flag.
    /// </summary>
    /// <param name="name">New attribute name.</param>
    /// <param name="userName">New attribute user name.</param>
    /// <param name="typeCode">New attribute type code.</param>
    public AttributeDescriptor(string name, string userName, AttributeValue.TypeCode typeCode)
    {
      Constraints.CheckOPCPathPart(name, "name");
      Utilities.CheckNameLengthLessMax(name, "name");
      Constraints.CheckNotNullOrEmpty(userName, "userName");
      
      m_name = name;
      m_userName = userName;
      m_valueType = typeCode;
      // Same rules as the constructor above, with an empty default of the type and a writable
      // value.
      m_size = 256;
      m_isValueReadOnly = false;

      m_defaultValue = new AttributeValue(typeCode);
    }

    #endregion
    #region Serialization

    /// <summary>
    /// Initializes an AttributeDescriptor object from serialized data. 
    /// </summary>
    /// <param name="info">Serialization info.</param>
    /// <param name="context">Streaming context.</param>
    private AttributeDescriptor(SerializationInfo info, StreamingContext context)
    {
      Constraints.CheckNotNull(info, "info");

      m_name = info.GetString("Name");
      m_userName = info.GetString("UserName");
      m_valueType = (AttributeValue.TypeCode)info.GetValue("ValueType", typeof(AttributeValue.TypeCode));

      // Size may be missing from the stream; the field then keeps its initializer of 256.
      if (SerializationUtilities.IsValueExists("Size", info))
      {
        // Other fields are required, so a stream lacking any of them makes the Get call throw.
        m_size = info.GetInt32("Size");
      }

      // The default value is taken as deserialized and not checked against ValueType.
      m_defaultValue = (AttributeValue)info.GetValue("DefaultValue", typeof(AttributeValue));
      m_isValueReadOnly = info.GetBoolean("IsValueReadOnly");
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Attribute name.
    /// </summary>
    [SortIndexAttribute(0)]
    [LCategory("Basic")]
    [LDisplayName("Name")]
    [LDescription("AttributeDescriptor_name")]
    public string Name
    {
      get
      {
        return m_name;
      }
    }

    /// <summary>
    /// Attribute's user name.
    /// </summary>
    [SortIndexAttribute(1)]
    [LCategory("Basic")]
    [LDisplayName("UserName")]
    [LDescription("AttributeDescriptor_user_name")]
    public string UserName
    {
      get
      {
        return m_userName;
      }
    }

    /// <summary>
    /// Attribute's type code.
    /// </summary>
    [SortIndexAttribute(2)]
    [LCategory("Basic")]
    [LDisplayName("Type")]
    [LDescription("AttributeDescriptor_type")]
    public AttributeValue.TypeCode ValueType
    {
      get
      {
        return m_valueType;
      }
    }

    /// <summary>
    /// Size of string attribute if type code <see cref="Ralvatix.Tools.AttributeValue.TypeCode.String"/>.
    /// By default the size 256 is used.
    /// The size of boolean, bytes, date time, int32, int64, single and double attributes are constant.
    /// </summary>
    [SortIndexAttribute(3)]
    [LCategory("Basic")]
    [LDisplayName("Size")]
    [LDescription("AttributeDescriptorSize")]
    public int Size
    {
      get
      {
        return m_size;
      }
    }

    /// <summary>
    /// Attribute's default value.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public AttributeValue DefaultValue
    {
      get
      {
        return m_defaultValue;
      }
    }

    /// <summary>
    /// Attribute's default value as string in current user local.
    /// </summary>
    [SortIndexAttribute(4)]
    [LCategory("Basic")]
    [LDisplayName("DefaultValueAsString")]
    [LDescription("DefaultValueAsString_description")]
    public string DefaultValueAsString
    {
      get
      {
        // Formatted for the current user's locale, so the text differs between machines and should
        // not be used for storage.
        return m_defaultValue.AsStringCurrentLocale;
      }
    }

    /// <summary>
    /// Flag that denotes whether attribute's value is readonly or not.
    /// </summary>
    [SortIndexAttribute(5)]
    [LCategory("Basic")]
    [LDisplayName("IsValueReadonly")]
    [LDescription("AttributeDescriptor_value_is_readonly")]
    public bool IsValueReadOnly
    {
      get
      {
        return m_isValueReadOnly;
      }
    }

    #endregion
    #region Override of base class's methods

    /// <summary>
    /// Overrides base version of behavior.<br/>
    /// Performs serialization of local data members.
    /// </summary>
    /// <param name="info">Serialization info.</param>
    /// <param name="context">Streaming context.</param>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      Constraints.CheckNotNull(info, "info");
      
      // These key names must match those read by the serialization constructor, or stored data
      // cannot be read back.
      info.AddValue("Name", m_name);
      info.AddValue("UserName", m_userName);
      info.AddValue("ValueType", m_valueType);
      // Size is always written, although reading tolerates its absence.
      info.AddValue("Size", m_size);
      info.AddValue("DefaultValue", m_defaultValue);
      info.AddValue("IsValueReadOnly", m_isValueReadOnly);
    }

    /// <summary>
    /// Checks whether this instance is equal to the <b><paramref name="other"/>.</b>.<br/>
    /// Checks all private data members of instance for equality.
    /// </summary>
    /// <param name="other">AttributeDescriptor to verify with this instance.</param>
    /// <returns>True if an instance is equal to the <b>other</b>, otherwise false.</returns>
    public bool Equals(AttributeDescriptor other)
    {
      // Compares every stored field, so two descriptors that differ only in user name or size are
      // not equal.
      if (other == null) 
        return false;

      // Throws NullReferenceException if this instance's name or user name is null, which only the
      // unchecked constructors allow.
      if (!m_name.Equals(other.m_name)) 
        return false;
      
      if (!m_userName.Equals(other.m_userName)) 
        return false;
      
      if (m_valueType != other.m_valueType) 
        return false;
      
      if (m_size != other.m_size) 
        return false;
      
      // Default values are compared through AttributeValue.Equals, not by reference.
      if (!m_defaultValue.Equals(other.m_defaultValue)) 
        return false;
      
      if (m_isValueReadOnly != other.m_isValueReadOnly) 
        return false;
      
      // GetHashCode is not overridden here, so hash-based collections do not use this equality.
      return true;
    }

    /// <summary>
    /// Returns string representation of this instance.<br/>
    /// Returns string representation of instance's user name.
    /// </summary>
    /// <returns>String representation of user name.</returns>
    public override string ToString()
    {
      // Shows the user name, which may differ from the name used for identity.
      return m_userName;
    }

    /// <summary>
    /// Accepts the specified visitor.
    /// </summary>
    /// <param name="visitor">Visitor to accept.</param>
    public void AcceptVisitor(Visitor visitor)
    {
      // Throws NullReferenceException on a null visitor; the second argument is always null.
      visitor.Visit(this, null);
    }
    #endregion

  }

  #endregion
}
