using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools.Logging;

namespace Ralvatix.SCADA.Core.Wizards.LibraryWizard.DataGridViewControls
{
    /// <summary>
    /// Represents a <see cref="RelationInfo"/>-specific implementation of a 
    /// <see cref="System.Windows.Forms.DataGridViewCell"/>.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface")]
    public class DataGridViewRelationInfoCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Row height saved while the taller editor is shown. It stays zero until editing has begun
        /// once, and zero means there is nothing to restore.
        /// </summary>
        int m_heightOfRowBeforeEditMode;

        public DataGridViewRelationInfoCell()
            : base()
        {
        }
        /// <summary>
        /// Gets the type of the cell's hosted editing control.
        /// </summary>
        public override Type EditType
        {
            get
            {
                return typeof(DataGridViewRelationInfoControl);
            }
        }

        /// <summary>
        /// Gets the type of the cell's stored value.
        /// </summary>
        public override Type ValueType
        {
            get
            {
                return typeof(RelationInfo);
            }
        }

        public override Type FormattedValueType
        {
            get
            {
                return typeof(RelationInfo);
            }
        }

        /// <summary>
        /// New rows show the resource placeholder string, not a RelationInfo instance.
        /// </summary>
        public override object DefaultNewRowValue
        {
            get
            {
                return Strings.RelationInfoCellDefaultValue;
            }
        }

        /// <summary>
        /// Overridden.
        /// </summary>
        public override void InitializeEditingControl(
            int rowIndex,
            object initialFormattedValue,
            DataGridViewCellStyle dataGridViewCellStyle)
        {
            try
            {
                base.InitializeEditingControl(
                    rowIndex,
                    initialFormattedValue,
                    dataGridViewCellStyle);

                DataGridViewRelationInfoControl ctl =
                    DataGridView.EditingControl as DataGridViewRelationInfoControl;

                //
                // Test that creation of an editing control
                // does not fail.
                //
                if (ctl == null)
                    return;

                // The row grows to fit the editing control. DetachEditingControl restores the
                // saved height.
                m_heightOfRowBeforeEditMode = this.OwningRow.Height;
                this.OwningRow.Height = ctl.Height;

                //
                // Resolve the value to be edited.
                //
                RelationInfo val = this.Value as RelationInfo;
                // A cell without a RelationInfo value opens an empty RelationInfo in the editor.
                if (val == null)
                {
                    // The value has not been 
                    // initialized in this cell.
                    // Display the default value.
                    val = new RelationInfo();
                }

                ctl.EditingControlFormattedValue = val;
            }
            catch (Exception ex)
            {
                // Failures are shown in a dialog and not rethrown, so the grid keeps running with
                // the editor left as it is.
                using (MessageDialog dialog = new MessageDialog(ex))
                    dialog.ShowDialog();
            }
        }

        public override void DetachEditingControl()
        {
            // A zero height means editing never started, so the row height is left alone.
            if (m_heightOfRowBeforeEditMode > 0)
            {
                this.OwningRow.Height = m_heightOfRowBeforeEditMode;
            }

            base.DetachEditingControl();
        }

        /// <summary>
        /// Overridden.
        /// </summary>
        protected override object GetFormattedValue(object value,
            int rowIndex,
            ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter,
            TypeConverter formattedValueTypeConverter,
            DataGridViewDataErrorContexts context)
        {
            // Non-null values are rendered through their type converter. Null values fall back to
            // the same placeholder that new rows use.
            if (value != null)
            {
                return TypeDescriptor.GetConverter(value).ConvertToString(value);
            }
            else
            {
                return Strings.RelationInfoCellDefaultValue;
            }
        }
    }

    /// <summary>
    /// Represents the datagridview column that contains
    /// <see cref="DataGridViewRelationInfoCell" />
    /// cells.
    /// To add a <see cref="DataGridViewRelationInfoColumn"/> to a
    /// <see cref="System.Windows.Forms.DataGridView" />, 
    /// use the
    /// <see cref="System.Windows.Forms.DataGridView.Columns" />
    /// property. 
    /// You can also create a <see cref="DataGridViewRelationInfoColumn" />
    /// using its constructor.
    /// </summary>
    public class DataGridViewRelationInfoColumn : DataGridViewColumn
    {
        /// <summary>
        /// Constructs DataGridViewColumn.
        /// </summary> 
        public DataGridViewRelationInfoColumn()
            : base(new DataGridViewRelationInfoCell())
        {
        }

        /// <summary>
        /// Gets or sets a cell to use as the template for new cells
        /// </summary>
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }

            set
            {
                // Ensure that the cell used for the template is a DataGridViewRelationInfoCell.
                if (value != null &&
                    !typeof(DataGridViewRelationInfoCell).IsAssignableFrom(value.GetType()))
                {
                    throw new InvalidCastException("Cell must be a DataGridViewRelationInfoCell");
                }
                base.CellTemplate = value;
            }
        }
    }
}
