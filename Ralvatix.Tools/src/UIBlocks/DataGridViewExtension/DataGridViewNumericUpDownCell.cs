/*
 * Supplies a text-box grid cell whose integer value is edited through a NumericUpDownControl,
 * handing its own bounds to that control each time editing starts. The bounds default to 1 and
 * 1000, can only be written, and are copied by Clone so cells built from a column template keep
 * them.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    public class DataGridViewNumericUpDownCell : DataGridViewTextBoxCell
    {
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Set the value of the editing control to the current cell value.
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            NumericUpDownControl ctl = (NumericUpDownControl)this.DataGridView.EditingControl;
            // The range is set before Value so the bounds are in place when the value is assigned.
            ctl.Minimum = m_minimum;
            ctl.Maximum = m_maximum;
            // A null or non-int cell value leaves the control's value untouched.
            if (this.Value is int)
            {
                ctl.Value = (int)this.Value;
            }
        }

        public override Type EditType
        {
            get { return typeof(NumericUpDownControl); }
        }

        public override Type ValueType
        {
            get { return typeof(int); }
        }

        public override object DefaultNewRowValue
        {
            get { return null; }
        }

        int m_minimum = 1;
        public int Minimum {set { m_minimum = value; }}

        int m_maximum = 1000;
        public int Maximum { set { m_maximum = value; } }

        public override object Clone()
        {
            DataGridViewNumericUpDownCell cell = (DataGridViewNumericUpDownCell)base.Clone();
            cell.m_minimum = m_minimum;
            cell.m_maximum = m_maximum;
            return cell;
        }
    }
}
