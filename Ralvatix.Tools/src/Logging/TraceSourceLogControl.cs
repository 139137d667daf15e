/*
 * A Windows Forms control that lists the messages held by a StringsWriterTraceListener in a
 * virtual-mode grid and lets the user steer the listener's trace source. Assigning Listener hooks
 * the listener's two change events, and each event queues UpdateUI on the UI thread. UpdateUI
 * resizes the grid to the message count and syncs the toolbar with the listener's state. The grid
 * pulls each cell on demand through OnCellValueNeeded, while the text box below it shows the full
 * text of the selected row. The toolbar toggles tracing, copies or clears messages and switches
 * word wrap; the combo box picks the severity and the profiling button adds or removes
 * ActivityTracing.
 */
namespace Ralvatix.Tools.Logging
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    using Ralvatix.Tools.Resources;
    using Ralvatix.Tools.Collections;

    using TD.SandBar;

  /// <summary>
    /// Represents a custom styled UserControl for displaying log messages from
    /// a <see cref="StringsWriterTraceListener"/>.
    /// </summary>
    public class TraceSourceLogControl : UserControl
    {
        /// <summary>
        /// Approximate size in charecters for the message strings
        /// displayed in the grid with columns.
        /// </summary>
        private const int StringSizeInGrid = 120;

        #region Constructors
        /// <summary>
        /// Instantiates a new instance of the <see cref="TraceSourceLogControl"/>
        /// </summary>
        public TraceSourceLogControl()
        {
            // Must run first, because it creates the combo box and the other child controls that
            // the rest of the constructor and every handler use.
            InitializeComponent();

            // Items are added in the order of Utilities.SourceLevelStrings, and GetLevelName
            // returns one of these same strings, so UpdateUI can select the entry for the current
            // switch level by value.
            foreach (string name in Utilities.SourceLevelStrings)
            {
                m_traceLevelComboBox.Items.Add(name);
            }
            // Attached after the list is filled. The designer also wires OnTraceLevelComboBox to
            // the item's Activate event, so both a list selection and an activation write the
            // switch level.
            m_traceLevelComboBox.ComboBox.SelectedIndexChanged += OnTraceLevelComboBox;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the listener that receives messages
        /// which will be displayed in the control.
        /// </summary>
        public StringsWriterTraceListener Listener
        {
            get { return m_listener; }

            set
            {
                // Unhooking the old listener first stops it from calling back into this control.
                // Reassigning the same listener unsubscribes and then resubscribes, which leaves
                // exactly one handler of each kind.
                if (m_listener != null)
                {
                    m_listener.MessagesCounterChanged -= OnMessagesCounterChanged;
                    m_listener.IsTraceEnabledChanged -= OnIsTraceEnabledChanged;
                }

                m_listener = value;

                if (m_listener != null)
                {
                    m_listener.MessagesCounterChanged += OnMessagesCounterChanged;
                    m_listener.IsTraceEnabledChanged += OnIsTraceEnabledChanged;
                }

                // Runs synchronously here, so the setter has to be called on the UI thread.
                // Passing null empties the grid and disables the toolbar.
                UpdateUI();
            }
        }
        #endregion

        #region Events Handlers
        /// <summary>
        /// Handles a MessagesCounterChanged event of the m_listener.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnMessagesCounterChanged(object sender, EventArgs e)
        {
            // The listener may raise this event from any thread. BeginInvoke queues UpdateUI on
            // the UI thread without blocking the tracing caller. It needs the control's handle to
            // exist, so the event is skipped while there is no handle or the control is disposing.
            if (IsHandleCreated && !IsDisposed && !Disposing)
            {
                BeginInvoke(new SimpleAction(UpdateUI));
            }
        }

        /// <summary>
        /// Handles a IsTraceEnabledChanged event of the m_listener.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnIsTraceEnabledChanged(object sender, EventArgs e)
        {
            // Queues UpdateUI in the same way as OnMessagesCounterChanged, so the lock button's
            // checked state follows the listener's IsTraceEnabled flag.
            BeginInvoke(new SimpleAction(UpdateUI));
        }

        /// <summary>
        /// Handles CellValueNeeded event of the m_dataGridView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DataGridViewCellValueEventArgs"/>
        /// instance containing the event data.</param>
        private void OnCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // The grid calls this for each visible cell because VirtualMode is on. The row index
            // is used directly as the listener's message index, which lines up because UpdateUI
            // sets RowCount to MessagesCount.
            if (m_listener != null)
            {
                if (e.ColumnIndex == 0)
                {
                    // m_typeColumn
                    e.Value = null;
                    TraceEventType eventType = m_listener.GetTraceEventType(e.RowIndex);
                    // Any event type not listed below keeps the null set above, which leaves its
                    // image cell empty.
                    switch (eventType)
                    {
                        case TraceEventType.Critical:
                            e.Value = m_criticalImage;
                            break;
                        case TraceEventType.Error:
                            e.Value = m_errorImage;
                            break;
                        case TraceEventType.Warning:
                            e.Value = m_warningImage;
                            break;
                        case TraceEventType.Information:
                            e.Value = m_informationImage;
                            break;
                        case TraceEventType.Verbose:
                            e.Value = m_verboseImage;
                            break;
                        case TraceEventType.Start:
                            e.Value = m_startImage;
                            break;
                        case TraceEventType.Stop:
                            e.Value = m_stopImage;
                            break;
                        case TraceEventType.Suspend:
                            e.Value = m_suspendImage;
                            break;
                        case TraceEventType.Resume:
                            e.Value = m_resumeImage;
                            break;
                        case TraceEventType.Transfer:
                            e.Value = m_transferImage;
                            break;
                    }
                }
                else if (e.ColumnIndex == 1)
                {
                    // m_dateColumn
                    DateTime value = m_listener.GetDateTime(e.RowIndex);
                    // Shows day/month/year, a 24-hour clock and tenths of a second. No format
                    // provider is passed, so '/' and ':' are replaced by the current culture's
                    // date and time separators.
                    e.Value = string.Format("{0:dd/MM/yyyy HH:mm:ss.f}", value);
                }
                else if (e.ColumnIndex == 2)
                {
                    // m_messageColumn
                    string message = m_listener.GetMessage(e.RowIndex);
                    // Only exact Environment.NewLine sequences are removed, and the lines are
                    // joined with no space, so each row stays on one line. The full text stays
                    // available in the text box.
                    message = message.Replace(Environment.NewLine, string.Empty);
                    // Example: a 200-character message becomes its first 120 characters plus
                    // "...", 123 characters in all. A message of exactly 120 characters is left as
                    // it is.
                    if(message.Length > StringSizeInGrid)
                    {
                        message = message.Substring(0, StringSizeInGrid) + "...";
                    }
                    e.Value = message;
                }
            }
        }

        /// <summary>
        /// Handles SelectionChanged event of the m_dataGridView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // MultiSelect is off, so at most one row is selected. The text box gets the
            // untruncated message with its line breaks, unlike the grid cell.
            m_textBox.Text = (m_dataGridView.SelectedRows.Count > 0) ?
                m_listener.GetMessage(m_dataGridView.SelectedRows[0].Index) : string.Empty;
            // Copying needs both an attached listener and a selected row.
            m_copyButton.Enabled = (m_listener != null) && (m_dataGridView.SelectedRows.Count > 0);
        }

        /// <summary>
        /// Handles Activate event of the m_lockButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnLockButton(object sender, EventArgs e)
        {
            if (m_listener != null)
            {
                // Only flips the listener's flag. The lock button's Checked state is set by
                // UpdateUI when IsTraceEnabledChanged arrives, and checked there means tracing is
                // off.
                m_listener.IsTraceEnabled = !m_listener.IsTraceEnabled;
            }
        }

        /// <summary>
        /// Handles Activate event of the m_copyButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnCopyButton(object sender, EventArgs e)
        {
            if ((m_listener != null) && (m_dataGridView.SelectedRows.Count > 0))
            {
                // Copies the full message of the selected row, not the shortened text shown in the
                // grid.
                Clipboard.SetText(m_listener.GetMessage(m_dataGridView.SelectedRows[0].Index));
            }
        }

        /// <summary>
        /// Handles Activate event of the m_clearButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnClearButton(object sender, EventArgs e)
        {
            // Nothing here resets the grid. Its row count only changes in UpdateUI, which runs
            // from the listener's events.
            m_listener.ClearMessages();
        }

        /// <summary>
        /// Handles Activate event of the m_wordWrapButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnWordWrapButton(object sender, EventArgs e)
        {
            m_textBox.WordWrap = !m_textBox.WordWrap;
            // Ties the button's checked state to the text box's actual wrap mode instead of
            // toggling the two separately.
            m_wordWrapButton.Checked = m_textBox.WordWrap;
        }

        /// <summary>
        /// Handles SelectedIndexChanged event of the m_traceLevelComboBox ControlContainerItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnTraceLevelComboBox(object sender, EventArgs e)
        {
            if (m_listener != null)
            {
                // The severity comes from the displayed name, and a name that matches no entry
                // maps to Off.
                SourceLevels levels = Utilities.GetLevelValue(m_traceLevelComboBox.ComboBox.SelectedItem.ToString());
                // The combo box only knows severities, so the ActivityTracing bits are added back
                // from the profiling button; without this, changing severity would switch
                // profiling off. Example: Errors with profiling checked gives Error |
                // ActivityTracing, 0xFF03.
                if (m_enableProfilingButton.Checked)
                {
                    levels = levels | SourceLevels.ActivityTracing;
                }
                // Writes straight to the trace source's switch, so the new level filters every
                // listener of that source, not only this control.
                m_listener.TraceSource.Switch.Level = levels;
            }
        }

        /// <summary>
        /// Handles Activate event of the m_enableProfilingButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnEnableProfilingButton(object sender, EventArgs e)
        {
            if (m_listener != null)
            {
                // Changes only the ActivityTracing bits and keeps the severity bits. Warning (0x7)
                // becomes 0xFF07 when checked and returns to 0x7 when unchecked.
                if (m_enableProfilingButton.Checked)
                {
                    m_listener.TraceSource.Switch.Level = m_listener.TraceSource.Switch.Level
                                                          | SourceLevels.ActivityTracing;
                }
                else
                {
                    m_listener.TraceSource.Switch.Level = m_listener.TraceSource.Switch.Level
                                                          & ~SourceLevels.ActivityTracing;
                }
            }
        }
        #endregion

        /// <summary>
        /// Update ui elements of this control.
        /// </summary>
        private void UpdateUI()
        {
            if (m_listener != null)
            {
                // In virtual mode the row count is all the grid stores; cell contents are fetched
                // later through OnCellValueNeeded.
                m_dataGridView.RowCount = m_listener.MessagesCount;

                m_lockButton.Enabled = true;
                // Checked, meaning locked, shows that the listener's tracing is disabled.
                m_lockButton.Checked = !m_listener.IsTraceEnabled;
                m_copyButton.Enabled = (m_dataGridView.SelectedRows.Count > 0);
                m_clearButton.Enabled = (m_dataGridView.RowCount > 0);
                m_enableProfilingButton.Enabled = true;
                // TraceEventType.Transfer passes the switch only when its ActivityTracing bits
                // include it, so this shows whether profiling is on.
                m_enableProfilingButton.Checked = m_listener.TraceSource.Switch.ShouldTrace(TraceEventType.Transfer);
                m_traceLevelComboBox.Enabled = true;
                // Set after the profiling button on purpose. When the selection changes,
                // SelectedIndexChanged runs OnTraceLevelComboBox, which writes the level back
                // using the button's state, so the ActivityTracing bits survive. The written level
                // is normalized: a level of 0x5 shows as Warnings and is written back as Warning
                // (0x7).
                m_traceLevelComboBox.ComboBox.SelectedItem = Utilities.GetLevelName(m_listener.TraceSource.Switch.Level);
            }
            else
            {
                m_dataGridView.RowCount = 0;
                m_lockButton.Enabled = false;
                m_copyButton.Enabled = false;
                m_clearButton.Enabled = false;
                m_enableProfilingButton.Enabled = false;
                m_traceLevelComboBox.Enabled = false;
            }

            // Refreshes the text box and the copy button for the current selection; the handler
            // ignores its arguments, so a null sender does no harm.
            OnSelectionChanged(null, EventArgs.Empty);
            // Forces a repaint so the virtual cells are requested again even when RowCount did not
            // change.
            m_dataGridView.Invalidate();
        }

        #region Clean Up
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Going through the setter unhooks the listener's events, so it stops queuing
                // UpdateUI on this control; the setter's UpdateUI call also empties the grid.
                Listener = null;

                // The status images are bitmaps made per instance from icons, so this control owns
                // them and disposes them.
                if (m_criticalImage != null) { m_criticalImage.Dispose(); }
                if (m_errorImage != null) { m_errorImage.Dispose(); }
                if (m_warningImage != null) { m_warningImage.Dispose(); }
                if (m_informationImage != null) { m_informationImage.Dispose(); }
                if (m_verboseImage != null) { m_verboseImage.Dispose(); }
                if (m_startImage != null) { m_startImage.Dispose(); }
                if (m_stopImage != null) { m_stopImage.Dispose(); }
                if (m_suspendImage != null) { m_suspendImage.Dispose(); }
                if (m_resumeImage != null) { m_resumeImage.Dispose(); }
                if (m_transferImage != null) { m_transferImage.Dispose(); }

                if (components != null) { components.Dispose(); }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Generated Code
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TraceSourceLogControl));
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_dataGridView = new System.Windows.Forms.DataGridView();
            this.m_typeColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.m_dateColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_messageColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_textBox = new System.Windows.Forms.TextBox();
            this.m_toolBar = new TD.SandBar.ToolBar();
            this.m_lockButton = new TD.SandBar.ButtonItem();
            this.m_copyButton = new TD.SandBar.ButtonItem();
            this.m_clearButton = new TD.SandBar.ButtonItem();
            this.m_wordWrapButton = new TD.SandBar.ButtonItem();
            this.m_traceLevelComboBox = new TD.SandBar.ComboBoxItem();
            this.m_enableProfilingButton = new TD.SandBar.ButtonItem();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // m_splitContainer
            // 
            this.m_splitContainer.AccessibleDescription = null;
            this.m_splitContainer.AccessibleName = null;
            resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
            this.m_splitContainer.BackgroundImage = null;
            this.m_splitContainer.Font = null;
            this.m_splitContainer.Name = "m_splitContainer";
            // 
            // m_splitContainer.Panel1
            // 
            this.m_splitContainer.Panel1.AccessibleDescription = null;
            this.m_splitContainer.Panel1.AccessibleName = null;
            resources.ApplyResources(this.m_splitContainer.Panel1, "m_splitContainer.Panel1");
            this.m_splitContainer.Panel1.BackgroundImage = null;
            this.m_splitContainer.Panel1.Controls.Add(this.m_dataGridView);
            this.m_splitContainer.Panel1.Font = null;
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.AccessibleDescription = null;
            this.m_splitContainer.Panel2.AccessibleName = null;
            resources.ApplyResources(this.m_splitContainer.Panel2, "m_splitContainer.Panel2");
            this.m_splitContainer.Panel2.BackgroundImage = null;
            this.m_splitContainer.Panel2.Controls.Add(this.m_textBox);
            this.m_splitContainer.Panel2.Font = null;
            // 
            // m_dataGridView
            // 
            this.m_dataGridView.AccessibleDescription = null;
            this.m_dataGridView.AccessibleName = null;
            this.m_dataGridView.AllowUserToAddRows = false;
            this.m_dataGridView.AllowUserToDeleteRows = false;
            this.m_dataGridView.AllowUserToResizeRows = false;
            resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
            this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_dataGridView.BackgroundImage = null;
            this.m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_typeColumn,
            this.m_dateColumn,
            this.m_messageColumn});
            this.m_dataGridView.Font = null;
            this.m_dataGridView.MultiSelect = false;
            this.m_dataGridView.Name = "m_dataGridView";
            this.m_dataGridView.ReadOnly = true;
            this.m_dataGridView.RowHeadersVisible = false;
            this.m_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_dataGridView.VirtualMode = true;
            this.m_dataGridView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.OnCellValueNeeded);
            this.m_dataGridView.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
            // 
            // m_typeColumn
            // 
            resources.ApplyResources(this.m_typeColumn, "m_typeColumn");
            this.m_typeColumn.Name = "m_typeColumn";
            this.m_typeColumn.ReadOnly = true;
            // 
            // m_dateColumn
            // 
            resources.ApplyResources(this.m_dateColumn, "m_dateColumn");
            this.m_dateColumn.Name = "m_dateColumn";
            this.m_dateColumn.ReadOnly = true;
            // 
            // m_messageColumn
            // 
            resources.ApplyResources(this.m_messageColumn, "m_messageColumn");
            this.m_messageColumn.Name = "m_messageColumn";
            this.m_messageColumn.ReadOnly = true;
            // 
            // m_textBox
            // 
            this.m_textBox.AccessibleDescription = null;
            this.m_textBox.AccessibleName = null;
            resources.ApplyResources(this.m_textBox, "m_textBox");
            this.m_textBox.BackColor = System.Drawing.SystemColors.Window;
            this.m_textBox.BackgroundImage = null;
            this.m_textBox.Font = null;
            this.m_textBox.Name = "m_textBox";
            this.m_textBox.ReadOnly = true;
            // 
            // m_toolBar
            // 
            this.m_toolBar.AccessibleDescription = null;
            this.m_toolBar.AccessibleName = null;
            resources.ApplyResources(this.m_toolBar, "m_toolBar");
            this.m_toolBar.BackgroundImage = null;
            this.m_toolBar.Font = null;
            this.m_toolBar.Guid = new System.Guid("d492df9c-8385-435d-87c9-2e9a6285368d");
            this.m_toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.m_lockButton,
            this.m_copyButton,
            this.m_clearButton,
            this.m_wordWrapButton,
            this.m_traceLevelComboBox,
            this.m_enableProfilingButton});
            this.m_toolBar.Name = "m_toolBar";
            this.m_toolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
            // 
            // m_lockButton
            // 
            this.m_lockButton.BeginGroup = true;
            this.m_lockButton.Icon = ((System.Drawing.Icon)(resources.GetObject("m_lockButton.Icon")));
            resources.ApplyResources(this.m_lockButton, "m_lockButton");
            this.m_lockButton.Activate += new System.EventHandler(this.OnLockButton);
            // 
            // m_copyButton
            // 
            this.m_copyButton.BeginGroup = true;
            this.m_copyButton.Icon = ((System.Drawing.Icon)(resources.GetObject("m_copyButton.Icon")));
            resources.ApplyResources(this.m_copyButton, "m_copyButton");
            this.m_copyButton.Activate += new System.EventHandler(this.OnCopyButton);
            // 
            // m_clearButton
            // 
            this.m_clearButton.BeginGroup = true;
            this.m_clearButton.Icon = ((System.Drawing.Icon)(resources.GetObject("m_clearButton.Icon")));
            resources.ApplyResources(this.m_clearButton, "m_clearButton");
            this.m_clearButton.Activate += new System.EventHandler(this.OnClearButton);
            // 
            // m_wordWrapButton
            // 
            this.m_wordWrapButton.BeginGroup = true;
            this.m_wordWrapButton.Icon = ((System.Drawing.Icon)(resources.GetObject("m_wordWrapButton.Icon")));
            resources.ApplyResources(this.m_wordWrapButton, "m_wordWrapButton");
            this.m_wordWrapButton.Activate += new System.EventHandler(this.OnWordWrapButton);
            // 
            // m_traceLevelComboBox
            // 
            this.m_traceLevelComboBox.BeginGroup = true;
            this.m_traceLevelComboBox.ControlHeight = 21;
            resources.ApplyResources(this.m_traceLevelComboBox, "m_traceLevelComboBox");
            this.m_traceLevelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_traceLevelComboBox.MinimumControlWidth = 150;
            this.m_traceLevelComboBox.Activate += new System.EventHandler(this.OnTraceLevelComboBox);
            // 
            // m_enableProfilingButton
            // 
            this.m_enableProfilingButton.AutoToggle = TD.SandBar.AutoToggleType.CheckOnClick;
            this.m_enableProfilingButton.Icon = ((System.Drawing.Icon)(resources.GetObject("m_enableProfilingButton.Icon")));
            resources.ApplyResources(this.m_enableProfilingButton, "m_enableProfilingButton");
            this.m_enableProfilingButton.Activate += new System.EventHandler(this.OnEnableProfilingButton);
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
            // TraceSourceLogControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.m_splitContainer);
            this.Controls.Add(this.m_toolBar);
            this.Font = null;
            this.Name = "TraceSourceLogControl";
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel2.ResumeLayout(false);
            this.m_splitContainer.Panel2.PerformLayout();
            this.m_splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Private Members
        /// <summary>
        /// Null when no listener is attached; UpdateUI then disables the toolbar and empties the
        /// grid.
        /// </summary>
        private StringsWriterTraceListener m_listener;

        private IContainer components;
        private SplitContainer m_splitContainer;
        private DataGridView m_dataGridView;
        private TextBox m_textBox;
        private TD.SandBar.ToolBar m_toolBar;
        private TD.SandBar.ButtonItem m_lockButton;
        private TD.SandBar.ButtonItem m_copyButton;
        private TD.SandBar.ButtonItem m_clearButton;
        private TD.SandBar.ButtonItem m_wordWrapButton;
        private TD.SandBar.ComboBoxItem m_traceLevelComboBox;
        private TD.SandBar.ButtonItem m_enableProfilingButton;

        /// <summary>
        /// Each icon is converted once per control into a bitmap for the type column, and
        /// OnCellValueNeeded hands out the same instance for every row of that event type.
        /// </summary>
        private readonly Image m_criticalImage = Ralvatix.Tools.Resources.LR.GetIcon("CriticalError.ico").ToBitmap();
        private readonly Image m_errorImage = Ralvatix.Tools.Resources.LR.GetIcon("exclamation_small.ico").ToBitmap();
        private readonly Image m_warningImage = Ralvatix.Tools.Resources.LR.GetIcon("Warning.ico").ToBitmap();
        private readonly Image m_informationImage = Ralvatix.Tools.Resources.LR.GetIcon("InformationBlue.ico").ToBitmap();
        private readonly Image m_verboseImage = Ralvatix.Tools.Resources.LR.GetIcon("Paper.ico").ToBitmap();
        private readonly Image m_startImage = Ralvatix.Tools.Resources.LR.GetIcon("Play.ico").ToBitmap();
        private readonly Image m_stopImage = Ralvatix.Tools.Resources.LR.GetIcon("Stop.ico").ToBitmap();
        private readonly Image m_suspendImage = Ralvatix.Tools.Resources.LR.GetIcon("Suspend.ico").ToBitmap();
        private readonly Image m_resumeImage = Ralvatix.Tools.Resources.LR.GetIcon("Resume.ico").ToBitmap();
        private readonly Image m_transferImage = Ralvatix.Tools.Resources.LR.GetIcon("Transfer.ico").ToBitmap();
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        /// <summary>
        /// The grid holds these three columns in the order type, date, message, matching the column
        /// indexes 0, 1 and 2 that OnCellValueNeeded branches on.
        /// </summary>
        private DataGridViewImageColumn m_typeColumn;
        private DataGridViewTextBoxColumn m_dateColumn;
        private DataGridViewTextBoxColumn m_messageColumn;
        #endregion
    }
}
