/*
 * Modal dialog built entirely in code: a quantity-and-name-template control fills the form above a
 * bottom strip of Cancel and OK buttons, and the two getters forward to that control.
 */
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.ViewControllers.Trees
{
    /// <summary>
    /// Asks how many copies to paste and the template of their names.
    /// </summary>
    public class PluralPasteForm : Form
    {
        private readonly QuantityAndNameTemplateControl m_control = new QuantityAndNameTemplateControl();

        public PluralPasteForm()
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
            // With right-to-left flow the first control added sits rightmost, so Cancel lands at
            // the right edge and OK to its left.
            buttons.Controls.AddRange(new Control[] { cancel, ok });

            // The fill control is added before the bottom panel so the panel is docked first and
            // the control takes only the remaining space.
            m_control.Dock = DockStyle.Fill;
            Controls.Add(m_control);
            Controls.Add(buttons);

            Text = Strings.PluralPaste;
            // The client size follows the control's size at construction, plus 40 pixels for the
            // button strip.
            ClientSize = new Size(m_control.Width, m_control.Height + 40);
            AcceptButton = ok;
            CancelButton = cancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        public int GetQuantityOfElements()
        {
            return m_control.GetQuantityOfElements();
        }

        public Template GetNameTemplate()
        {
            return m_control.GetNameTemplate();
        }
    }
}
