/*
 * Shows the given table names in a list filling the control, as the table-choice step of
 * SqlQueryWizard. The host reads TableName, learns of selection changes through SetDirtyEvent, and
 * calls Verify, which blocks moving on while no table is selected.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks.Wizard;

namespace DataBase.Tools
{
    /// <summary>
    /// Первая страница мастера SQL запроса: выбор таблицы.
    /// </summary>
    internal class SqlQueryWizardPage1 : UserControl, IWizardPage
    {
        private readonly ListBox _lbTables;
        private readonly SqlQueryWizard m_wizard;

        public SqlQueryWizardPage1(string tableName, List<string> tablesNames, SqlQueryWizard wizard)
        {
            m_wizard = wizard;
            _lbTables = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            if (tablesNames != null)
                foreach (string name in tablesNames)
                    _lbTables.Items.Add(name);
            // A tableName that is null or not in the list leaves no selection, so the next line
            // falls back to the first name.
            _lbTables.SelectedItem = tableName;
            if (_lbTables.SelectedIndex < 0 && _lbTables.Items.Count > 0)
                _lbTables.SelectedIndex = 0;
            // Subscribed after the initial selection, so setting it does not mark the page dirty.
            _lbTables.SelectedIndexChanged += (sender, e) => SetDirty();
            Controls.Add(_lbTables);
        }

        public string TableName
        {
            get { return (string)_lbTables.SelectedItem; }
        }

        public Control Control
        {
            get { return this; }
        }

        public event SetDirtyDelegate SetDirtyEvent;

        public bool Verify(WizardAction action)
        {
            // Only Next needs a table; with an empty list TableName is null and the warning is
            // shown.
            if (action == WizardAction.Next && TableName == null)
            {
                MessageBox.Show(SqlQueryWizardStrings.DbIsEmpty, SqlQueryWizardStrings.Attention, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        private void SetDirty()
        {
            // Copying the delegate keeps a handler removed between the check and the call from
            // causing a NullReferenceException.
            SetDirtyDelegate handler = SetDirtyEvent;
            if (handler != null)
                handler();
        }
    }
}
