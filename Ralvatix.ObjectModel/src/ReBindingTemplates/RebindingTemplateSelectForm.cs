/*
 * Builds a template picker in its constructor: the list box is filled from
 * LoadSaveTagRebindingTemplatesHelper.LoadTemplates, the OK button is enabled only while an item
 * is selected, and after the dialog closes the caller reads SelectedTemplate.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ReBindingTemplates
{
    /// <summary>
    /// Asks which rebinding template to apply to the dropped tags; the templates of the project
    /// and of the IDE are offered, and the one applied last is preselected.
    /// </summary>
    internal sealed class RebindingTemplateSelectForm : Form
    {
        /// <summary>
        /// Holds TagRebindingTemplate objects shown through their Name property; its selection is
        /// the form's result.
        /// </summary>
        private readonly ListBox m_templatesListBox;

        public RebindingTemplateSelectForm(TagRebindingTemplate selectedTemplate)
        {
            m_templatesListBox = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, DisplayMember = "Name" };
            foreach (TagRebindingTemplate template in LoadSaveTagRebindingTemplatesHelper.LoadTemplates())
            {
                m_templatesListBox.Items.Add(template);
            }
            if (selectedTemplate != null)
            {
                // Matched by Name rather than by reference; if no loaded template has that name,
                // nothing is selected and OK starts disabled.
                m_templatesListBox.SelectedItem = m_templatesListBox.Items.Cast<TagRebindingTemplate>()
                    .FirstOrDefault(template => template.Name == selectedTemplate.Name);
            }

            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = m_templatesListBox.SelectedItem != null };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttonsPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            buttonsPanel.Controls.Add(cancelButton);
            buttonsPanel.Controls.Add(okButton);
            // Keeps OK in step with the selection as it changes.
            m_templatesListBox.SelectedIndexChanged += (sender, e) => okButton.Enabled = m_templatesListBox.SelectedItem != null;
            // Double-clicking a selected item sets DialogResult, which closes a modal form with OK
            // just as the button would; a double-click with nothing selected does nothing.
            m_templatesListBox.DoubleClick += (sender, e) =>
            {
                if (m_templatesListBox.SelectedItem != null)
                {
                    DialogResult = DialogResult.OK;
                }
            };

            Controls.Add(m_templatesListBox);
            Controls.Add(buttonsPanel);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Text = Strings.RebindingTemplate;
            ClientSize = new Size(320, 300);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// Reads the current selection, so it is meaningful only when the dialog returned OK; it is
        /// null if nothing is selected.
        /// </summary>
        public TagRebindingTemplate SelectedTemplate
        {
            get { return m_templatesListBox.SelectedItem as TagRebindingTemplate; }
        }
    }
}
