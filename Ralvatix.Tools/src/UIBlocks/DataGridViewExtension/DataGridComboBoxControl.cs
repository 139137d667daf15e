using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    public class DataGridComboBoxControl : ComboBox, IDataGridViewEditingControl
    {
        #region Constructor

        public DataGridComboBoxControl()
        {
            // DropDownList lets only list items be chosen; with the default DropDown style, free
            // text could be typed.
            this.DropDownStyle = ComboBoxStyle.DropDownList; //in winform it is ComboBoxStyle.DropDown
        }

        #endregion

        #region IDataGridViewEditingControl

        ///Change the appearance of the editing control to match the current cell style.
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        { }

        /// <summary>
        /// Determine whether the editing control "wants" a particular key that the DataGridView might be interested in.
        /// We're only interested when the user has pressed either the Up or Down cursor key.
        /// In which case we'll want to stop them from affecting the DataGridView, when they are actually just wanting to change 
        /// which element on the list part of the ComboBox is selected.
        /// </summary>
        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // The modifier bits are masked off, so Shift+Up is treated the same as Up.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.F2:
                    {
                        // Up and Down move through the list instead of the grid rows, and F2 stays
                        // with the control.
                        return true;
                    }

                default:
                    {
                        // Any other key is kept only when the grid does not want it.
                        return !dataGridViewWantsInputKey;
                    }
            }
        }

        /// <summary>
        /// Retrieve the formatted version of the edited cell's data.
        /// </summary>
        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return this.EditingControlFormattedValue;
        }

        /// <summary>
        /// This methods prepares the editing cell by doing nothing.
        /// </summary>
        public void PrepareEditingControlForEdit(bool selectAll)
        { }

        /// <summary>
        /// Returns the DataGridview that hosts the editing control.
        /// </summary>
        public DataGridView EditingControlDataGridView { get; set; }

        /// <summary>
        /// Set and Get the current selected value.
        /// </summary>
        public object EditingControlFormattedValue
        {
            get
            {
                // When no item is selected the typed text is returned, so an edit without a
                // selection still produces a value.
                return this.SelectedItem ?? this.Text;
            }
            set
            {
                // A value that is not in Items leaves nothing selected.
                this.SelectedItem = value;
            }
        }

        /// <summary>
        /// The row index containing the edited value.
        /// </summary>
        public int EditingControlRowIndex { get; set; }

        private bool editingControlValueChanged;

        public bool EditingControlValueChanged
        {
            get
            {
                return this.editingControlValueChanged;
            }
            set
            {
                this.editingControlValueChanged = value;
            }
        }

        /// <summary>
        /// Set by the caller to show that the control holds a value from the start. A selection
        /// change clears it, and it stops OnValidated from marking an unchanged initial value as
        /// dirty.
        /// </summary>
        public bool EditingControlHasInitValue { get; set; }

        /// <summary>
        /// Returns the cursor for the editing panel.
        /// Returns the default cursor of the inherited control.
        /// </summary>
        public Cursor EditingPanelCursor
        {
            get
            {
                return this.Cursor;
            }
        }

        /// <summary>
        /// Returns false to indicate that no reposition is needed when value is changed.
        /// </summary>
        public bool RepositionEditingControlOnValueChange
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Called when the event SelectedIndexChanged is thrown.
        /// Simply stores value changes and notifies the host of the changes.
        /// </summary>
        protected override void OnSelectedIndexChanged(System.EventArgs eventargs)
        {
            this.editingControlValueChanged = true;
            // Like the colour editor, this throws if the selection changes before the grid has
            // assigned EditingControlDataGridView, for example while items are loaded.
            this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            this.EditingControlHasInitValue = false;
            base.OnSelectedIndexChanged(eventargs);
        }

        protected override void OnValidated(System.EventArgs e)
        {
            // This commits non-empty text that the user never selected from the list. It is
            // skipped when a change was already reported or when the text is the initial value.
            if (!string.IsNullOrEmpty(this.Text) && !this.editingControlValueChanged && !this.EditingControlHasInitValue)
            {
                this.editingControlValueChanged = true;
                this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }
            base.OnValidated(e);
        }

        #endregion
    }
}
