using Ralvatix.Reporting.Designer.Resources;

namespace Ralvatix.Reporting.Designer.Viewer
{
    using System;
    using System.Windows.Forms;

    partial class ReportViewerControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportViewerControl));
            this.reportViewerSplitContainer = new System.Windows.Forms.SplitContainer();
            this.reportViewerParamsControl = new ReportViewParamsControl();
            this.reportViewerParamsSplitContainer = new System.Windows.Forms.SplitContainer();
            this.m_reportParamsControl = new Ralvatix.Tools.Parameters.RuntimeParamsEditControl();
            this.m_reportViewer = new Microsoft.Reporting.WinForms.ReportViewer();
            this.m_RWContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.PrintToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PageSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PrintPreviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ExportReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExportExcelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExportPdfToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ZoomingStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ViewerControlToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.leftSandBarDock = new TD.SandBar.ToolBarContainer();
            this.sandBarManager1 = new TD.SandBar.SandBarManager(this.components);
            this.rightSandBarDock = new TD.SandBar.ToolBarContainer();
            this.bottomSandBarDock = new TD.SandBar.ToolBarContainer();
            this.topSandBarDock = new TD.SandBar.ToolBarContainer();
            this.reportToolBar = new Ralvatix.Reporting.Designer.Viewer.ReportViewerToolBar();
            this.reportViewerSplitContainer.Panel1.SuspendLayout();
            this.reportViewerSplitContainer.Panel2.SuspendLayout();
            this.reportViewerSplitContainer.SuspendLayout();
            this.reportViewerParamsSplitContainer.Panel1.SuspendLayout();
            this.reportViewerParamsSplitContainer.Panel2.SuspendLayout();
            this.reportViewerParamsSplitContainer.SuspendLayout();
            this.m_RWContextMenuStrip.SuspendLayout();
            this.topSandBarDock.SuspendLayout();
            this.SuspendLayout();
            // 
            // reportViewerSplitContainer
            // 
            resources.ApplyResources(this.reportViewerSplitContainer, "reportViewerSplitContainer");
            this.reportViewerSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.reportViewerSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.reportViewerSplitContainer.Name = "reportViewerSplitContainer";
            // 
            // reportViewerSplitContainer.Panel1
            // 
            resources.ApplyResources(this.reportViewerSplitContainer.Panel1, "reportViewerSplitContainer.Panel1");
            this.reportViewerSplitContainer.Panel1.Controls.Add(this.reportViewerParamsControl);
            this.ViewerControlToolTip.SetToolTip(this.reportViewerSplitContainer.Panel1, resources.GetString("reportViewerSplitContainer.Panel1.ToolTip"));
            // 
            // reportViewerSplitContainer.Panel2
            // 
            resources.ApplyResources(this.reportViewerSplitContainer.Panel2, "reportViewerSplitContainer.Panel2");
            this.reportViewerSplitContainer.Panel2.Controls.Add(this.reportViewerParamsSplitContainer);
            this.ViewerControlToolTip.SetToolTip(this.reportViewerSplitContainer.Panel2, resources.GetString("reportViewerSplitContainer.Panel2.ToolTip"));
            this.ViewerControlToolTip.SetToolTip(this.reportViewerSplitContainer, resources.GetString("reportViewerSplitContainer.ToolTip"));
            // 
            // reportViewerParamsControl
            // 
            this.reportViewerParamsControl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.reportViewerParamsControl, "reportViewerParamsControl");
            this.reportViewerParamsControl.Name = "reportViewerParamsControl";
            this.ViewerControlToolTip.SetToolTip(this.reportViewerParamsControl, resources.GetString("reportViewerParamsControl.ToolTip"));
            // 
            // reportViewerParamsSplitContainer
            // 
            resources.ApplyResources(this.reportViewerParamsSplitContainer, "reportViewerParamsSplitContainer");
            this.reportViewerParamsSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.reportViewerParamsSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.reportViewerParamsSplitContainer.Name = "reportViewerParamsSplitContainer";
            // 
            // reportViewerParamsSplitContainer.Panel1
            // 
            resources.ApplyResources(this.reportViewerParamsSplitContainer.Panel1, "reportViewerParamsSplitContainer.Panel1");
            this.reportViewerParamsSplitContainer.Panel1.Controls.Add(this.m_reportParamsControl);
            this.ViewerControlToolTip.SetToolTip(this.reportViewerParamsSplitContainer.Panel1, resources.GetString("reportViewerParamsSplitContainer.Panel1.ToolTip"));
            // 
            // reportViewerParamsSplitContainer.Panel2
            // 
            resources.ApplyResources(this.reportViewerParamsSplitContainer.Panel2, "reportViewerParamsSplitContainer.Panel2");
            this.reportViewerParamsSplitContainer.Panel2.Controls.Add(this.m_reportViewer);
            this.ViewerControlToolTip.SetToolTip(this.reportViewerParamsSplitContainer.Panel2, resources.GetString("reportViewerParamsSplitContainer.Panel2.ToolTip"));
            this.ViewerControlToolTip.SetToolTip(this.reportViewerParamsSplitContainer, resources.GetString("reportViewerParamsSplitContainer.ToolTip"));
            // 
            // m_reportParamsControl
            // 
            this.m_reportParamsControl.ForeColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.m_reportParamsControl, "m_reportParamsControl");
            this.m_reportParamsControl.Name = "m_reportParamsControl";
            this.ViewerControlToolTip.SetToolTip(this.m_reportParamsControl, resources.GetString("m_reportParamsControl.ToolTip"));
            // 
            // m_reportViewer
            // 
            resources.ApplyResources(this.m_reportViewer, "m_reportViewer");
            this.m_reportViewer.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_reportViewer.ContextMenuStrip = this.m_RWContextMenuStrip;
            this.m_reportViewer.DocumentMapCollapsed = true;
            this.m_reportViewer.Name = "m_reportViewer";
            this.m_reportViewer.ShowContextMenu = false;
            this.m_reportViewer.ShowToolBar = false;
            this.ViewerControlToolTip.SetToolTip(this.m_reportViewer, resources.GetString("m_reportViewer.ToolTip"));
            // 
            // m_RWContextMenuStrip
            // 
            resources.ApplyResources(this.m_RWContextMenuStrip, "m_RWContextMenuStrip");
            this.m_RWContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PrintToolStripMenuItem,
            this.PageSettingsToolStripMenuItem,
            this.PrintPreviewToolStripMenuItem,
            this.toolStripSeparator1,
            this.ExportReportToolStripMenuItem,
            this.ZoomingStripMenuItem});
            this.m_RWContextMenuStrip.Name = "EditorContextMenuStrip";
            this.m_RWContextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.ViewerControlToolTip.SetToolTip(this.m_RWContextMenuStrip, resources.GetString("m_RWContextMenuStrip.ToolTip"));
            this.m_RWContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.m_RWContextMenuStrip_Opening);
            // 
            // PrintToolStripMenuItem
            // 
            resources.ApplyResources(this.PrintToolStripMenuItem, "PrintToolStripMenuItem");
            this.PrintToolStripMenuItem.Name = "PrintToolStripMenuItem";
            this.PrintToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.PrintToolStripMenuItem.Click += new System.EventHandler(this.PrintReport);
            // 
            // PageSettingsToolStripMenuItem
            // 
            resources.ApplyResources(this.PageSettingsToolStripMenuItem, "PageSettingsToolStripMenuItem");
            this.PageSettingsToolStripMenuItem.Name = "PageSettingsToolStripMenuItem";
            this.PageSettingsToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.PageSettingsToolStripMenuItem.Click += new System.EventHandler(this.PageSetupReport);
            // 
            // PrintPreviewToolStripMenuItem
            // 
            resources.ApplyResources(this.PrintPreviewToolStripMenuItem, "PrintPreviewToolStripMenuItem");
            this.PrintPreviewToolStripMenuItem.CheckOnClick = true;
            this.PrintPreviewToolStripMenuItem.Name = "PrintPreviewToolStripMenuItem";
            this.PrintPreviewToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.PrintPreviewToolStripMenuItem.Click += new System.EventHandler(this.PrintPreviewToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // ExportReportToolStripMenuItem
            // 
            resources.ApplyResources(this.ExportReportToolStripMenuItem, "ExportReportToolStripMenuItem");
            this.ExportReportToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ExportExcelToolStripMenuItem,
            this.ExportPdfToolStripMenuItem});
            this.ExportReportToolStripMenuItem.Name = "ExportReportToolStripMenuItem";
            this.ExportReportToolStripMenuItem.ShortcutKeyDisplayString = null;
            // 
            // ExportExcelToolStripMenuItem
            // 
            resources.ApplyResources(this.ExportExcelToolStripMenuItem, "ExportExcelToolStripMenuItem");
            this.ExportExcelToolStripMenuItem.Name = "ExportExcelToolStripMenuItem";
            this.ExportExcelToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.ExportExcelToolStripMenuItem.Click += new System.EventHandler(this.ExportExcelToolStripMenuItem_Click);
            // 
            // ExportPdfToolStripMenuItem
            // 
            resources.ApplyResources(this.ExportPdfToolStripMenuItem, "ExportPdfToolStripMenuItem");
            this.ExportPdfToolStripMenuItem.Name = "ExportPdfToolStripMenuItem";
            this.ExportPdfToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.ExportPdfToolStripMenuItem.Click += new System.EventHandler(this.ExportPdfToolStripMenuItem_Click);
            // 
            // ZoomingStripMenuItem
            // 
            resources.ApplyResources(this.ZoomingStripMenuItem, "ZoomingStripMenuItem");
            this.ZoomingStripMenuItem.Name = "ZoomingStripMenuItem";
            this.ZoomingStripMenuItem.ShortcutKeyDisplayString = null;
            // 
            // leftSandBarDock
            // 
            resources.ApplyResources(this.leftSandBarDock, "leftSandBarDock");
            this.leftSandBarDock.Guid = new System.Guid("fe5488d4-755a-49fc-bba1-0d4fce031b48");
            this.leftSandBarDock.Manager = this.sandBarManager1;
            this.leftSandBarDock.Name = "leftSandBarDock";
            this.ViewerControlToolTip.SetToolTip(this.leftSandBarDock, resources.GetString("leftSandBarDock.ToolTip"));
            // 
            // sandBarManager1
            // 
            this.sandBarManager1.OwnerForm = null;
            this.sandBarManager1.Renderer = new TD.SandBar.WhidbeyRenderer();
            // 
            // rightSandBarDock
            // 
            resources.ApplyResources(this.rightSandBarDock, "rightSandBarDock");
            this.rightSandBarDock.Guid = new System.Guid("271e7e2e-d5b3-471a-94b2-f61c87fe8d13");
            this.rightSandBarDock.Manager = this.sandBarManager1;
            this.rightSandBarDock.Name = "rightSandBarDock";
            this.ViewerControlToolTip.SetToolTip(this.rightSandBarDock, resources.GetString("rightSandBarDock.ToolTip"));
            // 
            // bottomSandBarDock
            // 
            resources.ApplyResources(this.bottomSandBarDock, "bottomSandBarDock");
            this.bottomSandBarDock.Guid = new System.Guid("670986a7-fc05-4e6e-bee9-fda9bf14148d");
            this.bottomSandBarDock.Manager = this.sandBarManager1;
            this.bottomSandBarDock.Name = "bottomSandBarDock";
            this.ViewerControlToolTip.SetToolTip(this.bottomSandBarDock, resources.GetString("bottomSandBarDock.ToolTip"));
            // 
            // topSandBarDock
            // 
            resources.ApplyResources(this.topSandBarDock, "topSandBarDock");
            this.topSandBarDock.Controls.Add(this.reportToolBar);
            this.topSandBarDock.Guid = new System.Guid("ccd1adfd-037a-402d-9772-1a2b344d5c31");
            this.topSandBarDock.Manager = this.sandBarManager1;
            this.topSandBarDock.Name = "topSandBarDock";
            this.ViewerControlToolTip.SetToolTip(this.topSandBarDock, resources.GetString("topSandBarDock.ToolTip"));
            // 
            // reportToolBar
            // 
            this.reportToolBar.AllowDrop = true;
            this.reportToolBar.AllowVerticalDock = false;
            resources.ApplyResources(this.reportToolBar, "reportToolBar");
            this.reportToolBar.Closable = false;
            this.reportToolBar.DockLine = 1;
            this.reportToolBar.Guid = new System.Guid("ed329b4b-765e-44b6-9ebf-0501f3f476a1");
            this.reportToolBar.LayoutState = false;
            this.reportToolBar.Movable = false;
            this.reportToolBar.Name = "reportToolBar";
            this.reportToolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
            this.reportToolBar.ReportView = null;
            this.ViewerControlToolTip.SetToolTip(this.reportToolBar, resources.GetString("reportToolBar.ToolTip"));
            this.reportToolBar.ShowHideDocMapEvent += new System.EventHandler<Ralvatix.Reporting.Designer.Viewer.BoolValueEventArg>(this.ShowHideDocMap);
            // 
            // ReportViewerControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.reportViewerSplitContainer);
            this.Controls.Add(this.leftSandBarDock);
            this.Controls.Add(this.rightSandBarDock);
            this.Controls.Add(this.bottomSandBarDock);
            this.Controls.Add(this.topSandBarDock);
            this.Name = "ReportViewerControl";
            this.ViewerControlToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Load += new System.EventHandler(this.ReportViewerControl_Load);
            this.reportViewerSplitContainer.Panel1.ResumeLayout(false);
            this.reportViewerSplitContainer.Panel2.ResumeLayout(false);
            this.reportViewerSplitContainer.ResumeLayout(false);
            this.reportViewerParamsSplitContainer.Panel1.ResumeLayout(false);
            this.reportViewerParamsSplitContainer.Panel2.ResumeLayout(false);
            this.reportViewerParamsSplitContainer.ResumeLayout(false);
            this.m_RWContextMenuStrip.ResumeLayout(false);
            this.topSandBarDock.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolTip ViewerControlToolTip;
        private TD.SandBar.SandBarManager sandBarManager1;
        private TD.SandBar.ToolBarContainer leftSandBarDock;
        private TD.SandBar.ToolBarContainer rightSandBarDock;
        private TD.SandBar.ToolBarContainer bottomSandBarDock;
        private TD.SandBar.ToolBarContainer topSandBarDock;
        private ReportViewerToolBar reportToolBar;
        private System.Windows.Forms.SplitContainer reportViewerSplitContainer;
        private System.Windows.Forms.SplitContainer reportViewerParamsSplitContainer;
        private ReportViewParamsControl reportViewerParamsControl;
        protected Microsoft.Reporting.WinForms.ReportViewer m_reportViewer;
        private Ralvatix.Tools.Parameters.RuntimeParamsEditControl m_reportParamsControl;
        private ContextMenuStrip m_RWContextMenuStrip;
        private ToolStripMenuItem PrintToolStripMenuItem;
        private ToolStripMenuItem PrintPreviewToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem ExportReportToolStripMenuItem;
        private ToolStripMenuItem PageSettingsToolStripMenuItem;
        private ToolStripMenuItem ExportExcelToolStripMenuItem;
        private ToolStripMenuItem ExportPdfToolStripMenuItem;
        private ToolStripMenuItem ZoomingStripMenuItem;

    }
}
