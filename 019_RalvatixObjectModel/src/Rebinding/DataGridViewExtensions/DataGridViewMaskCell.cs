using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.Rebinding.DataGridViewExtensions
{
    /// <summary>
    /// A cell holding a <see cref="Rebinder"/>: shows its mask summary and edits its masks in a
    /// <see cref="DataGridViewMaskEditingControl"/>.
    /// </summary>
    public sealed class DataGridViewMaskCell : DataGridViewTextBoxCell
    {
        public override Type EditType
        {
            get { return typeof(DataGridViewMaskEditingControl); }
        }

        public override Type ValueType
        {
            get { return typeof(Rebinder); }
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            ((DataGridViewMaskEditingControl)DataGridView.EditingControl).EditingControlFormattedValue = GetValue(rowIndex);
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            var rebinder = value as Rebinder;
            return rebinder != null ? rebinder.RebindingMaskSummary : string.Empty;
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
            TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            // The editing control hands back the rebinder itself, whose masks it changed in place.
            return formattedValue as Rebinder ?? Value;
        }
    }

    public sealed class DataGridViewMaskColumn : DataGridViewColumn
    {
        public DataGridViewMaskColumn()
            : base(new DataGridViewMaskCell())
        {
        }
    }
}
