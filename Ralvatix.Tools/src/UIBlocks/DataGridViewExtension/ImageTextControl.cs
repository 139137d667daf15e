/*
 * Edits an image-and-text cell value inside a grid: a picture box docked at the left shows the
 * image, and a borderless text box fills the rest for the text. Typing in the text box sets the
 * change flag and marks the grid's current cell dirty. Reading EditingControlFormattedValue builds
 * a fresh cell info from the current text and image. Setting it fills both parts from a cell info,
 * or only the text from any other value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    /// <summary>
    /// Editing control of the image-and-text cells: the image at the left, the text editable beside
    /// it. Its value is a <see cref="DataGridViewTextImageCellInfo"/>.
    /// </summary>
    public class ImageTextControl : UserControl, IDataGridViewEditingControl
    {
        private readonly PictureBox m_picture = new PictureBox { Dock = DockStyle.Left, SizeMode = PictureBoxSizeMode.CenterImage };
        private readonly TextBox m_textBox = new TextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None };
        private bool m_valueChanged;

        public ImageTextControl()
        {
            // The text box goes in first so it sits at the front of the z-order; docking then
            // places the left-docked picture before the filling text box takes the remaining
            // space.
            Controls.Add(m_textBox);
            Controls.Add(m_picture);
            m_textBox.TextChanged += (sender, e) =>
            {
                m_valueChanged = true;
                if (EditingControlDataGridView != null)
                    EditingControlDataGridView.NotifyCurrentCellDirty(true);
            };
        }

        public override string Text
        {
            get { return m_textBox.Text; }
            set { m_textBox.Text = value; }
        }

        public Image Image
        {
            get { return m_picture.Image; }
            set
            {
                m_picture.Image = value;
                // The strip is two pixels wider than the image, e.g. 18 for a 16-pixel icon; with
                // no image it collapses to zero so the text uses the full width.
                m_picture.Width = value != null ? value.Width + 2 : 0;
            }
        }

        #region IDataGridViewEditingControl Members

        public DataGridView EditingControlDataGridView { get; set; }

        public int EditingControlRowIndex { get; set; }

        public bool EditingControlValueChanged
        {
            get { return m_valueChanged; }
            set { m_valueChanged = value; }
        }

        public object EditingControlFormattedValue
        {
            get { return new DataGridViewTextImageCellInfo { Text = Text, Image = Image }; }
            set
            {
                // A value that is not cell info replaces only the text and leaves the image in
                // place; null changes nothing.
                var info = value as DataGridViewTextImageCellInfo;
                if (info != null)
                {
                    Text = info.Text;
                    Image = info.Image;
                }
                else if (value != null)
                {
                    Text = value.ToString();
                }
            }
        }

        public Cursor EditingPanelCursor
        {
            get { return Cursors.IBeam; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
            // The chained assignment gives both the control and its text box the cell's
            // background, so no edge of another colour shows around the text.
            m_textBox.BackColor = BackColor = dataGridViewCellStyle.BackColor;
            m_textBox.ForeColor = dataGridViewCellStyle.ForeColor;
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // Caret and deletion keys stay in the text box so the user can move and edit within
            // the text instead of leaving the cell.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.Delete:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            // Focus goes to the inner text box, since keystrokes reach whichever control holds the
            // focus.
            m_textBox.Focus();
            if (selectAll)
                m_textBox.SelectAll();
        }

        #endregion
    }
}
