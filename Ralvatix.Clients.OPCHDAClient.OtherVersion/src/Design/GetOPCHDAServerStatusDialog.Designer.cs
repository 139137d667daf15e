using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.Clients.OPCHDAClient.Design
{
    public partial class GetOPCHDAServerStatusDialog : Form
    {
        private IContainer components = null;

        private Button m_OKButton;
        private GroupBox m_groupBox;
        private ToolBar m_commandsToolBar;
        private ToolBarButton m_copyToolBarButton;
        private ImageList m_toolbarImageList;
        private BackgroundWorker m_getServerStateBackgroundWorker;
        private Label m_stateLabel;
        private PictureBox m_statePictureBox;
        private ListView m_listView;
        private ColumnHeader m_nameColumnHeader;
        private ColumnHeader m_valueColumnHeader;
        private ToolBarButton m_refreshToolBarButton;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GetOPCHDAServerStatusDialog));
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_groupBox = new System.Windows.Forms.GroupBox();
            this.m_stateLabel = new System.Windows.Forms.Label();
            this.m_statePictureBox = new System.Windows.Forms.PictureBox();
            this.m_listView = new System.Windows.Forms.ListView();
            this.m_nameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.m_valueColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.m_commandsToolBar = new System.Windows.Forms.ToolBar();
            this.m_refreshToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_copyToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_toolbarImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_getServerStateBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.m_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_statePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.UseVisualStyleBackColor = true;
            // 
            // m_groupBox
            // 
            resources.ApplyResources(this.m_groupBox, "m_groupBox");
            this.m_groupBox.Controls.Add(this.m_stateLabel);
            this.m_groupBox.Controls.Add(this.m_statePictureBox);
            this.m_groupBox.Controls.Add(this.m_listView);
            this.m_groupBox.Name = "m_groupBox";
            this.m_groupBox.TabStop = false;
            // 
            // m_stateLabel
            // 
            resources.ApplyResources(this.m_stateLabel, "m_stateLabel");
            this.m_stateLabel.Name = "m_stateLabel";
            // 
            // m_statePictureBox
            // 
            resources.ApplyResources(this.m_statePictureBox, "m_statePictureBox");
            this.m_statePictureBox.Name = "m_statePictureBox";
            this.m_statePictureBox.TabStop = false;
            // 
            // m_listView
            // 
            resources.ApplyResources(this.m_listView, "m_listView");
            this.m_listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_nameColumnHeader,
            this.m_valueColumnHeader});
            this.m_listView.FullRowSelect = true;
            this.m_listView.GridLines = true;
            this.m_listView.MultiSelect = false;
            this.m_listView.Name = "m_listView";
            this.m_listView.UseCompatibleStateImageBehavior = false;
            this.m_listView.View = System.Windows.Forms.View.Details;
            // 
            // m_nameColumnHeader
            // 
            resources.ApplyResources(this.m_nameColumnHeader, "m_nameColumnHeader");
            // 
            // m_valueColumnHeader
            // 
            resources.ApplyResources(this.m_valueColumnHeader, "m_valueColumnHeader");
            // 
            // m_commandsToolBar
            // 
            resources.ApplyResources(this.m_commandsToolBar, "m_commandsToolBar");
            this.m_commandsToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_refreshToolBarButton,
            this.m_copyToolBarButton});
            this.m_commandsToolBar.Divider = false;
            this.m_commandsToolBar.ImageList = this.m_toolbarImageList;
            this.m_commandsToolBar.Name = "m_commandsToolBar";
            this.m_commandsToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnCommandsToolBar);
            // 
            // m_refreshToolBarButton
            // 
            resources.ApplyResources(this.m_refreshToolBarButton, "m_refreshToolBarButton");
            // 
            // m_copyToolBarButton
            // 
            resources.ApplyResources(this.m_copyToolBarButton, "m_copyToolBarButton");
            // 
            // m_toolbarImageList
            // 
            this.m_toolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_toolbarImageList.ImageStream")));
            this.m_toolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_toolbarImageList.Images.SetKeyName(0, "Copy.ico");
            this.m_toolbarImageList.Images.SetKeyName(1, "Refresh.ico");
            // 
            // m_getServerStateBackgroundWorker
            // 
            this.m_getServerStateBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.OnGetServerStateBackgroundWorkerDoWork);
            this.m_getServerStateBackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.OnGetServerStateBackgroundWorkerRunWorkerCompleted);
            // 
            // GetOPCHDAServerStatusDialog
            // 
            this.AcceptButton = this.m_OKButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_commandsToolBar);
            this.Controls.Add(this.m_groupBox);
            this.Controls.Add(this.m_OKButton);
            this.MinimizeBox = false;
            this.Name = "GetOPCHDAServerStatusDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.OnLoad);
            this.m_groupBox.ResumeLayout(false);
            this.m_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_statePictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
