using System;
using System.Diagnostics;

using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AttributeManaging
{
  /// <summary>
  /// This builder is used at static site to prepare data for data point building.
  /// This builder can create new <see cref="AttributeDescriptor"/> objects.
  /// </summary>
  public class AttributeDescriptorBuilder
  {
    #region Private members

    /// <summary>
    /// Attribute name.
    /// </summary>.
    private string m_name;

    /// <summary>
    /// Attribute's user name.
    /// </summary>
    private string m_userName;

    /// <summary>
    /// Attribute's type code.
    /// </summary>
    private AttributeValue.TypeCode m_valueType;

    /// <summary>
    /// Size of string attribute if type code <see cref="Ralvatix.Tools.AttributeValue.TypeCode.String"/>.
    /// By default the size 256 is used to prepare AttributeDescriptorBuilder.
    /// The size of boolean, bytes, date time, int32, int64, single and double attributes are constant.
    /// </summary>
    private int m_size = 256;

    /// <summary>
    /// Attribute's default value.
    /// </summary>
    private AttributeValue m_defaultValue;

    /// <summary>
    /// Flag that denotes whether attribute's value is readonly or not.
    /// </summary>
    private bool m_isValueReadOnly;

    #endregion
    #region Constructors

    /// <summary>
    /// Constructor for name and type code.
    /// </summary>
    /// <param name="name">New attribute name.</param>
    /// <param name="typeCode">New attribute type code.</param>
    public AttributeDescriptorBuilder(string name, AttributeValue.TypeCode typeCode)
      : this(name, typeCode, 256, new AttributeValue(typeCode), false)
    {
    }

    /// <summary>
    /// Constructor for name, type code and size.
    /// </summary>
    /// <param name="name">New attribute name.</param>
    /// <param name="typeCode">New attribute type code.</param>
    /// <param name="typeSize">New attribute size.</param>
    public AttributeDescriptorBuilder(string name, AttributeValue.TypeCode typeCode, int typeSize)
      : this(name, typeCode, typeSize, new AttributeValue(typeCode), false)
    {
    }
    
    /// <summary>
    /// Constructor for name, type code, size and default value.
    /// </summary>
    /// <param name="name">New attribute name.</param>
    /// <param name="typeCode">New attribute type code.</param>
    /// <param name="typeSize">New attribute size.</param>
    /// <param name="defaultValue">New attribute default value.</param>
    public AttributeDescriptorBuilder(string name, AttributeValue.TypeCode typeCode, int typeSize, AttributeValue defaultValue)
      : this(name, typeCode, typeSize, defaultValue, false)
    {
    }
    
    /// <summary>
    /// Constructor for name, type code, size, default value and readonly value flag.
    /// </summary>
    /// <param name="name">New attribute name.</param>
    /// <param name="typeCode">New attribute type code.</param>
    /// <param name="typeSize">New attribute size.</param>
    /// <param name="defaultValue">New attribute default value.</param>
    /// <param name="isValueReadOnly">New attribute value readonly flag.</param>
    public AttributeDescriptorBuilder(string name, AttributeValue.TypeCode typeCode, int typeSize,
      AttributeValue defaultValue, bool isValueReadOnly)
    {
      // The name is stored before it is validated, but a failed check throws so the builder is
      // never returned.
      m_name = name;
      Utilities.CheckNameLengthLessMax(name, "name");
      // The builder starts with the user name equal to the name; only the copy constructor can
      // take a different one.
      m_userName = m_name;
      m_valueType = typeCode;
      // Size is stored as given; no range check is done here or in the Size setter.
      m_size = typeSize;
      m_defaultValue = defaultValue;
      m_isValueReadOnly = isValueReadOnly;
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <param name="descriptor">Source descriptor.</param>
    public AttributeDescriptorBuilder(AttributeDescriptor descriptor)
    {
      Constraints.CheckNotNull(descriptor, "descriptor");
      
      m_name = descriptor.Name;
      
      m_userName = descriptor.UserName;
      // A descriptor with a null or empty user name falls back to its name, so UserName is never
      // empty after copying.
      if (String.IsNullOrEmpty(m_userName)) m_userName = descriptor.Name;
      
      m_valueType = descriptor.ValueType;
      m_size = descriptor.Size;
      m_defaultValue = descriptor.DefaultValue;
      m_isValueReadOnly = descriptor.IsValueReadOnly;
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
      set
      {
        // The length check runs before the comparison, so an invalid name is rejected even if it
        // equals the current one.
        Utilities.CheckNameLengthLessMax(value, "value");
        // Throws NullReferenceException if the current name is null, since Equals is called on it.
        if (m_name.Equals(value))
        {
          return;
        }
        m_name = value;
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
      set
      {
        // Null or empty user names are rejected, unlike the constructors, which take the name
        // unchecked.
        Constraints.CheckNotNullOrEmpty(value, "value");
        if (m_userName.Equals(value))
        {
          return;
        }
        m_userName = value;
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
      set
      {

        if (m_valueType == value)
          return;

        // Changing the type code also rebuilds the default value for the new type.
        m_valueType = value;

        AttributeValue newValue = new AttributeValue(m_valueType);

        try
        {
          // The old default is carried over when it can be converted; if conversion fails the new
          // default keeps the empty value of the new type and the error is only traced at Verbose
          // level.
          newValue.AssignFrom(m_defaultValue);
        }
        catch (Exception e)
        {
          ObjectModelLog.Trace.TraceData(TraceEventType.Verbose, 0, e);
        }

        m_defaultValue = newValue;
      }
    }

    /// <summary>
    /// Size of string attribute if type code <see cref="Ralvatix.Tools.AttributeValue.TypeCode.String"/>.
    /// By default the size 256 is used to prepare AttributeDescriptorBuilder.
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
      set
      {
        if (m_size == value)
          return;

        m_size = value;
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
      set
      {
        // No type check: the default can be set to a value whose type differs from ValueType.
        m_defaultValue = value;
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
        return m_defaultValue.AsStringCurrentLocale;
      }
      set
      {
        // Writes into the current default value object in place, so any holder of the same
        // AttributeValue instance sees the change.
        m_defaultValue.AsStringCurrentLocale = value;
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
      set
      {

        if (m_isValueReadOnly == value) 
          return;

        m_isValueReadOnly = value;
      }
    }

    #endregion
    #region Public methods

    /// <summary>
    /// Creates a new <see cref="AttributeDescriptor"/> from this builder.
    /// </summary>
    /// <returns>A new constructed <see cref="AttributeDescriptor"/> object.</returns>
    public AttributeDescriptor ToAttributeDescriptor() 
    {
      // The default value object is passed as is, so the descriptor and this builder share the
      // same AttributeValue instance.
      return new AttributeDescriptor(m_name, m_userName, m_valueType, m_size, m_defaultValue, m_isValueReadOnly);
    }

    #endregion
  }
}
