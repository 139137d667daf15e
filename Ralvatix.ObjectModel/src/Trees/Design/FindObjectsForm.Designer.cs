namespace Ralvatix.ObjectModel.Trees.Design
{
    partial class FindObjectsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ListView _findObjectsList;
        private System.Windows.Forms.Button _browseObjectBtn;
        private System.Windows.Forms.TextBox _objectNameTextBox;
        private System.Windows.Forms.Label _label1;
        private System.Windows.Forms.TextBox _nameTextBox;
        private System.Windows.Forms.Label _typeLabel;
        private System.Windows.Forms.Button _findBtn;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private SelectFindTypeComboBox _findTypeCombo;
        private System.Windows.Forms.ColumnHeader _nameColumnHeader;
        private System.Windows.Forms.ColumnHeader _typeColumnHeader;
        private System.Windows.Forms.GroupBox _groupBox1;
        private System.Windows.Forms.GroupBox _groupBox2;
        private System.Windows.Forms.Label _label2;
        private System.Windows.Forms.StatusStrip _status;
        private System.Windows.Forms.ToolStripStatusLabel _objectsFoundLabel;
        private System.Windows.Forms.SplitContainer _splitContainer;
        private System.ComponentModel.BackgroundWorker _findWork;
        private System.Windows.Forms.ColumnHeader _pathColumnHeader;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindObjectsForm));
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this._groupBox2 = new System.Windows.Forms.GroupBox();
            this._findObjectsList = new System.Windows.Forms.ListView();
            this._nameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this._typeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this._pathColumnHeader = new System.Windows.Forms.ColumnHeader();
            this._browseObjectBtn = new System.Windows.Forms.Button();
            this._objectNameTextBox = new System.Windows.Forms.TextBox();
            this._label1 = new System.Windows.Forms.Label();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._typeLabel = new System.Windows.Forms.Label();
            this._findBtn = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._groupBox1 = new System.Windows.Forms.GroupBox();
            this._label2 = new System.Windows.Forms.Label();
            this._findTypeCombo = new SelectFindTypeComboBox();
            this._status = new System.Windows.Forms.StatusStrip();
            this._objectsFoundLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this._findWork = new System.ComponentModel.BackgroundWorker();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this._groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._groupBox1.SuspendLayout();
            this._status.SuspendLayout();
            this.SuspendLayout();
            // 
            // _splitContainer
            // 
            this._splitContainer.AccessibleDescription = null;
            this._splitContainer.AccessibleName = null;
            resources.ApplyResources(this._splitContainer, "_splitContainer");
            this._splitContainer.BackgroundImage = null;
            this._errorProvider.SetError(this._splitContainer, resources.GetString("_splitContainer.Error"));
            this._splitContainer.Font = null;
            this._errorProvider.SetIconAlignment(this._splitContainer, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_splitContainer.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._splitContainer, ((int)(resources.GetObject("_splitContainer.IconPadding"))));
            this._splitContainer.Name = "_splitContainer";
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.AccessibleDescription = null;
            this._splitContainer.Panel1.AccessibleName = null;
            resources.ApplyResources(this._splitContainer.Panel1, "_splitContainer.Panel1");
            this._splitContainer.Panel1.BackgroundImage = null;
            this._splitContainer.Panel1.Controls.Add(this._groupBox2);
            this._errorProvider.SetError(this._splitContainer.Panel1, resources.GetString("_splitContainer.Panel1.Error"));
            this._splitContainer.Panel1.Font = null;
            this._errorProvider.SetIconAlignment(this._splitContainer.Panel1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_splitContainer.Panel1.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._splitContainer.Panel1, ((int)(resources.GetObject("_splitContainer.Panel1.IconPadding"))));
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.AccessibleDescription = null;
            this._splitContainer.Panel2.AccessibleName = null;
            resources.ApplyResources(this._splitContainer.Panel2, "_splitContainer.Panel2");
            this._splitContainer.Panel2.BackgroundImage = null;
            this._errorProvider.SetError(this._splitContainer.Panel2, resources.GetString("_splitContainer.Panel2.Error"));
            this._splitContainer.Panel2.Font = null;
            this._errorProvider.SetIconAlignment(this._splitContainer.Panel2, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_splitContainer.Panel2.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._splitContainer.Panel2, ((int)(resources.GetObject("_splitContainer.Panel2.IconPadding"))));
            this._splitContainer.Panel2Collapsed = true;
            // 
            // _groupBox2
            // 
            this._groupBox2.AccessibleDescription = null;
            this._groupBox2.AccessibleName = null;
            resources.ApplyResources(this._groupBox2, "_groupBox2");
            this._groupBox2.BackgroundImage = null;
            this._groupBox2.Controls.Add(this._findObjectsList);
            this._errorProvider.SetError(this._groupBox2, resources.GetString("_groupBox2.Error"));
            this._groupBox2.Font = null;
            this._errorProvider.SetIconAlignment(this._groupBox2, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_groupBox2.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._groupBox2, ((int)(resources.GetObject("_groupBox2.IconPadding"))));
            this._groupBox2.Name = "_groupBox2";
            this._groupBox2.TabStop = false;
            // 
            // _findObjectsList
            // 
            this._findObjectsList.AccessibleDescription = null;
            this._findObjectsList.AccessibleName = null;
            resources.ApplyResources(this._findObjectsList, "_findObjectsList");
            this._findObjectsList.BackgroundImage = null;
            this._findObjectsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._nameColumnHeader,
            this._typeColumnHeader,
            this._pathColumnHeader});
            this._errorProvider.SetError(this._findObjectsList, resources.GetString("_findObjectsList.Error"));
            this._findObjectsList.Font = null;
            this._findObjectsList.FullRowSelect = true;
            this._findObjectsList.HideSelection = false;
            this._errorProvider.SetIconAlignment(this._findObjectsList, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_findObjectsList.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._findObjectsList, ((int)(resources.GetObject("_findObjectsList.IconPadding"))));
            this._findObjectsList.Name = "_findObjectsList";
            this._findObjectsList.ShowItemToolTips = true;
            this._findObjectsList.UseCompatibleStateImageBehavior = false;
            this._findObjectsList.View = System.Windows.Forms.View.Details;
            this._findObjectsList.SelectedIndexChanged += new System.EventHandler(this.OnFindObjectsList_SelectedIndexChanged);
            this._findObjectsList.DoubleClick += new System.EventHandler(this.FindObjectsList_DoubleClick);
            // 
            // _nameColumnHeader
            // 
            resources.ApplyResources(this._nameColumnHeader, "_nameColumnHeader");
            // 
            // _typeColumnHeader
            // 
            resources.ApplyResources(this._typeColumnHeader, "_typeColumnHeader");
            // 
            // _pathColumnHeader
            // 
            resources.ApplyResources(this._pathColumnHeader, "_pathColumnHeader");
            // 
            // _browseObjectBtn
            // 
            this._browseObjectBtn.AccessibleDescription = null;
            this._browseObjectBtn.AccessibleName = null;
            resources.ApplyResources(this._browseObjectBtn, "_browseObjectBtn");
            this._browseObjectBtn.BackgroundImage = null;
            this._errorProvider.SetError(this._browseObjectBtn, resources.GetString("_browseObjectBtn.Error"));
            this._browseObjectBtn.Font = null;
            this._errorProvider.SetIconAlignment(this._browseObjectBtn, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_browseObjectBtn.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._browseObjectBtn, ((int)(resources.GetObject("_browseObjectBtn.IconPadding"))));
            this._browseObjectBtn.Name = "_browseObjectBtn";
            this._browseObjectBtn.UseVisualStyleBackColor = true;
            this._browseObjectBtn.Click += new System.EventHandler(this.BrowseObjectBtn_Click);
            // 
            // _objectNameTextBox
            // 
            this._objectNameTextBox.AccessibleDescription = null;
            this._objectNameTextBox.AccessibleName = null;
            resources.ApplyResources(this._objectNameTextBox, "_objectNameTextBox");
            this._objectNameTextBox.BackColor = System.Drawing.SystemColors.Window;
            this._objectNameTextBox.BackgroundImage = null;
            this._errorProvider.SetError(this._objectNameTextBox, resources.GetString("_objectNameTextBox.Error"));
            this._objectNameTextBox.Font = null;
            this._errorProvider.SetIconAlignment(this._objectNameTextBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_objectNameTextBox.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._objectNameTextBox, ((int)(resources.GetObject("_objectNameTextBox.IconPadding"))));
            this._objectNameTextBox.Name = "_objectNameTextBox";
            this._objectNameTextBox.ReadOnly = true;
            this._objectNameTextBox.TabStop = false;
            this._objectNameTextBox.TextChanged += new System.EventHandler(this.ObjectNameTextBox_TextChanged);
            // 
            // _label1
            // 
            this._label1.AccessibleDescription = null;
            this._label1.AccessibleName = null;
            resources.ApplyResources(this._label1, "_label1");
            this._errorProvider.SetError(this._label1, resources.GetString("_label1.Error"));
            this._label1.Font = null;
            this._errorProvider.SetIconAlignment(this._label1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_label1.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._label1, ((int)(resources.GetObject("_label1.IconPadding"))));
            this._label1.Name = "_label1";
            // 
            // _nameTextBox
            // 
            this._nameTextBox.AccessibleDescription = null;
            this._nameTextBox.AccessibleName = null;
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.BackgroundImage = null;
            this._errorProvider.SetError(this._nameTextBox, resources.GetString("_nameTextBox.Error"));
            this._nameTextBox.Font = null;
            this._errorProvider.SetIconAlignment(this._nameTextBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_nameTextBox.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._nameTextBox, ((int)(resources.GetObject("_nameTextBox.IconPadding"))));
            this._nameTextBox.Name = "_nameTextBox";
            // 
            // _typeLabel
            // 
            this._typeLabel.AccessibleDescription = null;
            this._typeLabel.AccessibleName = null;
            resources.ApplyResources(this._typeLabel, "_typeLabel");
            this._errorProvider.SetError(this._typeLabel, resources.GetString("_typeLabel.Error"));
            this._typeLabel.Font = null;
            this._errorProvider.SetIconAlignment(this._typeLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_typeLabel.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._typeLabel, ((int)(resources.GetObject("_typeLabel.IconPadding"))));
            this._typeLabel.Name = "_typeLabel";
            // 
            // _findBtn
            // 
            this._findBtn.AccessibleDescription = null;
            this._findBtn.AccessibleName = null;
            resources.ApplyResources(this._findBtn, "_findBtn");
            this._findBtn.BackgroundImage = null;
            this._errorProvider.SetError(this._findBtn, resources.GetString("_findBtn.Error"));
            this._findBtn.Font = null;
            this._errorProvider.SetIconAlignment(this._findBtn, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_findBtn.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._findBtn, ((int)(resources.GetObject("_findBtn.IconPadding"))));
            this._findBtn.Name = "_findBtn";
            this._findBtn.UseVisualStyleBackColor = true;
            this._findBtn.Click += new System.EventHandler(this.OnFindBtn_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            resources.ApplyResources(this._errorProvider, "_errorProvider");
            // 
            // _groupBox1
            // 
            this._groupBox1.AccessibleDescription = null;
            this._groupBox1.AccessibleName = null;
            resources.ApplyResources(this._groupBox1, "_groupBox1");
            this._groupBox1.BackgroundImage = null;
            this._groupBox1.Controls.Add(this._label2);
            this._groupBox1.Controls.Add(this._findBtn);
            this._groupBox1.Controls.Add(this._label1);
            this._groupBox1.Controls.Add(this._objectNameTextBox);
            this._groupBox1.Controls.Add(this._findTypeCombo);
            this._groupBox1.Controls.Add(this._browseObjectBtn);
            this._groupBox1.Controls.Add(this._typeLabel);
            this._groupBox1.Controls.Add(this._nameTextBox);
            this._errorProvider.SetError(this._groupBox1, resources.GetString("_groupBox1.Error"));
            this._groupBox1.Font = null;
            this._errorProvider.SetIconAlignment(this._groupBox1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_groupBox1.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._groupBox1, ((int)(resources.GetObject("_groupBox1.IconPadding"))));
            this._groupBox1.Name = "_groupBox1";
            this._groupBox1.TabStop = false;
            // 
            // _label2
            // 
            this._label2.AccessibleDescription = null;
            this._label2.AccessibleName = null;
            resources.ApplyResources(this._label2, "_label2");
            this._errorProvider.SetError(this._label2, resources.GetString("_label2.Error"));
            this._label2.Font = null;
            this._errorProvider.SetIconAlignment(this._label2, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_label2.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._label2, ((int)(resources.GetObject("_label2.IconPadding"))));
            this._label2.Name = "_label2";
            // 
            // _findTypeCombo
            // 
            this._findTypeCombo.AccessibleDescription = null;
            this._findTypeCombo.AccessibleName = null;
            resources.ApplyResources(this._findTypeCombo, "_findTypeCombo");
            this._findTypeCombo.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._findTypeCombo.BackgroundImage = null;
            this._errorProvider.SetError(this._findTypeCombo, resources.GetString("_findTypeCombo.Error"));
            this._findTypeCombo.Font = null;
            this._findTypeCombo.ForeColor = System.Drawing.SystemColors.ControlText;
            this._errorProvider.SetIconAlignment(this._findTypeCombo, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_findTypeCombo.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._findTypeCombo, ((int)(resources.GetObject("_findTypeCombo.IconPadding"))));
            this._findTypeCombo.Name = "_findTypeCombo";
            // 
            // _status
            // 
            this._status.AccessibleDescription = null;
            this._status.AccessibleName = null;
            resources.ApplyResources(this._status, "_status");
            this._status.BackgroundImage = null;
            this._errorProvider.SetError(this._status, resources.GetString("_status.Error"));
            this._status.Font = null;
            this._errorProvider.SetIconAlignment(this._status, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_status.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._status, ((int)(resources.GetObject("_status.IconPadding"))));
            this._status.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._objectsFoundLabel});
            this._status.Name = "_status";
            this._status.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // _objectsFoundLabel
            // 
            this._objectsFoundLabel.AccessibleDescription = null;
            this._objectsFoundLabel.AccessibleName = null;
            resources.ApplyResources(this._objectsFoundLabel, "_objectsFoundLabel");
            this._objectsFoundLabel.BackgroundImage = null;
            this._objectsFoundLabel.Name = "_objectsFoundLabel";
            // 
            // _findWork
            // 
            this._findWork.WorkerSupportsCancellation = true;
            this._findWork.DoWork += new System.ComponentModel.DoWorkEventHandler(this.OnFindWork_DoWork);
            this._findWork.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.OnFindWork_RunWorkerCompleted);
            // 
            // FindObjectsForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this._splitContainer);
            this.Controls.Add(this._status);
            this.Controls.Add(this._groupBox1);
            this.Font = null;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FindObjectsForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.OnFindObjectsForm_HelpButtonClicked);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFindObjectsForm_FormClosing);
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.ResumeLayout(false);
            this._groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._groupBox1.ResumeLayout(false);
            this._groupBox1.PerformLayout();
            this._status.ResumeLayout(false);
            this._status.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
