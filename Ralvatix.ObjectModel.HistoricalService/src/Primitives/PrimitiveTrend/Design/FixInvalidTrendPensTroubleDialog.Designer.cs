namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design
{
    partial class FixInvalidTrendPensTroubleDialog
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FixInvalidTrendPensTroubleDialog));
            this.m_groupBox = new System.Windows.Forms.GroupBox();
            this.m_listView = new System.Windows.Forms.ListView();
            this.m_penIndexColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.m_attributeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.m_settingsGroupColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.m_toolBarPanel = new System.Windows.Forms.Panel();
            this.m_toolBar = new System.Windows.Forms.ToolBar();
            this.m_changeBindingButton = new System.Windows.Forms.ToolBarButton();
            this.m_removeButton = new System.Windows.Forms.ToolBarButton();
            this.m_imageList = new System.Windows.Forms.ImageList(this.components);
            this.m_OkButton = new System.Windows.Forms.Button();
            this.m_groupBox.SuspendLayout();
            this.m_toolBarPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_groupBox
            // 
            resources.ApplyResources(this.m_groupBox, "m_groupBox");
            this.m_groupBox.Controls.Add(this.m_listView);
            this.m_groupBox.Controls.Add(this.m_toolBarPanel);
            this.m_groupBox.Name = "m_groupBox";
            this.m_groupBox.TabStop = false;
            // 
            // m_listView
            // 
            resources.ApplyResources(this.m_listView, "m_listView");
            this.m_listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_penIndexColumnHeader,
            this.m_attributeColumnHeader,
            this.m_settingsGroupColumnHeader});
            this.m_listView.FullRowSelect = true;
            this.m_listView.GridLines = true;
            this.m_listView.Name = "m_listView";
            this.m_listView.UseCompatibleStateImageBehavior = false;
            this.m_listView.View = System.Windows.Forms.View.Details;
            this.m_listView.SelectedIndexChanged += new System.EventHandler(this.ListView_SelectedIndexChanged);
            // 
            // m_penIndexColumnHeader
            // 
            resources.ApplyResources(this.m_penIndexColumnHeader, "m_penIndexColumnHeader");
            // 
            // m_attributeColumnHeader
            // 
            resources.ApplyResources(this.m_attributeColumnHeader, "m_attributeColumnHeader");
            // 
            // m_settingsGroupColumnHeader
            // 
            resources.ApplyResources(this.m_settingsGroupColumnHeader, "m_settingsGroupColumnHeader");
            // 
            // m_toolBarPanel
            // 
            resources.ApplyResources(this.m_toolBarPanel, "m_toolBarPanel");
            this.m_toolBarPanel.Controls.Add(this.m_toolBar);
            this.m_toolBarPanel.Name = "m_toolBarPanel";
            // 
            // m_toolBar
            // 
            resources.ApplyResources(this.m_toolBar, "m_toolBar");
            this.m_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_changeBindingButton,
            this.m_removeButton});
            this.m_toolBar.Divider = false;
            this.m_toolBar.ImageList = this.m_imageList;
            this.m_toolBar.Name = "m_toolBar";
            this.m_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBar_ButtonClick);
            // 
            // m_changeBindingButton
            // 
            resources.ApplyResources(this.m_changeBindingButton, "m_changeBindingButton");
            // 
            // m_removeButton
            // 
            resources.ApplyResources(this.m_removeButton, "m_removeButton");
            // 
            // m_imageList
            // 
            this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
            this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_imageList.Images.SetKeyName(0, "GraphicPenBinding.ico");
            this.m_imageList.Images.SetKeyName(1, "RemoveGraphicPen.ico");
            // 
            // m_OkButton
            // 
            resources.ApplyResources(this.m_OkButton, "m_OkButton");
            this.m_OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OkButton.Name = "m_OkButton";
            this.m_OkButton.UseVisualStyleBackColor = true;
            // 
            // FixInvalidTrendPensTroubleDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.m_OkButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_OkButton);
            this.Controls.Add(this.m_groupBox);
            this.MinimizeBox = false;
            this.Name = "FixInvalidTrendPensTroubleDialog";
            this.ShowInTaskbar = false;
            this.m_groupBox.ResumeLayout(false);
            this.m_toolBarPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox m_groupBox;
        private System.Windows.Forms.ListView m_listView;
        private System.Windows.Forms.ColumnHeader m_attributeColumnHeader;
        private System.Windows.Forms.ColumnHeader m_settingsGroupColumnHeader;
        private System.Windows.Forms.Panel m_toolBarPanel;
        private System.Windows.Forms.ToolBar m_toolBar;
        private System.Windows.Forms.ToolBarButton m_changeBindingButton;
        private System.Windows.Forms.ToolBarButton m_removeButton;
        private System.Windows.Forms.ImageList m_imageList;
        private System.Windows.Forms.ColumnHeader m_penIndexColumnHeader;
        private System.Windows.Forms.Button m_OkButton;
    }
}
