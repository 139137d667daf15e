/*
 * Provides a report-viewer toolbar that holds a ReportViewer and turns clicks either into direct
 * viewer actions or into events for the hosting form. Paging, the page combo and text search act
 * on the viewer itself, and they read its page count through reflection. Refresh, print, page
 * setup, help, stop, export, zoom, layout and the three show/hide toggles only raise events that
 * the host must handle. The constructor builds every item before filling the zoom list and export
 * menu. ReportView must be assigned before any paging, find or export item is used, and assigning
 * it also makes the page combo follow the viewer's own navigation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TD.SandBar;
using ToolBar = TD.SandBar.ToolBar;
using Ralvatix.Reporting.Designer.Resources;
using Microsoft.Reporting.WinForms;
using System.ComponentModel;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Designer.Viewer
{
    /// <summary>
    /// Summary description for ReportViewerToolBar.
    /// </summary>
    public class ReportViewerToolBar : ToolBar
    {
        /// <summary>
        /// Report Viewer Control
        /// </summary>
        private ReportViewer repView;

        private ComboBoxItem cboZoom;
        private ComboBoxItem currentPageCombo;
        private ButtonItem documentMapBtn;
        private DropDownMenuItem exportBtn;
        private ButtonItem findBtn;
        private ComboBoxItem findCombo;
        private ButtonItem findNextBtn;
        private System.Windows.Forms.ToolStripTextBox findText;
        private ButtonItem firstBtn;
        private ButtonItem helpBtn;
        private ButtonItem layoutBtn;
        private ButtonItem moveLastBtn;
        private ButtonItem moveNextBtn;
        private ButtonItem movePreviousBtn;
        private ButtonItem pageSetupBtn;
        private ButtonItem printBtn;
        private ButtonItem refreshBtn;
        private ButtonItem showReportParamsBtn;
        private ButtonItem showSnapshotListBtn;
        private ButtonItem stopRenderingBtn;

        /// <summary>
        /// Maps each zoom label shown in cboZoom to the arguments sent with ChangeZoomingEvent.
        /// ChangeZoom looks entries up by the combo item's text, so keys and combo items must stay
        /// identical strings.
        /// </summary>
        private readonly Dictionary<string, ZoomChangeEventArgs> m_zoomings =
           new Dictionary<string, ZoomChangeEventArgs>();

        #region Intialization

        /// <summary>
        /// Constractor
        /// </summary>
        public ReportViewerToolBar()
        {
            // Order matters: Intialize creates cboZoom and exportBtn, which setupZoomCombo and
            // IntializeExportList then fill, so calling either of those first would dereference
            // null fields.
            Intialize();
            setupZoomCombo();
            IntializeExportList();
            // documentMapBtn is added to the toolbar but starts hidden; its toggle handler and
            // DocumentMapState still work on its Checked flag.
            documentMapBtn.Visible = false;
        }

        /// <summary>
        /// add export option
        /// </summary>
        private void IntializeExportList()
        {
            // Clearing first keeps the menu at exactly these two entries even if it already holds
            // items.
            exportBtn.Items.Clear();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ReportViewerToolBar));

            MenuButtonItem btnExcel = new MenuButtonItem();
            btnExcel.Text = Strings.ExportExcel;
            // DropDownItem_Activate compares this Tag with rendering extension names, so it must
            // match the viewer's extension name exactly.
            btnExcel.Tag = "Excel";
            btnExcel.Image = ((System.Drawing.Image)(resources.GetObject("btnExcel.Image")));


            // Both menu entries share one handler, which tells them apart by the sender's Tag.
            btnExcel.Activate += DropDownItem_Activate;

            exportBtn.Items.Add(btnExcel);

            MenuButtonItem btnPDF = new MenuButtonItem();
            btnPDF.Text = Strings.ExportPDF;
            btnPDF.Tag = "PDF";
            btnPDF.Image = ((System.Drawing.Image)(resources.GetObject("btnPdf.Image")));


            btnPDF.Activate += DropDownItem_Activate;

            exportBtn.Items.Add(btnPDF);
        }

        #endregion

        #region events 

        /// <summary>
        /// Refresh event
        /// </summary>
        public event EventHandler RefreshEvent;

        /// <summary>
        /// Stop Rendering event
        /// </summary>
        public event System.EventHandler StopRenderingEvent;


        /// <summary>
        /// Back To Parent event
        /// </summary>
        public event System.EventHandler BackToParentReportEvent;

        /// <summary>
        /// Show/Hide Snapshots event
        /// </summary>
        public event EventHandler<BoolValueEventArg> ShowHideSnapshotsEvent;

        /// <summary>
        /// Show/Hide Report Params event
        /// </summary>
        public event EventHandler<BoolValueEventArg> ShowHideReportParamsEvent;

        /// <summary>
        /// Show/Hide document event
        /// </summary>
        public event EventHandler<BoolValueEventArg> ShowHideDocMapEvent;

        /// <summary>
        /// Print event
        /// </summary>
        public event System.EventHandler PrintEvent;

        /// <summary>
        /// Change page layout event
        /// </summary>
        public event EventHandler<BoolValueEventArg> LayoutEvent;

        /// <summary>
        /// Zooming event
        /// </summary>
        public event EventHandler<ZoomChangeEventArgs> ChangeZoomingEvent;

        /// <summary>
        /// Page setup event
        /// </summary>
        public event System.EventHandler PageSetupEvent;

        /// <summary>
        /// Export event
        /// </summary>
        public event EventHandler<ReportExportEventArgs> ExportReportEvent;

        /// <summary>
        /// Help document event
        /// </summary>
        public event EventHandler HelpEvent;
        #endregion

        #region overrides

        /// <summary>
        /// Intializes the tool bar
        /// </summary>
        private void Intialize()
        {
            // Button images are read by name from the resources attached to this class;
            // IntializeExportList reads its images the same way.
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ReportViewerToolBar));

            showSnapshotListBtn = new ButtonItem();
            showReportParamsBtn = new ButtonItem();
            documentMapBtn = new ButtonItem();
            firstBtn = new ButtonItem();
            movePreviousBtn = new ButtonItem();
            currentPageCombo = new ComboBoxItem();
            moveNextBtn = new ButtonItem();
            moveLastBtn = new ButtonItem();
            stopRenderingBtn = new ButtonItem();
            refreshBtn = new ButtonItem();
            printBtn = new ButtonItem();
            layoutBtn = new ButtonItem();
            pageSetupBtn = new ButtonItem();
            exportBtn = new DropDownMenuItem();
            cboZoom = new ComboBoxItem();
            helpBtn = new ButtonItem();
            findText = new System.Windows.Forms.ToolStripTextBox();
            findCombo = new ComboBoxItem();
            findBtn = new ButtonItem();
            findNextBtn = new ButtonItem();
            // Layout is suspended while properties are set and items are added, and it is resumed
            // at the end without forcing an immediate layout pass.
            SuspendLayout();
            //
            // btnShowHideParams
            //
            showSnapshotListBtn.Checked = false;
            // This button shows the show-parameters icon and tooltip, but its Activate raises
            // ShowHideSnapshotsEvent through showViewerParamsBtn_CheckedChanged.
            showSnapshotListBtn.Icon = LR.GetIcon("showparms.ico");
            showSnapshotListBtn.ToolTipText = Strings.ReportViewerShowHideParms;
            showSnapshotListBtn.Activate += new EventHandler(showViewerParamsBtn_CheckedChanged);
            //
            // btnShowHideReportParams
            //
            showReportParamsBtn.Checked = false;
            showReportParamsBtn.Icon = LR.GetIcon("ShowReportParams.ico");
            showReportParamsBtn.ToolTipText = Strings.ReportViewerShowHideReportParams;
            showReportParamsBtn.Activate += new EventHandler(showReportParamsBtn_CheckedChanged);
            //
            // btnDocumentMap
            //

            documentMapBtn.Checked = false;
            documentMapBtn.Image = ((System.Drawing.Image)(resources.GetObject("btnDocumentMap.Image")));
            documentMapBtn.ToolTipText = Strings.ReportViewerShowHideDocMap;
            documentMapBtn.Activate += new EventHandler(showDocumentMapBtn_CheckedChanged);

            //
            // btnFirst
            //
            firstBtn.BeginGroup = true;
            firstBtn.Image = ((System.Drawing.Image)(resources.GetObject("btnFirst.Image")));
            firstBtn.ToolTipText = Strings.ReportViewerFirstPage;
            firstBtn.Activate += new EventHandler(firstBtn_Click);
            //
            // btnMovePrevious
            //

            movePreviousBtn.Image = ((System.Drawing.Image)(resources.GetObject("btnMovePrevious.Image")));
            movePreviousBtn.ToolTipText = Strings.ReportViewerPreviousPage;
            movePreviousBtn.Activate += new EventHandler(movePreviousBtn_Click);


            // The page combo is editable (DropDown, not DropDownList) so a page number can be
            // typed. Every text change, whether typed or set by code, goes through
            // currentPageCombo_TextChanged.
            currentPageCombo.DropDownStyle = ComboBoxStyle.DropDown;
            currentPageCombo.ControlHeight = 21;
            currentPageCombo.MinimumControlWidth = 50;
            currentPageCombo.ToolTipText = Strings.ReportViewerCurrentPage;
            currentPageCombo.ComboBox.TextChanged += new EventHandler(currentPageCombo_TextChanged);
            //
            // btnMoveNext
            //

            moveNextBtn.Image = ((System.Drawing.Image)(resources.GetObject("btnMoveNext.Image")));
            moveNextBtn.ToolTipText = Strings.ReportViewerNextPage;
            moveNextBtn.Activate += new EventHandler(moveNextBtn_Click);

            //
            // btnMoveLast
            //

            moveLastBtn.Image = ((System.Drawing.Image)(resources.GetObject("btnMoveLast.Image")));
            moveLastBtn.ToolTipText = Strings.ReportViewerLastPage;
            moveLastBtn.Activate += new EventHandler(moveLastBtn_Click);

            //
            // btnStopRendering
            //
            stopRenderingBtn.BeginGroup = true;
            stopRenderingBtn.Icon = LR.GetIcon("CriticalError.ico");
            stopRenderingBtn.ToolTipText = Strings.ReportViewerStopRendering;
            stopRenderingBtn.Activate += new EventHandler(stopRenderingBtn_Click);

            //
            // btnRefresh
            //

            refreshBtn.Image = ((System.Drawing.Image)(resources.GetObject("btnRefresh.Image")));
            refreshBtn.ToolTipText = Strings.ReportViewerRefresh;
            refreshBtn.Activate += new EventHandler(refreshBtn_Click);


            //
            // btnPrint
            //
            printBtn.BeginGroup = true;
            printBtn.Image = ((System.Drawing.Image)(resources.GetObject("btnPrint.Image")));
            printBtn.ToolTipText = Strings.ReportViewerPrint;
            printBtn.Activate += new EventHandler(printBtn_Click);
            //
            // btnLayout
            //
            layoutBtn.BeginGroup = true;
            layoutBtn.Image = ((System.Drawing.Image)(resources.GetObject("btnLayout.Image")));
            layoutBtn.ToolTipText = Strings.ReportViewerPrintLayout;
            layoutBtn.Activate += new EventHandler(layoutBtn_CheckedChanged);
            //
            // btnPageSetup
            //

            pageSetupBtn.Image = ((System.Drawing.Image)(resources.GetObject("btnPageSetup.Image")));
            pageSetupBtn.ToolTipText = Strings.ReportViewerPageSetup;
            pageSetupBtn.Activate += new EventHandler(pageSetupBtn_Click);

            //
            // btnExport
            //

            exportBtn.Image = ((System.Drawing.Image)(resources.GetObject("btnExport.Image")));
            exportBtn.BeginGroup = true;
            exportBtn.ToolTipText = Strings.ReportViewerExportReport;
            //
            // cboZoom
            //
            cboZoom.DropDownStyle = ComboBoxStyle.DropDownList;
            // cboZoom is a DropDownList, so only labels taken from m_zoomings can be chosen. Each
            // selection change, including one set from code, calls ChangeZoom.
            cboZoom.BeginGroup = true;
            cboZoom.ControlHeight = 21;
            cboZoom.MinimumControlWidth = 130;
            cboZoom.ToolTipText = Strings.ReportViewerZoom;
            cboZoom.ComboBox.SelectedIndexChanged += new EventHandler(cboZoom_SelectedIndexChanged);
            //
            // btnHelp
            //
            helpBtn.BeginGroup = true;
            helpBtn.Image = ((System.Drawing.Image)(resources.GetObject("btnHelp.Image")));
            helpBtn.ToolTipText = Strings.ReportViewerHelp;
            helpBtn.Activate += new EventHandler(helpBtn_Click);
            //
            // txtFind
            //

            findText.Name = "txtFind";
            findText.Size = new System.Drawing.Size(100, 25);
            findText.ToolTipText = Strings.ReportViewerFind;
            findText.TextChanged += new EventHandler(FindText_TextChanged);
            //
            // cboFind
            //
            findCombo.BeginGroup = true;
            // The find combo keeps earlier search terms as its items, which findBtn_Click adds,
            // and stays editable for new text.
            findCombo.ToolTipText = Strings.ReportViewerFind;
            findCombo.DropDownStyle = ComboBoxStyle.DropDown;
            findCombo.ControlHeight = 21;
            findCombo.MinimumControlWidth = 100;
            findCombo.ComboBox.TextChanged += new EventHandler(findCombo_TextChanged);
            //
            // btnFind
            //

            findBtn.Image = ((System.Drawing.Image)(resources.GetObject("btnFind.Image")));
            findBtn.ToolTipText = Strings.ReportViewerFindThis;
            findBtn.Activate += new EventHandler(findBtn_Click);
            //
            // btnFindNext
            //

            findNextBtn.Image = ((System.Drawing.Image)(resources.GetObject("btnFindNext.Image")));
            findNextBtn.ToolTipText = Strings.ReportViewerFindNext;
            findNextBtn.Activate += new EventHandler(findNextBtn_Click);
            // Find Next starts disabled and is enabled only after findBtn_Click finds a match,
            // because FindNext continues a search that Find has started.
            findNextBtn.Enabled = false;

            //
            // ToolBar
            //
            AllowDrop = true;
            Anchor = AnchorStyles.None;
            Dock = DockStyle.None;
            DockLine = 1;
            Guid = new System.Guid("ED329B4B-765E-44b6-9EBF-0501F3F476A1");
            // Display order comes from this array, not from the creation order above; for example,
            // refresh follows the paging buttons while stop sits near the end.
            Items.AddRange(new ToolbarItemBase[] {
                showSnapshotListBtn,showReportParamsBtn,documentMapBtn,firstBtn,movePreviousBtn,
                currentPageCombo,moveNextBtn,moveLastBtn,refreshBtn,
                printBtn,layoutBtn,pageSetupBtn,findCombo,findBtn,findNextBtn,
                exportBtn,cboZoom,stopRenderingBtn,helpBtn});
            Location = new System.Drawing.Point(0, 0);
            Name = "reportViewerToolBar";
            Size = new System.Drawing.Size(855, 25);
            TabIndex = 1;
            Text = Strings.ReportVeiwerTitle;
            ResumeLayout(false);

        }


        /// <summary>
        /// Load Current Page
        /// </summary>
        public void LoadCurrentPage()
        {
            // Writes the current page into the combo first, then rebuilds the page list; both
            // steps do nothing when the viewer reports no pages.
            displayCurrentPage();
            loadPagesList();
        }

        private void loadPagesList()
        {
            int totalPages = GetReportTotalPages();
            // With zero pages the existing list and tooltip are left untouched.
            if (totalPages > 0)
            {

                currentPageCombo.Items.Clear();
                // Fills the items "1" through totalPages; for 3 pages the list is "1", "2", "3",
                // and the tooltip reads "2 / 3" while page 2 is current.
                for (int i = 1; i < totalPages + 1; i++)
                {
                    currentPageCombo.Items.Add(i.ToString());
                }
                currentPageCombo.ToolTipText = repView.CurrentPage.ToString().Trim() + " / " + totalPages;
            }
        }

        /// <summary>
        /// Enabled and Disabled Buttons For Render
        /// </summary>
        /// <param name="status">true to enabled</param>
        public void EnabledButtonsForRender(bool status)
        {
            // Each item is cast to ToolbarItemBase, the element type passed to Items.AddRange in
            // Intialize.
            foreach (var btn in this.Items)
            {
                ((ToolbarItemBase)btn).Enabled = status;
            }
            // The stop button always takes the opposite state, so it is usable only while
            // everything else is disabled.
            stopRenderingBtn.Enabled = !status;
            // Find Next is disabled in both cases, so it becomes usable again only after a new
            // Find succeeds.
            findNextBtn.Enabled = false;
        }


        /// <summary>
        /// Lock and UnLock First, PrevPage, NextPage and LastPage. 
        /// </summary>
        /// <param name="status">true to lock</param>
        public void LockUnlockMovingButtons(bool status)
        {
            // A true status disables the four paging buttons; the page combo and all other items
            // keep their state.
            firstBtn.Enabled = !status;
            movePreviousBtn.Enabled = !status;
            moveNextBtn.Enabled = !status;
            moveLastBtn.Enabled = !status;

        }

        #endregion

        #region buttons events

        /// <summary>
        /// show / hide snapshots
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void showViewerParamsBtn_CheckedChanged(object sender, EventArgs e)
        {
            // The handler is copied to a local so that a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            EventHandler<BoolValueEventArg> showHideReportParams = ShowHideSnapshotsEvent;
            if (showHideReportParams != null)
            {
                // The event carries the Checked value from before the click, and the flag is
                // flipped only afterwards; a first click sends false and leaves the button
                // checked.
                showHideReportParams(this, new BoolValueEventArg(showSnapshotListBtn.Checked));
            }
            showSnapshotListBtn.Checked = !showSnapshotListBtn.Checked;
        }


        /// <summary>
        /// show / hide report params
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void showReportParamsBtn_CheckedChanged(object sender, EventArgs e)
        {
            EventHandler<BoolValueEventArg> showHideReportParams = ShowHideReportParamsEvent;
            if (showHideReportParams != null)
            {
                // Follows the same pattern: subscribers receive the pre-click state, then the
                // button's Checked flag is inverted.
                showHideReportParams(this, new BoolValueEventArg(showReportParamsBtn.Checked));
            }
            showReportParamsBtn.Checked = !showReportParamsBtn.Checked;
        }

        /// <summary>
        /// show / hide document map
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void showDocumentMapBtn_CheckedChanged(object sender, EventArgs e)
        {
            EventHandler<BoolValueEventArg> showHideReportParams = ShowHideDocMapEvent;
            if (showHideReportParams != null)
            {
                // As with the other toggles, the event gets the pre-click Checked value before
                // documentMapBtn is flipped.
                showHideReportParams(this, new BoolValueEventArg(documentMapBtn.Checked));
            }
            documentMapBtn.Checked = !documentMapBtn.Checked;
        }

        public bool DocumentMapState()
        {
            // After toggles made through the button, this is the opposite of the last value sent
            // with ShowHideDocMapEvent.
            return documentMapBtn.Checked;
        }

        /// <summary>
        /// current Page combo changes event 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void currentPageCombo_TextChanged(object sender, EventArgs e)
        {
            // Runs on every text change, including writes from displayCurrentPage,
            // ReportChangePage and the revert below. It requires ReportView to be set.
            int originalPage = repView.CurrentPage;

            // Empty text and text equal to the current page are ignored. This is also what stops
            // the code's own writes of the current page from looping back into navigation.
            if (currentPageCombo.ComboBox.Text.Trim().Length > 0 &&
                currentPageCombo.ComboBox.Text.Trim() != originalPage.ToString())
            {
                int lastIndex;
                int totalPages = GetReportTotalPages();
                // Only whole numbers from 1 to totalPages navigate. With 10 pages and page 3
                // showing, typing "7" moves to page 7, while "12", "0" or "x" puts "3" back into
                // the box.
                if (Int32.TryParse(currentPageCombo.ComboBox.Text, out lastIndex) &&
                    lastIndex <= totalPages && lastIndex > 0)
                {
                    repView.CurrentPage = lastIndex;
                    displayCurrentPage();
                }
                else
                {
                    currentPageCombo.ComboBox.Text = originalPage.ToString();
                }

            }
        }

        /// <summary>
        /// change Page event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReportChangePage(object sender, PageNavigationEventArgs e)
        {
            // Copies the page the viewer navigated to into the combo; the resulting TextChanged
            // compares it with repView.CurrentPage and navigates only if they differ.
            if (e != null)
            {
                currentPageCombo.ComboBox.Text = e.NewPage.ToString().Trim();
            }
        }
        /// <summary>
        /// stop rendering
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void stopRenderingBtn_Click(object sender, EventArgs e)
        {
            EventHandler handler = StopRenderingEvent;
            if (handler != null)
            {
                // Subscribers receive null rather than an EventArgs instance, as with every plain
                // EventHandler event raised here.
                handler(this, null);
            }
        }

        /// <summary>
        /// refreshBtn 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void refreshBtn_Click(object sender, EventArgs e)
        {

            EventHandler handler = RefreshEvent;
            if (handler != null)
            {
                handler(this, null);
            }
        }

        /// <summary>
        /// help Button Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void helpBtn_Click(object sender, EventArgs e)
        {

            EventHandler handler = HelpEvent;
            if (handler != null)
            {
                handler(this, null);
            }
        }


        /// <summary>
        /// findCombo TextChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void findCombo_TextChanged(object sender, EventArgs e)
        {
            // Find is enabled only for non-blank text. Any edit disables Find Next so it cannot
            // continue a search for different text.
            findBtn.Enabled = findCombo.ComboBox.Text.Trim().Length > 0;
            findNextBtn.Enabled = false;
        }

        /// <summary>
        /// finding
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void findBtn_Click(object sender, EventArgs e)
        {
            if (findCombo.ComboBox.Text != string.Empty)
            {
                // FindStringExact matches the whole string without regard to case, so each term is
                // stored once in the combo's history.
                if (findCombo.ComboBox.FindStringExact(findCombo.ComboBox.Text) == -1)
                {
                    findCombo.ComboBox.Items.Add(findCombo.ComboBox.Text);
                }
                // The search starts at page 1. A positive result is the page holding the first
                // match, and only then is Find Next enabled.
                if (repView.Find(findCombo.ComboBox.Text, 1) > 0)
                {
                    findNextBtn.Enabled = true;
                }
                else
                {
                    // When nothing matches, the user is told and Find Next stays disabled.
                    MessageBox.Show(Strings.ReportVeiwerFindStringNotFound, Strings.ReportVeiwerTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    findNextBtn.Enabled = false;
                }
            }
        }

        /// <summary>
        /// findText_TextChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FindText_TextChanged(object sender, EventArgs e)
        {
            // Applies the same enabling rule as findCombo_TextChanged, based on the text box's
            // content.
            findBtn.Enabled = findText.Text.Trim().Length > 0;
            findNextBtn.Enabled = false;
        }

        /// <summary>
        /// Finding next
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void findNextBtn_Click(object sender, EventArgs e)
        {
            // FindNext continues from the last match. A result below 1 means no further match, so
            // the button stays disabled until a new Find succeeds.
            if (repView.FindNext() < 1)
            {
                MessageBox.Show(Strings.ReportVeiwerFindStringNotFound, Strings.ReportVeiwerTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                findNextBtn.Enabled = false;
            }
        }

        /// <summary>
        /// Print on click 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void printBtn_Click(object sender, EventArgs e)
        {

            EventHandler handler = PrintEvent;
            if (handler != null)
            {
                handler(this, null);
            }
        }

        /// <summary>
        /// Zooming
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboZoom_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Fires on every selection change, including those set by setupZoomCombo, SetZooming
            // and the layout logic.
            ChangeZoom(cboZoom.ComboBox.SelectedIndex);
        }

        /// <summary>
        /// Change layout
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void layoutBtn_CheckedChanged(object sender, EventArgs e)
        {
            // The flag is flipped before acting, so the branches and the LayoutEvent argument use
            // the new state; the show/hide toggles send the old state instead.
            layoutBtn.Checked = !layoutBtn.Checked;

            if (layoutBtn.Checked)
            {
                // Index 7 holds the whole-page label and index 8 the page-width label, as laid out
                // by setupZoomCombo. These indexes must change if zoom entries are added or
                // reordered.
                ChangeZoom(7);
                cboZoom.ComboBox.SelectedIndex = 7;
                loadPagesList();
            }
            else
            {
                ChangeZoom(8);
                cboZoom.ComboBox.SelectedIndex = 8;
                loadPagesList();
            }

            EventHandler<BoolValueEventArg> handler = LayoutEvent;

            if (handler != null)
            {
                handler(this, new BoolValueEventArg(layoutBtn.Checked));
            }
        }


        /// <summary>
        /// Layout State => return true when the layout is enabled
        /// set value to enable layout is set value to true, and to disable layout set value to false
        /// </summary>
        public bool LayoutState
        {
            get { return layoutBtn.Checked; }
            set
            {
                // Setting the same value does nothing. A change updates the button, zoom and page
                // list as a click does, but it does not raise LayoutEvent.
                if (layoutBtn.Checked != value)
                {
                    layoutBtn.Checked = value;

                    if (layoutBtn.Checked)
                    {
                        ChangeZoom(7);
                        cboZoom.ComboBox.SelectedIndex = 7;
                        loadPagesList();
                    }
                    else
                    {
                        ChangeZoom(8);
                        cboZoom.ComboBox.SelectedIndex = 8;
                        loadPagesList();
                    }
                }
            }
        }

        /// <summary>
        /// Page Setup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pageSetupBtn_Click(object sender, EventArgs e)
        {

            EventHandler handler = PageSetupEvent;
            if (handler != null)
            {
                handler(this, null);
            }
        }

        /// <summary>
        /// DropDownItem_Activate
        /// </summary>
        /// <param name="item"></param>
        /// <param name="e"></param>
        private void DropDownItem_Activate(object item, EventArgs e)
        {

            // item is the clicked MenuButtonItem, and its Tag selects the rendering extension;
            // ReportView must be set.
            if (exportBtn.Items.Count != 0)
            {
                MenuButtonItem obj = (MenuButtonItem)item;
                RenderingExtension[] extensions = repView.LocalReport.ListRenderingExtensions();
                if (extensions.Length != 0)
                {
                    ReportExportEventArgs args = null;
                    foreach (RenderingExtension re in extensions)
                    {
                        // Only extensions named "Excel" or "PDF" are eligible, and no event is
                        // raised if none matches the Tag. For example, the PDF entry's Tag "PDF"
                        // wraps the extension named "PDF".
                        if (re.Name == "Excel" || re.Name == "PDF")
                        {
                            if ((string)obj.Tag == re.Name)
                            {
                                args = new ReportExportEventArgs(re);
                            }
                        }
                    }

                    if (args != null)
                    {
                        EventHandler<ReportExportEventArgs> handler = ExportReportEvent;
                        if (handler != null)
                            handler(this, args);
                    }
                }

            }

        }

        /// <summary>
        /// first PageButton Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void firstBtn_Click(object sender, EventArgs e)
        {
            // With no pages nothing happens. Otherwise the viewer jumps to page 1 and the combo
            // and tooltip are refreshed.
            if (GetReportTotalPages() > 0)
            {
                repView.CurrentPage = 1;
                displayCurrentPage();
            }
        }

        /// <summary>
        /// move to Previous Page Button Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void movePreviousBtn_Click(object sender, EventArgs e)
        {
            if (GetReportTotalPages() > 0)
            {
                // Clamped at page 1: on page 1 the page stays put and only the display is
                // refreshed.
                if (repView.CurrentPage > 1)
                {
                    repView.CurrentPage--;
                }
                displayCurrentPage();
            }
        }


        /// <summary>
        /// move to Next Page Button Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void moveNextBtn_Click(object sender, EventArgs e)
        {
            int totalPages = GetReportTotalPages();
            if (totalPages > 0)
            {
                int nextPage = repView.CurrentPage + 1;
                // Clamped at the last page: with 10 pages, page 10 plus one gives 11, so page 10
                // is kept.
                repView.CurrentPage = nextPage > totalPages ? totalPages : nextPage;
                displayCurrentPage();
            }
        }

        /// <summary>
        /// move to the last Page Button Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void moveLastBtn_Click(object sender, EventArgs e)
        {
            // Jumps straight to the page count; with 12 pages CurrentPage becomes 12, and nothing
            // happens when there are none.
            int totalPages = GetReportTotalPages();
            if (totalPages > 0)
            {
                repView.CurrentPage = totalPages;
                displayCurrentPage();
            }
        }

        /// <summary>
        /// Gets Report Total Pages
        /// </summary>
        /// <returns></returns>
        private int GetReportTotalPages()
        {
            // Reads the page count through reflection. TypeUtilities.GetTypeWithMember supplies a
            // type for the member named "TotalPages", and InvokeMember reads that member as a
            // non-public instance property of repView. The result is unboxed to int, so the member
            // must return an int.
            return (int)TypeUtilities.GetTypeWithMember(repView.GetType(), "TotalPages").InvokeMember(
                "TotalPages",
                 BindingFlags.NonPublic | BindingFlags.Instance |
                 BindingFlags.GetProperty,
                null,
                repView,
                null,
                System.Globalization.CultureInfo.InvariantCulture);

        }

        /// <summary>
        /// displayCurrentPage
        /// </summary>
        private void displayCurrentPage()
        {
            int totalPages = GetReportTotalPages();

            if (totalPages > 0)
            {
                // Setting the text raises currentPageCombo_TextChanged, which returns at once
                // because the text equals the current page; the tooltip becomes, for example, "4 /
                // 12".
                currentPageCombo.ComboBox.Text = repView.CurrentPage.ToString().Trim();
                currentPageCombo.ToolTipText = repView.CurrentPage.ToString().Trim() + " / " + totalPages;
            }
        }

        #endregion

        #region Zoom Settings
        /// <summary>
        /// Setup Zoom Combo
        /// </summary>
        private void setupZoomCombo()
        {
            // Entries are added in display order, and the combo takes its items from enumerating
            // this dictionary. Given insertion order, index 3 is "100%", 7 the whole-page label
            // and 8 the page-width label, as layoutBtn_CheckedChanged and LayoutState expect.
            m_zoomings.Add("25%", new ZoomChangeEventArgs(ZoomMode.Percent, 25));
            m_zoomings.Add("50%", new ZoomChangeEventArgs(ZoomMode.Percent, 50));
            m_zoomings.Add("75%", new ZoomChangeEventArgs(ZoomMode.Percent, 75));
            m_zoomings.Add("100%", new ZoomChangeEventArgs(ZoomMode.Percent, 100));
            m_zoomings.Add("150%", new ZoomChangeEventArgs(ZoomMode.Percent, 150));
            m_zoomings.Add("200%", new ZoomChangeEventArgs(ZoomMode.Percent, 200));
            m_zoomings.Add("500%", new ZoomChangeEventArgs(ZoomMode.Percent, 500));
            // These two keys come from Strings resources rather than literals, so callers of
            // SetZooming must pass the same resource strings.
            m_zoomings.Add(Strings.ReportViewerWholePage, new ZoomChangeEventArgs(ZoomMode.FullPage, 0));
            m_zoomings.Add(Strings.ReportViewerPageWidth, new ZoomChangeEventArgs(ZoomMode.PageWidth, 100));



            foreach (KeyValuePair<string, ZoomChangeEventArgs> item in m_zoomings)
            {
                cboZoom.Items.Add(item.Key);
            }
            // Selecting "100%" fires SelectedIndexChanged. No handler can be subscribed to
            // ChangeZoomingEvent yet during construction, so no zoom event is raised.
            cboZoom.ComboBox.SelectedIndex = 3;
        }

        /// <summary>
        /// Set Zooming
        /// </summary>
        /// <param name="key"></param>
        public void SetZooming(string key)
        {
            // key must be one of the combo labels; the selection change that follows drives
            // ChangeZoom.
            int idx = cboZoom.Items.IndexOf(key);
            cboZoom.ComboBox.SelectedIndex = idx;
        }

        /// <summary>
        ///  Change reportViewer zooming 
        /// </summary>
        /// <param name="zoomIndex">zoom Index</param>        
        private void ChangeZoom(int zoomIndex)
        {
            EventHandler<ZoomChangeEventArgs> e = ChangeZoomingEvent;
            ZoomChangeEventArgs z;
            // Resolves the label at zoomIndex back to its arguments, and raises nothing when there
            // are no subscribers or the label is absent from m_zoomings. zoomIndex must be a valid
            // item index.
            if (e != null && m_zoomings.TryGetValue(cboZoom.Items[zoomIndex].ToString(), out z))
            {
                e(this, z);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Report Viewer
        /// </summary>
        public ReportViewer ReportView
        {
            get { return repView; }
            set
            {
                // Assigning null is ignored and the previous viewer is kept. A non-null viewer has
                // its PageNavigation hooked to ReportChangePage.
                if (value != null)
                {
                    repView = value;
                    repView.PageNavigation += ReportChangePage;
                }
            }
        }

        #endregion
    }
}
