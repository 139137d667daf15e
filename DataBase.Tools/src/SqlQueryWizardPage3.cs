/*
 * Lets the user build one comparison condition from a column, an operator and a value, and exposes
 * it through ColumnName, Conditional and Value. The Load handler fills the three boxes and
 * restores the stored choice. Each later change writes the matching property back, rebuilds the
 * preview in _label5 and raises SetDirtyEvent. The first column entry means no condition: it
 * disables the other two boxes and lets Verify pass.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks.Wizard;
using DataBase.Tools.Data;

namespace DataBase.Tools
{
    public partial class SqlQueryWizardPage3 : UserControl, IWizardPage
    {
        /// <summary>
        /// The properties are set before InitializeComponent so that the Load handler can read them
        /// when it restores the selection.
        /// </summary>
        public SqlQueryWizardPage3(string columnName, ConditionType conditional, string val, List<string> columns, string[] params2)
        {
            ColumnName = columnName;
            Conditional = conditional;
            Value = val;
            m_columns = columns;
            m_params = params2;
            InitializeComponent();
        }

        private readonly List<string> m_columns;
        private readonly string[] m_params;

        #region IWizardPage Members

        public Control Control
        {
            get { return this; }
        }

        public event SetDirtyDelegate SetDirtyEvent;

        /// <summary>
        /// With a column chosen, the value text must not be empty; otherwise a message is shown,
        /// focus moves to the value box and false is returned. The action argument is ignored.
        /// </summary>
        public bool Verify(WizardAction action)
        {
            if (_combo1.SelectedIndex == 0)
                return true;

            if(string.IsNullOrEmpty(_combo3.Text))
            {
                System.Windows.Forms.MessageBox.Show(SqlQueryWizardStrings.ErrorConditional, SqlQueryWizardStrings.Attention, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                _combo3.Focus();
                return false;
            }

            return true;
        }

        public string ColumnName
        {
            get;
            private set;
        }

        public ConditionType Conditional
        {
            get;
            private set;
        }

        public string Value
        {
            get;
            private set;
        }

        #endregion

        private void SqlQueryWizardPage3_Load(object sender, EventArgs e)
        {
            _combo1.Items.Add(SqlQueryWizardStrings.NoConditional);

            foreach (var column in m_columns)
                _combo1.Items.Add(column);

            // Entry 0 is the no-condition item, so list index i sits at box index i + 1. For
            // columns [Name, Age] and ColumnName Age, IndexOf gives 1 and entry 2 is selected; an
            // unknown name falls back to entry 0.
            if (string.IsNullOrEmpty(ColumnName))
            {
                _combo1.SelectedIndex = 0;
            }
            else
            {
                var index = m_columns.IndexOf(ColumnName);

                if (index == -1)
                    _combo1.SelectedIndex = 0;
                else
                    _combo1.SelectedIndex = index + 1;
            }

            // The box index and ConditionType are cast to each other, so the enum must keep this
            // order; a value of 2 selects <=.
            _combo2.Items.Add("<");
            _combo2.Items.Add(">");
            _combo2.Items.Add("<=");
            _combo2.Items.Add(">=");
            _combo2.Items.Add("=");
            _combo2.Items.Add("<>");

            _combo2.SelectedIndex = (int)this.Conditional;

            // The blank entry gives an empty choice; the box is editable, so typed text is
            // accepted besides the listed parameters.
            _combo3.Items.Add("");

            if(m_params != null && m_params.Length > 0)
            {
                foreach(string param in m_params)
                    _combo3.Items.Add(param);
            }

            // Setting Text raises TextChanged, which stores the text back in Value and rebuilds
            // the preview.
            if (string.IsNullOrEmpty(Value))
                _combo3.SelectedIndex = 0;
            else
                _combo3.Text = Value;  

        }

        /// <summary>
        /// This also fires during Load, before the operator and value boxes are filled; their own
        /// events rebuild the preview afterwards.
        /// </summary>
        private void _combo1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_combo1.SelectedIndex == 0)
            {
                this.ColumnName = string.Empty;
                _combo2.Enabled = false;
                _combo3.Enabled = false;
            }
            else
            {
                this.ColumnName = _combo1.Text;
                _combo2.Enabled = true;
                _combo3.Enabled = true;
            }

            MakeConditional();
            SetDirty();
        }    
        
        private void _combo2_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Conditional = (ConditionType)_combo2.SelectedIndex;
            MakeConditional();
            SetDirty();
        }

        private void _combo3_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        
        private void _combo3_TextChanged(object sender, EventArgs e)
        {
            this.Value = _combo3.Text;
            MakeConditional();
            SetDirty();
        }

        private void SetDirty()
        {
            if (SetDirtyEvent != null)
                SetDirtyEvent();
        }

        /// <summary>
        /// Shows the no-condition text, an error text when the value is empty, or column, operator
        /// and value joined by spaces, such as Age &lt;= 30.
        /// </summary>
        private void MakeConditional()
        {
            if (_combo1.SelectedIndex == 0)
            {
                _label5.Text = SqlQueryWizardStrings.NoConditional;
                return;
            }

            if (string.IsNullOrEmpty(_combo3.Text))
            {
                _label5.Text = SqlQueryWizardStrings.ErrorConditional;
                return;
            }

            _label5.Text = _combo1.Text + " " + _combo2.Text + " " + _combo3.Text;
        }
    }
}
