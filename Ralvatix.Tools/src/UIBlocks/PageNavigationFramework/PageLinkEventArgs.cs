/*
 * Event arguments that carry one PageLink, set in the constructor and exposed read-only.
 */
using System;

namespace Ralvatix.Tools.UIBlocks.PageNavigationFramework {
  public class PageLinkEventArgs : EventArgs {
    public PageLinkEventArgs(PageLink link) {
      m_pageLink = link;
    }

    public PageLink PageLink {
      get { return m_pageLink; }
    }

    readonly PageLink m_pageLink;
  }
}
