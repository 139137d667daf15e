/*
 * Lists the given templates by name with the first one preselected, and lets the user accept one
 * with OK or a double-click. OK is enabled only while an item is selected. After the dialog
 * closes, SelectedTemplate returns the chosen template.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.TagBindingTemplates
{
    /// <summary>
    /// Asks which tag-to-trend template to apply to a tag dropped on a trend.
    /// </summary>
    public sealed class SelectTagToTrendTemplateForm : Form
    {
        private readonly ListBox m_templatesListBox;

        public SelectTagToTrendTemplateForm(List<TagToTrendBindingTemplate> templates)
        {
            // The list holds the template objects themselves and shows their Name; IntegralHeight
            // off lets it fill the docked area exactly.
            m_templatesListBox = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, DisplayMember = "Name" };
            foreach (TagToTrendBindingTemplate template in templates)
            {
                m_templatesListBox.Items.Add(template);
            }
            // An empty list leaves nothing selected, so OK starts disabled.
            if (m_templatesListBox.Items.Count > 0)
            {
                m_templatesListBox.SelectedIndex = 0;
            }

            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = m_templatesListBox.SelectedItem != null };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttonsPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            buttonsPanel.Controls.Add(cancelButton);
            buttonsPanel.Controls.Add(okButton);
            // Keeps OK in step with the selection.
            m_templatesListBox.SelectedIndexChanged += (sender, e) => okButton.Enabled = m_templatesListBox.SelectedItem != null;
            m_templatesListBox.DoubleClick += (sender, e) =>
            {
                if (m_templatesListBox.SelectedItem != null)
                {
                    // Setting DialogResult on a modal form closes it, the same as pressing OK.
                    DialogResult = DialogResult.OK;
                }
            };

            Controls.Add(m_templatesListBox);
            Controls.Add(buttonsPanel);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Text = Strings.EditPenBindingsTemplatesVerb;
            ClientSize = new Size(320, 300);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
        }

        public TagToTrendBindingTemplate SelectedTemplate
        {
            // Null when nothing is selected, for example with an empty template list.
            get { return m_templatesListBox.SelectedItem as TagToTrendBindingTemplate; }
        }
    }
}
