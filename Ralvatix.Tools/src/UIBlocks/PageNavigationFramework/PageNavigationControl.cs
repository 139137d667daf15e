/*
 * A UserControl with a header docked at the top and a page host filling the rest. Initialize is
 * called once with the host, the pages and the first link. ShowPage resolves a link's Guid to a
 * page, asks the host to show it and then raises PageChanged. The background is drawn with the
 * explorer-bar visual style, or with a fixed colour when that style is unavailable. It is skipped
 * while a page switch is in progress. Disposing the control also disposes every page that
 * implements IDisposable.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Ralvatix.Tools.Resources;
using System.Windows.Forms.VisualStyles;

namespace Ralvatix.Tools.UIBlocks.PageNavigationFramework {
  public class PageNavigationControl : UserControl {
    IPageContainerHostControl m_pageContainerHostControl;
    IPage[] m_pages;

    public event PageChangedEventHandler PageChanged;

    public PageNavigationControl() {
      InitializeComponent ();
      m_headerControl.Initialize(this);
    }

    public PageLink[] PageLinksOnHeader {
      get {
        return m_headerControl.PageLinks;
      }
      set {
        m_headerControl.PageLinks = value;
      } 
    }

    public void Initialize(IPageContainerHostControl pageContainerHostControl,
                           IPage[] pages, PageLink initialPage) {
      // Guards against a second call; the host field is set only after the pages check passes, so
      // a call rejected for null pages can be retried.
      if (m_pageContainerHostControl != null) {
        throw new InvalidOperationException(Strings.ObjectInitialized);
      }

      if (pages == null) {
        throw new ArgumentNullException("pages");
      }
      // Pages and host must both be set before ShowPage, which checks the host and reads m_pages
      // through GetPageById.
      m_pages = pages;
      SetPageContainerHost(pageContainerHostControl);
      ShowPage(initialPage);
    }

    public IPage GetPageById(Guid pageId) {
      if (m_pages == null) {
        throw new InvalidOperationException(Strings.ObjectNotInitialized);
      }
      // Linear search; if several pages share an Id, the first in the array is used.
      IPage page = Array.Find(m_pages,
                              delegate(IPage currentPage) {
                                if (currentPage.Id == pageId) { return true; }
                                return false;
                              }
                             );
      // An unknown Id throws instead of returning null, so ShowPage never passes null to the host.
      if (page == null) {
        throw new ApplicationException(Strings.PageNotFound);
      }
      return page;
    }

    public void ShowPage(PageLink pageLink) {
      if (m_pageContainerHostControl == null) {
        throw new InvalidOperationException(Strings.ObjectNotInitialized);
      }
  
      IPage page = GetPageById(pageLink.PageId);
      // Suppresses background painting while the host swaps pages; the finally block clears the
      // flag even if showing fails.
      m_paintDisabled = true;
      try {
        if (m_pageContainerHostControl.ShowPage(page, pageLink.Data)) {
          // Copying the delegate to a local means a subscriber removed between the null check and
          // the call cannot cause a null invocation.
          PageChangedEventHandler handlers = PageChanged;
          if (handlers != null) {
            handlers(this, new PageChangedEventArgs(pageLink));
          }
        }
      } finally {
        m_paintDisabled = false;
      }
    }

    private void SetPageContainerHost(
      IPageContainerHostControl pageContainerHostControl) {
      m_paintDisabled = true;
      this.SuspendLayout();

      try {
        m_pageContainerHostControl = pageContainerHostControl;


        m_pageContainerHostControl.Control.Dock = DockStyle.Fill;
        m_pageContainerHostControl.Control.TabIndex = 1;
        this.Controls.Add(m_pageContainerHostControl.Control);
        // Moving the host to child index 0 makes WinForms dock it last, so the top-docked header
        // takes its strip first and Fill gets the remaining area.
        this.Controls.SetChildIndex(m_pageContainerHostControl.Control, 0);
      } finally {
        m_paintDisabled = false;
        this.ResumeLayout ();
        // Repaints once the flag is cleared, so the background skipped during setup is drawn.
        this.Invalidate ();
      }
    }

    protected override void OnPaintBackground(PaintEventArgs e) {
      // base.OnPaintBackground is not called, so nothing is painted while the flag is set.
      if (!m_paintDisabled) {
        if (VisualStyleRenderer.IsSupported &&
            VisualStyleRenderer.IsElementDefined(VisualStyleElement.ExplorerBar.HeaderBackground.Normal)) {
          VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.HeaderBackground.Normal);
          renderer.DrawBackground(e.Graphics, this.ClientRectangle);
        } else {
          using (SolidBrush brush = new SolidBrush(Color.FromArgb(255, 122, 161, 230))) {
            e.Graphics.FillRectangle(brush, this.ClientRectangle);
          }
        }
      }
    }


    private void PageNavigationControl_Resize(object sender, EventArgs e) {
      // Forces a full repaint so the background fills the new ClientRectangle.
      this.Invalidate ();
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
        if (m_pages != null) {
          // The control owns the pages passed to Initialize; pages that do not implement
          // IDisposable are skipped.
          foreach (IPage disposableObject in m_pages) {
            IDisposable objectToDispose = disposableObject as IDisposable;
            if (objectToDispose != null) {
              objectToDispose.Dispose();
            }
          }
        }
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.m_headerControl = new Ralvatix.Tools.UIBlocks.PageNavigationFramework.HeaderControl();
      this.SuspendLayout();
      // 
      // m_headerControl
      // 
      this.m_headerControl.BackColor = System.Drawing.Color.Transparent;
      this.m_headerControl.Dock = System.Windows.Forms.DockStyle.Top;
      this.m_headerControl.Location = new System.Drawing.Point(7, 0);
      this.m_headerControl.Name = "m_headerControl";
      this.m_headerControl.Padding = new System.Windows.Forms.Padding(0, 0, 0, 7);
      this.m_headerControl.PageLinks = new PageLink[0];
      this.m_headerControl.Size = new System.Drawing.Size(628, 88);
      this.m_headerControl.TabIndex = 0;
      // 
      // PageNavigationControl
      // 
      this.BackColor = System.Drawing.SystemColors.Control;
      this.Controls.Add(this.m_headerControl);
      this.Name = "PageNavigationControl";
      this.Padding = new System.Windows.Forms.Padding(7, 0, 7, 7);
      this.Size = new System.Drawing.Size(642, 497);
      this.Resize += new System.EventHandler(this.PageNavigationControl_Resize);
      this.ResumeLayout(false);
    }

    private System.ComponentModel.IContainer components;
    private HeaderControl m_headerControl;

    private bool m_paintDisabled = false;
  }

  /// <summary>
  /// Carries the link that was passed to ShowPage when the host reported success.
  /// </summary>
  public class PageChangedEventArgs : EventArgs {
    public PageChangedEventArgs(PageLink newPageLink) {
    m_newPageLink = newPageLink;
    }

    public PageLink NewPageLink {
      get { return m_newPageLink; }
    }

    readonly PageLink m_newPageLink;
  }
}
