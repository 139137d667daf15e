/*
 * Edits two settings from one panel: the save folder of a file-system snapshot store and the
 * free-space percentage kept by the report manager. Assigning SnapshotAccess loads the item's
 * folder into the file-select control, and each text change recomputes the absolute path shown
 * beside it and marks the sheet dirty. Setting Services reads the current percentage from the
 * ReportManager service into the spinner. ApplyChanges writes the folder back to the edited item
 * and the percentage back to the report manager, then clears the dirty flag.
 */
namespace Ralvatix.Reporting.Core.SnapshotAccessing
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;

    using Ralvatix.Tools;
    using Ralvatix.Tools.UIBlocks;
    using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
    using Ralvatix.Tools.Utilities;

    using Ralvatix.Reporting.Core.Resources;

    /// <summary>
    /// –еализаци€ интерфейса <see cref="Ralvatix.Reporting.Core.IReportSnapshotAccessControl">IReportSnapshotAccessControl</see>. ≈е предназначение визуальное редактирование типа доступа к снапшотам данных в файлах на диске.
    /// </summary>
    internal class ReportSnapshotAccessOnFileSystemControl : UserControl, IReportSnapshotAccessControl, IPropertySheet, IDirtyState, IHelpAvailable
    {
        #region јвтоматически генерируемые методы

        protected override void Dispose(bool disposing)
        {
            if (disposing && ( components != null ))
            {
                m_fileSelectControl.FileSelect.Click -= SelectButton;
                m_fileSelectControl.FileNameTextBox.TextChanged -= OnRelativePathEditTextChanged;
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportSnapshotAccessOnFileSystemControl));
            m_freeSpacePersent = new System.Windows.Forms.NumericUpDown();
            m_freeSpaceLabel = new System.Windows.Forms.Label();
            m_fileSelectControl = new Ralvatix.Tools.UIBlocks.FileSelectControl();
            ((System.ComponentModel.ISupportInitialize)(m_freeSpacePersent)).BeginInit();
            this.SuspendLayout();
            // 
            // m_freeSpacePersent
            // 
            resources.ApplyResources(m_freeSpacePersent, "m_freeSpacePersent");
            m_freeSpacePersent.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            m_freeSpacePersent.Name = "m_freeSpacePersent";
            m_freeSpacePersent.Value = new decimal(new int[] {
            90,
            0,
            0,
            0});
            m_freeSpacePersent.ValueChanged += new System.EventHandler(this.m_freeSpacePersent_ValueChanged);
            // 
            // m_freeSpaceLabel
            // 
            resources.ApplyResources(m_freeSpaceLabel, "m_freeSpaceLabel");
            m_freeSpaceLabel.Name = "m_freeSpaceLabel";
            // 
            // m_fileSelectControl
            // 
            resources.ApplyResources(m_fileSelectControl, "m_fileSelectControl");
            this.m_fileSelectControl.Name = "m_fileSelectControl";
            // 
            // ReportSnapshotAccessOnFileSystemControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_fileSelectControl);
            this.Controls.Add(this.m_freeSpacePersent);
            this.Controls.Add(this.m_freeSpaceLabel);
            this.Name = "ReportSnapshotAccessOnFileSystemControl";
            ((System.ComponentModel.ISupportInitialize)(m_freeSpacePersent)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region ‘ункции

        public ReportSnapshotAccessOnFileSystemControl()
        {
            this.InitializeComponent();

            // Handlers are attached only after InitializeComponent, when the file-select control
            // and its button and text box exist.
            m_fileSelectControl.FileSelect.Click += SelectButton;
            m_fileSelectControl.FileNameTextBox.TextChanged += OnRelativePathEditTextChanged;
            m_fileSelectControl.LabelAbsOrRelPathTo = Ralvatix.Reporting.Core.Resources.Strings.AbsOrRelPathToDataDir + @":";
        }

        #endregion

        #region ¬иртуальные функции

        private void OnRelativePathEditTextChanged(object sender, EventArgs e)
        {
            // Every edit of the folder text marks the sheet changed and refreshes the absolute
            // path shown for it.
            m_IsDirty = true;
            UIUpdate();
        }

        private void SelectButton(object sender, EventArgs e)
        {
            using (FolderBrowserDialog folderDialog = new FolderBrowserDialog())
            {
                folderDialog.Description = Ralvatix.Reporting.Core.Resources.Strings.OpenReportSnapshotAccessOnFileSystemFolder;
                folderDialog.ShowNewFolderButton = true;
                // The dialog opens at the resolved absolute folder, so a relative setting starts
                // at its location under the base folder.
                folderDialog.SelectedPath = m_fileSelectControl.FileNameAbsolute;

                if (folderDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // A folder picked here is absolute, so it no longer depends on the base
                    // folder.
                    m_fileSelectControl.FileName = folderDialog.SelectedPath;
                }
            }
        }
        #endregion

        #region IPropertySheet Members

        public bool Validate(out string message)
        {
            message = string.Empty;
            // Fails on empty text or any character returned by Path.GetInvalidPathChars; the
            // message is left empty when validation passes.
            if (m_fileSelectControl.FileName.Length == 0 || m_fileSelectControl.FileName.IndexOfAny(Path.GetInvalidPathChars()) != -1)
            {
                message = Reporting.Core.Resources.Strings.FolderNameIsInvalid;
                return false;
            }

            return true;
        }

        /// <summary>
        /// IPropertySheet implementation.
        /// Reads state of this property sheet
        /// and writes it back to the edited object.
        /// </summary>
        public void ApplyChanges()
        {
            // The item's setter substitutes its default folder for an empty value and clears its
            // cached snapshot dates.
            m_editedItem.SaveFolder = m_fileSelectControl.FileName;

            if (Services != null)
            {
                ReportManager reportManager = (ReportManager)Services.GetService(typeof(ReportManager));
                if (reportManager != null)
                {
                    // Zero leaves the manager's percentage unchanged; the spinner's maximum of 99
                    // keeps the cast to byte in range, so 90 is stored as 90.
                    if (m_freeSpacePersent.Value > 0)
                    {
                        reportManager.FileSystemSaveSnapshotFreeSpacePersent = (byte)m_freeSpacePersent.Value;
                    }
                }
            }
            
            // Cleared only after both the folder and the percentage have been written.
            m_IsDirty = false;
        }
        #endregion


        #region ƒеЄвый IPropertySheet

        private bool m_IsDirty;

        /// <summary>
        /// IPropertySheet implementation.
        /// Shows if state of the property sheet has been changed
        /// from the last assignment of the underlying object
        /// or after ApplyChanges.
        /// </summary>
        public bool IsDirty
        {
            get { return m_IsDirty; }
            set { m_IsDirty = value; }
        }
        #endregion

        #region IHelpAvailable Members

        public bool IsHelpAvailable
        {
            get { return true; }
        }

        #endregion

        #region IReportSnapshotAccessControl

        /// <summary>
        /// Held as the concrete type because SaveFolder and QueryBaseFolder are needed; the
        /// setter's cast throws InvalidCastException for any other IReportSnapshotAccess.
        /// </summary>
        private ReportSnapshotAccessOnFileSystem m_editedItem = null;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IReportSnapshotAccess SnapshotAccess
        {
            get
            {
                return m_editedItem;
            }

            set
            {
                // Null is rejected before the cast, and the dirty flag is reset last so that
                // change events raised while loading the fields leave the sheet unchanged.
                Constraints.CheckNotNull(value, "value");
                m_editedItem = (ReportSnapshotAccessOnFileSystem)value;
                m_fileSelectControl.FileName = m_editedItem.SaveFolder;
                UIUpdate();
                m_IsDirty = false;
            }
        }

        #endregion

        #region IHelpAvailable

        /// <summary>
        /// Показывает справку.
        /// </summary>
        public void ShowHelp()
        {
            HelpUtilities.ShowTopic(this, "reportmanager_saving");
        }

        #endregion // IHelpAvailable

        /// <summary>
        /// «аполн€ет пол€ полными пут€ми к файлу
        /// </summary>
        private void UIUpdate()
        {
            // With no edited item both names are blanked; otherwise a rooted name is shown as is
            // and a relative one is resolved against the item's base folder, so "Reports" under
            // base folder "C:\Data" shows "C:\Data\Reports".
            if (m_editedItem == null)
            {
                m_fileSelectControl.FileName = string.Empty;
                m_fileSelectControl.FileNameAbsolute = string.Empty;
            }
            else
            {
                if (Path.IsPathRooted(m_fileSelectControl.FileName))
                {
                    m_fileSelectControl.FileNameAbsolute = m_fileSelectControl.FileName;
                }
                else
                {
                    m_fileSelectControl.FileNameAbsolute = Path.Combine(m_editedItem.QueryBaseFolder(), m_fileSelectControl.FileName);
                }
            }
        }

        #region јвтоматически генерируемые пол€

        private System.Windows.Forms.NumericUpDown m_freeSpacePersent;
        private System.Windows.Forms.Label m_freeSpaceLabel;

        private System.ComponentModel.IContainer components = null;

        private Ralvatix.Tools.UIBlocks.FileSelectControl m_fileSelectControl;

        #endregion

        // in order to simplify coding.
        // this property is set by owner and need no explicit check or assert for validity by clients.
        public IServiceProvider Services
        {
            get { return m_services; }
            set
            {
                // Assigning services loads the free-space percentage at once, so the report
                // manager's value replaces the designer default of 90.
                m_services = value;
                OnServicesValueChanged();
            }
        }

        private void OnServicesValueChanged()
        {
            ReportManager reportManager = (ReportManager)Services.GetService(typeof(ReportManager));
            if (reportManager != null)
            {
                // When this differs from the current value, the spinner raises ValueChanged, which
                // marks the sheet dirty.
                m_freeSpacePersent.Value = reportManager.FileSystemSaveSnapshotFreeSpacePersent;
            }
        }

        private IServiceProvider m_services;

        private void ChangeFolderPublishFreeSpaceCheck()
        {
            // A spinner change only marks the sheet dirty; its value is read back in ApplyChanges.
            m_IsDirty = true;
        }

        private void m_freeSpacePersent_ValueChanged(object sender, EventArgs e)
        {
            ChangeFolderPublishFreeSpaceCheck();
        }
    }
}
