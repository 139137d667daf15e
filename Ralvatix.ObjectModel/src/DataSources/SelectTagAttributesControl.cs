/*
 * Wraps an AttributeSelectorControl and fills it with the attributes of the given tag. Every check
 * change, and every assignment of SelectedAttributes, becomes a SelectionStateChanged event whose
 * flag says whether any attribute is checked. The quick wizard form uses that flag to enable its
 * OK button.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.TagManaging;

namespace Ralvatix.ObjectModel.DataSources
{
    /// <summary>
    /// Page control of the tag attributes data source wizard: the attributes of one tag, of which
    /// the checked ones make the data source's columns.
    /// </summary>
    internal class SelectTagAttributesControl : UserControl
    {
        private readonly AttributeSelectorControl m_attributeSelector;

        public event EventHandler<SelectionStateEventArgs> SelectionStateChanged;

        public SelectTagAttributesControl(TagDescriptor tag)
        {
            m_attributeSelector = new AttributeSelectorControl { Dock = DockStyle.Fill };
            Controls.Add(m_attributeSelector);

            // With a null tag the selector is never filled, but the ItemChecked handler below is
            // still attached.
            if (tag != null)
            {
                var attributes = new List<AttributeSelectorControl.AttributeInfo>();
                foreach (AttributeDescriptor attribute in tag.AttributeDescriptors)
                {
                    // Each attribute is passed as its name, its user name and the text of its
                    // value type.
                    attributes.Add(new AttributeSelectorControl.AttributeInfo(attribute.Name, attribute.UserName, attribute.ValueType.ToString()));
                }
                m_attributeSelector.SelectProjectItemBoundObject(tag, attributes);
            }
            m_attributeSelector.AttributeListView.ItemChecked += AttributeListViewOnItemChecked;
        }

        public string[] SelectedAttributes
        {
            get { return m_attributeSelector.GetSelectedAttributes(); }
            set
            {
                m_attributeSelector.SelectAttributes(value);
                // Raised directly after the selection is set in code, so listeners also see the
                // new state when it changes this way.
                OnSelectionStateChanged();
            }
        }

        private void AttributeListViewOnItemChecked(object sender, ItemCheckedEventArgs e)
        {
            OnSelectionStateChanged();
        }

        private void OnSelectionStateChanged()
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a call through null.
            var handler = SelectionStateChanged;
            if (handler != null)
            {
                handler(this, new SelectionStateEventArgs(SelectedAttributes.Length > 0));
            }
        }
    }
}
