namespace Ralvatix.ObjectModel.SQLConnector.Design
{
	partial class AddNewDataGroupFrom
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Data.Common.DbCommandBuilder m_commnadBuilder;
		private DataGroup m_dataGroup;
		private System.Windows.Forms.TabPage m_DeleteCommnadTabPage;
		private System.Windows.Forms.TextBox m_deleteQueryTextBox;
		private System.Windows.Forms.ErrorProvider m_errorProvider;
		private System.Windows.Forms.Button m_fillParametersButton;
		private System.Windows.Forms.HelpProvider m_helpProvider;
		private System.Windows.Forms.TabPage m_InsertCommnadTabPage;
		private System.Windows.Forms.TextBox m_insertQueryTextBox;
		private System.Windows.Forms.Label m_nameLabel;
		private System.Windows.Forms.Label m_poolingLabel;
		private System.Windows.Forms.TabControl m_queryTabControl;
		private System.Windows.Forms.Button m_RunButton;
		private System.Windows.Forms.ComboBox m_selectCommandTypeComboBox;
		private System.Windows.Forms.Label m_selectCommandTypeLabel;
		private System.Windows.Forms.TabPage m_SelectCommnadTabPage;
		private ScintillaNET.Scintilla m_selectQueryScintilla;
		private System.Windows.Forms.ComboBox m_updateCommandTypeComboBox;
		private System.Windows.Forms.TabPage m_UpdateCommnadTabPage;
		private System.Windows.Forms.Label m_updateCommnadTypeLabel;
		private System.Windows.Forms.Button m_updateParametersButton;
		private ScintillaNET.Scintilla m_updateQueryScintilla;
		private System.Windows.Forms.Button m_сreateUpdateButton;
		private System.Data.Common.DbDataAdapter m_dataAdapter;
		private System.Windows.Forms.NumericUpDown m_poolingPeriodControl;
		private System.Windows.Forms.TextBox m_nameTextBox;
		private System.Windows.Forms.Button m_OKbutton;
		private System.Windows.Forms.Button m_helpButton;
		private System.Windows.Forms.Button m_cancelButton;
		private System.Windows.Forms.TabControl m_resultsTabControl;
		private System.Windows.Forms.TabPage m_parametersTabPage;
		private IDataParameterCollectionEditorControl m_iDataParameterEditorControl;
		private System.Windows.Forms.TabPage m_resultsTabPage;
		private System.Windows.Forms.DataGridView m_dataGrid;
		private System.Windows.Forms.Button m_ExecButton;
		private System.Windows.Forms.SplitContainer m_splitContainer;
		private System.Windows.Forms.StatusStrip _statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabel_result;
		private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabel_wait;
		private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabel_rows;
		private System.Collections.Generic.List<string> m_sortedTableNames = new System.Collections.Generic.List<string>();
		private System.Collections.Generic.List<string> m_sortedStoredProceduresNames = new System.Collections.Generic.List<string>();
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
			UnAdvise();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddNewDataGroupFrom));
			this.m_splitContainer = new System.Windows.Forms.SplitContainer();
			this.m_queryTabControl = new System.Windows.Forms.TabControl();
			this.m_SelectCommnadTabPage = new System.Windows.Forms.TabPage();
			this.m_RunButton = new System.Windows.Forms.Button();
			this.m_fillParametersButton = new System.Windows.Forms.Button();
			this.m_selectCommandTypeComboBox = new System.Windows.Forms.ComboBox();
			this.m_selectCommandTypeLabel = new System.Windows.Forms.Label();
			this.m_UpdateCommnadTabPage = new System.Windows.Forms.TabPage();
			this.m_ExecButton = new System.Windows.Forms.Button();
			this.m_сreateUpdateButton = new System.Windows.Forms.Button();
			this.m_updateParametersButton = new System.Windows.Forms.Button();
			this.m_updateCommandTypeComboBox = new System.Windows.Forms.ComboBox();
			this.m_updateCommnadTypeLabel = new System.Windows.Forms.Label();
			this.m_resultsTabControl = new System.Windows.Forms.TabControl();
			this.m_parametersTabPage = new System.Windows.Forms.TabPage();
			this.m_iDataParameterEditorControl = new IDataParameterCollectionEditorControl();
			this.m_resultsTabPage = new System.Windows.Forms.TabPage();
			this.m_dataGrid = new System.Windows.Forms.DataGridView();
			this._statusStrip = new System.Windows.Forms.StatusStrip();
			this._toolStripStatusLabel_result = new System.Windows.Forms.ToolStripStatusLabel();
			this._toolStripStatusLabel_wait = new System.Windows.Forms.ToolStripStatusLabel();
			this._toolStripStatusLabel_rows = new System.Windows.Forms.ToolStripStatusLabel();
			this.m_poolingLabel = new System.Windows.Forms.Label();
			this.m_nameLabel = new System.Windows.Forms.Label();
			this.m_DeleteCommnadTabPage = new System.Windows.Forms.TabPage();
			this.m_deleteQueryTextBox = new System.Windows.Forms.TextBox();
			this.m_InsertCommnadTabPage = new System.Windows.Forms.TabPage();
			this.m_insertQueryTextBox = new System.Windows.Forms.TextBox();
			this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			// The tab pages take no error provider settings: Mono's error provider adds its window to the page's parent,
			// a TabControl, which takes TabPages only (the dialog did not open).
			this.m_poolingPeriodControl = new System.Windows.Forms.NumericUpDown();
			this.m_nameTextBox = new System.Windows.Forms.TextBox();
			this.m_OKbutton = new System.Windows.Forms.Button();
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_helpButton = new System.Windows.Forms.Button();
			this._label_DateTimeKind = new System.Windows.Forms.Label();
			this._comboBoxDateTimeKind = new System.Windows.Forms.ComboBox();
			this.m_helpProvider = new System.Windows.Forms.HelpProvider();
			this.m_splitContainer.Panel1.SuspendLayout();
			this.m_splitContainer.Panel2.SuspendLayout();
			this.m_splitContainer.SuspendLayout();
			this.m_queryTabControl.SuspendLayout();
			this.m_SelectCommnadTabPage.SuspendLayout();
			this.m_UpdateCommnadTabPage.SuspendLayout();
			this.m_resultsTabControl.SuspendLayout();
			this.m_parametersTabPage.SuspendLayout();
			this.m_resultsTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_dataGrid)).BeginInit();
			this._statusStrip.SuspendLayout();
			this.m_DeleteCommnadTabPage.SuspendLayout();
			this.m_InsertCommnadTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_poolingPeriodControl)).BeginInit();
			this.SuspendLayout();
			// 
			// m_splitContainer
			// 
			this.m_splitContainer.AccessibleDescription = null;
			this.m_splitContainer.AccessibleName = null;
			resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
			this.m_splitContainer.BackgroundImage = null;
			this.m_errorProvider.SetError(this.m_splitContainer, resources.GetString("m_splitContainer.Error"));
			this.m_splitContainer.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_splitContainer, null);
			this.m_helpProvider.SetHelpNavigator(this.m_splitContainer, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_splitContainer.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_splitContainer, null);
			this.m_errorProvider.SetIconAlignment(this.m_splitContainer, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_splitContainer.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_splitContainer, ((int)(resources.GetObject("m_splitContainer.IconPadding"))));
			this.m_splitContainer.Name = "m_splitContainer";
			// 
			// m_splitContainer.Panel1
			// 
			this.m_splitContainer.Panel1.AccessibleDescription = null;
			this.m_splitContainer.Panel1.AccessibleName = null;
			resources.ApplyResources(this.m_splitContainer.Panel1, "m_splitContainer.Panel1");
			this.m_splitContainer.Panel1.BackgroundImage = null;
			this.m_splitContainer.Panel1.Controls.Add(this.m_queryTabControl);
			this.m_errorProvider.SetError(this.m_splitContainer.Panel1, resources.GetString("m_splitContainer.Panel1.Error"));
			this.m_splitContainer.Panel1.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_splitContainer.Panel1, null);
			this.m_helpProvider.SetHelpNavigator(this.m_splitContainer.Panel1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_splitContainer.Panel1.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_splitContainer.Panel1, null);
			this.m_errorProvider.SetIconAlignment(this.m_splitContainer.Panel1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_splitContainer.Panel1.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_splitContainer.Panel1, ((int)(resources.GetObject("m_splitContainer.Panel1.IconPadding"))));
			this.m_helpProvider.SetShowHelp(this.m_splitContainer.Panel1, ((bool)(resources.GetObject("m_splitContainer.Panel1.ShowHelp"))));
			// 
			// m_splitContainer.Panel2
			// 
			this.m_splitContainer.Panel2.AccessibleDescription = null;
			this.m_splitContainer.Panel2.AccessibleName = null;
			resources.ApplyResources(this.m_splitContainer.Panel2, "m_splitContainer.Panel2");
			this.m_splitContainer.Panel2.BackgroundImage = null;
			this.m_splitContainer.Panel2.Controls.Add(this.m_resultsTabControl);
			this.m_errorProvider.SetError(this.m_splitContainer.Panel2, resources.GetString("m_splitContainer.Panel2.Error"));
			this.m_splitContainer.Panel2.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_splitContainer.Panel2, null);
			this.m_helpProvider.SetHelpNavigator(this.m_splitContainer.Panel2, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_splitContainer.Panel2.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_splitContainer.Panel2, null);
			this.m_errorProvider.SetIconAlignment(this.m_splitContainer.Panel2, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_splitContainer.Panel2.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_splitContainer.Panel2, ((int)(resources.GetObject("m_splitContainer.Panel2.IconPadding"))));
			this.m_helpProvider.SetShowHelp(this.m_splitContainer.Panel2, ((bool)(resources.GetObject("m_splitContainer.Panel2.ShowHelp"))));
			this.m_helpProvider.SetShowHelp(this.m_splitContainer, ((bool)(resources.GetObject("m_splitContainer.ShowHelp"))));
			// 
			// m_queryTabControl
			// 
			this.m_queryTabControl.AccessibleDescription = null;
			this.m_queryTabControl.AccessibleName = null;
			resources.ApplyResources(this.m_queryTabControl, "m_queryTabControl");
			this.m_queryTabControl.BackgroundImage = null;
			this.m_queryTabControl.Controls.Add(this.m_SelectCommnadTabPage);
			this.m_queryTabControl.Controls.Add(this.m_UpdateCommnadTabPage);
			this.m_errorProvider.SetError(this.m_queryTabControl, resources.GetString("m_queryTabControl.Error"));
			this.m_queryTabControl.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_queryTabControl, null);
			this.m_helpProvider.SetHelpNavigator(this.m_queryTabControl, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_queryTabControl.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_queryTabControl, null);
			this.m_errorProvider.SetIconAlignment(this.m_queryTabControl, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_queryTabControl.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_queryTabControl, ((int)(resources.GetObject("m_queryTabControl.IconPadding"))));
			this.m_queryTabControl.Name = "m_queryTabControl";
			this.m_queryTabControl.SelectedIndex = 0;
			this.m_helpProvider.SetShowHelp(this.m_queryTabControl, ((bool)(resources.GetObject("m_queryTabControl.ShowHelp"))));
			this.m_queryTabControl.SelectedIndexChanged += new System.EventHandler(this.QueryTabControl_SelectedIndexChanged);
			// 
			// m_SelectCommnadTabPage
			// 
			this.m_SelectCommnadTabPage.AccessibleDescription = null;
			this.m_SelectCommnadTabPage.AccessibleName = null;
			resources.ApplyResources(this.m_SelectCommnadTabPage, "m_SelectCommnadTabPage");
			this.m_SelectCommnadTabPage.BackgroundImage = null;
			this.m_SelectCommnadTabPage.Controls.Add(this.m_RunButton);
			this.m_SelectCommnadTabPage.Controls.Add(this.m_fillParametersButton);
			this.m_SelectCommnadTabPage.Controls.Add(this.m_selectCommandTypeComboBox);
			this.m_SelectCommnadTabPage.Controls.Add(this.m_selectCommandTypeLabel);
			this.m_SelectCommnadTabPage.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_SelectCommnadTabPage, null);
			this.m_helpProvider.SetHelpNavigator(this.m_SelectCommnadTabPage, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_SelectCommnadTabPage.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_SelectCommnadTabPage, null);
			this.m_SelectCommnadTabPage.Name = "m_SelectCommnadTabPage";
			this.m_helpProvider.SetShowHelp(this.m_SelectCommnadTabPage, ((bool)(resources.GetObject("m_SelectCommnadTabPage.ShowHelp"))));
			this.m_SelectCommnadTabPage.UseVisualStyleBackColor = true;
			// 
			// m_RunButton
			// 
			this.m_RunButton.AccessibleDescription = null;
			this.m_RunButton.AccessibleName = null;
			resources.ApplyResources(this.m_RunButton, "m_RunButton");
			this.m_RunButton.BackgroundImage = null;
			this.m_errorProvider.SetError(this.m_RunButton, resources.GetString("m_RunButton.Error"));
			this.m_RunButton.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_RunButton, null);
			this.m_helpProvider.SetHelpNavigator(this.m_RunButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_RunButton.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_RunButton, null);
			this.m_errorProvider.SetIconAlignment(this.m_RunButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_RunButton.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_RunButton, ((int)(resources.GetObject("m_RunButton.IconPadding"))));
			this.m_RunButton.Name = "m_RunButton";
			this.m_helpProvider.SetShowHelp(this.m_RunButton, ((bool)(resources.GetObject("m_RunButton.ShowHelp"))));
			this.m_RunButton.Click += new System.EventHandler(this.RunButton_Click);
			// 
			// m_fillParametersButton
			// 
			this.m_fillParametersButton.AccessibleDescription = null;
			this.m_fillParametersButton.AccessibleName = null;
			resources.ApplyResources(this.m_fillParametersButton, "m_fillParametersButton");
			this.m_fillParametersButton.BackgroundImage = null;
			this.m_errorProvider.SetError(this.m_fillParametersButton, resources.GetString("m_fillParametersButton.Error"));
			this.m_fillParametersButton.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_fillParametersButton, null);
			this.m_helpProvider.SetHelpNavigator(this.m_fillParametersButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_fillParametersButton.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_fillParametersButton, null);
			this.m_errorProvider.SetIconAlignment(this.m_fillParametersButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_fillParametersButton.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_fillParametersButton, ((int)(resources.GetObject("m_fillParametersButton.IconPadding"))));
			this.m_fillParametersButton.Name = "m_fillParametersButton";
			this.m_helpProvider.SetShowHelp(this.m_fillParametersButton, ((bool)(resources.GetObject("m_fillParametersButton.ShowHelp"))));
			this.m_fillParametersButton.Click += new System.EventHandler(this.SelectParametersButton_Click);
			// 
			// m_selectCommandTypeComboBox
			// 
			this.m_selectCommandTypeComboBox.AccessibleDescription = null;
			this.m_selectCommandTypeComboBox.AccessibleName = null;
			resources.ApplyResources(this.m_selectCommandTypeComboBox, "m_selectCommandTypeComboBox");
			this.m_selectCommandTypeComboBox.BackgroundImage = null;
			this.m_selectCommandTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_errorProvider.SetError(this.m_selectCommandTypeComboBox, resources.GetString("m_selectCommandTypeComboBox.Error"));
			this.m_selectCommandTypeComboBox.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_selectCommandTypeComboBox, null);
			this.m_helpProvider.SetHelpNavigator(this.m_selectCommandTypeComboBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_selectCommandTypeComboBox.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_selectCommandTypeComboBox, null);
			this.m_errorProvider.SetIconAlignment(this.m_selectCommandTypeComboBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_selectCommandTypeComboBox.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_selectCommandTypeComboBox, ((int)(resources.GetObject("m_selectCommandTypeComboBox.IconPadding"))));
			this.m_selectCommandTypeComboBox.Name = "m_selectCommandTypeComboBox";
			this.m_helpProvider.SetShowHelp(this.m_selectCommandTypeComboBox, ((bool)(resources.GetObject("m_selectCommandTypeComboBox.ShowHelp"))));
			// 
			// m_selectCommandTypeLabel
			// 
			this.m_selectCommandTypeLabel.AccessibleDescription = null;
			this.m_selectCommandTypeLabel.AccessibleName = null;
			resources.ApplyResources(this.m_selectCommandTypeLabel, "m_selectCommandTypeLabel");
			this.m_errorProvider.SetError(this.m_selectCommandTypeLabel, resources.GetString("m_selectCommandTypeLabel.Error"));
			this.m_selectCommandTypeLabel.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_selectCommandTypeLabel, null);
			this.m_helpProvider.SetHelpNavigator(this.m_selectCommandTypeLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_selectCommandTypeLabel.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_selectCommandTypeLabel, null);
			this.m_errorProvider.SetIconAlignment(this.m_selectCommandTypeLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_selectCommandTypeLabel.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_selectCommandTypeLabel, ((int)(resources.GetObject("m_selectCommandTypeLabel.IconPadding"))));
			this.m_selectCommandTypeLabel.Name = "m_selectCommandTypeLabel";
			this.m_helpProvider.SetShowHelp(this.m_selectCommandTypeLabel, ((bool)(resources.GetObject("m_selectCommandTypeLabel.ShowHelp"))));
			// 
			// m_UpdateCommnadTabPage
			// 
			this.m_UpdateCommnadTabPage.AccessibleDescription = null;
			this.m_UpdateCommnadTabPage.AccessibleName = null;
			resources.ApplyResources(this.m_UpdateCommnadTabPage, "m_UpdateCommnadTabPage");
			this.m_UpdateCommnadTabPage.BackgroundImage = null;
			this.m_UpdateCommnadTabPage.Controls.Add(this.m_ExecButton);
			this.m_UpdateCommnadTabPage.Controls.Add(this.m_сreateUpdateButton);
			this.m_UpdateCommnadTabPage.Controls.Add(this.m_updateParametersButton);
			this.m_UpdateCommnadTabPage.Controls.Add(this.m_updateCommandTypeComboBox);
			this.m_UpdateCommnadTabPage.Controls.Add(this.m_updateCommnadTypeLabel);
			this.m_UpdateCommnadTabPage.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_UpdateCommnadTabPage, null);
			this.m_helpProvider.SetHelpNavigator(this.m_UpdateCommnadTabPage, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_UpdateCommnadTabPage.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_UpdateCommnadTabPage, null);
			this.m_UpdateCommnadTabPage.Name = "m_UpdateCommnadTabPage";
			this.m_helpProvider.SetShowHelp(this.m_UpdateCommnadTabPage, ((bool)(resources.GetObject("m_UpdateCommnadTabPage.ShowHelp"))));
			this.m_UpdateCommnadTabPage.UseVisualStyleBackColor = true;
			// 
			// m_ExecButton
			// 
			this.m_ExecButton.AccessibleDescription = null;
			this.m_ExecButton.AccessibleName = null;
			resources.ApplyResources(this.m_ExecButton, "m_ExecButton");
			this.m_ExecButton.BackgroundImage = null;
			this.m_errorProvider.SetError(this.m_ExecButton, resources.GetString("m_ExecButton.Error"));
			this.m_ExecButton.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_ExecButton, null);
			this.m_helpProvider.SetHelpNavigator(this.m_ExecButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_ExecButton.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_ExecButton, null);
			this.m_errorProvider.SetIconAlignment(this.m_ExecButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_ExecButton.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_ExecButton, ((int)(resources.GetObject("m_ExecButton.IconPadding"))));
			this.m_ExecButton.Name = "m_ExecButton";
			this.m_helpProvider.SetShowHelp(this.m_ExecButton, ((bool)(resources.GetObject("m_ExecButton.ShowHelp"))));
			this.m_ExecButton.Click += new System.EventHandler(this.ExecButton_Click);
			// 
			// m_сreateUpdateButton
			// 
			this.m_сreateUpdateButton.AccessibleDescription = null;
			this.m_сreateUpdateButton.AccessibleName = null;
			resources.ApplyResources(this.m_сreateUpdateButton, "m_сreateUpdateButton");
			this.m_сreateUpdateButton.BackgroundImage = null;
			this.m_errorProvider.SetError(this.m_сreateUpdateButton, resources.GetString("m_сreateUpdateButton.Error"));
			this.m_сreateUpdateButton.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_сreateUpdateButton, null);
			this.m_helpProvider.SetHelpNavigator(this.m_сreateUpdateButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_сreateUpdateButton.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_сreateUpdateButton, null);
			this.m_errorProvider.SetIconAlignment(this.m_сreateUpdateButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_сreateUpdateButton.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_сreateUpdateButton, ((int)(resources.GetObject("m_сreateUpdateButton.IconPadding"))));
			this.m_сreateUpdateButton.Name = "m_сreateUpdateButton";
			this.m_helpProvider.SetShowHelp(this.m_сreateUpdateButton, ((bool)(resources.GetObject("m_сreateUpdateButton.ShowHelp"))));
			this.m_сreateUpdateButton.Click += new System.EventHandler(this.CreateUpdateButton_Click);
			// 
			// m_updateParametersButton
			// 
			this.m_updateParametersButton.AccessibleDescription = null;
			this.m_updateParametersButton.AccessibleName = null;
			resources.ApplyResources(this.m_updateParametersButton, "m_updateParametersButton");
			this.m_updateParametersButton.BackgroundImage = null;
			this.m_errorProvider.SetError(this.m_updateParametersButton, resources.GetString("m_updateParametersButton.Error"));
			this.m_updateParametersButton.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_updateParametersButton, null);
			this.m_helpProvider.SetHelpNavigator(this.m_updateParametersButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_updateParametersButton.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_updateParametersButton, null);
			this.m_errorProvider.SetIconAlignment(this.m_updateParametersButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_updateParametersButton.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_updateParametersButton, ((int)(resources.GetObject("m_updateParametersButton.IconPadding"))));
			this.m_updateParametersButton.Name = "m_updateParametersButton";
			this.m_helpProvider.SetShowHelp(this.m_updateParametersButton, ((bool)(resources.GetObject("m_updateParametersButton.ShowHelp"))));
			this.m_updateParametersButton.Click += new System.EventHandler(this.UpdateParametersButton_Click);
			// 
			// m_updateCommandTypeComboBox
			// 
			this.m_updateCommandTypeComboBox.AccessibleDescription = null;
			this.m_updateCommandTypeComboBox.AccessibleName = null;
			resources.ApplyResources(this.m_updateCommandTypeComboBox, "m_updateCommandTypeComboBox");
			this.m_updateCommandTypeComboBox.BackgroundImage = null;
			this.m_updateCommandTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_errorProvider.SetError(this.m_updateCommandTypeComboBox, resources.GetString("m_updateCommandTypeComboBox.Error"));
			this.m_updateCommandTypeComboBox.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_updateCommandTypeComboBox, null);
			this.m_helpProvider.SetHelpNavigator(this.m_updateCommandTypeComboBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_updateCommandTypeComboBox.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_updateCommandTypeComboBox, null);
			this.m_errorProvider.SetIconAlignment(this.m_updateCommandTypeComboBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_updateCommandTypeComboBox.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_updateCommandTypeComboBox, ((int)(resources.GetObject("m_updateCommandTypeComboBox.IconPadding"))));
			this.m_updateCommandTypeComboBox.Name = "m_updateCommandTypeComboBox";
			this.m_helpProvider.SetShowHelp(this.m_updateCommandTypeComboBox, ((bool)(resources.GetObject("m_updateCommandTypeComboBox.ShowHelp"))));
			// 
			// m_updateCommnadTypeLabel
			// 
			this.m_updateCommnadTypeLabel.AccessibleDescription = null;
			this.m_updateCommnadTypeLabel.AccessibleName = null;
			resources.ApplyResources(this.m_updateCommnadTypeLabel, "m_updateCommnadTypeLabel");
			this.m_errorProvider.SetError(this.m_updateCommnadTypeLabel, resources.GetString("m_updateCommnadTypeLabel.Error"));
			this.m_updateCommnadTypeLabel.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_updateCommnadTypeLabel, null);
			this.m_helpProvider.SetHelpNavigator(this.m_updateCommnadTypeLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_updateCommnadTypeLabel.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_updateCommnadTypeLabel, null);
			this.m_errorProvider.SetIconAlignment(this.m_updateCommnadTypeLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_updateCommnadTypeLabel.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_updateCommnadTypeLabel, ((int)(resources.GetObject("m_updateCommnadTypeLabel.IconPadding"))));
			this.m_updateCommnadTypeLabel.Name = "m_updateCommnadTypeLabel";
			this.m_helpProvider.SetShowHelp(this.m_updateCommnadTypeLabel, ((bool)(resources.GetObject("m_updateCommnadTypeLabel.ShowHelp"))));
			// 
			// m_resultsTabControl
			// 
			this.m_resultsTabControl.AccessibleDescription = null;
			this.m_resultsTabControl.AccessibleName = null;
			resources.ApplyResources(this.m_resultsTabControl, "m_resultsTabControl");
			this.m_resultsTabControl.BackgroundImage = null;
			this.m_resultsTabControl.Controls.Add(this.m_parametersTabPage);
			this.m_resultsTabControl.Controls.Add(this.m_resultsTabPage);
			this.m_errorProvider.SetError(this.m_resultsTabControl, resources.GetString("m_resultsTabControl.Error"));
			this.m_resultsTabControl.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_resultsTabControl, null);
			this.m_helpProvider.SetHelpNavigator(this.m_resultsTabControl, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_resultsTabControl.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_resultsTabControl, null);
			this.m_errorProvider.SetIconAlignment(this.m_resultsTabControl, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_resultsTabControl.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_resultsTabControl, ((int)(resources.GetObject("m_resultsTabControl.IconPadding"))));
			this.m_resultsTabControl.Name = "m_resultsTabControl";
			this.m_resultsTabControl.SelectedIndex = 0;
			this.m_helpProvider.SetShowHelp(this.m_resultsTabControl, ((bool)(resources.GetObject("m_resultsTabControl.ShowHelp"))));
			// 
			// m_parametersTabPage
			// 
			this.m_parametersTabPage.AccessibleDescription = null;
			this.m_parametersTabPage.AccessibleName = null;
			resources.ApplyResources(this.m_parametersTabPage, "m_parametersTabPage");
			this.m_parametersTabPage.BackgroundImage = null;
			this.m_parametersTabPage.Controls.Add(this.m_iDataParameterEditorControl);
			this.m_parametersTabPage.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_parametersTabPage, null);
			this.m_helpProvider.SetHelpNavigator(this.m_parametersTabPage, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_parametersTabPage.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_parametersTabPage, null);
			this.m_parametersTabPage.Name = "m_parametersTabPage";
			this.m_helpProvider.SetShowHelp(this.m_parametersTabPage, ((bool)(resources.GetObject("m_parametersTabPage.ShowHelp"))));
			this.m_parametersTabPage.UseVisualStyleBackColor = true;
			// 
			// m_iDataParameterEditorControl
			// 
			this.m_iDataParameterEditorControl.AccessibleDescription = null;
			this.m_iDataParameterEditorControl.AccessibleName = null;
			resources.ApplyResources(this.m_iDataParameterEditorControl, "m_iDataParameterEditorControl");
			this.m_iDataParameterEditorControl.BackgroundImage = null;
			this.m_iDataParameterEditorControl.CommandParametersMap = null;
			this.m_errorProvider.SetError(this.m_iDataParameterEditorControl, resources.GetString("m_iDataParameterEditorControl.Error"));
			this.m_iDataParameterEditorControl.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_iDataParameterEditorControl, null);
			this.m_helpProvider.SetHelpNavigator(this.m_iDataParameterEditorControl, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_iDataParameterEditorControl.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_iDataParameterEditorControl, null);
			this.m_errorProvider.SetIconAlignment(this.m_iDataParameterEditorControl, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_iDataParameterEditorControl.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_iDataParameterEditorControl, ((int)(resources.GetObject("m_iDataParameterEditorControl.IconPadding"))));
			this.m_iDataParameterEditorControl.Name = "m_iDataParameterEditorControl";
			this.m_iDataParameterEditorControl.Parameters = null;
			this.m_iDataParameterEditorControl.presentationParameterDescriptors = null;
			this.m_helpProvider.SetShowHelp(this.m_iDataParameterEditorControl, ((bool)(resources.GetObject("m_iDataParameterEditorControl.ShowHelp"))));
			// 
			// m_resultsTabPage
			// 
			this.m_resultsTabPage.AccessibleDescription = null;
			this.m_resultsTabPage.AccessibleName = null;
			resources.ApplyResources(this.m_resultsTabPage, "m_resultsTabPage");
			this.m_resultsTabPage.BackgroundImage = null;
			this.m_resultsTabPage.Controls.Add(this.m_dataGrid);
			this.m_resultsTabPage.Controls.Add(this._statusStrip);
			this.m_resultsTabPage.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_resultsTabPage, null);
			this.m_helpProvider.SetHelpNavigator(this.m_resultsTabPage, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_resultsTabPage.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_resultsTabPage, null);
			this.m_resultsTabPage.Name = "m_resultsTabPage";
			this.m_helpProvider.SetShowHelp(this.m_resultsTabPage, ((bool)(resources.GetObject("m_resultsTabPage.ShowHelp"))));
			this.m_resultsTabPage.UseVisualStyleBackColor = true;
			// 
			// m_dataGrid
			// 
			this.m_dataGrid.AccessibleDescription = null;
			this.m_dataGrid.AccessibleName = null;
			resources.ApplyResources(this.m_dataGrid, "m_dataGrid");
			this.m_dataGrid.BackgroundColor = System.Drawing.SystemColors.Window;
			this.m_dataGrid.BackgroundImage = null;
			this.m_dataGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_errorProvider.SetError(this.m_dataGrid, resources.GetString("m_dataGrid.Error"));
			this.m_helpProvider.SetHelpKeyword(this.m_dataGrid, null);
			this.m_helpProvider.SetHelpNavigator(this.m_dataGrid, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_dataGrid.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_dataGrid, null);
			this.m_errorProvider.SetIconAlignment(this.m_dataGrid, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_dataGrid.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_dataGrid, ((int)(resources.GetObject("m_dataGrid.IconPadding"))));
			this.m_dataGrid.Name = "m_dataGrid";
			this.m_helpProvider.SetShowHelp(this.m_dataGrid, ((bool)(resources.GetObject("m_dataGrid.ShowHelp"))));
			this.m_dataGrid.Validated += new System.EventHandler(this.DataGrid_Validated);
			// 
			// _statusStrip
			// 
			this._statusStrip.AccessibleDescription = null;
			this._statusStrip.AccessibleName = null;
			resources.ApplyResources(this._statusStrip, "_statusStrip");
			this._statusStrip.BackgroundImage = null;
			this.m_errorProvider.SetError(this._statusStrip, resources.GetString("_statusStrip.Error"));
			this._statusStrip.Font = null;
			this.m_helpProvider.SetHelpKeyword(this._statusStrip, null);
			this.m_helpProvider.SetHelpNavigator(this._statusStrip, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_statusStrip.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this._statusStrip, null);
			this.m_errorProvider.SetIconAlignment(this._statusStrip, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_statusStrip.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this._statusStrip, ((int)(resources.GetObject("_statusStrip.IconPadding"))));
			this._statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripStatusLabel_result,
            this._toolStripStatusLabel_wait,
            this._toolStripStatusLabel_rows});
			this._statusStrip.Name = "_statusStrip";
			this._statusStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			this.m_helpProvider.SetShowHelp(this._statusStrip, ((bool)(resources.GetObject("_statusStrip.ShowHelp"))));
			this._statusStrip.SizingGrip = false;
			// 
			// _toolStripStatusLabel_result
			// 
			this._toolStripStatusLabel_result.AccessibleDescription = null;
			this._toolStripStatusLabel_result.AccessibleName = null;
			resources.ApplyResources(this._toolStripStatusLabel_result, "_toolStripStatusLabel_result");
			this._toolStripStatusLabel_result.BackgroundImage = null;
			this._toolStripStatusLabel_result.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
			this._toolStripStatusLabel_result.Name = "_toolStripStatusLabel_result";
			this._toolStripStatusLabel_result.Spring = true;
			// 
			// _toolStripStatusLabel_wait
			// 
			this._toolStripStatusLabel_wait.AccessibleDescription = null;
			this._toolStripStatusLabel_wait.AccessibleName = null;
			resources.ApplyResources(this._toolStripStatusLabel_wait, "_toolStripStatusLabel_wait");
			this._toolStripStatusLabel_wait.BackgroundImage = null;
			this._toolStripStatusLabel_wait.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
			this._toolStripStatusLabel_wait.Name = "_toolStripStatusLabel_wait";
			// 
			// _toolStripStatusLabel_rows
			// 
			this._toolStripStatusLabel_rows.AccessibleDescription = null;
			this._toolStripStatusLabel_rows.AccessibleName = null;
			resources.ApplyResources(this._toolStripStatusLabel_rows, "_toolStripStatusLabel_rows");
			this._toolStripStatusLabel_rows.BackgroundImage = null;
			this._toolStripStatusLabel_rows.Name = "_toolStripStatusLabel_rows";
			// 
			// m_poolingLabel
			// 
			this.m_poolingLabel.AccessibleDescription = null;
			this.m_poolingLabel.AccessibleName = null;
			resources.ApplyResources(this.m_poolingLabel, "m_poolingLabel");
			this.m_errorProvider.SetError(this.m_poolingLabel, resources.GetString("m_poolingLabel.Error"));
			this.m_poolingLabel.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_poolingLabel, null);
			this.m_helpProvider.SetHelpNavigator(this.m_poolingLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_poolingLabel.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_poolingLabel, null);
			this.m_errorProvider.SetIconAlignment(this.m_poolingLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_poolingLabel.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_poolingLabel, ((int)(resources.GetObject("m_poolingLabel.IconPadding"))));
			this.m_poolingLabel.Name = "m_poolingLabel";
			this.m_helpProvider.SetShowHelp(this.m_poolingLabel, ((bool)(resources.GetObject("m_poolingLabel.ShowHelp"))));
			// 
			// m_nameLabel
			// 
			this.m_nameLabel.AccessibleDescription = null;
			this.m_nameLabel.AccessibleName = null;
			resources.ApplyResources(this.m_nameLabel, "m_nameLabel");
			this.m_errorProvider.SetError(this.m_nameLabel, resources.GetString("m_nameLabel.Error"));
			this.m_nameLabel.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_nameLabel, null);
			this.m_helpProvider.SetHelpNavigator(this.m_nameLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_nameLabel.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_nameLabel, null);
			this.m_errorProvider.SetIconAlignment(this.m_nameLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_nameLabel.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_nameLabel, ((int)(resources.GetObject("m_nameLabel.IconPadding"))));
			this.m_nameLabel.Name = "m_nameLabel";
			this.m_helpProvider.SetShowHelp(this.m_nameLabel, ((bool)(resources.GetObject("m_nameLabel.ShowHelp"))));
			// 
			// m_DeleteCommnadTabPage
			// 
			this.m_DeleteCommnadTabPage.AccessibleDescription = null;
			this.m_DeleteCommnadTabPage.AccessibleName = null;
			resources.ApplyResources(this.m_DeleteCommnadTabPage, "m_DeleteCommnadTabPage");
			this.m_DeleteCommnadTabPage.BackgroundImage = null;
			this.m_DeleteCommnadTabPage.Controls.Add(this.m_deleteQueryTextBox);
			this.m_DeleteCommnadTabPage.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_DeleteCommnadTabPage, null);
			this.m_helpProvider.SetHelpNavigator(this.m_DeleteCommnadTabPage, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_DeleteCommnadTabPage.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_DeleteCommnadTabPage, null);
			this.m_DeleteCommnadTabPage.Name = "m_DeleteCommnadTabPage";
			this.m_helpProvider.SetShowHelp(this.m_DeleteCommnadTabPage, ((bool)(resources.GetObject("m_DeleteCommnadTabPage.ShowHelp"))));
			// 
			// m_deleteQueryTextBox
			// 
			this.m_deleteQueryTextBox.AcceptsReturn = true;
			this.m_deleteQueryTextBox.AcceptsTab = true;
			this.m_deleteQueryTextBox.AccessibleDescription = null;
			this.m_deleteQueryTextBox.AccessibleName = null;
			resources.ApplyResources(this.m_deleteQueryTextBox, "m_deleteQueryTextBox");
			this.m_deleteQueryTextBox.BackgroundImage = null;
			this.m_errorProvider.SetError(this.m_deleteQueryTextBox, resources.GetString("m_deleteQueryTextBox.Error"));
			this.m_helpProvider.SetHelpKeyword(this.m_deleteQueryTextBox, null);
			this.m_helpProvider.SetHelpNavigator(this.m_deleteQueryTextBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_deleteQueryTextBox.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_deleteQueryTextBox, null);
			this.m_errorProvider.SetIconAlignment(this.m_deleteQueryTextBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_deleteQueryTextBox.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_deleteQueryTextBox, ((int)(resources.GetObject("m_deleteQueryTextBox.IconPadding"))));
			this.m_deleteQueryTextBox.Name = "m_deleteQueryTextBox";
			this.m_helpProvider.SetShowHelp(this.m_deleteQueryTextBox, ((bool)(resources.GetObject("m_deleteQueryTextBox.ShowHelp"))));
			// 
			// m_InsertCommnadTabPage
			// 
			this.m_InsertCommnadTabPage.AccessibleDescription = null;
			this.m_InsertCommnadTabPage.AccessibleName = null;
			resources.ApplyResources(this.m_InsertCommnadTabPage, "m_InsertCommnadTabPage");
			this.m_InsertCommnadTabPage.BackgroundImage = null;
			this.m_InsertCommnadTabPage.Controls.Add(this.m_insertQueryTextBox);
			this.m_InsertCommnadTabPage.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_InsertCommnadTabPage, null);
			this.m_helpProvider.SetHelpNavigator(this.m_InsertCommnadTabPage, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_InsertCommnadTabPage.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_InsertCommnadTabPage, null);
			this.m_InsertCommnadTabPage.Name = "m_InsertCommnadTabPage";
			this.m_helpProvider.SetShowHelp(this.m_InsertCommnadTabPage, ((bool)(resources.GetObject("m_InsertCommnadTabPage.ShowHelp"))));
			// 
			// m_insertQueryTextBox
			// 
			this.m_insertQueryTextBox.AcceptsReturn = true;
			this.m_insertQueryTextBox.AcceptsTab = true;
			this.m_insertQueryTextBox.AccessibleDescription = null;
			this.m_insertQueryTextBox.AccessibleName = null;
			resources.ApplyResources(this.m_insertQueryTextBox, "m_insertQueryTextBox");
			this.m_insertQueryTextBox.BackgroundImage = null;
			this.m_errorProvider.SetError(this.m_insertQueryTextBox, resources.GetString("m_insertQueryTextBox.Error"));
			this.m_helpProvider.SetHelpKeyword(this.m_insertQueryTextBox, null);
			this.m_helpProvider.SetHelpNavigator(this.m_insertQueryTextBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_insertQueryTextBox.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_insertQueryTextBox, null);
			this.m_errorProvider.SetIconAlignment(this.m_insertQueryTextBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_insertQueryTextBox.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_insertQueryTextBox, ((int)(resources.GetObject("m_insertQueryTextBox.IconPadding"))));
			this.m_insertQueryTextBox.Name = "m_insertQueryTextBox";
			this.m_helpProvider.SetShowHelp(this.m_insertQueryTextBox, ((bool)(resources.GetObject("m_insertQueryTextBox.ShowHelp"))));
			// 
			// m_errorProvider
			// 
			this.m_errorProvider.ContainerControl = this;
			resources.ApplyResources(this.m_errorProvider, "m_errorProvider");
			// 
			// m_poolingPeriodControl
			// 
			this.m_poolingPeriodControl.AccessibleDescription = null;
			this.m_poolingPeriodControl.AccessibleName = null;
			resources.ApplyResources(this.m_poolingPeriodControl, "m_poolingPeriodControl");
			this.m_errorProvider.SetError(this.m_poolingPeriodControl, resources.GetString("m_poolingPeriodControl.Error"));
			this.m_poolingPeriodControl.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_poolingPeriodControl, null);
			this.m_helpProvider.SetHelpNavigator(this.m_poolingPeriodControl, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_poolingPeriodControl.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_poolingPeriodControl, null);
			this.m_errorProvider.SetIconAlignment(this.m_poolingPeriodControl, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_poolingPeriodControl.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_poolingPeriodControl, ((int)(resources.GetObject("m_poolingPeriodControl.IconPadding"))));
			this.m_poolingPeriodControl.Name = "m_poolingPeriodControl";
			this.m_helpProvider.SetShowHelp(this.m_poolingPeriodControl, ((bool)(resources.GetObject("m_poolingPeriodControl.ShowHelp"))));
			this.m_poolingPeriodControl.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.m_poolingPeriodControl.ValueChanged += new System.EventHandler(this.PoolingPeriodControl_ValueChanged);
			this.m_poolingPeriodControl.Validating += new System.ComponentModel.CancelEventHandler(this.PoolingPeriodControl_Validating);
			// 
			// m_nameTextBox
			// 
			this.m_nameTextBox.AccessibleDescription = null;
			this.m_nameTextBox.AccessibleName = null;
			resources.ApplyResources(this.m_nameTextBox, "m_nameTextBox");
			this.m_nameTextBox.BackgroundImage = null;
			this.m_errorProvider.SetError(this.m_nameTextBox, resources.GetString("m_nameTextBox.Error"));
			this.m_nameTextBox.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_nameTextBox, null);
			this.m_helpProvider.SetHelpNavigator(this.m_nameTextBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_nameTextBox.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_nameTextBox, null);
			this.m_errorProvider.SetIconAlignment(this.m_nameTextBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_nameTextBox.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_nameTextBox, ((int)(resources.GetObject("m_nameTextBox.IconPadding"))));
			this.m_nameTextBox.Name = "m_nameTextBox";
			this.m_helpProvider.SetShowHelp(this.m_nameTextBox, ((bool)(resources.GetObject("m_nameTextBox.ShowHelp"))));
			this.m_nameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.NameTextBox_Validating);
			// 
			// m_OKbutton
			// 
			this.m_OKbutton.AccessibleDescription = null;
			this.m_OKbutton.AccessibleName = null;
			resources.ApplyResources(this.m_OKbutton, "m_OKbutton");
			this.m_OKbutton.BackgroundImage = null;
			this.m_OKbutton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_errorProvider.SetError(this.m_OKbutton, resources.GetString("m_OKbutton.Error"));
			this.m_OKbutton.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_OKbutton, null);
			this.m_helpProvider.SetHelpNavigator(this.m_OKbutton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_OKbutton.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_OKbutton, null);
			this.m_errorProvider.SetIconAlignment(this.m_OKbutton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_OKbutton.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_OKbutton, ((int)(resources.GetObject("m_OKbutton.IconPadding"))));
			this.m_OKbutton.Name = "m_OKbutton";
			this.m_helpProvider.SetShowHelp(this.m_OKbutton, ((bool)(resources.GetObject("m_OKbutton.ShowHelp"))));
			// 
			// m_cancelButton
			// 
			this.m_cancelButton.AccessibleDescription = null;
			this.m_cancelButton.AccessibleName = null;
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.BackgroundImage = null;
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_errorProvider.SetError(this.m_cancelButton, resources.GetString("m_cancelButton.Error"));
			this.m_cancelButton.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_cancelButton, null);
			this.m_helpProvider.SetHelpNavigator(this.m_cancelButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_cancelButton.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_cancelButton, null);
			this.m_errorProvider.SetIconAlignment(this.m_cancelButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_cancelButton.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_cancelButton, ((int)(resources.GetObject("m_cancelButton.IconPadding"))));
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_helpProvider.SetShowHelp(this.m_cancelButton, ((bool)(resources.GetObject("m_cancelButton.ShowHelp"))));
			// 
			// m_helpButton
			// 
			this.m_helpButton.AccessibleDescription = null;
			this.m_helpButton.AccessibleName = null;
			resources.ApplyResources(this.m_helpButton, "m_helpButton");
			this.m_helpButton.BackgroundImage = null;
			this.m_errorProvider.SetError(this.m_helpButton, resources.GetString("m_helpButton.Error"));
			this.m_helpButton.Font = null;
			this.m_helpProvider.SetHelpKeyword(this.m_helpButton, null);
			this.m_helpProvider.SetHelpNavigator(this.m_helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_helpButton.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this.m_helpButton, null);
			this.m_errorProvider.SetIconAlignment(this.m_helpButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_helpButton.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.m_helpButton, ((int)(resources.GetObject("m_helpButton.IconPadding"))));
			this.m_helpButton.Name = "m_helpButton";
			this.m_helpProvider.SetShowHelp(this.m_helpButton, ((bool)(resources.GetObject("m_helpButton.ShowHelp"))));
			this.m_helpButton.Click += new System.EventHandler(this.HelpButton_Click);
			// 
			// _label_DateTimeKind
			// 
			this._label_DateTimeKind.AccessibleDescription = null;
			this._label_DateTimeKind.AccessibleName = null;
			resources.ApplyResources(this._label_DateTimeKind, "_label_DateTimeKind");
			this.m_errorProvider.SetError(this._label_DateTimeKind, resources.GetString("_label_DateTimeKind.Error"));
			this._label_DateTimeKind.Font = null;
			this.m_helpProvider.SetHelpKeyword(this._label_DateTimeKind, null);
			this.m_helpProvider.SetHelpNavigator(this._label_DateTimeKind, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_label_DateTimeKind.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this._label_DateTimeKind, null);
			this.m_errorProvider.SetIconAlignment(this._label_DateTimeKind, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_label_DateTimeKind.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this._label_DateTimeKind, ((int)(resources.GetObject("_label_DateTimeKind.IconPadding"))));
			this._label_DateTimeKind.Name = "_label_DateTimeKind";
			this.m_helpProvider.SetShowHelp(this._label_DateTimeKind, ((bool)(resources.GetObject("_label_DateTimeKind.ShowHelp"))));
			// 
			// _comboBoxDateTimeKind
			// 
			this._comboBoxDateTimeKind.AccessibleDescription = null;
			this._comboBoxDateTimeKind.AccessibleName = null;
			resources.ApplyResources(this._comboBoxDateTimeKind, "_comboBoxDateTimeKind");
			this._comboBoxDateTimeKind.BackgroundImage = null;
			this._comboBoxDateTimeKind.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_errorProvider.SetError(this._comboBoxDateTimeKind, resources.GetString("_comboBoxDateTimeKind.Error"));
			this._comboBoxDateTimeKind.Font = null;
			this._comboBoxDateTimeKind.FormattingEnabled = true;
			this.m_helpProvider.SetHelpKeyword(this._comboBoxDateTimeKind, null);
			this.m_helpProvider.SetHelpNavigator(this._comboBoxDateTimeKind, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_comboBoxDateTimeKind.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this._comboBoxDateTimeKind, null);
			this.m_errorProvider.SetIconAlignment(this._comboBoxDateTimeKind, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_comboBoxDateTimeKind.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this._comboBoxDateTimeKind, ((int)(resources.GetObject("_comboBoxDateTimeKind.IconPadding"))));
			this._comboBoxDateTimeKind.Name = "_comboBoxDateTimeKind";
			this.m_helpProvider.SetShowHelp(this._comboBoxDateTimeKind, ((bool)(resources.GetObject("_comboBoxDateTimeKind.ShowHelp"))));
			// 
			// m_helpProvider
			// 
			this.m_helpProvider.HelpNamespace = null;
			// 
			// AddNewDataGroupFrom
			// 
			this.AcceptButton = this.m_OKbutton;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.CancelButton = this.m_cancelButton;
			this.Controls.Add(this._comboBoxDateTimeKind);
			this.Controls.Add(this._label_DateTimeKind);
			this.Controls.Add(this.m_splitContainer);
			this.Controls.Add(this.m_helpButton);
			this.Controls.Add(this.m_cancelButton);
			this.Controls.Add(this.m_OKbutton);
			this.Controls.Add(this.m_nameTextBox);
			this.Controls.Add(this.m_poolingPeriodControl);
			this.Controls.Add(this.m_nameLabel);
			this.Controls.Add(this.m_poolingLabel);
			this.Font = null;
			this.m_helpProvider.SetHelpKeyword(this, null);
			this.m_helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.m_helpProvider.SetHelpString(this, null);
			this.KeyPreview = true;
			this.MinimizeBox = false;
			this.Name = "AddNewDataGroupFrom";
			this.m_helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddNewDataGroupFrom_FormClosing);
			this.m_splitContainer.Panel1.ResumeLayout(false);
			this.m_splitContainer.Panel2.ResumeLayout(false);
			this.m_splitContainer.ResumeLayout(false);
			this.m_queryTabControl.ResumeLayout(false);
			this.m_SelectCommnadTabPage.ResumeLayout(false);
			this.m_SelectCommnadTabPage.PerformLayout();
			this.m_UpdateCommnadTabPage.ResumeLayout(false);
			this.m_UpdateCommnadTabPage.PerformLayout();
			this.m_resultsTabControl.ResumeLayout(false);
			this.m_parametersTabPage.ResumeLayout(false);
			this.m_resultsTabPage.ResumeLayout(false);
			this.m_resultsTabPage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_dataGrid)).EndInit();
			this._statusStrip.ResumeLayout(false);
			this._statusStrip.PerformLayout();
			this.m_DeleteCommnadTabPage.ResumeLayout(false);
			this.m_DeleteCommnadTabPage.PerformLayout();
			this.m_InsertCommnadTabPage.ResumeLayout(false);
			this.m_InsertCommnadTabPage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_poolingPeriodControl)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		private System.Windows.Forms.Label _label_DateTimeKind;
		private System.Windows.Forms.ComboBox _comboBoxDateTimeKind;
	}
}
