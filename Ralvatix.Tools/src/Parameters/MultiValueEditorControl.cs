/*
 * Edits a multi-value parameter with a checked list. LoadValue puts each available-value row into
 * the list, in row order, and checks the rows whose "Value" appears in the default-value table.
 * Each later check or uncheck builds a table of the checked rows and raises ParameterValueChanged
 * with a new MultiRuntimeValue. The list item at index i stands for available row i.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Ralvatix.Tools.Parameters
{
    /// <summary>
    /// Drop-down editor of a multi-value parameter: the available values with a check box each;
    /// checking one gives a new value holding the checked rows.
    /// </summary>
    internal sealed class MultiValueEditorControl : UserControl
    {
        private readonly CheckedListBox m_list = new CheckedListBox();
        private MultiRuntimeValue m_value;
        private bool m_loading;

        public event EventHandler<ParameterValueEventArgs> ParameterValueChanged;

        public MultiValueEditorControl()
        {
            m_list.Dock = DockStyle.Fill;
            m_list.CheckOnClick = true;
            m_list.ItemCheck += OnItemCheck;
            Controls.Add(m_list);
            Size = new System.Drawing.Size(200, 150);
        }

        public void LoadValue(MultiRuntimeValue value)
        {
            m_value = value;
            // Stops OnItemCheck from reporting any check events raised while the list is refilled.
            m_loading = true;
            m_list.Items.Clear();
            if (value != null && value.AvailableValue != null)
            {
                foreach (DataRow row in value.AvailableValue.Rows)
                {
                    var element = new ParameterValueElement(row["Value"], row["Label"] as string);
                    m_list.Items.Add(element, IsSelected(value.MultiDefaultValue, element));
                }
            }
            m_loading = false;
        }

        private static bool IsSelected(DataTable selected, ParameterValueElement element)
        {
            // A default table without a "Value" column leaves every item unchecked.
            if (selected == null || !selected.Columns.Contains("Value"))
                return false;
            foreach (DataRow row in selected.Rows)
            {
                if (Equals(row["Value"], element.Value))
                    return true;
            }
            return false;
        }

        private void OnItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (m_loading || m_value == null)
                return;

            // Clone copies the columns but no rows, so only the imported checked rows end up in
            // the new table.
            var selected = m_value.AvailableValue.Clone();
            for (int i = 0; i < m_list.Items.Count; i++)
            {
                // ItemCheck fires before the state changes, so the clicked item's new state comes
                // from the event. For example, if B of A, B, C is checked and the user checks C,
                // then e.Index is 2 and rows 1 and 2 are imported.
                bool isChecked = i == e.Index ? e.NewValue == CheckState.Checked : m_list.GetItemChecked(i);
                if (isChecked)
                    selected.ImportRow(m_value.AvailableValue.Rows[i]);
            }

            // m_value itself is not replaced, so the list stays as loaded until LoadValue is
            // called again.
            var newValue = new MultiRuntimeValue(m_value.AvailableValue, selected, m_value.Name, m_value.ParameterID, m_value.DataType);
            var handler = ParameterValueChanged;
            if (handler != null)
                handler(this, new ParameterValueEventArgs(newValue));
        }
    }
}
