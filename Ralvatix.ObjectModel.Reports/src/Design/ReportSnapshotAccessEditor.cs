/*
 * Lets a user edit a report's snapshot access settings by hosting a ReportSnapshotAccessControl
 * that fills the editor. The constructor hands the child a clone of the manager's SnapshotAccess,
 * so edits change only that copy until ApplyChanges assigns the child's object back to the
 * manager. Dirty and read-only state are combined with or pushed down to the child, while
 * validation and help go straight to it.
 */
#region Using...

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

#endregion

namespace Ralvatix.ObjectModel.Reports.Design
{
    internal class ReportSnapshotAccessEditor
        : UserControl,
            IPropertySheet,
            IDirtyState,
            IHelpAvailable
    {
        #region Fields...

        private readonly ReportManager m_manager;
        private bool m_isDirty = false;

        private bool _isReadOnly;

        private IContainer components;
        private Reporting.Core.SnapshotAccessing.ReportSnapshotAccessControl m_reportSnapshotAccessControl;

        #endregion

        #region Public members...
        /// <summary>
        /// Creates an instance for the UI class
        /// to edit Report Snapshot Access.
        /// </summary>
        public ReportSnapshotAccessEditor(
            ReportManager manager)
        {
            Constraints.CheckNotNull(manager, "manager");

            m_manager = manager;

            // Creates the child control, so it must run before the lines below that set its
            // services, data and state.
            InitializeComponent();

            Dock = DockStyle.Fill;

            m_reportSnapshotAccessControl.ExternalServices = m_manager;

            // Cloning keeps the manager's live SnapshotAccess unchanged while the user edits; the
            // clone replaces it only in ApplyChanges.
            m_reportSnapshotAccessControl.SnapshotAccess = (Reporting.Core.SnapshotAccessing.IReportSnapshotAccess)((ICloneable)m_manager.Manager.SnapshotAccess).Clone();

            // Going through the setter with false also clears the child's flag, so the editor
            // starts clean.
            IsDirty = false;

            // Going through the private setter calls UpdateUI, which hands the flag to the child.
            IsReadOnly = manager.IsReadOnly;
        }

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            private set
            {
                _isReadOnly = value;

                UpdateUI();
            }
        }

        /// <summary>
        /// Validates the changes to
        /// a Report.
        /// </summary>
        public bool Validate(
            out string message)
        {
            return m_reportSnapshotAccessControl.Validate(out message);
        }

        /// <summary>
        /// Applies all changes to
        /// a Report object.
        /// </summary>
        public void ApplyChanges()
        {
            // The child applies its pending edits first, and only then is its SnapshotAccess
            // object assigned to the manager.
            m_reportSnapshotAccessControl.ApplyChanges();

            m_manager.Manager.SnapshotAccess = m_reportSnapshotAccessControl.SnapshotAccess;
        }
        #endregion

        #region Public properties...
        /// <summary>
        /// Reads true when either the child or this editor's own flag is set. Setting false clears
        /// both flags, but setting true sets only this editor's flag.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                if (m_reportSnapshotAccessControl.IsDirty == true)
                {
                    return true;
                }

                return m_isDirty;
            }
            set
            {
                m_isDirty = value;

                if (m_isDirty == false)
                {
                    m_reportSnapshotAccessControl.IsDirty = false;
                }
            }
        }

        public bool IsHelpAvailable
        {
            get
            {
                return m_reportSnapshotAccessControl.IsHelpAvailable;
            }
        }
        #endregion

        #region Public methods...
        public void ShowHelp()
        {
            m_reportSnapshotAccessControl.ShowHelp();
        }
        #endregion

        #region Protected methods...
        /// <summary>
        /// Disposes the designer container only on an explicit dispose, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing == true
                && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Private methods...
        private void UpdateUI()
        {
            m_reportSnapshotAccessControl.IsReadOnly = _isReadOnly;
        }

        private void InitializeComponent()
        {
            m_reportSnapshotAccessControl = new Reporting.Core.SnapshotAccessing.ReportSnapshotAccessControl();
            SuspendLayout();
            //
            // m_reportSnapshotAccessControl
            //
            m_reportSnapshotAccessControl.Dock = DockStyle.Fill;
            m_reportSnapshotAccessControl.IsDirty = false;
            m_reportSnapshotAccessControl.Location = new Point(0, 0);
            m_reportSnapshotAccessControl.Name = "m_reportSnapshotAccessControl";
            m_reportSnapshotAccessControl.Size = new Size(467, 415);
            m_reportSnapshotAccessControl.TabIndex = 0;
            //
            // ReportSnapshotAccessEditor
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_reportSnapshotAccessControl);
            Name = "ReportSnapshotAccessEditor";
            Size = new Size(467, 415);
            ResumeLayout(false);
        }
        #endregion
    }
}
