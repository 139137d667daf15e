/*
 * Compares the stored history of one history settings group over a local-time range with either a
 * reserve storage or another settings group, and can export the differing sources. All group
 * lookups, reading, comparing and exporting go through the CheckHistoryHelper passed to the
 * constructor. The constructor fills the group lists and defaults. The combo handlers keep
 * m_selectedGroupId, m_storageType and the other group's id and type in step, and the path box
 * handler keeps the last accepted reserve path. On Check, GetSettings turns the pickers and radio
 * buttons into a GetDataSettings, and the helper compares under a LongProcessUI2. The result text
 * and per-source differences fill the result box, and any differences are exported as CSV or Excel
 * into the chosen output folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
    /// <summary>
    /// Dialog that compares a settings group's stored history with a reserve storage or with
    /// another group over a date range, lists the differing sources and can export them.
    /// </summary>
    public class CheckHistorySettingsGroupDialog : Form
    {
        public bool IsTrendReservation { get; set; }

        /// <summary>
        /// Per-source differences from the last comparison. Each Check click replaces it through
        /// the helper's out parameter, and its Count decides whether an export runs and whether the
        /// helper's message goes to a message box.
        /// </summary>
        private List<CheckedValue> m_checkResults = new List<CheckedValue>();
        /// <summary>
        /// Storage type of the current group, taken from the helper. It decides which dialog the
        /// browse button opens and whether CheckPath applies the single-file name and extension
        /// rules.
        /// </summary>
        private TrendStorageTypes m_storageType;
        /// <summary>
        /// Last path that passed validation or was picked in the browse dialog; empty until then.
        /// </summary>
        private string m_reserveStoragePath = string.Empty;

        /// <summary>
        /// Source of group names, ids, storage types, sources, comparisons and exports. The
        /// selection handler uses it, so it must be assigned before the first SelectedIndex change.
        /// </summary>
        private readonly CheckHistoryHelper m_helper;

        /// <summary>
        /// Id of the group in the current-group combo. The comparison runs for this group, and
        /// ReloadAnotherGroupList leaves this group out of the other-group list.
        /// </summary>
        private Guid m_selectedGroupId;
        /// <summary>
        /// Group compared against in group mode. It is Guid.Empty until the other-group combo first
        /// selects an item, and it keeps its old value when that list comes out empty.
        /// </summary>
        private Guid m_anotherGroupId;
        /// <summary>
        /// Storage type of the other group, fetched together with m_anotherGroupId.
        /// </summary>
        private TrendStorageTypes m_anotherGroupStorageType;

        /// <summary>
        /// Also the prefix of every exported file name.
        /// </summary>
        private const string HelpTopicId = @"CheckHistory";

        /// <summary>
        /// Owns the error provider and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private DateTimePicker m_startTimePicker;
        private Label m_startLabel;
        private DateTimePicker m_startDatePicker;
        private Label m_endLabel;
        private DateTimePicker m_endDatePicker;
        private DateTimePicker m_endTimePicker;
        private ComboBox m_currentSettingsGroupNameComboBox;
        private Label label1;
        /// <summary>
        /// Its Checked state goes straight into GetDataSettings as the fourth argument.
        /// </summary>
        private CheckBox m_BoundsCheckBox;
        private TextBox m_resultTextBox;
        private Button CheckButton;
        private RadioButton m_useProjectReserveStorageRadioBtn;
        private TextBox m_reserveStoragePathTextBox;
        private RadioButton m_browseStorageRadioBtn;
        private Button m_browseReserveStorageBtn;
        /// <summary>
        /// Output folder for exports. It starts as the project folder and is checked with
        /// PathUtilities.CheckPath before each export.
        /// </summary>
        private TextBox m_resultPathTextBox;
        private Button m_resultPathButton;
        private Label label3;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private ErrorProvider m_errorProvider;
        /// <summary>
        /// Checked by default. After a successful export it makes the exported file open.
        /// </summary>
        private CheckBox OpenFolderAfterExportCheckBox;
        private Label m_bottomLabel;
        private Button m_helpButton;
        private Button m_cancelButton;
        private Label label2;
        /// <summary>
        /// Export format. The constructor's item order maps index 0 to CSV and index 1 to Excel.
        /// </summary>
        private ComboBox m_cbOutputFormat;
        /// <summary>
        /// One of three radio buttons in groupBox2, with the project-reserve and browse radios;
        /// choosing it switches the Check button to a group-to-group comparison.
        /// </summary>
        private RadioButton m_anotherGroupRadioButton;
        private Label label4;
        private ComboBox m_anotherGroupComboBox;

        public CheckHistorySettingsGroupDialog(CheckHistoryHelper helper)
        {
            // Runs first because it creates every control and wires the event handlers that the
            // selection below relies on.
            InitializeComponent();
            // Assigned before SelectedIndex is set, because the selection handler calls m_helper.
            m_helper = helper;   
            IsTrendReservation = true;

            // Names keep the helper's order, and the first name becomes the default current group.
            foreach (string settingsGroupName in helper.GetHistorySettingsGroupsName())
            {
                m_currentSettingsGroupNameComboBox.Items.Add(settingsGroupName);
            }

            // With a single group there is nothing to compare against, so the group comparison
            // controls are hidden.
            if (m_currentSettingsGroupNameComboBox.Items.Count == 1)
            {
                m_anotherGroupComboBox.Enabled = false;
                m_anotherGroupComboBox.Visible = false;
                m_anotherGroupRadioButton.Visible = false;
                label4.Visible = false;
            }
            // Throws if the helper returned no groups. Setting the index raises
            // SelectedValueChanged, whose handler sets m_selectedGroupId, m_storageType and
            // refills the other-group list; m_storageType is set nowhere else.
            m_currentSettingsGroupNameComboBox.SelectedIndex = 0;
            // Stores the same id the selection handler has just set, looked up again from the
            // selected name.
            m_selectedGroupId = m_helper.GetSettingsGroupId((string)m_currentSettingsGroupNameComboBox.SelectedItem);

            // The start defaults to one day back. With the start time below at 00:00:00, the range
            // begins at yesterday's midnight.
            m_startDatePicker.Value = DateTime.Now.AddDays(-1);
            // Only the time of day is used here, because GetSettings reads just hour, minute and
            // second from the time pickers. The date part is ignored.
            m_startTimePicker.Value = new DateTime(DateTime.Now.Year, 1, 1);
            m_endDatePicker.Value = DateTime.Now;
            m_endTimePicker.Value = new DateTime(DateTime.Now.Year, 1, 1, 23, 59, 59, 999);

            // Only the reserve-mode controls are affected. The single-group hiding above covers
            // just the group-comparison controls.
            SetVisibleStatusForReserve(true);
            
            // Enables the path controls for browse mode and disables the other-group combo. The
            // radio handlers keep them in step after this.
            m_reserveStoragePathTextBox.Enabled = true;
            m_browseReserveStorageBtn.Enabled = true;            
            m_anotherGroupComboBox.Enabled = false;
            // The designer also marks the group-comparison radio as checked. Checking this one
            // afterwards clears it, so browsing is the starting mode.
            m_browseStorageRadioBtn.Checked = true;

            // The order of these two items sets the format index that CheckButtonClick tests: 0 is
            // CSV, 1 is Excel.
            m_cbOutputFormat.Items.Add(Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryCsvFile);
            m_cbOutputFormat.Items.Add(Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryXlsFile);
            // DropDownList style keeps the choice to these two items, so SelectedIndex stays 0 or
            // 1.
            m_cbOutputFormat.SelectedIndex = 0;

            // The default output folder is the directory of the open project file.
            var projectFolder = GetProjectFolder();
            m_resultPathTextBox.Text = projectFolder;

            // The selection handler has already refilled this list. Calling it again rebuilds the
            // same list and selects its first item again.
            ReloadAnotherGroupList();
        }

        private string GetProjectFolder()
        {
            // Path.GetDirectoryName returns null for a null name or a root path, which would leave
            // the output box empty.
            return Path.GetDirectoryName(Ralvatix.ObjectModel.ProjectManaging.Project.Instance.FileName);
        }

        /// <summary>
        /// Shows or hides the four reserve-mode controls together. The constructor only calls it
        /// with true.
        /// </summary>
        private void SetVisibleStatusForReserve(bool status)
        {
            m_browseStorageRadioBtn.Visible = status;
            m_useProjectReserveStorageRadioBtn.Visible = status;
            m_reserveStoragePathTextBox.Visible = status;
            m_browseReserveStorageBtn.Visible = status;
        }

        /// <summary>
        /// Snapshot of the dialog state for one comparison, read by CheckButtonClick once per
        /// click. Its mode value decides whether the reserve branch runs.
        /// </summary>
        public GetDataSettings GetSettings()
        {
            // Stays empty and is passed as the id argument of GetDataSettings.
            var id = string.Empty;
            
            // The date comes from the date picker and the time of day from the time picker.
            // Seconds are the finest unit, so the 23:59:59.999 default end becomes 23:59:59.000.
            // With the defaults the range runs from yesterday 00:00:00 to today 23:59:59, local
            // time.
            var startTime = new DateTime(m_startDatePicker.Value.Year,
                                         m_startDatePicker.Value.Month,
                                         m_startDatePicker.Value.Day,
                                         m_startTimePicker.Value.Hour,
                                         m_startTimePicker.Value.Minute,
                                         m_startTimePicker.Value.Second,
                                         DateTimeKind.Local);

            // Built the same way as the start, from date-picker day and time-picker clock.
            var endTime = new DateTime(m_endDatePicker.Value.Year,
                                       m_endDatePicker.Value.Month,
                                       m_endDatePicker.Value.Day,
                                       m_endTimePicker.Value.Hour,
                                       m_endTimePicker.Value.Minute,
                                       m_endTimePicker.Value.Second,
                                       DateTimeKind.Local);

            // The last accepted path is carried in every mode, so ProjectReserve and group mode
            // also pass it along.
            var storagePath = string.Empty;
            if (!(string.IsNullOrEmpty(m_reserveStoragePath)))
            {
                storagePath = m_reserveStoragePath;
            }

            // NoReserve is the default and also marks group mode. CheckButtonClick tells them
            // apart by the group radio, not by this value.
            UseReserveStorage useReserveStorageType = UseReserveStorage.NoReserve;
            if (m_browseStorageRadioBtn.Checked)
            {
                if (!string.IsNullOrEmpty(m_reserveStoragePath))
                {
                    storagePath = m_reserveStoragePath;
                    useReserveStorageType = UseReserveStorage.AnotherReserve;
                }
                else
                {
                    // Browsing with no accepted path yields Off. CheckButtonClick then runs no
                    // comparison and only prints the elapsed time.
                    useReserveStorageType = UseReserveStorage.NoReserve;
                }
            }
            // These checks run in this order so a later one overrides an earlier one. The three
            // radio buttons share groupBox2, so at most one is checked: another-group gives Off,
            // project reserve gives AlwaysUse, and SpecifiedPath comes only from browsing with an
            // accepted path.
            if (m_anotherGroupRadioButton.Checked)
            {
                useReserveStorageType = UseReserveStorage.NoReserve;
            }
            // Project reserve is chosen by the radio alone and needs no accepted path.
            if (m_useProjectReserveStorageRadioBtn.Checked)
            {
                useReserveStorageType = UseReserveStorage.ProjectReserve;
            }

            // Arguments in order: start, end, 0, bounds flag, true, empty id, reserve mode,
            // storage path.
            return new GetDataSettings(startTime, endTime, 0, m_BoundsCheckBox.Checked, true, id, useReserveStorageType, storagePath);
        }

        /// <summary>
        /// Returns false with a user-facing message in error; on success error is empty.
        /// </summary>
        private bool CheckPath(string reserveStoragePath, out string error)
        {
            // Starts empty so a passing path returns with no message.
            error = string.Empty;
            // The general path check runs first, for every storage type, and its failure always
            // gives InvalidPath.
            if (!PathUtilities.CheckPath(reserveStoragePath))
            {
                error = Ralvatix.ObjectModel.HistoricalService.Resources.Strings.InvalidPath;
                return false;
            }

            if (m_storageType == TrendStorageTypes.CompoundStorage)
            {
                // The inner GetFileName strips the folder first. For example, a path ending in
                // "\.history" gives "" here, so it is rejected with FileNameIsEmpty before the
                // extension test.
                if (string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(Path.GetFileName(reserveStoragePath))))
                {
                    error = Ralvatix.ObjectModel.HistoricalService.Resources.Strings.FileNameIsEmpty;
                    return false;
                }

                // The comparison is exact and case-sensitive, so "data.HISTORY" is rejected while
                // "data.history" passes. Only a single-file storage gets the name and extension
                // checks; other types need only pass PathUtilities.CheckPath.
                if (Path.GetExtension(reserveStoragePath) != ".history")
                {
                    error = Ralvatix.ObjectModel.HistoricalService.Resources.Strings.FileEventsExtenstionIsInvalid;
                    return false;
                }
            }
            // FileStorage and any other type reach this after only the general path check.
            return true;
        }

        /// <summary>
        /// Writes the CSV under a progress window, reports the outcome and, if asked, opens the
        /// file. Any exception is caught here and reported.
        /// </summary>
        private void ExportCsv(string folderPath, string settingsGroupName, string intervalString,
                               string firstSourceColumnHeader, string secondSourceColumnHeader)
        {
            try
            {
                // The name is the help topic id, group name, interval and an export stamp without
                // a year. For example, group "A" gives "CheckHistoryA_S..._E..._dd_MM_HH_mm.csv".
                // Two exports of the same group and interval within one minute get the same name.
                var filePath = PathUtilities.Combine(folderPath, HelpTopicId + settingsGroupName + "_" + intervalString + "_" + 
                    $"{DateTime.Now:dd_MM_HH_mm}" + ".csv");
                // These locals are set inside the lambda and read only after the using block has
                // ended.
                var res = false;
                var totalCount = 0;
                using (var ui = new LongProcessUI2(Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistorySaveResults,
                    () =>
                    {
                        // The helper writes the file itself and reports the exported row count
                        // through totalCount.
                        res = m_helper.ExportResultsToCsv(filePath, firstSourceColumnHeader, secondSourceColumnHeader, out totalCount);
                    }))
                {
                    ui.Execute();
                }
                
                // When no rows are exported, no message is shown at all. An exception here is
                // logged and reported to the user.
                if (totalCount > 0)
                {
                    MessageBox.Show(res
                                        ? Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryCompleteProcessAndSave
                                        : Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryNotSuccess,
                                    Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistory);

                    // The success flag and the checkbox must both hold before the file is opened.
                    if (res && OpenFolderAfterExportCheckBox.Checked)
                    {
                        // Opens the exported file itself through its shell association.
                        Process.Start(filePath);
                    }
                }
            }
            catch (Exception e)
            {
                // The exception goes to the log before the generic failure message is shown.
                Log.TraceError(HistoricalServiceLog.Trace, e, null);
                MessageBox.Show(Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryNotSuccess,
                                Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistory);
            }
        }

        /// <summary>
        /// Same flow as ExportCsv with an .xls file. The message shown depends on both res and
        /// totalCount.
        /// </summary>
        private void ExportToExcel(string folderPath, string settingsGroupName, string intervalString,
                              string firstSourceColumnHeader, string secondSourceColumnHeader)
        {
            // Uses the same name scheme as ExportCsv with the .xls extension, so a CSV and an
            // Excel export of the same run differ only by extension.
            var filePath = PathUtilities.Combine(folderPath, HelpTopicId + settingsGroupName + "_" + intervalString + "_" +
                $"{DateTime.Now:dd_MM_HH_mm}" + ".xls");
            var res = false;
            var totalCount = 0;
            using (var ui = new LongProcessUI2(Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistorySaveResults, () =>
            {
                res = m_helper.ExportExcelResults(filePath, firstSourceColumnHeader, secondSourceColumnHeader, out totalCount);
            }))
            {
                ui.Execute();
            }
            
            // Only a false result with a count of -1 shows the Excel-not-installed text. A false
            // result with any other nonzero count shows nothing. Unlike in ExportCsv, exceptions
            // are not caught here and reach CheckButtonClick.
            if (!res && totalCount == -1)
            {
                MessageBox.Show(Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryNotSuccessExcelNotInstalled);
            }

            // A false result with zero rows gets the generic failure text.
            if (!res && totalCount == 0)
            {
                MessageBox.Show(Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryNotSuccess);
            }

            // Success shows its message whatever the row count.
            if (res)
            {
                MessageBox.Show(Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryCompleteProcessAndSave,
                    Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistory);
            }

            if (res && OpenFolderAfterExportCheckBox.Checked)
            {                
                // Opens the exported file through its shell association, as in ExportCsv.
                Process.Start(filePath);
            }
        }

        private void AnotherGroupComboBoxOnSelectedValueChanged(object sender, EventArgs eventArgs)
        {
            // Items are strings, so the cast holds for any selection; no selection gives null.
            var choosedTrendGroup = (string)m_anotherGroupComboBox.SelectedItem;
            // A cleared selection gives null here. The guard keeps the last chosen group id and
            // storage type.
            if (!string.IsNullOrEmpty(choosedTrendGroup))
            {
                // The id and storage type come from the helper by group name, so each selection
                // means two lookups.
                var anotherGroupId = m_helper.GetSettingsGroupId(choosedTrendGroup);
                m_anotherGroupId = anotherGroupId;
                m_anotherGroupStorageType = m_helper.GetSourceTrendStorageType(anotherGroupId);
            }
        }

        /// <summary>
        /// Switches between group mode and the path controls. It fires both when the group radio
        /// becomes checked and when it is unchecked.
        /// </summary>
        private void AnotherStorageRadioBtnCheckedChanged(object sender, EventArgs eventArgs)
        {
            // In group mode the path box is read-only and disabled and the group combo is enabled;
            // leaving group mode reverses all four.
            var readOnly = m_anotherGroupRadioButton.Checked;
            m_reserveStoragePathTextBox.ReadOnly = readOnly;
            m_reserveStoragePathTextBox.Enabled = !readOnly;
            m_browseReserveStorageBtn.Enabled = !readOnly;
            m_anotherGroupComboBox.Enabled = readOnly;
        }
        
        /// <summary>
        /// Handles a change of current group. It is the only writer of m_storageType, and it
        /// rebuilds the other-group list.
        /// </summary>
        private void CurrentSettingsGroupNameComboBoxOnSelectedValueChanged(object sender, EventArgs eventArgs)
        {
            var choosedTrendGroup = (string)m_currentSettingsGroupNameComboBox.SelectedItem;
            var settingsGroupId = m_helper.GetSettingsGroupId(choosedTrendGroup);

            m_selectedGroupId = settingsGroupId;
                            
            // An already accepted reserve path is not checked again against the new storage type.
            m_storageType = m_helper.GetSourceTrendStorageType(settingsGroupId);
            // Rebuilds the other-group list so it leaves out the newly chosen group.
            ReloadAnotherGroupList();
        }

        /// <summary>
        /// Fills the other-group combo with every group except the current one and selects the
        /// first, which updates m_anotherGroupId.
        /// </summary>
        private void ReloadAnotherGroupList()
        {
            // The current group is left out by id, so this list never contains it. Selecting index
            // 0 fires the other-group handler. With no other group the combo is disabled and
            // m_anotherGroupId keeps its previous value.
            m_anotherGroupComboBox.Items.Clear();
            // Enabled before filling, whatever the mode. It is disabled again below only when the
            // list is empty.
            m_anotherGroupComboBox.Enabled = true;
            foreach (string settingsGroupName in m_helper.GetHistorySettingsGroupsName())
            {
                // Groups are compared by id, not by name, and every name costs one id lookup.
                if (!(m_helper.GetSettingsGroupId(settingsGroupName).Equals(m_selectedGroupId)))
                {
                    m_anotherGroupComboBox.Items.Add(settingsGroupName);
                }
            }

            if (m_anotherGroupComboBox.Items.Count > 0)
            {   
                m_anotherGroupComboBox.SelectedIndex = 0;
            }
            else
            {
                m_anotherGroupComboBox.Enabled = false;
            }
        }

        /// <summary>
        /// Lets the user pick the export folder. Only an OK result changes the output box.
        /// </summary>
        private void ResultPathButtonClick(object sender, EventArgs e)
        {
            var path = m_resultPathTextBox.Text;
            // SelectedPath is not set from the current text, so the dialog does not open at the
            // current folder.
            using (var dlg = new FolderBrowserDialog())
            {
                dlg.Description = Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryResultsBrowseFolder;
                dlg.ShowNewFolderButton = true;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    path = dlg.SelectedPath;
                }
            }
            // Cancelling the folder dialog keeps the current output folder.
            m_resultPathTextBox.Text = path;
        }

        private void HelpButtonClick(object sender, EventArgs e)
        {
            // The help topic id doubles as the export file name prefix.
            HelpUtilities.ShowTopic(this, HelpTopicId);
        }

        /// <summary>
        /// Checks the reserve path on every edit and accepts it only when both checks pass.
        /// </summary>
        private void ReserveStoragePathTextBoxTextChanged(object sender, EventArgs e)
        {
            // Clears earlier icons first, so a previous error never lingers once the text changes.
            m_errorProvider.Clear();
            var error = string.Empty;
            var path = m_reserveStoragePathTextBox.Text;
            // On rejected text the previous accepted path stays in m_reserveStoragePath. An error
            // icon appears only when CheckPath rejects the path: if IsValidPath fails, error stays
            // empty, and SetError with an empty string shows no icon.
            if ((PathUtilities.IsValidPath(path)) && CheckPath(path, out error))
            {
                m_reserveStoragePath = m_reserveStoragePathTextBox.Text;
            }
            else
            {
                m_errorProvider.SetError(m_reserveStoragePathTextBox, error);
                // A negative padding draws the icon over the text box edge instead of beside it.
                m_errorProvider.SetIconPadding(m_reserveStoragePathTextBox, -10);
            }
        }

        /// <summary>
        /// Enables the path box and browse button only while browse mode is checked.
        /// </summary>
        private void BrowseStorageRadioBtnCheckedChanged(object sender, EventArgs e)
        {
            // m_useProjectReserveStorageRadioBtn has no handler of its own. Checking it clears
            // this radio, so this handler also disables the path box and browse button for that
            // choice.
            var status = m_browseStorageRadioBtn.Checked;
            m_reserveStoragePathTextBox.ReadOnly = !status;
            m_reserveStoragePathTextBox.Enabled = status;
            m_browseReserveStorageBtn.Enabled = status;
        }

        /// <summary>
        /// Opens a file or folder picker based on the current group's storage type, then stores the
        /// pick.
        /// </summary>
        private void BrowseReserveStorageBtnClick(object sender, EventArgs e)
        {
            // A CompoundStorage group keeps a single .history file, so a file is picked.
            if (m_storageType == TrendStorageTypes.CompoundStorage)
            {
                using (OpenFileDialog fileDlg = new OpenFileDialog())
                {
                    // CheckFileExists is off so a file that does not exist yet can be named.
                    // AddExtension with DefaultExt appends ".history" when the name has no
                    // extension.
                    fileDlg.CheckFileExists = false;
                    fileDlg.DefaultExt = ".history";
                    fileDlg.Multiselect = false;
                    fileDlg.ValidateNames = true;
                    fileDlg.AddExtension = true;
                    fileDlg.CheckPathExists = true;
                    fileDlg.RestoreDirectory = false;
                    // The filter text comes from resources.
                    fileDlg.Filter = Ralvatix.ObjectModel.HistoricalService.Resources.Strings.HistoryFileFilter;

                    if (fileDlg.ShowDialog() == DialogResult.OK)
                    {
                        var path = fileDlg.FileName;
                        // Setting Text runs the TextChanged validation first. The next line then
                        // stores the picked path whatever that validation decided.
                        m_reserveStoragePathTextBox.Text = path;
                        m_reserveStoragePath = path;
                    }
                }
            }

            // Storage types other than StorageFile and StorageFiles open no dialog here.
            if (m_storageType == TrendStorageTypes.FileStorage)
            {
                // A FileStorage group keeps a folder, so a folder is picked. CheckPath then needs
                // only the general path check.
                using (FolderBrowserDialog folderDlg = new FolderBrowserDialog())
                {
                    folderDlg.ShowNewFolderButton = true;

                    if (folderDlg.ShowDialog() == DialogResult.OK)
                    {
                        var path = folderDlg.SelectedPath;
                        // As in the file branch, setting Text runs validation, and the next line
                        // stores the path regardless.
                        m_reserveStoragePathTextBox.Text = path;
                        m_reserveStoragePath = path; 
                    }
                }
            }
        }

        /// <summary>
        /// Runs the comparison for the chosen mode and fills the result box. It exports when there
        /// are differences and the output folder passes PathUtilities.CheckPath, then appends the
        /// elapsed time.
        /// </summary>
        private void CheckButtonClick(object sender, EventArgs e)
        {
            // Clears the box at the start so results never mix between runs.
            m_resultTextBox.Text = string.Empty;
            // Reset before each run; both comparison branches replace it through their out
            // parameter.
            m_checkResults = new List<CheckedValue>();
            // Started only inside a comparison branch, so the time line covers only that branch.
            var sw = new Stopwatch();
            // The group name is used in the export file name and in the first column header.
            var currentGroupName = (string) m_currentSettingsGroupNameComboBox.SelectedItem;
            // Read once so the interval string and the comparison use the same range.
            var settings = GetSettings();
            // Minutes are the finest unit here, so seconds of the range never appear in file
            // names. The default end of 23:59:59 gives an end part that ends in "_23_59".
            var intervalString = $"S{settings.StartDateTime:dd_MM_yyyy_HH_mm}" + 
                                 "_" + $"E{settings.EndDateTime:dd_MM_yyyy_HH_mm}";

            // Group mode is decided by the radio, not by settings, since GetSettings gives
            // NoReserve for it.
            if (m_anotherGroupRadioButton.Checked)
            {
                sw.Start();
                var pensMaster = m_helper.GetHistorySources(m_selectedGroupId);
                // With no sources in the current group, nothing is compared and a message box says
                // so.
                if (pensMaster.Count > 0)
                {   
                    // Only the current group must have sources; the other group's list may be
                    // empty.
                    var pensAnotherGroup = m_helper.GetHistorySources(m_anotherGroupId);
                    var resultString = string.Empty;
                    using (var ui = new LongProcessUI2(Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryGetHistoryData, () =>
                    {
                        // This overload compares two groups and writes resultString and
                        // m_checkResults from inside the lambda.
                        m_helper.GetHistoryAndValuesCompare(settings, pensMaster, pensAnotherGroup, m_selectedGroupId, m_anotherGroupId, out resultString,
                            out m_checkResults);
                    }))
                    {
                        ui.Execute();
                    }

                    m_resultTextBox.Text = resultString;
                    if (m_checkResults.Count > 0)
                    {
                        m_resultTextBox.Text += Environment.NewLine;
                        foreach (var res in m_checkResults)
                        {
                            // Each line holds the source path, the message, then the master and
                            // reserve counts, separated by spaces.
                            var str = res.Path + ": " + res.ResMessage + " " + res.MasterCount + " " + res.ReserveCount + Environment.NewLine;
                            m_resultTextBox.Text += str;
                        }
                        // Stopped before exporting, so export time is left out of the elapsed
                        // time.
                        sw.Stop();
                        var path = m_resultPathTextBox.Text;
                        // If the output folder fails the check, no export runs, and the
                        // differences remain only in the text box.
                        if (PathUtilities.CheckPath(path))
                        {
                            // The second header names the other group by its id, while the first
                            // uses the current combo text.
                            var settingsGroupName = m_helper.GetSettingsGroupName(m_anotherGroupId);

                            var firstSourceColumnHeader = string.Format(Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryGroupHeader, currentGroupName);
                            var secondSourceColumnHeader = string.Format(Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryGroupHeader, settingsGroupName);
                            // Both index checks are made, but the index is 0 or 1, so only one
                            // export runs.
                            if (m_cbOutputFormat.SelectedIndex == 0)
                            {
                                ExportCsv(path, currentGroupName, intervalString, firstSourceColumnHeader, secondSourceColumnHeader);
                            }
                            if (m_cbOutputFormat.SelectedIndex == 1)
                            {
                                ExportToExcel(path, currentGroupName, intervalString, firstSourceColumnHeader, secondSourceColumnHeader);
                            }
                        }
                    }
                    // Differences are listed only in the text box. A message with no differences
                    // is also shown in a message box.
                    if ((m_checkResults.Count == 0) && (!string.IsNullOrEmpty(resultString)))
                    {
                        // With no differences and an empty message, the stopwatch is never stopped
                        // here. The time line then reads it while it is still running.
                        sw.Stop();
                        MessageBox.Show(resultString, Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryGetHistoryData);
                    }
                }
                else
                {
                    MessageBox.Show(Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryNoPens, Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryGetHistoryData);
                }
            }
            else if (settings.UseReserveStorageType != UseReserveStorage.NoReserve)
            {
                sw.Start();
                var pensMaster = m_helper.GetHistorySources(m_selectedGroupId);
                if (pensMaster.Count > 0)
                {
                    string resultString = string.Empty;
                    using (var ui = new LongProcessUI2(Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryGetHistoryData, () =>
                    {
                        // This overload compares the group with the reserve storage described by
                        // settings.
                        m_helper.GetHistoryAndValuesCompare(settings, pensMaster, m_selectedGroupId, out resultString, out m_checkResults);
                    }))
                    {
                        ui.Execute();
                    }
                    m_resultTextBox.Text = resultString;
                    // Stopped right after the comparison, before any export or message box.
                    sw.Stop();
                    if (m_checkResults.Count > 0)
                    {   
                        var path = m_resultPathTextBox.Text;
                        if (PathUtilities.CheckPath(path))
                        {
                            if (m_cbOutputFormat.SelectedIndex == 0)
                            {
                                // The column headers come from fixed resource strings, not group
                                // names, because the second source is a storage.
                                ExportCsv(path, currentGroupName, intervalString, Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryMasterStoragePointsColumn,
                                          Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryReserveStoragePointsColumn);
                            }

                            if (m_cbOutputFormat.SelectedIndex == 1)
                            {
                                ExportToExcel(path, currentGroupName, intervalString, Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryMasterStoragePointsColumn,
                                          Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryReserveStoragePointsColumn);
                            }
                        }
                    }
                    if ((m_checkResults.Count == 0) && (!string.IsNullOrEmpty(resultString)))
                    {
                        MessageBox.Show(resultString, Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryGetHistoryData);
                    }
                }
                else
                {
                    MessageBox.Show(Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryNoPens, Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryGetHistoryData);
                }
            }

            // Hundredths come from milliseconds / 10, so 1 h 2 min 3.456 s prints "01:02:03.45".
            // Hours leaves out whole days. When no branch runs, the stopwatch never started and
            // the line shows 00:00:00.00.
            var time = $"{Ralvatix.ObjectModel.HistoricalService.Resources.Strings.CheckHistoryTime} {sw.Elapsed.Hours:00}:{sw.Elapsed.Minutes:00}:{sw.Elapsed.Seconds:00}." +
                       $"{(sw.Elapsed.Milliseconds / 10):00}";
            // The time goes after the results, even when no comparison ran.
            m_resultTextBox.Text += Environment.NewLine + time;
        }

        /// <summary>
        /// Wired to groupBox2.Enter and does nothing.
        /// </summary>
        private void groupBox2_Enter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disposes the components container, which owns the error provider, only on an explicit
        /// dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies the localized resources to each control, builds the two group boxes and wires
        /// every event handler. All three mode radios sit in groupBox2, so checking one clears the
        /// others.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CheckHistorySettingsGroupDialog));
            m_startTimePicker = new DateTimePicker();
            m_startLabel = new Label();
            m_startDatePicker = new DateTimePicker();
            m_endLabel = new Label();
            m_endDatePicker = new DateTimePicker();
            m_endTimePicker = new DateTimePicker();
            m_currentSettingsGroupNameComboBox = new ComboBox();
            label1 = new Label();
            m_BoundsCheckBox = new CheckBox();
            m_resultTextBox = new TextBox();
            CheckButton = new Button();
            m_useProjectReserveStorageRadioBtn = new RadioButton();
            m_reserveStoragePathTextBox = new TextBox();
            m_browseStorageRadioBtn = new RadioButton();
            m_browseReserveStorageBtn = new Button();
            m_resultPathTextBox = new TextBox();
            m_resultPathButton = new Button();
            label3 = new Label();
            groupBox1 = new GroupBox();
            label2 = new Label();
            m_cbOutputFormat = new ComboBox();
            OpenFolderAfterExportCheckBox = new CheckBox();
            groupBox2 = new GroupBox();
            label4 = new Label();
            m_anotherGroupComboBox = new ComboBox();
            m_anotherGroupRadioButton = new RadioButton();
            m_errorProvider = new ErrorProvider(components);
            m_bottomLabel = new Label();
            m_helpButton = new Button();
            m_cancelButton = new Button();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            ((ISupportInitialize)(m_errorProvider)).BeginInit();
            SuspendLayout();
            // 
            // m_startTimePicker
            // 
            resources.ApplyResources(m_startTimePicker, "m_startTimePicker");
            m_errorProvider.SetError(m_startTimePicker, resources.GetString("m_startTimePicker.Error"));
            m_startTimePicker.Format = DateTimePickerFormat.Time;
            m_errorProvider.SetIconAlignment(m_startTimePicker, ((ErrorIconAlignment)(resources.GetObject("m_startTimePicker.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_startTimePicker, ((int)(resources.GetObject("m_startTimePicker.IconPadding"))));
            m_startTimePicker.Name = "m_startTimePicker";
            m_startTimePicker.ShowUpDown = true;
            // 
            // m_startLabel
            // 
            resources.ApplyResources(m_startLabel, "m_startLabel");
            m_errorProvider.SetError(m_startLabel, resources.GetString("m_startLabel.Error"));
            m_errorProvider.SetIconAlignment(m_startLabel, ((ErrorIconAlignment)(resources.GetObject("m_startLabel.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_startLabel, ((int)(resources.GetObject("m_startLabel.IconPadding"))));
            m_startLabel.Name = "m_startLabel";
            // 
            // m_startDatePicker
            // 
            resources.ApplyResources(m_startDatePicker, "m_startDatePicker");
            m_errorProvider.SetError(m_startDatePicker, resources.GetString("m_startDatePicker.Error"));
            m_errorProvider.SetIconAlignment(m_startDatePicker, ((ErrorIconAlignment)(resources.GetObject("m_startDatePicker.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_startDatePicker, ((int)(resources.GetObject("m_startDatePicker.IconPadding"))));
            m_startDatePicker.Name = "m_startDatePicker";
            // 
            // m_endLabel
            // 
            resources.ApplyResources(m_endLabel, "m_endLabel");
            m_errorProvider.SetError(m_endLabel, resources.GetString("m_endLabel.Error"));
            m_errorProvider.SetIconAlignment(m_endLabel, ((ErrorIconAlignment)(resources.GetObject("m_endLabel.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_endLabel, ((int)(resources.GetObject("m_endLabel.IconPadding"))));
            m_endLabel.Name = "m_endLabel";
            // 
            // m_endDatePicker
            // 
            resources.ApplyResources(m_endDatePicker, "m_endDatePicker");
            m_errorProvider.SetError(m_endDatePicker, resources.GetString("m_endDatePicker.Error"));
            m_errorProvider.SetIconAlignment(m_endDatePicker, ((ErrorIconAlignment)(resources.GetObject("m_endDatePicker.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_endDatePicker, ((int)(resources.GetObject("m_endDatePicker.IconPadding"))));
            m_endDatePicker.Name = "m_endDatePicker";
            // 
            // m_endTimePicker
            // 
            resources.ApplyResources(m_endTimePicker, "m_endTimePicker");
            m_errorProvider.SetError(m_endTimePicker, resources.GetString("m_endTimePicker.Error"));
            m_endTimePicker.Format = DateTimePickerFormat.Time;
            m_errorProvider.SetIconAlignment(m_endTimePicker, ((ErrorIconAlignment)(resources.GetObject("m_endTimePicker.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_endTimePicker, ((int)(resources.GetObject("m_endTimePicker.IconPadding"))));
            m_endTimePicker.Name = "m_endTimePicker";
            m_endTimePicker.ShowUpDown = true;
            // 
            // m_currentSettingsGroupNameComboBox
            // 
            resources.ApplyResources(m_currentSettingsGroupNameComboBox, "m_currentSettingsGroupNameComboBox");
            m_errorProvider.SetError(m_currentSettingsGroupNameComboBox, resources.GetString("m_currentSettingsGroupNameComboBox.Error"));
            m_currentSettingsGroupNameComboBox.FormattingEnabled = true;
            m_errorProvider.SetIconAlignment(m_currentSettingsGroupNameComboBox, ((ErrorIconAlignment)(resources.GetObject("m_currentSettingsGroupNameComboBox.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_currentSettingsGroupNameComboBox, ((int)(resources.GetObject("m_currentSettingsGroupNameComboBox.IconPadding"))));
            m_currentSettingsGroupNameComboBox.Name = "m_currentSettingsGroupNameComboBox";
            m_currentSettingsGroupNameComboBox.SelectedValueChanged += new EventHandler(CurrentSettingsGroupNameComboBoxOnSelectedValueChanged);
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            m_errorProvider.SetError(label1, resources.GetString("label1.Error"));
            m_errorProvider.SetIconAlignment(label1, ((ErrorIconAlignment)(resources.GetObject("label1.IconAlignment"))));
            m_errorProvider.SetIconPadding(label1, ((int)(resources.GetObject("label1.IconPadding"))));
            label1.Name = "label1";
            // 
            // m_BoundsCheckBox
            // 
            resources.ApplyResources(m_BoundsCheckBox, "m_BoundsCheckBox");
            m_errorProvider.SetError(m_BoundsCheckBox, resources.GetString("m_BoundsCheckBox.Error"));
            m_errorProvider.SetIconAlignment(m_BoundsCheckBox, ((ErrorIconAlignment)(resources.GetObject("m_BoundsCheckBox.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_BoundsCheckBox, ((int)(resources.GetObject("m_BoundsCheckBox.IconPadding"))));
            m_BoundsCheckBox.Name = "m_BoundsCheckBox";
            m_BoundsCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_resultTextBox
            // 
            resources.ApplyResources(m_resultTextBox, "m_resultTextBox");
            m_errorProvider.SetError(m_resultTextBox, resources.GetString("m_resultTextBox.Error"));
            m_errorProvider.SetIconAlignment(m_resultTextBox, ((ErrorIconAlignment)(resources.GetObject("m_resultTextBox.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_resultTextBox, ((int)(resources.GetObject("m_resultTextBox.IconPadding"))));
            m_resultTextBox.Name = "m_resultTextBox";
            m_resultTextBox.ReadOnly = true;
            // 
            // CheckButton
            // 
            resources.ApplyResources(CheckButton, "CheckButton");
            m_errorProvider.SetError(CheckButton, resources.GetString("CheckButton.Error"));
            m_errorProvider.SetIconAlignment(CheckButton, ((ErrorIconAlignment)(resources.GetObject("CheckButton.IconAlignment"))));
            m_errorProvider.SetIconPadding(CheckButton, ((int)(resources.GetObject("CheckButton.IconPadding"))));
            CheckButton.Name = "CheckButton";
            CheckButton.UseVisualStyleBackColor = true;
            CheckButton.Click += new EventHandler(CheckButtonClick);
            // 
            // m_useProjectReserveStorageRadioBtn
            // 
            resources.ApplyResources(m_useProjectReserveStorageRadioBtn, "m_useProjectReserveStorageRadioBtn");
            m_errorProvider.SetError(m_useProjectReserveStorageRadioBtn, resources.GetString("m_useProjectReserveStorageRadioBtn.Error"));
            m_errorProvider.SetIconAlignment(m_useProjectReserveStorageRadioBtn, ((ErrorIconAlignment)(resources.GetObject("m_useProjectReserveStorageRadioBtn.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_useProjectReserveStorageRadioBtn, ((int)(resources.GetObject("m_useProjectReserveStorageRadioBtn.IconPadding"))));
            m_useProjectReserveStorageRadioBtn.Name = "m_useProjectReserveStorageRadioBtn";
            m_useProjectReserveStorageRadioBtn.UseVisualStyleBackColor = true;
            // 
            // m_reserveStoragePathTextBox
            // 
            resources.ApplyResources(m_reserveStoragePathTextBox, "m_reserveStoragePathTextBox");
            m_reserveStoragePathTextBox.BackColor = SystemColors.Window;
            m_errorProvider.SetError(m_reserveStoragePathTextBox, resources.GetString("m_reserveStoragePathTextBox.Error"));
            m_errorProvider.SetIconAlignment(m_reserveStoragePathTextBox, ((ErrorIconAlignment)(resources.GetObject("m_reserveStoragePathTextBox.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_reserveStoragePathTextBox, ((int)(resources.GetObject("m_reserveStoragePathTextBox.IconPadding"))));
            m_reserveStoragePathTextBox.Name = "m_reserveStoragePathTextBox";
            m_reserveStoragePathTextBox.TabStop = false;
            m_reserveStoragePathTextBox.TextChanged += new EventHandler(ReserveStoragePathTextBoxTextChanged);
            // 
            // m_browseStorageRadioBtn
            // 
            resources.ApplyResources(m_browseStorageRadioBtn, "m_browseStorageRadioBtn");
            m_browseStorageRadioBtn.Checked = true;
            m_errorProvider.SetError(m_browseStorageRadioBtn, resources.GetString("m_browseStorageRadioBtn.Error"));
            m_errorProvider.SetIconAlignment(m_browseStorageRadioBtn, ((ErrorIconAlignment)(resources.GetObject("m_browseStorageRadioBtn.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_browseStorageRadioBtn, ((int)(resources.GetObject("m_browseStorageRadioBtn.IconPadding"))));
            m_browseStorageRadioBtn.Name = "m_browseStorageRadioBtn";
            m_browseStorageRadioBtn.TabStop = true;
            m_browseStorageRadioBtn.UseVisualStyleBackColor = true;
            m_browseStorageRadioBtn.CheckedChanged += new EventHandler(BrowseStorageRadioBtnCheckedChanged);
            // 
            // m_browseReserveStorageBtn
            // 
            resources.ApplyResources(m_browseReserveStorageBtn, "m_browseReserveStorageBtn");
            m_errorProvider.SetError(m_browseReserveStorageBtn, resources.GetString("m_browseReserveStorageBtn.Error"));
            m_errorProvider.SetIconAlignment(m_browseReserveStorageBtn, ((ErrorIconAlignment)(resources.GetObject("m_browseReserveStorageBtn.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_browseReserveStorageBtn, ((int)(resources.GetObject("m_browseReserveStorageBtn.IconPadding"))));
            m_browseReserveStorageBtn.Name = "m_browseReserveStorageBtn";
            m_browseReserveStorageBtn.UseVisualStyleBackColor = true;
            m_browseReserveStorageBtn.Click += new EventHandler(BrowseReserveStorageBtnClick);
            // 
            // m_resultPathTextBox
            // 
            resources.ApplyResources(m_resultPathTextBox, "m_resultPathTextBox");
            m_resultPathTextBox.BackColor = SystemColors.Window;
            m_errorProvider.SetError(m_resultPathTextBox, resources.GetString("m_resultPathTextBox.Error"));
            m_errorProvider.SetIconAlignment(m_resultPathTextBox, ((ErrorIconAlignment)(resources.GetObject("m_resultPathTextBox.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_resultPathTextBox, ((int)(resources.GetObject("m_resultPathTextBox.IconPadding"))));
            m_resultPathTextBox.Name = "m_resultPathTextBox";
            m_resultPathTextBox.TabStop = false;
            // 
            // m_resultPathButton
            // 
            resources.ApplyResources(m_resultPathButton, "m_resultPathButton");
            m_errorProvider.SetError(m_resultPathButton, resources.GetString("m_resultPathButton.Error"));
            m_errorProvider.SetIconAlignment(m_resultPathButton, ((ErrorIconAlignment)(resources.GetObject("m_resultPathButton.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_resultPathButton, ((int)(resources.GetObject("m_resultPathButton.IconPadding"))));
            m_resultPathButton.Name = "m_resultPathButton";
            m_resultPathButton.UseVisualStyleBackColor = true;
            m_resultPathButton.Click += new EventHandler(ResultPathButtonClick);
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            m_errorProvider.SetError(label3, resources.GetString("label3.Error"));
            m_errorProvider.SetIconAlignment(label3, ((ErrorIconAlignment)(resources.GetObject("label3.IconAlignment"))));
            m_errorProvider.SetIconPadding(label3, ((int)(resources.GetObject("label3.IconPadding"))));
            label3.Name = "label3";
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(m_cbOutputFormat);
            groupBox1.Controls.Add(OpenFolderAfterExportCheckBox);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(m_resultPathButton);
            groupBox1.Controls.Add(m_resultPathTextBox);
            groupBox1.Controls.Add(m_resultTextBox);
            m_errorProvider.SetError(groupBox1, resources.GetString("groupBox1.Error"));
            m_errorProvider.SetIconAlignment(groupBox1, ((ErrorIconAlignment)(resources.GetObject("groupBox1.IconAlignment"))));
            m_errorProvider.SetIconPadding(groupBox1, ((int)(resources.GetObject("groupBox1.IconPadding"))));
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            m_errorProvider.SetError(label2, resources.GetString("label2.Error"));
            m_errorProvider.SetIconAlignment(label2, ((ErrorIconAlignment)(resources.GetObject("label2.IconAlignment"))));
            m_errorProvider.SetIconPadding(label2, ((int)(resources.GetObject("label2.IconPadding"))));
            label2.Name = "label2";
            // 
            // m_cbOutputFormat
            // 
            resources.ApplyResources(m_cbOutputFormat, "m_cbOutputFormat");
            m_cbOutputFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            m_errorProvider.SetError(m_cbOutputFormat, resources.GetString("m_cbOutputFormat.Error"));
            m_cbOutputFormat.FormattingEnabled = true;
            m_errorProvider.SetIconAlignment(m_cbOutputFormat, ((ErrorIconAlignment)(resources.GetObject("m_cbOutputFormat.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_cbOutputFormat, ((int)(resources.GetObject("m_cbOutputFormat.IconPadding"))));
            m_cbOutputFormat.Name = "m_cbOutputFormat";
            // 
            // OpenFolderAfterExportCheckBox
            // 
            resources.ApplyResources(OpenFolderAfterExportCheckBox, "OpenFolderAfterExportCheckBox");
            OpenFolderAfterExportCheckBox.Checked = true;
            OpenFolderAfterExportCheckBox.CheckState = CheckState.Checked;
            m_errorProvider.SetError(OpenFolderAfterExportCheckBox, resources.GetString("OpenFolderAfterExportCheckBox.Error"));
            m_errorProvider.SetIconAlignment(OpenFolderAfterExportCheckBox, ((ErrorIconAlignment)(resources.GetObject("OpenFolderAfterExportCheckBox.IconAlignment"))));
            m_errorProvider.SetIconPadding(OpenFolderAfterExportCheckBox, ((int)(resources.GetObject("OpenFolderAfterExportCheckBox.IconPadding"))));
            OpenFolderAfterExportCheckBox.Name = "OpenFolderAfterExportCheckBox";
            OpenFolderAfterExportCheckBox.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            resources.ApplyResources(groupBox2, "groupBox2");
            groupBox2.Controls.Add(label4);
            groupBox2.Controls.Add(m_anotherGroupComboBox);
            groupBox2.Controls.Add(m_anotherGroupRadioButton);
            groupBox2.Controls.Add(m_currentSettingsGroupNameComboBox);
            groupBox2.Controls.Add(m_startTimePicker);
            groupBox2.Controls.Add(m_useProjectReserveStorageRadioBtn);
            groupBox2.Controls.Add(m_startLabel);
            groupBox2.Controls.Add(m_reserveStoragePathTextBox);
            groupBox2.Controls.Add(m_startDatePicker);
            groupBox2.Controls.Add(m_browseStorageRadioBtn);
            groupBox2.Controls.Add(m_endLabel);
            groupBox2.Controls.Add(m_browseReserveStorageBtn);
            groupBox2.Controls.Add(m_endDatePicker);
            groupBox2.Controls.Add(m_endTimePicker);
            groupBox2.Controls.Add(label1);
            groupBox2.Controls.Add(m_BoundsCheckBox);
            m_errorProvider.SetError(groupBox2, resources.GetString("groupBox2.Error"));
            m_errorProvider.SetIconAlignment(groupBox2, ((ErrorIconAlignment)(resources.GetObject("groupBox2.IconAlignment"))));
            m_errorProvider.SetIconPadding(groupBox2, ((int)(resources.GetObject("groupBox2.IconPadding"))));
            groupBox2.Name = "groupBox2";
            groupBox2.TabStop = false;
            groupBox2.Enter += new EventHandler(groupBox2_Enter);
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            m_errorProvider.SetError(label4, resources.GetString("label4.Error"));
            m_errorProvider.SetIconAlignment(label4, ((ErrorIconAlignment)(resources.GetObject("label4.IconAlignment"))));
            m_errorProvider.SetIconPadding(label4, ((int)(resources.GetObject("label4.IconPadding"))));
            label4.Name = "label4";
            // 
            // m_anotherGroupComboBox
            // 
            resources.ApplyResources(m_anotherGroupComboBox, "m_anotherGroupComboBox");
            m_errorProvider.SetError(m_anotherGroupComboBox, resources.GetString("m_anotherGroupComboBox.Error"));
            m_anotherGroupComboBox.FormattingEnabled = true;
            m_errorProvider.SetIconAlignment(m_anotherGroupComboBox, ((ErrorIconAlignment)(resources.GetObject("m_anotherGroupComboBox.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_anotherGroupComboBox, ((int)(resources.GetObject("m_anotherGroupComboBox.IconPadding"))));
            m_anotherGroupComboBox.Name = "m_anotherGroupComboBox";
            m_anotherGroupComboBox.SelectedValueChanged += new EventHandler(AnotherGroupComboBoxOnSelectedValueChanged);
            // 
            // m_anotherGroupRadioButton
            // 
            resources.ApplyResources(m_anotherGroupRadioButton, "m_anotherGroupRadioButton");
            m_anotherGroupRadioButton.Checked = true;
            m_errorProvider.SetError(m_anotherGroupRadioButton, resources.GetString("m_anotherGroupRadioButton.Error"));
            m_errorProvider.SetIconAlignment(m_anotherGroupRadioButton, ((ErrorIconAlignment)(resources.GetObject("m_anotherGroupRadioButton.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_anotherGroupRadioButton, ((int)(resources.GetObject("m_anotherGroupRadioButton.IconPadding"))));
            m_anotherGroupRadioButton.Name = "m_anotherGroupRadioButton";
            m_anotherGroupRadioButton.TabStop = true;
            m_anotherGroupRadioButton.UseVisualStyleBackColor = true;
            m_anotherGroupRadioButton.CheckedChanged += new EventHandler(AnotherStorageRadioBtnCheckedChanged);
            // 
            // m_errorProvider
            // 
            m_errorProvider.ContainerControl = this;
            resources.ApplyResources(m_errorProvider, "m_errorProvider");
            // 
            // m_bottomLabel
            // 
            resources.ApplyResources(m_bottomLabel, "m_bottomLabel");
            m_bottomLabel.BorderStyle = BorderStyle.Fixed3D;
            m_errorProvider.SetError(m_bottomLabel, resources.GetString("m_bottomLabel.Error"));
            m_errorProvider.SetIconAlignment(m_bottomLabel, ((ErrorIconAlignment)(resources.GetObject("m_bottomLabel.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_bottomLabel, ((int)(resources.GetObject("m_bottomLabel.IconPadding"))));
            m_bottomLabel.Name = "m_bottomLabel";
            // 
            // m_helpButton
            // 
            resources.ApplyResources(m_helpButton, "m_helpButton");
            m_errorProvider.SetError(m_helpButton, resources.GetString("m_helpButton.Error"));
            m_errorProvider.SetIconAlignment(m_helpButton, ((ErrorIconAlignment)(resources.GetObject("m_helpButton.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_helpButton, ((int)(resources.GetObject("m_helpButton.IconPadding"))));
            m_helpButton.Name = "m_helpButton";
            m_helpButton.UseVisualStyleBackColor = true;
            m_helpButton.Click += new EventHandler(HelpButtonClick);
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(m_cancelButton, "m_cancelButton");
            m_cancelButton.DialogResult = DialogResult.Cancel;
            m_errorProvider.SetError(m_cancelButton, resources.GetString("m_cancelButton.Error"));
            m_errorProvider.SetIconAlignment(m_cancelButton, ((ErrorIconAlignment)(resources.GetObject("m_cancelButton.IconAlignment"))));
            m_errorProvider.SetIconPadding(m_cancelButton, ((int)(resources.GetObject("m_cancelButton.IconPadding"))));
            m_cancelButton.Name = "m_cancelButton";
            m_cancelButton.UseVisualStyleBackColor = true;
            // 
            // CheckHistorySettingsGroupDialog
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_bottomLabel);
            Controls.Add(m_helpButton);
            Controls.Add(CheckButton);
            Controls.Add(m_cancelButton);
            Controls.Add(groupBox2);
            Controls.Add(groupBox1);
            Name = "CheckHistorySettingsGroupDialog";
            ShowInTaskbar = false;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ((ISupportInitialize)(m_errorProvider)).EndInit();
            ResumeLayout(false);
        }
    }
}
