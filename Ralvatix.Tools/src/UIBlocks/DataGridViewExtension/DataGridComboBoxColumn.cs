/*
 * Defines a grid column whose cells are cloned from a DataGridComboBoxCell template and which also
 * carries a drop-down style and an item list.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    public class DataGridComboBoxColumn : DataGridViewColumn
    {
        #region Constructors

        public DataGridComboBoxColumn() : base(new DataGridComboBoxCell())
        {
        }

        #endregion

        #region Properties

        public override DataGridViewCell CellTemplate
        {
            get { return base.CellTemplate;}
            set
            {
                // Ensure that the cell used for the template is a DataGridComboBoxCell.
                if (value != null &&
                    !typeof(DataGridComboBoxCell).IsAssignableFrom(value.GetType()))
                {
                    throw new System.InvalidCastException("Must be a DataGridViewComboCell");
                }

                base.CellTemplate = value;
            }
        }

        public ComboBoxStyle DropDownStyle { get; set; }

        List<object> m_items = new List<object>();

        public List<object> Items
        {
            get { return m_items; }
            // The setter keeps the caller's list reference rather than copying it, so later edits
            // to that list show through here.
            set { m_items = value; }
        }

        #endregion
    }
}
