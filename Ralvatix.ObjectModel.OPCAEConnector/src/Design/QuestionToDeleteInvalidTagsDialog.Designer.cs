namespace Ralvatix.ObjectModel.OPCAEConnector.Design
{
    internal partial class QuestionToDeleteInvalidTagsDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuestionToDeleteInvalidTagsDialog));
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.m_warningLabel = new System.Windows.Forms.Label();
            this.m_listView = new System.Windows.Forms.ListView();
            this.m_nameColumn = new System.Windows.Forms.ColumnHeader();
            this.m_errorCodeColumn = new System.Windows.Forms.ColumnHeader();
            this.m_errorDescriptionColumn = new System.Windows.Forms.ColumnHeader();
            this.m_listViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_commandsToolBar = new System.Windows.Forms.ToolBar();
            this.m_copyToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_sendToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_toolbarImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_ignoreButton = new System.Windows.Forms.Button();
            this.m_warningLabel2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_OKButton
            // 
            this.m_OKButton.AccessibleDescription = null;
            this.m_OKButton.AccessibleName = null;
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.BackgroundImage = null;
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Font = null;
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.UseVisualStyleBackColor = true;
            // 
            // m_bottomLabel
            // 
            this.m_bottomLabel.AccessibleDescription = null;
            this.m_bottomLabel.AccessibleName = null;
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_bottomLabel.Font = null;
            this.m_bottomLabel.Name = "m_bottomLabel";
            // 
            // m_warningLabel
            // 
            this.m_warningLabel.AccessibleDescription = null;
            this.m_warningLabel.AccessibleName = null;
            resources.ApplyResources(this.m_warningLabel, "m_warningLabel");
            this.m_warningLabel.Font = null;
            this.m_warningLabel.Name = "m_warningLabel";
            // 
            // m_listView
            // 
            this.m_listView.AccessibleDescription = null;
            this.m_listView.AccessibleName = null;
            resources.ApplyResources(this.m_listView, "m_listView");
            this.m_listView.BackgroundImage = null;
            this.m_listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_nameColumn,
            this.m_errorCodeColumn,
            this.m_errorDescriptionColumn});
            this.m_listView.Font = null;
            this.m_listView.GridLines = true;
            this.m_listView.Name = "m_listView";
            this.m_listView.SmallImageList = this.m_listViewImageList;
            this.m_listView.UseCompatibleStateImageBehavior = false;
            this.m_listView.View = System.Windows.Forms.View.Details;
            this.m_listView.VirtualMode = true;
            this.m_listView.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.OnRetrieveVirtualItem);
            // 
            // m_nameColumn
            // 
            resources.ApplyResources(this.m_nameColumn, "m_nameColumn");
            // 
            // m_errorCodeColumn
            // 
            resources.ApplyResources(this.m_errorCodeColumn, "m_errorCodeColumn");
            // 
            // m_errorDescriptionColumn
            // 
            resources.ApplyResources(this.m_errorDescriptionColumn, "m_errorDescriptionColumn");
            // 
            // m_listViewImageList
            // 
            this.m_listViewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_listViewImageList.ImageStream")));
            this.m_listViewImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_listViewImageList.Images.SetKeyName(0, "critical.ico");
            // 
            // m_commandsToolBar
            // 
            this.m_commandsToolBar.AccessibleDescription = null;
            this.m_commandsToolBar.AccessibleName = null;
            resources.ApplyResources(this.m_commandsToolBar, "m_commandsToolBar");
            this.m_commandsToolBar.BackgroundImage = null;
            this.m_commandsToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_copyToolBarButton,
            this.m_sendToolBarButton});
            this.m_commandsToolBar.Divider = false;
            this.m_commandsToolBar.Font = null;
            this.m_commandsToolBar.ImageList = this.m_toolbarImageList;
            this.m_commandsToolBar.Name = "m_commandsToolBar";
            this.m_commandsToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnCommandsToolBarButtonClick);
            // 
            // m_copyToolBarButton
            // 
            resources.ApplyResources(this.m_copyToolBarButton, "m_copyToolBarButton");
            this.m_copyToolBarButton.Name = "m_copyToolBarButton";
            // 
            // m_sendToolBarButton
            // 
            resources.ApplyResources(this.m_sendToolBarButton, "m_sendToolBarButton");
            this.m_sendToolBarButton.Name = "m_sendToolBarButton";
            // 
            // m_toolbarImageList
            // 
            this.m_toolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_toolbarImageList.ImageStream")));
            this.m_toolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_toolbarImageList.Images.SetKeyName(0, "Copy.ico");
            this.m_toolbarImageList.Images.SetKeyName(1, "Mail.ico");
            // 
            // m_ignoreButton
            // 
            this.m_ignoreButton.AccessibleDescription = null;
            this.m_ignoreButton.AccessibleName = null;
            resources.ApplyResources(this.m_ignoreButton, "m_ignoreButton");
            this.m_ignoreButton.BackgroundImage = null;
            this.m_ignoreButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_ignoreButton.Font = null;
            this.m_ignoreButton.Name = "m_ignoreButton";
            this.m_ignoreButton.UseVisualStyleBackColor = true;
            // 
            // m_warningLabel2
            // 
            this.m_warningLabel2.AccessibleDescription = null;
            this.m_warningLabel2.AccessibleName = null;
            resources.ApplyResources(this.m_warningLabel2, "m_warningLabel2");
            this.m_warningLabel2.Font = null;
            this.m_warningLabel2.Name = "m_warningLabel2";
            // 
            // QuestionToDeleteInvalidTagsDialog
            // 
            this.AcceptButton = this.m_OKButton;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.m_ignoreButton;
            this.Controls.Add(this.m_commandsToolBar);
            this.Controls.Add(this.m_listView);
            this.Controls.Add(this.m_warningLabel2);
            this.Controls.Add(this.m_warningLabel);
            this.Controls.Add(this.m_bottomLabel);
            this.Controls.Add(this.m_ignoreButton);
            this.Controls.Add(this.m_OKButton);
            this.Font = null;
            this.MinimizeBox = false;
            this.Name = "QuestionToDeleteInvalidTagsDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Label m_bottomLabel;
        private System.Windows.Forms.Label m_warningLabel;
        private System.Windows.Forms.ListView m_listView;
        private System.Windows.Forms.ColumnHeader m_nameColumn;
        private System.Windows.Forms.ColumnHeader m_errorCodeColumn;
        private System.Windows.Forms.ColumnHeader m_errorDescriptionColumn;
        private System.Windows.Forms.ToolBar m_commandsToolBar;
        private System.Windows.Forms.ToolBarButton m_copyToolBarButton;
        private System.Windows.Forms.ToolBarButton m_sendToolBarButton;
        private System.Windows.Forms.ImageList m_listViewImageList;
        private System.Windows.Forms.ImageList m_toolbarImageList;
        private System.Windows.Forms.Button m_ignoreButton;
        private System.Windows.Forms.Label m_warningLabel2;
    }
}
