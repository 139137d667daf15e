// Stand-in for Microsoft.Reporting.WinForms.ReportViewer: a plain viewer of a LocalReport. RefreshReport renders the
// report's pages (LocalReport's text pages) as images and shows the current one; paging, zoom, find, print.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    public enum ZoomMode
    {
        FullPage,
        PageWidth,
        Percent
    }

    public enum DisplayMode
    {
        Normal,
        PrintLayout
    }

    public sealed class ReportErrorEventArgs : EventArgs
    {
        internal ReportErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }

        public bool Handled { get; set; }
    }

    public delegate void ReportErrorEventHandler(object sender, ReportErrorEventArgs e);

    public sealed class RenderingCompleteEventArgs : EventArgs
    {
        internal RenderingCompleteEventArgs(Warning[] warnings, Exception exception)
        {
            Warnings = warnings;
            Exception = exception;
        }

        public Warning[] Warnings { get; private set; }

        public Exception Exception { get; private set; }
    }

    public delegate void RenderingCompleteEventHandler(object sender, RenderingCompleteEventArgs e);

    public sealed class PageNavigationEventArgs : CancelEventArgs
    {
        internal PageNavigationEventArgs(int newPage)
        {
            NewPage = newPage;
        }

        public int NewPage { get; private set; }
    }

    public delegate void PageNavigationEventHandler(object sender, PageNavigationEventArgs e);

    /// <summary>Shows the pages of a local report.</summary>
    public class ReportViewer : UserControl
    {
        private const string PageDeviceInfo = "<DeviceInfo><OutputFormat>PNG</OutputFormat></DeviceInfo>";
        private readonly PictureBox m_page = new PictureBox { SizeMode = PictureBoxSizeMode.AutoSize };
        private readonly Panel m_canvas = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = SystemColors.AppWorkspace };
        private LocalReport m_localReport = new LocalReport();
        private readonly List<Image> m_pages = new List<Image>();
        private List<List<string>> m_pageLines = new List<List<string>>();
        private int m_currentPage;
        private string m_findText;
        private int m_foundPage;
        private ZoomMode m_zoomMode = ZoomMode.Percent;
        private int m_zoomPercent = 100;

        public event ReportErrorEventHandler ReportError;

        public event RenderingCompleteEventHandler RenderingComplete;

        /// <summary>Raised when the user asks to refresh the report.</summary>
        public event CancelEventHandler ReportRefresh;

        public event PageNavigationEventHandler PageNavigation;

        public ReportViewer()
        {
            m_canvas.Controls.Add(m_page);
            Controls.Add(m_canvas);
            ShowToolBar = true;
            ShowContextMenu = true;
            DocumentMapCollapsed = true;
        }

        public LocalReport LocalReport
        {
            get { return m_localReport; }
        }

        /// <summary>
        /// Messages is kept but never read in this stub, whereas the library's viewer takes the
        /// texts of its toolbar and other UI from it when set.
        /// </summary>
        public IReportViewerMessages Messages { get; set; }

        /// <summary>
        /// ShowToolBar is only a stored flag in this stub. No toolbar is drawn, so setting it
        /// changes nothing, while the library's viewer shows or hides its toolbar by it.
        /// ShowContextMenu and DocumentMapCollapsed are likewise set but never read here.
        /// </summary>
        public bool ShowToolBar { get; set; }

        public bool ShowContextMenu { get; set; }

        public bool DocumentMapCollapsed { get; set; }

        public DisplayMode DisplayMode { get; private set; }

        public ZoomMode ZoomMode
        {
            get { return m_zoomMode; }
            set { m_zoomMode = value; ShowCurrentPage(); }
        }

        public int ZoomPercent
        {
            get { return m_zoomPercent; }
            set { m_zoomPercent = value; ShowCurrentPage(); }
        }

        /// <summary>The page shown, from 1; 0 when nothing is rendered.</summary>
        public int CurrentPage
        {
            get { return m_currentPage; }
            set
            {
                if (value < 1 || value > m_pages.Count || value == m_currentPage)
                {
                    return;
                }
                var args = new PageNavigationEventArgs(value);
                PageNavigationEventHandler handler = PageNavigation;
                if (handler != null)
                {
                    handler(this, args);
                }
                if (!args.Cancel)
                {
                    m_currentPage = value;
                    ShowCurrentPage();
                }
            }
        }

        public int GetTotalPages()
        {
            return m_pages.Count;
        }

        /// <summary>
        /// SetDisplayMode in this stub only records the mode and redraws the same page image. In
        /// PrintLayout mode the library's viewer switches to a print-preview layout instead.
        /// </summary>
        public void SetDisplayMode(DisplayMode mode)
        {
            DisplayMode = mode;
            ShowCurrentPage();
        }

        /// <summary>Renders the local report again and shows its first page.</summary>
        public void RefreshReport()
        {
            ClearPages();
            Warning[] warnings = null;
            Exception error = null;
            try
            {
                if (m_localReport.HasDefinition)
                {
                    var streams = new List<MemoryStream>();
                    m_localReport.Render("IMAGE", PageDeviceInfo, (name, extension, encoding, mimeType, willSeek) =>
                    {
                        var stream = new MemoryStream();
                        streams.Add(stream);
                        return stream;
                    }, out warnings);
                    foreach (MemoryStream stream in streams)
                    {
                        stream.Position = 0;
                        m_pages.Add(new Bitmap(stream));
                    }
                    m_pageLines = m_localReport.GetPages(PageDeviceInfo);
                }
            }
            catch (Exception e)
            {
                error = e;
                var args = new ReportErrorEventArgs(e);
                ReportErrorEventHandler errorHandler = ReportError;
                if (errorHandler != null)
                {
                    errorHandler(this, args);
                }
                if (!args.Handled)
                {
                    m_page.Image = null;
                }
            }
            m_currentPage = m_pages.Count > 0 ? 1 : 0;
            ShowCurrentPage();
            RenderingCompleteEventHandler handler = RenderingComplete;
            if (handler != null)
            {
                handler(this, new RenderingCompleteEventArgs(warnings ?? new Warning[0], error));
            }
        }

        /// <summary>Asks the user to refresh (ReportRefresh), then renders again.</summary>
        public void OnRefreshRequested()
        {
            var args = new CancelEventArgs();
            CancelEventHandler handler = ReportRefresh;
            if (handler != null)
            {
                handler(this, args);
            }
            if (!args.Cancel)
            {
                RefreshReport();
            }
        }

        public void Reset()
        {
            ClearPages();
            m_localReport = new LocalReport();
            m_currentPage = 0;
            ShowCurrentPage();
        }

        /// <summary>Rendering is synchronous here, so there is nothing to cancel.</summary>
        public bool CancelRendering(int millisecondsTimeout)
        {
            return true;
        }

        /// <summary>Goes to the first page from startPage that holds the text; returns it, or 0.</summary>
        public int Find(string searchString, int startPage)
        {
            m_findText = searchString;
            for (int i = Math.Max(1, startPage); i <= m_pageLines.Count; i++)
            {
                if (m_pageLines[i - 1].Exists(line => line.IndexOf(searchString, StringComparison.CurrentCultureIgnoreCase) >= 0))
                {
                    m_foundPage = i;
                    CurrentPage = i;
                    return i;
                }
            }
            m_foundPage = 0;
            return 0;
        }

        public int FindNext()
        {
            return m_findText == null || m_foundPage == 0 ? 0 : Find(m_findText, m_foundPage + 1);
        }

        /// <summary>Prints the rendered pages with the print dialog.</summary>
        public void PrintDialog()
        {
            // PrintDialog returns nothing in this stub, whereas the library's method returns the
            // DialogResult of the dialog; here the pages are printed only when the user picks OK
            // and at least one page is rendered.
            using (var document = new PrintDocument())
            using (var dialog = new PrintDialog { Document = document, UseEXDialog = true })
            {
                DialogResult result = dialog.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    int page = 0;
                    document.PrintPage += (sender, e) =>
                    {
                        e.Graphics.DrawImage(m_pages[page], e.PageBounds);
                        e.HasMorePages = ++page < m_pages.Count;
                    };
                    if (m_pages.Count > 0)
                    {
                        document.Print();
                    }
                }
            }
        }

        /// <summary>Page settings of printing, edited by the page setup dialog.</summary>
        private PageSettings m_pageSettings = new PageSettings();

        private int TotalPages
        {
            get { return m_pages.Count; }
        }

        /// <summary>Asks for a file name and saves the report there in the extension's format.</summary>
        private void OnExport(object sender, ReportExportEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }
            string extension = e.Extension.Name == "PDF" ? "pdf" : e.Extension.Name == "Excel" ? "xls" : e.Extension.Name == "IMAGE" ? "tif" : "xml";
            using (var dialog = new SaveFileDialog { FileName = m_localReport.DisplayName + "." + extension, Filter = e.Extension.LocalizedName + "|*." + extension })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                using (var file = new FileStream(dialog.FileName, FileMode.Create, FileAccess.Write))
                {
                    Warning[] warnings;
                    m_localReport.Render(e.Extension.Name, null, (name, ext, encoding, mimeType, willSeek) => file, out warnings);
                }
            }
        }

        /// <summary>Edits the page settings of printing in the page setup dialog.</summary>
        private void OnPageSetup(object sender, EventArgs e)
        {
            using (var dialog = new PageSetupDialog { PageSettings = m_pageSettings })
            {
                dialog.ShowDialog(this);
            }
        }

        private void ClearPages()
        {
            foreach (Image image in m_pages)
            {
                image.Dispose();
            }
            m_pages.Clear();
            m_pageLines = new List<List<string>>();
        }

        private void ShowCurrentPage()
        {
            if (m_currentPage < 1 || m_currentPage > m_pages.Count)
            {
                m_page.Image = null;
                return;
            }
            Image page = m_pages[m_currentPage - 1];
            float scale;
            switch (m_zoomMode)
            {
                case ZoomMode.FullPage:
                    scale = Math.Min((float)m_canvas.ClientSize.Width / page.Width, (float)m_canvas.ClientSize.Height / page.Height);
                    break;
                case ZoomMode.PageWidth:
                    scale = (float)m_canvas.ClientSize.Width / page.Width;
                    break;
                default:
                    scale = m_zoomPercent / 100f;
                    break;
            }
            scale = Math.Max(scale, 0.05f);
            m_page.Image = new Bitmap(page, Math.Max(1, (int)(page.Width * scale)), Math.Max(1, (int)(page.Height * scale)));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ClearPages();
            }
            base.Dispose(disposing);
        }
    }
}
