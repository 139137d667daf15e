namespace Ralvatix.ObjectModel.Wizards
{
    partial class AddNewItemDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddNewItemDialog));
            this.m_tabControl = new System.Windows.Forms.TabControl();
            this.m_newItemTabPage = new System.Windows.Forms.TabPage();
            this.m_newObjectControl = new NewObjectControlExTemplate();
            this.m_libraryItemTabPage = new System.Windows.Forms.TabPage();
            this.m_newLibraryControl = new NewLibraryObjectControlTemplate();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_helpButton = new System.Windows.Forms.Button();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.m_tabControl.SuspendLayout();
            this.m_newItemTabPage.SuspendLayout();
            this.m_libraryItemTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_tabControl
            // 
            resources.ApplyResources(this.m_tabControl, "m_tabControl");
            this.m_tabControl.Controls.Add(this.m_newItemTabPage);
            this.m_tabControl.Controls.Add(this.m_libraryItemTabPage);
            this.m_tabControl.Name = "m_tabControl";
            this.m_tabControl.SelectedIndex = 0;
            this.helpProvider1.SetShowHelp(this.m_tabControl, ((bool)(resources.GetObject("m_tabControl.ShowHelp"))));
            this.m_tabControl.SelectedIndexChanged += new System.EventHandler(this.OnTabControlSelectedIndexChanged);
            // 
            // m_newItemTabPage
            // 
            this.m_newItemTabPage.Controls.Add(this.m_newObjectControl);
            resources.ApplyResources(this.m_newItemTabPage, "m_newItemTabPage");
            this.m_newItemTabPage.Name = "m_newItemTabPage";
            this.helpProvider1.SetShowHelp(this.m_newItemTabPage, ((bool)(resources.GetObject("m_newItemTabPage.ShowHelp"))));
            this.m_newItemTabPage.UseVisualStyleBackColor = true;
            // 
            // m_newObjectControl
            // 
            this.m_newObjectControl.BackColor = System.Drawing.Color.Transparent;
            this.m_newObjectControl.CollectionToProbeName = null;
            resources.ApplyResources(this.m_newObjectControl, "m_newObjectControl");
            this.m_newObjectControl.EnabledName = true;
            this.m_newObjectControl.HelpTopic = null;
            this.m_newObjectControl.IsIgnoreTextChanged = false;
            this.m_newObjectControl.ItemCallback = null;
            this.m_newObjectControl.Name = "m_newObjectControl";
            this.m_newObjectControl.NewObjectDescription = "";
            this.m_newObjectControl.NewObjectName = "";
            this.m_newObjectControl.SelectedNewObject = null;
            this.helpProvider1.SetShowHelp(this.m_newObjectControl, ((bool)(resources.GetObject("m_newObjectControl.ShowHelp"))));
            this.m_newObjectControl.SelectedNewObjectChanged += new System.EventHandler(this.OnNewObjectControlSelectedNewObjectChanged);
            this.m_newObjectControl.DoubleClick += new System.EventHandler(this.OnOKButton);
            this.m_newObjectControl.Changed += new System.EventHandler(this.OnNewObjectControlSelectedNewObjectChanged);
            // 
            // m_libraryItemTabPage
            // 
            this.m_libraryItemTabPage.Controls.Add(this.m_newLibraryControl);
            resources.ApplyResources(this.m_libraryItemTabPage, "m_libraryItemTabPage");
            this.m_libraryItemTabPage.Name = "m_libraryItemTabPage";
            this.helpProvider1.SetShowHelp(this.m_libraryItemTabPage, ((bool)(resources.GetObject("m_libraryItemTabPage.ShowHelp"))));
            this.m_libraryItemTabPage.UseVisualStyleBackColor = true;
            // 
            // m_newLibraryControl
            // 
            this.m_newLibraryControl.CollectionUniqueNames = null;
            resources.ApplyResources(this.m_newLibraryControl, "m_newLibraryControl");
            this.m_newLibraryControl.IsIgnoreTextChanged = false;
            this.m_newLibraryControl.ItemCallback = null;
            this.m_newLibraryControl.Name = "m_newLibraryControl";
            this.helpProvider1.SetShowHelp(this.m_newLibraryControl, ((bool)(resources.GetObject("m_newLibraryControl.ShowHelp"))));
            this.m_newLibraryControl.DoubleClick += new System.EventHandler(this.OnOKButton);
            this.m_newLibraryControl.SelectedLibraryObjectChanged += new System.EventHandler(this.OnNewLibraryControlSelectedNewObjectChanged);
            this.m_newLibraryControl.Changed += new System.EventHandler(this.OnNewLibraryControlSelectedNewObjectChanged);
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Name = "m_cancelButton";
            this.helpProvider1.SetShowHelp(this.m_cancelButton, ((bool)(resources.GetObject("m_cancelButton.ShowHelp"))));
            this.m_cancelButton.UseVisualStyleBackColor = true;
            this.m_cancelButton.Click += new System.EventHandler(this.OnCancelButton);
            // 
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Name = "m_OKButton";
            this.helpProvider1.SetShowHelp(this.m_OKButton, ((bool)(resources.GetObject("m_OKButton.ShowHelp"))));
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.OnOKButton);
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.m_helpButton.Name = "m_helpButton";
            this.helpProvider1.SetShowHelp(this.m_helpButton, ((bool)(resources.GetObject("m_helpButton.ShowHelp"))));
            this.m_helpButton.UseVisualStyleBackColor = true;
            this.m_helpButton.Click += new System.EventHandler(this.OnHelpButton);
            // 
            // AddNewItemDialog
            // 
            this.AcceptButton = this.m_OKButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_helpButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_cancelButton);
            this.Controls.Add(this.m_tabControl);
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MinimizeBox = false;
            this.Name = "AddNewItemDialog";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.OnLoad);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
            this.m_tabControl.ResumeLayout(false);
            this.m_newItemTabPage.ResumeLayout(false);
            this.m_libraryItemTabPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TabControl m_tabControl;
        private System.Windows.Forms.TabPage m_newItemTabPage;
        private System.Windows.Forms.TabPage m_libraryItemTabPage;
        private System.Windows.Forms.Button m_cancelButton;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Button m_helpButton;
        private NewObjectControlExTemplate m_newObjectControl;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private NewLibraryObjectControlTemplate m_newLibraryControl;
    }
}
