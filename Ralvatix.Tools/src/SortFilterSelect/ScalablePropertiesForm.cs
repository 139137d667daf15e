/*
 * Builds the dialog in code: the settings control fills the window above a right-aligned button
 * strip, and the form's starting and minimum size come from the control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.SortFilterSelect
{
    /// <summary>
    /// Resizable dialog that shows one settings control above OK and Cancel; OK saves the
    /// control's changes when it is an <see cref="ISaveChanges"/>.
    /// </summary>
    public class ScalablePropertiesForm : Form
    {
        public ScalablePropertiesForm(Icon icon, string caption, Control control)
        {
            var buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                FlowDirection = FlowDirection.RightToLeft,
                AutoSize = true,
                Padding = new Padding(6),
            };
            var cancel = new Button { Text = Strings.ButtonCancel, DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = Strings.ButtonOk, DialogResult = DialogResult.OK };
            // With right-to-left flow the first added button, Cancel, sits at the right edge and
            // OK sits to its left.
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            var saveChanges = control as ISaveChanges;
            if (saveChanges != null)
                ok.Click += (sender, e) => saveChanges.SaveChanges();

            control.Dock = DockStyle.Fill;
            // The fill control is added before the bottom strip so that docking places the strip
            // first and the control takes the space left; in the other order the strip would
            // overlap the control's lower edge.
            Controls.Add(control);
            Controls.Add(buttons);

            Text = caption;
            if (icon != null)
                Icon = icon;
            // Width is at least 250, with 40 more in height for the strip: a 200 by 150 control
            // gives a 250 by 190 client area.
            ClientSize = new Size(Math.Max(control.Width, 250), control.Height + 40);
            // Size includes the borders, so the window can grow but never shrink below its
            // starting size.
            MinimumSize = Size;
            AcceptButton = ok;
            CancelButton = cancel;
            ShowInTaskbar = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
