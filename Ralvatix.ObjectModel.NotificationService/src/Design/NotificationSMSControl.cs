/*
 * Edits one SMS notification in WinForms: the message text, the send count and two flags are bound
 * straight to the notification, and its recipient-group settings are shown in a grid with add and
 * remove buttons. Open must run before the control loads, because it attaches the notification,
 * subscribes to its read-only and settings-collection events, and resolves the SMS notification
 * service that the grid handlers query. The grid is rebound to a new wrapper over the settings
 * list whenever that collection changes. The formatting and paint handlers look up each row's
 * group in the service settings, either to show its recipients or to flag it as missing. A
 * template button fills a context menu whose items paste template parts into the message box, and
 * Dispose detaches from the notification's events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.NotificationManaging.NotificationSms;
using Ralvatix.ObjectModel.NotificationService.ViewControllers;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

using Resources = Ralvatix.ObjectModel.NotificationService.Resources;


namespace Ralvatix.ObjectModel.NotificationService.Design
{

  /// <summary>
  /// Editor for one SMS notification: message text, send count, transliteration and event-history
  /// flags, and which recipient groups receive it by phone or e-mail.
  /// </summary>
  public sealed class NotificationSMSControl : UserControl, IEditor, INotificationControl
  {

    public NotificationSMSControl()
    {
      InitializeComponent();
      // With generation off, only the four designer columns appear, each bound to a SettingsInfo
      // property through its DataPropertyName, instead of one column for every public property.
      _dataGridView_settings.AutoGenerateColumns = false;
      // The 1..100 range set here is the range the Load handler clamps Owner.Quantity into before
      // binding.
      _numericUpDown_quantity.Minimum = 1;
      _numericUpDown_quantity.Maximum = 100;
    }

    #region Properties

    /// <summary>
    /// Null until Open runs, and set only there.
    /// </summary>
    public INotificationSms Owner { get; private set; }
    /// <summary>
    /// Resolved once in Open from the notification itself; the grid handlers index its Settings by
    /// group name.
    /// </summary>
    public ISmsNotificationService NotificationService { get; private set; }

    #endregion // Properties

    #region Methods

    /// <summary>
    /// Must be called before the control loads, because the Load handler and the grid events read
    /// Owner and NotificationService without checking them.
    /// </summary>
    public void Open(INotificationSms notification)
    {
      Constraints.ParameterNotNull(notification, nameof(notification));

      Owner = notification;
      Owner.IsReadOnlyChanged += OnNotification_IsReadOnlyChanged;
      Owner.SMSsettings.CollectionChanged += OnSMSsettings_CollectionChanged;
      // The explicit cast throws InvalidCastException if the returned service is another type; a
      // null result stays null.
      this.NotificationService = (ISmsNotificationService)Owner.GetService(typeof(ISmsNotificationService));
    }

    #endregion // Methods

    #region INotificationControl Members

    /// <summary>
    /// Null before Open has been called.
    /// </summary>
    public INotification OpenedNotification
    {
      get { return Owner; }
    }

    public void OpenNotification(INotification openingNotification)
    {
      // Throws InvalidCastException unless the notification is a NotificationSMS.
      this.Open((NotificationSMS)openingNotification);
      this.Focus();
    }

    #endregion // INotificationControl Members

    #region IEditor Members

    public event EventHandler SelectedItemChanging;

    public event EventHandler SelectedItemChanged;

    /// <summary>
    /// Ignores context and the grid selection: the editor always reports the whole notification as
    /// its selection.
    /// </summary>
    public object GetSelectedItem(object context)
    {
      return Owner;
    }

    /// <summary>
    /// Returns a one-element array whose single ComplexObject wraps the notification.
    /// </summary>
    public ComplexObject[] GetSelectedItems(object context)
    {
      var items = new System.Collections.Generic.List<ComplexObject>();
      items.Add(new ComplexObject(new[] { Owner }));
      return items.ToArray();
    }

    public UndoPolicy SpecialUndoPolicy
    {
      get { return null; }
    }

    /// <summary>
    /// Nothing is flushed here, because the property bindings and the grid's immediate commits
    /// already write each edit into Owner.
    /// </summary>
    public void Save()
    {
    }

    public void OnLoad()
    {
    }

    public void OnDisplayProperty(object o)
    {
    }

    public void OnWndActivated(IWnd wnd)
    {
    }

    public void OnWndClosed(IWnd wnd)
    {
    }

    #endregion

    #region Events handling

    private void OnNotification_IsReadOnlyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Disabling the UserControl also disables every child control, including the grid, the
      // toolbar and the template button.
      this.Enabled = !Owner.IsReadOnly;
    }

    private void OnNotificationSMSControl_Load(object sender, EventArgs e)
    {
      // Clamps to 1..100 before binding, because NumericUpDown throws when Value is set outside
      // Minimum..Maximum; a stored Quantity of 0 shows as 1 and 250 as 100. The clamp must run
      // before the binding below, which pushes the control value back to Owner.Quantity.
      _numericUpDown_quantity.Value = Math.Min(100, Math.Max(1, Owner.Quantity));
      // Bindings use OnPropertyChanged so each keystroke or click goes to the notification at
      // once, without waiting for validation when focus leaves.
      _textBox_message.DataBindings.Add(nameof(_textBox_message.Text), Owner, nameof(Owner.SMSText), false, DataSourceUpdateMode.OnPropertyChanged);
      _numericUpDown_quantity.DataBindings.Add(nameof(_numericUpDown_quantity.Value), Owner, nameof(Owner.Quantity), false, DataSourceUpdateMode.OnPropertyChanged);
      _checkBox_useTransliteration.DataBindings.Add(nameof(_checkBox_useTransliteration.Checked), Owner, nameof(Owner.UseTransliteration), false, DataSourceUpdateMode.OnPropertyChanged);
      _checkBox_addMessageEventHistory.DataBindings.Add(nameof(_checkBox_addMessageEventHistory.Checked), Owner, nameof(Owner.AddMessageToEvents), false, DataSourceUpdateMode.OnPropertyChanged);
      // The grid is filled before UpdateToolbar, so the remove button state reflects the selection
      // of the freshly bound grid.
      this.FillSMSsettingsGrid();
      this.UpdateToolbar();
      // Runs after binding and grid fill so a read-only notification still shows its data but
      // cannot be edited.
      this.Enabled = Owner != null && !Owner.IsReadOnly;
    }

    /// <summary>
    /// Any add or remove in the settings collection, whether made from this control or elsewhere,
    /// rebinds the whole grid.
    /// </summary>
    private void OnSMSsettings_CollectionChanged(object sender, CollectionChangeEventArgs e)
    {
      this.FillSMSsettingsGrid();
    }

    private void OnDataGridView_settings_SelectionChanged(object sender, EventArgs e)
    {
      this.UpdateToolbar();
    }

    private void OnDataGridView_settings_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
      // Clicks on the column header arrive with RowIndex -1 and are ignored here.
      if (e.RowIndex < 0 || e.RowIndex >= _dataGridView_settings.Rows.Count) return;
      if (e.ColumnIndex == _column_sendAlarm.Index || e.ColumnIndex == _column_useMail.Index)
      {
        // A checkbox cell keeps its new state only as a pending edit until focus leaves;
        // committing on click writes SendByGsm or SendByEmail to the bound item right away.
        _dataGridView_settings.CommitEdit(DataGridViewDataErrorContexts.Commit);
      }
    }

    private void OnDataGridView_settings_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
    {
      // Checks the row against Owner.SMSsettings rather than the grid, since the grid's data
      // source is a wrapper that can lag behind the collection.
      if (e.RowIndex < 0 || e.RowIndex >= Owner.SMSsettings.Count) return;
      if (e.ColumnIndex == _column_groupContent.Index)
      {
        // Recipients text comes from the service settings looked up by group name; if the group is
        // missing, the cell keeps its bound value.
        ISmsNotificationSettings settings = (ISmsNotificationSettings)NotificationService.Settings[Owner.SMSsettings[e.RowIndex].SettingsGroupName];
        // For example, a row whose group exists shows that group's recipients description in place
        // of the bound Recipients value.
        if (settings != null) e.Value = settings.GetRecipientsDescription();
      }
    }

    private void OnDataGridView_settings_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
    {
      // Indexes Owner.SMSsettings by the grid row index, so it assumes the rows line up one to one
      // with the collection.
      string groupName = Owner.SMSsettings[e.RowIndex].SettingsGroupName;
      ISmsNotificationSettings settings = (ISmsNotificationSettings)NotificationService.Settings[groupName];
      // A group name with no matching settings gets an error icon on the name cell; clearing it to
      // null removes the icon once the group exists again.
      _dataGridView_settings[_column_groupName.Index, e.RowIndex].ErrorText = settings == null ? string.Format(Resources.Strings.NotificationSettingsNotFound, groupName) : null;
    }

    private void OnButton_selectBodyTemplate_Click(object sender, EventArgs e)
    {
      // The menu is rebuilt on every click, so template parts stay current. Each click also
      // replaces the Opening handler attached by the previous click, so only the current submenu
      // is filled.
      _contextMenuStrip_bodyTemplates.Items.Clear();
      foreach (string part in NotificationUtilities.BodyTemplateParts)
      {
        // Each item pastes the form derived from its own Text; TextBoxBase.Paste replaces the
        // current selection, or inserts at the caret when nothing is selected.
        _contextMenuStrip_bodyTemplates.Items.Add(part, null, (o, args) =>
        {
          _textBox_message.Paste
              (NotificationUtilities.GetTemplatePartFormDescription(((ToolStripMenuItem)o).Text));
        });
      }
      // Added after all the body-template parts; the Opening lambda below captures this item, so
      // it fills the submenu belonging to this click's menu.
      ToolStripMenuItem argumentsValuesMenu = (ToolStripMenuItem)_contextMenuStrip_bodyTemplates.Items.Add(Resources.Strings.NotificationArgumentsValues);
      if (_bodyTemplatesOpening != null) _contextMenuStrip_bodyTemplates.Opening -= _bodyTemplatesOpening;
      _bodyTemplatesOpening = (o, args) =>
      {
        argumentsValuesMenu.DropDownItems.Clear();
        // Argument templates depend on the notification's current state, so they are read when the
        // menu opens, not when the button is clicked.
        foreach (string argumentInfo in NotificationUtilities.GetArgumentsValuesTemplates(this.Owner))
        {
          argumentsValuesMenu.DropDownItems.Add(argumentInfo, null, (o2, args2) =>
          {
            _textBox_message.Paste(NotificationUtilities.GetTemplatePartFormDescription(((ToolStripMenuItem)o2).Text));
          });
        }
        // Disabled with no arguments so an empty submenu cannot be opened.
        argumentsValuesMenu.Enabled = (argumentsValuesMenu.DropDownItems.Count > 0);
      };
      _contextMenuStrip_bodyTemplates.Opening += _bodyTemplatesOpening;
      // Offsetting by the button's height opens the menu just below the button's bottom-left
      // corner.
      _contextMenuStrip_bodyTemplates.Show(_button_selectBodyTemplate, 0, _button_selectBodyTemplate.Height);
    }

    private void OnButton_add_Click(object sender, EventArgs e)
    {
      // The view controller is disposed as soon as the select verb returns.
      using (ViewController view = ViewController.GetViewController(Owner))
        view.DoVerb(NotificationSMSViewController.SELECT_VERB_ID);
      // The grid is refilled after the verb runs, so any groups it added are shown.
      this.FillSMSsettingsGrid();
    }

    private void OnButton_remove_Click(object sender, EventArgs e)
    {
      // With nothing selected nothing happens; UpdateToolbar also keeps the button disabled in
      // that case.
      if (_dataGridView_settings.SelectedRows.Count > 0)
      {
        // Selected items are copied into an array first, because each Remove raises
        // CollectionChanged, which rebinds the grid and changes SelectedRows during the loop.
        foreach (SettingsInfo settings in _dataGridView_settings.SelectedRows.OfType<DataGridViewRow>().Select(row => (SettingsInfo)row.DataBoundItem).ToArray())
        {
          Owner.SMSsettings.Remove(settings);
        }
      }
    }

    private void OnToolStrip_GSMDevices_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      // Moves focus to this control whenever any toolbar item is clicked.
      this.Focus();
    }

    /// <summary>
    /// Called on load and on every selection change, so Remove is enabled only while at least one
    /// row is selected.
    /// </summary>
    private void UpdateToolbar()
    {
      _button_remove.Enabled = _dataGridView_settings.SelectedRows.Count > 0;
    }

    #endregion

    #region Private Members

    /// <summary>
    /// Holds the Opening handler from the latest template-button click so the next click can detach
    /// it; it is null until the first click.
    /// </summary>
    private CancelEventHandler _bodyTemplatesOpening;

    private void FillSMSsettingsGrid()
    {
      // BindingList wraps the existing list instead of copying it, so grid edits change the
      // notification's settings directly. A new wrapper is bound each time, so the grid shows
      // additions and removals made to the collection.
      _dataGridView_settings.DataSource = new BindingList<SettingsInfo>(Owner.SMSsettings);
    }

    #endregion // Private Members

    #region IDisposable Members

    protected override void Dispose(bool disposing)
    {
      // components is always created in InitializeComponent, so on a disposing call this block
      // runs, including the unsubscribe.
      if (disposing && components != null)
      {
        // Detaches from the notification so a notification that outlives this control does not
        // keep it alive or call into it after disposal.
        if (Owner != null)
        {
          Owner.IsReadOnlyChanged -= OnNotification_IsReadOnlyChanged;
          Owner.SMSsettings.CollectionChanged -= OnSMSsettings_CollectionChanged;
        }
        // Disposes the error provider and the template context menu, both of which were created
        // with this container.
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Component Designer generated code

    /// <summary>
    /// Container that owns the error provider and the template context menu, and is disposed in
    /// Dispose.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.NumericUpDown _numericUpDown_quantity;
    private System.Windows.Forms.Label _labelQuantity;
    private System.Windows.Forms.ErrorProvider _errorProvider;
    private System.Windows.Forms.GroupBox _groupBox_message;
    private System.Windows.Forms.TextBox _textBox_message;
    private System.Windows.Forms.Button _button_selectBodyTemplate;
    private System.Windows.Forms.Label _label_text;
    private System.Windows.Forms.GroupBox _groupBox_settings;
    private System.Windows.Forms.DataGridView _dataGridView_settings;
    private System.Windows.Forms.CheckBox _checkBox_addMessageEventHistory;
    private System.Windows.Forms.SplitContainer _splitContainer;
    private System.Windows.Forms.ContextMenuStrip _contextMenuStrip_bodyTemplates;
    private System.Windows.Forms.CheckBox _checkBox_useTransliteration;
    private System.Windows.Forms.ToolStrip _toolStrip_GSMDevices;
    private System.Windows.Forms.ToolStripButton _button_add;
    private System.Windows.Forms.ToolStripButton _button_remove;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
    private System.Windows.Forms.DataGridViewTextBoxColumn _column_groupName;
    private System.Windows.Forms.DataGridViewCheckBoxColumn _column_sendAlarm;
    private System.Windows.Forms.DataGridViewCheckBoxColumn _column_useMail;
    /// <summary>
    /// Bound to Recipients, but CellFormatting replaces the shown value with the service's
    /// recipients description whenever the row's group exists.
    /// </summary>
    private System.Windows.Forms.DataGridViewTextBoxColumn _column_groupContent;

    /// <summary>
    /// Builds the control tree: the split container's first panel holds the settings group box with
    /// the grid and its add/remove toolbar, and the second holds the message group box. Sizes,
    /// positions and texts come from the resource file through ApplyResources, and the grid,
    /// button, toolbar and Load handlers are all wired here.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotificationSMSControl));
      this._splitContainer = new System.Windows.Forms.SplitContainer();
      this._groupBox_settings = new System.Windows.Forms.GroupBox();
      this._dataGridView_settings = new System.Windows.Forms.DataGridView();
      this._column_groupName = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this._column_sendAlarm = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this._column_useMail = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this._column_groupContent = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this._toolStrip_GSMDevices = new System.Windows.Forms.ToolStrip();
      this._button_add = new System.Windows.Forms.ToolStripButton();
      this._button_remove = new System.Windows.Forms.ToolStripButton();
      this._groupBox_message = new System.Windows.Forms.GroupBox();
      this._checkBox_useTransliteration = new System.Windows.Forms.CheckBox();
      this._checkBox_addMessageEventHistory = new System.Windows.Forms.CheckBox();
      this._textBox_message = new System.Windows.Forms.TextBox();
      this._button_selectBodyTemplate = new System.Windows.Forms.Button();
      this._labelQuantity = new System.Windows.Forms.Label();
      this._label_text = new System.Windows.Forms.Label();
      this._numericUpDown_quantity = new System.Windows.Forms.NumericUpDown();
      this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this._contextMenuStrip_bodyTemplates = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this._splitContainer.Panel1.SuspendLayout();
      this._splitContainer.Panel2.SuspendLayout();
      this._splitContainer.SuspendLayout();
      this._groupBox_settings.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._dataGridView_settings)).BeginInit();
      this._toolStrip_GSMDevices.SuspendLayout();
      this._groupBox_message.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._numericUpDown_quantity)).BeginInit();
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
      this._splitContainer.Panel1.Controls.Add(this._groupBox_settings);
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
      this._splitContainer.Panel2.Controls.Add(this._groupBox_message);
      this._errorProvider.SetError(this._splitContainer.Panel2, resources.GetString("_splitContainer.Panel2.Error"));
      this._splitContainer.Panel2.Font = null;
      this._errorProvider.SetIconAlignment(this._splitContainer.Panel2, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_splitContainer.Panel2.IconAlignment"))));
      this._errorProvider.SetIconPadding(this._splitContainer.Panel2, ((int)(resources.GetObject("_splitContainer.Panel2.IconPadding"))));
      // 
      // _groupBox_settings
      // 
      this._groupBox_settings.AccessibleDescription = null;
      this._groupBox_settings.AccessibleName = null;
      resources.ApplyResources(this._groupBox_settings, "_groupBox_settings");
      this._groupBox_settings.BackgroundImage = null;
      this._groupBox_settings.Controls.Add(this._dataGridView_settings);
      this._groupBox_settings.Controls.Add(this._toolStrip_GSMDevices);
      this._errorProvider.SetError(this._groupBox_settings, resources.GetString("_groupBox_settings.Error"));
      this._groupBox_settings.Font = null;
      this._errorProvider.SetIconAlignment(this._groupBox_settings, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_groupBox_settings.IconAlignment"))));
      this._errorProvider.SetIconPadding(this._groupBox_settings, ((int)(resources.GetObject("_groupBox_settings.IconPadding"))));
      this._groupBox_settings.Name = "_groupBox_settings";
      this._groupBox_settings.TabStop = false;
      // 
      // _dataGridView_settings
      // 
      this._dataGridView_settings.AccessibleDescription = null;
      this._dataGridView_settings.AccessibleName = null;
      this._dataGridView_settings.AllowUserToAddRows = false;
      this._dataGridView_settings.AllowUserToDeleteRows = false;
      this._dataGridView_settings.AllowUserToResizeRows = false;
      resources.ApplyResources(this._dataGridView_settings, "_dataGridView_settings");
      this._dataGridView_settings.BackgroundColor = System.Drawing.SystemColors.Window;
      this._dataGridView_settings.BackgroundImage = null;
      this._dataGridView_settings.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._dataGridView_settings.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
      this._dataGridView_settings.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this._dataGridView_settings.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._column_groupName,
            this._column_sendAlarm,
            this._column_useMail,
            this._column_groupContent});
      this._errorProvider.SetError(this._dataGridView_settings, resources.GetString("_dataGridView_settings.Error"));
      this._dataGridView_settings.Font = null;
      this._errorProvider.SetIconAlignment(this._dataGridView_settings, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_dataGridView_settings.IconAlignment"))));
      this._errorProvider.SetIconPadding(this._dataGridView_settings, ((int)(resources.GetObject("_dataGridView_settings.IconPadding"))));
      this._dataGridView_settings.Name = "_dataGridView_settings";
      this._dataGridView_settings.RowHeadersVisible = false;
      this._dataGridView_settings.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
      this._dataGridView_settings.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this._dataGridView_settings.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.OnDataGridView_settings_RowPrePaint);
      this._dataGridView_settings.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.OnDataGridView_settings_CellFormatting);
      this._dataGridView_settings.SelectionChanged += new System.EventHandler(this.OnDataGridView_settings_SelectionChanged);
      this._dataGridView_settings.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnDataGridView_settings_CellContentClick);
      // 
      // _column_groupName
      // 
      this._column_groupName.DataPropertyName = "SettingsGroupName";
      resources.ApplyResources(this._column_groupName, "_column_groupName");
      this._column_groupName.Name = "_column_groupName";
      this._column_groupName.ReadOnly = true;
      // 
      // _column_sendAlarm
      // 
      this._column_sendAlarm.DataPropertyName = "SendByGsm";
      this._column_sendAlarm.FillWeight = 70F;
      resources.ApplyResources(this._column_sendAlarm, "_column_sendAlarm");
      this._column_sendAlarm.Name = "_column_sendAlarm";
      // 
      // _column_useMail
      // 
      this._column_useMail.DataPropertyName = "SendByEmail";
      this._column_useMail.FillWeight = 70F;
      resources.ApplyResources(this._column_useMail, "_column_useMail");
      this._column_useMail.Name = "_column_useMail";
      // 
      // _column_groupContent
      // 
      this._column_groupContent.DataPropertyName = "Recipients";
      this._column_groupContent.FillWeight = 400F;
      resources.ApplyResources(this._column_groupContent, "_column_groupContent");
      this._column_groupContent.Name = "_column_groupContent";
      this._column_groupContent.ReadOnly = true;
      // 
      // _toolStrip_GSMDevices
      // 
      this._toolStrip_GSMDevices.AccessibleDescription = null;
      this._toolStrip_GSMDevices.AccessibleName = null;
      resources.ApplyResources(this._toolStrip_GSMDevices, "_toolStrip_GSMDevices");
      this._toolStrip_GSMDevices.BackgroundImage = null;
      this._errorProvider.SetError(this._toolStrip_GSMDevices, resources.GetString("_toolStrip_GSMDevices.Error"));
      this._toolStrip_GSMDevices.Font = null;
      this._toolStrip_GSMDevices.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this._errorProvider.SetIconAlignment(this._toolStrip_GSMDevices, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_toolStrip_GSMDevices.IconAlignment"))));
      this._errorProvider.SetIconPadding(this._toolStrip_GSMDevices, ((int)(resources.GetObject("_toolStrip_GSMDevices.IconPadding"))));
      this._toolStrip_GSMDevices.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._button_add,
            this._button_remove});
      this._toolStrip_GSMDevices.Name = "_toolStrip_GSMDevices";
      this._toolStrip_GSMDevices.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
      this._toolStrip_GSMDevices.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.OnToolStrip_GSMDevices_ItemClicked);
      // 
      // _button_add
      // 
      this._button_add.AccessibleDescription = null;
      this._button_add.AccessibleName = null;
      resources.ApplyResources(this._button_add, "_button_add");
      this._button_add.BackgroundImage = null;
      this._button_add.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._button_add.Name = "_button_add";
      this._button_add.Click += new System.EventHandler(this.OnButton_add_Click);
      // 
      // _button_remove
      // 
      this._button_remove.AccessibleDescription = null;
      this._button_remove.AccessibleName = null;
      resources.ApplyResources(this._button_remove, "_button_remove");
      this._button_remove.BackgroundImage = null;
      this._button_remove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._button_remove.Name = "_button_remove";
      this._button_remove.Click += new System.EventHandler(this.OnButton_remove_Click);
      // 
      // _groupBox_message
      // 
      this._groupBox_message.AccessibleDescription = null;
      this._groupBox_message.AccessibleName = null;
      resources.ApplyResources(this._groupBox_message, "_groupBox_message");
      this._groupBox_message.BackgroundImage = null;
      this._groupBox_message.Controls.Add(this._checkBox_useTransliteration);
      this._groupBox_message.Controls.Add(this._checkBox_addMessageEventHistory);
      this._groupBox_message.Controls.Add(this._textBox_message);
      this._groupBox_message.Controls.Add(this._button_selectBodyTemplate);
      this._groupBox_message.Controls.Add(this._labelQuantity);
      this._groupBox_message.Controls.Add(this._label_text);
      this._groupBox_message.Controls.Add(this._numericUpDown_quantity);
      this._errorProvider.SetError(this._groupBox_message, resources.GetString("_groupBox_message.Error"));
      this._groupBox_message.Font = null;
      this._errorProvider.SetIconAlignment(this._groupBox_message, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_groupBox_message.IconAlignment"))));
      this._errorProvider.SetIconPadding(this._groupBox_message, ((int)(resources.GetObject("_groupBox_message.IconPadding"))));
      this._groupBox_message.Name = "_groupBox_message";
      this._groupBox_message.TabStop = false;
      // 
      // _checkBox_useTransliteration
      // 
      this._checkBox_useTransliteration.AccessibleDescription = null;
      this._checkBox_useTransliteration.AccessibleName = null;
      resources.ApplyResources(this._checkBox_useTransliteration, "_checkBox_useTransliteration");
      this._checkBox_useTransliteration.BackgroundImage = null;
      this._errorProvider.SetError(this._checkBox_useTransliteration, resources.GetString("_checkBox_useTransliteration.Error"));
      this._checkBox_useTransliteration.Font = null;
      this._errorProvider.SetIconAlignment(this._checkBox_useTransliteration, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_checkBox_useTransliteration.IconAlignment"))));
      this._errorProvider.SetIconPadding(this._checkBox_useTransliteration, ((int)(resources.GetObject("_checkBox_useTransliteration.IconPadding"))));
      this._checkBox_useTransliteration.Name = "_checkBox_useTransliteration";
      this._checkBox_useTransliteration.UseVisualStyleBackColor = true;
      // 
      // _checkBox_addMessageEventHistory
      // 
      this._checkBox_addMessageEventHistory.AccessibleDescription = null;
      this._checkBox_addMessageEventHistory.AccessibleName = null;
      resources.ApplyResources(this._checkBox_addMessageEventHistory, "_checkBox_addMessageEventHistory");
      this._checkBox_addMessageEventHistory.BackgroundImage = null;
      this._errorProvider.SetError(this._checkBox_addMessageEventHistory, resources.GetString("_checkBox_addMessageEventHistory.Error"));
      this._checkBox_addMessageEventHistory.Font = null;
      this._errorProvider.SetIconAlignment(this._checkBox_addMessageEventHistory, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_checkBox_addMessageEventHistory.IconAlignment"))));
      this._errorProvider.SetIconPadding(this._checkBox_addMessageEventHistory, ((int)(resources.GetObject("_checkBox_addMessageEventHistory.IconPadding"))));
      this._checkBox_addMessageEventHistory.Name = "_checkBox_addMessageEventHistory";
      this._checkBox_addMessageEventHistory.UseVisualStyleBackColor = true;
      // 
      // _textBox_message
      // 
      this._textBox_message.AcceptsReturn = true;
      this._textBox_message.AccessibleDescription = null;
      this._textBox_message.AccessibleName = null;
      resources.ApplyResources(this._textBox_message, "_textBox_message");
      this._textBox_message.BackgroundImage = null;
      this._errorProvider.SetError(this._textBox_message, resources.GetString("_textBox_message.Error"));
      this._textBox_message.Font = null;
      this._errorProvider.SetIconAlignment(this._textBox_message, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_textBox_message.IconAlignment"))));
      this._errorProvider.SetIconPadding(this._textBox_message, ((int)(resources.GetObject("_textBox_message.IconPadding"))));
      this._textBox_message.Name = "_textBox_message";
      // 
      // _button_selectBodyTemplate
      // 
      this._button_selectBodyTemplate.AccessibleDescription = null;
      this._button_selectBodyTemplate.AccessibleName = null;
      resources.ApplyResources(this._button_selectBodyTemplate, "_button_selectBodyTemplate");
      this._button_selectBodyTemplate.BackgroundImage = null;
      this._errorProvider.SetError(this._button_selectBodyTemplate, resources.GetString("_button_selectBodyTemplate.Error"));
      this._button_selectBodyTemplate.Font = null;
      this._errorProvider.SetIconAlignment(this._button_selectBodyTemplate, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_button_selectBodyTemplate.IconAlignment"))));
      this._errorProvider.SetIconPadding(this._button_selectBodyTemplate, ((int)(resources.GetObject("_button_selectBodyTemplate.IconPadding"))));
      this._button_selectBodyTemplate.Name = "_button_selectBodyTemplate";
      this._button_selectBodyTemplate.UseVisualStyleBackColor = true;
      this._button_selectBodyTemplate.Click += new System.EventHandler(this.OnButton_selectBodyTemplate_Click);
      // 
      // _labelQuantity
      // 
      this._labelQuantity.AccessibleDescription = null;
      this._labelQuantity.AccessibleName = null;
      resources.ApplyResources(this._labelQuantity, "_labelQuantity");
      this._errorProvider.SetError(this._labelQuantity, resources.GetString("_labelQuantity.Error"));
      this._labelQuantity.Font = null;
      this._errorProvider.SetIconAlignment(this._labelQuantity, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_labelQuantity.IconAlignment"))));
      this._errorProvider.SetIconPadding(this._labelQuantity, ((int)(resources.GetObject("_labelQuantity.IconPadding"))));
      this._labelQuantity.Name = "_labelQuantity";
      // 
      // _label_text
      // 
      this._label_text.AccessibleDescription = null;
      this._label_text.AccessibleName = null;
      resources.ApplyResources(this._label_text, "_label_text");
      this._errorProvider.SetError(this._label_text, resources.GetString("_label_text.Error"));
      this._label_text.Font = null;
      this._errorProvider.SetIconAlignment(this._label_text, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_label_text.IconAlignment"))));
      this._errorProvider.SetIconPadding(this._label_text, ((int)(resources.GetObject("_label_text.IconPadding"))));
      this._label_text.Name = "_label_text";
      // 
      // _numericUpDown_quantity
      // 
      this._numericUpDown_quantity.AccessibleDescription = null;
      this._numericUpDown_quantity.AccessibleName = null;
      resources.ApplyResources(this._numericUpDown_quantity, "_numericUpDown_quantity");
      this._errorProvider.SetError(this._numericUpDown_quantity, resources.GetString("_numericUpDown_quantity.Error"));
      this._numericUpDown_quantity.Font = null;
      this._errorProvider.SetIconAlignment(this._numericUpDown_quantity, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_numericUpDown_quantity.IconAlignment"))));
      this._errorProvider.SetIconPadding(this._numericUpDown_quantity, ((int)(resources.GetObject("_numericUpDown_quantity.IconPadding"))));
      this._numericUpDown_quantity.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this._numericUpDown_quantity.Name = "_numericUpDown_quantity";
      this._numericUpDown_quantity.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      // 
      // _errorProvider
      // 
      this._errorProvider.ContainerControl = this;
      resources.ApplyResources(this._errorProvider, "_errorProvider");
      // 
      // _contextMenuStrip_bodyTemplates
      // 
      this._contextMenuStrip_bodyTemplates.AccessibleDescription = null;
      this._contextMenuStrip_bodyTemplates.AccessibleName = null;
      resources.ApplyResources(this._contextMenuStrip_bodyTemplates, "_contextMenuStrip_bodyTemplates");
      this._contextMenuStrip_bodyTemplates.BackgroundImage = null;
      this._errorProvider.SetError(this._contextMenuStrip_bodyTemplates, resources.GetString("_contextMenuStrip_bodyTemplates.Error"));
      this._contextMenuStrip_bodyTemplates.Font = null;
      this._errorProvider.SetIconAlignment(this._contextMenuStrip_bodyTemplates, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_contextMenuStrip_bodyTemplates.IconAlignment"))));
      this._errorProvider.SetIconPadding(this._contextMenuStrip_bodyTemplates, ((int)(resources.GetObject("_contextMenuStrip_bodyTemplates.IconPadding"))));
      this._contextMenuStrip_bodyTemplates.Name = "_contextMenuStrip_bodyTemplates";
      // 
      // dataGridViewTextBoxColumn1
      // 
      resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
      this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
      this.dataGridViewTextBoxColumn1.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn2
      // 
      this.dataGridViewTextBoxColumn2.FillWeight = 400F;
      resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
      this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
      this.dataGridViewTextBoxColumn2.ReadOnly = true;
      // 
      // NotificationSMSControl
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
      this.Name = "NotificationSMSControl";
      this.Load += new System.EventHandler(this.OnNotificationSMSControl_Load);
      this._splitContainer.Panel1.ResumeLayout(false);
      this._splitContainer.Panel2.ResumeLayout(false);
      this._splitContainer.ResumeLayout(false);
      this._groupBox_settings.ResumeLayout(false);
      this._groupBox_settings.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._dataGridView_settings)).EndInit();
      this._toolStrip_GSMDevices.ResumeLayout(false);
      this._toolStrip_GSMDevices.PerformLayout();
      this._groupBox_message.ResumeLayout(false);
      this._groupBox_message.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._numericUpDown_quantity)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion
  }

}
