namespace Ralvatix.SCADA.WebControl.DataSources
{
    partial class DataSourcesControl
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataSourcesControl));
            this.editSourceButton = new System.Windows.Forms.Button();
            this.removeSourceButton = new System.Windows.Forms.Button();
            this.addSourceButton = new System.Windows.Forms.Button();
            this.dataSourcesListView = new System.Windows.Forms.ListView();
            this._nameHeader = new System.Windows.Forms.ColumnHeader();
            this._serverName = new System.Windows.Forms.ColumnHeader();
            this._portNumber = new System.Windows.Forms.ColumnHeader();
            this._protocol = new System.Windows.Forms.ColumnHeader();
            this._connectCheckBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // editSourceButton
            // 
            this.editSourceButton.AccessibleDescription = null;
            this.editSourceButton.AccessibleName = null;
            resources.ApplyResources(this.editSourceButton, "editSourceButton");
            this.editSourceButton.BackgroundImage = null;
            this.editSourceButton.Font = null;
            this.editSourceButton.Name = "editSourceButton";
            this.editSourceButton.UseVisualStyleBackColor = true;
            this.editSourceButton.Click += new System.EventHandler(this.editSourceButton_Click);
            // 
            // removeSourceButton
            // 
            this.removeSourceButton.AccessibleDescription = null;
            this.removeSourceButton.AccessibleName = null;
            resources.ApplyResources(this.removeSourceButton, "removeSourceButton");
            this.removeSourceButton.BackgroundImage = null;
            this.removeSourceButton.Font = null;
            this.removeSourceButton.Name = "removeSourceButton";
            this.removeSourceButton.UseVisualStyleBackColor = true;
            this.removeSourceButton.Click += new System.EventHandler(this.removeSourceButton_Click);
            // 
            // addSourceButton
            // 
            this.addSourceButton.AccessibleDescription = null;
            this.addSourceButton.AccessibleName = null;
            resources.ApplyResources(this.addSourceButton, "addSourceButton");
            this.addSourceButton.BackgroundImage = null;
            this.addSourceButton.Font = null;
            this.addSourceButton.Name = "addSourceButton";
            this.addSourceButton.UseVisualStyleBackColor = true;
            this.addSourceButton.Click += new System.EventHandler(this.addSourceButton_Click);
            // 
            // dataSourcesListView
            // 
            this.dataSourcesListView.AccessibleDescription = null;
            this.dataSourcesListView.AccessibleName = null;
            resources.ApplyResources(this.dataSourcesListView, "dataSourcesListView");
            this.dataSourcesListView.BackgroundImage = null;
            this.dataSourcesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._nameHeader,
            this._serverName,
            this._portNumber,
            this._protocol});
            this.dataSourcesListView.Font = null;
            this.dataSourcesListView.FullRowSelect = true;
            this.dataSourcesListView.GridLines = true;
            this.dataSourcesListView.HideSelection = false;
            this.dataSourcesListView.Name = "dataSourcesListView";
            this.dataSourcesListView.ShowItemToolTips = true;
            this.dataSourcesListView.UseCompatibleStateImageBehavior = false;
            this.dataSourcesListView.View = System.Windows.Forms.View.Details;
            this.dataSourcesListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.dataSourcesListView_MouseDoubleClick);
            this.dataSourcesListView.SelectedIndexChanged += new System.EventHandler(this.dataSourcesListView_SelectedIndexChanged);
            // 
            // _nameHeader
            // 
            resources.ApplyResources(this._nameHeader, "_nameHeader");
            // 
            // _serverName
            // 
            resources.ApplyResources(this._serverName, "_serverName");
            // 
            // _portNumber
            // 
            resources.ApplyResources(this._portNumber, "_portNumber");
            // 
            // _protocol
            // 
            resources.ApplyResources(this._protocol, "_protocol");
            // 
            // _connectCheckBtn
            // 
            this._connectCheckBtn.AccessibleDescription = null;
            this._connectCheckBtn.AccessibleName = null;
            resources.ApplyResources(this._connectCheckBtn, "_connectCheckBtn");
            this._connectCheckBtn.BackgroundImage = null;
            this._connectCheckBtn.Font = null;
            this._connectCheckBtn.Name = "_connectCheckBtn";
            this._connectCheckBtn.UseVisualStyleBackColor = true;
            this._connectCheckBtn.Click += new System.EventHandler(this.OnCheckConnection_Click);
            // 
            // DataSourcesControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this._connectCheckBtn);
            this.Controls.Add(this.editSourceButton);
            this.Controls.Add(this.removeSourceButton);
            this.Controls.Add(this.addSourceButton);
            this.Controls.Add(this.dataSourcesListView);
            this.Font = null;
            this.Name = "DataSourcesControl";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button editSourceButton;
        private System.Windows.Forms.Button removeSourceButton;
        private System.Windows.Forms.Button addSourceButton;
        private System.Windows.Forms.ListView dataSourcesListView;
        private System.Windows.Forms.ColumnHeader _nameHeader;
        private System.Windows.Forms.Button _connectCheckBtn;
        private System.Windows.Forms.ColumnHeader _portNumber;
        private System.Windows.Forms.ColumnHeader _protocol;
        private System.Windows.Forms.ColumnHeader _serverName;
    }
}
