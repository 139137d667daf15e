using System.Windows.Forms;

namespace Ralvatix.SCADA.RuntimeClient.Design
{
    partial class EditRemoteMachinesDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;                 
        private Button m_cancelButton;
        private Button m_OKButton;
        private Label m_bottomLabel;
        private Button m_helpButton;
        private ToolBar m_toolBar;
        private ImageList m_imageList;
        private ImageList m_listViewImageList;
        private ToolBarButton m_addButton;
        private ToolBarButton m_separator1;
        private ToolBarButton m_removeBarButton;
        private ToolBarButton m_editButton;
        private ToolBarButton m_separator2;
        private ToolBarButton m_upButton;
        private ToolBarButton m_downButton;
        private HelpProvider helpProvider1;
        private DataGridView m_listDataGridView;
        private DataGridViewTextBoxColumn dgvProjectName;
        private DataGridViewTextBoxColumn dgvComputerName;
        private DataGridViewTextBoxColumn dgvUseReservation;
        private DataGridViewTextBoxColumn dgvReservedComputer;


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {           
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditRemoteMachinesDialog));
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.m_helpButton = new System.Windows.Forms.Button();
            this.m_imageList = new System.Windows.Forms.ImageList(this.components);
            this.m_listViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_toolBar = new System.Windows.Forms.ToolBar();
            this.m_addButton = new System.Windows.Forms.ToolBarButton();
            this.m_editButton = new System.Windows.Forms.ToolBarButton();
            this.m_separator1 = new System.Windows.Forms.ToolBarButton();
            this.m_upButton = new System.Windows.Forms.ToolBarButton();
            this.m_downButton = new System.Windows.Forms.ToolBarButton();
            this.m_separator2 = new System.Windows.Forms.ToolBarButton();
            this.m_removeBarButton = new System.Windows.Forms.ToolBarButton();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.m_listDataGridView = new System.Windows.Forms.DataGridView();
            this.dgvProjectName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvComputerName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvUseReservation = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvReservedComputer = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.m_listDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Name = "m_cancelButton";
            this.helpProvider1.SetShowHelp(this.m_cancelButton, ((bool)(resources.GetObject("m_cancelButton.ShowHelp"))));
            this.m_cancelButton.UseVisualStyleBackColor = true;
            // 
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Name = "m_OKButton";
            this.helpProvider1.SetShowHelp(this.m_OKButton, ((bool)(resources.GetObject("m_OKButton.ShowHelp"))));
            this.m_OKButton.UseVisualStyleBackColor = true;
            // 
            // m_bottomLabel
            // 
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_bottomLabel.Name = "m_bottomLabel";
            this.helpProvider1.SetShowHelp(this.m_bottomLabel, ((bool)(resources.GetObject("m_bottomLabel.ShowHelp"))));
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.m_helpButton.Name = "m_helpButton";
            this.helpProvider1.SetShowHelp(this.m_helpButton, ((bool)(resources.GetObject("m_helpButton.ShowHelp"))));
            this.m_helpButton.UseVisualStyleBackColor = true;
            this.m_helpButton.Click += new System.EventHandler(this.OnHelpButton);
            // 
            // m_imageList
            // 
            this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
            this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_imageList.Images.SetKeyName(0, "NewItem.ico");
            this.m_imageList.Images.SetKeyName(1, "Properties.ico");
            this.m_imageList.Images.SetKeyName(2, "Delete.ico");
            this.m_imageList.Images.SetKeyName(3, "UpArrow.ico");
            this.m_imageList.Images.SetKeyName(4, "DownArrow.ico");
            // 
            // m_listViewImageList
            // 
            this.m_listViewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_listViewImageList.ImageStream")));
            this.m_listViewImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_listViewImageList.Images.SetKeyName(0, "RemoteComputerSmall.ico");
            // 
            // m_toolBar
            // 
            resources.ApplyResources(this.m_toolBar, "m_toolBar");
            this.m_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_addButton,
            this.m_editButton,
            this.m_separator1,
            this.m_upButton,
            this.m_downButton,
            this.m_separator2,
            this.m_removeBarButton});
            this.m_toolBar.Divider = false;
            this.m_toolBar.ImageList = this.m_imageList;
            this.m_toolBar.Name = "m_toolBar";
            this.helpProvider1.SetShowHelp(this.m_toolBar, ((bool)(resources.GetObject("m_toolBar.ShowHelp"))));
            this.m_toolBar.TabStop = true;
            this.m_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnToolBarButton);
            // 
            // m_addButton
            // 
            resources.ApplyResources(this.m_addButton, "m_addButton");
            this.m_addButton.Name = "m_addButton";
            // 
            // m_editButton
            // 
            resources.ApplyResources(this.m_editButton, "m_editButton");
            this.m_editButton.Name = "m_editButton";
            // 
            // m_separator1
            // 
            this.m_separator1.Name = "m_separator1";
            this.m_separator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_upButton
            // 
            resources.ApplyResources(this.m_upButton, "m_upButton");
            this.m_upButton.Name = "m_upButton";
            // 
            // m_downButton
            // 
            resources.ApplyResources(this.m_downButton, "m_downButton");
            this.m_downButton.Name = "m_downButton";
            // 
            // m_separator2
            // 
            this.m_separator2.Name = "m_separator2";
            this.m_separator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_removeBarButton
            // 
            resources.ApplyResources(this.m_removeBarButton, "m_removeBarButton");
            this.m_removeBarButton.Name = "m_removeBarButton";
            // 
            // m_listDataGridView
            // 
            this.m_listDataGridView.AllowUserToAddRows = false;
            this.m_listDataGridView.AllowUserToDeleteRows = false;
            this.m_listDataGridView.AllowUserToResizeRows = false;
            resources.ApplyResources(this.m_listDataGridView, "m_listDataGridView");
            this.m_listDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_listDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvProjectName,
            this.dgvComputerName,
            this.dgvUseReservation,
            this.dgvReservedComputer});
            this.m_listDataGridView.MultiSelect = false;
            this.m_listDataGridView.Name = "m_listDataGridView";
            this.m_listDataGridView.ReadOnly = true;
            this.m_listDataGridView.RowHeadersVisible = false;
            this.m_listDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.helpProvider1.SetShowHelp(this.m_listDataGridView, ((bool)(resources.GetObject("m_listDataGridView.ShowHelp"))));
            this.m_listDataGridView.DoubleClick += new System.EventHandler(this.OnListDataGridViewDoubleClick);
            // 
            // dgvProjectName
            // 
            this.dgvProjectName.DataPropertyName = "ProjectName";
            this.dgvProjectName.FillWeight = 65F;
            resources.ApplyResources(this.dgvProjectName, "dgvProjectName");
            this.dgvProjectName.Name = "dgvProjectName";
            this.dgvProjectName.ReadOnly = true;
            // 
            // dgvComputerName
            // 
            this.dgvComputerName.DataPropertyName = "Address";
            this.dgvComputerName.FillWeight = 65F;
            resources.ApplyResources(this.dgvComputerName, "dgvComputerName");
            this.dgvComputerName.Name = "dgvComputerName";
            this.dgvComputerName.ReadOnly = true;
            // 
            // dgvUseReservation
            // 
            this.dgvUseReservation.DataPropertyName = "UseReservation";
            this.dgvUseReservation.FillWeight = 45F;
            resources.ApplyResources(this.dgvUseReservation, "dgvUseReservation");
            this.dgvUseReservation.Name = "dgvUseReservation";
            this.dgvUseReservation.ReadOnly = true;
            // 
            // dgvReservedComputer
            // 
            this.dgvReservedComputer.DataPropertyName = "ReservedAddress";
            this.dgvReservedComputer.FillWeight = 90F;
            resources.ApplyResources(this.dgvReservedComputer, "dgvReservedComputer");
            this.dgvReservedComputer.Name = "dgvReservedComputer";
            this.dgvReservedComputer.ReadOnly = true;
            // 
            // EditRemoteMachinesDialog
            // 
            this.AcceptButton = this.m_OKButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_listDataGridView);
            this.Controls.Add(this.m_toolBar);
            this.Controls.Add(this.m_bottomLabel);
            this.Controls.Add(this.m_helpButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_cancelButton);
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MinimizeBox = false;
            this.Name = "EditRemoteMachinesDialog";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.OnLoad);
            ((System.ComponentModel.ISupportInitialize)(this.m_listDataGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
