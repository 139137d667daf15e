/*
 * Edits the descriptor held by a TagAttributeDataSourceDescriptorSheet. A read-only text box and a
 * browse button pick the tag, and an AttributeSelectorControl lists the tag's attributes with the
 * stored ones checked. Picking a tag writes a new locator and clears the attribute names. Checking
 * an attribute writes the whole checked set back. The m_isFilling flag stops the check events
 * raised during a fill from writing back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools.Binding;
using Strings = Ralvatix.ObjectModel.Resources.Strings;

namespace Ralvatix.ObjectModel.DataSources
{
    /// <summary>
    /// Special editor of a <see cref="TagAttributeDataSource2Descriptor"/>: the tag, and which of
    /// its attributes make the columns. Each change goes straight to the descriptor.
    /// </summary>
    internal sealed class TagAttributeDataSource2Editor : UserControl
    {
        private readonly TagAttributeDataSourceDescriptorSheet m_sheet;
        private readonly TextBox m_tagTextBox;
        private readonly AttributeSelectorControl m_attributeSelector;
        /// <summary>
        /// Read-only is applied by disabling the whole control, so the browse button and the check
        /// boxes stop responding together.
        /// </summary>
        private bool m_isReadOnly;
        private bool m_isFilling;

        public TagAttributeDataSource2Editor(TagAttributeDataSourceDescriptorSheet sheet)
        {
            m_sheet = sheet;

            m_tagTextBox = new TextBox { ReadOnly = true, Dock = DockStyle.Fill };
            var browseButton = new Button { Text = "...", Dock = DockStyle.Right, Width = 30 };
            browseButton.Click += OnBrowseButtonClick;
            var tagPanel = new Panel { Dock = DockStyle.Top, Height = 24 };
            tagPanel.Controls.Add(m_tagTextBox);
            tagPanel.Controls.Add(browseButton);

            m_attributeSelector = new AttributeSelectorControl { Dock = DockStyle.Fill };
            m_attributeSelector.AttributeListView.ItemChecked += OnAttributeChecked;

            Controls.Add(m_attributeSelector);
            Controls.Add(tagPanel);

            // The first fill shows the tag the locator finds at this moment. If none is found, the
            // text box is empty and no attributes are listed.
            FillAttributes(DataSourceDescriptor.FindTag(), DataSourceDescriptor.AttributeNames);
            IsReadOnly = m_sheet.IsReadOnly;
        }

        public bool IsReadOnly
        {
            get { return m_isReadOnly; }
            set
            {
                m_isReadOnly = value;
                Enabled = !value;
            }
        }

        /// <summary>
        /// Read on each use, not cached, so it always follows the descriptor the sheet holds. The
        /// cast throws if that descriptor is of another type.
        /// </summary>
        private TagAttributeDataSource2Descriptor DataSourceDescriptor
        {
            get { return (TagAttributeDataSource2Descriptor)m_sheet.DataSourceDescriptor; }
        }

        private void FillAttributes(TagDescriptor tag, string[] selectedAttributes)
        {
            // The flag is reset in finally, so an exception during the fill cannot leave
            // write-back switched off for good.
            m_isFilling = true;
            try
            {
                m_tagTextBox.Text = tag != null ? tag.FullName : string.Empty;
                var attributes = new List<AttributeSelectorControl.AttributeInfo>();
                if (tag != null)
                {
                    foreach (AttributeDescriptor attribute in tag.AttributeDescriptors)
                    {
                        attributes.Add(new AttributeSelectorControl.AttributeInfo(attribute.Name, attribute.UserName, attribute.ValueType.ToString()));
                    }
                }
                m_attributeSelector.SelectProjectItemBoundObject(tag, attributes, selectedAttributes);
            }
            finally
            {
                m_isFilling = false;
            }
        }

        private void OnBrowseButtonClick(object sender, EventArgs e)
        {
            object context = DataSourceDescriptor.GetOnwnerNode();
            using (var form = new PeekProjectElementForm())
            {
                form.Text = Strings.SelectTagDescriptor;
                form.TypeToSelect = typeof(TagDescriptor);
                // An owner node in a library tree picks from the library; any other owner picks
                // from the project.
                form.CurrentPeekStyle = context is TaggedObjectLibraryTreeNode ? PeekStyle.PeekFromLibrary : PeekStyle.PeekFromProject;
                form.IsMultySelect = false;
                form.SelectedItem = DataSourceDescriptor.FindTag();
                // Cancel, or a selection that is not a tag, leaves the descriptor unchanged.
                if (form.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                var tag = form.SelectedItem as TagDescriptor;
                if (tag == null)
                {
                    return;
                }
                // The two property sets below are separate, each in its own undo transaction, and
                // each clears the cached schema.
                PathType pathType = TagDescriptorLocator.GetPreferredPathType(tag, context);
                DataSourceDescriptor.TagLocator = TagDescriptorLocator.Load(tag, context, pathType);
                DataSourceDescriptor.AttributeNames = new string[0];
                // Passing null leaves every attribute unchecked, which matches the names just
                // cleared.
                FillAttributes(tag, null);
            }
        }

        private void OnAttributeChecked(object sender, ItemCheckedEventArgs e)
        {
            if (!m_isFilling)
            {
                // On each check change the full checked set replaces the stored names, instead of
                // one name being added or removed.
                DataSourceDescriptor.AttributeNames = m_attributeSelector.GetSelectedAttributes();
            }
        }
    }
}
