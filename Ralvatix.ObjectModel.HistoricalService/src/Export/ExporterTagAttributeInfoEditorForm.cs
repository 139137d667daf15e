/*
 * Lists every attribute of every tag descriptor of the given exporter as tag and attribute pairs.
 * The user picks one with OK or a double-click, and the choice comes back through
 * SelectedTagAttributeInfo.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Export
{
    /// <summary>
    /// Picks one attribute of one of the exporter's tags for a headline.
    /// </summary>
    internal sealed class ExporterTagAttributeInfoEditorForm : Form
    {
        private readonly ListBox m_list;

        public ExporterTagAttributeInfoEditorForm(ExporterBase exporter)
        {
            Text = Strings.ExporterTagAttributeInfoEditor;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(360, 300);

            m_list = new ListBox { Left = 12, Top = 12, Width = 336, Height = 240 };
            // One entry per tag and attribute, in the exporter's tag order. An exporter with no
            // tags gives an empty list.
            foreach (TagDescriptor tag in exporter.TagDescriptors)
                foreach (AttributeDescriptor attribute in tag.AttributeDescriptors)
                    m_list.Items.Add(new ExporterTagAttributeInfo(tag.Name, attribute.Name));
            // Only the display text is "Tag.Attribute", e.g. "Pump1.Value". The item itself stays
            // an ExporterTagAttributeInfo, so the getter can cast it.
            m_list.Format += (sender, e) =>
            {
                var info = (ExporterTagAttributeInfo)e.ListItem;
                e.Value = info.Tag + "." + info.Attribute;
            };
            // Double-click closes with OK only when a row is selected. Setting DialogResult on a
            // modal form closes it.
            m_list.DoubleClick += (sender, e) => { if (m_list.SelectedItem != null) DialogResult = DialogResult.OK; };

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 192, Top = 264 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 273, Top = 264 };
            Controls.AddRange(new Control[] { m_list, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The chosen tag and attribute; Empty when nothing is chosen.</summary>
        public ExporterTagAttributeInfo SelectedTagAttributeInfo
        {
            // OK with no row selected returns Empty rather than null.
            get { return m_list.SelectedItem as ExporterTagAttributeInfo ?? ExporterTagAttributeInfo.Empty; }
        }
    }
}
