/*
 * Runs a modal dialog that collects settings for exporting the alarm log to a file and can also
 * start that export. The caller assigns FileExportOptions and SelectionSettings before showing the
 * dialog. On load they are copied into the controls, and AcceptChanges together with the OK and
 * Export handlers copy the controls back into the same two objects. Edits to the folder box, the
 * name template or the format combo box rebuild a read-only preview of the output path from the
 * template, the options' Name and a sample time fixed at construction. Export builds the final
 * path, creates its folder and passes every setting, the manager, the log source and the filters
 * to AlarmLogExportService, which runs in the background.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.AlarmLog;
using Ralvatix.ObjectModel.AlarmService.Printing;
using Ralvatix.ObjectModel.AlarmService.Printing.Design;
using Ralvatix.ObjectModel.AlarmService.RemotingWork;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using AlarmServiceLog = Ralvatix.ObjectModel.AlarmServiceInterfaces.AlarmServiceLog;

namespace Ralvatix.ObjectModel.AlarmService.FileExport.Design
{
    /// <summary>
    /// Диалог установки параметров
    /// </summary>
    internal class FileExportAlarmsDialog : Form
    {
        #region Constructor

        /// <summary>
        /// filters is not checked and may be null. It is passed unchanged to the export service.
        /// </summary>
        public FileExportAlarmsDialog(IAlarmManager manager, IAlarmsLogSource alarmSource, string projectItemFullName, IEventsProtocolFilterOptions[] filters)
        {
            Constraints.CheckNotNull(manager, "manager");
            Constraints.CheckNotNull(alarmSource, "alarmSource");
            Constraints.CheckNotNullOrEmpty(projectItemFullName, "projectItemFullName");
            m_manager = manager;
            m_alarmsSource = alarmSource;
            m_projectItemFullName = projectItemFullName;
            m_filters = filters;

            // InitializeComponent must run first, because the context menu, the format combo box
            // and the help provider filled in below are created there.
            InitializeComponent();
            Icon = LR.GetIcon("Excel.ico");

            // Each template part becomes one context-menu entry carrying the text that
            // FileExportNameTemplateParts yields. All entries share OnNameTemplateMenu, which
            // turns that text back into a token.
            foreach (string s in FileExportUtilities.FileExportNameTemplateParts)
            {
                m_contextMenu.MenuItems.Add(s, OnNameTemplateMenu);
            }

//форматы файлов
            foreach (ExportFileFormats format in EventsExportService.GetSupportedFormats())
            {
                // The combo box shows the description but keeps the enum value for the export.
                string formatDescription = TypeUtilities.GetEnumValueDescription(format, typeof (ExportFileFormats));
                // Items are added in the order GetSupportedFormats returns them. Nothing is
                // selected here; the Load handler makes the selection.
                m_cbOutputFormat.Items.Add(new ExportFormatComboBoxItem(format, formatDescription));
            }

            // The help provider and the Help button use the same HelpTopic constant.
            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopic);
        }

        #endregion Constructor

        #region Public

        /// <summary>
        /// The dialog writes the user's choices into this object on OK and Export, so it must be
        /// set before the dialog loads.
        /// </summary>
        public EventsProtocolFileExportOptions FileExportOptions
        {
            get { return m_fileExportOptions;}
            set { m_fileExportOptions = value; }
        }

        /// <summary>
        /// Holds the fetching mode, count and time range. InitControls reads it, and OK and Export
        /// overwrite its fields in place rather than replacing the object.
        /// </summary>
        public EventSelectionSettings SelectionSettings
        {
            get { return m_selectionSettings; }
            set { m_selectionSettings = value; }
        }

        #endregion Public

        #region Private

        /// <summary>
        /// Maps the checked radio button to the fetching type. The buttons form one group and the
        /// designer checks m_rbInWindow, so the throw is reached only if none is checked.
        /// </summary>
        private EventFetchingType FetchingType
        {
            get
            {
                if (m_rbAll.Checked)
                {
                    return EventFetchingType.All;
                }
                if (m_rbInWindow.Checked)
                {
                    return EventFetchingType.VisibleInWindow;
                }
                if (m_rbLast.Checked)
                {
                    return EventFetchingType.Last;
                }
                if (m_rbDate.Checked)
                {
                    return EventFetchingType.OnTimeInterval;
                }
                throw new ArgumentOutOfRangeException();
            }
        }

        #endregion Private

        #region GUI

        /// <summary>
        /// The designer container owns the error provider, so disposing it releases that provider.
        /// base.Dispose disposes the child controls through the form's Controls collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void _helpButton_Click(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopic);
        }

        /// <summary>
        /// Inserts the template part for the clicked menu entry at the caret. Selected text is not
        /// replaced. The change raises TextChanged, which refreshes the preview.
        /// </summary>
        private void OnNameTemplateMenu(object sender, EventArgs e)
        {
            // sender is expected to be the clicked MenuItem, because the cast below throws for any
            // other type.
            Constraints.CheckNotNull(sender, "sender");
            //если строчка пустая null генерируется исключение - из-за этого поставил проверку
            if (string.IsNullOrEmpty(m_nameTemplateEdit.Text))
                m_nameTemplateEdit.Text = string.Empty;

            MenuItem item = (MenuItem)sender;
            // Index is -1 for an item that has no parent menu, so such an item inserts nothing.
            if (item != null && item.Index >= 0)
            {
                string text = item.Text;
                if (!string.IsNullOrEmpty(text))
                {
                    // Example: with text "ab", the caret at 1 and the token T, the result is
                    // "aTb". With a selection, its start is the insert point.
                    int selectedItemIndex = m_nameTemplateEdit.SelectionStart;
                    // The menu shows part descriptions, and this maps the description back to its
                    // template token.
                    string templToInsert = FileExportUtilities.GetNameTemplatePartFormDescription(text);
                    if (!string.IsNullOrEmpty(templToInsert) && selectedItemIndex >= 0)
                    {
                        string newText = m_nameTemplateEdit.Text.Insert(selectedItemIndex, templToInsert);
                        m_nameTemplateEdit.Text = newText;
                    }
                }
            }
        }

        // Кнопка "экспорт"
        private void m_btnExport_Click(object sender, EventArgs e)
        {
            // Copies folder, template, columns and options from the controls first, because the
            // output path below is built from these values.
            AcceptChanges();
            try
            {
                // Both buttons are disabled while the path and settings are prepared. The normal
                // path and the catch block both turn them back on.
                m_btnExport.Enabled = false;
                m_btnOk.Enabled = false;
                // The item's enum value, not its displayed description, becomes OutputFormat, so
                // the format is stored only by Export.
                var format = ((ExportFormatComboBoxItem)m_cbOutputFormat.SelectedItem).Format;
                m_fileExportOptions.OutputFormat = format;
                // ExportFolder is now the folder box text. With a local manager an empty folder is
                // passed on unchanged.
                var exportPath = m_fileExportOptions.ExportFolder;
                //если не указана папка и менеджер - удаленный - подставили папку с именем проекта в Mydocuments выбранной папки сервера
                if (String.IsNullOrEmpty(m_fileExportOptions.ExportFolder) && m_manager is RemoteAlarmManager)
                {
                    // The server address and the project name become two nested folders under
                    // DataRate in the user's Personal folder.
                    exportPath = Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DataRate"), Project.Instance.ServerIPAddress), Project.Instance.Name);
                }
                // The path is built from the folder, the template, the options' Name, the format
                // and the manager's owner file name. Unlike the preview, it does not use
                // m_sampleDate.
                string fileName = FileExportUtilities.GetOutputFilePath(exportPath , m_fileExportOptions.FileNameTemplate,
                    m_fileExportOptions.Name, m_fileExportOptions.OutputFormat, m_manager.GetOwnerFullFileName());

                // GetDirectoryName returns null for a root path. The folder is created before the
                // export starts so that the writer finds it.
                string dir = Path.GetDirectoryName(fileName);
                if (dir != null && !Directory.Exists(dir))
                {
                    // CreateDirectory also creates every missing parent, so the nested remote
                    // folder built above appears in one call.
                    Directory.CreateDirectory(dir);
                }
                // FetchingType is read from the radio buttons here and again in the branch below.
                // Both reads give the same value, because nothing changes the buttons in between.
                m_selectionSettings.FetchingType = FetchingType;
                // The start time is stored in every mode, not only for a time interval.
                m_selectionSettings.StartTime = GetTime(m_tpFirstDate.Value, m_tpFirstTime.Value);
                // In the visible-in-window mode the count and end time come from what the log
                // source currently shows, so the count box and the end pickers are ignored. The
                // other modes take both from the controls.
                if (FetchingType == EventFetchingType.VisibleInWindow)
                {
                    DateTime lastShowingTime;
                    int visibleItemsCount = 0;
                    // The 0 given to visibleItemsCount is always replaced, since an out argument
                    // must be assigned by the callee.
                    m_alarmsSource.GetVisibleItemsInfo(out lastShowingTime, out visibleItemsCount);
                    m_selectionSettings.LastCount = visibleItemsCount;
                    m_selectionSettings.EndTime = lastShowingTime;
                }
                else
                {
                    // Convert.ToInt32 turns the control's decimal value into the count. The
                    // designer caps the control at 1000000, well inside the int range.
                    m_selectionSettings.LastCount = Convert.ToInt32(m_udLastCount.Value);
                    m_selectionSettings.EndTime = GetTime(m_tpSecondDate.Value, m_tpSecondTime.Value);
                }
                // The open-folder checkbox is read once here, so toggling it later has no effect
                // on an export that has already started.
                IEventsExportService exportService = new AlarmLogExportService(m_fileExportOptions, m_selectionSettings, m_manager, m_alarmsSource, m_filters,
                    OpenFolderAfterExportCheckBox.Checked);
                // The export goes on in the background. The buttons below are re-enabled as soon
                // as it has started, not when it finishes.
                exportService.ExportAsync(fileName);

                m_btnExport.Enabled = true;
                m_btnOk.Enabled = true;
            }
            catch (Exception ex)
            {
                // Failures are logged and shown, and the dialog stays open.
                Log.TraceWarning(Log.System, ex, null, true);
                m_btnExport.Enabled = true;
                m_btnOk.Enabled = true;
                // The error box is owned by the dialog and titled with its caption.
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // Кнопка "Ок"
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // OK only stores settings and starts nothing. Unlike Export, it takes the count and
            // end time from the controls in every mode and leaves OutputFormat unchanged.
            AcceptChanges();
            // The button's DialogResult is OK, so the form closes after this handler returns and
            // the caller reads both settings objects.
            m_selectionSettings.FetchingType = FetchingType;
            // The cast from decimal fits in int because the designer's Maximum is 1000000.
            m_selectionSettings.LastCount = (int) m_udLastCount.Value;
            m_selectionSettings.StartTime = GetTime(m_tpFirstDate.Value, m_tpFirstTime.Value);
            m_selectionSettings.EndTime = GetTime(m_tpSecondDate.Value, m_tpSecondTime.Value);
        }

        //Загрузка диалога
        private void m_fileExportEventsDialogLoad(object sender, EventArgs e)
        {
            // InitControls reads FileExportOptions and SelectionSettings, so both must be assigned
            // before the dialog is shown.
            InitControls();
            // Selecting Excel raises SelectedIndexChanged, which refreshes the preview and the
            // checkbox visibility. If Excel is not in the list, nothing is selected.
            if (m_cbOutputFormat.Items.Count > 0)
            {
                // The loop does not stop at the first match, so if several items are Xls the last
                // one is selected. Selection runs after InitControls, so the preview it triggers
                // already sees the loaded folder and template.
                foreach (var item in m_cbOutputFormat.Items)
                {
                    var exportItem = item as ExportFormatComboBoxItem;
                    if (exportItem != null && exportItem.Format == ExportFileFormats.Xls)
                    {
                        m_cbOutputFormat.SelectedItem = item;
                    }
                }
            }
        }

        /// <summary>
        /// Only Last and Date have handlers. Unchecking either of them also raises its
        /// CheckedChanged, so switching from them to All or InWindow still updates the enabled
        /// state.
        /// </summary>
        private void m_rbLast_CheckedChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void m_rbDate_CheckedChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void m_folderButton_Click(object sender, EventArgs e)
        {
            // The browser starts at the stored folder, not the current box text, so a typed but
            // not yet accepted folder is not the starting point.
            FolderBrowserDialog dlg = new FolderBrowserDialog
                                          {
                                              ShowNewFolderButton = true,
                                              SelectedPath = string.IsNullOrEmpty(m_fileExportOptions.ExportFolder) ? string.Empty : m_fileExportOptions.ExportFolder,
                                              Description = Strings.SelectFolderToFileExport
                                          };
            using (dlg)
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // The chosen path goes into the options at once and into the box. The box's
                    // TextChanged then refreshes the preview and the buttons.
                    m_fileExportOptions.ExportFolder = dlg.SelectedPath;
                    m_folderEdit.Text = m_fileExportOptions.ExportFolder;
                }
            }
        }

        /// <summary>
        /// Cancelling keeps focus in the folder box until the path is valid. The error icon is
        /// placed on the folder button.
        /// </summary>
        private void m_folderEdit_Validating(object sender, CancelEventArgs e)
        {
            // IsValidPath is the same check the TextChanged handler uses, so the error icon and
            // the button state agree.
            if (PathUtilities.IsValidPath(m_folderEdit.Text) == false)
            {
                e.Cancel = true;
                m_errorProvider.SetError(m_folderButton, Strings.InvalidPath);
            }
            else
            {
                m_errorProvider.SetError(m_folderButton, null);
            }
        }


        /// <summary>
        /// Rebuilds the file-path preview and enables OK and Export only while the folder text is a
        /// valid path. A relative folder is shown prefixed with Strings.EmptyFolderName.
        /// </summary>
        private void m_folderEdit_TextChanged(object sender, EventArgs e)
        {
            // The placeholder stands for an empty or relative folder and a rooted folder replaces
            // it. Example: folder C:\Out, a generated name log and a format display name xls
            // preview as C:\Out\log.xls, while a relative folder sub is appended straight after
            // the placeholder text.
            var st = Strings.EmptyFolderName;
            if (PathUtilities.IsValidPath(m_folderEdit.Text) == false)
            {
                m_errorProvider.SetError(m_folderButton, Strings.InvalidPath);
                m_errorProvider.SetIconAlignment(m_folderButton, ErrorIconAlignment.MiddleRight);
                // An invalid path disables OK and Export and returns before the preview is
                // rebuilt, so the preview keeps its last text.
                m_btnOk.Enabled = false;
                m_btnExport.Enabled = false;
                return;
            }
            
            // String.Empty clears the icon in the same way that null does in the Validating
            // handler.
            m_errorProvider.SetError(m_folderButton, String.Empty);
            m_btnOk.Enabled = true;
            m_btnExport.Enabled = true;
            if (Path.IsPathRooted(m_folderEdit.Text))
            {
                st = m_folderEdit.Text;
            }
            else
            {
                st += m_folderEdit.Text;
            }

            string name = m_fileExportOptions.Name;
            // The sample name uses the options' Name, which nothing in this dialog edits.
            string sample = FileExportUtilities.GenerateNameFromTemplate(m_nameTemplateEdit.Text, name, m_sampleDate);
            try
            {
                var selectedFormat = m_cbOutputFormat.SelectedItem as ExportFormatComboBoxItem;
                // During InitControls no format is selected yet, so the stored OutputFormat
                // supplies the extension until the Load handler selects Excel.
                ExportFileFormats format = selectedFormat != null ? selectedFormat.Format : m_fileExportOptions.OutputFormat;
                string extension = TypeUtilities.GetEnumValueDisplayName(format, typeof (ExportFileFormats));
                m_nameTemplateSampleEdit.Text = Path.Combine(st, sample + "." + extension);
            }
            catch(Exception exception)
            {
                // A failure while building the preview is logged at verbose level, and the preview
                // keeps its previous text.
                Log.TraceData("AlarmService", TraceEventType.Verbose, 0, exception);
            }
        }

        private void m_nameTemplateButton_Click(object sender, EventArgs e)
        {
            // The point (0, Height) is relative to the button, so the menu opens just below its
            // left edge.
            Point point = new Point(0, m_nameTemplateButton.Height);
            m_contextMenu.Show(m_nameTemplateButton, point);
        }

        private void m_cbOutputFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The preview is rebuilt first and the checkbox visibility second. The visibility step
            // casts SelectedItem directly.
            UpdateFileNameTemplate();
            UpdateCheckBoxesVisibility();
        }

        private void m_nameTemplateEdit_TextChanged(object sender, EventArgs e)
        {
            // Reuses the folder handler so that a template edit refreshes the preview and the
            // button state. That handler ignores its arguments.
            m_folderEdit_TextChanged(this, null);
        }

        /// <summary>
        /// For an unknown group id it logs a warning and returns a placeholder text, never null.
        /// </summary>
        public string GetEventGroupAsString(int groupsId)
        {
            // A null result from the manager's dictionary is the not-found case.
            DictionaryEventGroup group = m_manager.GroupsDictionary.GetEventGroup(groupsId);

            if (group != null)
            {
                return group.Name;
            }
            // The missing id is formatted into Strings.EventGroupNotFound for the warning.
            AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0, string.Format(Strings.EventGroupNotFound, groupsId));

            return Strings.GroupNotFound;
        }

        #endregion GUI

        #region Helpers

        /// <summary>
        /// Builds the same preview as the folder handler, but with the format chosen in the combo
        /// box, and leaves the buttons unchanged.
        /// </summary>
        private void UpdateFileNameTemplate()
        {
            // Unlike the TextChanged handler, a null SelectedItem leaves the preview untouched
            // instead of falling back to OutputFormat.
            var st = Strings.EmptyFolderName;
            if (PathUtilities.IsValidPath(m_folderEdit.Text) == false)
            {
                // On an invalid path the error icon is set, but OK and Export keep their current
                // enabled state.
                m_errorProvider.SetError(m_folderButton, Strings.InvalidPath);
                m_errorProvider.SetIconAlignment(m_folderButton, ErrorIconAlignment.MiddleRight);
                return;
            }
            
            m_errorProvider.SetError(m_folderButton, String.Empty);
            if (Path.IsPathRooted(m_folderEdit.Text))
            {
                st = m_folderEdit.Text;
            }
            else
            {
                st += m_folderEdit.Text;
            }

            string name = m_fileExportOptions.Name;
            string sample = FileExportUtilities.GenerateNameFromTemplate(m_nameTemplateEdit.Text, name, m_sampleDate);
            try
            {
                if (m_cbOutputFormat.SelectedItem != null)
                {
                    string extension = TypeUtilities.GetEnumValueDisplayName(((ExportFormatComboBoxItem)m_cbOutputFormat.SelectedItem).Format, typeof(ExportFileFormats));
                    m_nameTemplateSampleEdit.Text = Path.Combine(st, sample + "." + extension);
                }
            }
            catch (Exception exception)
            {
                Log.TraceData("AlarmService", TraceEventType.Verbose, 0, exception);
            }
        }

        /// <summary>
        /// Word and RTF show only the header option, Excel shows header and colouring, and other
        /// formats show neither. AcceptChanges still reads Checked from hidden boxes, so a hidden
        /// box passes on the value it was loaded with.
        /// </summary>
        private void UpdateCheckBoxesVisibility()
        {
            var format = ((ExportFormatComboBoxItem)m_cbOutputFormat.SelectedItem).Format;

            // Both boxes are hidden first, so any format not named in the switch shows neither.
            m_coloringEventsCheckBox.Visible = false;
            m_isPrintHeader.Visible = false; 
            
            // Csv and Xml show only the header box, and Xls shows both boxes.
            switch (format)
            {
                case ExportFileFormats.Csv:
                case ExportFileFormats.Xml:
                    m_coloringEventsCheckBox.Visible = false;
                    m_isPrintHeader.Visible = true;
                    break;
                case ExportFileFormats.Xls:
                    m_coloringEventsCheckBox.Visible = true;
                    m_isPrintHeader.Visible = true;
                    break;
            }
        }

        private void AcceptChanges()
        {
            // Five control values are copied into the options. The format, Name and selection
            // settings are not touched here.
            m_fileExportOptions.PrintHeaderOnPages = m_isPrintHeader.Checked;
            m_fileExportOptions.ColumnsSettings = m_printingColumns.GetColumnSettings();
            m_fileExportOptions.IsColoringEvents = m_coloringEventsCheckBox.Checked;
            // The folder box text is stored as typed, relative or empty included.
            m_fileExportOptions.ExportFolder = m_folderEdit.Text;
            m_fileExportOptions.FileNameTemplate = m_nameTemplateEdit.Text;

        }
        /// <summary>
        /// Takes the calendar day from the first argument and the hour, minute and second from the
        /// second. Milliseconds are dropped and the kind is Local. For example, a time of
        /// 14:05:30.750 gives 14:05:30 on the chosen day.
        /// </summary>
        private static DateTime GetTime(DateTime date, DateTime time)
        {
            return new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute,
                                time.Second, DateTimeKind.Local);
        }

        private void InitControls()
        {
            // The check boxes are set before a format is chosen, so a box that is hidden later
            // still carries its loaded value.
            m_isPrintHeader.Checked = m_fileExportOptions.PrintHeaderOnPages;
            m_coloringEventsCheckBox.Checked = m_fileExportOptions.IsColoringEvents;
            // The column editor opens in alarm-log mode with the stored settings, and
            // AcceptChanges reads them back through GetColumnSettings.
            m_printingColumns.Initialize(m_fileExportOptions.ColumnsSettings, new ColumnSettingsEditorControlContext { CreationMode = CreationModes.AlarmLog });

            // A FetchingType outside these four cases leaves the designer default, m_rbInWindow,
            // checked.
            switch (m_selectionSettings.FetchingType)
            {
                case EventFetchingType.All:
                    m_rbAll.Checked = true;
                    break;
                case EventFetchingType.VisibleInWindow:
                    m_rbInWindow.Checked = true;
                    break;
                case EventFetchingType.Last:
                    m_rbLast.Checked = true;
                    break;
                case EventFetchingType.OnTimeInterval:
                    m_rbDate.Checked = true;
                    break;
            }
            // Setting Value throws ArgumentOutOfRangeException when LastCount lies outside the
            // control's range, whose maximum the designer sets to 1000000.
            m_udLastCount.Value = m_selectionSettings.LastCount;
            // Date and time pickers get the same value. GetTime later joins the day of one with
            // the clock time of the other. A DateTimePicker rejects values before its MinDate.
            m_tpFirstDate.Value = m_selectionSettings.StartTime;
            m_tpFirstTime.Value = m_selectionSettings.StartTime;
            m_tpSecondDate.Value = m_selectionSettings.EndTime;
            m_tpSecondTime.Value = m_selectionSettings.EndTime;

            // Assigning the folder raises TextChanged, which rebuilds the preview and sets the
            // buttons. The template assignment does the same through its own handler.
            m_folderEdit.Text = m_fileExportOptions.ExportFolder;
            m_nameTemplateEdit.Text = m_fileExportOptions.FileNameTemplate;

            // Always starts unchecked, overriding the designer default.
            OpenFolderAfterExportCheckBox.Checked = false;
            // Checking m_rbAll or m_rbInWindow raises no handler that updates the enabled state,
            // so it is applied here.
            UpdateUI();
        }

        /// <summary>
        /// The count box is enabled only for the last-N mode, and the pickers only for a time
        /// interval.
        /// </summary>
        private void UpdateUI()
        {
            m_udLastCount.Enabled = m_rbLast.Checked;
            m_tpFirstDate.Enabled = m_rbDate.Checked;
            m_tpFirstTime.Enabled = m_rbDate.Checked;
            m_tpSecondDate.Enabled = m_rbDate.Checked;
            m_tpSecondTime.Enabled = m_rbDate.Checked;
        }

        #endregion Helpers

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer-built layout. Most texts, sizes and positions come from the form's resources,
        /// while the code wires the handlers, makes Export the accept button and Cancel the cancel
        /// button, sets the count to a maximum of 1000000 with a default of 100, and checks
        /// m_rbInWindow and the open-folder box by default.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileExportAlarmsDialog));
            this.m_isPrintHeader = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_tpSecondTime = new System.Windows.Forms.DateTimePicker();
            this.m_tpFirstTime = new System.Windows.Forms.DateTimePicker();
            this.m_tpSecondDate = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.m_tpFirstDate = new System.Windows.Forms.DateTimePicker();
            this.m_udLastCount = new System.Windows.Forms.NumericUpDown();
            this.m_rbDate = new System.Windows.Forms.RadioButton();
            this.m_rbLast = new System.Windows.Forms.RadioButton();
            this.m_rbAll = new System.Windows.Forms.RadioButton();
            this.m_rbInWindow = new System.Windows.Forms.RadioButton();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_docSettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.m_printingColumns = new Ralvatix.ObjectModel.AlarmService.Printing.Design.ColumnsSettingsEditorControl();
            this.m_btnExport = new System.Windows.Forms.Button();
            this._helpButton = new System.Windows.Forms.Button();
            this.m_coloringEventsCheckBox = new System.Windows.Forms.CheckBox();
            this.m_nameTemplateSample = new System.Windows.Forms.Label();
            this.m_nameTemplateSampleEdit = new System.Windows.Forms.TextBox();
            this.m_nameTemplateButton = new System.Windows.Forms.Button();
            this.m_folderButton = new System.Windows.Forms.Button();
            this.m_folderLabel = new System.Windows.Forms.Label();
            this.m_nameTemplateLabel = new System.Windows.Forms.Label();
            this.m_folderEdit = new System.Windows.Forms.TextBox();
            this.m_nameTemplateEdit = new System.Windows.Forms.TextBox();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.OpenFolderAfterExportCheckBox = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_cbOutputFormat = new System.Windows.Forms.ComboBox();
            this.m_contextMenu = new System.Windows.Forms.ContextMenu();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_udLastCount)).BeginInit();
            this.m_docSettingsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_isPrintHeader
            // 
            this.m_isPrintHeader.AccessibleDescription = null;
            this.m_isPrintHeader.AccessibleName = null;
            resources.ApplyResources(this.m_isPrintHeader, "m_isPrintHeader");
            this.m_isPrintHeader.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_isPrintHeader, resources.GetString("m_isPrintHeader.Error"));
            this.m_isPrintHeader.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_isPrintHeader, null);
            this.helpProvider1.SetHelpNavigator(this.m_isPrintHeader, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_isPrintHeader.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_isPrintHeader, null);
            this.m_errorProvider.SetIconAlignment(this.m_isPrintHeader, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_isPrintHeader.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_isPrintHeader, ((int)(resources.GetObject("m_isPrintHeader.IconPadding"))));
            this.m_isPrintHeader.Name = "m_isPrintHeader";
            this.helpProvider1.SetShowHelp(this.m_isPrintHeader, ((bool)(resources.GetObject("m_isPrintHeader.ShowHelp"))));
            this.m_isPrintHeader.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.m_tpSecondTime);
            this.groupBox1.Controls.Add(this.m_tpFirstTime);
            this.groupBox1.Controls.Add(this.m_tpSecondDate);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.m_tpFirstDate);
            this.groupBox1.Controls.Add(this.m_udLastCount);
            this.groupBox1.Controls.Add(this.m_rbDate);
            this.groupBox1.Controls.Add(this.m_rbLast);
            this.groupBox1.Controls.Add(this.m_rbAll);
            this.groupBox1.Controls.Add(this.m_rbInWindow);
            this.m_errorProvider.SetError(this.groupBox1, resources.GetString("groupBox1.Error"));
            this.groupBox1.Font = null;
            this.helpProvider1.SetHelpKeyword(this.groupBox1, null);
            this.helpProvider1.SetHelpNavigator(this.groupBox1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("groupBox1.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.groupBox1, null);
            this.m_errorProvider.SetIconAlignment(this.groupBox1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("groupBox1.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.groupBox1, ((int)(resources.GetObject("groupBox1.IconPadding"))));
            this.groupBox1.Name = "groupBox1";
            this.helpProvider1.SetShowHelp(this.groupBox1, ((bool)(resources.GetObject("groupBox1.ShowHelp"))));
            this.groupBox1.TabStop = false;
            // 
            // m_tpSecondTime
            // 
            this.m_tpSecondTime.AccessibleDescription = null;
            this.m_tpSecondTime.AccessibleName = null;
            resources.ApplyResources(this.m_tpSecondTime, "m_tpSecondTime");
            this.m_tpSecondTime.BackgroundImage = null;
            this.m_tpSecondTime.CalendarFont = null;
            this.m_tpSecondTime.CustomFormat = null;
            this.m_errorProvider.SetError(this.m_tpSecondTime, resources.GetString("m_tpSecondTime.Error"));
            this.m_tpSecondTime.Font = null;
            this.m_tpSecondTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.helpProvider1.SetHelpKeyword(this.m_tpSecondTime, null);
            this.helpProvider1.SetHelpNavigator(this.m_tpSecondTime, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_tpSecondTime.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_tpSecondTime, null);
            this.m_errorProvider.SetIconAlignment(this.m_tpSecondTime, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tpSecondTime.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_tpSecondTime, ((int)(resources.GetObject("m_tpSecondTime.IconPadding"))));
            this.m_tpSecondTime.Name = "m_tpSecondTime";
            this.helpProvider1.SetShowHelp(this.m_tpSecondTime, ((bool)(resources.GetObject("m_tpSecondTime.ShowHelp"))));
            this.m_tpSecondTime.ShowUpDown = true;
            // 
            // m_tpFirstTime
            // 
            this.m_tpFirstTime.AccessibleDescription = null;
            this.m_tpFirstTime.AccessibleName = null;
            resources.ApplyResources(this.m_tpFirstTime, "m_tpFirstTime");
            this.m_tpFirstTime.BackgroundImage = null;
            this.m_tpFirstTime.CalendarFont = null;
            this.m_tpFirstTime.CustomFormat = null;
            this.m_errorProvider.SetError(this.m_tpFirstTime, resources.GetString("m_tpFirstTime.Error"));
            this.m_tpFirstTime.Font = null;
            this.m_tpFirstTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.helpProvider1.SetHelpKeyword(this.m_tpFirstTime, null);
            this.helpProvider1.SetHelpNavigator(this.m_tpFirstTime, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_tpFirstTime.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_tpFirstTime, null);
            this.m_errorProvider.SetIconAlignment(this.m_tpFirstTime, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tpFirstTime.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_tpFirstTime, ((int)(resources.GetObject("m_tpFirstTime.IconPadding"))));
            this.m_tpFirstTime.Name = "m_tpFirstTime";
            this.helpProvider1.SetShowHelp(this.m_tpFirstTime, ((bool)(resources.GetObject("m_tpFirstTime.ShowHelp"))));
            this.m_tpFirstTime.ShowUpDown = true;
            // 
            // m_tpSecondDate
            // 
            this.m_tpSecondDate.AccessibleDescription = null;
            this.m_tpSecondDate.AccessibleName = null;
            resources.ApplyResources(this.m_tpSecondDate, "m_tpSecondDate");
            this.m_tpSecondDate.BackgroundImage = null;
            this.m_tpSecondDate.CalendarFont = null;
            this.m_tpSecondDate.CustomFormat = null;
            this.m_errorProvider.SetError(this.m_tpSecondDate, resources.GetString("m_tpSecondDate.Error"));
            this.m_tpSecondDate.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_tpSecondDate, null);
            this.helpProvider1.SetHelpNavigator(this.m_tpSecondDate, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_tpSecondDate.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_tpSecondDate, null);
            this.m_errorProvider.SetIconAlignment(this.m_tpSecondDate, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tpSecondDate.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_tpSecondDate, ((int)(resources.GetObject("m_tpSecondDate.IconPadding"))));
            this.m_tpSecondDate.Name = "m_tpSecondDate";
            this.helpProvider1.SetShowHelp(this.m_tpSecondDate, ((bool)(resources.GetObject("m_tpSecondDate.ShowHelp"))));
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.m_errorProvider.SetError(this.label1, resources.GetString("label1.Error"));
            this.label1.Font = null;
            this.helpProvider1.SetHelpKeyword(this.label1, null);
            this.helpProvider1.SetHelpNavigator(this.label1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("label1.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.label1, null);
            this.m_errorProvider.SetIconAlignment(this.label1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label1.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.label1, ((int)(resources.GetObject("label1.IconPadding"))));
            this.label1.Name = "label1";
            this.helpProvider1.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
            // 
            // m_tpFirstDate
            // 
            this.m_tpFirstDate.AccessibleDescription = null;
            this.m_tpFirstDate.AccessibleName = null;
            resources.ApplyResources(this.m_tpFirstDate, "m_tpFirstDate");
            this.m_tpFirstDate.BackgroundImage = null;
            this.m_tpFirstDate.CalendarFont = null;
            this.m_tpFirstDate.CustomFormat = null;
            this.m_errorProvider.SetError(this.m_tpFirstDate, resources.GetString("m_tpFirstDate.Error"));
            this.m_tpFirstDate.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_tpFirstDate, null);
            this.helpProvider1.SetHelpNavigator(this.m_tpFirstDate, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_tpFirstDate.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_tpFirstDate, null);
            this.m_errorProvider.SetIconAlignment(this.m_tpFirstDate, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tpFirstDate.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_tpFirstDate, ((int)(resources.GetObject("m_tpFirstDate.IconPadding"))));
            this.m_tpFirstDate.Name = "m_tpFirstDate";
            this.helpProvider1.SetShowHelp(this.m_tpFirstDate, ((bool)(resources.GetObject("m_tpFirstDate.ShowHelp"))));
            // 
            // m_udLastCount
            // 
            this.m_udLastCount.AccessibleDescription = null;
            this.m_udLastCount.AccessibleName = null;
            resources.ApplyResources(this.m_udLastCount, "m_udLastCount");
            this.m_errorProvider.SetError(this.m_udLastCount, resources.GetString("m_udLastCount.Error"));
            this.m_udLastCount.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_udLastCount, null);
            this.helpProvider1.SetHelpNavigator(this.m_udLastCount, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_udLastCount.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_udLastCount, null);
            this.m_errorProvider.SetIconAlignment(this.m_udLastCount, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_udLastCount.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_udLastCount, ((int)(resources.GetObject("m_udLastCount.IconPadding"))));
            this.m_udLastCount.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.m_udLastCount.Name = "m_udLastCount";
            this.helpProvider1.SetShowHelp(this.m_udLastCount, ((bool)(resources.GetObject("m_udLastCount.ShowHelp"))));
            this.m_udLastCount.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // m_rbDate
            // 
            this.m_rbDate.AccessibleDescription = null;
            this.m_rbDate.AccessibleName = null;
            resources.ApplyResources(this.m_rbDate, "m_rbDate");
            this.m_rbDate.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_rbDate, resources.GetString("m_rbDate.Error"));
            this.m_rbDate.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_rbDate, null);
            this.helpProvider1.SetHelpNavigator(this.m_rbDate, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_rbDate.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_rbDate, null);
            this.m_errorProvider.SetIconAlignment(this.m_rbDate, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_rbDate.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_rbDate, ((int)(resources.GetObject("m_rbDate.IconPadding"))));
            this.m_rbDate.Name = "m_rbDate";
            this.helpProvider1.SetShowHelp(this.m_rbDate, ((bool)(resources.GetObject("m_rbDate.ShowHelp"))));
            this.m_rbDate.TabStop = true;
            this.m_rbDate.UseVisualStyleBackColor = true;
            this.m_rbDate.CheckedChanged += new System.EventHandler(this.m_rbDate_CheckedChanged);
            // 
            // m_rbLast
            // 
            this.m_rbLast.AccessibleDescription = null;
            this.m_rbLast.AccessibleName = null;
            resources.ApplyResources(this.m_rbLast, "m_rbLast");
            this.m_rbLast.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_rbLast, resources.GetString("m_rbLast.Error"));
            this.m_rbLast.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_rbLast, null);
            this.helpProvider1.SetHelpNavigator(this.m_rbLast, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_rbLast.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_rbLast, null);
            this.m_errorProvider.SetIconAlignment(this.m_rbLast, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_rbLast.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_rbLast, ((int)(resources.GetObject("m_rbLast.IconPadding"))));
            this.m_rbLast.Name = "m_rbLast";
            this.helpProvider1.SetShowHelp(this.m_rbLast, ((bool)(resources.GetObject("m_rbLast.ShowHelp"))));
            this.m_rbLast.TabStop = true;
            this.m_rbLast.UseVisualStyleBackColor = true;
            this.m_rbLast.CheckedChanged += new System.EventHandler(this.m_rbLast_CheckedChanged);
            // 
            // m_rbAll
            // 
            this.m_rbAll.AccessibleDescription = null;
            this.m_rbAll.AccessibleName = null;
            resources.ApplyResources(this.m_rbAll, "m_rbAll");
            this.m_rbAll.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_rbAll, resources.GetString("m_rbAll.Error"));
            this.m_rbAll.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_rbAll, null);
            this.helpProvider1.SetHelpNavigator(this.m_rbAll, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_rbAll.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_rbAll, null);
            this.m_errorProvider.SetIconAlignment(this.m_rbAll, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_rbAll.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_rbAll, ((int)(resources.GetObject("m_rbAll.IconPadding"))));
            this.m_rbAll.Name = "m_rbAll";
            this.helpProvider1.SetShowHelp(this.m_rbAll, ((bool)(resources.GetObject("m_rbAll.ShowHelp"))));
            this.m_rbAll.TabStop = true;
            this.m_rbAll.UseVisualStyleBackColor = true;
            // 
            // m_rbInWindow
            // 
            this.m_rbInWindow.AccessibleDescription = null;
            this.m_rbInWindow.AccessibleName = null;
            resources.ApplyResources(this.m_rbInWindow, "m_rbInWindow");
            this.m_rbInWindow.BackgroundImage = null;
            this.m_rbInWindow.Checked = true;
            this.m_errorProvider.SetError(this.m_rbInWindow, resources.GetString("m_rbInWindow.Error"));
            this.m_rbInWindow.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_rbInWindow, null);
            this.helpProvider1.SetHelpNavigator(this.m_rbInWindow, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_rbInWindow.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_rbInWindow, null);
            this.m_errorProvider.SetIconAlignment(this.m_rbInWindow, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_rbInWindow.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_rbInWindow, ((int)(resources.GetObject("m_rbInWindow.IconPadding"))));
            this.m_rbInWindow.Name = "m_rbInWindow";
            this.helpProvider1.SetShowHelp(this.m_rbInWindow, ((bool)(resources.GetObject("m_rbInWindow.ShowHelp"))));
            this.m_rbInWindow.TabStop = true;
            this.m_rbInWindow.UseVisualStyleBackColor = true;
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.AccessibleDescription = null;
            this.m_btnCancel.AccessibleName = null;
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.BackgroundImage = null;
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_errorProvider.SetError(this.m_btnCancel, resources.GetString("m_btnCancel.Error"));
            this.m_btnCancel.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_btnCancel, null);
            this.helpProvider1.SetHelpNavigator(this.m_btnCancel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_btnCancel.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_btnCancel, null);
            this.m_errorProvider.SetIconAlignment(this.m_btnCancel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_btnCancel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_btnCancel, ((int)(resources.GetObject("m_btnCancel.IconPadding"))));
            this.m_btnCancel.Name = "m_btnCancel";
            this.helpProvider1.SetShowHelp(this.m_btnCancel, ((bool)(resources.GetObject("m_btnCancel.ShowHelp"))));
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_btnOk
            // 
            this.m_btnOk.AccessibleDescription = null;
            this.m_btnOk.AccessibleName = null;
            resources.ApplyResources(this.m_btnOk, "m_btnOk");
            this.m_btnOk.BackgroundImage = null;
            this.m_btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_errorProvider.SetError(this.m_btnOk, resources.GetString("m_btnOk.Error"));
            this.m_btnOk.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_btnOk, null);
            this.helpProvider1.SetHelpNavigator(this.m_btnOk, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_btnOk.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_btnOk, null);
            this.m_errorProvider.SetIconAlignment(this.m_btnOk, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_btnOk.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_btnOk, ((int)(resources.GetObject("m_btnOk.IconPadding"))));
            this.m_btnOk.Name = "m_btnOk";
            this.helpProvider1.SetShowHelp(this.m_btnOk, ((bool)(resources.GetObject("m_btnOk.ShowHelp"))));
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_docSettingsGroupBox
            // 
            this.m_docSettingsGroupBox.AccessibleDescription = null;
            this.m_docSettingsGroupBox.AccessibleName = null;
            resources.ApplyResources(this.m_docSettingsGroupBox, "m_docSettingsGroupBox");
            this.m_docSettingsGroupBox.BackgroundImage = null;
            this.m_docSettingsGroupBox.Controls.Add(this.m_printingColumns);
            this.m_errorProvider.SetError(this.m_docSettingsGroupBox, resources.GetString("m_docSettingsGroupBox.Error"));
            this.m_docSettingsGroupBox.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_docSettingsGroupBox, null);
            this.helpProvider1.SetHelpNavigator(this.m_docSettingsGroupBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_docSettingsGroupBox.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_docSettingsGroupBox, null);
            this.m_errorProvider.SetIconAlignment(this.m_docSettingsGroupBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_docSettingsGroupBox.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_docSettingsGroupBox, ((int)(resources.GetObject("m_docSettingsGroupBox.IconPadding"))));
            this.m_docSettingsGroupBox.Name = "m_docSettingsGroupBox";
            this.helpProvider1.SetShowHelp(this.m_docSettingsGroupBox, ((bool)(resources.GetObject("m_docSettingsGroupBox.ShowHelp"))));
            this.m_docSettingsGroupBox.TabStop = false;
            // 
            // m_printingColumns
            // 
            this.m_printingColumns.AccessibleDescription = null;
            this.m_printingColumns.AccessibleName = null;
            resources.ApplyResources(this.m_printingColumns, "m_printingColumns");
            this.m_printingColumns.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_printingColumns, resources.GetString("m_printingColumns.Error"));
            this.m_printingColumns.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_printingColumns, null);
            this.helpProvider1.SetHelpNavigator(this.m_printingColumns, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_printingColumns.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_printingColumns, null);
            this.m_errorProvider.SetIconAlignment(this.m_printingColumns, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_printingColumns.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_printingColumns, ((int)(resources.GetObject("m_printingColumns.IconPadding"))));
            this.m_printingColumns.Name = "m_printingColumns";
            this.helpProvider1.SetShowHelp(this.m_printingColumns, ((bool)(resources.GetObject("m_printingColumns.ShowHelp"))));
            // 
            // m_btnExport
            // 
            this.m_btnExport.AccessibleDescription = null;
            this.m_btnExport.AccessibleName = null;
            resources.ApplyResources(this.m_btnExport, "m_btnExport");
            this.m_btnExport.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_btnExport, resources.GetString("m_btnExport.Error"));
            this.m_btnExport.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_btnExport, null);
            this.helpProvider1.SetHelpNavigator(this.m_btnExport, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_btnExport.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_btnExport, null);
            this.m_errorProvider.SetIconAlignment(this.m_btnExport, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_btnExport.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_btnExport, ((int)(resources.GetObject("m_btnExport.IconPadding"))));
            this.m_btnExport.Name = "m_btnExport";
            this.helpProvider1.SetShowHelp(this.m_btnExport, ((bool)(resources.GetObject("m_btnExport.ShowHelp"))));
            this.m_btnExport.UseVisualStyleBackColor = true;
            this.m_btnExport.Click += new System.EventHandler(this.m_btnExport_Click);
            // 
            // _helpButton
            // 
            this._helpButton.AccessibleDescription = null;
            this._helpButton.AccessibleName = null;
            resources.ApplyResources(this._helpButton, "_helpButton");
            this._helpButton.BackgroundImage = null;
            this.m_errorProvider.SetError(this._helpButton, resources.GetString("_helpButton.Error"));
            this._helpButton.Font = null;
            this.helpProvider1.SetHelpKeyword(this._helpButton, null);
            this.helpProvider1.SetHelpNavigator(this._helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_helpButton.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this._helpButton, null);
            this.m_errorProvider.SetIconAlignment(this._helpButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_helpButton.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this._helpButton, ((int)(resources.GetObject("_helpButton.IconPadding"))));
            this._helpButton.Name = "_helpButton";
            this.helpProvider1.SetShowHelp(this._helpButton, ((bool)(resources.GetObject("_helpButton.ShowHelp"))));
            this._helpButton.UseVisualStyleBackColor = true;
            this._helpButton.Click += new System.EventHandler(this._helpButton_Click);
            // 
            // m_coloringEventsCheckBox
            // 
            this.m_coloringEventsCheckBox.AccessibleDescription = null;
            this.m_coloringEventsCheckBox.AccessibleName = null;
            resources.ApplyResources(this.m_coloringEventsCheckBox, "m_coloringEventsCheckBox");
            this.m_coloringEventsCheckBox.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_coloringEventsCheckBox, resources.GetString("m_coloringEventsCheckBox.Error"));
            this.m_coloringEventsCheckBox.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_coloringEventsCheckBox, null);
            this.helpProvider1.SetHelpNavigator(this.m_coloringEventsCheckBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_coloringEventsCheckBox.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_coloringEventsCheckBox, null);
            this.m_errorProvider.SetIconAlignment(this.m_coloringEventsCheckBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_coloringEventsCheckBox.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_coloringEventsCheckBox, ((int)(resources.GetObject("m_coloringEventsCheckBox.IconPadding"))));
            this.m_coloringEventsCheckBox.Name = "m_coloringEventsCheckBox";
            this.helpProvider1.SetShowHelp(this.m_coloringEventsCheckBox, ((bool)(resources.GetObject("m_coloringEventsCheckBox.ShowHelp"))));
            this.m_coloringEventsCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_nameTemplateSample
            // 
            this.m_nameTemplateSample.AccessibleDescription = null;
            this.m_nameTemplateSample.AccessibleName = null;
            resources.ApplyResources(this.m_nameTemplateSample, "m_nameTemplateSample");
            this.m_errorProvider.SetError(this.m_nameTemplateSample, resources.GetString("m_nameTemplateSample.Error"));
            this.m_nameTemplateSample.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_nameTemplateSample, null);
            this.helpProvider1.SetHelpNavigator(this.m_nameTemplateSample, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_nameTemplateSample.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_nameTemplateSample, null);
            this.m_errorProvider.SetIconAlignment(this.m_nameTemplateSample, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_nameTemplateSample.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_nameTemplateSample, ((int)(resources.GetObject("m_nameTemplateSample.IconPadding"))));
            this.m_nameTemplateSample.Name = "m_nameTemplateSample";
            this.helpProvider1.SetShowHelp(this.m_nameTemplateSample, ((bool)(resources.GetObject("m_nameTemplateSample.ShowHelp"))));
            // 
            // m_nameTemplateSampleEdit
            // 
            this.m_nameTemplateSampleEdit.AccessibleDescription = null;
            this.m_nameTemplateSampleEdit.AccessibleName = null;
            resources.ApplyResources(this.m_nameTemplateSampleEdit, "m_nameTemplateSampleEdit");
            this.m_nameTemplateSampleEdit.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_nameTemplateSampleEdit, resources.GetString("m_nameTemplateSampleEdit.Error"));
            this.m_nameTemplateSampleEdit.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_nameTemplateSampleEdit, null);
            this.helpProvider1.SetHelpNavigator(this.m_nameTemplateSampleEdit, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_nameTemplateSampleEdit.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_nameTemplateSampleEdit, null);
            this.m_errorProvider.SetIconAlignment(this.m_nameTemplateSampleEdit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_nameTemplateSampleEdit.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_nameTemplateSampleEdit, ((int)(resources.GetObject("m_nameTemplateSampleEdit.IconPadding"))));
            this.m_nameTemplateSampleEdit.MinimumSize = new System.Drawing.Size(4, 50);
            this.m_nameTemplateSampleEdit.Name = "m_nameTemplateSampleEdit";
            this.m_nameTemplateSampleEdit.ReadOnly = true;
            this.helpProvider1.SetShowHelp(this.m_nameTemplateSampleEdit, ((bool)(resources.GetObject("m_nameTemplateSampleEdit.ShowHelp"))));
            // 
            // m_nameTemplateButton
            // 
            this.m_nameTemplateButton.AccessibleDescription = null;
            this.m_nameTemplateButton.AccessibleName = null;
            resources.ApplyResources(this.m_nameTemplateButton, "m_nameTemplateButton");
            this.m_nameTemplateButton.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_nameTemplateButton, resources.GetString("m_nameTemplateButton.Error"));
            this.m_nameTemplateButton.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_nameTemplateButton, null);
            this.helpProvider1.SetHelpNavigator(this.m_nameTemplateButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_nameTemplateButton.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_nameTemplateButton, null);
            this.m_errorProvider.SetIconAlignment(this.m_nameTemplateButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_nameTemplateButton.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_nameTemplateButton, ((int)(resources.GetObject("m_nameTemplateButton.IconPadding"))));
            this.m_nameTemplateButton.Name = "m_nameTemplateButton";
            this.helpProvider1.SetShowHelp(this.m_nameTemplateButton, ((bool)(resources.GetObject("m_nameTemplateButton.ShowHelp"))));
            this.m_nameTemplateButton.UseVisualStyleBackColor = true;
            this.m_nameTemplateButton.Click += new System.EventHandler(this.m_nameTemplateButton_Click);
            // 
            // m_folderButton
            // 
            this.m_folderButton.AccessibleDescription = null;
            this.m_folderButton.AccessibleName = null;
            resources.ApplyResources(this.m_folderButton, "m_folderButton");
            this.m_folderButton.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_folderButton, resources.GetString("m_folderButton.Error"));
            this.m_folderButton.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_folderButton, null);
            this.helpProvider1.SetHelpNavigator(this.m_folderButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_folderButton.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_folderButton, null);
            this.m_errorProvider.SetIconAlignment(this.m_folderButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_folderButton.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_folderButton, ((int)(resources.GetObject("m_folderButton.IconPadding"))));
            this.m_folderButton.Name = "m_folderButton";
            this.helpProvider1.SetShowHelp(this.m_folderButton, ((bool)(resources.GetObject("m_folderButton.ShowHelp"))));
            this.m_folderButton.UseVisualStyleBackColor = true;
            this.m_folderButton.Click += new System.EventHandler(this.m_folderButton_Click);
            // 
            // m_folderLabel
            // 
            this.m_folderLabel.AccessibleDescription = null;
            this.m_folderLabel.AccessibleName = null;
            resources.ApplyResources(this.m_folderLabel, "m_folderLabel");
            this.m_errorProvider.SetError(this.m_folderLabel, resources.GetString("m_folderLabel.Error"));
            this.m_folderLabel.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_folderLabel, null);
            this.helpProvider1.SetHelpNavigator(this.m_folderLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_folderLabel.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_folderLabel, null);
            this.m_errorProvider.SetIconAlignment(this.m_folderLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_folderLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_folderLabel, ((int)(resources.GetObject("m_folderLabel.IconPadding"))));
            this.m_folderLabel.Name = "m_folderLabel";
            this.helpProvider1.SetShowHelp(this.m_folderLabel, ((bool)(resources.GetObject("m_folderLabel.ShowHelp"))));
            // 
            // m_nameTemplateLabel
            // 
            this.m_nameTemplateLabel.AccessibleDescription = null;
            this.m_nameTemplateLabel.AccessibleName = null;
            resources.ApplyResources(this.m_nameTemplateLabel, "m_nameTemplateLabel");
            this.m_errorProvider.SetError(this.m_nameTemplateLabel, resources.GetString("m_nameTemplateLabel.Error"));
            this.m_nameTemplateLabel.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_nameTemplateLabel, null);
            this.helpProvider1.SetHelpNavigator(this.m_nameTemplateLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_nameTemplateLabel.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_nameTemplateLabel, null);
            this.m_errorProvider.SetIconAlignment(this.m_nameTemplateLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_nameTemplateLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_nameTemplateLabel, ((int)(resources.GetObject("m_nameTemplateLabel.IconPadding"))));
            this.m_nameTemplateLabel.Name = "m_nameTemplateLabel";
            this.helpProvider1.SetShowHelp(this.m_nameTemplateLabel, ((bool)(resources.GetObject("m_nameTemplateLabel.ShowHelp"))));
            // 
            // m_folderEdit
            // 
            this.m_folderEdit.AccessibleDescription = null;
            this.m_folderEdit.AccessibleName = null;
            resources.ApplyResources(this.m_folderEdit, "m_folderEdit");
            this.m_folderEdit.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_folderEdit, resources.GetString("m_folderEdit.Error"));
            this.m_folderEdit.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_folderEdit, null);
            this.helpProvider1.SetHelpNavigator(this.m_folderEdit, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_folderEdit.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_folderEdit, null);
            this.m_errorProvider.SetIconAlignment(this.m_folderEdit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_folderEdit.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_folderEdit, ((int)(resources.GetObject("m_folderEdit.IconPadding"))));
            this.m_folderEdit.Name = "m_folderEdit";
            this.helpProvider1.SetShowHelp(this.m_folderEdit, ((bool)(resources.GetObject("m_folderEdit.ShowHelp"))));
            this.m_folderEdit.TextChanged += new System.EventHandler(this.m_folderEdit_TextChanged);
            this.m_folderEdit.Validating += new System.ComponentModel.CancelEventHandler(this.m_folderEdit_Validating);
            // 
            // m_nameTemplateEdit
            // 
            this.m_nameTemplateEdit.AccessibleDescription = null;
            this.m_nameTemplateEdit.AccessibleName = null;
            resources.ApplyResources(this.m_nameTemplateEdit, "m_nameTemplateEdit");
            this.m_nameTemplateEdit.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_nameTemplateEdit, resources.GetString("m_nameTemplateEdit.Error"));
            this.m_nameTemplateEdit.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_nameTemplateEdit, null);
            this.helpProvider1.SetHelpNavigator(this.m_nameTemplateEdit, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_nameTemplateEdit.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_nameTemplateEdit, null);
            this.m_errorProvider.SetIconAlignment(this.m_nameTemplateEdit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_nameTemplateEdit.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_nameTemplateEdit, ((int)(resources.GetObject("m_nameTemplateEdit.IconPadding"))));
            this.m_nameTemplateEdit.Name = "m_nameTemplateEdit";
            this.helpProvider1.SetShowHelp(this.m_nameTemplateEdit, ((bool)(resources.GetObject("m_nameTemplateEdit.ShowHelp"))));
            this.m_nameTemplateEdit.TextChanged += new System.EventHandler(this.m_nameTemplateEdit_TextChanged);
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            resources.ApplyResources(this.m_errorProvider, "m_errorProvider");
            // 
            // OpenFolderAfterExportCheckBox
            // 
            this.OpenFolderAfterExportCheckBox.AccessibleDescription = null;
            this.OpenFolderAfterExportCheckBox.AccessibleName = null;
            resources.ApplyResources(this.OpenFolderAfterExportCheckBox, "OpenFolderAfterExportCheckBox");
            this.OpenFolderAfterExportCheckBox.BackgroundImage = null;
            this.OpenFolderAfterExportCheckBox.Checked = true;
            this.OpenFolderAfterExportCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_errorProvider.SetError(this.OpenFolderAfterExportCheckBox, resources.GetString("OpenFolderAfterExportCheckBox.Error"));
            this.OpenFolderAfterExportCheckBox.Font = null;
            this.helpProvider1.SetHelpKeyword(this.OpenFolderAfterExportCheckBox, null);
            this.helpProvider1.SetHelpNavigator(this.OpenFolderAfterExportCheckBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("OpenFolderAfterExportCheckBox.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.OpenFolderAfterExportCheckBox, null);
            this.m_errorProvider.SetIconAlignment(this.OpenFolderAfterExportCheckBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("OpenFolderAfterExportCheckBox.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.OpenFolderAfterExportCheckBox, ((int)(resources.GetObject("OpenFolderAfterExportCheckBox.IconPadding"))));
            this.OpenFolderAfterExportCheckBox.Name = "OpenFolderAfterExportCheckBox";
            this.helpProvider1.SetShowHelp(this.OpenFolderAfterExportCheckBox, ((bool)(resources.GetObject("OpenFolderAfterExportCheckBox.ShowHelp"))));
            this.OpenFolderAfterExportCheckBox.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AccessibleDescription = null;
            this.label4.AccessibleName = null;
            resources.ApplyResources(this.label4, "label4");
            this.m_errorProvider.SetError(this.label4, resources.GetString("label4.Error"));
            this.label4.Font = null;
            this.helpProvider1.SetHelpKeyword(this.label4, null);
            this.helpProvider1.SetHelpNavigator(this.label4, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("label4.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.label4, null);
            this.m_errorProvider.SetIconAlignment(this.label4, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label4.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.label4, ((int)(resources.GetObject("label4.IconPadding"))));
            this.label4.Name = "label4";
            this.helpProvider1.SetShowHelp(this.label4, ((bool)(resources.GetObject("label4.ShowHelp"))));
            // 
            // m_cbOutputFormat
            // 
            this.m_cbOutputFormat.AccessibleDescription = null;
            this.m_cbOutputFormat.AccessibleName = null;
            resources.ApplyResources(this.m_cbOutputFormat, "m_cbOutputFormat");
            this.m_cbOutputFormat.BackgroundImage = null;
            this.m_cbOutputFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_errorProvider.SetError(this.m_cbOutputFormat, resources.GetString("m_cbOutputFormat.Error"));
            this.m_cbOutputFormat.Font = null;
            this.m_cbOutputFormat.FormattingEnabled = true;
            this.helpProvider1.SetHelpKeyword(this.m_cbOutputFormat, null);
            this.helpProvider1.SetHelpNavigator(this.m_cbOutputFormat, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_cbOutputFormat.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_cbOutputFormat, null);
            this.m_errorProvider.SetIconAlignment(this.m_cbOutputFormat, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_cbOutputFormat.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_cbOutputFormat, ((int)(resources.GetObject("m_cbOutputFormat.IconPadding"))));
            this.m_cbOutputFormat.Name = "m_cbOutputFormat";
            this.helpProvider1.SetShowHelp(this.m_cbOutputFormat, ((bool)(resources.GetObject("m_cbOutputFormat.ShowHelp"))));
            this.m_cbOutputFormat.SelectedIndexChanged += new System.EventHandler(this.m_cbOutputFormat_SelectedIndexChanged);
            // 
            // m_contextMenu
            // 
            resources.ApplyResources(this.m_contextMenu, "m_contextMenu");
            // 
            // FileExportAlarmsDialog
            // 
            this.helpProvider1.HelpNamespace = null;
            this.AcceptButton = this.m_btnExport;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.m_btnCancel;
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_cbOutputFormat);
            this.Controls.Add(this.OpenFolderAfterExportCheckBox);
            this.Controls.Add(this.m_nameTemplateSample);
            this.Controls.Add(this.m_nameTemplateSampleEdit);
            this.Controls.Add(this.m_nameTemplateButton);
            this.Controls.Add(this.m_folderButton);
            this.Controls.Add(this.m_folderLabel);
            this.Controls.Add(this.m_nameTemplateLabel);
            this.Controls.Add(this.m_folderEdit);
            this.Controls.Add(this.m_nameTemplateEdit);
            this.Controls.Add(this.m_coloringEventsCheckBox);
            this.Controls.Add(this._helpButton);
            this.Controls.Add(this.m_isPrintHeader);
            this.Controls.Add(this.m_btnExport);
            this.Controls.Add(this.m_docSettingsGroupBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnOk);
            this.Font = null;
            this.helpProvider1.SetHelpKeyword(this, null);
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this, null);
            this.MinimizeBox = false;
            this.Name = "FileExportAlarmsDialog";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.m_fileExportEventsDialogLoad);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_udLastCount)).EndInit();
            this.m_docSettingsGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Used both by the help provider set up in the constructor and by the Help button handler.
        /// </summary>
        private const string HelpTopic = "AlarmsJournalSaveToFile";

        private CheckBox m_isPrintHeader;
        private GroupBox groupBox1;
        private Button m_btnCancel;
        private Button m_btnOk;
        private GroupBox m_docSettingsGroupBox;
        private Button m_btnExport;
        private RadioButton m_rbDate;
        private RadioButton m_rbLast;
        private RadioButton m_rbAll;
        /// <summary>
        /// All four radio buttons sit in groupBox1, so checking one unchecks the others.
        /// </summary>
        private RadioButton m_rbInWindow;

        private DateTimePicker m_tpSecondDate;
        private Label label1;
        private DateTimePicker m_tpFirstDate;
        /// <summary>
        /// Limited by the designer to a maximum of 1000000, with a default of 100.
        /// </summary>
        private NumericUpDown m_udLastCount;
        private DateTimePicker m_tpSecondTime;
        private DateTimePicker m_tpFirstTime;
        /// <summary>
        /// Owns the error provider and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private Button _helpButton;

        /// <summary>
        /// Visible only for Xls, according to UpdateCheckBoxesVisibility.
        /// </summary>
        private CheckBox m_coloringEventsCheckBox;
        /// <summary>
        /// Fixed when the dialog is created, so the preview does not change between keystrokes.
        /// </summary>
        private readonly DateTime m_sampleDate = DateTime.Now;
        private Label m_nameTemplateSample;
        /// <summary>
        /// Read-only preview of the output path, rebuilt on folder, template and format changes.
        /// </summary>
        private TextBox m_nameTemplateSampleEdit;
        private Button m_nameTemplateButton;
        private Button m_folderButton;
        private Label m_folderLabel;
        private Label m_nameTemplateLabel;
        private TextBox m_folderEdit;
        private TextBox m_nameTemplateEdit;
        private ErrorProvider m_errorProvider;
        private HelpProvider helpProvider1;
        /// <summary>
        /// Filled in the constructor with one entry per template part.
        /// </summary>
        private ContextMenu m_contextMenu;
        /// <summary>
        /// Reset to unchecked on every load and read only when Export starts.
        /// </summary>
        private CheckBox OpenFolderAfterExportCheckBox;
        private Label label4;
        private ComboBox m_cbOutputFormat;
        private ColumnsSettingsEditorControl m_printingColumns;

        /// <summary>
        /// Shared with the caller. Edits go straight into this object, so Cancel does not undo
        /// changes already written by Export or by the folder button.
        /// </summary>
        private EventsProtocolFileExportOptions m_fileExportOptions;
        /// <summary>
        /// Written by the OK and Export handlers only, and read by InitControls on load.
        /// </summary>
        private EventSelectionSettings m_selectionSettings;
        /// <summary>
        /// Queried for the visible items in the in-window mode and handed to the export service.
        /// </summary>
        private readonly IAlarmsLogSource m_alarmsSource;
        private readonly string m_projectItemFullName;
        /// <summary>
        /// Used for the remote-folder check, the owner file name, group lookup and the export
        /// service.
        /// </summary>
        private readonly IAlarmManager m_manager;
        private readonly IEventsProtocolFilterOptions[] m_filters;
    }
}
