/*
 * Collects a mapping from each pen property to an attribute name of a sample tag. The browse
 * button opens SelectTagForm; once a tag is chosen its attribute names fill the combo column,
 * every row is reset to not set, and OK is enabled. The grid has one fixed row per pen property,
 * and GetPairs reads the rows back as property and attribute pairs after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.BindingTemplates;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TagBindingTemplates
{
    /// <summary>
    /// Builds a tag-to-trend template from a sample tag: each pen property is mapped onto one of
    /// the tag's attributes, or left not set.
    /// </summary>
    internal sealed class CreateTagToTrendTemplateFromTagsForm : Form
    {
        /// <summary>
        /// Read-only, so the shown tag only changes through the browse dialog.
        /// </summary>
        private readonly TextBox m_tagTextBox;
        private readonly DataGridView m_pairsGrid;
        /// <summary>
        /// Kept as a field so its item list can be replaced whenever another tag is chosen.
        /// </summary>
        private readonly DataGridViewComboBoxColumn m_attributeColumn;
        /// <summary>
        /// Disabled until a tag is chosen, so the dialog cannot be accepted without one.
        /// </summary>
        private readonly Button m_okButton;

        public CreateTagToTrendTemplateFromTagsForm()
        {
            m_tagTextBox = new TextBox { ReadOnly = true, Dock = DockStyle.Fill };
            var browseButton = new Button { Text = "...", Dock = DockStyle.Right, Width = 30 };
            browseButton.Click += OnBrowseTagButtonClick;
            var tagPanel = new Panel { Dock = DockStyle.Top, Height = 24 };
            tagPanel.Controls.Add(m_tagTextBox);
            tagPanel.Controls.Add(browseButton);

            var propertyColumn = new DataGridViewTextBoxColumn { ReadOnly = true, Width = 160 };
            m_attributeColumn = new DataGridViewComboBoxColumn { Width = 200 };
            // Adding and deleting rows is turned off, so the rows stay exactly the pen properties
            // added below.
            m_pairsGrid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                ColumnHeadersVisible = false
            };
            m_pairsGrid.Columns.AddRange(propertyColumn, m_attributeColumn);
            foreach (string propertyName in TypeUtilities.GetEnumDisplayNames(typeof(PenPropertyEnum)))
            {
                // The attribute cell starts as null because the combo has no items yet.
                m_pairsGrid.Rows.Add(propertyName, null);
            }

            m_okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttonsPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            buttonsPanel.Controls.Add(cancelButton);
            buttonsPanel.Controls.Add(m_okButton);

            // The grid is added first so it fills what the top tag panel and bottom buttons leave.
            Controls.Add(m_pairsGrid);
            Controls.Add(tagPanel);
            Controls.Add(buttonsPanel);
            AcceptButton = m_okButton;
            CancelButton = cancelButton;
            Text = Strings.SelectTag;
            ClientSize = new Size(400, 320);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// One pair per pen property: the property's display name and the chosen attribute, or
        /// <see cref="Strings.ValueNotSet"/>.
        /// </summary>
        public List<StringPairEx> GetPairs()
        {
            // Row order follows GetEnumDisplayNames, and a null cell, as before any tag is chosen,
            // maps to the not-set text.
            return m_pairsGrid.Rows.Cast<DataGridViewRow>()
                .Select(row => new StringPairEx
                {
                    First = (string)row.Cells[0].Value,
                    Second = row.Cells[1].Value as string ?? Strings.ValueNotSet
                })
                .ToList();
        }

        private void OnBrowseTagButtonClick(object sender, EventArgs e)
        {
            using (var selectTagForm = new SelectTagForm())
            {
                // Cancelling or choosing nothing leaves the earlier tag and mappings untouched.
                if (selectTagForm.ShowDialog(this) != DialogResult.OK || selectTagForm.SelectedTagDescriptor == null)
                {
                    return;
                }

                TagDescriptor tag = selectTagForm.SelectedTagDescriptor;
                // A FullPath of "Area.Pump1" and tag "Pressure" give "Area.Pump1.Pressure"; with
                // no owner node the text starts with ".".
                m_tagTextBox.Text = string.Format("{0}.{1}", selectTagForm.FullPath, tag.Name);

                // The not-set text is made a combo item so the reset below stays a valid choice.
                var attributeNames = new List<string> { Strings.ValueNotSet };
                foreach (AttributeDescriptor attribute in tag.AttributeDescriptors)
                {
                    attributeNames.Add(attribute.Name);
                }
                // Items are replaced and every row is then reset, so no row keeps an attribute
                // name from the previous tag.
                m_attributeColumn.Items.Clear();
                m_attributeColumn.Items.AddRange(attributeNames.ToArray());
                foreach (DataGridViewRow row in m_pairsGrid.Rows)
                {
                    row.Cells[1].Value = Strings.ValueNotSet;
                }
                m_okButton.Enabled = true;
            }
        }
    }
}
