/*
 * Builds a modal dialog around a SelectTagAttributesControl for one tag, with OK and Cancel in a
 * bottom panel. The control's SelectionStateChanged event decides whether OK is enabled, and the
 * caller reads SelectedAttributes after the dialog closes.
 */
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.TagManaging;

namespace Ralvatix.ObjectModel.DataSources
{
    /// <summary>
    /// Asks which attributes of a tag dropped on a report make the columns of its attribute data
    /// source; OK stays disabled until one is checked.
    /// </summary>
    internal sealed class AttributeDataSourceQuickWizardForm : Form
    {
        private readonly SelectTagAttributesControl m_attributesControl;

        public AttributeDataSourceQuickWizardForm(TagDescriptor tag)
        {
            m_attributesControl = new SelectTagAttributesControl(tag) { Dock = DockStyle.Fill };

            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttonsPanel = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                FlowDirection = FlowDirection.RightToLeft,
                Height = 35
            };
            // With right-to-left flow the first control added sits rightmost, so Cancel ends up to
            // the right of OK.
            buttonsPanel.Controls.Add(cancelButton);
            buttonsPanel.Controls.Add(okButton);
            // IsSelected is true while at least one attribute is checked, so OK follows the
            // selection in both directions.
            m_attributesControl.SelectionStateChanged += (sender, e) => okButton.Enabled = e.IsSelected;

            // The fill control is added before the bottom panel, so the panel claims its strip
            // first and the list does not run under the buttons.
            Controls.Add(m_attributesControl);
            Controls.Add(buttonsPanel);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            // A null tag gives an empty caption instead of throwing.
            Text = tag != null ? tag.Name : string.Empty;
            ClientSize = new Size(420, 320);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
        }

        public string[] SelectedAttributes
        {
            get { return m_attributesControl.SelectedAttributes; }
        }
    }
}
