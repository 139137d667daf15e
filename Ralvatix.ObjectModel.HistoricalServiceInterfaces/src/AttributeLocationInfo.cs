using System;
using System.Globalization;
using Ralvatix.ObjectModel.Binding;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  /// <summary>
  /// An attribute of a tag of an object tree node seen in a context; equal node, tag, attribute and
  /// context give equal keys.
  /// </summary>
  public class AttributeLocationInfo : TagLocationInfo
  {
    private readonly string m_attribute;

    public AttributeLocationInfo(ObjectTreeNodeLocator objectLocator, string tag, string attribute, object context)
      : base(objectLocator, tag, context)
    {
      m_attribute = attribute;
    }

    public string Attribute
    {
      get { return m_attribute; }
    }

    public override bool Equals(object obj)
    {
      return base.Equals(obj) && m_attribute == ((AttributeLocationInfo)obj).m_attribute;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode() ^ (m_attribute == null ? 0 : m_attribute.GetHashCode());
    }

    public override string ToString()
    {
      return string.Format(CultureInfo.CurrentCulture, "{0}.{1}", base.ToString(), m_attribute);
    }
  }
}
