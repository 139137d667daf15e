namespace Ralvatix.ObjectModel.Reports.Design
{
    internal partial class ReportPresentationEditorControl
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportPresentationEditorControl));
            this.m_tabControl = new System.Windows.Forms.TabControl();
            this.m_tpDesigner = new System.Windows.Forms.TabPage();
            this.m_tpXMLEditor = new System.Windows.Forms.TabPage();
            this.m_rtbXmlEditor = new ScintillaNET.Scintilla();
            this.m_tbPreview = new System.Windows.Forms.TabPage();
            this.m_reportViewerControl = new Ralvatix.ObjectModel.Reports.Viewer.ReportPresentationViewerControl();
            this.m_tabControl.SuspendLayout();
            this.m_tpXMLEditor.SuspendLayout();
            this.m_tbPreview.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_tabControl
            // 
            resources.ApplyResources(this.m_tabControl, "m_tabControl");
            this.m_tabControl.Controls.Add(this.m_tpDesigner);
            this.m_tabControl.Controls.Add(this.m_tbPreview);
            this.m_tabControl.Multiline = true;
            this.m_tabControl.Name = "m_tabControl";
            this.m_tabControl.SelectedIndex = 0;
            // 
            // m_tpDesigner
            // 
            resources.ApplyResources(this.m_tpDesigner, "m_tpDesigner");
            this.m_tpDesigner.Name = "m_tpDesigner";
            this.m_tpDesigner.UseVisualStyleBackColor = true;
            // 
            // m_tpXMLEditor
            // 
            this.m_tpXMLEditor.AccessibleRole = System.Windows.Forms.AccessibleRole.TitleBar;
            this.m_tpXMLEditor.Controls.Add(this.m_rtbXmlEditor);
            resources.ApplyResources(this.m_tpXMLEditor, "m_tpXMLEditor");
            this.m_tpXMLEditor.Name = "m_tpXMLEditor";
            this.m_tpXMLEditor.UseVisualStyleBackColor = true;
            // 
            // m_rtbXmlEditor
            // 
            this.m_rtbXmlEditor.Name = "m_rtbXmlEditor";
            this.m_rtbXmlEditor.Text = Ralvatix.ObjectModel.Reports.Resources.Strings.IsSendMessageRollingWhenSnapshotGeneratedDescription;
            this.m_rtbXmlEditor.CurrentPos = 0;
            this.m_rtbXmlEditor.Printing.PageSettings.Color = false;
            // 
            // m_tbPreview
            // 
            this.m_tbPreview.Controls.Add(this.m_reportViewerControl);
            resources.ApplyResources(this.m_tbPreview, "m_tbPreview");
            this.m_tbPreview.Name = "m_tbPreview";
            this.m_tbPreview.UseVisualStyleBackColor = true;
            // 
            // m_reportViewerControl
            // 
            this.m_reportViewerControl.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.m_reportViewerControl, "m_reportViewerControl");
            this.m_reportViewerControl.Name = "m_reportViewerControl";
            // 
            // ReportPresentationEditorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_tabControl);
            this.Name = "ReportPresentationEditorControl";
            this.m_tabControl.ResumeLayout(false);
            this.m_tpXMLEditor.ResumeLayout(false);
            this.m_tbPreview.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TabControl m_tabControl;
        private System.Windows.Forms.TabPage m_tpXMLEditor;
        private System.Windows.Forms.TabPage m_tbPreview;
        private ScintillaNET.Scintilla m_rtbXmlEditor;
        private Ralvatix.ObjectModel.Reports.Viewer.ReportPresentationViewerControl m_reportViewerControl;
        private System.Windows.Forms.TabPage m_tpDesigner;
    }
}
