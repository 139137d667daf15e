/*
 * A timestamped sample: a value with its VarEnum type, a quality code, the source time, and the
 * local receipt time in UTC, plus verification data (source value, state, algorithm, validation
 * time) and a list of AttributeWT. The point's value is mirrored into every attribute named "Item
 * Value" or flagged IsNativeDefault. Setting Value, SourceValue or DataType updates those
 * attributes before the point itself. TryCreatePointWT builds a point from an attribute list, and
 * Clone copies the attribute list attribute by attribute.
 */
namespace Ralvatix.TDS.Tools.Points
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;

  using Ralvatix.Tools.Utilities;
  using Ralvatix.TDS.Tools.Verification;

  [Serializable]
  public class PointWT: System.ICloneable
  {
    /// <summary>
    /// Matched with string.Equals, which is ordinal and case-sensitive.
    /// </summary>
    public const string NameMainAttributeValue = "Item Value";

    // field
    private object m_value;
    private VarEnum m_type;
    private DateTime m_timestamp;
    private DateTime m_timestampwt;
    private int m_quality;
    private List<AttributeWT> m_attributes = new List<AttributeWT>();

    // fields for verification
    private object m_sourcevalue;
    private VerificationState m_state = VerificationState.Valid;
    private DateTime m_validationtimestamp;
    private ValidationAlgorithmType m_algorithm;

    /// <summary>
    /// This constructor is for using effectively.
    /// </summary>
    public PointWT( object value, VarEnum type, DateTime timestamp, int quality, bool createDefaultAttribute )
    {
      Constraints.CheckNotNull( value, "Value" );

      m_value = DataTypeHelper.Format( value, type );
      // The first constructor treats the incoming value as its own source value.
      m_sourcevalue = DataTypeHelper.Format( value, type );
      m_type = type;

      // not valid data
      m_validationtimestamp = DateTime.UtcNow;
      // Marks the data as not yet verified, with a validation time of now.
      m_state = VerificationState.Unhandled;

      m_timestamp = timestamp;
      // WTTime is always the creation time in UTC, whatever timestamp is passed in.
      m_timestampwt = DateTime.UtcNow;
      m_quality = quality;

      // The default attribute is created with isDefault false; it is recognized by its name.
      if ( createDefaultAttribute )
        AddAttribute( PointWT.NameMainAttributeValue, m_value, m_type, false );
    }

    /// <summary>
    /// Restores verification data from the arguments. sourceValue is formatted with the point's
    /// type and passes through the same formatting when null.
    /// </summary>
    public PointWT( object value, VarEnum type, DateTime timestamp, int quality, bool createDefaultAttribute,
      ValidationAlgorithmType validationAlgorithm, DateTime validationSourceTime, object sourceValue,
      VerificationState state )
    {
      Constraints.CheckNotNull( value, "Value" );

      m_value = DataTypeHelper.Format( value, type );
      m_sourcevalue = DataTypeHelper.Format( sourceValue, type );
      m_type = type;

      m_validationtimestamp = validationSourceTime;
      m_state = state;

      m_timestamp = timestamp;
      m_timestampwt = DateTime.UtcNow;
      m_quality = quality;
      m_algorithm = validationAlgorithm;

      if ( createDefaultAttribute )
        AddAttribute( PointWT.NameMainAttributeValue, m_value, m_type, false );
    }

    #region Public Properties

    public object Value
    {
      get
      {
        return m_value;
      }

      set
      {
        Constraints.CheckNotNull( value, "Value" );

        // Attributes receive the raw value and each formats it with its own Type, which may differ
        // from m_type.
        foreach ( var attribute in m_attributes )
        {
          if ( attribute.Name.Equals( NameMainAttributeValue ) || attribute.IsNativeDefault )
            attribute.Value = value;
        }
        
        m_value = DataTypeHelper.Format( value, m_type );
      }
    }

    /// <summary>
    /// Value from source for verifications.
    /// </summary>
    public object SourceValue
    {
      get { return m_sourcevalue; }
      set
      {
        Constraints.CheckNotNull( value, "SourceValue" );

        // The attribute setter also sets each matching attribute's State to Valid; the point's own
        // m_state is not changed here.
        foreach ( AttributeWT attribute in m_attributes )
        {
          if ( attribute.Name.Equals( NameMainAttributeValue ) || attribute.IsNativeDefault )
            attribute.SourceValue = value;
        }

        m_sourcevalue = DataTypeHelper.Format( value, m_type );
      }
    }

    public DateTime WTTime
    {
      get { return m_timestampwt; }
      set { m_timestampwt = value; }
    }

    public DateTime Time
    {
      get { return m_timestamp; }
      set { m_timestamp = value; }
    }

    public DateTime ValidationSourceTime
    {
      get { return m_validationtimestamp; }
      set { m_validationtimestamp = value; }
    }

    public VerificationState State
    {
      get { return m_state; }
      set { m_state = value; }
    }

    public ValidationAlgorithmType ValidationAlgorithm
    {
      get { return m_algorithm; }
      set { m_algorithm = value; }
    }

    public int Quality
    {
      get { return m_quality; }
      set { m_quality = value; }
    }

    public VarEnum DataType
    {
      get { return m_type; }
      set
      {
        // Changes the type of the mirrored attributes and the point, but no stored value is
        // reformatted. Later assignments to Value and SourceValue use the new type.
        foreach ( var attribute in m_attributes )
        {
          if ( attribute.Name.Equals( NameMainAttributeValue ) || attribute.IsNativeDefault )
            attribute.Type = value;
        }

        m_type = value;
      }
    }

    /// <summary>
    /// Returns the live list, so changes by callers affect this point directly.
    /// </summary>
    public List<AttributeWT> Attributes { get { return m_attributes; } }

    public int Count { get { return m_attributes.Count; } }

    #endregion

    #region Public Methods

    /// <summary>
    /// Creates new PointWT if it is possable.
    /// </summary>
    /// <param name="attributeWts">Array of attributes.</param>
    /// <param name="timestamp">Time stamp.</param>
    /// <param name="quality">Quality of data.</param>
    /// <returns>PointWT or null.</returns>
    public static PointWT TryCreatePointWT( List<AttributeWT> attributeWts, DateTime timestamp, int quality )
    { 
      // An attribute named "Item Value" wins; otherwise the first attribute flagged
      // IsNativeDefault, in list order, is used. For example, in [A (default), "Item Value"] the
      // second is chosen.
      AttributeWT valueAttribute = attributeWts.Find( item => item.Name.Equals( PointWT.NameMainAttributeValue ) );
      
      // Find default attribute
      if (valueAttribute == null)
      {
        foreach (var attributeWT in attributeWts)
        {
          if (attributeWT.IsNativeDefault)
          {
            valueAttribute = attributeWT;
            break;
          }
        }
      }

      if ( valueAttribute == null || valueAttribute.Value == null )
        return null;

      // createDefaultAttribute is false because the caller's attributes, including the value
      // attribute, are added next. The point shares those same AttributeWT objects with the
      // caller's list.
      var point = new PointWT( valueAttribute.Value, valueAttribute.Type, timestamp, quality, false );
      point.AddAttributes( attributeWts.ToArray() );

      return point;
    }

    public void AddAttribute( string name, object value, VarEnum type, bool isDef )
    {
      // No duplicate name check is made; if a second "Item Value" is added, both attributes are
      // mirrored.
      m_attributes.Add( new AttributeWT( name, value, type, isDef ) );
    }

    public void AddAttribute( AttributeWT attribute )
    {
      m_attributes.Add( attribute );
    }

    public void AddAttributes( AttributeWT[] attributeWts )
    {
      m_attributes.AddRange( attributeWts );
    }

    public PointWT ClonePoint()
    {
      return (PointWT)Clone();
    }

    #endregion

    #region IClonable Members

    /// <summary>
    /// MemberwiseClone copies the fields, then DeepCopy gives the clone its own list of cloned
    /// attributes. Editing the clone's attributes therefore leaves the original's untouched.
    /// </summary>
    public object Clone()
    {
      var point = (PointWT)MemberwiseClone();
      DeepCopy( point );
      return point;
    }

    #endregion

    private void DeepCopy( PointWT point )
    {
      point.m_attributes = new List<AttributeWT>();
      
      foreach ( var attributeWt in m_attributes )
      {
        point.m_attributes.Add( (AttributeWT)attributeWt.Clone() );
      }
    }
  }
}
