namespace Ralvatix.ObjectModel.WebServiceBase.Design.EndpointsEditor {
    partial class EndpointsControl {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EndpointsControl));
            this.m_ToolStrip = new System.Windows.Forms.ToolStrip();
            this.m_TreeView = new System.Windows.Forms.TreeView();
            this.m_LabelEndpoints = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_ToolStrip
            // 
            resources.ApplyResources(this.m_ToolStrip, "m_ToolStrip");
            this.m_ToolStrip.Name = "m_ToolStrip";
            // 
            // m_TreeView
            // 
            resources.ApplyResources(this.m_TreeView, "m_TreeView");
            this.m_TreeView.Name = "m_TreeView";
            // 
            // m_LabelEndpoints
            // 
            resources.ApplyResources(this.m_LabelEndpoints, "m_LabelEndpoints");
            this.m_LabelEndpoints.Name = "m_LabelEndpoints";
            // 
            // EndpointsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_LabelEndpoints);
            this.Controls.Add(this.m_TreeView);
            this.Controls.Add(this.m_ToolStrip);
            this.Name = "EndpointsControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip m_ToolStrip;
        private System.Windows.Forms.TreeView m_TreeView;
        private System.Windows.Forms.Label m_LabelEndpoints;
    }
}
