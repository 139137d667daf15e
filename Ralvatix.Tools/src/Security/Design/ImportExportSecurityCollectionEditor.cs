/*
 * User-control page for a hierarchical property sheet that exports the project security settings
 * to an XML file and imports them back. Export wraps m_state.GetSettings() in
 * ProjectSecuritySavingSettings and writes it with XmlSerializer. Import reads the same type and
 * passes it to one of four state methods, chosen by the radio buttons, or always to
 * ReplaceAllSettings when the state does not hold security settings. An import that changes
 * something sets the dirty flag and raises ReInitSettringsLists so listeners can rebuild from the
 * state, and ApplyChanges clears the flag. Both file dialogs start in a static working directory
 * that all instances share and that the most recent constructor sets.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Security.Design.State;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;
using System.IO;

namespace Ralvatix.Tools.Security.Design
{
    internal partial class ImportExportSecurityCollectionEditor : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
    {
        //This event occurs when the settings were imported
        public event EventHandler<EventArgs> ReInitSettringsLists;

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        public void OnReInitSettringsLists(EventArgs e)
        {
            EventHandler<EventArgs> handler = ReInitSettringsLists;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private readonly ProjectSecuritySettingsImportExportEditorState m_state;
        private bool m_isDirty;
        /// <summary>
        /// Static, so creating another editor changes the start folder for every existing one. The
        /// static file-dialog helpers read it.
        /// </summary>
        private static string m_workingDirectory;

        public ImportExportSecurityCollectionEditor(ProjectSecuritySettingsImportExportEditorState state, string workingDirectory)
        {
            Constraints.CheckNotNull(state, "state");
            // An empty working directory is rejected here rather than handed to the file dialogs.
            Constraints.CheckNotNullOrEmpty(workingDirectory, "workingDirectory");

            InitializeComponent();

            this.Dock = DockStyle.Fill;

            m_state = state;
            m_workingDirectory = workingDirectory;

            // Must run after m_state is assigned, because the button state depends on it.
            Initialize();

            Debug.Assert(m_state != null);
        }

        private void OnClickBtnSave(object sender, EventArgs eventArgs)
        {
            string message;
            if (Validate(out message))
            {
                Stream stream;
                int filterIndex;

                // On success the caller owns the opened stream, and the finally block below always
                // disposes it.
                if (SaveDictionaryStream(Strings.SecuritySettings_Filters, out stream, out filterIndex))
                {
                    try
                    {
                        // The state's settings are wrapped in the serializable type. Load
                        // deserializes this same type, so the two must stay in step.
                        ProjectSecuritySavingSettings settingsToSave = new ProjectSecuritySavingSettings(m_state.GetSettings());
                        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ProjectSecuritySavingSettings));
                        serializer.Serialize(stream, settingsToSave);
                    }
                    catch (Exception exception)
                    {
                        // Serialization errors are traced and shown to the user. The
                        // finally block still closes the file.
                        Log.TraceException(Log.System, TraceEventType.Information, exception, this.FindForm());
                        MessageBox.Show(exception.Message, Strings.ImportExportSecurityCollection, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    finally
                    {
                        stream.Dispose();
                    }
                }
            }
            else
            {
                MessageBox.Show(message, Strings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void OnClickBtnLoad(object sender, EventArgs eventArgs)
        {
            Stream stream;
            int filterIndex;

            if (OpenDictionaryStream(Strings.SecuritySettings_Filters, out stream, out filterIndex))
            {
                // Stays false if deserialization throws, so the code after the try restores the
                // previous dirty flag.
                bool merged = false;
                // Saved before the import so a load that changes nothing leaves the page's dirty
                // state as it was.
                bool wasDirty = m_isDirty;
                try
                {
                    //load xml file
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ProjectSecuritySavingSettings));
                    ProjectSecuritySavingSettings loadedSavingSettings = (ProjectSecuritySavingSettings)serializer.Deserialize(stream);
                    ProjectSecuritySettings loadedSettings = loadedSavingSettings.GetSecuritySettings();

                    //apply loaded settings to current settings list
                    if (m_state.IsSecuritySettings())
                    {
                        // The radio buttons share groupBox1, so normally exactly one branch runs.
                        // ReplaceAll starts checked.
                        if (MergeAllRadioBtn.Checked)
                        {
                            string errorText = string.Empty;
                            // An error text is shown even when part of the merge succeeded, and
                            // merged still records whether anything changed.
                            merged = m_state.MergeAllSettings(loadedSettings, out errorText);
                            if (!string.IsNullOrEmpty(errorText))
                                MessageBox.Show(errorText, Strings.ImportExportSecurityCollection, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        if (MergeWithReplaceRadioBtn.Checked)
                        {
                            merged = m_state.MergeWithReplaceSettings(loadedSettings);
                        }
                        if (MergeWithoutReplaceRadioBtn.Checked)
                        {
                            merged = m_state.MergeWithoutReplaceSettings(loadedSettings);
                        }
                        if (ReplaceAllRadioBtn.Checked)
                        {
                            merged = m_state.ReplaceAllSettings(loadedSettings);
                        }
                    }
                    else
                    {
                        // Non-security state supports only full replacement, so the radio choice
                        // is ignored here.
                        merged = m_state.ReplaceAllSettings(loadedSettings);
                    }
                }
                catch (InvalidOperationException)
                {
                    // XmlSerializer reports malformed or mismatched XML as
                    // InvalidOperationException. Other exception types propagate once finally has
                    // closed the stream.
                    MessageBox.Show(String.Format(Strings.ImportSecuritySettingsFileNotCorrectFormat), Strings.ImportExportSecurityCollection, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    m_isDirty = false;
                }
                finally
                {
                    stream.Dispose();
                }

                // A load that changed nothing keeps the dirty flag it had before.
                if (merged)
                {
                    MessageBox.Show(Strings.ImportSecuritySettingsComplited);

                    // Marked dirty so the property sheet knows there are unapplied changes.
                    m_isDirty = true;
                    //ReInitialize all SecuritySettingsCategoryElements with new settings done in state object
                    OnReInitSettringsLists(new EventArgs());
                }
                else
                {
                    m_isDirty = wasDirty;
                }
            }
        }

        /// <summary>
        /// Returns false with a null stream and a filterIndex of -1 when the user cancels or the
        /// file cannot be opened for reading. Only IOException is caught and logged.
        /// </summary>
        private static bool OpenDictionaryStream(string filter, out Stream stream, out int filterIndex)
        {
            using (OpenFileDialog saveFileDialog = new OpenFileDialog())
            {
                saveFileDialog.Filter = filter;
                // FilterIndex is 1-based, so 1 selects the first filter pair.
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.InitialDirectory = m_workingDirectory;

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        stream = new FileStream(saveFileDialog.FileName, FileMode.Open, FileAccess.Read);
                        filterIndex = saveFileDialog.FilterIndex;
                        return true;
                    }
                    catch (IOException exception)
                    {
                        stream = null;
                        filterIndex = -1;
                        Log.TraceException(Log.System, TraceEventType.Information, exception);
                        return false;
                    }
                }

                stream = null;
                filterIndex = -1;
                return false;
            }
        }

        /// <summary>
        /// FileMode.Create truncates an existing file, so a confirmed overwrite replaces its
        /// contents. Any exception while opening is logged and reported as false.
        /// </summary>
        private static bool SaveDictionaryStream(string filter, out Stream stream, out int filterIndex)
        {
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Filter = filter;
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.InitialDirectory = m_workingDirectory;

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        stream = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write);
                        filterIndex = saveFileDialog.FilterIndex;
                        return true;
                    }
                    catch (Exception exception)
                    {
                        stream = null;
                        filterIndex = -1;
                        Log.TraceException(Log.System, TraceEventType.Information, exception);
                        return false;
                    }
                }

                stream = null;
                filterIndex = -1;
                return false;
            }
        }

        private void Initialize()
        {
            UpdateButtonsState();
        }

        private void UpdateButtonsState()
        {
            m_btnLoad.Enabled = true;
            // Export is only offered when the state holds security settings, while Load is always
            // enabled.
            m_btnSave.Enabled = m_state.IsSecuritySettings();
        }

        #region IHelpAvailable Members

        public bool IsHelpAvailable
        {
            // Always true, so the sheet always offers help for this page, shown from
            // m_state.HelpId.
            get { return true; }
        }

        #endregion

        #region IDirtyState Members

        public bool IsDirty
        {
            get { return m_isDirty; }
            set { m_isDirty = value; }
        }

        #endregion

        #region IHelpAvailable Members

        public void ShowHelp()
        {
            HelpUtilities.ShowTopic(this, m_state.HelpId);
        }

        #endregion

        #region IValidatable Members

        /// <summary>
        /// Always accepts with an empty message. No field on this page needs checking before
        /// saving.
        /// </summary>
        public bool Validate(out string message)
        {
            message = string.Empty;
            return true;
        }

        #endregion

        #region IApplyChanges Members

        public void ApplyChanges()
        {
            // Imports are handed straight to m_state when they happen, so applying only clears the
            // dirty flag.
            m_isDirty = false;
        }

        #endregion
    }
}
