/*
 * A DataGridView cell editor built as a custom drop-down combo box whose drop-down hosts a
 * MaskControl, with that control's Rebinder as the cell value. Setting the formatted value stores
 * the Rebinder in the mask control and shows its mask summary as Text. Reading the value returns
 * whatever the mask control currently holds. The closed box is drawn as black text on white, and
 * the grid-facing properties are plain stored values.
 */
using System.Drawing;

using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.ObjectModel.Rebinding.Design;

namespace Ralvatix.ObjectModel.Rebinding.DataGridViewExtensions
{
    public sealed class DataGridViewMaskEditingControl
                      : CustomDropDownComboBox, IDataGridViewEditingControl
    {
        #region Private fields

        private readonly MaskControl _maskControl;

        #endregion


        #region Constructors

        public DataGridViewMaskEditingControl()
        {
            _maskControl = new MaskControl();
            // The drop-down and the formatted-value accessors share this single MaskControl
            // instance.
            DropDownControl = _maskControl;
        }

        #endregion


        #region CustomDropDownComboBox overrides

        protected override void OnPaintValue(Graphics g, Rectangle boundingBox) 
        {
            // Filling first clears the previous drawing, so a shorter summary leaves no old text
            // behind.
            g.FillRectangle(Brushes.White, boundingBox);

            // Uses fixed colors and the dialog font, not the cell style; WordEllipsis cuts long
            // summaries with an ellipsis.
            TextRenderer.DrawText(g, Text, 
                                  SystemFonts.DialogFont,
                                  boundingBox, Color.Black,
                                  TextFormatFlags.SingleLine | 
                                  TextFormatFlags.WordEllipsis);
        }

        #endregion


        #region IDataGridViewEditingControl implementation

        public void 
        ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
        }

        public DataGridView EditingControlDataGridView
        {
            get;
            set;
        }

        public object EditingControlFormattedValue
        {
            get 
            {
                return _maskControl.Rebinder;
            }
            set 
            {
                // A value that is not a Rebinder becomes null here, and Text is then cleared
                // rather than keeping its previous summary.
                _maskControl.Rebinder = value as Rebinder;
                if (_maskControl.Rebinder == null)
                {
                    Text = string.Empty;
                    return;
                }

                Text = _maskControl.Rebinder.RebindingMaskSummary;
            }
        }

        public int EditingControlRowIndex
        {
            get; 
            set;
        }

        public bool EditingControlValueChanged
        {
            get; 
            set;
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // Masking with KeyCode drops modifiers, so Alt+Down counts as Down and is kept. Other
            // keys stay with the control only when the grid does not want them.
            return (((keyData & Keys.KeyCode) == Keys.Down) ||
                    ((keyData & Keys.KeyCode) == Keys.Up) ||
                    ((keyData & Keys.KeyCode) == Keys.Escape) ||
                    ((keyData & Keys.KeyCode) == Keys.Return) ||
                    !dataGridViewWantsInputKey);
        }

        public Cursor EditingPanelCursor
        {
            get { return this.Cursor; }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            // The error context is ignored; it returns the same Rebinder as the property.
            return EditingControlFormattedValue;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        public bool RepositionEditingControlOnValueChange
        {
            // False means the grid does not move this control when its value changes.
            get { return false; }
        }

        #endregion
    }
}
