/*
 * Lays out a header strip of "<" and ">" buttons around an "n / m" label above a page area, and
 * keeps every added page in m_pages. AddControl registers a page, grows the pager to fit it and
 * shows the first page added. ShowPage swaps the single page shown and refreshes the header.
 * SaveChanges, IsValid and ValidatedStateChanged are passed through to whichever pages implement
 * ISaveChanges, and Dispose releases every page, not only the one on show.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.SortFilterSelect;

namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
    /// <summary>
    /// Shows the settings controls of a composite sort or filter action one page at a time, with
    /// previous/next buttons; saving saves every page, and it is valid when every page is.
    /// </summary>
    public class PagerControl : UserControl, ISaveChanges
    {
        /// <summary>
        /// Holds every page in the order added; the index into this list is m_currentPage.
        /// </summary>
        private readonly List<Control> m_pages = new List<Control>();
        private readonly Panel m_pagePanel;
        private readonly Button m_previousButton;
        private readonly Button m_nextButton;
        private readonly Label m_pageLabel;
        /// <summary>
        /// -1 means no page has been shown yet; AddControl tests it to show the first page.
        /// </summary>
        private int m_currentPage = -1;

        public PagerControl()
        {
            m_previousButton = new Button { Text = "<", Width = 30, Dock = DockStyle.Left };
            m_nextButton = new Button { Text = ">", Width = 30, Dock = DockStyle.Right };
            m_pageLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            var header = new Panel { Dock = DockStyle.Top, Height = 26 };
            header.Controls.Add(m_pageLabel);
            header.Controls.Add(m_previousButton);
            header.Controls.Add(m_nextButton);
            // The Fill panel is added before the Top header because WinForms docks the last-added
            // control first, so the header takes its strip and the page area gets the rest.
            m_pagePanel = new Panel { Dock = DockStyle.Fill };
            Controls.Add(m_pagePanel);
            Controls.Add(header);
            // The index can step outside the page range; ShowPage ignores that.
            m_previousButton.Click += (sender, e) => ShowPage(m_currentPage - 1);
            m_nextButton.Click += (sender, e) => ShowPage(m_currentPage + 1);
            // Starts at the header height only; AddControl grows it as pages arrive.
            Size = new Size(250, header.Height);
        }

        /// <summary>
        /// Adds a page; the control takes the whole page area, and the pager grows to the largest page.
        /// </summary>
        public void AddControl(Control control)
        {
            if (control == null)
            {
                return;
            }

            m_pages.Add(control);
            ISaveChanges saveChanges = control as ISaveChanges;
            if (saveChanges != null)
            {
                // Lets a change in one page's validity reach listeners of the pager.
                saveChanges.ValidatedStateChanged += OnPageValidatedStateChanged;
            }
            // The size only grows, for example 250x26 with a 300x200 page becomes 300x226, the
            // extra 26 being the header height.
            Size = new Size(Math.Max(Width, control.Width), Math.Max(Height, control.Height + 26));
            control.Dock = DockStyle.Fill;
            // Only the first page is shown automatically; later pages only update the count and
            // buttons.
            if (m_currentPage < 0)
            {
                ShowPage(0);
            }
            else
            {
                UpdateHeader();
            }
        }

        private void ShowPage(int index)
        {
            if (index < 0 || index >= m_pages.Count)
            {
                return;
            }

            // Clear detaches the old page without disposing it, since m_pages still holds it.
            m_pagePanel.Controls.Clear();
            m_pagePanel.Controls.Add(m_pages[index]);
            m_currentPage = index;
            UpdateHeader();
        }

        private void UpdateHeader()
        {
            m_pageLabel.Text = string.Format("{0} / {1}", m_currentPage + 1, m_pages.Count);
            m_previousButton.Enabled = m_currentPage > 0;
            // With one page both buttons are disabled.
            m_nextButton.Enabled = m_currentPage < m_pages.Count - 1;
        }

        private void OnPageValidatedStateChanged(object sender, EventArgs e)
        {
            // Copied to a local so the null check and the call see the same delegate; the sender
            // becomes the pager.
            EventHandler handler = ValidatedStateChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #region ISaveChanges

        public void SaveChanges()
        {
            // Pages that do not implement ISaveChanges are skipped.
            foreach (ISaveChanges page in m_pages.OfType<ISaveChanges>())
            {
                page.SaveChanges();
            }
        }

        /// <summary>
        /// True when every page is valid; the setter is ignored.
        /// </summary>
        public bool IsValid
        {
            // True when no page implements ISaveChanges, including when there are no pages.
            get { return m_pages.OfType<ISaveChanges>().All(page => page.IsValid); }
            set { }
        }

        public event EventHandler ValidatedStateChanged;

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Pages not on show are not children, so they are disposed here.
                foreach (Control page in m_pages)
                {
                    page.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
