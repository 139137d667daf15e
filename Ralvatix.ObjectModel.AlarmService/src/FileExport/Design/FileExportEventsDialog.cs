/*
 * Shows the file-export settings for events, lets the user edit them, and either starts an export
 * straight away or just returns the edited settings. On Load, the saved profiles are read from the
 * alarm manager into a combo box and the first one is selected. That selection raises the profile
 * handler, which copies the profile into the controls. InitControls then copies the current
 * options and SelectionSettings into the controls, so the caller has to set SelectionSettings
 * before showing the dialog, and FileExportOptions as well when there are no saved profiles.
 * Export and OK both write the controls back into those same two objects through AcceptChanges.
 * Times are shown in local time and stored in UTC.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.FileExport;
using Ralvatix.ObjectModel.AlarmService.Printing;
using Ralvatix.ObjectModel.AlarmService.Printing.Design;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Strings = Ralvatix.ObjectModel.AlarmService.Resources.Strings;
using IEventsSource = Ralvatix.ObjectModel.AlarmService.Printing.IEventsSource;

namespace Ralvatix.ObjectModel.AlarmService.FileExport.Design
{
    /// <summary>
    /// Диалог выгрузки событий в файл
    /// </summary>
    internal partial class FileExportEventsDialog : Form
    {
        /// <summary>
        /// Настройки файлового экспорта
        /// </summary>
        private EventsProtocolFileExportOptions m_fileExportOptions;
        /// <summary>
        /// Настройки выбора событий
        /// </summary>
        private EventSelectionSettings m_selectionSettings;
        /// <summary>
        /// Источник событий
        /// </summary>
        private readonly IEventsSource m_eventsSource;
        /// <summary>
        /// Полное имя проекта
        /// </summary>
        private readonly string m_projectItemFullName;
        /// <summary>
        /// Дата для примера шаблона
        /// </summary>
        private readonly DateTime m_sampleDate = DateTime.Now;
        /// <summary>
        /// Менеджер тревог
        /// </summary>
        private readonly IAlarmManager m_manager;
        /// <summary>
        /// Фильтры cписка событий
        /// </summary>
        private readonly IEventNotificationFilter[] m_filters;
        /// <summary>
        /// Help topic
        /// </summary>
        private const string HelpTopic = "ExportSettingsWindow";

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="manager">Менеджер тревог</param>
        /// <param name="eventSource">Источник событий</param>
        /// <param name="projectItemFullName">Полное имя проекта</param>
        /// <param name="filters">Фильтр</param>
        public FileExportEventsDialog(IAlarmManager manager, IEventsSource eventSource, string projectItemFullName,
            IEventNotificationFilter[] filters)
        {
            // filters is not checked and is kept as given; it is only handed on to the export
            // service.
            Constraints.CheckNotNull(manager, "manager");
            Constraints.CheckNotNull(eventSource, "eventSource");
            Constraints.CheckNotNullOrEmpty(projectItemFullName, "projectItemFullName");

            m_manager = manager;
            m_eventsSource = eventSource;
            m_projectItemFullName = projectItemFullName;
            m_filters = filters;
            // Must run before the loops below, which fill m_contextMenu and m_cbOutputFormat, both
            // created here.
            InitializeComponent();
            Icon = LR.GetIcon("Excel.ico");

            // Each template part becomes a menu item, and all of them share one handler, which
            // tells them apart by the item text.
            foreach (string partName in FileExportUtilities.FileExportNameTemplateParts)
            {
                m_contextMenu.MenuItems.Add(partName, OnNameTemplateMenu);
            }

            // The format combo is filled once here, in the order GetSupportedFormats returns.
            // Load, the profile handler and the format handlers later find an item by comparing
            // its Format, not by its index.
            foreach (ExportFileFormats format in EventsExportService.GetSupportedFormats())
            {
                string description = TypeUtilities.GetEnumValueDescription(format, typeof(ExportFileFormats));
                // Each item pairs the format with its enum description, which the combo shows as
                // the item text.
                m_cbOutputFormat.Items.Add(new ExportFormatComboBoxItem(format, description));
            }

            // Connects F1 help to the same topic the help button opens.
            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopic);
        }

        /// <summary>
        /// Опции экспорта
        /// </summary>
        public EventsProtocolFileExportOptions FileExportOptions
        {
            get
            {
                // After Load with saved profiles, this is the profile object chosen in the combo,
                // not the one the caller set. AcceptChanges edits that object in place.
                return m_fileExportOptions;
            }
            set
            {
                m_fileExportOptions = value;
            }
        }

        /// <summary>
        /// Настройки выборки событий
        /// </summary>
        public EventSelectionSettings SelectionSettings
        {
            get
            {
                // The dialog never replaces this object. OK and Export overwrite its fields, and
                // InitControls reads them.
                return m_selectionSettings;
            }
            set
            {
                m_selectionSettings = value;
            }
        }

        /// <summary>
        /// Получает тип запрашиваемых событий
        /// </summary>
        private EventFetchingType FetchingType
        {
            get
            {
                // The four radio buttons share groupBox1, so at most one is checked. The designer
                // checks m_rbInWindow by default.
                if (m_rbAll.Checked)
                    return EventFetchingType.All;
                if (m_rbInWindow.Checked)
                    return EventFetchingType.VisibleInWindow;
                if (m_rbLast.Checked)
                    return EventFetchingType.Last;
                if (m_rbDate.Checked)
                    return EventFetchingType.OnTimeInterval;

                // Reached only when none of the four buttons is checked.
                throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Отображение помощи по окну настройки экспорта
        /// </summary>
        private void _helpButton_Click(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopic);
        }

        /// <summary>
        /// Вызывается при вставке части шаблона имени экспортируемого файла в позицию курсора
        /// </summary>
        private void OnNameTemplateMenu(object sender, EventArgs e)
        {
            // Inserts the format string of the chosen template part at the caret of the name
            // template box. For example, with text "Log_", the caret at 3 and a part whose format
            // string is F, the result is "LogF_".
            Constraints.CheckNotNull(sender, "sender");

            if (string.IsNullOrEmpty(m_nameTemplateEdit.Text))
            {
                m_nameTemplateEdit.Text = string.Empty;
            }

            MenuItem mi = (MenuItem)sender;

            if (mi != null && mi.Index >= 0)
            {
                string format = mi.Text;
                if (!string.IsNullOrEmpty(format))
                {
                    // The part goes in at SelectionStart, so any selected text is kept and ends up
                    // after the inserted part.
                    int caretPos = m_nameTemplateEdit.SelectionStart;
                    // The menu shows the part's description, which is mapped back to the format
                    // string the template uses. An empty result inserts nothing.
                    string stringFormat = FileExportUtilities.GetNameTemplatePartFormDescription(format);
                    if (!string.IsNullOrEmpty(stringFormat) && caretPos >= 0)
                    {
                        string newTemlate = m_nameTemplateEdit.Text.Insert(caretPos, stringFormat);
                        // Assigning Text raises TextChanged, which refreshes the sample path.
                        m_nameTemplateEdit.Text = newTemlate;
                    }
                }
            }
        }

        #region Методы, обрабатывающие сообщения формы, кнопок и т.п.

        /// <summary>
        /// Вызывается при нажатии кнопки 'Экспорт'
        /// </summary>
        private void m_btnExport_Click(object sender, EventArgs e)
        {
            // Copies the controls into the options first, so the output path below uses what is on
            // screen. The buttons are disabled while the export is set up, and are enabled again
            // both after ExportAsync returns and in the catch.
            AcceptChanges();

            try
            {
                m_btnExport.Enabled = false;
                m_btnOk.Enabled = false;

                // If no format is selected, reading Format throws, and the catch below logs the
                // exception.
                ExportFileFormats format = ((ExportFormatComboBoxItem)m_cbOutputFormat.SelectedItem).Format;
                m_fileExportOptions.OutputFormat = format;

                // The full output path comes from the folder, the name template, the profile name,
                // the format and the manager's owner file name.
                string outputFullPath = FileExportUtilities.GetOutputFilePath(
                    m_fileExportOptions.ExportFolder,
                    m_fileExportOptions.FileNameTemplate,
                    m_fileExportOptions.Name,
                    m_fileExportOptions.OutputFormat,
                    m_manager.GetOwnerFullFileName());

                // GetDirectoryName returns null for a root path. A missing folder is created,
                // including any missing parent folders, so exporting into a new folder works.
                string folderPath = Path.GetDirectoryName(outputFullPath);
                if (folderPath != null && (!Directory.Exists(folderPath)))
                {
                    Directory.CreateDirectory(folderPath);
                }

                // StartTime always comes from the first pickers. For VisibleInWindow, the count
                // and end time come from what the event source reports as visible. For the other
                // modes, they come from the up-down and the second pickers.
                m_selectionSettings.FetchingType = FetchingType;
                m_selectionSettings.StartTime = GetTime(m_tpFirstDate.Value, m_tpFirstTime.Value);

                if (FetchingType == EventFetchingType.VisibleInWindow)
                {
                    DateTime lastTime;
                    int lastCount;
                    m_eventsSource.GetVisibleItemsInfo(out lastTime, out lastCount);
                    m_selectionSettings.LastCount = lastCount;
                    m_selectionSettings.EndTime = lastTime;
                }
                else
                {
                    // The up-down maximum is 1000000, so the value fits in an int.
                    m_selectionSettings.LastCount = Convert.ToInt32(m_udLastCount.Value);
                    m_selectionSettings.EndTime = GetTime(m_tpSecondDate.Value, m_tpSecondTime.Value);
                }

                // The service gets the same options and selection objects the dialog edits, plus
                // whether to open the folder afterwards.
                IEventsExportService exportService = new EventsExportService(
                    m_fileExportOptions,
                    m_selectionSettings,
                    m_manager,
                    m_eventsSource,
                    m_filters,
                    OpenFolderAfterExportCheckBox.Checked);
                // The call's result is not kept. Control comes back here as soon as the call
                // returns.
                exportService.ExportAsync(outputFullPath);

                m_btnExport.Enabled = true;
                m_btnOk.Enabled = true;
            }
            catch (Exception ex)
            {
                // Failures from building the path, creating the folder or starting the export are
                // logged as warnings. The dialog stays open, because the Export button carries no
                // DialogResult.
                Log.TraceWarning(Log.System, ex, null, true);
                m_btnExport.Enabled = true;
                m_btnOk.Enabled = true;
            }
        }

        /// <summary>
        /// Вызывается при нажатии кнопки ОК
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // The OK button has DialogResult.OK, so the form closes after this handler. Unlike
            // Export, the count and end time are always taken from the controls, even for
            // VisibleInWindow.
            AcceptChanges();
            m_fileExportOptions.OutputFormat = ((ExportFormatComboBoxItem)m_cbOutputFormat.SelectedItem).Format;

            m_selectionSettings.FetchingType = FetchingType;
            // The cast truncates the decimal, which holds a whole number here.
            m_selectionSettings.LastCount = (int)m_udLastCount.Value;
            m_selectionSettings.StartTime = GetTime(m_tpFirstDate.Value, m_tpFirstTime.Value);
            m_selectionSettings.EndTime = GetTime(m_tpSecondDate.Value, m_tpSecondTime.Value);
        }

        /// <summary>
        /// Вызывается при загрузке диалогового окна
        /// </summary>
        private void m_fileExportEventsDialogLoad(object sender, EventArgs e)
        {
            // One combo item is made per saved profile name, and each item is the profile's own
            // settings object.
            List<string> names = new List<string>(m_manager.EventsFileExportSettings.Names());
            List<ExportFileFormats> list = EventsExportService.GetSupportedFormats();

            if (names.Count > 0)
            {
                foreach (string name in names)
                {
                    EventsProtocolFileExportOptions opt = (EventsProtocolFileExportOptions)m_manager.EventsFileExportSettings.GetSettings(name);
                    m_optionsComboBox.Items.Add(opt);
                }
                // Changing the index from -1 to 0 raises SelectedIndexChanged, so the first
                // profile is loaded into the controls before the next line runs.
                m_optionsComboBox.SelectedIndex = 0;
                m_fileExportOptions = (EventsProtocolFileExportOptions)m_optionsComboBox.SelectedItem;
                // Gives the profile's format if it is supported, otherwise
                // default(ExportFileFormats), the enum value 0.
                ExportFileFormats defaultFormat = list.FirstOrDefault(item => item == m_fileExportOptions.OutputFormat);

                if (m_cbOutputFormat.Items.Count > 0)
                {
                    // Selecting an item raises the format handler, which refreshes the sample path
                    // and which checkboxes are shown.
                    foreach (ExportFormatComboBoxItem item in m_cbOutputFormat.Items)
                    {
                        if (item.Format == defaultFormat)
                        {
                            m_cbOutputFormat.SelectedItem = item;
                        }
                    }
                }
            }
            else
            {
                // With no saved profiles, Xls is preselected if it is supported, and
                // m_fileExportOptions stays the object the caller set.
                if (m_cbOutputFormat.Items.Count > 0)
                {
                    foreach (ExportFormatComboBoxItem item in m_cbOutputFormat.Items)
                    {
                        if (item.Format == ExportFileFormats.Xls)
                        {
                            m_cbOutputFormat.SelectedItem = item;
                        }
                    }
                }
            }
            // Runs after the profile handler, so its values for header, coloring, columns, folder
            // and template overwrite the ones the handler set.
            InitControls();
        }

        #region обработчики событий изменения состояния контролов

        /// <summary>
        /// Обработка изменения состояния радиокнопки m_rbLast
        /// </summary>
        private void m_rbLast_CheckedChanged(object sender, EventArgs e)
            {
                // CheckedChanged fires both on the button being checked and on the one being
                // unchecked. So the handlers on m_rbLast and m_rbDate cover every change that
                // turns an input on or off.
                UpdateUI();
            }

        /// <summary>
        /// Обработка изменения состояния радиокнопки m_rbDate
        /// </summary>
        private void m_rbDate_CheckedChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        #endregion

        /// <summary>
        /// Вызывается при выборе настроек экспорта
        /// </summary>
        private void m_optionsComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // Switches the dialog to the chosen profile object, so later edits go into that
            // profile.
            m_fileExportOptions = (EventsProtocolFileExportOptions)m_optionsComboBox.SelectedItem;

            m_descriptionTextBox.Text = m_fileExportOptions.Description;
            // The columns editor is set up in exporting mode with the profile's column settings.
            m_printingColumns.Initialize(m_fileExportOptions.ColumnsSettings, new ColumnSettingsEditorControlContext() { CreationMode = CreationModes.Exporting });

            // Setting both texts raises their TextChanged handlers, which check the folder and
            // rebuild the sample path.
            m_nameTemplateEdit.Text = m_fileExportOptions.FileNameTemplate;
            m_folderEdit.Text = m_fileExportOptions.ExportFolder;
            m_isPrintHeader.Checked = m_fileExportOptions.PrintHeaderOnPages;
            m_coloringEventsCheckBox.Checked = m_fileExportOptions.IsColoringEvents;
            if (m_cbOutputFormat.Items.Count > 0)
            {
                foreach (ExportFormatComboBoxItem item in m_cbOutputFormat.Items)
                {
                    if (item.Format == m_fileExportOptions.OutputFormat)
                    {
                        m_cbOutputFormat.SelectedItem = item;
                    }
                }
            }

            // Called explicitly so the sample also reflects the format selected just above.
            UpdateFileNameTemplate();

            // The header and coloring options depend on the format selected above.
            UpdateCheckBoxesVisibility();
            UpdateUI();
        }

        /// <summary>
        /// Вызывается при нажатии кнопки выбора папки
        /// </summary>
        private void m_folderButton_Click(object sender, EventArgs e)
        {
            // Starts the browser at the folder stored in the options, not at the text in the edit
            // box.
            FolderBrowserDialog folderBrowser = new FolderBrowserDialog
            {
                ShowNewFolderButton = true,
                SelectedPath = (string.IsNullOrEmpty(m_fileExportOptions.ExportFolder)
                    ? string.Empty
                    : m_fileExportOptions.ExportFolder),
                Description = Strings.SelectFolderToFileExport
            };

            using (folderBrowser)
            {
                if (folderBrowser.ShowDialog(this) == DialogResult.OK)
                {
                    // The choice goes into both the options and the edit box. The edit box's
                    // TextChanged then checks the folder and refreshes the sample.
                    m_fileExportOptions.ExportFolder = folderBrowser.SelectedPath;
                    m_folderEdit.Text = m_fileExportOptions.ExportFolder;
                }
            }
        }

        /// <summary>
        /// Вализация введённого пути к директории
        /// </summary>
        private void m_folderEdit_Validating(object sender, CancelEventArgs e)
        {
            // Cancelling keeps focus in the folder box until the path is valid. The error icon
            // sits next to the folder button, and null clears it.
            if (!PathUtilities.IsValidPath(m_folderEdit.Text))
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
        /// Вызывается при изменении текста в поле 'Папка'
        /// </summary>
        private void m_folderEdit_TextChanged(object sender, EventArgs e)
        {
            // A valid path enables OK and Export and rebuilds the sample. An invalid path disables
            // both and leaves the old sample text.
            string folderName = Strings.EmptyFolderName;
            if (!PathUtilities.IsValidPath(m_folderEdit.Text))
            {
                m_errorProvider.SetError(m_folderButton, Strings.InvalidPath);
                m_errorProvider.SetIconAlignment(m_folderButton, ErrorIconAlignment.MiddleRight);
                m_btnOk.Enabled = false;
                m_btnExport.Enabled = false;
            }
            else
            {
                m_errorProvider.SetError(m_folderButton, string.Empty);
                m_btnOk.Enabled = true;
                m_btnExport.Enabled = true;
                // A rooted entry such as C:\Exports is used as is. A relative entry such as
                // Reports is appended to Strings.EmptyFolderName without any separator.
                if (Path.IsPathRooted(m_folderEdit.Text))
                {
                    folderName = m_folderEdit.Text;
                }
                else
                {
                    folderName +=m_folderEdit.Text;
                }

                string name = m_fileExportOptions.Name;
                // The sample name uses m_sampleDate, set once when the dialog is created, so the
                // preview changes only when the template or the profile changes.
                var nameFromTemplate = FileExportUtilities.GenerateNameFromTemplate(m_nameTemplateEdit.Text, name, m_sampleDate);

                try
                {
                    // The extension is the display name of the selected format. With no format
                    // selected, reading it throws, and the catch logs at verbose level.
                    string extension = TypeUtilities.GetEnumValueDisplayName(((ExportFormatComboBoxItem)m_cbOutputFormat.SelectedItem).Format, typeof(ExportFileFormats));
                    m_nameTemplateSampleEdit.Text = Path.Combine(folderName, nameFromTemplate + "." + extension);
                }
                catch (Exception ex)
                {
                    Log.TraceData("AlarmService", TraceEventType.Verbose, 0, ex);
                }
            }
        }

        /// <summary>
        /// Вызывается при нажатии кнопки 'Формат'
        /// </summary>
        private void m_nameTemplateButton_Click(object sender, EventArgs e)
        {
            // Opens the template-part menu at the button's lower-left corner, in the button's own
            // coordinates.
            Point pos = new Point(0, m_nameTemplateButton.Height);
            m_contextMenu.Show(m_nameTemplateButton, pos);            
        }

        /// <summary>
        /// Вызывается после изменения нового формата
        /// </summary>
        private void m_cbOutputFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A new format changes the sample's extension and which options are shown.
            UpdateFileNameTemplate();
            UpdateCheckBoxesVisibility();
        }

        /// <summary>
        /// Вызывается при изменении имени файла
        /// </summary>
        private void m_nameTemplateEdit_TextChanged(object sender, EventArgs e)
        {
            // Reuses the folder handler, which ignores its arguments, so passing null is enough.
            m_folderEdit_TextChanged(this, null);
        }

        /// <summary>
        /// Возвращает имя группы событий
        /// </summary>
        public string GetEventGroupAsString(int groupsId)
        {
            // Looks the group up by id. When it is not found, a warning is traced and the
            // placeholder text is returned instead of throwing.
            DictionaryEventGroup group = m_manager.GroupsDictionary.GetEventGroup(groupsId);

            if (group != null)
            {
                return group.Name;
            }

            AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0,
                string.Format(Strings.EventGroupNotFound, groupsId));

            return Strings.GroupNotFound;
        }

        /// <summary>
        /// Обновляет примерое имя экспортируемого файла
        /// </summary>
        private void UpdateFileNameTemplate()
        {
            // Builds the same sample path as the folder TextChanged handler, but leaves the
            // buttons alone. An invalid path returns early and keeps the previous sample.
            string folderName = Strings.EmptyFolderName;
            if (!PathUtilities.IsValidPath(m_folderEdit.Text))
            {
                m_errorProvider.SetError(m_folderButton, Strings.InvalidPath);
                m_errorProvider.SetIconAlignment(m_folderButton, ErrorIconAlignment.MiddleRight);
                return;
            }

            m_errorProvider.SetError(m_folderButton, string.Empty);

            if (Path.IsPathRooted(m_folderEdit.Text))
            {
                folderName = m_folderEdit.Text;
            }
            else
            {
                folderName += m_folderEdit.Text;
            }

            string name = m_fileExportOptions.Name;
            var nameFromTemplate = FileExportUtilities.GenerateNameFromTemplate(m_nameTemplateEdit.Text, name, m_sampleDate);
            try
            {
                // Unlike the TextChanged handler, this skips the sample when no format is selected
                // instead of relying on the catch.
                if (m_cbOutputFormat.SelectedItem != null)
                {
                    string extension = TypeUtilities.GetEnumValueDisplayName(((ExportFormatComboBoxItem)m_cbOutputFormat.SelectedItem).Format, typeof(ExportFileFormats));
                    m_nameTemplateSampleEdit.Text = Path.Combine(folderName, (nameFromTemplate + "." + extension));
                }
            }
            catch (Exception ex)
            {
                Log.TraceData("AlarmService", TraceEventType.Verbose, 0, ex);
            }
        }

        /// <summary>
        /// Both checkboxes start hidden, so any format that falls to the default branch keeps them
        /// hidden.
        /// </summary>
        private void UpdateCheckBoxesVisibility()
        {
            ExportFileFormats format = ((ExportFormatComboBoxItem)m_cbOutputFormat.SelectedItem).Format;
            m_coloringEventsCheckBox.Visible = false;
            m_isPrintHeader.Visible = false;

            // Csv and Xml show only the header option; Xls shows both options; any other format
            // hides both.
            switch(format)
            {
                case ExportFileFormats.Csv:
                case ExportFileFormats.Xml:
                    m_coloringEventsCheckBox.Visible = false;
                    m_isPrintHeader.Visible = true;
                    return;
                case ExportFileFormats.Xls:
                    break;
                default:
                    return;
            }

            m_coloringEventsCheckBox.Visible = true;
            m_isPrintHeader.Visible = true;

        }

        /// <summary>
        /// Приминение изменённых настроек
        /// </summary>
        private void AcceptChanges()
        {
            // Copies only the option controls. The output format and the selection settings are
            // written by the callers.
            m_fileExportOptions.PrintHeaderOnPages = m_isPrintHeader.Checked;
            m_fileExportOptions.ColumnsSettings = m_printingColumns.GetColumnSettings();
            m_fileExportOptions.IsColoringEvents = m_coloringEventsCheckBox.Checked;
            m_fileExportOptions.ExportFolder = m_folderEdit.Text;
            m_fileExportOptions.FileNameTemplate = m_nameTemplateEdit.Text;
        }

        /// <summary>
        /// Функция формирует время исходя из даты и времени
        /// </summary>
        private static DateTime GetTime(DateTime date, DateTime time)
        {
            // Takes the day from one picker and the time of day from the other, keeping whole
            // seconds only, treats the result as local time and converts it to UTC. For example,
            // the 5th at 14:30:15 in a UTC+3 zone gives 11:30:15 UTC on the 5th.
            return
                new DateTime(
                    date.Year, date.Month, date.Day,
                    time.Hour, time.Minute, time.Second, DateTimeKind.Local).ToUniversalTime();
        }

        /// <summary>
        /// Инициализация содержимого контролов
        /// </summary>
        private void InitControls()
        {
            m_isPrintHeader.Checked = m_fileExportOptions.PrintHeaderOnPages;
            m_coloringEventsCheckBox.Checked = m_fileExportOptions.IsColoringEvents;
            m_printingColumns.Initialize(m_fileExportOptions.ColumnsSettings, new ColumnSettingsEditorControlContext() { CreationMode = CreationModes.Exporting });

            // A FetchingType outside the four cases leaves whichever radio button is already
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

            // Setting Value throws ArgumentOutOfRangeException for a count outside 0 to 1000000.
            m_udLastCount.Value = m_selectionSettings.LastCount;
            // Each date picker and its time picker get the same local time, and each shows only
            // its own part.
            m_tpFirstDate.Value = m_selectionSettings.StartTime.ToLocalTime();
            m_tpFirstTime.Value = m_selectionSettings.StartTime.ToLocalTime();
            m_tpSecondDate.Value = m_selectionSettings.EndTime.ToLocalTime();
            m_tpSecondTime.Value = m_selectionSettings.EndTime.ToLocalTime();

            m_folderEdit.Text = m_fileExportOptions.ExportFolder;
            m_nameTemplateEdit.Text = m_fileExportOptions.FileNameTemplate;

            // Every load starts with opening the folder turned off, overriding the checked state
            // set in the designer.
            OpenFolderAfterExportCheckBox.Checked = false;

            // Needed because checking a radio button that is already checked raises no
            // CheckedChanged.
            UpdateUI();
        }

        /// <summary>
        /// Обновляет пользовательский интерфейс
        /// </summary>
        private void UpdateUI()
        {
            // Only Last enables the count, and only the time interval mode enables the four
            // pickers. All and VisibleInWindow disable all of them.
            m_udLastCount.Enabled = m_rbLast.Checked;
            m_tpFirstDate.Enabled = m_rbDate.Checked;
            m_tpFirstTime.Enabled = m_rbDate.Checked;
            m_tpSecondDate.Enabled = m_rbDate.Checked;
            m_tpSecondTime.Enabled = m_rbDate.Checked;
        }

        #endregion

        /// <summary>
        /// Вызывается при щелчке по надписи label4
        /// </summary>
        private void label4_Click(object sender, EventArgs e)
        {

        }
    }
}
