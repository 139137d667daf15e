/*
 * Dialog that lets the user pick either a tag descriptor or a history source from a project
 * browser, and for a tag also an attribute and a settings group, then exposes the choice through
 * TagLocator, AttributeName and SettingsGroupName. The constructor seeds the fields from the
 * caller's previous choice, and OnLoad pushes that choice into the browser and attribute controls
 * before it subscribes to their change events. Each browser selection change rebuilds the locator
 * and the attribute pane. UpdateUI then enables OK only when the locator, attribute and settings
 * group form a valid trend selection. The three public getters refresh their backing fields from
 * the controls, so reading them also updates the cached values.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources.Design
{
    public partial class TrendDataSourceSelectTagForm : Form
    {
        /// <summary>
        /// Cast to IPresentation throughout. Its Owner.Owner.Owner is the node used to resolve,
        /// build and validate locators and to choose the browser's peek style.
        /// </summary>
        readonly object m_context;
        /// <summary>
        /// These three fields start as the caller's previous selection and are later overwritten by
        /// the selection handler and by the public getters.
        /// </summary>
        string m_settingsGroupName;
        TagDescriptorLocator m_locator;
        string m_attributeName;
        const string HelpTopicID = "ReportDSTrend";

        public TrendDataSourceSelectTagForm(object context, TagDescriptorLocator locator, string settingsGroupName, string attribute)
        {
            InitializeComponent();
            m_locator = locator;
            m_context = context;
            m_settingsGroupName = settingsGroupName;
            m_attributeName = attribute;

            // The attribute pane stays hidden here and is only expanded in LoadAttributesControl
            // during OnLoad.
            m_splitContainer.Panel2Collapsed = true;
            m_browserControl.Caption = Resources.Strings.SelectTagOrHistorySource;
            m_browserControl.MultiSelect = false;
            // Browsing starts from the library when the context node is a library tree node, and
            // from the project otherwise.
            m_browserControl.CurrentPeekStyle = ((IPresentation)m_context).Owner.Owner.Owner is
                TaggedObjectLibraryTreeNode ? PeekStyle.PeekFromLibrary : PeekStyle.PeekFromProject;
            m_browserControl.SetTypesToSelect(typeof(TagDescriptor), typeof(HistorySource));
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            LoadBrowserControl();
            LoadAttributesControl();
            UpdateAttributesControl();
            UpdateUI();

            // The handlers are attached only after the initial load. Because of this, changes made
            // while restoring the previous selection do not run BrowserControlSelectedItemChanged,
            // which would clear m_locator and m_attributeName.
            m_browserControl.SelectedItemChanged += BrowserControlSelectedItemChanged;
            m_selectAttributesControl.SelectedAttributesChanged += AttributesControlSelectedItemChanged;
            m_selectAttributesControl.SettingsGroupNameChanged += HistorySettingsGroupNameChanged;
        }

        /// <summary>
        /// Resolves the incoming locator against the context node and preselects the resulting tag.
        /// A null locator, or one that finds nothing, leaves the browser without a selection.
        /// </summary>
        void LoadBrowserControl()
        {
            TagDescriptor tag = null;
            if (TagLocator != null)
                tag = (TagDescriptor)TagLocator.Find(((IPresentation)m_context).Owner.Owner.Owner);
            if (tag != null)
                m_browserControl.SelectedElement = tag;
        }

        void LoadAttributesControl()
        {
            m_splitContainer.Panel2Collapsed = false;
            m_selectAttributesControl.Context = m_context;
            m_selectAttributesControl.IsMultiSelect = false;
            m_selectAttributesControl.SetingsGroupName = m_settingsGroupName;
            m_selectAttributesControl.InitSettingsGroupNames();
        }

        /// <summary>
        /// Builds a locator for the tag relative to the context node, using whatever path type
        /// TagDescriptorLocator prefers for that pair.
        /// </summary>
        TagDescriptorLocator CreateLocator(TagDescriptor tag)
        {
            var context = ((IPresentation)m_context).Owner.Owner.Owner;
            var pt = TagDescriptorLocator.GetPreferredPathType(tag, context);
            return TagDescriptorLocator.Load(tag, context, pt);
        }

        /// <summary>
        /// EndEdit runs only for tag selections, because the attribute pane is collapsed when a
        /// history source is chosen.
        /// </summary>
        void m_OKButton_Click(object sender, EventArgs e)
        {
            if (m_browserControl.SelectedElement is TagDescriptor)
                m_selectAttributesControl.EndEdit();
        }

        void AttributesControlSelectedItemChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        void HistorySettingsGroupNameChanged(object sender, SettingsGroupNameEventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// The locator and attribute are cleared first, so a selection that is neither a tag nor a
        /// history source leaves both null and OK disabled.
        /// </summary>
        void BrowserControlSelectedItemChanged(object sender, EventArgs e)
        {
            m_locator = null;
            m_attributeName = null;

            // try set tag selection...
            var tag = m_browserControl.SelectedElement as TagDescriptor;
            if (tag != null)
            {
                var locator = CreateLocator(tag);
                m_locator = locator;
                m_splitContainer.Panel2Collapsed = false;
                UpdateAttributesControl();
                UpdateUI();
                return;
            }

            // try set history source selection...
            var hs = m_browserControl.SelectedElement as HistorySource;
            if (hs != null)
            {
                m_splitContainer.Panel2Collapsed = true;
                UpdateAttributesControl();

                // For a history source, the locator is built from the tag that its owning tagged
                // object holds under hs.Tag. The attribute and settings group come later from the
                // history source itself, through the getters.
                var taggedObjectPrimaryTreeNode = (TaggedObjectPrimaryTreeNode) hs.Node.Find(hs);
                if (taggedObjectPrimaryTreeNode != null)
                {
                    var taggedObject = taggedObjectPrimaryTreeNode.PeekObject();
                    if (taggedObject != null)
                    {
                        var tagForLocator = taggedObject.TagDescriptors[hs.Tag];
                        if (tagForLocator != null)
                        {
                            var locator = CreateLocator(tagForLocator);
                            m_locator = locator;
                        }
                    }
                }

                UpdateUI();
                return;
            }

            // cannot find anything...
            UpdateAttributesControl();
            UpdateUI();
        }

        /// <summary>
        /// Binds the selected tag to the attribute pane and preselects m_attributeName when it is
        /// set. After a browser change that field is null, so only the initial load restores a
        /// previous attribute.
        /// </summary>
        void UpdateAttributesControl()
        {
            var tag = m_browserControl.SelectedElement as TagDescriptor;
            if (tag != null && m_locator != null)
            {
                m_selectAttributesControl.TagDescriptor = tag;
                if (!string.IsNullOrEmpty(m_attributeName))
                    m_selectAttributesControl.SelectedAttributes = new[] { m_attributeName };
                else
                    m_selectAttributesControl.SelectedAttributes = new string[] { };
            }
            else
            {
                m_selectAttributesControl.TagDescriptor = null;
                m_selectAttributesControl.SelectedAttributes = new string[] { };
            }
        }

        /// <summary>
        /// OK needs all of the following: a locator that is valid for the context node, a non-empty
        /// attribute, and a non-empty settings group. For a tag, the attribute must also pass
        /// CheckTrendAttribute. Reading AttributeName and SettingsGroupName here also refreshes
        /// their cached fields.
        /// </summary>
        void UpdateUI()
        {
            var attr = AttributeName;
            var locator = TagLocator;
            bool isValidSelection = locator != null && locator.CheckValid(((IPresentation)m_context).Owner.Owner.Owner) &&
                                    !string.IsNullOrEmpty(attr) &&
                                    !string.IsNullOrEmpty(SettingsGroupName);

            if (isValidSelection && m_browserControl.SelectedElement is TagDescriptor)
                isValidSelection = m_selectAttributesControl.CheckTrendAttribute(AttributeName);

            m_OKButton.Enabled = isValidSelection;
        }

        /// <summary>
        /// Detaches the three handlers that were attached in OnLoad before the base class disposes
        /// the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_browserControl != null)
                    m_browserControl.SelectedItemChanged -= BrowserControlSelectedItemChanged;

                if (m_selectAttributesControl != null)
                {
                    m_selectAttributesControl.SelectedAttributesChanged -= AttributesControlSelectedItemChanged;
                    m_selectAttributesControl.SettingsGroupNameChanged -= HistorySettingsGroupNameChanged;
                }

                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// With a tag selected, the group comes from the attribute pane. With a history source
        /// selected, it is looked up by SettingsGroupId in the historical manager service. With
        /// neither selected, the last cached value is returned, which is initially the
        /// constructor's argument.
        /// </summary>
        public string SettingsGroupName
        {
            get
            {
                // if tag selected then return name from selectAttributesControl
                if (m_browserControl.SelectedElement is TagDescriptor)
                {
                    m_settingsGroupName = m_selectAttributesControl.SetingsGroupName;
                    return m_settingsGroupName;
                }

                // if history source selected then return name from HistorySourceSettingsGroups
                var hs = m_browserControl.SelectedElement as HistorySource;
                if (hs != null)
                {
                    var historyManager = ((IPresentation)m_context).Owner.GetService(typeof(IHistoricalManager)) as IHistoricalManager;
                    var settingsGroup = historyManager.HistorySettingsGroups[hs.SettingsGroupId];
                    m_settingsGroupName = settingsGroup.Name;
                }

                return m_settingsGroupName;
            }
        }

        public TagDescriptorLocator TagLocator
        {
            get
            {
                return m_locator;
            }
        }

        public string AttributeName
        {
            get
            {
                // if tag selected then return names from selectAttributesControl
                if (m_browserControl.SelectedElement is TagDescriptor)
                {
                    var attrs = m_selectAttributesControl.SelectedAttributes;
                    // Only the first selected attribute is kept, because the pane is
                    // single-select. An empty selection yields null, which keeps OK disabled.
                    m_attributeName = attrs.Length != 0 ? attrs[0] : null;

                    return m_attributeName;
                }

                // if history source selected then return name from Attribute property of selected HistorySource
                var hs = m_browserControl.SelectedElement as HistorySource;
                // With neither a tag nor a history source selected, the previously cached
                // attribute is returned unchanged.
                if (hs != null)
                    m_attributeName = hs.Attribute;

                return m_attributeName;
            }
        }

        void m_helpButton_Click(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopicID);
        }
    }
}
