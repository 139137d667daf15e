namespace Ralvatix.SCADA.WebControl.Design
{
    partial class WebControlConfigurationControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ErrorProvider m_errorProvider;
        private Ralvatix.SCADA.WebControl.DataSources.DataSourcesControl dataSourcesControl;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebControlConfigurationControl));
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.dataSourcesControl = new Ralvatix.SCADA.WebControl.DataSources.DataSourcesControl();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // dataSourcesControl
            // 
            this.dataSourcesControl.DataSources = null;
            resources.ApplyResources(this.dataSourcesControl, "dataSourcesControl");
            this.dataSourcesControl.Name = "dataSourcesControl";
            // 
            // WebControlConfigurationControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataSourcesControl);
            this.MinimumSize = new System.Drawing.Size(280, 210);
            this.Name = "WebControlConfigurationControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

    }
}
