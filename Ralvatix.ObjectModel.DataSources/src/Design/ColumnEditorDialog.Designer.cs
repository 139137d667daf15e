using System.Windows.Forms;

namespace Ralvatix.ObjectModel.DataSources.Design
{
    partial class ColumnEditorDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnEditorDialog));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_nameLabel = new System.Windows.Forms.Label();
            this.m_columnName = new System.Windows.Forms.TextBox();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            // The tab pages take no error provider settings: Mono's error provider adds its window to the page's parent,
            // a TabControl, which takes TabPages only (the dialog did not open).
            this.m_typeLabel = new System.Windows.Forms.Label();
            this.m_typeCombo = new System.Windows.Forms.ComboBox();
            this.m_tabControl = new System.Windows.Forms.TabControl();
            this.m_locatorsPage = new System.Windows.Forms.TabPage();
            this.m_grid = new System.Windows.Forms.DataGridView();
            this.m_numberColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_locatorColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_toolBar = new TD.SandBar.ToolBar();
            this.m_addTagsButton = new TD.SandBar.ButtonItem();
            this.m_deleteSelectedButton = new TD.SandBar.ButtonItem();
            this.m_selectButton = new TD.SandBar.ButtonItem();
            this.m_upSelectedButton = new TD.SandBar.ButtonItem();
            this.m_downSelectedButton = new TD.SandBar.ButtonItem();
            this.m_trendSettingsPage = new System.Windows.Forms.TabPage();
            this.m_intervalUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_dateTimeIntervalBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.m_intervalUnitCombo = new System.Windows.Forms.ComboBox();
            this.m_intervalParameterCombo = new System.Windows.Forms.ComboBox();
            this.m_aggregateTypeParameterCombo = new System.Windows.Forms.ComboBox();
            this.m_endTimeParameterCombo = new System.Windows.Forms.ComboBox();
            this.m_settingsGroupCombo = new System.Windows.Forms.ComboBox();
            this.m_roundingTypeCombo = new System.Windows.Forms.ComboBox();
            this.m_aggregateTypeCombo = new System.Windows.Forms.ComboBox();
            this.m_settingaGroupLabel = new System.Windows.Forms.Label();
            this.m_trendPeriodParameterLabel = new System.Windows.Forms.Label();
            this.m_aggregateTypeParameterLabel = new System.Windows.Forms.Label();
            this.m_endTimeParameterLabel = new System.Windows.Forms.Label();
            this.m_trendPeriodLabel = new System.Windows.Forms.Label();
            this.m_aggregateTypeLabel = new System.Windows.Forms.Label();
            this.m_trendColumnCheck = new System.Windows.Forms.CheckBox();
            this.m_tabImageList = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.m_tabControl.SuspendLayout();
            this.m_locatorsPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_grid)).BeginInit();
            this.m_trendSettingsPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_intervalUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dateTimeIntervalBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // m_OKButton
            // 
            this.m_OKButton.AccessibleDescription = null;
            this.m_OKButton.AccessibleName = null;
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.BackgroundImage = null;
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_errorProvider.SetError(this.m_OKButton, resources.GetString("m_OKButton.Error"));
            this.m_OKButton.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_OKButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_OKButton.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_OKButton, ((int)(resources.GetObject("m_OKButton.IconPadding"))));
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.UseVisualStyleBackColor = true;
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
            this.m_errorProvider.SetIconAlignment(this.m_cancelButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_cancelButton.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_cancelButton, ((int)(resources.GetObject("m_cancelButton.IconPadding"))));
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.UseVisualStyleBackColor = true;
            // 
            // m_nameLabel
            // 
            this.m_nameLabel.AccessibleDescription = null;
            this.m_nameLabel.AccessibleName = null;
            resources.ApplyResources(this.m_nameLabel, "m_nameLabel");
            this.m_errorProvider.SetError(this.m_nameLabel, resources.GetString("m_nameLabel.Error"));
            this.m_nameLabel.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_nameLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_nameLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_nameLabel, ((int)(resources.GetObject("m_nameLabel.IconPadding"))));
            this.m_nameLabel.Name = "m_nameLabel";
            // 
            // m_columnName
            // 
            this.m_columnName.AccessibleDescription = null;
            this.m_columnName.AccessibleName = null;
            resources.ApplyResources(this.m_columnName, "m_columnName");
            this.m_columnName.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_columnName, resources.GetString("m_columnName.Error"));
            this.m_columnName.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_columnName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_columnName.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_columnName, ((int)(resources.GetObject("m_columnName.IconPadding"))));
            this.m_columnName.Name = "m_columnName";
            this.m_columnName.TextChanged += new System.EventHandler(this.OnColumnNameTextChanged);
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            resources.ApplyResources(this.m_errorProvider, "m_errorProvider");
            // 
            // m_typeLabel
            // 
            this.m_typeLabel.AccessibleDescription = null;
            this.m_typeLabel.AccessibleName = null;
            resources.ApplyResources(this.m_typeLabel, "m_typeLabel");
            this.m_errorProvider.SetError(this.m_typeLabel, resources.GetString("m_typeLabel.Error"));
            this.m_typeLabel.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_typeLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_typeLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_typeLabel, ((int)(resources.GetObject("m_typeLabel.IconPadding"))));
            this.m_typeLabel.Name = "m_typeLabel";
            // 
            // m_typeCombo
            // 
            this.m_typeCombo.AccessibleDescription = null;
            this.m_typeCombo.AccessibleName = null;
            resources.ApplyResources(this.m_typeCombo, "m_typeCombo");
            this.m_typeCombo.BackgroundImage = null;
            this.m_typeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_errorProvider.SetError(this.m_typeCombo, resources.GetString("m_typeCombo.Error"));
            this.m_typeCombo.Font = null;
            this.m_typeCombo.FormattingEnabled = true;
            this.m_errorProvider.SetIconAlignment(this.m_typeCombo, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_typeCombo.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_typeCombo, ((int)(resources.GetObject("m_typeCombo.IconPadding"))));
            this.m_typeCombo.Name = "m_typeCombo";
            // 
            // m_tabControl
            // 
            this.m_tabControl.AccessibleDescription = null;
            this.m_tabControl.AccessibleName = null;
            resources.ApplyResources(this.m_tabControl, "m_tabControl");
            this.m_tabControl.BackgroundImage = null;
            this.m_tabControl.Controls.Add(this.m_locatorsPage);
            this.m_tabControl.Controls.Add(this.m_trendSettingsPage);
            this.m_errorProvider.SetError(this.m_tabControl, resources.GetString("m_tabControl.Error"));
            this.m_tabControl.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_tabControl, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tabControl.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_tabControl, ((int)(resources.GetObject("m_tabControl.IconPadding"))));
            this.m_tabControl.ImageList = this.m_tabImageList;
            this.m_tabControl.Name = "m_tabControl";
            this.m_tabControl.SelectedIndex = 0;
            // 
            // m_locatorsPage
            // 
            this.m_locatorsPage.AccessibleDescription = null;
            this.m_locatorsPage.AccessibleName = null;
            resources.ApplyResources(this.m_locatorsPage, "m_locatorsPage");
            this.m_locatorsPage.BackgroundImage = null;
            this.m_locatorsPage.Controls.Add(this.m_grid);
            this.m_locatorsPage.Controls.Add(this.m_toolBar);
            this.m_locatorsPage.Font = null;
            this.m_locatorsPage.Name = "m_locatorsPage";
            this.m_locatorsPage.UseVisualStyleBackColor = true;
            // 
            // m_grid
            // 
            this.m_grid.AccessibleDescription = null;
            this.m_grid.AccessibleName = null;
            this.m_grid.AllowUserToAddRows = false;
            resources.ApplyResources(this.m_grid, "m_grid");
            this.m_grid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_grid.BackgroundImage = null;
            this.m_grid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_numberColumn,
            this.m_locatorColumn});
            this.m_errorProvider.SetError(this.m_grid, resources.GetString("m_grid.Error"));
            this.m_grid.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_grid, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_grid.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_grid, ((int)(resources.GetObject("m_grid.IconPadding"))));
            this.m_grid.Name = "m_grid";
            this.m_grid.ReadOnly = true;
            this.m_grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_grid.VirtualMode = true;
            this.m_grid.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.OnCellValueNeeded);
            this.m_grid.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.OnUserDeletedRow);
            this.m_grid.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.OnCellPainting);
            this.m_grid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellEditClick);
            // 
            // m_numberColumn
            // 
            this.m_numberColumn.Frozen = true;
            resources.ApplyResources(this.m_numberColumn, "m_numberColumn");
            this.m_numberColumn.Name = "m_numberColumn";
            this.m_numberColumn.ReadOnly = true;
            // 
            // m_locatorColumn
            // 
            dataGridViewCellStyle1.Font = Ralvatix.Tools.FontHelper.CreateFont("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_locatorColumn.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.m_locatorColumn, "m_locatorColumn");
            this.m_locatorColumn.Name = "m_locatorColumn";
            this.m_locatorColumn.ReadOnly = true;
            // 
            // m_toolBar
            // 
            this.m_toolBar.AccessibleDescription = null;
            this.m_toolBar.AccessibleName = null;
            resources.ApplyResources(this.m_toolBar, "m_toolBar");
            this.m_toolBar.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_toolBar, resources.GetString("m_toolBar.Error"));
            this.m_toolBar.Font = null;
            this.m_toolBar.Guid = new System.Guid("f7b22add-26c8-4367-92a2-a4d3d22c7f70");
            this.m_errorProvider.SetIconAlignment(this.m_toolBar, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_toolBar.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_toolBar, ((int)(resources.GetObject("m_toolBar.IconPadding"))));
            this.m_toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.m_addTagsButton,
            this.m_deleteSelectedButton,
            this.m_upSelectedButton,
            this.m_downSelectedButton,
            this.m_selectButton});
            this.m_toolBar.Name = "m_toolBar";
            this.m_toolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
            // 
            // m_addTagsButton
            // 
            this.m_addTagsButton.Icon = ((System.Drawing.Icon)(resources.GetObject("m_addTagsButton.Icon")));
            resources.ApplyResources(this.m_addTagsButton, "m_addTagsButton");
            this.m_addTagsButton.Activate += new System.EventHandler(this.OnAddTagsButton);
            // 
            // m_deleteSelectedButton
            // 
            this.m_deleteSelectedButton.BeginGroup = true;
            this.m_deleteSelectedButton.Icon = ((System.Drawing.Icon)(resources.GetObject("m_deleteSelectedButton.Icon")));
            resources.ApplyResources(this.m_deleteSelectedButton, "m_deleteSelectedButton");
            this.m_deleteSelectedButton.Activate += new System.EventHandler(this.OnDeleteSelectedButton);
            // 
            // m_selectButton
            // 
            this.m_selectButton.BeginGroup = true;
            this.m_selectButton.Icon = ((System.Drawing.Icon)(resources.GetObject("m_selectButton.Icon")));
            resources.ApplyResources(this.m_selectButton, "m_selectButton");
            this.m_selectButton.Activate += new System.EventHandler(this.OnSelectButton);
            // 
            // m_upSelectedButton
            // 
            this.m_upSelectedButton.BeginGroup = true;
            this.m_upSelectedButton.Icon = ((System.Drawing.Icon)(resources.GetObject("m_upSelectedButton.Icon")));
            resources.ApplyResources(this.m_upSelectedButton, "m_upSelectedButton");
            this.m_upSelectedButton.Activate += new System.EventHandler(this.OnUpSelectedButton);
            // 
            // m_downSelectedButton
            // 
            this.m_downSelectedButton.Icon = ((System.Drawing.Icon)(resources.GetObject("m_downSelectedButton.Icon")));
            resources.ApplyResources(this.m_downSelectedButton, "m_downSelectedButton");
            this.m_downSelectedButton.Activate += new System.EventHandler(this.OnDownSelectedButton);
            // 
            // m_trendSettingsPage
            // 
            this.m_trendSettingsPage.AccessibleDescription = null;
            this.m_trendSettingsPage.AccessibleName = null;
            resources.ApplyResources(this.m_trendSettingsPage, "m_trendSettingsPage");
            this.m_trendSettingsPage.BackgroundImage = null;
            this.m_trendSettingsPage.Controls.Add(this.m_intervalUpDown);
            this.m_trendSettingsPage.Controls.Add(this.m_intervalUnitCombo);
            this.m_trendSettingsPage.Controls.Add(this.m_intervalParameterCombo);
            this.m_trendSettingsPage.Controls.Add(this.m_aggregateTypeParameterCombo);
            this.m_trendSettingsPage.Controls.Add(this.m_endTimeParameterCombo);
            this.m_trendSettingsPage.Controls.Add(this.m_settingsGroupCombo);
            this.m_trendSettingsPage.Controls.Add(this.m_roundingTypeCombo);
            this.m_trendSettingsPage.Controls.Add(this.m_aggregateTypeCombo);
            this.m_trendSettingsPage.Controls.Add(this.m_settingaGroupLabel);
            this.m_trendSettingsPage.Controls.Add(this.m_trendPeriodParameterLabel);
            this.m_trendSettingsPage.Controls.Add(this.m_aggregateTypeParameterLabel);
            this.m_trendSettingsPage.Controls.Add(this.m_endTimeParameterLabel);
            this.m_trendSettingsPage.Controls.Add(this.m_trendPeriodLabel);
            this.m_trendSettingsPage.Controls.Add(this.m_aggregateTypeLabel);
            this.m_trendSettingsPage.Controls.Add(this.m_trendColumnCheck);
            this.m_trendSettingsPage.Font = null;
            this.m_trendSettingsPage.Name = "m_trendSettingsPage";
            this.m_trendSettingsPage.UseVisualStyleBackColor = true;
            // 
            // m_intervalUpDown
            // 
            this.m_intervalUpDown.AccessibleDescription = null;
            this.m_intervalUpDown.AccessibleName = null;
            resources.ApplyResources(this.m_intervalUpDown, "m_intervalUpDown");
            this.m_intervalUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.m_dateTimeIntervalBindingSource, "Interval", true));
            this.m_errorProvider.SetError(this.m_intervalUpDown, resources.GetString("m_intervalUpDown.Error"));
            this.m_intervalUpDown.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_intervalUpDown, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_intervalUpDown.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_intervalUpDown, ((int)(resources.GetObject("m_intervalUpDown.IconPadding"))));
            this.m_intervalUpDown.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.m_intervalUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_intervalUpDown.Name = "m_intervalUpDown";
            // 
            // m_dateTimeIntervalBindingSource
            // 
            this.m_dateTimeIntervalBindingSource.AllowNew = false;
            this.m_dateTimeIntervalBindingSource.DataSource = typeof(Ralvatix.Tools.DateTimeTools.DateTimeIntervalBuilder);
            // 
            // m_intervalUnitCombo
            // 
            this.m_intervalUnitCombo.AccessibleDescription = null;
            this.m_intervalUnitCombo.AccessibleName = null;
            resources.ApplyResources(this.m_intervalUnitCombo, "m_intervalUnitCombo");
            this.m_intervalUnitCombo.BackgroundImage = null;
            this.m_intervalUnitCombo.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.m_dateTimeIntervalBindingSource, "IntervalUnit", true));
            this.m_intervalUnitCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_errorProvider.SetError(this.m_intervalUnitCombo, resources.GetString("m_intervalUnitCombo.Error"));
            this.m_intervalUnitCombo.Font = null;
            this.m_intervalUnitCombo.FormattingEnabled = true;
            this.m_errorProvider.SetIconAlignment(this.m_intervalUnitCombo, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_intervalUnitCombo.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_intervalUnitCombo, ((int)(resources.GetObject("m_intervalUnitCombo.IconPadding"))));
            this.m_intervalUnitCombo.Name = "m_intervalUnitCombo";
            // 
            // m_intervalParameterCombo
            // 
            this.m_intervalParameterCombo.AccessibleDescription = null;
            this.m_intervalParameterCombo.AccessibleName = null;
            resources.ApplyResources(this.m_intervalParameterCombo, "m_intervalParameterCombo");
            this.m_intervalParameterCombo.BackgroundImage = null;
            this.m_intervalParameterCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_errorProvider.SetError(this.m_intervalParameterCombo, resources.GetString("m_intervalParameterCombo.Error"));
            this.m_intervalParameterCombo.Font = null;
            this.m_intervalParameterCombo.FormattingEnabled = true;
            this.m_errorProvider.SetIconAlignment(this.m_intervalParameterCombo, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_intervalParameterCombo.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_intervalParameterCombo, ((int)(resources.GetObject("m_intervalParameterCombo.IconPadding"))));
            this.m_intervalParameterCombo.Name = "m_intervalParameterCombo";
            // 
            // m_aggregateTypeParameterCombo
            // 
            this.m_aggregateTypeParameterCombo.AccessibleDescription = null;
            this.m_aggregateTypeParameterCombo.AccessibleName = null;
            resources.ApplyResources(this.m_aggregateTypeParameterCombo, "m_aggregateTypeParameterCombo");
            this.m_aggregateTypeParameterCombo.BackgroundImage = null;
            this.m_aggregateTypeParameterCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_errorProvider.SetError(this.m_aggregateTypeParameterCombo, resources.GetString("m_aggregateTypeParameterCombo.Error"));
            this.m_aggregateTypeParameterCombo.Font = null;
            this.m_aggregateTypeParameterCombo.FormattingEnabled = true;
            this.m_errorProvider.SetIconAlignment(this.m_aggregateTypeParameterCombo, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_aggregateTypeParameterCombo.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_aggregateTypeParameterCombo, ((int)(resources.GetObject("m_aggregateTypeParameterCombo.IconPadding"))));
            this.m_aggregateTypeParameterCombo.Name = "m_aggregateTypeParameterCombo";
            // 
            // m_endTimeParameterCombo
            // 
            this.m_endTimeParameterCombo.AccessibleDescription = null;
            this.m_endTimeParameterCombo.AccessibleName = null;
            resources.ApplyResources(this.m_endTimeParameterCombo, "m_endTimeParameterCombo");
            this.m_endTimeParameterCombo.BackgroundImage = null;
            this.m_endTimeParameterCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_errorProvider.SetError(this.m_endTimeParameterCombo, resources.GetString("m_endTimeParameterCombo.Error"));
            this.m_endTimeParameterCombo.Font = null;
            this.m_endTimeParameterCombo.FormattingEnabled = true;
            this.m_errorProvider.SetIconAlignment(this.m_endTimeParameterCombo, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_endTimeParameterCombo.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_endTimeParameterCombo, ((int)(resources.GetObject("m_endTimeParameterCombo.IconPadding"))));
            this.m_endTimeParameterCombo.Name = "m_endTimeParameterCombo";
            // 
            // m_settingsGroupCombo
            // 
            this.m_settingsGroupCombo.AccessibleDescription = null;
            this.m_settingsGroupCombo.AccessibleName = null;
            resources.ApplyResources(this.m_settingsGroupCombo, "m_settingsGroupCombo");
            this.m_settingsGroupCombo.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_settingsGroupCombo, resources.GetString("m_settingsGroupCombo.Error"));
            this.m_settingsGroupCombo.Font = null;
            this.m_settingsGroupCombo.FormattingEnabled = true;
            this.m_errorProvider.SetIconAlignment(this.m_settingsGroupCombo, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_settingsGroupCombo.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_settingsGroupCombo, ((int)(resources.GetObject("m_settingsGroupCombo.IconPadding"))));
            this.m_settingsGroupCombo.Name = "m_settingsGroupCombo";
            // 
            // m_roundingTypeCombo
            // 
            this.m_roundingTypeCombo.AccessibleDescription = null;
            this.m_roundingTypeCombo.AccessibleName = null;
            resources.ApplyResources(this.m_roundingTypeCombo, "m_roundingTypeCombo");
            this.m_roundingTypeCombo.BackgroundImage = null;
            this.m_roundingTypeCombo.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.m_dateTimeIntervalBindingSource, "IntervalRounding", true));
            this.m_roundingTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_errorProvider.SetError(this.m_roundingTypeCombo, resources.GetString("m_roundingTypeCombo.Error"));
            this.m_roundingTypeCombo.Font = null;
            this.m_roundingTypeCombo.FormattingEnabled = true;
            this.m_errorProvider.SetIconAlignment(this.m_roundingTypeCombo, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_roundingTypeCombo.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_roundingTypeCombo, ((int)(resources.GetObject("m_roundingTypeCombo.IconPadding"))));
            this.m_roundingTypeCombo.Name = "m_roundingTypeCombo";
            // 
            // m_aggregateTypeCombo
            // 
            this.m_aggregateTypeCombo.AccessibleDescription = null;
            this.m_aggregateTypeCombo.AccessibleName = null;
            resources.ApplyResources(this.m_aggregateTypeCombo, "m_aggregateTypeCombo");
            this.m_aggregateTypeCombo.BackgroundImage = null;
            this.m_aggregateTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_errorProvider.SetError(this.m_aggregateTypeCombo, resources.GetString("m_aggregateTypeCombo.Error"));
            this.m_aggregateTypeCombo.Font = null;
            this.m_aggregateTypeCombo.FormattingEnabled = true;
            this.m_errorProvider.SetIconAlignment(this.m_aggregateTypeCombo, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_aggregateTypeCombo.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_aggregateTypeCombo, ((int)(resources.GetObject("m_aggregateTypeCombo.IconPadding"))));
            this.m_aggregateTypeCombo.Name = "m_aggregateTypeCombo";
            // 
            // m_settingaGroupLabel
            // 
            this.m_settingaGroupLabel.AccessibleDescription = null;
            this.m_settingaGroupLabel.AccessibleName = null;
            resources.ApplyResources(this.m_settingaGroupLabel, "m_settingaGroupLabel");
            this.m_errorProvider.SetError(this.m_settingaGroupLabel, resources.GetString("m_settingaGroupLabel.Error"));
            this.m_settingaGroupLabel.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_settingaGroupLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_settingaGroupLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_settingaGroupLabel, ((int)(resources.GetObject("m_settingaGroupLabel.IconPadding"))));
            this.m_settingaGroupLabel.Name = "m_settingaGroupLabel";
            // 
            // m_trendPeriodParameterLabel
            // 
            this.m_trendPeriodParameterLabel.AccessibleDescription = null;
            this.m_trendPeriodParameterLabel.AccessibleName = null;
            resources.ApplyResources(this.m_trendPeriodParameterLabel, "m_trendPeriodParameterLabel");
            this.m_errorProvider.SetError(this.m_trendPeriodParameterLabel, resources.GetString("m_trendPeriodParameterLabel.Error"));
            this.m_trendPeriodParameterLabel.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_trendPeriodParameterLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_trendPeriodParameterLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_trendPeriodParameterLabel, ((int)(resources.GetObject("m_trendPeriodParameterLabel.IconPadding"))));
            this.m_trendPeriodParameterLabel.Name = "m_trendPeriodParameterLabel";
            // 
            // m_aggregateTypeParameterLabel
            // 
            this.m_aggregateTypeParameterLabel.AccessibleDescription = null;
            this.m_aggregateTypeParameterLabel.AccessibleName = null;
            resources.ApplyResources(this.m_aggregateTypeParameterLabel, "m_aggregateTypeParameterLabel");
            this.m_errorProvider.SetError(this.m_aggregateTypeParameterLabel, resources.GetString("m_aggregateTypeParameterLabel.Error"));
            this.m_aggregateTypeParameterLabel.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_aggregateTypeParameterLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_aggregateTypeParameterLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_aggregateTypeParameterLabel, ((int)(resources.GetObject("m_aggregateTypeParameterLabel.IconPadding"))));
            this.m_aggregateTypeParameterLabel.Name = "m_aggregateTypeParameterLabel";
            // 
            // m_endTimeParameterLabel
            // 
            this.m_endTimeParameterLabel.AccessibleDescription = null;
            this.m_endTimeParameterLabel.AccessibleName = null;
            resources.ApplyResources(this.m_endTimeParameterLabel, "m_endTimeParameterLabel");
            this.m_errorProvider.SetError(this.m_endTimeParameterLabel, resources.GetString("m_endTimeParameterLabel.Error"));
            this.m_endTimeParameterLabel.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_endTimeParameterLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_endTimeParameterLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_endTimeParameterLabel, ((int)(resources.GetObject("m_endTimeParameterLabel.IconPadding"))));
            this.m_endTimeParameterLabel.Name = "m_endTimeParameterLabel";
            // 
            // m_trendPeriodLabel
            // 
            this.m_trendPeriodLabel.AccessibleDescription = null;
            this.m_trendPeriodLabel.AccessibleName = null;
            resources.ApplyResources(this.m_trendPeriodLabel, "m_trendPeriodLabel");
            this.m_errorProvider.SetError(this.m_trendPeriodLabel, resources.GetString("m_trendPeriodLabel.Error"));
            this.m_trendPeriodLabel.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_trendPeriodLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_trendPeriodLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_trendPeriodLabel, ((int)(resources.GetObject("m_trendPeriodLabel.IconPadding"))));
            this.m_trendPeriodLabel.Name = "m_trendPeriodLabel";
            // 
            // m_aggregateTypeLabel
            // 
            this.m_aggregateTypeLabel.AccessibleDescription = null;
            this.m_aggregateTypeLabel.AccessibleName = null;
            resources.ApplyResources(this.m_aggregateTypeLabel, "m_aggregateTypeLabel");
            this.m_errorProvider.SetError(this.m_aggregateTypeLabel, resources.GetString("m_aggregateTypeLabel.Error"));
            this.m_aggregateTypeLabel.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_aggregateTypeLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_aggregateTypeLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_aggregateTypeLabel, ((int)(resources.GetObject("m_aggregateTypeLabel.IconPadding"))));
            this.m_aggregateTypeLabel.Name = "m_aggregateTypeLabel";
            // 
            // m_trendColumnCheck
            // 
            this.m_trendColumnCheck.AccessibleDescription = null;
            this.m_trendColumnCheck.AccessibleName = null;
            resources.ApplyResources(this.m_trendColumnCheck, "m_trendColumnCheck");
            this.m_trendColumnCheck.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_trendColumnCheck, resources.GetString("m_trendColumnCheck.Error"));
            this.m_trendColumnCheck.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_trendColumnCheck, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_trendColumnCheck.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_trendColumnCheck, ((int)(resources.GetObject("m_trendColumnCheck.IconPadding"))));
            this.m_trendColumnCheck.Name = "m_trendColumnCheck";
            this.m_trendColumnCheck.UseVisualStyleBackColor = true;
            // 
            // m_tabImageList
            // 
            this.m_tabImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_tabImageList.ImageStream")));
            this.m_tabImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_tabImageList.Images.SetKeyName(0, "TagBinded.ico");
            this.m_tabImageList.Images.SetKeyName(1, "Pen.ico");
            // 
            // ColumnEditorDialog
            // 
            this.AcceptButton = this.m_OKButton;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_tabControl);
            this.Controls.Add(this.m_typeCombo);
            this.Controls.Add(this.m_columnName);
            this.Controls.Add(this.m_typeLabel);
            this.Controls.Add(this.m_nameLabel);
            this.Controls.Add(this.m_cancelButton);
            this.Controls.Add(this.m_OKButton);
            this.Font = null;
            this.MinimizeBox = false;
            this.Name = "ColumnEditorDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.m_tabControl.ResumeLayout(false);
            this.m_locatorsPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_grid)).EndInit();
            this.m_trendSettingsPage.ResumeLayout(false);
            this.m_trendSettingsPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_intervalUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dateTimeIntervalBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Button m_OKButton;
        private Button m_cancelButton;
        private Label m_nameLabel;
        private TextBox m_columnName;
        private ErrorProvider m_errorProvider;
        private ComboBox m_typeCombo;
        private Label m_typeLabel;
        private TabControl m_tabControl;
        private TabPage m_locatorsPage;
        private TabPage m_trendSettingsPage;
        private TD.SandBar.ToolBar m_toolBar;
        private TD.SandBar.ButtonItem m_addTagsButton;
        private TD.SandBar.ButtonItem m_selectButton;
        private TD.SandBar.ButtonItem m_deleteSelectedButton;
        private TD.SandBar.ButtonItem m_upSelectedButton;
        private TD.SandBar.ButtonItem m_downSelectedButton;
        private DataGridView m_grid;
        private DataGridViewTextBoxColumn m_numberColumn;
        private DataGridViewTextBoxColumn m_locatorColumn;
        private ImageList m_tabImageList;
        private CheckBox m_trendColumnCheck;
        private Label m_aggregateTypeLabel;
        private Label m_trendPeriodParameterLabel;
        private Label m_aggregateTypeParameterLabel;
        private Label m_endTimeParameterLabel;
        private Label m_trendPeriodLabel;
        private Label m_settingaGroupLabel;
        private ComboBox m_aggregateTypeParameterCombo;
        private ComboBox m_endTimeParameterCombo;
        private ComboBox m_aggregateTypeCombo;
        private ComboBox m_settingsGroupCombo;
        private ComboBox m_roundingTypeCombo;
        private NumericUpDown m_intervalUpDown;
        private ComboBox m_intervalUnitCombo;
        private BindingSource m_dateTimeIntervalBindingSource;
        public ComboBox m_intervalParameterCombo;
    }
}
