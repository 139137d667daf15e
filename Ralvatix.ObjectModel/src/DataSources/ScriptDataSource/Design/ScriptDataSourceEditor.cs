/*
 * Edits the column list of a script data source in a grid, with toolbar buttons to add, remove and
 * reorder columns and to open the script. The columns are deep-cloned into a BindingList when the
 * control is built, so grid edits touch only that copy. EndEdit, which Dispose also calls, commits
 * the pending row edit and writes the copy back as the descriptor's Columns array, unless the
 * descriptor is read-only. Button states are recomputed after every toolbar click, toolbar paint
 * and grid selection change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.DataSources.ScriptDataSource.Design
{
    internal sealed partial class ScriptDataSourceEditor : UserControl
    {
        private readonly ScriptDataSourceDescriptorSheet m_sheet;
        /// <summary>
        /// Working copy bound to the grid. The constructor replaces it with the clone of the
        /// descriptor's columns.
        /// </summary>
        private readonly BindingList<TableColumn> m_columnsToEdit = new BindingList<TableColumn>();

        public ScriptDataSourceEditor()
            : this(null)
        {
        }

        public ScriptDataSourceEditor(ScriptDataSourceDescriptorSheet sheet)
        {
            m_sheet = sheet;
            // InitializeComponent must run first, because it creates m_bindingSource and the grid
            // columns that the following lines bind.
            InitializeComponent();

            // Cloning keeps grid edits off the descriptor's own TableColumn objects until EndEdit
            // copies the list back.
            m_columnsToEdit = new BindingList<TableColumn>(DataSourceDescriptor.Columns.ToList().DeepClone());
            m_bindingSource.DataSource = m_columnsToEdit;

            // The Type combo column offers every value of AttributeValue.TypeCode.
            typeDataGridViewTextBoxColumn.DataSource = Enum.GetValues(typeof(AttributeValue.TypeCode));

            UpdateReadOnlyState(m_sheet.IsReadOnly);

            InitToolbar();
        }

        private ScriptDataSourceDescriptor DataSourceDescriptor
        {
            get
            {
                return (ScriptDataSourceDescriptor)m_sheet.DataSourceDescriptor;
            }
        }

        public void UpdateReadOnlyState(bool isReadOnly)
        {
            m_tbAdd.Enabled = !isReadOnly;
            m_tbRemove.Enabled = !isReadOnly;
            m_tbEditScript.Enabled = !isReadOnly;
            m_tbMoveUp.Enabled = !isReadOnly;
            m_tbMoveDown.Enabled = !isReadOnly;
            m_dgvColumns.ReadOnly = isReadOnly;
        }

        public void EndEdit()
        {
            // In read-only mode nothing is written back, and the pending grid edit is not
            // committed either.
            if (!DataSourceDescriptor.IsReadOnly)
            {
                m_bindingSource.EndEdit();
                DataSourceDescriptor.Columns = m_columnsToEdit.ToArray();
            }
        }

        private void InitToolbar()
        {
            m_tbMoveUp.Image = Resources.LR.GetIcon("UpArrow.ico").ToBitmap();
            m_tbMoveDown.Image = Resources.LR.GetIcon("DownArrow.ico").ToBitmap();
        }

        private void AddColumn()
        {
            m_columnsToEdit.Add(new TableColumn() { Name = GetUniqueName() });
        }

        private void RemoveColumn()
        {
            // MultiSelect is off in the grid, so at most one row is selected. Its row.Index is
            // used as the index into m_columnsToEdit.
            foreach (DataGridViewRow row in m_dgvColumns.SelectedRows)
            {
                m_columnsToEdit.RemoveAt(row.Index);
            }
        }

        private void EditScript()
        {
            ScriptModuleEditor editor = new ScriptModuleEditor();
            editor.EditValue(DataSourceDescriptor);
        }

        private void MoveUp()
        {
            int position = m_bindingSource.Position;

            // The first row cannot move up.
            if (position == 0)
                return;

            // List change events are switched off so the remove and the insert don't each refresh
            // the grid; ResetBindings then refreshes it once. For example, an item at position 2
            // is removed, reinserted at 1 and made current, so the selection follows it.
            m_bindingSource.RaiseListChangedEvents = false;
            object item = m_bindingSource.Current;
            m_bindingSource.Remove(item);
            --position;
            m_bindingSource.Insert(position, item);
            m_bindingSource.Position = position;
            m_bindingSource.RaiseListChangedEvents = true;
            m_bindingSource.ResetBindings(false);
        }

        private void MoveDown()
        {
            int position = m_bindingSource.Position;

            // The last row cannot move down. With an empty list, Count - 1 is -1, which is also
            // the Position of an empty binding source.
            if (position == m_bindingSource.Count - 1)
                return;

            m_bindingSource.RaiseListChangedEvents = false;
            object item = m_bindingSource.Current;
            m_bindingSource.Remove(item);
            ++position;
            m_bindingSource.Insert(position, item);
            m_bindingSource.Position = position;
            m_bindingSource.RaiseListChangedEvents = true;
            m_bindingSource.ResetBindings(false);
        }

        /// <summary>
        /// With 3 rows and row 2 current, Move Down is disabled and Move Up is enabled.
        /// </summary>
        private void UpdateButtonsState()
        {
            // With zero or one row both move buttons stay disabled; in read-only state they stay
            // disabled as well.
            m_tbMoveDown.Enabled = !m_dgvColumns.ReadOnly && m_bindingSource.Count > 1 && m_bindingSource.Position != m_bindingSource.Count - 1;
            m_tbMoveUp.Enabled = !m_dgvColumns.ReadOnly && m_bindingSource.Count > 1 && m_bindingSource.Position != 0;
        }

        private string GetUniqueName()
        {
            // Tries the plain resource name first, then appends 1, 2, and so on until no column
            // has that name. With "Column" and "Column1" taken, the result is "Column2". Here done
            // means the name was taken and the loop tries again.
            int index = 1;
            string uniqueName = Resources.Strings.Column;
            bool done;
            do
            {
                done = false;
                string currentName = uniqueName;
                if (m_columnsToEdit.Any(item => item.Name.Equals(currentName)))
                {
                    uniqueName = Resources.Strings.Column + (index++);
                    done = true;
                }
            }
            while (done);

            return uniqueName;
        }

        private void m_toolBar_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == m_tbAdd)
            {
                AddColumn();
            }
            else if (e.ClickedItem == m_tbRemove)
            {
                RemoveColumn();
            }
            else if (e.ClickedItem == m_tbEditScript)
            {
                EditScript();
            }
            else if (e.ClickedItem == m_tbMoveUp)
            {
                MoveUp();
            }
            else if (e.ClickedItem == m_tbMoveDown)
            {
                MoveDown();
            }

            UpdateButtonsState();
        }

        private void m_toolBar_Paint(object sender, PaintEventArgs e)
        {
            UpdateButtonsState();
        }

        private void m_dgvColumns_SelectionChanged(object sender, EventArgs e)
        {
            UpdateButtonsState();
        }
    }
}
