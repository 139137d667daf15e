/*
 * Lets the user choose one of four ways of joining an imported groups dictionary with the current
 * one, and see the result before saving it. The form owns a GroupsDictionaryImportState that holds
 * all three dictionaries. The current and imported grids are filled once in the constructor. Each
 * change of the mode combo box runs the matching join on the state and refills the result grid. OK
 * asks the state to save and closes the form only if saving succeeds.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.Resources;

namespace Ralvatix.ObjectModel.AlarmService.Design
{
    /// <summary>
    /// Import of a groups dictionary: shows the current, the imported and the resulting
    /// dictionary for the chosen way of joining them, and saves the result on OK.
    /// </summary>
    internal class DictionaryImportForm : Form
    {
        private readonly DictinaryImportState m_state;
        private readonly DataGridView m_current;
        private readonly DataGridView m_import;
        private readonly DataGridView m_result;
        private readonly ComboBox m_mode;

        public DictionaryImportForm(AlarmManagerDictionaries dictionaries, GroupsDictionary importDictionary)
        {
            m_state = new GroupsDictionaryImportState(dictionaries, importDictionary);
            Text = Strings.DictionaryImport;
            StartPosition = FormStartPosition.CenterParent;
            m_current = CreateGrid();
            m_import = CreateGrid();
            m_result = CreateGrid();
            m_mode = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
            m_mode.Items.AddRange(new object[] { Strings.ReplaceAll, Strings.MergeWithReplace, Strings.MergeWithoutReplace, Strings.MergeAll });
            // The handler is attached before SelectedIndex is set at the end of the constructor,
            // so that first selection already runs a join and fills the result grid.
            m_mode.SelectedIndexChanged += OnModeChanged;

            var grids = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 1 };
            grids.Controls.Add(m_current, 0, 0);
            grids.Controls.Add(m_import, 1, 0);
            grids.Controls.Add(m_result, 2, 0);
            var ok = new Button { Text = Strings.OK, Dock = DockStyle.Bottom };
            ok.Click += OnOkClick;
            // The filling grid panel is added before the top and bottom controls, so that it takes
            // only the space they leave.
            Controls.Add(grids);
            Controls.Add(m_mode);
            Controls.Add(ok);

            m_state.ShowInGrid(m_current, DictinaryImportState.Dictionary.Current);
            m_state.ShowInGrid(m_import, DictinaryImportState.Dictionary.Import);
            m_mode.SelectedIndex = 0;
        }

        private static DataGridView CreateGrid()
        {
            return new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false };
        }

        private void OnModeChanged(object sender, EventArgs e)
        {
            // The case numbers follow the order of the items added to the combo box, so reordering
            // those items changes which join each entry runs. Index 3 falls to default, as would
            // any other index.
            switch (m_mode.SelectedIndex)
            {
                case 0:
                    m_state.ReplaceAll();
                    break;
                case 1:
                    m_state.MergeWithReplace();
                    break;
                case 2:
                    m_state.MergeWithoutReplace();
                    break;
                default:
                    m_state.MergeAll();
                    break;
            }
            m_state.ShowInGrid(m_result, DictinaryImportState.Dictionary.Result);
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            // When saving fails, the form stays open and DialogResult is left unchanged.
            if (m_state.SaveChanges())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
