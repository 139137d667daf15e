/*
 * A property-sheet page that edits the global logging settings held by a
 * LogGlobalConfigurationItem, plus the level and profiling flag of each trace source from
 * Log.GetTraceSources. The constructor copies the current values into the controls, and every
 * later edit sets IsDirty through the change handlers. The host is expected to call Validate,
 * which reads the folder error recorded by LogFolderTextChanged and rechecks the size bounds,
 * before calling ApplyChanges. ApplyChanges writes the folder and size to the configuration,
 * pushes each grid row onto the matching TraceSource and saves its levels.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Logging
{
    /// <summary>
    /// Property Sheet form for LogGlobalConfigurationItem
    /// </summary>
    internal partial class LogGlobalConfigurationEditorControl : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
    {
        #region Private Fields

        /// <summary>
        /// Kept so ApplyChanges can update the same TraceSource objects whose names and levels fill
        /// the grid rows.
        /// </summary>
        private readonly TraceSource[] m_traceSources;
        private readonly LogGlobalConfigurationItem m_configuration;

        const string HelpTopicId = "Debug_parameters";
        #endregion

        #region ctor
        /// <summary>
        /// create property sheet editor form
        /// </summary>
        /// <param name="configuration">configuration</param>
        public LogGlobalConfigurationEditorControl(LogGlobalConfigurationItem configuration)
        {
            // Null configuration is rejected before any control is built.
            Constraints.ParameterNotNull(configuration, "configuration");

            InitializeComponent();

            m_configuration = configuration;

            // Assigning Text raises TextChanged, so the folder is validated and IsDirty set here;
            // the final IsDirty = false undoes the latter.
            m_logFolderText.Text = configuration.LogFileFolder;
            // Minimum and Maximum are set before Value because NumericUpDown rejects a Value
            // outside its range. A stored size under 10240 bytes gives less than 10 KB and would
            // fail here.
            m_maxLogFileSizeUpDown.Minimum = 10;
            m_maxLogFileSizeUpDown.Maximum = 102400; // == 100 M
            // Bytes are divided by 1024 as a decimal, e.g. 1048576 bytes shows as 1024 KB; a size
            // that is not a whole number of KB keeps a fraction here.
            m_maxLogFileSizeUpDown.Value = (decimal)configuration.MaxLogFileSize / 1024; //convert to KB, up to 100,000 = 100Mb

            // Level names are added to the combo column before any row is added, so each row's
            // level text is among the column's choices.
            foreach (var level in Utilities.SourceLevelStrings)
            {
                m_levelColumn.Items.Add(level);
            }

            m_traceSources = Log.GetTraceSources();
            foreach (var traceSource in m_traceSources)
            {
                // Cell order follows the designer's columns: name, level, profiling flag, then the
                // button text of the show-log column.
                m_traceSourcesGrid.Rows.Add(new object[]
                    {
                        traceSource.Name,
                        Utilities.GetLevelName(traceSource.Switch.Level),
                        traceSource.Switch.ShouldTrace(TraceEventType.Transfer),
                        "..."
                    });
            }

            // Resets the flag raised by the control assignments above, so a freshly opened page is
            // clean.
            IsDirty = false;
        }
        #endregion

        #region Implementation of IPropertySheet

        private string LogFileFolder => m_logFolderText.Text;

        private long MaxLogFileSize => (long)m_maxLogFileSizeUpDown.Value;

        /// <summary>
        /// Verify that values of fields are correct
        /// </summary>
        /// <param name="message"></param>
        /// <returns>true in case of success or false otherwise</returns>
        public bool Validate(out string message)
        {
            // LogFolderTextChanged stores the folder error in the error provider; a non-empty text
            // there means the last folder typed failed a check.
            message = m_errorProvider.GetError(m_logFolderText);
            if (!string.IsNullOrEmpty(message))
            {
                return false;
            }

            // Mirrors the up-down's 10..102400 KB range.
            if (MaxLogFileSize < 10 || MaxLogFileSize > 102400)
            {
                message = string.Format(Strings.ErrorMaxLogFileSizeValueMustInBounds, MaxLogFileSize, 10L, 102400L);
                return false;
            }
            message = string.Empty;
            return true;
        }

        /// <summary>
        /// apply changed values from property sheet fields into configuration
        /// </summary>
        public void ApplyChanges()
        {
            m_configuration.LogFileFolder = LogFileFolder;
            // KB back to bytes, e.g. 1024 KB becomes 1048576; a fractional KB value was already
            // truncated by the long cast in MaxLogFileSize.
            m_configuration.MaxLogFileSize = MaxLogFileSize * 1024; //convert to Bytes

            for (var i = 0; i < m_traceSourcesGrid.Rows.Count; i++)
            {
                var name = (string)m_traceSourcesGrid.Rows[i].Cells[0].Value;
                var level = Utilities.GetLevelValue((string)m_traceSourcesGrid.Rows[i].Cells[1].Value);
                // A checked profiling cell adds ActivityTracing, the counterpart of the
                // constructor's Transfer test.
                if ((bool)m_traceSourcesGrid.Rows[i].Cells[2].Value)
                {
                    level = level | SourceLevels.ActivityTracing;
                }
                // Rows are matched to sources by exact name; only the first match is updated, and
                // a row with no match changes nothing.
                foreach (var traceSource in m_traceSources)
                {
                    if (traceSource.Name.Equals(name))
                    {
                        traceSource.Switch.Level = level;

                        Log.SaveSourceLevels(traceSource, false);
                        break;
                    }
                }
            }
            // Called only after all trace sources have been updated and saved.
            m_configuration.ApplyChanges();
        }

        /// <summary>
        /// true - if changes have been made in the fields.
        /// </summary>
        public bool IsDirty { get; set; }
        #endregion

        #region Implementation of IHelpAvailable

        public bool IsHelpAvailable => true;

        public void ShowHelp()
        {
            HelpUtilities.ShowTopic(this, HelpTopicId);
        }
        #endregion

        #region Control Event Handlers
        private void OnSendInformationToSuppot(object sender, EventArgs e)
        {
            TechnicalSupportUtilities.Send();
        }

        private void OnSelectFolder(object sender, EventArgs e)
        {
            using var dlg = new FolderBrowserDialog
                          {
                              Description = Strings.LogGlobalConfigurationFolderLocation,
                              SelectedPath = LogFileFolder
                          };

            // Only OK changes the text, which in turn re-runs the folder checks through
            // TextChanged.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                m_logFolderText.Text = dlg.SelectedPath;
            }
        }

        private void OnTraceSourcesGridCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 3 is the show-log button column; RowIndex -1 is the header row and is
            // ignored.
            if (e.ColumnIndex == 3 && e.RowIndex >= 0)
            {
                var name = (string)m_traceSourcesGrid.Rows[e.RowIndex].Cells[0].Value;
                Log.ShowLogFile(name);
            }
        }

        // Checkfor invalid values
        private void LogFolderTextChanged(object sender, EventArgs e)
        {
            // reset previosly invalid values
            m_errorProvider.SetError(m_logFolderText, null);
            // Any edit counts as dirty, even one that leaves the folder invalid.
            IsDirty = true;
            // Checks run in order and the first failure's message becomes the error; any
            // ArgumentException raised by the Path calls is caught the same way.
            try
            {
                if (string.IsNullOrEmpty(m_logFolderText.Text))
                {
                    throw new ArgumentException(Strings.LogFolderIsEmpty);
                }
                if (!PathUtilities.CheckPath(m_logFolderText.Text))
                {
                    throw new ArgumentException(
                        string.Format(Strings.InvalidNameForLogFolder, LogFileFolder));
                }

                if (!Path.IsPathRooted(m_logFolderText.Text))
                {
                    throw new ArgumentException(Strings.LogFolderMustBeAbsolute);
                }
                var root = Path.GetPathRoot(m_logFolderText.Text);
                // Only drive-letter roots such as "C:\" (or the root "/" where that is the separator) pass;
                // UNC paths ("\\server\share"), "\logs" and "C:logs" are rooted but are rejected.
                if (Path.IsPathRooted(m_logFolderText.Text) && (root == null || !(root.Contains(":\\") || root == "/" && Path.DirectorySeparatorChar == '/')))
                {
                    throw new ArgumentException(Strings.LogFolderMustBeAbsolute);
                }
            }
            catch (ArgumentException ex)
            {
                m_errorProvider.SetError(m_logFolderText, ex.Message);
                m_errorProvider.SetIconAlignment(m_logFolderText, ErrorIconAlignment.MiddleRight);
            }
        }

        /// <summary>
        /// Any change of the size marks the page dirty; its range is checked in Validate.
        /// </summary>
        private void OnMaxLogFileSizeUpDownValueChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Any level or profiling cell edit marks the page dirty; the values are read only in
        /// ApplyChanges.
        /// </summary>
        private void OnTraceSourcesGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            IsDirty = true;
        }
        #endregion

    }
}
