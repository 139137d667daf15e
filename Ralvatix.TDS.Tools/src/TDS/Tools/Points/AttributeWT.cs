/*
 * A named, typed attribute value carried by a point. Both the current value and a separate source
 * value are normalized by DataTypeHelper.Format using the attribute's VarEnum type, and a
 * verification state and algorithm travel with them. Changing Type does not reformat values
 * already stored.
 */
namespace Ralvatix.TDS.Tools.Points
{
  using System;
  using System.Runtime.InteropServices;

  using Ralvatix.Tools.Utilities;
  using Ralvatix.TDS.Tools.Verification;

  [Serializable]
  public class AttributeWT: System.ICloneable
  {
    // Field Section
    private object m_value;
    private VarEnum m_type;
    private string m_name;

    private object m_sourcevalue;
    private VerificationState m_state;
    private ValidationAlgorithmType m_algorithm;
    
    // Constructors Section
    
    public AttributeWT( string name, object value, VarEnum type, bool isDefault )
    {
      // Value and SourceValue are formatted separately from the same input. m_state is left at the
      // enum's default value.
      m_name = name;
      m_value = DataTypeHelper.Format( value, type );
      m_sourcevalue = DataTypeHelper.Format(value, type);
      m_type = type;

      // Fixed at construction; PointWT uses this flag to pick the attributes that mirror the
      // point's own value.
      this.IsNativeDefault = isDefault;
    }

    #region Public Methods

    public object Value
    {
      get { return m_value; }
      set
      {
        m_value = DataTypeHelper.Format( value, m_type );
      }
    }

    public string Name
    {
      get { return m_name; }
    }

    public VarEnum Type
    {
      get { return m_type; }
      // Only later Value or SourceValue assignments use the new type.
      set { m_type = value; }
    }

    public bool IsNativeDefault  { get; private set; }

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

    public object SourceValue
    {
      get { return m_sourcevalue; }
      set
      {
        m_sourcevalue = DataTypeHelper.Format( value, m_type );
        // Assigning a source value always resets State to Valid.
        this.m_state = VerificationState.Valid;
      }
    }

    /// <summary>
    /// MemberwiseClone copies every field, so the clone and the original refer to the same value
    /// objects.
    /// </summary>
    public object Clone()
    {
      var attributeWt = (AttributeWT)MemberwiseClone();
      DeepCopy( attributeWt );

      return attributeWt;
    }

    #endregion


    #region Private Methods

    private void DeepCopy( AttributeWT attributeWt )
    {
      attributeWt.m_type = m_type;
    }
    #endregion
  }
}
