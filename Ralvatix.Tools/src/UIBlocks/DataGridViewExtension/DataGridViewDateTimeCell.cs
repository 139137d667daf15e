using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    /// <summary>
    /// Date/time cell that holds a DateTime or null. Its values pass through unparsed, and any
    /// non-DateTime value opens the editor as empty.
    /// </summary>
    public class DataGridViewDateTimeCell : DataGridViewTextBoxCell
    {
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // The editor is taken from the grid after the base call, which is what creates and
            // attaches it; the cast fails if EditType is changed.
            var ctl = (DateTimeControl)this.DataGridView.EditingControl;

            //lets see if the cell is empty.
            //if so we show the special time '00:00:00' to emulate an empty cell. (kind of a hack)
            //also set the Empty flag, so that when we stop editing, and destroy the control,
            //we know not to set a '0' in the datgrid value.
            if (this.Value is DateTime)
            {
                ctl.Value = (DateTime)this.Value;
            }
            else
            {
                // Any value that is not a DateTime, including null or a string, opens the editor
                // as empty.
                ctl.IsEmpty = true;
            }
        }

        public override Type EditType
        {
            get
            {
                // Return the type of the editing control that DataGridViewDateTimeCell uses.
                return typeof(DateTimeControl);
            }
        }

        public override Type ValueType
        {
            get
            {
                // Typed as object so that null can be stored and an empty cell does not become a
                // default DateTime.
                return typeof(object);
            }
        }

        public override object DefaultNewRowValue
        {
            get
            {
                // No default value for new rows.
                return null;
            }
        }

        //It is require to override this two member to retain '00:00:00' values etc.
        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            // The edited object is stored as it is, with no converters; GetFormattedValue turns a
            // stored value into text only for display.
            return formattedValue;
        }

        public override Type FormattedValueType
        {
            get
            {
                return typeof(object);
            }
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
                                                    TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter,
                                                    DataGridViewDataErrorContexts context)
        {
            if (value == null)
                return null;

            // This uses the current culture's ToString; the cell style's Format is not applied.
            return value.ToString();
        }
    }
}
