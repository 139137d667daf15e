/*
 * Modal dialog that edits a list of user code templates: the list on the left shows their names,
 * and the property grid on the right edits the selected template in place. m_templates and the
 * list box items are kept in the same order, so one selected index addresses both.
 * SetUserTemplates fills both lists before the dialog is shown, and GetUserTemplates returns the
 * templates afterwards. The grid changes the template objects themselves, so these are the same
 * instances that were passed in.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.Scripting.ScriptEditor;

namespace Ralvatix.Tools.Scripting.ScriptEditorSettings.TemplateEditor
{
    /// <summary>
    /// Edits the list of user code templates: add, remove, and edit the selected one in a
    /// property grid.
    /// </summary>
    internal class TemplatesCollectionEditor : Form
    {
        private readonly ListBox m_list = new ListBox { Dock = DockStyle.Left, Width = 200, DisplayMember = "Name", IntegralHeight = false };
        private readonly PropertyGrid m_grid = new PropertyGrid { Dock = DockStyle.Fill };
        /// <summary>
        /// Parallel to m_list.Items: every add and remove changes both, so their indices stay in
        /// step.
        /// </summary>
        private readonly List<UserExpressionsTemplate> m_templates = new List<UserExpressionsTemplate>();

        public TemplatesCollectionEditor()
        {
            // With right-to-left flow the first button added is placed rightmost: Cancel, then OK,
            // then "-" and "+".
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var add = new Button { Text = "+" };
            var remove = new Button { Text = "-" };
            // A new template is named from the count before it is added, so with two templates it
            // is named "Template3"; its other three values start empty.
            add.Click += (sender, e) => AddTemplate(new UserExpressionsTemplate("Template" + (m_templates.Count + 1), string.Empty, string.Empty, string.Empty));
            remove.Click += (sender, e) => RemoveSelected();
            buttons.Controls.AddRange(new Control[] { cancel, ok, remove, add });
            m_list.SelectedIndexChanged += (sender, e) => m_grid.SelectedObject = m_list.SelectedItem;
            // Storing the selected item in its own slot makes the list box redraw the row, so a
            // name changed in the grid shows in the list.
            m_grid.PropertyValueChanged += (sender, e) => m_list.Items[m_list.SelectedIndex] = m_list.SelectedItem;
            Controls.Add(m_grid);
            Controls.Add(m_list);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            Width = 640;
            Height = 480;
            StartPosition = FormStartPosition.CenterParent;
        }

        public void SetUserTemplates(UserExpressionsTemplate[] templates)
        {
            m_templates.Clear();
            m_list.Items.Clear();
            // A null array leaves the dialog with no templates.
            if (templates != null)
            {
                foreach (UserExpressionsTemplate template in templates)
                {
                    AddTemplate(template);
                }
            }
        }

        public UserExpressionsTemplate[] GetUserTemplates()
        {
            // Returns a new array of the same template instances, edited in place by the grid.
            return m_templates.ToArray();
        }

        private void AddTemplate(UserExpressionsTemplate template)
        {
            m_templates.Add(template);
            m_list.Items.Add(template);
        }

        private void RemoveSelected()
        {
            if (m_list.SelectedIndex >= 0)
            {
                // The template is removed from m_templates first, because removing the list box
                // item changes SelectedIndex and the second read would then point at another row.
                m_templates.RemoveAt(m_list.SelectedIndex);
                m_list.Items.RemoveAt(m_list.SelectedIndex);
            }
        }
    }
}
