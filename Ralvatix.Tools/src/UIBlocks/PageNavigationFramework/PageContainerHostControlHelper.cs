/*
 * Switches the page shown in a host, keeping at most one container control on screen and reusing a
 * cached container for each container type. ShowPage hides the old page and detaches it from its
 * container. It swaps the container only when the new page needs a different type, then attaches
 * and shows the new page. Subclasses supply the control and the layout and add/remove hooks, which
 * ShowPage calls while the current-container field holds the value they need.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;
using System.Collections.Generic;

namespace Ralvatix.Tools.UIBlocks.PageNavigationFramework
{
  public abstract class PageContainerHostControlHelper : IPageContainerHostControl
  {
    private IPage m_currentPage;
    private IPageContainerControl m_currentPageContainerControl;
    private List<IPageContainerControl> m_pageContainerControls = new List<IPageContainerControl>();

    #region IPageContainerHostControl members
    public IPage Page
    {
      get { return m_currentPage; }
    }

    public IPageContainerControl PageContainerControl
    {
      get { return m_currentPageContainerControl;  }
    }

    public abstract Control Control
    {
      get;
    }

    public bool ShowPage(IPage page, object data)
    {
      if (page == null) { throw new ArgumentNullException("page"); }

      SuspendLayout();

      try
      {
        if (m_currentPage != null)
        {
          m_currentPage.PageHided();
        }

        if (m_currentPageContainerControl != null)
        {
          m_currentPageContainerControl.OnCurrentPageChanged(null);

          // A container is kept only when its exact runtime type equals the page's required type;
          // a subclass of that type does not match.
          if (m_currentPageContainerControl.GetType() != page.ContentContainerControlType)
          {
            // Runs while the field still holds the outgoing container, so the subclass can read
            // PageContainerControl to find what to remove; the field is cleared afterwards.
            RemovePageContainerControl();
            m_currentPageContainerControl = null;
          }
        }
        
        if (m_currentPageContainerControl == null)
        {
          // The field must be assigned before SetPageContainerControl, which takes no argument and
          // so must read the new container through PageContainerControl.
          m_currentPageContainerControl = GetPageContainerControl(page);
          SetPageContainerControl();
        }

        m_currentPage = page;
        m_currentPageContainerControl.OnCurrentPageChanged(page);
        m_currentPage.PageShowed(data, m_currentPageContainerControl);
      }
      finally
      {
        ResumeLayout();
      }
      // Returns true on every path that does not throw.
      return true;
    }
    #endregion
    private IPageContainerControl GetPageContainerControl(IPage page)
    {
      // Looks up a cached container by exact type; the first match wins, and a new one is created
      // and cached only on a miss.
      IPageContainerControl control = m_pageContainerControls.Find(
        delegate(IPageContainerControl pcc) 
        { 
          return pcc.GetType() == page.ContentContainerControlType; 
        });
      if (control == null)
      {
        // Activator.CreateInstance needs a public parameterless constructor on the container type.
        control = Activator.CreateInstance(page.ContentContainerControlType) as IPageContainerControl;
        m_pageContainerControls.Add(control);
      }
      return control;
    }

    protected abstract void SuspendLayout();
    protected abstract void ResumeLayout();
    protected abstract void SetPageContainerControl();
    protected abstract void RemovePageContainerControl();
  }
}
