namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design
{
    partial class LimitToAttributeGroupBinderEditorForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel m_bottomPanel;
        private System.Windows.Forms.PictureBox m_hintPathPictureBox;
        private System.Windows.Forms.TextBox m_hintPathTextBox;
        private System.Windows.Forms.Label m_bottomLabel;
        private System.Windows.Forms.Button m_helpButton;
        private System.Windows.Forms.Button m_cancelButton;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Panel m_leftPanel;
        private Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl m_projectViewerControl;
        private Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl m_libraryViewerControl;
        private System.Windows.Forms.Label m_selectTagLabel;
        private System.Windows.Forms.Splitter m_splitter;
        private System.Windows.Forms.Panel m_rightPanel;
        private System.Windows.Forms.PropertyGrid m_limitBindedAttributesGrid;
        private System.Windows.Forms.Label m_limitBindingsLabel;
        private System.Windows.Forms.ImageList m_imageList;
        private System.Windows.Forms.HelpProvider helpProvider1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
                m_projectViewerControl.Dispose();
                m_libraryViewerControl.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(
				typeof(LimitToAttributeGroupBinderEditorForm));
			this.m_bottomPanel = new System.Windows.Forms.Panel();
			this.m_hintPathPictureBox = new System.Windows.Forms.PictureBox();
			this.m_hintPathTextBox = new System.Windows.Forms.TextBox();
			this.m_bottomLabel = new System.Windows.Forms.Label();
			this.m_helpButton = new System.Windows.Forms.Button();
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_leftPanel = new System.Windows.Forms.Panel();
			this.m_projectViewerControl = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl();
			this.m_libraryViewerControl = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl();
			this.m_selectTagLabel = new System.Windows.Forms.Label();
			this.m_splitter = new System.Windows.Forms.Splitter();
			this.m_rightPanel = new System.Windows.Forms.Panel();
			this.m_limitBindedAttributesGrid = new System.Windows.Forms.PropertyGrid();
			this.m_limitBindingsLabel = new System.Windows.Forms.Label();
			this.m_imageList = new System.Windows.Forms.ImageList(this.components);
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.m_bottomPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_hintPathPictureBox)).BeginInit();
			this.m_leftPanel.SuspendLayout();
			this.m_rightPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_bottomPanel
			// 
			this.m_bottomPanel.AccessibleDescription = null;
			this.m_bottomPanel.AccessibleName = null;
			resources.ApplyResources(this.m_bottomPanel, "m_bottomPanel");
			this.m_bottomPanel.BackColor = System.Drawing.Color.Transparent;
			this.m_bottomPanel.BackgroundImage = null;
			this.m_bottomPanel.Controls.Add(this.m_hintPathPictureBox);
			this.m_bottomPanel.Controls.Add(this.m_hintPathTextBox);
			this.m_bottomPanel.Controls.Add(this.m_bottomLabel);
			this.m_bottomPanel.Controls.Add(this.m_helpButton);
			this.m_bottomPanel.Controls.Add(this.m_cancelButton);
			this.m_bottomPanel.Controls.Add(this.m_OKButton);
			this.m_bottomPanel.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_bottomPanel, null);
			this.helpProvider1.SetHelpNavigator(this.m_bottomPanel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_bottomPanel.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_bottomPanel, null);
			this.m_bottomPanel.Name = "m_bottomPanel";
			// 
			// m_hintPathPictureBox
			// 
			this.m_hintPathPictureBox.AccessibleDescription = null;
			this.m_hintPathPictureBox.AccessibleName = null;
			resources.ApplyResources(this.m_hintPathPictureBox, "m_hintPathPictureBox");
			this.m_hintPathPictureBox.BackgroundImage = null;
			this.m_hintPathPictureBox.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_hintPathPictureBox, null);
			this.helpProvider1.SetHelpNavigator(this.m_hintPathPictureBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_hintPathPictureBox.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_hintPathPictureBox, null);
			this.m_hintPathPictureBox.ImageLocation = null;
			this.m_hintPathPictureBox.Name = "m_hintPathPictureBox";
			this.m_hintPathPictureBox.TabStop = false;
			// 
			// m_hintPathTextBox
			// 
			this.m_hintPathTextBox.AccessibleDescription = null;
			this.m_hintPathTextBox.AccessibleName = null;
			resources.ApplyResources(this.m_hintPathTextBox, "m_hintPathTextBox");
			this.m_hintPathTextBox.BackgroundImage = null;
			this.m_hintPathTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_hintPathTextBox.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_hintPathTextBox, null);
			this.helpProvider1.SetHelpNavigator(this.m_hintPathTextBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_hintPathTextBox.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_hintPathTextBox, null);
			this.m_hintPathTextBox.Name = "m_hintPathTextBox";
			this.m_hintPathTextBox.ReadOnly = true;
			// 
			// m_bottomLabel
			// 
			this.m_bottomLabel.AccessibleDescription = null;
			this.m_bottomLabel.AccessibleName = null;
			resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
			this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_bottomLabel.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_bottomLabel, null);
			this.helpProvider1.SetHelpNavigator(this.m_bottomLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_bottomLabel.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_bottomLabel, null);
			this.m_bottomLabel.Name = "m_bottomLabel";
			// 
			// m_helpButton
			// 
			this.m_helpButton.AccessibleDescription = null;
			this.m_helpButton.AccessibleName = null;
			resources.ApplyResources(this.m_helpButton, "m_helpButton");
			this.m_helpButton.BackgroundImage = null;
			this.m_helpButton.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_helpButton, null);
			this.helpProvider1.SetHelpNavigator(this.m_helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_helpButton.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_helpButton, null);
			this.m_helpButton.Name = "m_helpButton";
			this.m_helpButton.Click += new System.EventHandler(this.m_helpButton_Click);
			// 
			// m_cancelButton
			// 
			this.m_cancelButton.AccessibleDescription = null;
			this.m_cancelButton.AccessibleName = null;
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.BackgroundImage = null;
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_cancelButton, null);
			this.helpProvider1.SetHelpNavigator(this.m_cancelButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_cancelButton.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_cancelButton, null);
			this.m_cancelButton.Name = "m_cancelButton";
			// 
			// m_OKButton
			// 
			this.m_OKButton.AccessibleDescription = null;
			this.m_OKButton.AccessibleName = null;
			resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.BackgroundImage = null;
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_OKButton, null);
			this.helpProvider1.SetHelpNavigator(this.m_OKButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_OKButton.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_OKButton, null);
			this.m_OKButton.Name = "m_OKButton";
			// 
			// m_leftPanel
			// 
			this.m_leftPanel.AccessibleDescription = null;
			this.m_leftPanel.AccessibleName = null;
			resources.ApplyResources(this.m_leftPanel, "m_leftPanel");
			this.m_leftPanel.BackgroundImage = null;
			this.m_leftPanel.Controls.Add(this.m_projectViewerControl);
			this.m_leftPanel.Controls.Add(this.m_libraryViewerControl);
			this.m_leftPanel.Controls.Add(this.m_selectTagLabel);
			this.m_leftPanel.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_leftPanel, null);
			this.helpProvider1.SetHelpNavigator(this.m_leftPanel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_leftPanel.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_leftPanel, null);
			this.m_leftPanel.Name = "m_leftPanel";
			// 
			// m_projectViewerControl
			// 
			this.m_projectViewerControl.AccessibleDescription = null;
			this.m_projectViewerControl.AccessibleName = null;
			resources.ApplyResources(this.m_projectViewerControl, "m_projectViewerControl");
			this.m_projectViewerControl.BackgroundImage = null;
			this.m_projectViewerControl.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_projectViewerControl, null);
			this.helpProvider1.SetHelpNavigator(this.m_projectViewerControl, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_projectViewerControl.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_projectViewerControl, null);
			this.m_projectViewerControl.HideList = false;
			this.m_projectViewerControl.Name = "m_projectViewerControl";
			this.m_projectViewerControl.ProjectBrowserType = Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Viewer;
			this.m_projectViewerControl.ProjectItemType = Ralvatix.ObjectModel.ProjectManaging.ProjectItemType.Normal;
			this.m_projectViewerControl.SelectedNode = null;
			this.m_projectViewerControl.SelectedItemChanged += new System.EventHandler(this.OnSelectedItemChanged);
			// 
			// m_libraryViewerControl
			// 
			this.m_libraryViewerControl.AccessibleDescription = null;
			this.m_libraryViewerControl.AccessibleName = null;
			resources.ApplyResources(this.m_libraryViewerControl, "m_libraryViewerControl");
			this.m_libraryViewerControl.BackgroundImage = null;
			this.m_libraryViewerControl.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_libraryViewerControl, null);
			this.helpProvider1.SetHelpNavigator(this.m_libraryViewerControl, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_libraryViewerControl.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_libraryViewerControl, null);
			this.m_libraryViewerControl.HideList = false;
			this.m_libraryViewerControl.Name = "m_libraryViewerControl";
			this.m_libraryViewerControl.ProjectBrowserType = Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Viewer;
			this.m_libraryViewerControl.ProjectItemType = Ralvatix.ObjectModel.ProjectManaging.ProjectItemType.Normal;
			this.m_libraryViewerControl.SelectedNode = null;
			this.m_libraryViewerControl.SelectedItemChanged += new System.EventHandler(this.OnSelectedItemChanged);
			// 
			// m_selectTagLabel
			// 
			this.m_selectTagLabel.AccessibleDescription = null;
			this.m_selectTagLabel.AccessibleName = null;
			resources.ApplyResources(this.m_selectTagLabel, "m_selectTagLabel");
			this.m_selectTagLabel.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_selectTagLabel, null);
			this.helpProvider1.SetHelpNavigator(this.m_selectTagLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_selectTagLabel.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_selectTagLabel, null);
			this.m_selectTagLabel.Name = "m_selectTagLabel";
			// 
			// m_splitter
			// 
			this.m_splitter.AccessibleDescription = null;
			this.m_splitter.AccessibleName = null;
			resources.ApplyResources(this.m_splitter, "m_splitter");
			this.m_splitter.BackgroundImage = null;
			this.m_splitter.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_splitter, null);
			this.helpProvider1.SetHelpNavigator(this.m_splitter, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_splitter.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_splitter, null);
			this.m_splitter.Name = "m_splitter";
			this.m_splitter.TabStop = false;
			// 
			// m_rightPanel
			// 
			this.m_rightPanel.AccessibleDescription = null;
			this.m_rightPanel.AccessibleName = null;
			resources.ApplyResources(this.m_rightPanel, "m_rightPanel");
			this.m_rightPanel.BackgroundImage = null;
			this.m_rightPanel.Controls.Add(this.m_limitBindedAttributesGrid);
			this.m_rightPanel.Controls.Add(this.m_limitBindingsLabel);
			this.m_rightPanel.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_rightPanel, null);
			this.helpProvider1.SetHelpNavigator(this.m_rightPanel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_rightPanel.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_rightPanel, null);
			this.m_rightPanel.Name = "m_rightPanel";
			// 
			// m_limitBindedAttributesGrid
			// 
			this.m_limitBindedAttributesGrid.AccessibleDescription = null;
			this.m_limitBindedAttributesGrid.AccessibleName = null;
			resources.ApplyResources(this.m_limitBindedAttributesGrid, "m_limitBindedAttributesGrid");
			this.m_limitBindedAttributesGrid.BackgroundImage = null;
			this.m_limitBindedAttributesGrid.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_limitBindedAttributesGrid, null);
			this.helpProvider1.SetHelpNavigator(this.m_limitBindedAttributesGrid, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_limitBindedAttributesGrid.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_limitBindedAttributesGrid, null);
			this.m_limitBindedAttributesGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.m_limitBindedAttributesGrid.Name = "m_limitBindedAttributesGrid";
			this.m_limitBindedAttributesGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			this.m_limitBindedAttributesGrid.ToolbarVisible = false;
			// 
			// m_limitBindingsLabel
			// 
			this.m_limitBindingsLabel.AccessibleDescription = null;
			this.m_limitBindingsLabel.AccessibleName = null;
			resources.ApplyResources(this.m_limitBindingsLabel, "m_limitBindingsLabel");
			this.m_limitBindingsLabel.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_limitBindingsLabel, null);
			this.helpProvider1.SetHelpNavigator(this.m_limitBindingsLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_limitBindingsLabel.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_limitBindingsLabel, null);
			this.m_limitBindingsLabel.Name = "m_limitBindingsLabel";
			// 
			// m_imageList
			// 
			this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
			this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.m_imageList.Images.SetKeyName(0, "Ok_small.ico");
			this.m_imageList.Images.SetKeyName(1, "exclamation_small.ico");
			// 
			// helpProvider1
			// 
			this.helpProvider1.HelpNamespace = null;
			// 
			// LimitToAttributeGroupBinderEditorForm
			// 
			this.AcceptButton = this.m_OKButton;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackgroundImage = null;
			this.CancelButton = this.m_cancelButton;
			this.Controls.Add(this.m_rightPanel);
			this.Controls.Add(this.m_splitter);
			this.Controls.Add(this.m_leftPanel);
			this.Controls.Add(this.m_bottomPanel);
			this.Font = null;
			this.helpProvider1.SetHelpKeyword(this, null);
			this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this, null);
			this.Icon = null;
			this.MinimizeBox = false;
			this.Name = "LimitToAttributeGroupBinderEditorForm";
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.OnLoad);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
			this.m_bottomPanel.ResumeLayout(false);
			this.m_bottomPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_hintPathPictureBox)).EndInit();
			this.m_leftPanel.ResumeLayout(false);
			this.m_rightPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
        #endregion
    }
}
