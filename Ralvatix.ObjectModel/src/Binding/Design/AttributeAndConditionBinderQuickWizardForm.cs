/*
 * Lets the user pick attributes and alarm-condition properties of one or more tag descriptors and
 * turns each pick into an ObjectBinderExtendedProperties entry. Every constructor reduces its
 * input to a TagDescriptor array and hands it to Initialize, which builds the controls, removes
 * tab pages for binder types that are not allowed and fills the two selector controls. Toolbar
 * commands check or uncheck items, either all of them or by mask, on whichever selector sits on
 * the current tab. OnOKButton collects attribute binders first, then condition binders, into
 * m_binders. The closing handler may then warn about a large result and can keep the dialog open
 * or empty that result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.UIBlocks;

namespace Ralvatix.ObjectModel.Binding.Design
{
	internal sealed partial class AttributeAndConditionBinderQuickWizardForm : Form
    {
        /// <summary>
        /// Threshold for the closing warning, compared with binders plus container items: 600
        /// binders and 400 items sum to 1000, which is not below 1000, so the warning appears.
        /// </summary>
        const int LIMIT = 1000;
        const string HelpTopicId = "selectLinkDlg";

        /// <summary>
        /// Overwritten on every change of the mask text, so the mask commands use what is typed,
        /// not this initial value.
        /// </summary>
        private string m_maskString = "*";

        Button m_OKButton;
        Button m_cancelButton;
        TabControl m_tabControl;
        TabPage m_tpAttributes;
        TabPage m_tpConditions;
		AttributeSelectorTabControl m_attributeSelectorTabControl;
        ConditionPropertiesSelectorTabControl m_conditionsTabControl;
        CheckBox m_applyToAllTagsCheckBox;
        private HelpProvider helpProvider1;

        /// <summary>
        /// Kept as the array passed to Initialize, so the array constructor keeps the caller's own
        /// array rather than a copy.
        /// </summary>
        TagDescriptor[] m_tags;
		/// <summary>
		/// Used in two ways: as an IPrimitiveContainer for the closing warning, and as the context
		/// adjusted by Locator when binders are built.
		/// </summary>
		object m_context;
        /// <summary>
        /// Null means both tab pages are kept; otherwise it limits the tabs to the binder types it
        /// admits.
        /// </summary>
        readonly Type[] _byndTypes;
        /// <summary>
        /// Null until OK is clicked; becomes an empty array if the user answers No to the size
        /// warning.
        /// </summary>
        ObjectBinderExtendedProperties[] m_binders;

        /// <summary>
        /// Rejects an empty collection and any entry that is null or whose Item is not a
        /// TagDescriptor. Because any such entry throws, every slot of the array is filled once the
        /// loop ends.
        /// </summary>
        public AttributeAndConditionBinderQuickWizardForm(ICollection<ViewControllerTag> viewControllerTags, object context)
		{
            Constraints.CheckNotNull(viewControllerTags, nameof(viewControllerTags));
            Constraints.CheckNotNull(context, nameof(context));

            if (viewControllerTags.Count < 1)
                throw new ArgumentException(Strings.ArgumentEmpty, nameof(viewControllerTags));

            TagDescriptor[] tagDescriptors = new TagDescriptor[viewControllerTags.Count];
            int index = 0;

            foreach (var tags in viewControllerTags)
            {
                if (tags != null && tags.Item is TagDescriptor)
                {
                    tagDescriptors[index] = tags.Item as TagDescriptor;
                    ++index;
                }
                else
                    throw new ArgumentException(Strings.ArgumentInvalidType, nameof(viewControllerTags));
            }

            Initialize(tagDescriptors, context);
        }


		/// <summary>
		/// Both a null and an empty array raise ArgumentNullException.
		/// </summary>
		public AttributeAndConditionBinderQuickWizardForm(TagDescriptor[] tags, object context)
		{
		    if (tags == null || tags.Length < 1)
		        throw new ArgumentNullException(nameof(tags), Strings.ArgumentNull);

		    if (context == null)
		        throw new ArgumentNullException(nameof(context), Strings.ArgumentNull);

		    Initialize(tags, context);
		}

        /// <summary>
        /// An empty collection raises ArgumentNullException rather than ArgumentException.
        /// </summary>
        public AttributeAndConditionBinderQuickWizardForm(ICollection tags, object context)
        {
            Constraints.CheckNotNull(tags, nameof(tags));
            Constraints.CheckNotNull(context, nameof(context));

            if (tags.Count < 1)
                throw new ArgumentNullException(nameof(tags), Strings.ArgumentNull);

            TagDescriptor[] tagDescriptors = new TagDescriptor[tags.Count];
            tags.CopyTo(tagDescriptors, 0);

            Initialize(tagDescriptors, context);
        }

        public AttributeAndConditionBinderQuickWizardForm(ICollection tags, object context, Type[] bindTypes)
        {
            Constraints.CheckNotNull(tags, nameof(tags));
            Constraints.CheckNotNull(context, nameof(context));

            if (tags.Count < 1)
                throw new ArgumentNullException(nameof(tags), Strings.ArgumentNull);

            // Must be assigned before Initialize, because Initialize reads it to decide which tabs
            // remain.
            _byndTypes = bindTypes;

            TagDescriptor[] tagDescriptors = new TagDescriptor[tags.Count];
            tags.CopyTo(tagDescriptors, 0);

            Initialize(tagDescriptors, context);
        }

        /// <summary>
        /// Returns the same array the form holds, so it reflects whatever OK and the closing
        /// warning left in it.
        /// </summary>
        public ObjectBinderExtendedProperties[] GetBinderExtendedProperties()
		{
			return m_binders;
		}

        private void OnApplyToAllTagsCheckBox(object sender, EventArgs e)
        {
            // Keeps the selector's apply-to-all mode in step with the check box; Initialize sets
            // the same value once at startup.
            m_attributeSelectorTabControl.IsApplySelectionToAlllTabs = m_applyToAllTagsCheckBox.Checked;
        }

        private void OnOKButton(object sender, EventArgs e)
        {
            var attrBinders = GetAttributeBinders();
            attrBinders.AddRange(GetConditionPropertyBinders());
            m_binders = attrBinders.ToArray();
        }

        private void OnMaskTextChanged(object sender, EventArgs e)
        {
            m_maskString = m_maskEdit.Text;
        }

        private void OnListCommandsToolBar(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == m_selectByMaskButton)
            {
                // Mask mode turns on only when the button is pressed and the mask edit is
                // currently disabled, so a click while the mode is on turns it off. Focus then
                // returns to the tabs.
                EnableMaskControls(m_selectByMaskButton.Pressed && !m_maskEdit.Enabled);
                m_tabControl.Focus();
            }

            else if (e.ClickedItem == m_checkByMaskButton)
                SelectByMask(true);

            else if (e.ClickedItem == m_uncheckByMaskButton)
                SelectByMask(false);

            else if (e.ClickedItem == m_checkAllButton)
                SelectAll(true);

            else if (e.ClickedItem == m_uncheckAllButton)
                SelectAll(false);
        }

        private void OnAttributeAndConditionBinderQuickWizardForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            IPrimitiveContainer _primitiveContainer = (m_context as IPrimitiveContainer);

            // The warning appears only after OK, with binders built, a context that is an
            // IPrimitiveContainer and a combined count of at least LIMIT.
            if
            (
                DialogResult != DialogResult.OK ||
                m_binders == null ||
                _primitiveContainer == null ||
                (m_binders.Length + _primitiveContainer.Items.Count) < LIMIT
            )
            {
                return;
            }

            var dr = MessageBox.Show(String.Format(Strings.Warning_PrimitivesToMatch, LIMIT), Strings.Warning,
                       MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

            // Cancel stops the close and keeps the dialog open; No closes with no binders; Yes
            // falls through and keeps the binders as built.
            switch (dr)
            {
                case DialogResult.Cancel:
                    e.Cancel = true;
                    return;
                case DialogResult.No:
                    m_binders = new ObjectBinderExtendedProperties[0];
                    return;
            }
        }

        void Initialize(TagDescriptor[] tags, object context)
        {
            m_tags        = tags;
            m_context     = context;

            // The controls must exist before the toolbar images, mask state and help provider are
            // set up, so InitializeComponent runs first.
            InitializeComponent();
            SetImageInToolStrip();
            EnableMaskControls(false);

            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

            m_attributeSelectorTabControl.IsApplySelectionToAlllTabs = m_applyToAllTagsCheckBox.Checked;

            // Sized as two steps per tag, one for each selector that may be filled; three tags
            // give a maximum of 6.
            var progressMax = m_tags.Length * 2;
            using (new LongProcessUI(progressMax))
            {
                // A tab is kept when a listed type equals the binder type or is assignable from
                // it, so passing typeof(object) keeps both tabs.
                if
                (
                    _byndTypes == null ||
                    Array.Exists(_byndTypes, bindType => bindType == typeof(AttributeBinder) || bindType.IsAssignableFrom(typeof(AttributeBinder)))
                )
                {
                    m_attributeSelectorTabControl.SelectTagDescriptors(m_tags);
                }
                else
                {
                    // A removed page's selector is never filled with the tags.
                    m_tabControl.TabPages.Remove(m_tpAttributes);
                }

                if
                (
                    _byndTypes == null ||
                    Array.Exists(_byndTypes, bindType => bindType == typeof(AlarmConditionBinder) || bindType.IsAssignableFrom(typeof(AlarmConditionBinder)))
                )
                {
                    m_conditionsTabControl.SelectTagDescriptors(m_tags);
                }
                else
                {
                    m_tabControl.TabPages.Remove(m_tpConditions);
                }
            }
        }

        /// <summary>
        /// For each descriptor, it picks a path type from the adjusted context relative to the
        /// descriptor's Owner.Owner node, then builds one binder per selected attribute name. Each
        /// binder is named tag name plus underscore plus attribute name, so tag Pump1 with
        /// attribute Speed gives Pump1_Speed. The casts throw InvalidCastException if the adjusted
        /// context or the owner is not an ObjectTreeNode.
        /// </summary>
        List<ObjectBinderExtendedProperties> GetAttributeBinders()
        {
            TagDescriptor[] descriptors = m_attributeSelectorTabControl.GetTagDescriptors();
            List<ObjectBinderExtendedProperties> resultList = new List<ObjectBinderExtendedProperties>();

            foreach (TagDescriptor descriptor in descriptors)
            {
                string[] attributessNames = m_attributeSelectorTabControl.GetSelectedAttributes(descriptor);
                ObjectTreeNode context = (ObjectTreeNode)Locator.AdjustContext(TagDescriptorLocator.ValidContextTypeForThisType, m_context); //it really should be ObjectTreeNode, to calculate preferred path type

                PathType pathType = context.GetPreferredPathType((ObjectTreeNode)descriptor.Owner.Owner);

                foreach (string attributeName in attributessNames)
                {
                    AttributeBinder attrBinder = new AttributeBinder(AttributeDescriptorLocator.Load(descriptor, attributeName, context, pathType), new ExchangeStrategy());
                    AttributeDescriptor attrDesc = descriptor.AttributeDescriptors[attributeName];
                    ObjectBinderExtendedProperties ebinder = new ObjectBinderExtendedProperties(attrBinder, attrDesc.ValueType, attrDesc.DefaultValue, descriptor.Name + "_" + attrDesc.Name, attrDesc.UserName);
                    resultList.Add(ebinder);
                }
            }
            return resultList;
        }

        /// <summary>
        /// GetSelectedProperties maps each key to a list of property names, and each name yields
        /// one AlarmConditionPropertyBinder. The value type comes from the property name, the
        /// default value is a fresh AttributeValue, and the bare property name serves as both name
        /// and user name. Two tags with the same property therefore produce entries with equal
        /// names.
        /// </summary>
        List<ObjectBinderExtendedProperties> GetConditionPropertyBinders()
        {
            TagDescriptor[] descriptors = m_conditionsTabControl.GetTagDescriptors();
            List<ObjectBinderExtendedProperties> resultList = new List<ObjectBinderExtendedProperties>();

            foreach (TagDescriptor descriptor in descriptors)
            {
                ObjectTreeNode context = (ObjectTreeNode)Locator.AdjustContext(TagDescriptorLocator.ValidContextTypeForThisType, m_context); //it really should be ObjectTreeNode, to calculate preferred path type

                PathType pathType = context.GetPreferredPathType((ObjectTreeNode)descriptor.Owner.Owner);

                IDictionary<string, IList<string>> properties = m_conditionsTabControl.GetSelectedProperties(descriptor);
                foreach (var valuePair in properties)
                {
                    foreach (string property in valuePair.Value)
                    {
                        AlarmConditionPropertyBinder bider = new AlarmConditionPropertyBinder(
                            AlarmConditionPropertyLocator.Load(descriptor, valuePair.Key, property, context, pathType), new ExchangeStrategy(), property);

                        ObjectBinderExtendedProperties properies = new ObjectBinderExtendedProperties(bider, AttributeValueUtils.GetPropertyType(property), new AttributeValue(), property, property);
                        resultList.Add(properies);
                    }
                }
            }
            return resultList;
        }
        
        /// <summary>
        /// The select-by-mask button's Checked state mirrors the mode, and SelectByMask tests it
        /// together with the edit's Enabled state.
        /// </summary>
        void EnableMaskControls(bool enable)
        {
            m_maskEdit.Enabled = enable;
            m_selectByMaskButton.Checked = enable;
            m_checkByMaskButton.Enabled = enable;
            m_uncheckByMaskButton.Enabled = enable;
        }

        void SetImageInToolStrip()
        {
            // The indexes follow the key order the designer gives the image list, from EditMask at
            // 0 to UnCheckAll at 4.
            m_selectByMaskButton.Image   = m_commandsToolBarImageList.Images[0];
            m_checkByMaskButton.Image    = m_commandsToolBarImageList.Images[1];
            m_uncheckByMaskButton.Image  = m_commandsToolBarImageList.Images[2];
            m_checkAllButton.Image       = m_commandsToolBarImageList.Images[3];
            m_uncheckAllButton.Image     = m_commandsToolBarImageList.Images[4];
        }

        void SelectAll(bool status)
        {
            // Assumes the selector is the first control on the selected page; any other control
            // type is left untouched.
            var tab = m_tabControl.SelectedTab.Controls[0];
            if (tab is AttributeSelectorTabControl)
            {
                AttributeSelectorTabControl attrTab = (tab as AttributeSelectorTabControl);
                attrTab.SelectAllAttributes(status);
            }

            if (tab is ConditionPropertiesSelectorTabControl)
            {
                ConditionPropertiesSelectorTabControl conditionTab = (tab as ConditionPropertiesSelectorTabControl);
                conditionTab.SelectAllConditions(status);
            }
        }

        void SelectByMask(bool status)
        {
            // Mask commands do nothing unless mask mode is on and the mask text is non-empty.
            if(!m_maskEdit.Enabled || !m_selectByMaskButton.Checked || m_maskEdit.Text.IsEmpty())
                return;

            var tab = m_tabControl.SelectedTab.Controls[0];
            if (tab is AttributeSelectorTabControl)
            {
                AttributeSelectorTabControl attrTab = (tab as AttributeSelectorTabControl);
                attrTab.SelectByMaskAttributes(status, m_maskString);
            }

            if (tab is ConditionPropertiesSelectorTabControl)
            {
                ConditionPropertiesSelectorTabControl conditionTab = (tab as ConditionPropertiesSelectorTabControl);
                conditionTab.SelectByMaskConditions(status, m_maskString);
            }
        }
    }
}
