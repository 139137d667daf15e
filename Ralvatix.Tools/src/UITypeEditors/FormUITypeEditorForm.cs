/*
 * Builds a modal dialog around an editing control. The control fills the form, and a bottom row
 * holds Cancel, OK and Help. OK starts disabled and is hidden for a read-only editor; ValueChanged
 * enables it unless the editor is read-only. Help opens the given topic of the help file and is
 * shown only when a file name is given.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.UITypeEditors
{
    /// <summary>
    /// Dialog of a <see cref="FormUITypeEditor"/>: the editing control above OK, Cancel and, when a
    /// help file is given, Help. OK is enabled once the control reports a change; a read-only
    /// editor offers Cancel only.
    /// </summary>
    public class FormUITypeEditorForm : Form
    {
        private readonly Button m_btnOk = new Button();
        private readonly Button m_btnCancel = new Button();
        private readonly Button m_btnHelp = new Button();
        private readonly string m_helpFileName;
        private readonly string m_helpTopicId;
        private readonly bool m_readOnly;

        public FormUITypeEditorForm(Control control, bool readOnly, string helpFileName, string helpTopicId)
        {
            m_readOnly = readOnly;
            m_helpFileName = helpFileName;
            m_helpTopicId = helpTopicId;

            // With RightToLeft flow the first control added sits rightmost, so the row reads Help,
            // OK, Cancel from left to right.
            var buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                FlowDirection = FlowDirection.RightToLeft,
                AutoSize = true,
                Padding = new Padding(6),
            };
            m_btnCancel.Text = Strings.WizardButtonCancel;
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnOk.Text = Strings.WizardButtonOk;
            m_btnOk.DialogResult = DialogResult.OK;
            // OK stays disabled until ValueChanged is called, so Enter cannot accept an unchanged
            // value through AcceptButton.
            m_btnOk.Enabled = false;
            m_btnOk.Visible = !readOnly;
            m_btnHelp.Text = "?";
            m_btnHelp.Visible = !string.IsNullOrEmpty(helpFileName);
            m_btnHelp.Click += (sender, e) => Help.ShowHelp(this, m_helpFileName, HelpNavigator.Topic, m_helpTopicId);
            buttons.Controls.AddRange(new Control[] { m_btnCancel, m_btnOk, m_btnHelp });

            control.Dock = DockStyle.Fill;
            Controls.Add(control);
            Controls.Add(buttons);

            // The width is at least 300, and 40 is added to the height for the button row. A
            // 250×200 control gives a 300×240 client area.
            ClientSize = new Size(Math.Max(control.Width, 300), control.Height + 40);
            AcceptButton = m_btnOk;
            CancelButton = m_btnCancel;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Called when the edited value changes; enables OK.
        /// </summary>
        public void ValueChanged(object sender, EventArgs args)
        {
            // A read-only editor keeps OK disabled even after a change.
            m_btnOk.Enabled = !m_readOnly;
        }
    }
}
