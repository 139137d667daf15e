/*
 * Lets the user pick an OPC server on a chosen computer, limited to the given categories. On load
 * or refresh, the computer name is copied to a field and a background worker asks the callback for
 * matching servers. Meanwhile a modal wait dialog is shown, and the worker's completion handler
 * fills the list and closes it. Selecting a row puts its server info in the read-only name box's
 * Tag and its program id in the Text. GetConnectionInfo reads these back, and the OK button, a
 * double-click and ServerInfo all go through it.
 */
namespace Ralvatix.Clients.OPCClient.Design
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Ralvatix.Clients.OPCClient.Resources;
    using Ralvatix.Tools;
    using Ralvatix.Tools.HostFramework;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.UIBlocks;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Диалог выбора OPC-сервера из списка серверов указанного компьютера,
    /// поддерживающих заданные категории.
    /// </summary>
    public sealed class SelectOPCServerDialog : Form
    {
        #region Private fields

        /// <summary>
        /// Never null: both constructors that take a callback check it before storing it.
        /// </summary>
        private readonly ISelectOPCServerCallback m_callback;
        /// <summary>
        /// Written by the worker thread in DoWork and read on the UI thread by the completion
        /// handler, which runs only after DoWork has finished.
        /// </summary>
        private List<OPCServerInfo> m_servers;
        /// <summary>
        /// Replaced on each refresh; the completion handler closes it, so it must be assigned
        /// before the worker starts.
        /// </summary>
        private WaitAsyncOperationDialog m_waitDialog;
        private readonly Guid[] m_categories;

        private SimpleAction m_opcServerStatusDialogAction;

        #endregion Private fields

        #region Constructors and finalizer

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="categories">The categories.</param>
        public SelectOPCServerDialog(params Guid[] categories)
            : this(new SelectOPCServerCallback(), categories)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectOPCServerDialog"/> class.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <param name="categories">The categories of OPCServers that are shown.</param>
        public SelectOPCServerDialog(ISelectOPCServerCallback callback, params Guid[] categories)
        {
            // A null categories array is stored as an empty array, so the callback always gets an
            // array.
            Constraints.ParameterNotNull(callback, "callback");
            m_callback = callback;
            m_categories = categories ?? new Guid[0];

            InitializeComponent();
        }

        /// <summary>Constructor.</summary>
        public SelectOPCServerDialog(OPCServerInfo serverInfo, string computerName, params Guid[] categories)
            : this(new SelectOPCServerCallback(), serverInfo, computerName, categories)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectOPCServerDialog"/> class.
        /// </summary>
        public SelectOPCServerDialog(ISelectOPCServerCallback callback, OPCServerInfo serverInfo, string computerName, params Guid[] categories)
        {
            Constraints.ParameterNotNull(callback, "callback");
            Constraints.ParameterNotNull(serverInfo, "serverInfo");

            m_callback = callback;
            m_categories = categories ?? new Guid[0];

            InitializeComponent();

            // The Tag and Text are set together, as in the selection handler, so a preset dialog
            // can be accepted without choosing a row from the list.
            m_nameEdit.Tag = serverInfo;
            m_nameEdit.Text = serverInfo.ProgramId;
            m_computerEdit.Text = computerName;
        }

        #endregion Constructors and finalizer

        #region Public properties

        /// <summary>
        /// Возвращает информацию о выбранном OPC-сервере.
        /// </summary>
        public OPCServerInfo ServerInfo
        {
            get
            {
                // Goes through the same check as the OK button, so reading this while the name box
                // is empty shows the warning and returns the default value.
                OPCServerInfo info;
                GetConnectionInfo(out info);
                return info;
            }
        }

        /// <summary>
        /// Возвращает имя компьютера, на котором ищутся OPC-серверы.
        /// </summary>
        public string ComputerName
        {
            get
            {
                return m_computerEdit.Text;
            }
        }

        /// <summary>
        /// Возвращает или устанавливает действие, выполняемое при нажатии кнопки "Проверить".
        /// </summary>
        public SimpleAction OPCServerStatusDialogAction
        {
            get { return m_opcServerStatusDialogAction; }
            set { m_opcServerStatusDialogAction = value; }
        }

        #endregion Public properties

        /// <summary>
        /// Возвращает данные OPC-сервера, которые выбрал пользователь.
        /// </summary>
        /// <param name="info">OPC-сервер.</param>
        public bool GetConnectionInfo(out OPCServerInfo info)
        {
            // Stays at the default unless the check below passes.
            info = default(OPCServerInfo);

            // An empty name box is the only case rejected: the user sees a warning box and the
            // server list gets an error marker.
            if (m_nameEdit.Text.Length <= 0)
            {
                MessageBox.Show(
                    Strings.ErrorOPCServerName,
                    HostConfiguration.Instance.Name,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1,
                    UIUtilities.CreateMessageBoxOptions(this));

                m_errorProvider.SetError(m_serversList, Strings.ErrorOPCServerName);
                return false;
            }

            // Relies on the Tag having been set whenever the Text was, either by the constructor
            // or by a list selection.
            info = (OPCServerInfo)m_nameEdit.Tag;
            m_errorProvider.Clear();
            return true;
        }

        #region Event handlers

        /// <summary>
        /// Обновляет список серверов при загрузке формы.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            // Fills the list as soon as the form loads, using whatever computer name the
            // constructor put in the box.
            OnRefreshListButton(sender, e);
        }

        /// <summary>
        /// The on check button.
        /// </summary>
        private void OnCheckButton(object sender, EventArgs e)
        {
            // The action is optional; if none is set, the check button does nothing.
            if (null != m_opcServerStatusDialogAction)
            {
                m_opcServerStatusDialogAction();
            }
        }

        /// <summary>
        /// Выполняет "грубую" загрузку списка OPC-серверов с использованием отдельного потока.
        /// </summary>
        private void OnRefreshListButton(object sender, EventArgs e)
        {
            // The worker is started before ShowDialog, and ShowDialog blocks until the completion
            // handler closes the wait dialog. The using block then disposes it.
            using (m_waitDialog = new WaitAsyncOperationDialog())
            {
                m_waitDialog.IsCancelButtonVisible = false;
                m_waitDialog.WaitDescription = Strings.WaitForUpdateOPCServersList;
                // Copied on the UI thread so that DoWork never reads the text box from the worker
                // thread.
                m_computer = m_computerEdit.Text;

                m_updateListBackgroundWorker.RunWorkerAsync();
                m_waitDialog.ShowDialog();
            }
        }

        /// <summary>
        /// The OK button already carries DialogResult.OK. Resetting it to None on a failed check
        /// keeps the dialog open.
        /// </summary>
        private void OnOKButton(object sender, EventArgs e)
        {
            OPCServerInfo info;
            if (!GetConnectionInfo(out info))
            {
                DialogResult = DialogResult.None;
            }
        }

        private void OnUpdateListBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // Applies the host's language to the worker thread, so text produced during the lookup
            // uses the configured language.
            HostConfiguration.Instance.ApplyLanguageToThread();
            m_servers = m_callback.GetServerNames(m_computer, m_categories);
        }

        private void OnUpdateListBackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The list is cleared before the error check, so a failed refresh leaves it empty
            // rather than showing stale rows.
            m_serversList.Items.Clear();

            // A lookup failure is only logged as a warning wrapped in an OPCException; the user
            // sees an empty list and no message.
            if (e.Error != null)
            {
                Log.TraceWarning(OPCClientLog.Trace, new OPCException(Strings.ErrorWhenUpdateList, e.Error), this);
                m_waitDialog.Close();
                return;
            }

            foreach (OPCServerInfo info in m_servers)
            {
                // The first column shows the program id and the second the name. The list sorts
                // ascending by item text, so rows are ordered by program id.
                ListViewItem item = new ListViewItem(info.ProgramId);
                item.SubItems.Add(new ListViewItem.ListViewSubItem(item, info.Name));
                item.Tag = info;
                m_serversList.Items.Add(item);
            }
            m_waitDialog.Close();
        }

        /// <summary>
        /// The on servers list selected index changed.
        /// </summary>
        private void OnServersListSelectedIndexChanged(object sender, EventArgs e)
        {
            // Clears any earlier error marker. When the selection becomes empty, the name box
            // keeps its previous value.
            m_errorProvider.Clear();

            if (m_serversList.SelectedItems.Count == 0)
            {
                return;
            }

            m_nameEdit.Tag = m_serversList.SelectedItems[0].Tag;
            m_nameEdit.Text = m_serversList.SelectedItems[0].Text;
        }

        private void OnServersListDoubleClick(object sender, EventArgs e)
        {
            OPCServerInfo info;
            // A double-click on a valid choice closes the dialog with OK; otherwise the result is
            // None and the dialog stays open.
            DialogResult = GetConnectionInfo(out info) ? DialogResult.OK : DialogResult.None;
        }

        #endregion Event handlers

        #region User generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the container that owns the error provider, along with the form's other
            // designer components.
            if (disposing && null != components)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectOPCServerDialog));
            this.m_checkButton = new System.Windows.Forms.Button();
            this.m_computerEdit = new System.Windows.Forms.TextBox();
            this.m_nameEdit = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_computeLabel = new System.Windows.Forms.Label();
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_serversList = new System.Windows.Forms.ListView();
            this.m_idColumn = new System.Windows.Forms.ColumnHeader();
            this.m_nameColumn = new System.Windows.Forms.ColumnHeader();
            this.m_refreshListButton = new System.Windows.Forms.Button();
            this.m_listLabel = new System.Windows.Forms.Label();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_updateListBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this._mainTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_checkButton
            // 
            resources.ApplyResources(this.m_checkButton, "m_checkButton");
            this.m_checkButton.Name = "m_checkButton";
            this.m_checkButton.UseVisualStyleBackColor = true;
            this.m_checkButton.Click += new System.EventHandler(this.OnCheckButton);
            // 
            // m_computerEdit
            // 
            resources.ApplyResources(this.m_computerEdit, "m_computerEdit");
            this.m_computerEdit.Name = "m_computerEdit";
            // 
            // m_nameEdit
            // 
            resources.ApplyResources(this.m_nameEdit, "m_nameEdit");
            this.m_nameEdit.Name = "m_nameEdit";
            this.m_nameEdit.ReadOnly = true;
            this.m_nameEdit.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_computeLabel
            // 
            resources.ApplyResources(this.m_computeLabel, "m_computeLabel");
            this.m_computeLabel.Name = "m_computeLabel";
            // 
            // m_bottomLabel
            // 
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_bottomLabel.Name = "m_bottomLabel";
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.UseVisualStyleBackColor = true;
            // 
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.OnOKButton);
            // 
            // m_serversList
            // 
            resources.ApplyResources(this.m_serversList, "m_serversList");
            this.m_serversList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_idColumn,
            this.m_nameColumn});
            this.m_serversList.FullRowSelect = true;
            this.m_serversList.GridLines = true;
            this.m_serversList.HideSelection = false;
            this.m_serversList.MultiSelect = false;
            this.m_serversList.Name = "m_serversList";
            this.m_serversList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_serversList.TabStop = false;
            this.m_serversList.UseCompatibleStateImageBehavior = false;
            this.m_serversList.View = System.Windows.Forms.View.Details;
            this.m_serversList.SelectedIndexChanged += new System.EventHandler(this.OnServersListSelectedIndexChanged);
            this.m_serversList.DoubleClick += new System.EventHandler(this.OnServersListDoubleClick);
            // 
            // m_idColumn
            // 
            resources.ApplyResources(this.m_idColumn, "m_idColumn");
            // 
            // m_nameColumn
            // 
            resources.ApplyResources(this.m_nameColumn, "m_nameColumn");
            // 
            // m_refreshListButton
            // 
            resources.ApplyResources(this.m_refreshListButton, "m_refreshListButton");
            this.m_refreshListButton.Name = "m_refreshListButton";
            this.m_refreshListButton.UseVisualStyleBackColor = true;
            this.m_refreshListButton.Click += new System.EventHandler(this.OnRefreshListButton);
            // 
            // m_listLabel
            // 
            resources.ApplyResources(this.m_listLabel, "m_listLabel");
            this.m_listLabel.Name = "m_listLabel";
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // _mainTableLayoutPanel
            // 
            resources.ApplyResources(this._mainTableLayoutPanel, "_mainTableLayoutPanel");
            this._mainTableLayoutPanel.Controls.Add(this.label1, 0, 0);
            this._mainTableLayoutPanel.Controls.Add(this.m_nameEdit, 0, 1);
            this._mainTableLayoutPanel.Controls.Add(this.m_computeLabel, 0, 2);
            this._mainTableLayoutPanel.Controls.Add(this.m_computerEdit, 0, 3);
            this._mainTableLayoutPanel.Controls.Add(this.m_checkButton, 0, 4);
            this._mainTableLayoutPanel.Controls.Add(this.m_listLabel, 0, 5);
            this._mainTableLayoutPanel.Controls.Add(this.m_serversList, 0, 6);
            this._mainTableLayoutPanel.Controls.Add(this.m_refreshListButton, 0, 7);
            this._mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
            this._mainTableLayoutPanel.TabStop = true;
            // 
            // m_updateListBackgroundWorker
            // 
            this.m_updateListBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.OnUpdateListBackgroundWorkerDoWork);
            this.m_updateListBackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.OnUpdateListBackgroundWorkerRunWorkerCompleted);
            // 
            // SelectOPCServerDialog
            // 
            this.AcceptButton = this.m_OKButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this._mainTableLayoutPanel);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_cancelButton);
            this.Controls.Add(this.m_bottomLabel);
            this.MinimizeBox = false;
            this.Name = "SelectOPCServerDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.OnLoad);
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this._mainTableLayoutPanel.ResumeLayout(false);
            this._mainTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code

        private IContainer components;
        private Button m_checkButton;
        private Label m_bottomLabel;
        private Button m_cancelButton;
        private Button m_OKButton;
        private TextBox m_computerEdit;
        private TextBox m_nameEdit;
        private Label m_computeLabel;
        private Label m_listLabel;
        private ListView m_serversList;
        private Button m_refreshListButton;
        private ColumnHeader m_idColumn;
        private ColumnHeader m_nameColumn;
        private ErrorProvider m_errorProvider;
        private Label label1;
        /// <summary>
        /// Snapshot of the computer box taken for the worker thread; it starts empty.
        /// </summary>
        private string m_computer = string.Empty;
        private BackgroundWorker m_updateListBackgroundWorker;
        private System.Windows.Forms.TableLayoutPanel _mainTableLayoutPanel;

        #endregion User generated code
    }
}
