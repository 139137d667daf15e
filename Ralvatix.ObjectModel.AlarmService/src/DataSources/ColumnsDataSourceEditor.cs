/*
 * Shows each offered field as a checkbox, ticked when the name is already in the bound collection.
 * The collection stays in step as boxes change, and read-only mode disables the whole list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.Helpers;

namespace Ralvatix.ObjectModel.AlarmService.DataSources
{
    /// <summary>
    /// Editor of a data source's columns: a checked list of the fields it can give, bound to
    /// the descriptor's column names.
    /// </summary>
    internal class ColumnsDataSourceEditor : UserControl
    {
        private readonly CheckedListBox m_columns;
        private readonly ExtendedCollection<string> m_names;

        public ColumnsDataSourceEditor(IEnumerable<string> fields, ExtendedCollection<string> names, bool isReadOnly)
        {
            m_names = names;
            m_columns = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            foreach (string field in fields)
                m_columns.Items.Add(field, names.Contains(field));
            m_columns.ItemCheck += OnItemCheck;
            Controls.Add(m_columns);
            UpdateReadOnlyState(isReadOnly);
        }

        public void UpdateReadOnlyState(bool isReadOnly)
        {
            m_columns.Enabled = !isReadOnly;
        }

        private void OnItemCheck(object sender, ItemCheckEventArgs e)
        {
            var name = (string)m_columns.Items[e.Index];
            // ItemCheck fires before the box changes, so the new state comes from e.NewValue. The
            // Contains checks stop duplicate adds and removals of absent names.
            if (e.NewValue == CheckState.Checked && !m_names.Contains(name))
                m_names.Add(name);
            else if (e.NewValue != CheckState.Checked && m_names.Contains(name))
                m_names.Remove(name);
        }
    }
}
