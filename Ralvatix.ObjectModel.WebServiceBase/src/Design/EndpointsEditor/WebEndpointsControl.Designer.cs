namespace Ralvatix.ObjectModel.WebServiceBase.Design.EndpointsEditor
{
    partial class WebEndpointsControl
    {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebEndpointsControl));
            this.m_HelpProvider = new System.Windows.Forms.HelpProvider();
            this.m_MainSplitContainer = new System.Windows.Forms.SplitContainer();
            this.m_MainSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_MainSplitContainer
            // 
            resources.ApplyResources(this.m_MainSplitContainer, "m_MainSplitContainer");
            this.m_MainSplitContainer.Name = "m_MainSplitContainer";
            // 
            // WebEndpointsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_MainSplitContainer);
            this.Name = "WebEndpointsControl";
            this.m_MainSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer m_MainSplitContainer;
        private System.Windows.Forms.HelpProvider m_HelpProvider;
    }
}
