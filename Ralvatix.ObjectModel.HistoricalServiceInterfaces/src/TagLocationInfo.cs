/*
 * Identifies one tag of an object tree node within a context, giving it value equality so it can
 * serve as a key. ToString renders it as the node's hint path in that context followed by the tag.
 */
using System;
using System.Globalization;
using Ralvatix.ObjectModel.Binding;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  /// <summary>
  /// A tag of an object tree node seen in a context; equal node, tag and context give equal keys.
  /// </summary>
  public class TagLocationInfo
  {
    private readonly ObjectTreeNodeLocator m_objectLocator;
    private readonly string m_tag;
    private readonly object m_context;

    public TagLocationInfo(ObjectTreeNodeLocator objectLocator, string tag, object context)
    {
      m_objectLocator = objectLocator;
      m_tag = tag;
      m_context = context;
    }

    public ObjectTreeNodeLocator ObjectLocator
    {
      get { return m_objectLocator; }
    }

    public string Tag
    {
      get { return m_tag; }
    }

    public object Context
    {
      get { return m_context; }
    }

    public override bool Equals(object obj)
    {
      TagLocationInfo other = obj as TagLocationInfo;

      // Requires the exact same runtime type, so a subclass instance never equals a base instance
      // even when all three values match.
      return other != null && other.GetType() == GetType() && Equals(m_objectLocator, other.m_objectLocator)
        && m_tag == other.m_tag && Equals(m_context, other.m_context);
    }

    public override int GetHashCode()
    {
      // Context is left out of the hash, so keys that differ only in context share a hash code;
      // this is still consistent with Equals.
      return (m_objectLocator == null ? 0 : m_objectLocator.GetHashCode()) ^ (m_tag == null ? 0 : m_tag.GetHashCode());
    }

    public override string ToString()
    {
      // The node's path is resolved in the stored context, giving text such as "path.tag".
      return string.Format(CultureInfo.CurrentCulture, "{0}.{1}", m_objectLocator.GetHintPath(m_context), m_tag);
    }
  }
}
