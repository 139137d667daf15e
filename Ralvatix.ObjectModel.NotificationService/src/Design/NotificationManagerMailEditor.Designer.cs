using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.NotificationService.Design
{
    partial class NotificationManagerMailEditor
    {
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NotificationManagerMailEditor));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            this._dataGridView_settings = new DataGridView();
            this._column_name = new DataGridViewTextBoxColumn();
            this._column_isDefault = new DataGridViewCheckBoxColumn();
            this._column_edit = new DataGridViewTextBoxColumn();
            this._bindingSource = new BindingSource(this.components);
            this._errorProvider = new ErrorProvider(this.components);
            ((ISupportInitialize)(this._dataGridView_settings)).BeginInit();
            ((ISupportInitialize)(this._bindingSource)).BeginInit();
            ((ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _dataGridView_settings
            // 
            this._dataGridView_settings.AccessibleDescription = null;
            this._dataGridView_settings.AccessibleName = null;
            this._dataGridView_settings.AllowUserToOrderColumns = true;
            this._dataGridView_settings.AllowUserToResizeRows = false;
            resources.ApplyResources(this._dataGridView_settings, "_dataGridView_settings");
            this._dataGridView_settings.AutoGenerateColumns = false;
            this._dataGridView_settings.BackgroundColor = System.Drawing.SystemColors.Window;
            this._dataGridView_settings.BackgroundImage = null;
            this._dataGridView_settings.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._dataGridView_settings.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            this._dataGridView_settings.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._dataGridView_settings.Columns.AddRange(new DataGridViewColumn[] {
            this._column_name,
            this._column_isDefault,
            this._column_edit});
            this._dataGridView_settings.DataSource = this._bindingSource;
            this._errorProvider.SetError(this._dataGridView_settings, resources.GetString("_dataGridView_settings.Error"));
            this._dataGridView_settings.Font = null;
            this._errorProvider.SetIconAlignment(this._dataGridView_settings, ((ErrorIconAlignment)(resources.GetObject("_dataGridView_settings.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._dataGridView_settings, ((int)(resources.GetObject("_dataGridView_settings.IconPadding"))));
            this._dataGridView_settings.Name = "_dataGridView_settings";
            this._dataGridView_settings.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this._dataGridView_settings.CellValueChanged += new DataGridViewCellEventHandler(this.OnDataGridView_settings_CellValueChanged);
            this._dataGridView_settings.UserDeletingRow += new DataGridViewRowCancelEventHandler(this.OnDataGridView_settings_UserDeletingRow);
            this._dataGridView_settings.CellContentDoubleClick += new DataGridViewCellEventHandler(this.OnDataGridView_settings_CellContentDoubleClick);
            this._dataGridView_settings.CellValidating += new DataGridViewCellValidatingEventHandler(this.OnDataGridView_settings_CellValidating);
            this._dataGridView_settings.CellContentClick += new DataGridViewCellEventHandler(this.OnDataGridView_settings_CellContentClick);
            // 
            // _column_name
            // 
            this._column_name.DataPropertyName = "Name";
            resources.ApplyResources(this._column_name, "_column_name");
            this._column_name.Name = "_column_name";
            // 
            // _column_isDefault
            // 
            this._column_isDefault.DataPropertyName = "IsDefault";
            resources.ApplyResources(this._column_isDefault, "_column_isDefault");
            this._column_isDefault.Name = "_column_isDefault";
            // 
            // _column_edit
            // 
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._column_edit.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this._column_edit, "_column_edit");
            this._column_edit.Name = "_column_edit";
            this._column_edit.ReadOnly = true;
            // 
            // _bindingSource
            // 
            this._bindingSource.DataSource = typeof(EmailNotificationSettingsDataGridViewEditor);
            this._bindingSource.AddingNew += new AddingNewEventHandler(this.OnBindingSource_AddingNew);
            this._bindingSource.ListChanged += new ListChangedEventHandler(this.OnBindingSource_ListChanged);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            resources.ApplyResources(this._errorProvider, "_errorProvider");
            // 
            // NotificationManagerMailEditor
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this._dataGridView_settings);
            this._errorProvider.SetError(this, resources.GetString("$this.Error"));
            this.Font = null;
            this._errorProvider.SetIconAlignment(this, ((ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
            this._errorProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
            this.Name = "NotificationManagerMailEditor";
            this.Load += new System.EventHandler(this.OnNotificationManagerMailEditor_Load);
            ((ISupportInitialize)(this._dataGridView_settings)).EndInit();
            ((ISupportInitialize)(this._bindingSource)).EndInit();
            ((ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
