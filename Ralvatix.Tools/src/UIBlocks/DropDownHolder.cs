/*
 * Hosts one drop-down control in a borderless pop-up form owned by the owner's form and placed
 * under a rectangle of the owner control. It flips above that rectangle or shifts left when the
 * screen's working area would cut it off. Losing activation or pressing Escape closes it: through
 * the owner's CloseDropDown when the owner is a CustomDropDownComboBox, and by hiding the form
 * otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
    /// <summary>
    /// Borderless pop-up window that shows a drop-down control under its owner and closes when it
    /// loses the focus.
    /// </summary>
    public class DropDownHolder : Form
    {
        private readonly Control m_owner;
        private Control m_control;

        public DropDownHolder(Control owner)
        {
            m_owner = owner;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            // KeyPreview lets the form see Escape even while the hosted control has the focus.
            KeyPreview = true;
        }

        /// <summary>
        /// Shows <paramref name="control"/> under <paramref name="ownerRectangle"/> (in the owner's
        /// coordinates); a resizable holder gets a sizing border.
        /// </summary>
        public void DropDownControl(Control control, Rectangle ownerRectangle, bool resizable)
        {
            // Showing the same control again keeps its place and size; a new control replaces the
            // old one, and the client area is sized to the new control.
            if (m_control != control)
            {
                Controls.Clear();
                m_control = control;
                control.Dock = DockStyle.Fill;
                ClientSize = control.Size;
                Controls.Add(control);
                control.Visible = true;
            }
            FormBorderStyle = resizable ? FormBorderStyle.SizableToolWindow : FormBorderStyle.None;

            // The pop-up's top-left corner starts at the rectangle's bottom-left, converted to
            // screen coordinates.
            Point location = m_owner.PointToScreen(new Point(ownerRectangle.Left, ownerRectangle.Bottom));
            Rectangle screen = Screen.FromControl(m_owner).WorkingArea;
            // Example: with a working-area bottom of 1040, a start Y of 900 and a height of 200,
            // the pop-up would end at 1100, so it moves up to end at the rectangle's top instead.
            if (location.Y + Height > screen.Bottom)
                location.Y = m_owner.PointToScreen(new Point(0, ownerRectangle.Top)).Y - Height;
            if (location.X + Width > screen.Right)
                location.X = screen.Right - Width;
            Location = location;

            // Showing it with the owner's form as owner keeps the pop-up above that form.
            Show(m_owner.FindForm());
            m_control.Focus();
        }

        public void CloseDropDown()
        {
            // Hiding rather than closing keeps the form and its control for the next drop-down.
            Hide();
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            var comboBox = m_owner as CustomDropDownComboBox;
            if (comboBox != null)
                comboBox.CloseDropDown();
            else
                CloseDropDown();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape)
                OnDeactivate(EventArgs.Empty);
        }
    }
}
