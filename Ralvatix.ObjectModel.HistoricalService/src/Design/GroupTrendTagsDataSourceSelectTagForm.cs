/*
 * Runs a dialog in which the user picks tags or history sources in a project browser and ticks,
 * per attribute, which history settings groups should record it; the result is a set of
 * HistoryItemSettingsBuilder objects. The working state is m_historyBuilders, seeded from the
 * builders passed to the constructor. Each time the browser selection changes, the ticks shown in
 * the attributes control are first written back into that dictionary for the previous selection,
 * and only then is the control refilled for the new one. GetHistoryItemSettingsBuilder does a
 * final write-back and returns the builders. User-defined group names are merged from and saved to
 * a per-user configuration section on load, on close and after every group edit.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Configuration;
using System.Collections;

using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;

using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalService.DataSources;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalService.DataSources.Design;
using Ralvatix.ObjectModel.HistoricalService.DataSources.Settings;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
    public partial class GroupTrendTagsDataSourceSelectTagForm : Form
    {
        #region Private vars

        /// <summary>
        /// Topic used by the help provider set up on load and by the help button.
        /// </summary>
        private const string HelpTopic = "reportdsgrouptrendtags";

        /// <summary>
        /// Caller's context: the source of the historical manager service, resolved to a tree node
        /// to pick the browser's peek style, and used to find tags and build attribute locators.
        /// </summary>
        private readonly object m_context;

        /// <summary>
        /// When true the OK button and the attributes control stay disabled, so the dialog only
        /// shows the current assignments.
        /// </summary>
        private readonly bool m_isReadOnly;

        /// <summary>
        /// Each value holds the tag the builder's locator resolved to and the attribute name, or an
        /// empty string when the attribute could not be confirmed on that tag. Entries with a null
        /// tag or empty name stay in the result but are ignored by every filter that turns builders
        /// back into ticks.
        /// </summary>
        private readonly IDictionary<HistoryItemSettingsBuilder,
                                     KeyValuePair<TagDescriptor, string>> m_historyBuilders = new Dictionary<HistoryItemSettingsBuilder,
                                                                                                             KeyValuePair<TagDescriptor, string>>();
        /// <summary>
        /// Null when the context is not an IServiceProvider or offers no IHistoricalManager; the
        /// settings group helpers then fall back to the default group name.
        /// </summary>
        private readonly IHistoricalManager ContextHistoricalManager;
        
        /// <summary>
        /// Set by any change reported from the attributes control and not reset anywhere in this
        /// class; it gates the OK button in UpdateUI.
        /// </summary>
        private bool m_isModified;

        /// <summary>
        /// Selection currently shown in the attributes control, either tags or history sources;
        /// null when nothing suitable is selected. The write-back methods compare against it, so it
        /// must still hold the previous selection while they run.
        /// </summary>
        private List<object> m_SelectedObjects;

        #endregion

        #region Helpers

        /// <summary>
        /// Name under which the library settings group names are stored in the user configuration.
        /// </summary>
        public const string SectionName = "GroupTrendTagsDatasourceFormConfigSection";

        public static string GetDefaultSectionName()
        {
            return SectionName;
        }

        /// <summary>
        /// Opens the per-user roaming and local configuration of the named assembly inside a
        /// FileSync scope keyed by a fixed identifier; the scope ends once the configuration is
        /// open, before any later save.
        /// </summary>
        public static Configuration LoadConfiguration()
        {
            var configuration = default(Configuration);
            using (new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                configuration = HostConfiguration.Instance.OpenAssemblyConfiguration("Ralvatix.ObjectModel.DataSourceWindows",
                                                                                       ConfigurationUserLevel.PerUserRoamingAndLocal);
            }

            return configuration;
        }

        /// <summary>
        /// Full persistence cycle: reopen the configuration, get or create the section, copy the
        /// library group names into it and write it out. Runs on load, on close and after each
        /// group edit.
        /// </summary>
        public void SaveState()
        {
            var configuration = LoadConfiguration();
            var section = GetConfigurationSection(configuration, true);

            SaveState(section);
            SaveConfiguration(configuration, this);
        }

        /// <summary>
        /// Any exception from Save is logged with the window as owner and not rethrown, so a failed
        /// write never interrupts the dialog.
        /// </summary>
        public static void SaveConfiguration(Configuration configuration, IWin32Window window)
        {
            try
            {
                configuration.Save();
            }
            catch (Exception ex)
            {
                Log.TraceError(ObjectModelLog.Trace, ex, window);
            }
        }

        public static GroupTrendTagsDatasourceFormConfigSection GetConfigurationSection(Configuration configuration,
                                                                                       bool create)
        {
            return GetConfigurationSection(configuration, create, GetDefaultSectionName());
        }

        /// <summary>
        /// Returns null when the section is absent and create is false; with create it registers a
        /// new empty section under the name. The cast throws if a section of another type is
        /// already stored under that name.
        /// </summary>
        public static GroupTrendTagsDatasourceFormConfigSection GetConfigurationSection(Configuration configuration,
                                                                                         bool create,
                                                                                         string sectionName)
        {
            var section = (GroupTrendTagsDatasourceFormConfigSection) configuration.GetSection(sectionName);

            if (section == null && create)
            {
                section = new GroupTrendTagsDatasourceFormConfigSection();
                configuration.Sections.Add(sectionName, section);
            }

            return section;
        }

        /// <summary>
        /// Replaces the stored names with an array copy of the current list, so names removed in
        /// the dialog also disappear from the configuration.
        /// </summary>
        public void SaveState(GroupTrendTagsDatasourceFormConfigSection section)
        {
            section.HistorySettingsGroupNames = LibrarySettingsGroupNames.ToArray();
        }

        /// <summary>
        /// Merges stored names into the current list without duplicates and removes nothing, so
        /// names taken from the constructor's builders stay.
        /// </summary>
        public void LoadState(GroupTrendTagsDatasourceFormConfigSection section)
        {
            if (section == null) return;

            if (section.HistorySettingsGroupNames != null)
            {
                foreach (var name in section.HistorySettingsGroupNames.Where(name => !LibrarySettingsGroupNames.Contains(name)))
                {
                    LibrarySettingsGroupNames.Add(name);
                }
            }
        }
        #endregion
        #region Constructors

        /// <summary>
        /// The designer controls must exist before InitializeControls touches them, and m_context
        /// must be set before SystemSettingsGroupNames is read, because that property resolves the
        /// viewer type from it.
        /// </summary>
        public GroupTrendTagsDataSourceSelectTagForm(IEnumerable<HistoryItemSettingsBuilder> curHistoryBuilders, object context, 
                                                                        bool isReadOnly)
        {
            InitializeComponent();
            
            m_context = context;
            m_isReadOnly = isReadOnly;
            ContextHistoricalManager = null;

            // The manager is looked up once here and reused by the group-name helpers for the
            // dialog's lifetime.
            var provider = m_context as IServiceProvider;
            if (provider != null)
            {
                ContextHistoricalManager = (IHistoricalManager)provider.GetService(typeof(IHistoricalManager));
            }

            // Library names start as the groups used by incoming builders that are not system
            // groups; LoadState adds stored ones on load.
            LibrarySettingsGroupNames = new List<string>();
            List<string> systemSetingsNames = SystemSettingsGroupNames;

        	if (curHistoryBuilders != null)
            {
                foreach (var curHistoryBuilder in curHistoryBuilders)
                {
                    TagDescriptor tagDescr = GetTagDescriptorFromSettingsBuilder(curHistoryBuilder);

                    // Add throws ArgumentException if two incoming builders are equal as keys. The
                    // attribute name is kept only when the builder has a locator, its tag resolves
                    // and the tag has an attribute of that name; otherwise the empty string keeps
                    // the builder in the result but out of every tick computation.
                    m_historyBuilders.Add(curHistoryBuilder, 
                        new KeyValuePair<TagDescriptor, string>(
                                tagDescr,
                                curHistoryBuilder.Locator != null && tagDescr != null && tagDescr.AttributeDescriptors[curHistoryBuilder.Locator.AttributeDescriptorName] != null ?
                                curHistoryBuilder.Locator.AttributeDescriptorName : string.Empty ));

                    // Example: system groups {Default, Fast} and builders in Fast, Slow, Slow give
                    // library names {Slow}.
                    if (!systemSetingsNames.Contains(curHistoryBuilder.HistoryGroup) &&
                        !LibrarySettingsGroupNames.Contains(curHistoryBuilder.HistoryGroup))
                    {
                        LibrarySettingsGroupNames.Add(curHistoryBuilder.HistoryGroup);
                    }
                }
            }


            // Overrides several designer defaults, so it has to run after InitializeComponent.
            InitializeControls();
        }

        /// <summary>
        /// Handlers are detached before the components are disposed so the child controls no longer
        /// call back into this form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                FinalizeControls();
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Computed fresh on every read. In library view it collects the distinct group names of
        /// every normal project item that offers a historical manager; otherwise it takes the
        /// context manager's groups as listed. The default group is put first when missing, so the
        /// list is never empty: {A, B} becomes {Default, A, B}, while {A, Default} stays as is.
        /// </summary>
        private List<string> SystemSettingsGroupNames
        {
            get
            {
                var listGr = new List<string>();
                if (CurrentViewerType == PeekStyle.PeekFromLibrary)
                {
                    IEnumerable<IProjectItem> hTrends = Project.Instance.ProjectItems.Where(i => i.ProjectItemType == ProjectItemType.Normal);

                    foreach (var curproj in hTrends)
                    {
                        var dh = (IHistoricalManager)((IServiceProvider)curproj).GetService(typeof(IHistoricalManager));

                        if (dh != null)
                        {
                            foreach (IHistorySettingsGroup gr in dh.HistorySettingsGroups.Where(gr => !listGr.Contains(gr.Name)))
                                listGr.Add(gr.Name);
                        }
                    }
                }
                else
                {
                    IHistoricalManager dh = ContextHistoricalManager;
                    if (dh != null)
                    {
                        listGr.AddRange(dh.HistorySettingsGroups.Select(gr => gr.Name));
                    }
                }

                if (!listGr.Contains(Strings.DefaultSettingsGroup))
                {
                    listGr.Insert(0, Strings.DefaultSettingsGroup);
                }

                return listGr;
            }
        }

        private List<string> LibrarySettingsGroupNames { get; set; }

        /// <summary>
        /// The context is adjusted to an ObjectTreeNode; a primary tagged-object node limits
        /// browsing to the project, a library node to the library, and anything else, null
        /// included, allows both.
        /// </summary>
        private PeekStyle CurrentViewerType
        {
            get
            {
                var curContext = (ObjectTreeNode) Locator.AdjustContext(typeof (ObjectTreeNode), m_context);

                if (curContext is TaggedObjectPrimaryTreeNode)
                {
                    return PeekStyle.PeekFromProject;
                }
                
                if (curContext is TaggedObjectLibraryTreeNode)
                {
                    return PeekStyle.PeekFromLibrary;
                }

                return PeekStyle.PeekBoth;
            }
        }

        /// <summary>
        /// The designer set single selection; it is switched to multiple here so several tags or
        /// several pens can be picked together, and only tags and history sources are selectable.
        /// </summary>
        private void InitializeControls()
        {
            m_browserControl.Caption = Strings.SelectTagOrHistorySource;
            m_browserControl.MultiSelect = true;
            m_browserControl.CurrentPeekStyle = CurrentViewerType;
            m_browserControl.SetTypesToSelect(new[] { typeof(TagDescriptor), typeof(HistorySource) });

            m_browserControl.SelectedItemChanged += m_browserControl_SelectedItemChanged;

            m_attributesControl.TrendContext = m_context;
            m_attributesControl.IsSingleSelection = false;

            m_attributesControl.GTTSelectedAttributesChanged += m_attributesControl_GTTSelectedAttributesChanged;
            m_attributesControl.GTTLibrarySettingsGroupNameChanged += m_attributesControl_GTTLibrarySettingsGroupNameChanged;
        }

        /// <summary>
        /// Detaches exactly the three handlers attached in InitializeControls.
        /// </summary>
        private void FinalizeControls()
        {
            m_attributesControl.GTTLibrarySettingsGroupNameChanged -= m_attributesControl_GTTLibrarySettingsGroupNameChanged;
            m_attributesControl.GTTSelectedAttributesChanged -= m_attributesControl_GTTSelectedAttributesChanged;

            m_browserControl.SelectedItemChanged -= m_browserControl_SelectedItemChanged;
        }

        /// <summary>
        /// GetLastSelectedData must run first, while the attributes control and m_SelectedObjects
        /// still describe the old selection; otherwise the user's ticks on it would be lost or
        /// applied to the new objects. The type of the first element decides whether the selection
        /// is handled as tags or as pens.
        /// </summary>
        private void ValidateBrowserControlData()
        {
            GetLastSelectedData();
 
            List<object> listSelectedTags = m_browserControl.SelectedElements;
            if (listSelectedTags != null && listSelectedTags.Count > 0)
            {
                if (listSelectedTags[0] is TagDescriptor)
                {
                    // Assigned before the update call because every Make method reads the
                    // selection from this field.
                    m_SelectedObjects = listSelectedTags;
                    // One tag shows all its attributes; several tags show only the attributes they
                    // share.
                    if (listSelectedTags.Count == 1) UpdateTagAttributes();
                    else UpdateTagsAttributes();
                    return;
                }
                else if (listSelectedTags[0] is HistorySource)
                {
                    m_SelectedObjects = listSelectedTags;
                    // One source gives one entry; several give one entry each.
                    if (listSelectedTags.Count == 1) UpdatePenAttributes();
                    else UpdatePensAttributes();
                    return;
                }  
            }

            // Reached for an empty selection or one whose first element is neither type.
            m_SelectedObjects = null;
            UpdateNoneAttributes();
        }

        /// <summary>
        /// Type None makes the next GetLastSelectedData write nothing, since its switch has no None
        /// case.
        /// </summary>
        private void UpdateNoneAttributes()
        {
            m_attributesControl.TrendType = TypeSelectedObjects.None;
            m_attributesControl.SelectedAttributes = default(SelectedTagSourceInfo[]);
        }

        private void UpdateTagAttributes()
        {
        	var selTags = new List<TagDescriptor>();
            selTags.AddRange(m_SelectedObjects.OfType<TagDescriptor>());
        	m_attributesControl.TrendType = TypeSelectedObjects.Tag;

            m_attributesControl.SelectedAttributes = MakeTagSelectedData();
        }

        private void UpdateTagsAttributes()
        {
            var selTags = new List<TagDescriptor>();
            selTags.AddRange(m_SelectedObjects.OfType<TagDescriptor>());
            m_attributesControl.TrendType = TypeSelectedObjects.Tags;

            m_attributesControl.SelectedAttributes = MakeTagsSelectedData();
        }

        private void UpdatePenAttributes()
        {
            var selPens = new List<HistorySource>();
            selPens.AddRange(m_SelectedObjects.OfType<HistorySource>());
            m_attributesControl.TrendType = TypeSelectedObjects.Pen;

            m_attributesControl.SelectedAttributes = MakePenSelectedData();
        }

        private void UpdatePensAttributes()
        {
            var selPens = new List<HistorySource>();
            selPens.AddRange(m_SelectedObjects.OfType<HistorySource>());
            m_attributesControl.TrendType = TypeSelectedObjects.Pens;

            m_attributesControl.SelectedAttributes = MakePensSelectedData();
        }

        /// <summary>
        /// Builds one entry per attribute of the single selected tag, each starting with no groups;
        /// then each stored builder for this tag adds its group as ticked to the entry whose
        /// attribute matches by name and value type. Example: attributes {A, B} with builders (A,
        /// G1) and (A, G2) give A {G1: true, G2: true} and B with no groups.
        /// </summary>
        private SelectedTagSourceInfo[] MakeTagSelectedData()
        {
            var tag = (TagDescriptor) m_SelectedObjects[0];

            var tagAttrsComparator = new AttributeDescriptorGroupTrendTagsComparer();

            var newInfos = new List<SelectedTagSourceInfo>(tag.AttributeDescriptors.Count);
            newInfos.AddRange(from AttributeDescriptor attrDescr in tag.AttributeDescriptors
                              select new SelectedTagSourceInfo
                                         {
                                             ModelContext = tag,
                                             AttrDescriptor = attrDescr,
                                             SettingsGroupNames = new Dictionary<string, bool>()
                                         });

            if (newInfos.Count > 0)
            {
                // Only builders whose resolved tag equals this tag and that carry an attribute
                // name take part.
                foreach (
                    KeyValuePair<HistoryItemSettingsBuilder, KeyValuePair<TagDescriptor, string>> selAttrBuilder in
                        m_historyBuilders.Where(i =>
                                (i.Value.Key != null) &&
                                (!String.IsNullOrEmpty(i.Value.Value)) &&
                                (i.Value.Key.Equals(tag))))
                {
                    SelectedTagSourceInfo srcInfo =
                        newInfos.FirstOrDefault(
                            item =>
                            tagAttrsComparator.Equals(item.AttrDescriptor,
                                                      selAttrBuilder.Value.Key.AttributeDescriptors[
                                                          selAttrBuilder.Value.Value]));
                    // A builder whose attribute matches no entry is skipped, and a second builder
                    // for the same group and attribute adds no duplicate key.
                    if ((srcInfo != null) && (!srcInfo.SettingsGroupNames.ContainsKey(selAttrBuilder.Key.HistoryGroup)))
                        srcInfo.SettingsGroupNames.Add(selAttrBuilder.Key.HistoryGroup, true);
                }
            }

            return newInfos.ToArray();
        }

        /// <summary>
        /// Shows only attributes shared by all selected tags, and for each one every group recorded
        /// for it on any of those tags, with a tick only where all tags agree.
        /// </summary>
        private SelectedTagSourceInfo[] MakeTagsSelectedData()
        {
            var selInfo = new List<SelectedTagSourceInfo>();

            var firstTag = (TagDescriptor)m_SelectedObjects[0];
            var tagAttrDescrs = new List<AttributeDescriptor>(firstTag.AttributeDescriptors);

            var tagAttrsComparator = new AttributeDescriptorGroupTrendTagsComparer();

            // Intersect with the comparer keeps attributes present on every tag with the same name
            // and value type, and drops duplicates. Example: X {A:int, B:float} and Y {A:int,
            // B:string} leave only A.
            foreach (var tag in m_SelectedObjects.Cast<TagDescriptor>())
            {
                tagAttrDescrs = tagAttrDescrs.Intersect(tag.AttributeDescriptors, tagAttrsComparator).ToList();
            }

            // No shared attribute gives an empty array, so the attributes control offers nothing
            // to tick.
            if (tagAttrDescrs.Count == 0) return selInfo.ToArray();

            Dictionary<AttributeDescriptor, Dictionary<string, int>> attrDescrSettGroups = tagAttrDescrs.ToDictionary(
                item => item,
                item => new Dictionary<string, int>());

            // Counts, per shared attribute and group, how many stored builders target it across
            // the selected tags.
            foreach (TagDescriptor tag in m_SelectedObjects.Cast<TagDescriptor>())
            {
                foreach (var attrDescrSettGroup in attrDescrSettGroups)
                {
                    AttributeDescriptor attrDescr = attrDescrSettGroup.Key;
                    Dictionary<string, int> hisBuild = attrDescrSettGroup.Value;

                    TagDescriptor _tag = tag;
                    foreach (KeyValuePair<HistoryItemSettingsBuilder, KeyValuePair<TagDescriptor, string>> selAttrBuilder in
                        m_historyBuilders.Where(
                            i =>
                            (i.Value.Key != null) &&
                            (!String.IsNullOrEmpty(i.Value.Value)) &&
                            (i.Value.Key.Equals(_tag))))
                    {
                        // Counts a builder for this tag only when its stored attribute matches this
                        // shared attribute by name and value type.
                        if (tagAttrsComparator.Equals(selAttrBuilder.Value.Key.AttributeDescriptors[selAttrBuilder.Value.Value],
                                                      tag.AttributeDescriptors[attrDescr.Name]))
                        {
                            if (!hisBuild.ContainsKey(selAttrBuilder.Key.HistoryGroup))
                            {
                                hisBuild.Add(selAttrBuilder.Key.HistoryGroup, 1);
                            }
                            else
                            {
                                ++hisBuild[selAttrBuilder.Key.HistoryGroup];
                            }
                        }
                    }
                }
            }

            foreach (var attrDescrSettGroup in attrDescrSettGroups)
            {
                // Every entry uses the first tag as its context; GetLastSelectedTags only checks
                // that this context is still selected and then applies the ticks to all selected
                // tags.
                var selInf = new SelectedTagSourceInfo
                                 {
                                     ModelContext = firstTag,
                                     AttrDescriptor = attrDescrSettGroup.Key,
                                     SettingsGroupNames = new Dictionary<string, bool>()
                                 };

                foreach (var gr in attrDescrSettGroup.Value)
                {
                    // A group is ticked for an attribute only when every selected tag records that
                    // attribute in it. Example: 4 tags, a group counted 4 times shows as ticked,
                    // fewer shows unticked.
                    selInf.SettingsGroupNames[gr.Key] = (gr.Value == m_SelectedObjects.Count);
                }
                selInfo.Add(selInf);
            }

            return selInfo.ToArray();
        }

        /// <summary>
        /// Builds the single entry for one history source. The attribute comes from the source's
        /// tag when it resolves; otherwise a descriptor with the source's attribute name and an
        /// undefined value type is made so the entry can still be shown. The entry lists exactly
        /// one group, the source's own, named through the context manager or the default name.
        /// </summary>
        private SelectedTagSourceInfo MakePenInfo(IHistorySource pen)
        {
            TagDescriptor tagDescr = GetTagDescriptorFromHistorySource(pen, m_context);
            AttributeDescriptor attrDescr = null;
            string settGroup = GetHistorySettingsGroup(ContextHistoricalManager, pen.SettingsGroupId);
            if (tagDescr != null)
            {
                attrDescr = tagDescr.AttributeDescriptors[pen.Attribute];
            }
            if (attrDescr == null)
            {
                attrDescr = new AttributeDescriptor(pen.Attribute, string.Empty, AttributeValue.TypeCode.Undefined);
            }

            var selInfo = new SelectedTagSourceInfo
            {
                ModelContext = pen,
                AttrDescriptor = attrDescr,
                SettingsGroupNames = new Dictionary<string, bool>()
            };
            // Starts unticked; it becomes ticked only when a stored builder for the same tag
            // records the same attribute in this same group.
            selInfo.SettingsGroupNames[settGroup] = false;

            if (tagDescr != null)
            {
                var tagAttrsComparator = new AttributeDescriptorGroupTrendTagsComparer();

                foreach (var selAttrBuilder in m_historyBuilders.Where(i =>
                                (i.Value.Key != null) &&
                                (!String.IsNullOrEmpty(i.Value.Value)) &&
                                (i.Value.Key.Equals(tagDescr))))
                {
                    if (
                        tagAttrsComparator.Equals(selInfo.AttrDescriptor,
                                                  selAttrBuilder.Value.Key.AttributeDescriptors[selAttrBuilder.Value.Value]) &&
                        (selInfo.SettingsGroupNames.ElementAt(0).Key.Equals(selAttrBuilder.Key.HistoryGroup)))
                    {
                        selInfo.SettingsGroupNames[selAttrBuilder.Key.HistoryGroup] = true;
                        // One match is enough, so the search stops.
                        break;
                    }
                }
            }

            return selInfo;
        }

        private SelectedTagSourceInfo[] MakePenSelectedData()
        {
            var pen = (HistorySource)m_SelectedObjects[0];

            var selInfo = new List<SelectedTagSourceInfo>(1);

            SelectedTagSourceInfo info = MakePenInfo(pen);
            if (info != null) selInfo.Add(info);

            return selInfo.ToArray();
        }

        /// <summary>
        /// Each selected source yields its own entry in selection order; Cast throws
        /// InvalidCastException if any selected element is not an IHistorySource.
        /// </summary>
        private SelectedTagSourceInfo[] MakePensSelectedData()
        {
            var selInfo = new List<SelectedTagSourceInfo>(m_SelectedObjects.Count);

            selInfo.AddRange(from pen in m_SelectedObjects.Cast<IHistorySource>() select MakePenInfo(pen) into selInf where selInf != null select selInf);

            return selInfo.ToArray();
        }

        /// <summary>
        /// Writes back only when exactly one object is selected and the control still shows entries
        /// for that same object, so ticks are never applied to a different tag. Each group flag
        /// becomes a template builder with an absolute attribute locator, which SaveSettingsBuilder
        /// adds when ticked or whose equal it removes when unticked.
        /// </summary>
        private void GetLastSelectedTag()
        {
            SelectedTagSourceInfo[] selInfo = m_attributesControl.SelectedAttributes;

            if (selInfo == null || selInfo.Length == 0 || m_SelectedObjects.Count != 1) return;
            if (!m_SelectedObjects[0].Equals(selInfo[0].ModelContext)) return;

            foreach (var info in selInfo)
            {
                if (info.SettingsGroupNames == null || info.SettingsGroupNames.Count == 0) continue;

                foreach (var settGroups in info.SettingsGroupNames)
                {
                    var tag = (TagDescriptor)info.ModelContext;
                    AttributeDescriptorLocator attrLocator = GetAttributeLocatorFromTagDescriptor(tag, m_context, info.AttrDescriptor.Name);
                    // Attributes that cannot be located on the tag are skipped, leaving their
                    // builders unchanged.
                    if (attrLocator == null) continue;

                    var templateBuilder = new HistoryItemSettingsBuilder { Context = m_context, HistoryGroup = settGroups.Key, Locator = attrLocator };

                    SaveSettingsBuilder(settGroups.Value, templateBuilder, tag, info.AttrDescriptor.Name);
                }
            }
        }

        /// <summary>
        /// Applies each group flag of each shared attribute to every selected tag. A tick adds a
        /// builder per tag; a false flag removes the builder from every tag, so a group shown
        /// unticked because only some tags had it is removed from those tags too if it is still
        /// false when harvested.
        /// </summary>
        private void GetLastSelectedTags()
        {
            SelectedTagSourceInfo[] selInfo = m_attributesControl.SelectedAttributes;

            if (selInfo == null || selInfo.Length < 1 || m_SelectedObjects.Count < 1) return;

            foreach (var info in selInfo)
            {
                // Entries whose context is not part of the current selection belong to another
                // selection and are skipped.
                if (info.SettingsGroupNames == null || info.SettingsGroupNames.Count == 0 ||
                    !m_SelectedObjects.Contains(info.ModelContext))
                    continue;

                foreach (var settGroups in info.SettingsGroupNames)
                {
                    foreach (var tag in m_SelectedObjects.Cast<TagDescriptor>())
                    {
                        AttributeDescriptorLocator attrLocator = GetAttributeLocatorFromTagDescriptor(tag, m_context, info.AttrDescriptor.Name);
                        if (attrLocator == null) continue;

                        var templateBuilder = new HistoryItemSettingsBuilder { Context = m_context, HistoryGroup = settGroups.Key, Locator = attrLocator };

                        SaveSettingsBuilder(settGroups.Value, templateBuilder, tag, info.AttrDescriptor.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Requires exactly one entry and one selected object matching it. The group is taken from
        /// the pen's settings group id rather than the dictionary key; both name the same group,
        /// since MakePenInfo creates only that key. The locator uses the tag's preferred path type
        /// instead of an absolute path.
        /// </summary>
        private void GetLastSelectedPen()
        {
            SelectedTagSourceInfo[] selInfo = m_attributesControl.SelectedAttributes;

            if (selInfo == null || selInfo.Length != 1 || m_SelectedObjects.Count != 1) return;

            if (!m_SelectedObjects.Contains(selInfo[0].ModelContext)) return;

            foreach (var info in selInfo)
            {
                if (info.SettingsGroupNames == null || info.SettingsGroupNames.Count == 0) continue;

                foreach (var settGroups in info.SettingsGroupNames)
                {
                    var pen = (HistorySource)info.ModelContext;

                    TagDescriptor tag;
                    AttributeDescriptorLocator attrLocator = GetAttributeLocatorFromHistorySource(pen, m_context, out tag);
                    // A source whose tag cannot be resolved produces no locator and is skipped.
                    if (attrLocator == null) continue;

                    var templateBuilder = new HistoryItemSettingsBuilder
                    {
                        Context = m_context,
                        HistoryGroup = GetHistorySettingsGroup(ContextHistoricalManager, pen.SettingsGroupId),
                        Locator = attrLocator
                    };

                    SaveSettingsBuilder(settGroups.Value, templateBuilder, tag, pen.Attribute);
                }
            }
        }

        /// <summary>
        /// Same write-back as for one pen, applied to each entry whose source is still selected.
        /// </summary>
        private void GetLastSelectedPens()
        {
            SelectedTagSourceInfo[] selInfo = m_attributesControl.SelectedAttributes;

            if (selInfo == null || selInfo.Length < 1 || m_SelectedObjects.Count < 1) return;

            foreach (var info in selInfo)
            {
                if (info.SettingsGroupNames == null || info.SettingsGroupNames.Count == 0 ||
                    !m_SelectedObjects.Contains(info.ModelContext))
                    continue;

                foreach (var settGroups in info.SettingsGroupNames)
                {
                    var pen = (HistorySource)info.ModelContext;

                    TagDescriptor tag;
                    AttributeDescriptorLocator attrLocator = GetAttributeLocatorFromHistorySource(pen, m_context, out tag);
                    if (attrLocator == null) continue;

                    var templateBuilder = new HistoryItemSettingsBuilder
                    {
                        Context = m_context,
                        HistoryGroup = GetHistorySettingsGroup(ContextHistoricalManager, pen.SettingsGroupId),
                        Locator = attrLocator
                    };

                    SaveSettingsBuilder(settGroups.Value, templateBuilder, tag, pen.Attribute);
                }
            }
        }

        /// <summary>
        /// Dispatches on the type last shown in the attributes control; None, set after every
        /// reset, writes nothing back.
        /// </summary>
        private void GetLastSelectedData()
        {
            switch (m_attributesControl.TrendType)
            {
                    case TypeSelectedObjects.Tag:
                        GetLastSelectedTag();
                        break;

                    case TypeSelectedObjects.Tags:
                        GetLastSelectedTags();
                        break;

                    case TypeSelectedObjects.Pen:
                        GetLastSelectedPen();
                        break;

                    case TypeSelectedObjects.Pens:
                        GetLastSelectedPens();
                        break;
            }
        }

        /// <summary>
        /// A null manager or an id matching no group both yield the default group name.
        /// </summary>
        private string GetHistorySettingsGroup(IHistoricalManager manager, Guid id)
        {
            if (manager == null)
                return Strings.DefaultSettingsGroup;

            foreach (var group in manager.HistorySettingsGroups)
            {
                if (group.Id == id)
                    return group.Name;
            }

            return Strings.DefaultSettingsGroup;
        }

        /// <summary>
        /// Resolves the builder's locator against the dialog context; null when the builder has no
        /// locator.
        /// </summary>
        private TagDescriptor GetTagDescriptorFromSettingsBuilder(HistoryItemSettingsBuilder builder)
        {
            TagDescriptor tagDescr = null;

            if (builder.Locator != null)
            {
                tagDescr = (TagDescriptor)builder.Locator.Find(m_context);
            }

            return tagDescr;
        }

        /// <summary>
        /// Looks the source up through the context manager by locator, context and group; null when
        /// either the manager or the locator is missing.
        /// </summary>
        private HistorySource GetHistorySourceFromSettingsBuilder(HistoryItemSettingsBuilder builder)
        {
            HistorySource hisSource = null;

            if (ContextHistoricalManager != null && builder.Locator != null)
            {
                hisSource = (HistorySource)HistoricalManagerHelper.GetHistorySource(ContextHistoricalManager,
                                                                                    builder.Locator,
                                                                                    m_context,
                                                                                    builder.HistoryGroup);
            }

            return hisSource;
        }

        /// <summary>
        /// Only a primary tagged-object node leads to a tag, picked from its tagged object by the
        /// source's tag key; every other outcome returns null.
        /// </summary>
        private TagDescriptor GetTagDescriptorFromHistorySource(IHistorySource pen, object context)
        {
            if (pen == null) return null;

            var node = pen.Node.Find(pen) as TaggedObjectPrimaryTreeNode;

            if (node == null) return null;

            ITaggedObject taggedObject = node.PeekObject();

            if (taggedObject != null)
            {
                return taggedObject.TagDescriptors[pen.Tag];
            }

            return null;
        }

        /// <summary>
        /// Used by the tag write-back paths, which always build absolute paths.
        /// </summary>
        private AttributeDescriptorLocator GetAttributeLocatorFromTagDescriptor(TagDescriptor tag, object context, string attrname)
        {
            return AttributeDescriptorLocator.Load(tag, attrname, context, PathType.Absolute);
        }

        /// <summary>
        /// The out value is cleared first so every return path leaves it assigned, and it stays
        /// null whenever the locator is null.
        /// </summary>
        private AttributeDescriptorLocator GetAttributeLocatorFromHistorySource(IHistorySource pen, object context, out TagDescriptor tagDescr)
        {
            tagDescr = null;
            TagDescriptor tag = GetTagDescriptorFromHistorySource(pen, context);
            if (tag == null) return null;
            tagDescr = tag;
            return AttributeDescriptorLocator.Load(tag, pen.Attribute, context, TagDescriptorLocator.GetPreferredPathType(tag, context));
        }

        /// <summary>
        /// isNew is the tick state: true adds the builder unless an equal one is already stored,
        /// false removes the stored equal one if any. The lookup goes through the builders' Equals,
        /// so a freshly built template can match an entry made earlier, including those from the
        /// constructor. Adding an existing builder or removing a missing one does nothing.
        /// </summary>
        private void SaveSettingsBuilder(bool isNew, HistoryItemSettingsBuilder builder, TagDescriptor tagDescr, string attrName)
        {
            var oldTag = m_historyBuilders.Keys.FirstOrDefault(i => i.Equals(builder));

            if (isNew)
            {
                if (oldTag == null)
                {
                    m_historyBuilders[builder] = new KeyValuePair<TagDescriptor, string>(tagDescr, attrName);
                }
            }
            else
            {
                if (oldTag != null)
                {
                    m_historyBuilders.Remove(oldTag);
                }
            }
        }

        /// <summary>
        /// Harvests the ticks still on screen, then resets the attributes control to None so a
        /// later selection change or a second call cannot write the same ticks again. The returned
        /// list is new, so changing it leaves the dialog's dictionary untouched.
        /// </summary>
        public List<HistoryItemSettingsBuilder> GetHistoryItemSettingsBuilder()
        {
            GetLastSelectedData();
            UpdateNoneAttributes();
            return m_historyBuilders.Keys.ToList();
        }

        /// <summary>
        /// Changes the group on the stored builder objects themselves; the dictionary keeps the
        /// same key objects. The key list is copied before iterating.
        /// </summary>
        private void RenameSettingsGroupInBuilders(string oldName, string newName)
        {
            m_historyBuilders.Keys.ToList().ForEach(builder =>
                                                        {
                                                            if (builder.HistoryGroup.Equals(oldName))
                                                            {
                                                                builder.HistoryGroup = newName;
                                                            }
                                                        });
        }

        private void DeleteSettingsGroupInBuilders(string oldName)
        {
            // Keys are copied to a list first, because removing from a Dictionary while
            // enumerating its Keys throws InvalidOperationException.
            m_historyBuilders.Keys.Where(builder => builder.HistoryGroup.Equals(oldName)).ToList().ForEach(
                    delbuilder => m_historyBuilders.Remove(delbuilder));
        }

        #endregion

        #region GUI

        /// <summary>
        /// Panel2 holds the attributes control and is always shown; OK is enabled only when editing
        /// is allowed and something changed.
        /// </summary>
        private void UpdateUI()
        {
            m_splitContainer.Panel2Collapsed = false;
            m_OKButton.Enabled = !m_isReadOnly && m_isModified;
            m_attributesControl.Enabled = !m_isReadOnly;
        }

        private void m_helpButton_Click(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, GroupTrendTagsDataSourceSelectTagForm.HelpTopic);
        }

        /// <summary>
        /// Stored names are merged before both lists are handed to the attributes control, so it
        /// starts with all of them. The merged list is written back at once, and the browser
        /// selection is cleared so the first pick starts from an empty attributes view.
        /// </summary>
        private void GroupTrendTagsDataSourceSelectTagForm_Load(object sender, EventArgs e)
        {
            LoadState(GetConfigurationSection(LoadConfiguration(), false));

            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopic);

            m_attributesControl.SystemSetingsGroupNames = SystemSettingsGroupNames;
            m_attributesControl.LibrarySetingsGroupNames = LibrarySettingsGroupNames;

            UpdateNoneAttributes();
            SaveState();
            m_browserControl.SelectedElement = null;
            UpdateUI();
        }

        /// <summary>
        /// Saves the browser's own state and the group names whatever the dialog result is.
        /// </summary>
        private void GroupTrendTagsDataSourceSelectTagForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_browserControl.SaveState();
            SaveState();
        }

        /// <summary>
        /// Write-back of the old selection and refill for the new one both happen in
        /// ValidateBrowserControlData.
        /// </summary>
        private void m_browserControl_SelectedItemChanged(object sender, EventArgs e)
        {
            ValidateBrowserControlData();
            UpdateUI();
        }

        private void m_attributesControl_GTTSelectedAttributesChanged(object sender, GTTSelectedAttributesChangedEventArgs e)
        {
            // Any reported change counts as a modification, even one later undone.
            m_isModified = true;
            UpdateUI();
        }

        /// <summary>
        /// Keeps the library names and stored builders in step with group edits: Add appends a name
        /// not yet present, Refresh renames the group in every builder and replaces the name,
        /// Remove drops every builder in that group and the name. The list is persisted after each
        /// change.
        /// </summary>
        private void m_attributesControl_GTTLibrarySettingsGroupNameChanged(object sender, GTTLibrarySettingsGroupNameChangedEventArgs e)
        {
            m_isModified = true;

            switch (e.Action)
            {
                case CollectionChangeAction.Add:
                    if (!LibrarySettingsGroupNames.Contains(e.NewName))
                    {
                        LibrarySettingsGroupNames.Add(e.NewName);
                    }
                    break;
                case CollectionChangeAction.Refresh:
                    RenameSettingsGroupInBuilders(e.OldName, e.NewName);
                    if (LibrarySettingsGroupNames.Contains(e.OldName))
                    {
                        LibrarySettingsGroupNames.Remove(e.OldName);
                    }
                    // Appended at the end, so a renamed group moves to the end of the list.
                    LibrarySettingsGroupNames.Add(e.NewName);
                    break;
                case CollectionChangeAction.Remove:
                    DeleteSettingsGroupInBuilders(e.OldName);
                    if (LibrarySettingsGroupNames.Contains(e.OldName))
                    {
                        LibrarySettingsGroupNames.Remove(e.OldName);
                    }
                    break;
            }

            SaveState();

            UpdateUI();
        }


        #endregion

        #region Nested types

        /// <summary>
        /// Treats attribute descriptors as equal when both are null, or when their names and value
        /// types match, ignoring everything else. Used to match attributes across different tags
        /// and to intersect their attribute lists.
        /// </summary>
        private class AttributeDescriptorGroupTrendTagsComparer : IEqualityComparer<AttributeDescriptor>
        {
            public bool Equals(AttributeDescriptor first, AttributeDescriptor second)
            {
                if (first == null && second == null) return true;

                if ((first == null) || (second == null)) return false;

                if (!(first.Name.Equals(second.Name))) return false;

                if (first.ValueType != second.ValueType) return false;

                return true;
            }

            public int GetHashCode(AttributeDescriptor attr)
            {
                // Built from the same two fields Equals compares, so equal descriptors get equal
                // hash codes as Intersect requires.
                return attr.Name.GetHashCode() ^ attr.ValueType.GetHashCode();
            }
        }

        #endregion
    }
}
