/*
 * Edits a table of event groups, each with a number, a name and an event type, in a grid backed by
 * the shared AlarmManagerDictionaries. InitControls rebuilds the grid from the shared
 * GroupsDictionary when the control is built, when it becomes visible and when that dictionary
 * raises its change event. AcceptChanges turns the committed grid rows back into a
 * GroupsDictionary. The page writes that result to the shared dictionaries when it is validated
 * and to the AlarmManager in ApplyChanges. The Save and Load buttons move the rows through a
 * stream as a SOAP-serialized object[n,3] array, and loaded data passes through
 * DictionaryImportForm.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using EventType = Ralvatix.Tools.Alarms.EventType;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.Design
{
    using Resources = Ralvatix.ObjectModel.AlarmService.Resources.Strings;

    /// <summary>
    /// Hosted as a property sheet, with IDirtyState reporting whether the grid holds edits that
    /// ApplyChanges has not yet pushed to the manager.
    /// </summary>
    internal sealed class GroupsDictionaryEditor : 
        UserControl, IPropertySheet, 
        IDirtyState, IHelpAvailable
    {
        #region IPropertySheet Members

        /// <summary>
        /// Confirms that current property page can store its values.
        /// </summary>
        /// <param name="message">Error message.</param>
        /// <returns>
        /// <b>True</b> if the class instance can be updated; otherwise; <b>false</b>.
        /// </returns>
        public bool Validate(out string message)
        {
            message = string.Empty;
            // Stops at the first row that fails, so the message always describes a single row; the
            // number column is not checked because SetDefaultValues fills it and the column is
            // read-only.
            foreach (DataGridViewRow row in m_dgDictionary.Rows)
            {
                // The placeholder new row holds default values but is not a committed entry, so it
                // is skipped here, as it is in AcceptChanges.
                if (!row.IsNewRow)
                {
                    if (string.IsNullOrEmpty((string)row.Cells["m_colGroupName"].Value))
                    {
                        message = Resources.MessageCannotBeEmpty;
                        return false;
                    }
                    if (row.Cells["m_colEventType"].Value == null)
                    {
                        message = Resources.TypeCannotBeEmpty;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Saves changes made on the page and stores them into class instance.
        /// </summary>
        /// <seealso cref="IPropertySheet.Validate"/>
        public void ApplyChanges()
        {
            // AcceptChanges casts cell values directly, so this expects a grid that has passed
            // Validate, as the seealso points out.
            m_manager.GroupsDictionary = AcceptChanges();
            // The events dictionary is passed on together with the groups, so the manager gets
            // both from the same shared object.
            m_manager.EventsDictionary = m_dictionaries.EventsDictionary;
            // Once the manager holds the changes, it is marked dirty and the page's own flag is
            // cleared.
            m_manager.IsDirty = true;
            m_isDirty = false;
        }

        #endregion

        #region IHelpAvailable

        public bool IsHelpAvailable
        {
            get { return true; }
        }

        public void ShowHelp()
        {
            HelpUtilities.ShowTopic(this, "EventsDictionary");
        }

        #endregion

        #region IDirtyState
        public bool IsDirty
        {
            get
            {
                return m_isDirty;
            }
            set
            {
                m_isDirty = value;
            }
        }
        #endregion



        /// <summary>
        /// Initializes a new instance of the <see cref="GroupsDictionaryEditor"/> class.
        /// </summary>
        /// <param name="dictionaries">The dictionaries.</param>
        /// <param name="manager">The alarm manager.</param>
        public GroupsDictionaryEditor(AlarmManagerDictionaries dictionaries, AlarmManager manager)
        {
            Constraints.CheckNotNull(dictionaries, "dictionaries");
            Constraints.CheckNotNull(manager, "manager");
            
            m_dictionaries = dictionaries;
            m_manager = manager;
            // Must run before the lines below, which use the grid and the event type column that
            // it creates.
            InitializeComponent();

            Dock = DockStyle.Fill;

            // Replaces the Simple style that InitializeComponent sets, so the type cell accepts
            // only listed items.
            m_colEventType.DropDownStyle = ComboBoxStyle.DropDownList;

            // Attached in code rather than in the designer so that InitControls can detach it
            // while it clears the grid.
            m_dgDictionary.RowsRemoved += OnRowRemoved;

            // Fills the grid before the visibility and change handlers are attached.
            InitControls();
            
            Validated += PageValidated;
            VisibleChanged += PageVisibleChanged;
            m_dictionaries.GroupsDictionaryChanged += GroupsDictionaryChanged;

            // Outside design mode the whole page is read-only.
            Enabled = m_manager.IsDesignMode;
        }

        /// <summary>
        /// Called when a row is removed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewRowsRemovedEventArgs"/> instance containing the event data.</param>
        private void OnRowRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            m_isDirty = true;
        }

        private void GroupsDictionaryChanged(object sender, EventArgs e)
        {
            // Rebuilds the grid from the shared dictionary and discards any grid edits that were
            // not written back.
            InitControls();
        }

        private void PageVisibleChanged(object sender, EventArgs e)
        {
            // Refreshes on every show, so the grid reflects changes made while the page was
            // hidden.
            if (Visible)
            {
                InitControls();
            }
        }

        private void PageValidated(object sender, EventArgs e)
        {
            string message;
            // Only a valid grid is written back; the message is dropped and an invalid grid leaves
            // the shared dictionary unchanged.
            if(Validate(out message))
            {
                m_dictionaries.GroupsDictionary = AcceptChanges();
            }
        }

        private void m_dgDictionaryDefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
        {
            // Raised when the user starts typing in the new row, so the row gets a free number, a
            // default name and the first event type.
            SetDefaultValues(e.Row);
        }

        private void m_dgDictionaryRowLeave(object sender, DataGridViewCellEventArgs e)
        {
            // The new row keeps its defaults only while it is current; clearing them on leave
            // makes it look empty again, and RowEnter fills them back in.
            if (m_dgDictionary.Rows[e.RowIndex].IsNewRow)
            {
                m_dgDictionary.Rows[e.RowIndex].Cells["m_colNumber"].Value = null;
                SetToolTipValue(m_dgDictionary.Rows[e.RowIndex].Cells["m_colNumber"]);
                m_dgDictionary.Rows[e.RowIndex].Cells["m_colGroupName"].Value = null;
                SetToolTipValue(m_dgDictionary.Rows[e.RowIndex].Cells["m_colGroupName"]);
                m_dgDictionary.Rows[e.RowIndex].Cells["m_colEventType"].Value = null;
                SetToolTipValue(m_dgDictionary.Rows[e.RowIndex].Cells["m_colEventType"]);
            }
        }

        private void m_dgDictionaryRowEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Fills the new row as soon as it is entered, before the user types, to match
            // DefaultValuesNeeded.
            if (m_dgDictionary.Rows[e.RowIndex].IsNewRow)
            {
                SetDefaultValues(m_dgDictionary.Rows[e.RowIndex]);
            }
        }

        private void m_btnSaveClick(object sender, EventArgs e)
        {
            string message;
            if (Validate(out message))
            {
                Stream fs;
                int fileType;
                // The helper returns false when no stream is chosen, and then nothing is written.
                if (DictionaryHelper.SaveDictionaryStream(Resources.EventLogGroups_DictFilters, out fs, out fileType))
                {
                    try
                    {
                        // WriteDictionaryData catches only SerializationException, so other errors
                        // such as I/O failures reach this handler, which logs them and shows them;
                        // the stream is disposed either way.
                        WriteDictionaryData(fs, AcceptChanges());
                    }
                    catch (Exception ex)
                    {
                        AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0, ex);
                        MessageBox.Show(ex.Message, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    finally
                    {
                        fs.Dispose();
                    }
                }
            }
            else
            {
                MessageBox.Show(message, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void m_btnLoadClick(object sender, EventArgs e)
        {
            Stream fs;
            int fileType;
            if (DictionaryHelper.OpenDictionaryStream(Resources.EventLogGroups_DictFilters, out fs, out fileType))
            {
                try
                {
                    // Pushes the current grid into the shared dictionary first, so the import form
                    // compares against what the user sees.
                    m_dictionaries.GroupsDictionary = AcceptChanges();
                    GroupsDictionary dict;
                    if (!ReadDictionaryData(fs, out dict))
                    {
                        // A stream that is not the expected format ends the load here, and the
                        // finally block still disposes the stream.
                        MessageBox.Show(Resources.FileFormatError, Resources.DocumentLoadError, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    using (DictionaryImportForm frm = new DictionaryImportForm(m_dictionaries, dict))
                    {
                        if (frm.ShowDialog(this) == DialogResult.OK)
                        {
                            // Only a confirmed import marks the page dirty.
                            m_isDirty = true;
                        }
                    }
                }
                finally
                {
                    fs.Dispose();
                }
            }
        }


  
        private void InitControls()
        {
            InitComboBoxes();
            m_dgDictionary.RowsRemoved -= OnRowRemoved; //avoid raising mark dirty event
            // Clearing raises RowsRemoved once for each row, which would otherwise mark the page
            // dirty on every refresh.
            m_dgDictionary.Rows.Clear();
            m_dgDictionary.RowsRemoved += OnRowRemoved;
            // Both arrays are sized by the dictionary's Count, and the copy below expects
            // EventGroups to hold exactly that many keys.
            var rows = new DataGridViewRow[m_dictionaries.GroupsDictionary.Count];
            var keys = new int[m_dictionaries.GroupsDictionary.Count];
            m_dictionaries.GroupsDictionary.EventGroups.Keys.CopyTo(keys, 0);
            // Sorting puts the rows in ascending group number order, so keys 5, 1, 3 become rows
            // 1, 3, 5.
            Array.Sort(keys);

            int i = 0;
            foreach (int key in keys)
            {
                int typeId = m_dictionaries.GroupsDictionary.EventGroups[key].EventType;
                // Each row gets its own item wrapping the type id, with the enum display name as
                // the shown text.
                var item = new ComboBoxItem(typeId, typeId.GetEnumValueDisplayName(typeof(EventType)));
                var row = new DataGridViewRow();
                
                // Cell values are given in column order: number, name, then type item.
                row.CreateCells(m_dgDictionary, key, m_dictionaries.GroupsDictionary.EventGroups[key].Name, item);

                rows[i++] = row;
                foreach (DataGridViewCell cell in row.Cells)
                {
                    SetToolTipValue(cell);
                }
            }
            // Adds all rows in one call instead of one at a time.
            m_dgDictionary.Rows.AddRange(rows);
        }

        private void InitComboBoxes()
        {
            var enumType = typeof(EventType);
            var types = new List<object>();
            foreach (int val in Enum.GetValues(enumType))
            {
                // EventType.All is left out of the list, so every group gets a single specific
                // type.
                if (val != (int)EventType.All)
                {
                    types.Add(new ComboBoxItem(val, val.GetEnumValueDisplayName(enumType)));
                }
            }
            m_colEventType.Items = types;
        }



        /// <summary>
        /// Reads the dictionary data.
        /// </summary>
        /// <param name="fs">Source stream.</param>
        /// <param name="dict">The dict.</param>
        public static bool ReadDictionaryData(Stream fs, out GroupsDictionary dict)
        {
            // Created before the try, so the out value is never null, though after a failure it
            // may hold a partial set of entries.
            dict = new GroupsDictionary();
            try
            {
                var formatter = new SoapFormatter();
                var savedData = (object[,])formatter.Deserialize(fs);
                // Length of a two-dimensional array counts every element, so dividing by the three
                // columns gives the row count; for example, 12 elements make 4 rows.
                for (int i = 0, count = savedData.Length / 3; i < count; i++)
                {
                    // A wrong element type throws an InvalidCastException, which is caught below,
                    // logged, and turned into a false result.
                    var id = (int)savedData[i, 0];
                    var name = (string)savedData[i, 1];
                    var ev = (int)savedData[i, 2];
                    dict.Add(id, name, ev);
                }

                return true;
            }
            catch(Exception ex)
            {
                AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0, Resources.EventLogReadGroupsDictionaryDataWarning, ex);
            }
            return false;
        }

        /// <summary>
        /// Writes the dictionary data.
        /// </summary>
        /// <param name="fs">Target stream.</param>
        /// <param name="dict">The dict.</param>
        private void WriteDictionaryData(Stream fs, IGroupsDictionary dict)
        {
            var formatter = new SoapFormatter();
            try
            {
                // Builds one row per group, with the columns id, name and event type, matching
                // what ReadDictionaryData expects.
                var dataToSave = new object[dict.Count, 3];
                int i = 0;
                // Rows follow the enumeration order of the keys and are not sorted as they are in
                // InitControls.
                foreach (int key in dict.EventGroups.Keys)
                {
                    dataToSave[i, 0] = key;
                    dataToSave[i, 1] = dict.EventGroups[key].Name;
                    dataToSave[i, 2] = dict.EventGroups[key].EventType;
                    i++;
                }

                formatter.Serialize(fs, dataToSave);
            }
            catch(SerializationException ex)
            {
                AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0, "Ошибка при попытке экспортировать словарь серьезности ", ex);
            }
        }

        private GroupsDictionary AcceptChanges()
        {
            // Returns a new dictionary on every call, so callers never share the instance that the
            // grid produced.
            var dict = new GroupsDictionary();
            foreach(DataGridViewRow row in m_dgDictionary.Rows)
            {
                if (!row.IsNewRow)
                {
                    // The number cell holds a boxed int and the type cell a ComboBoxItem, so these
                    // casts need non-null values, which Validate checks for the name and type.
                    dict.Add((int) row.Cells["m_colNumber"].Value, (string) row.Cells["m_colGroupName"].Value, ((ComboBoxItem) row.Cells["m_colEventType"].Value).Id);
                }
            }
            return dict;
        }

        private void SetDefaultValues(DataGridViewRow row)
        {
            // RowCount includes the new row, so a count of 1 means there are no real rows yet and
            // numbering starts at 1.
            row.Cells["m_colNumber"].Value = m_dgDictionary.RowCount > 1 ? GetNewNumber() : 1;
            SetToolTipValue(row.Cells["m_colNumber"]);
            row.Cells["m_colGroupName"].Value = Resources.NewGroupEvent;
            SetToolTipValue(row.Cells["m_colGroupName"]);

            // Defaults to the first type in the list, or null when the list is empty, which
            // Validate then reports.
            row.Cells["m_colEventType"].Value = ((List<object>)m_colEventType.Items).Count > 0 ? ((List<object>)m_colEventType.Items)[0] : null;
            SetToolTipValue(row.Cells["m_colEventType"]);
        }



        /// <summary>
        /// Returns the smallest positive number not used by a committed row; with numbers 1, 2 and
        /// 4 it returns 3, and with no rows it returns 1.
        /// </summary>
        private int GetNewNumber()
        {
            List<int> numbers = new List<int>(m_dgDictionary.Rows.Count);
            foreach (DataGridViewRow row in m_dgDictionary.Rows)
            {
                if (!row.IsNewRow)
                {
                    numbers.Add((int)row.Cells["m_colNumber"].Value);
                }
            }

            int i = 1;
            // A linear search inside the loop makes the cost grow with the square of the row
            // count, which is acceptable for grid-sized lists.
            while (numbers.Contains(i))
            {
                i++;
            }
            return i;
        }

        private void SetToolTipValue(DataGridViewCell cell)
        {
            // The tooltip repeats the full cell text, so long names stay readable in narrow
            // columns; a null value gives an empty tooltip.
            cell.ToolTipText = cell.Value == null ? "" : cell.Value.ToString();
        }

        private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells report an index of -1 and have no cell to update.
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
            {
                SetToolTipValue(m_dgDictionary[e.ColumnIndex, e.RowIndex]);
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Shared with the import form and other pages; changes to its GroupsDictionary raise the
        /// event that rebuilds this grid.
        /// </summary>
        private readonly AlarmManagerDictionaries m_dictionaries;
        /// <summary>
        /// Set by edits, removals and confirmed imports, and cleared only by ApplyChanges.
        /// </summary>
        private bool m_isDirty;
        private readonly AlarmManager m_manager;

        /// <summary>
        /// Combobox item
        /// </summary>
        private class ComboBoxItem
        {
            /// <summary>
            /// The event type id that AcceptChanges stores.
            /// </summary>
            public readonly int Id;
            private readonly string m_name;
            
            public ComboBoxItem(int id, string name)
            {
                Id = id;
                m_name = name;
            }

            /// <summary>
            /// The grid's combo box shows the text from ToString, so the display name appears in
            /// place of the numeric id.
            /// </summary>
            public override string ToString()
            {
                return m_name;
            }
        }

        #region Component designer

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private Button m_btnSave;
        private Button m_btnLoad;
        private DataGridView m_dgDictionary;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn m_colNumber;
        private DataGridViewTextBoxColumn m_colGroupName;
        /// <summary>
        /// Its Items property is a List&lt;object&gt;; SetDefaultValues casts it to take the first
        /// entry.
        /// </summary>
        private DataGridComboBoxColumn m_colEventType;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                // Detaches from the shared dictionaries, which outlive this control, so that a
                // disposed control is not called back or kept reachable.
                m_dictionaries.GroupsDictionaryChanged -= GroupsDictionaryChanged;
            }
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GroupsDictionaryEditor));
            m_btnSave = new Button();
            m_btnLoad = new Button();
            m_dgDictionary = new DataGridView();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            m_colNumber = new DataGridViewTextBoxColumn();
            m_colGroupName = new DataGridViewTextBoxColumn();
            m_colEventType = new DataGridComboBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(m_dgDictionary)).BeginInit();
            SuspendLayout();
            // 
            // m_btnSave
            // 
            m_btnSave.AccessibleDescription = null;
            m_btnSave.AccessibleName = null;
            resources.ApplyResources(m_btnSave, "m_btnSave");
            m_btnSave.BackgroundImage = null;
            m_btnSave.Font = null;
            m_btnSave.Name = "m_btnSave";
            m_btnSave.UseVisualStyleBackColor = true;
            m_btnSave.Click += new EventHandler(m_btnSaveClick);
            // 
            // m_btnLoad
            // 
            m_btnLoad.AccessibleDescription = null;
            m_btnLoad.AccessibleName = null;
            resources.ApplyResources(m_btnLoad, "m_btnLoad");
            m_btnLoad.BackgroundImage = null;
            m_btnLoad.Font = null;
            m_btnLoad.Name = "m_btnLoad";
            m_btnLoad.UseVisualStyleBackColor = true;
            m_btnLoad.Click += new EventHandler(m_btnLoadClick);
            // 
            // m_dgDictionary
            // 
            m_dgDictionary.AccessibleDescription = null;
            m_dgDictionary.AccessibleName = null;
            resources.ApplyResources(m_dgDictionary, "m_dgDictionary");
            m_dgDictionary.BackgroundImage = null;
            m_dgDictionary.BorderStyle = System.Windows.Forms.BorderStyle.None;
            m_dgDictionary.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            m_dgDictionary.Columns.AddRange(new DataGridViewColumn[] {
            m_colNumber,
            m_colGroupName,
            m_colEventType});
            m_dgDictionary.Font = null;
            m_dgDictionary.MultiSelect = false;
            m_dgDictionary.Name = "m_dgDictionary";
            m_dgDictionary.ShowRowErrors = false;
            m_dgDictionary.CellValueChanged += new DataGridViewCellEventHandler(OnCellValueChanged);
            m_dgDictionary.RowEnter += new DataGridViewCellEventHandler(m_dgDictionaryRowEnter);
            m_dgDictionary.RowLeave += new DataGridViewCellEventHandler(m_dgDictionaryRowLeave);
            m_dgDictionary.DefaultValuesNeeded += new DataGridViewRowEventHandler(m_dgDictionaryDefaultValuesNeeded);
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn2
            // 
            resources.ApplyResources(dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // m_colNumber
            // 
            resources.ApplyResources(m_colNumber, "m_colNumber");
            m_colNumber.Name = "m_colNumber";
            m_colNumber.ReadOnly = true;
            // 
            // m_colGroupName
            // 
            resources.ApplyResources(m_colGroupName, "m_colGroupName");
            m_colGroupName.Name = "m_colGroupName";
            m_colGroupName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // m_colEventType
            // 
            m_colEventType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            resources.ApplyResources(m_colEventType, "m_colEventType");
            m_colEventType.Items = (List<object>)resources.GetObject("m_colEventType.Items");
            ((DataGridViewColumn)m_colEventType).Name = "m_colEventType";
            ((DataGridViewBand)m_colEventType).Resizable = DataGridViewTriState.True;
            // 
            // GroupsDictionaryEditor
            // 
            AccessibleDescription = null;
            AccessibleName = null;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackgroundImage = null;
            Controls.Add(m_dgDictionary);
            Controls.Add(m_btnLoad);
            Controls.Add(m_btnSave);
            Font = null;
            MinimumSize = new Size(400, 300);
            Name = "GroupsDictionaryEditor";
            ((System.ComponentModel.ISupportInitialize)(m_dgDictionary)).EndInit();
            ResumeLayout(false);

        }

        #endregion
        #endregion

        
    }
}
