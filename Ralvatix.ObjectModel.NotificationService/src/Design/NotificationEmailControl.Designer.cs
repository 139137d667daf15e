using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.Tools.Utilities;
using System;
using System.Linq;
using Ralvatix.Tools.Scripting;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.NotificationManaging.NotificationEmail;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.NotificationService.Design
{
    public sealed class NotificationEmailControl : System.Windows.Forms.UserControl, InterfaceProvider.IEditor, InterfaceProvider.Interfaces.IShellComponent, INotificationControl
    {
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox _groupBoxSettings;
        private System.Windows.Forms.ToolStrip _toolStripSettings;
        private System.Windows.Forms.ToolStripButton _buttonAdd;
        private System.Windows.Forms.ToolStripButton _buttonRemove;
        private System.Windows.Forms.DataGridView _dataGridViewSettings;
        private System.Windows.Forms.GroupBox _groupBoxMessage;
        private System.Windows.Forms.Label _labelText;
        private System.Windows.Forms.Button _buttonTemplates;
        private System.Windows.Forms.TextBox _textBoxBody;
        private System.Windows.Forms.CheckBox _checkBoxAddMessageToEventlog;
        private System.Windows.Forms.TextBox _textBoxName;
        private System.Windows.Forms.Label _labelName;
        private System.Windows.Forms.TextBox _textBoxSubject;
        private System.Windows.Forms.Label _labelSubject;
        private System.Windows.Forms.Button _buttonSubjectTemplate;
        private System.Windows.Forms.Button _buttonNameTemplate;
        private System.Windows.Forms.ContextMenuStrip _contextMenu;
        private System.Windows.Forms.SplitContainer _splitContainer;
        private System.Windows.Forms.DataGridViewTextBoxColumn _columnName;
        private System.Windows.Forms.DataGridViewTextBoxColumn _columnRecipients;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.ComponentModel.CancelEventHandler _contextMenuOpening;

        public NotificationEmailControl()
        {
            InitializeComponent();
        }

        private INotificationEmail Owner { get; set; }

        private ObjectModel.NotificationServiceInterfaces.Email.IEmailNotificationService NotificationService { get; set; }

        public event System.EventHandler SelectedItemChanging;

        public event System.EventHandler SelectedItemChanged; 

        public object GetSelectedItem(object context)
        {
            return Owner;
        }

        public Tools.PropertyGridCustomize.ComplexObject[] GetSelectedItems(object context)
        {
            return new Tools.PropertyGridCustomize.ComplexObject[] { new Ralvatix.Tools.PropertyGridCustomize.ComplexObject(new INotificationEmail[] { Owner }) };
        }

        public Tools.UndoServices.UndoPolicy SpecialUndoPolicy
        {
            get { return null; }
        }

        public void Save()
        {

        }

        public void OnLoad()
        {
        }

        public void OnDisplayProperty(object o)
        {
        }

        public void OnWndActivated(InterfaceProvider.Interfaces.IWnd wnd)
        {
        }

        public void OnWndClosed(InterfaceProvider.Interfaces.IWnd wnd)
        {
        }
        
        #region INotificationControl Members

        public ObjectModel.NotificationManaging.INotification OpenedNotification
        {
            get { return Owner; }
        }

        public void OpenNotification(ObjectModel.NotificationManaging.INotification openingNotification)
        {
            Open((INotificationEmail)openingNotification);
            Focus();
        } 

        #endregion

        public void Open(INotificationEmail notification)
        {
            Constraints.ParameterNotNull(notification, "notification");

            Owner = notification;

            Owner.IsReadOnlyChanged += OnNotification_IsReadOnlyChanged;

            NotificationService = (ObjectModel.NotificationServiceInterfaces.Email.IEmailNotificationService)Owner.GetService(typeof(ObjectModel.NotificationServiceInterfaces.Email.IEmailNotificationService));
        }

        void OnNotification_IsReadOnlyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Enabled = !Owner.IsReadOnly;   
        }

        private void OnButtonAdd_Click(object sender, EventArgs e)
        {
            using (var controller = Tools.ViewControllers.ViewController.GetViewController(Owner))
            {
                controller.DoVerb(ViewControllers.NotificationEmailViewController.SELECT_VERB_ID);    
            }

            if (Owner.EmailSettings != null)
            {
                _dataGridViewSettings.RowCount = Owner.EmailSettings.Count;       
            }   
        }

        private void OnButtonRemove_Click(object sender, EventArgs e)
        {
            if (_dataGridViewSettings.SelectedRows.Count > 0)
            {
                Owner.EmailSettings = Owner.EmailSettings.Except(
                    _dataGridViewSettings.SelectedRows.OfType<System.Windows.Forms.DataGridViewRow>().Select(row => (string)row.Cells[0].Value)
                    ).ToList();

                _dataGridViewSettings.RowCount = Owner.EmailSettings.Count;   
            }   
        }

        private void OnToolStripSettings_ItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            Focus();
        }

        private void OnDataGridViewSettings_CellValueNeeded(object sender, System.Windows.Forms.DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= Owner.EmailSettings.Count)
            {
                return;   
            }

            var settingsName = Owner.EmailSettings[e.RowIndex];

            if (e.ColumnIndex == _columnName.Index)
            {
                e.Value = settingsName;
            }
            else if (e.ColumnIndex == _columnRecipients.Index)
            {
                var settings = (ObjectModel.NotificationServiceInterfaces.Email.IEmailNotificationSettings)NotificationService.Settings[settingsName];

                if (settings != null)
                {
                    e.Value = settings.GetRecipientsDescription();     
                }  
            }
        }

        private void OnDataGridViewSettings_SelectionChanged(object sender, EventArgs e)
        {
            UpdateToolbar();
        }

        private void OnDataGridViewSettings_RowPrePaint(object sender, System.Windows.Forms.DataGridViewRowPrePaintEventArgs e)
        {
            string settingsName = Owner.EmailSettings[e.RowIndex];
            var settings = (ObjectModel.NotificationServiceInterfaces.Email.IEmailNotificationSettings)NotificationService.Settings[settingsName];

            _dataGridViewSettings[_columnName.Index, e.RowIndex].ErrorText = (settings == null) ?
                string.Format(Strings.NotificationSettingsNotFound, settingsName) : null;    
        }

        private void OnButtonTemplates_Click(object sender, EventArgs e)
        {
            _contextMenu.Items.Clear();

            foreach (string template in NotificationUtilities.BodyTemplateParts)
            {
                _contextMenu.Items.Add(template, null, (o, args) => _textBoxBody.Paste(NotificationUtilities.GetTemplatePartFormDescription(((System.Windows.Forms.ToolStripMenuItem)o).Text)));   
            }

            var argumentsValuesMenu = (System.Windows.Forms.ToolStripMenuItem)_contextMenu.Items.Add(Strings.NotificationArgumentsValues);

            _contextMenu.Opening -= _contextMenuOpening;
            _contextMenuOpening = (o, args) =>
            {
                argumentsValuesMenu.DropDownItems.Clear();

                foreach (string name in NotificationUtilities.GetArgumentsValuesTemplates((IArgumentHolder)Owner))
                {
                    argumentsValuesMenu.DropDownItems.Add(name, null, (o2, args2) => _textBoxBody.Paste(NotificationUtilities.GetTemplatePartFormDescription(((System.Windows.Forms.ToolStripMenuItem)o2).Text)));   
                }

                argumentsValuesMenu.Enabled = argumentsValuesMenu.DropDownItems.Count > 0;
            };
            _contextMenu.Opening += _contextMenuOpening;

            _contextMenu.Show(_buttonTemplates,0,_buttonTemplates.Height);
        }

        private void OnButtonSubjectTemplate_Click(object sender, EventArgs e)
        {
            _contextMenu.Items.Clear();

            foreach (string template in NotificationUtilities.NameTemplateParts)
            {
                _contextMenu.Items.Add(template, null, (o, args) => _textBoxSubject.Paste(NotificationUtilities.GetTemplatePartFormDescription(((System.Windows.Forms.ToolStripMenuItem)o).Text)));
            }

            var argumentsValuesMenu = (System.Windows.Forms.ToolStripMenuItem)_contextMenu.Items.Add(Strings.NotificationArgumentsValues);

            _contextMenu.Opening -= _contextMenuOpening;
            _contextMenuOpening = (o, args) =>
            {
                argumentsValuesMenu.DropDownItems.Clear();

                foreach (string name in NotificationUtilities.GetArgumentsValuesTemplates((IArgumentHolder)Owner))
                {
                    argumentsValuesMenu.DropDownItems.Add(name, null, (o2, args2) => _textBoxSubject.Paste(NotificationUtilities.GetTemplatePartFormDescription(((System.Windows.Forms.ToolStripMenuItem)o2).Text)));   
                }

                argumentsValuesMenu.Enabled = argumentsValuesMenu.DropDownItems.Count > 0;
            };
            _contextMenu.Opening += _contextMenuOpening;

            _contextMenu.Show(_buttonSubjectTemplate, 0, _buttonSubjectTemplate.Height);
        }

        private void OnButtonNameTemplate_Click(object sender, EventArgs e)
        {
            _contextMenu.Items.Clear();

            foreach (string template in NotificationUtilities.NameTemplateParts)
            {
                _contextMenu.Items.Add(template, null, (o, args) => _textBoxName.Paste(NotificationUtilities.GetTemplatePartFormDescription(((System.Windows.Forms.ToolStripMenuItem)o).Text)));  
            }

            var argumentsValuesMenu = (System.Windows.Forms.ToolStripMenuItem)_contextMenu.Items.Add(Strings.NotificationArgumentsValues);

            _contextMenu.Opening -= _contextMenuOpening;
            _contextMenuOpening = (o, args) =>
            {
                argumentsValuesMenu.DropDownItems.Clear();

                foreach (string name in NotificationUtilities.GetArgumentsValuesTemplates((IArgumentHolder)Owner))
                {
                    argumentsValuesMenu.DropDownItems.Add(name, null, (o2, args2) => _textBoxName.Paste(NotificationUtilities.GetTemplatePartFormDescription(((System.Windows.Forms.ToolStripMenuItem)o2).Text)));   
                }

                argumentsValuesMenu.Enabled = argumentsValuesMenu.DropDownItems.Count > 0;
            };
            _contextMenu.Opening += _contextMenuOpening;

            _contextMenu.Show(_buttonNameTemplate, 0, _buttonNameTemplate.Height);
        }

        private void OnNotificationEmailControl_Load(object sender, EventArgs e)
        {
            if (Owner != null)
            {
                _textBoxBody.DataBindings.Add("Text", Owner, "EmailBody", false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                _textBoxName.DataBindings.Add("Text", Owner, "EmailName", false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                _textBoxSubject.DataBindings.Add("Text", Owner, "EmailSubject", false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                _checkBoxAddMessageToEventlog.DataBindings.Add("Checked", Owner, "AddMessageToEventLog", false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);

                if (Owner.EmailSettings != null) 
                {
                    _dataGridViewSettings.RowCount = Owner.EmailSettings.Count;   
                }

                Owner.EmailSettingsChanged += OnOwner_EmailSettingsChanged;

                UpdateToolbar();

                Enabled = Owner != null && !Owner.IsReadOnly;
            } 
        }

        void OnOwner_EmailSettingsChanged(object sender, EventArgs e)
        {
            _dataGridViewSettings.RowCount = Owner.EmailSettings.Count;  
        }

        private void UpdateToolbar()
        {
            _buttonRemove.Enabled = _dataGridViewSettings.SelectedRows.Count > 0;
        }

        #region Component Designer generated code

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                if (Owner != null)
                {
                    Owner.IsReadOnlyChanged -= OnNotification_IsReadOnlyChanged;    
                    Owner.EmailSettingsChanged -= OnOwner_EmailSettingsChanged;
                }

                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotificationEmailControl));
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this._groupBoxSettings = new System.Windows.Forms.GroupBox();
            this._dataGridViewSettings = new System.Windows.Forms.DataGridView();
            this._columnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._columnRecipients = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._toolStripSettings = new System.Windows.Forms.ToolStrip();
            this._buttonAdd = new System.Windows.Forms.ToolStripButton();
            this._buttonRemove = new System.Windows.Forms.ToolStripButton();
            this._groupBoxMessage = new System.Windows.Forms.GroupBox();
            this._textBoxName = new System.Windows.Forms.TextBox();
            this._labelName = new System.Windows.Forms.Label();
            this._textBoxSubject = new System.Windows.Forms.TextBox();
            this._labelSubject = new System.Windows.Forms.Label();
            this._checkBoxAddMessageToEventlog = new System.Windows.Forms.CheckBox();
            this._textBoxBody = new System.Windows.Forms.TextBox();
            this._buttonSubjectTemplate = new System.Windows.Forms.Button();
            this._buttonNameTemplate = new System.Windows.Forms.Button();
            this._buttonTemplates = new System.Windows.Forms.Button();
            this._labelText = new System.Windows.Forms.Label();
            this._contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this._groupBoxSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dataGridViewSettings)).BeginInit();
            this._toolStripSettings.SuspendLayout();
            this._groupBoxMessage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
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
            this._splitContainer.Panel1.Controls.Add(this._groupBoxSettings);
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
            this._splitContainer.Panel2.Controls.Add(this._groupBoxMessage);
            this._errorProvider.SetError(this._splitContainer.Panel2, resources.GetString("_splitContainer.Panel2.Error"));
            this._splitContainer.Panel2.Font = null;
            this._errorProvider.SetIconAlignment(this._splitContainer.Panel2, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_splitContainer.Panel2.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._splitContainer.Panel2, ((int)(resources.GetObject("_splitContainer.Panel2.IconPadding"))));
            // 
            // _groupBoxSettings
            // 
            this._groupBoxSettings.AccessibleDescription = null;
            this._groupBoxSettings.AccessibleName = null;
            resources.ApplyResources(this._groupBoxSettings, "_groupBoxSettings");
            this._groupBoxSettings.BackgroundImage = null;
            this._groupBoxSettings.Controls.Add(this._dataGridViewSettings);
            this._groupBoxSettings.Controls.Add(this._toolStripSettings);
            this._errorProvider.SetError(this._groupBoxSettings, resources.GetString("_groupBoxSettings.Error"));
            this._groupBoxSettings.Font = null;
            this._errorProvider.SetIconAlignment(this._groupBoxSettings, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_groupBoxSettings.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._groupBoxSettings, ((int)(resources.GetObject("_groupBoxSettings.IconPadding"))));
            this._groupBoxSettings.Name = "_groupBoxSettings";
            this._groupBoxSettings.TabStop = false;
            // 
            // _dataGridViewSettings
            // 
            this._dataGridViewSettings.AccessibleDescription = null;
            this._dataGridViewSettings.AccessibleName = null;
            this._dataGridViewSettings.AllowUserToAddRows = false;
            this._dataGridViewSettings.AllowUserToDeleteRows = false;
            this._dataGridViewSettings.AllowUserToResizeRows = false;
            resources.ApplyResources(this._dataGridViewSettings, "_dataGridViewSettings");
            this._dataGridViewSettings.BackgroundColor = System.Drawing.SystemColors.Window;
            this._dataGridViewSettings.BackgroundImage = null;
            this._dataGridViewSettings.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._dataGridViewSettings.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this._dataGridViewSettings.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._dataGridViewSettings.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._columnName,
            this._columnRecipients});
            this._errorProvider.SetError(this._dataGridViewSettings, resources.GetString("_dataGridViewSettings.Error"));
            this._dataGridViewSettings.Font = null;
            this._errorProvider.SetIconAlignment(this._dataGridViewSettings, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_dataGridViewSettings.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._dataGridViewSettings, ((int)(resources.GetObject("_dataGridViewSettings.IconPadding"))));
            this._dataGridViewSettings.Name = "_dataGridViewSettings";
            this._dataGridViewSettings.RowHeadersVisible = false;
            this._dataGridViewSettings.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this._dataGridViewSettings.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this._dataGridViewSettings.VirtualMode = true;
            this._dataGridViewSettings.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.OnDataGridViewSettings_RowPrePaint);
            this._dataGridViewSettings.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.OnDataGridViewSettings_CellValueNeeded);
            this._dataGridViewSettings.SelectionChanged += new System.EventHandler(this.OnDataGridViewSettings_SelectionChanged);
            // 
            // _columnName
            // 
            resources.ApplyResources(this._columnName, "_columnName");
            this._columnName.Name = "_columnName";
            this._columnName.ReadOnly = true;
            // 
            // _columnRecipients
            // 
            resources.ApplyResources(this._columnRecipients, "_columnRecipients");
            this._columnRecipients.Name = "_columnRecipients";
            this._columnRecipients.ReadOnly = true;
            // 
            // _toolStripSettings
            // 
            this._toolStripSettings.AccessibleDescription = null;
            this._toolStripSettings.AccessibleName = null;
            resources.ApplyResources(this._toolStripSettings, "_toolStripSettings");
            this._toolStripSettings.BackgroundImage = null;
            this._errorProvider.SetError(this._toolStripSettings, resources.GetString("_toolStripSettings.Error"));
            this._toolStripSettings.Font = null;
            this._toolStripSettings.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._errorProvider.SetIconAlignment(this._toolStripSettings, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_toolStripSettings.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._toolStripSettings, ((int)(resources.GetObject("_toolStripSettings.IconPadding"))));
            this._toolStripSettings.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._buttonAdd,
            this._buttonRemove});
            this._toolStripSettings.Name = "_toolStripSettings";
            this._toolStripSettings.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._toolStripSettings.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.OnToolStripSettings_ItemClicked);
            // 
            // _buttonAdd
            // 
            this._buttonAdd.AccessibleDescription = null;
            this._buttonAdd.AccessibleName = null;
            resources.ApplyResources(this._buttonAdd, "_buttonAdd");
            this._buttonAdd.BackgroundImage = null;
            this._buttonAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._buttonAdd.Name = "_buttonAdd";
            this._buttonAdd.Click += new System.EventHandler(this.OnButtonAdd_Click);
            // 
            // _buttonRemove
            // 
            this._buttonRemove.AccessibleDescription = null;
            this._buttonRemove.AccessibleName = null;
            resources.ApplyResources(this._buttonRemove, "_buttonRemove");
            this._buttonRemove.BackgroundImage = null;
            this._buttonRemove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._buttonRemove.Name = "_buttonRemove";
            this._buttonRemove.Click += new System.EventHandler(this.OnButtonRemove_Click);
            // 
            // _groupBoxMessage
            // 
            this._groupBoxMessage.AccessibleDescription = null;
            this._groupBoxMessage.AccessibleName = null;
            resources.ApplyResources(this._groupBoxMessage, "_groupBoxMessage");
            this._groupBoxMessage.BackgroundImage = null;
            this._groupBoxMessage.Controls.Add(this._textBoxName);
            this._groupBoxMessage.Controls.Add(this._labelName);
            this._groupBoxMessage.Controls.Add(this._textBoxSubject);
            this._groupBoxMessage.Controls.Add(this._labelSubject);
            this._groupBoxMessage.Controls.Add(this._checkBoxAddMessageToEventlog);
            this._groupBoxMessage.Controls.Add(this._textBoxBody);
            this._groupBoxMessage.Controls.Add(this._buttonSubjectTemplate);
            this._groupBoxMessage.Controls.Add(this._buttonNameTemplate);
            this._groupBoxMessage.Controls.Add(this._buttonTemplates);
            this._groupBoxMessage.Controls.Add(this._labelText);
            this._errorProvider.SetError(this._groupBoxMessage, resources.GetString("_groupBoxMessage.Error"));
            this._groupBoxMessage.Font = null;
            this._errorProvider.SetIconAlignment(this._groupBoxMessage, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_groupBoxMessage.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._groupBoxMessage, ((int)(resources.GetObject("_groupBoxMessage.IconPadding"))));
            this._groupBoxMessage.Name = "_groupBoxMessage";
            this._groupBoxMessage.TabStop = false;
            // 
            // _textBoxName
            // 
            this._textBoxName.AccessibleDescription = null;
            this._textBoxName.AccessibleName = null;
            resources.ApplyResources(this._textBoxName, "_textBoxName");
            this._textBoxName.BackgroundImage = null;
            this._errorProvider.SetError(this._textBoxName, resources.GetString("_textBoxName.Error"));
            this._textBoxName.Font = null;
            this._errorProvider.SetIconAlignment(this._textBoxName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_textBoxName.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._textBoxName, ((int)(resources.GetObject("_textBoxName.IconPadding"))));
            this._textBoxName.Name = "_textBoxName";
            // 
            // _labelName
            // 
            this._labelName.AccessibleDescription = null;
            this._labelName.AccessibleName = null;
            resources.ApplyResources(this._labelName, "_labelName");
            this._errorProvider.SetError(this._labelName, resources.GetString("_labelName.Error"));
            this._labelName.Font = null;
            this._errorProvider.SetIconAlignment(this._labelName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_labelName.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._labelName, ((int)(resources.GetObject("_labelName.IconPadding"))));
            this._labelName.Name = "_labelName";
            // 
            // _textBoxSubject
            // 
            this._textBoxSubject.AccessibleDescription = null;
            this._textBoxSubject.AccessibleName = null;
            resources.ApplyResources(this._textBoxSubject, "_textBoxSubject");
            this._textBoxSubject.BackgroundImage = null;
            this._errorProvider.SetError(this._textBoxSubject, resources.GetString("_textBoxSubject.Error"));
            this._textBoxSubject.Font = null;
            this._errorProvider.SetIconAlignment(this._textBoxSubject, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_textBoxSubject.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._textBoxSubject, ((int)(resources.GetObject("_textBoxSubject.IconPadding"))));
            this._textBoxSubject.Name = "_textBoxSubject";
            // 
            // _labelSubject
            // 
            this._labelSubject.AccessibleDescription = null;
            this._labelSubject.AccessibleName = null;
            resources.ApplyResources(this._labelSubject, "_labelSubject");
            this._errorProvider.SetError(this._labelSubject, resources.GetString("_labelSubject.Error"));
            this._labelSubject.Font = null;
            this._errorProvider.SetIconAlignment(this._labelSubject, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_labelSubject.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._labelSubject, ((int)(resources.GetObject("_labelSubject.IconPadding"))));
            this._labelSubject.Name = "_labelSubject";
            // 
            // _checkBoxAddMessageToEventlog
            // 
            this._checkBoxAddMessageToEventlog.AccessibleDescription = null;
            this._checkBoxAddMessageToEventlog.AccessibleName = null;
            resources.ApplyResources(this._checkBoxAddMessageToEventlog, "_checkBoxAddMessageToEventlog");
            this._checkBoxAddMessageToEventlog.BackgroundImage = null;
            this._errorProvider.SetError(this._checkBoxAddMessageToEventlog, resources.GetString("_checkBoxAddMessageToEventlog.Error"));
            this._checkBoxAddMessageToEventlog.Font = null;
            this._errorProvider.SetIconAlignment(this._checkBoxAddMessageToEventlog, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_checkBoxAddMessageToEventlog.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._checkBoxAddMessageToEventlog, ((int)(resources.GetObject("_checkBoxAddMessageToEventlog.IconPadding"))));
            this._checkBoxAddMessageToEventlog.Name = "_checkBoxAddMessageToEventlog";
            this._checkBoxAddMessageToEventlog.UseVisualStyleBackColor = true;
            // 
            // _textBoxBody
            // 
            this._textBoxBody.AcceptsReturn = true;
            this._textBoxBody.AccessibleDescription = null;
            this._textBoxBody.AccessibleName = null;
            resources.ApplyResources(this._textBoxBody, "_textBoxBody");
            this._textBoxBody.BackgroundImage = null;
            this._errorProvider.SetError(this._textBoxBody, resources.GetString("_textBoxBody.Error"));
            this._textBoxBody.Font = null;
            this._errorProvider.SetIconAlignment(this._textBoxBody, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_textBoxBody.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._textBoxBody, ((int)(resources.GetObject("_textBoxBody.IconPadding"))));
            this._textBoxBody.Name = "_textBoxBody";
            // 
            // _buttonSubjectTemplate
            // 
            this._buttonSubjectTemplate.AccessibleDescription = null;
            this._buttonSubjectTemplate.AccessibleName = null;
            resources.ApplyResources(this._buttonSubjectTemplate, "_buttonSubjectTemplate");
            this._buttonSubjectTemplate.BackgroundImage = null;
            this._errorProvider.SetError(this._buttonSubjectTemplate, resources.GetString("_buttonSubjectTemplate.Error"));
            this._buttonSubjectTemplate.Font = null;
            this._errorProvider.SetIconAlignment(this._buttonSubjectTemplate, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_buttonSubjectTemplate.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._buttonSubjectTemplate, ((int)(resources.GetObject("_buttonSubjectTemplate.IconPadding"))));
            this._buttonSubjectTemplate.Name = "_buttonSubjectTemplate";
            this._buttonSubjectTemplate.UseVisualStyleBackColor = true;
            this._buttonSubjectTemplate.Click += new System.EventHandler(this.OnButtonSubjectTemplate_Click);
            // 
            // _buttonNameTemplate
            // 
            this._buttonNameTemplate.AccessibleDescription = null;
            this._buttonNameTemplate.AccessibleName = null;
            resources.ApplyResources(this._buttonNameTemplate, "_buttonNameTemplate");
            this._buttonNameTemplate.BackgroundImage = null;
            this._errorProvider.SetError(this._buttonNameTemplate, resources.GetString("_buttonNameTemplate.Error"));
            this._buttonNameTemplate.Font = null;
            this._errorProvider.SetIconAlignment(this._buttonNameTemplate, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_buttonNameTemplate.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._buttonNameTemplate, ((int)(resources.GetObject("_buttonNameTemplate.IconPadding"))));
            this._buttonNameTemplate.Name = "_buttonNameTemplate";
            this._buttonNameTemplate.UseVisualStyleBackColor = true;
            this._buttonNameTemplate.Click += new System.EventHandler(this.OnButtonNameTemplate_Click);
            // 
            // _buttonTemplates
            // 
            this._buttonTemplates.AccessibleDescription = null;
            this._buttonTemplates.AccessibleName = null;
            resources.ApplyResources(this._buttonTemplates, "_buttonTemplates");
            this._buttonTemplates.BackgroundImage = null;
            this._errorProvider.SetError(this._buttonTemplates, resources.GetString("_buttonTemplates.Error"));
            this._buttonTemplates.Font = null;
            this._errorProvider.SetIconAlignment(this._buttonTemplates, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_buttonTemplates.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._buttonTemplates, ((int)(resources.GetObject("_buttonTemplates.IconPadding"))));
            this._buttonTemplates.Name = "_buttonTemplates";
            this._buttonTemplates.UseVisualStyleBackColor = true;
            this._buttonTemplates.Click += new System.EventHandler(this.OnButtonTemplates_Click);
            // 
            // _labelText
            // 
            this._labelText.AccessibleDescription = null;
            this._labelText.AccessibleName = null;
            resources.ApplyResources(this._labelText, "_labelText");
            this._errorProvider.SetError(this._labelText, resources.GetString("_labelText.Error"));
            this._labelText.Font = null;
            this._errorProvider.SetIconAlignment(this._labelText, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_labelText.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._labelText, ((int)(resources.GetObject("_labelText.IconPadding"))));
            this._labelText.Name = "_labelText";
            // 
            // _contextMenu
            // 
            this._contextMenu.AccessibleDescription = null;
            this._contextMenu.AccessibleName = null;
            resources.ApplyResources(this._contextMenu, "_contextMenu");
            this._contextMenu.BackgroundImage = null;
            this._errorProvider.SetError(this._contextMenu, resources.GetString("_contextMenu.Error"));
            this._contextMenu.Font = null;
            this._errorProvider.SetIconAlignment(this._contextMenu, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_contextMenu.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._contextMenu, ((int)(resources.GetObject("_contextMenu.IconPadding"))));
            this._contextMenu.Name = "_contextMenu";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            resources.ApplyResources(this._errorProvider, "_errorProvider");
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // NotificationEmailControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this._splitContainer);
            this._errorProvider.SetError(this, resources.GetString("$this.Error"));
            this.Font = null;
            this._errorProvider.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
            this._errorProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
            this.MinimumSize = new System.Drawing.Size(610, 240);
            this.Name = "NotificationEmailControl";
            this.Load += new System.EventHandler(this.OnNotificationEmailControl_Load);
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            this._splitContainer.ResumeLayout(false);
            this._groupBoxSettings.ResumeLayout(false);
            this._groupBoxSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dataGridViewSettings)).EndInit();
            this._toolStripSettings.ResumeLayout(false);
            this._toolStripSettings.PerformLayout();
            this._groupBoxMessage.ResumeLayout(false);
            this._groupBoxMessage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
     

    }
}
