using System;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension.DataGridViewIntegerTextBox
{
    /// <summary>
    /// Cell of a <see cref="DataGridViewIntegerTextBoxColumn"/>: an integer typed in an
    /// <see cref="IntegerTextControl"/>, which accepts digits only.
    /// </summary>
    public class DataGridViewIntegerTextBoxCell : DataGridViewTextBoxCell
    {
        public override Type EditType
        {
            get { return typeof(IntegerTextControl); }
        }

        public override Type ValueType
        {
            get { return typeof(int); }
        }

        public override object DefaultNewRowValue
        {
            get { return null; }
        }
    }
}
