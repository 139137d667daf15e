/*
 * Defines a grid column built on a DataGridViewNumericUpDownCell template, and guards CellTemplate
 * so that only that cell type or a subclass of it can be set.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    /// <summary>
    /// A column whose cells are edited with a NumericUpDown (DataGridViewNumericUpDownCell).
    /// </summary>
    public class DataGridViewNumericUpDownColumn : DataGridViewColumn
    {
        public DataGridViewNumericUpDownColumn() : base(new DataGridViewNumericUpDownCell())
        {
        }

        /// <summary>
        /// Hidden keeps the designer from writing the template into generated code; the constructor
        /// supplies it instead.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // A null template passes through to the base; any other value must be the numeric
                // cell type or derive from it.
                if (value != null && !typeof(DataGridViewNumericUpDownCell).IsAssignableFrom(value.GetType()))
                {
                    throw new InvalidCastException("Must be a DataGridViewNumericUpDownCell");
                }
                base.CellTemplate = value;
            }
        }
    }
}
