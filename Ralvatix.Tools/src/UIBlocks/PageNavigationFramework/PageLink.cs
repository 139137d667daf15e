/*
 * An immutable navigation target: the Guid used to look up the page, the data passed to that page
 * when it is shown, and a name and an icon.
 */
using System;
using System.Drawing;

namespace Ralvatix.Tools.UIBlocks.PageNavigationFramework {
  public class PageLink {
    public PageLink(Guid pageId, object data, string name, Icon icon) {
      m_pageId = pageId;
      m_data = data;
      m_name = name;
      m_icon = icon;
    }

    public Guid PageId {
      get { return m_pageId; }
    }

    public object Data {
      get { return m_data; }
    }

    public string Name {
      get { return m_name; }
    }

    public Icon Icon {
      get { return m_icon; }
    }

    readonly Guid m_pageId;
    readonly object m_data;
    readonly string m_name;
    readonly Icon m_icon;
  }
}
