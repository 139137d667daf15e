/*
 * Lets the user pick one column for ordering, or the first entry for none. The choice is exposed
 * as ColumnName, and SetDirtyEvent is raised on every selection change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks.Wizard;

namespace DataBase.Tools
{
    public partial class SqlQueryWizardPage4 : UserControl, IWizardPage
    {

        /// <summary>
        /// ColumnName is set before InitializeComponent so that the Load handler can restore it.
        /// </summary>
        public SqlQueryWizardPage4(string columnName, List<string> columns)
        {
            ColumnName = columnName;
            m_columns = columns;
            InitializeComponent();
        }

        private readonly List<string> m_columns;

        #region IWizardPage Members

        public Control Control
        {
            get { return this; }
        }

        public event SetDirtyDelegate SetDirtyEvent;

        /// <summary>
        /// Any choice is valid, including no ordering, so this page never blocks the wizard.
        /// </summary>
        public bool Verify(WizardAction action)
        {
            return true;
        }

        public string ColumnName
        {
            get;
            private set;
        }

        #endregion


        private void SqlQueryWizardPage4_Load(object sender, EventArgs e)
        {
            _combo1.Items.Add(SqlQueryWizardStrings.NoOrdering);

            foreach (string column in m_columns)
                _combo1.Items.Add(column);

            // Entry 0 is the no-ordering item, so list index i maps to box index i + 1. An empty
            // or unknown name selects entry 0.
            if (string.IsNullOrEmpty(ColumnName))
            {
                _combo1.SelectedIndex = 0;
            }
            else
            {
                var index = m_columns.IndexOf(ColumnName);

                if(index == -1)
                    _combo1.SelectedIndex = 0;
                else
                	_combo1.SelectedIndex = index + 1;
            }
        }
        /// <summary>
        /// Setting SelectedIndex in the Load handler also lands here, so ColumnName is rewritten
        /// from the box text and SetDirtyEvent is raised during loading.
        /// </summary>
        private void _combo1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_combo1.SelectedIndex == 0)
            {
                ColumnName = string.Empty;
            }
            else
            {
                ColumnName = _combo1.Text;
            }
            SetDirty();
        }

        private void SetDirty()
        {
            if (SetDirtyEvent != null)
                SetDirtyEvent();
        }

    }
}
