/*
 * Runs a multi-page wizard that takes a host tree node and, optionally, a library object node. It
 * lets the user pick the objects to transform, create scenes on mnemoschemes and rebind tags. It
 * ends on a page that shows a text summary of what was done. One of the Activate overloads records
 * the nodes and sets which pages are needed in the m_needPages flags, then calls Show. Init
 * registers the four pages under their numeric ids and starts at the first page still flagged.
 * Each working page's apply handler copies its control's choices into shared fields, clears the
 * flags of finished pages and appends a report section to m_summaryInfo, which MakeEndWork turns
 * into the text of the information page.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System;
using System.Globalization;
using System.Linq;
using Ralvatix.ObjectModel.Rebinding;
using Ralvatix.ObjectModel.Rebinding.Design;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Tools.Utilities;
using Ralvatix.InterfaceProvider;

namespace Ralvatix.SCADA.Core.Wizards.LibraryWizard
{
    /// <summary>
    /// Represents a wizard for transform of library objects.
    /// </summary>
    public class LibraryObjectTransformWizard : WizardBase, ILibraryObjectTransformSupport
    {
        #region Constructor

        /// <summary>
        /// Creates instance of the <see cref="LibraryObjectTransformWizard"/>.
        /// </summary>
        public LibraryObjectTransformWizard() 
            : base(Strings.LinkLibraryWizardCaption)
        {
            ShowConfirmationWindow = true;
            WizardIcon = LR.GetIcon("RebindingTemplates.ico");
            // The wizard is owned by the shell main frame, the same window that owns the message
            // box raised in OnBeforeShow.
            FormOwner = Shell.Instance.MainFrame;

            // Every page starts as needed, so a wizard shown through the two-node Activate
            // overload, which leaves these flags alone, offers all working pages.
            for (int i = 0; i < m_needPages.Length; i++)
            {
                m_needPages[i] = true;
            }
        }

        #endregion

        #region Statics

        /// <summary>
        /// Creates of the wizard. <see cref="IWizardCreator.Create"/>.
        /// </summary>
        /// <returns></returns>
        public static WizardBase Create()
        {
            // Each call returns a fresh wizard with every page flag set and empty lists, so no
            // state carries over from an earlier run.
            return new LibraryObjectTransformWizard();
        }
        /// <summary>
        /// Makes end work.
        /// </summary>
        private void MakeEndWork()
        {
            // Freezes the summary collected so far into m_information and marks the run finished.
            // Every path that returns the information page name calls this first. That way the
            // text InformationPage_CreateControl reads is current, and
            // InformationPage_GetButtonsState offers Ok instead of Next.
            m_information = m_summaryInfo.ToString();
            m_isEnd = true;
        }

        /// <summary>
        /// Checks on valid.
        /// </summary>
        /// <returns>True if data is valid.</returns>
        private bool CheckValidMnemoschemes()
        {
            // The checks run in order and stop at the first failure, leaving its message in
            // m_information: first no chosen child objects, then no mnemoschemes on the host node,
            // then none on the transform source. With an empty child list the message is about
            // child objects even when the other two checks would also fail.
            if (m_transformChildNodes.Count == 0)
            {
                m_information = Strings.NoFindChildObjects;
                return false;
            }

            if (!TransformMnemoschemeHelper.ContainsHostMnemoschemes(m_parentNode))
            {
                m_information = Strings.NoFindParentPresentations;
                return false;
            }

            if (!TransformMnemoschemeHelper.ContainsTransformMnemoschemes(m_transformSourceNode))
            {
                m_information = Strings.NoFindChildPresentations;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the s valid tags.
        /// </summary>
        /// <returns>True if data is valid.</returns>
        private bool CheckValidTags()
        {
            return true;
        }

        /// <summary>
        /// Gets the name of the first page.
        /// </summary>
        /// <returns></returns>
        private string GetFirstPageName()
        {
            // Picks the first page still flagged, in the fixed order tagged object, scene, tag
            // binding. The page name is the id as a string, for example "0" for the tagged object
            // page. When no working page is flagged, the summary is finalized and the wizard opens
            // directly on the information page.
            if (m_needPages[TaggedObjectPageId])
            {
                return TaggedObjectPageId.ToString();
            }
            if (m_needPages[SceneMnemoschemePageId])
            {
                return SceneMnemoschemePageId.ToString();
            }
            if (m_needPages[TagBindingPageId])
            {
                return TagBindingPageId.ToString();
            }

            MakeEndWork();
            return InformationPageId.ToString();
        }

        /// <summary>
        /// Operations before showing.
        /// </summary>
        /// <returns></returns>
        protected override bool OnBeforeShow()
        {
            // Refuses to show the wizard when none of the three working pages is needed, after an
            // informational message box. This happens, for example, when the three-argument
            // Activate overload is called with both flags false.
            if (!m_needPages[TaggedObjectPageId] 
                && !m_needPages[SceneMnemoschemePageId] 
                && !m_needPages[TagBindingPageId])
            {
                MessageBox.Show(
                    Strings.NoRequiredWizard
                    , Strings.Attention
                    , MessageBoxButtons.OK
                    , MessageBoxIcon.Asterisk
                    , MessageBoxDefaultButton.Button1
                    , UIUtilities.CreateMessageBoxOptions(Shell.Instance.MainFrame));
                
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Initializes this wizard.
        /// </summary>
        /// <returns>Sets up pages of the wizard.</returns>
        protected override string Init() 
        {
            // Pages are registered under their id strings, which match the names the GetNextPage
            // handlers return. The information page is added without a help handler.
            AddPage(TaggedObjectPageId.ToString(), TaggedObjectPage_CreateControl, TaggedObjectPage_GetNextPage, TaggedObjectPage_GetButtonsState, TaggedObjectPage_ApplyChanges, TaggedObjectPage_ShowHelp);
            AddPage(SceneMnemoschemePageId.ToString(), SceneMnemoschemePage_CreateControl, SceneMnemoschemePage_GetNextPage, SceneMnemoschemePage_GetButtonsState, SceneMnemoschemePage_ApplyChanges, SceneMnemoschemePage_ShowHelp);
            AddPage(TagBindingPageId.ToString(), TagBindingPage_CreateControl, TagBindingPage_GetNextPage, TagBindingPage_GetButtonsState, TagBindingPage_ApplyChanges, TagBindingPage_ShowHelp);
            AddPage(InformationPageId.ToString(), InformationPage_CreateControl, InformationPage_GetNextPage, InformationPage_GetButtonsState, InformationPage_ApplyChanges);
            
            return GetFirstPageName();
        }

        /// <summary>
        /// Activates the specified parent node.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="libraryNode">The node of source library object.</param>
        public void Activate(object parentNode, object libraryNode)
        {
            // AdjustContext converts the caller's object to the required tree node type. The null
            // checks run before any field is assigned, so the nodes are only stored once both
            // conversions produced a value.
            TaggedObjectHolderTreeNode newHostNode = (TaggedObjectHolderTreeNode)Locator.AdjustContext(typeof(TaggedObjectHolderTreeNode), parentNode);
            Constraints.CheckNotNull(newHostNode, "parentNode");
            
            TaggedObjectLibraryTreeNode newLibraryNode = (TaggedObjectLibraryTreeNode)Locator.AdjustContext(typeof(TaggedObjectLibraryTreeNode), libraryNode);
            Constraints.CheckNotNull(newLibraryNode, "libraryNode");

            m_parentNode = newHostNode;
            m_libraryNode = newLibraryNode;

            // The library node is also the initial transform source. The page flags stay as the
            // constructor set them, so every working page is offered.
            m_transformSourceNode = m_libraryNode;

            Show();
        }

        /// <summary>
        /// Activates the specified parent node.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="isScenesCreating">if set to <c>true</c> [is scenes creating].</param>
        /// <param name="isTagsBinding">if set to <c>true</c> [is tags binding].</param>
        public void Activate(object parentNode, bool isScenesCreating, bool isTagsBinding)
        {
            // Only a host node is given here. m_libraryNode and m_transformSourceNode are not
            // assigned, and with no library node the reports name the host node as the target.
            TaggedObjectHolderTreeNode newHostNode = (TaggedObjectHolderTreeNode)Locator.AdjustContext(typeof(TaggedObjectHolderTreeNode), parentNode);
            Constraints.CheckNotNull(newHostNode, "parentNode");

            m_parentNode = newHostNode;

            // The object selection page is needed whenever either task is requested. With both
            // false no page is needed, and OnBeforeShow stops the wizard.
            m_needPages[SceneMnemoschemePageId] = isScenesCreating;
            m_needPages[TagBindingPageId] = isTagsBinding;
            m_needPages[TaggedObjectPageId] = isScenesCreating || isTagsBinding;

            Show();
        }

        /// <summary>
        /// Activates the specified parent node.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="libraryNode">The library node.</param>
        /// <param name="childNodes">The child nodes.</param>
        /// <param name="isScenesCreating">if set to <c>true</c> [is scenes creating].</param>
        /// <param name="isTagsBinding">if set to <c>true</c> [is tags binding].</param>
        public void Activate(object parentNode, object libraryNode, IList<object> childNodes, bool isScenesCreating, bool isTagsBinding)
        {
            TaggedObjectHolderTreeNode newHostNode = (TaggedObjectHolderTreeNode)Locator.AdjustContext(typeof(TaggedObjectHolderTreeNode), parentNode);
            Constraints.CheckNotNull(newHostNode, "parentNode");
            
            TaggedObjectLibraryTreeNode newLibraryNode = (TaggedObjectLibraryTreeNode)Locator.AdjustContext(typeof(TaggedObjectLibraryTreeNode), libraryNode);
            Constraints.CheckNotNull(newLibraryNode, "libraryNode");

            m_parentNode = newHostNode;
            m_libraryNode = newLibraryNode;
            
            m_transformSourceNode = m_libraryNode;

            // Only entries that convert to holder nodes and are direct members of the host node's
            // Nodes collection are kept. Other entries and a null list add nothing, so the child
            // list can stay empty. Kept nodes are appended to whatever the list already holds.
            if (childNodes != null)
            {
                foreach (object node in childNodes)
                {
                    var taggedObjectTreeNode = (TaggedObjectHolderTreeNode)Locator.AdjustContext(typeof(TaggedObjectHolderTreeNode), node);
                    
                    if (taggedObjectTreeNode != null && m_parentNode.Nodes.Contains(taggedObjectTreeNode))
                    {
                        m_transformChildNodes.Add(taggedObjectTreeNode);
                    }
                }
            }
            // The caller already supplied the children, so the selection page is skipped and the
            // run starts at the scene or tag binding page.
            m_needPages[TaggedObjectPageId] = false;
            m_needPages[SceneMnemoschemePageId] = isScenesCreating;
            m_needPages[TagBindingPageId] = isTagsBinding;
            Show();
        }

        #endregion

        #region Fields

        /// <summary>
        /// Set only by MakeEndWork; switches the information page buttons to the final Ok state.
        /// </summary>
        private bool m_isEnd;
        /// <summary>
        /// Report text; each page's apply step appends its section in the order the pages are
        /// applied.
        /// </summary>
        private readonly StringBuilder m_summaryInfo = new StringBuilder();
        /// <summary>
        /// Text shown by the information page, filled by MakeEndWork or by the failure messages of
        /// CheckValidMnemoschemes.
        /// </summary>
        private string m_information = string.Empty;
        /// <summary>
        /// Indexed by the page id constants below; true means the page still has to be visited. Its
        /// length, 4, equals WizardPagesCount.
        /// </summary>
        private bool[] m_needPages = new bool[4];
        /// <summary>
        /// Host node that receives the transformed objects; it is required by every Activate
        /// overload.
        /// </summary>
        private TaggedObjectHolderTreeNode m_parentNode;
        /// <summary>
        /// Objects the transform applies to. This list feeds the scene page control, the rebinding
        /// group of the tag page and the object report.
        /// </summary>
        private readonly List<TaggedObjectHolderTreeNode> m_transformChildNodes = new List<TaggedObjectHolderTreeNode>();
        /// <summary>
        /// Node whose content is transformed. It starts as the library node and is replaced by the
        /// selection page's current node after Next.
        /// </summary>
        private TaggedObjectHolderTreeNode m_transformSourceNode;
        private TaggedObjectLibraryTreeNode m_libraryNode;
        /// <summary>
        /// Source relations chosen on the scene page; this same list instance is passed to the
        /// scene page control when it is built.
        /// </summary>
        private readonly List<MnemoschemeScenesRelation> m_transformSourceRelations = new List<MnemoschemeScenesRelation>();
        /// <summary>
        /// Relations for the host's child objects chosen on the scene page; AddSceneReport walks
        /// these.
        /// </summary>
        private readonly List<MnemoschemeScenesRelation> m_transformChildRelations = new List<MnemoschemeScenesRelation>();

        /// <summary>
        /// Ids serve both as page names and as m_needPages indexes, so they must stay within 0..3.
        /// </summary>
        private const int TaggedObjectPageId = 0;
        private const int SceneMnemoschemePageId = 1;
        private const int TagBindingPageId = 2;
        private const int InformationPageId = 3;

        private const int WizardPagesCount = 4;

        #endregion

        #region Pages

        /// <summary>
        /// Page controls are kept so the button, apply and help handlers reach the same instance
        /// the create handler built. Those handlers rely on the create handler having run first.
        /// </summary>
        private SelectTaggedObjectControl m_TaggedObjectControlPage;
        private SelectSceneMnemoschemeControl m_SceneMnemoschemeControlPage;
        private ObjectRebindingControl m_TagBindingControlPage;
        private SelectInformationControl m_InformationControlPage;

        #region Statics

        /// <summary>
        /// First page create method.
        /// </summary>
        /// <returns></returns>
        private SelectTaggedObjectControl TaggedObjectPage_CreateControl()
        {
            // The requested tasks are passed in as flags. The control's IsCreateScene and
            // IsBindTags are read back after Next to decide which pages follow.
            m_TaggedObjectControlPage = new SelectTaggedObjectControl(
                m_parentNode
                , m_libraryNode
                , m_transformSourceNode
                , m_needPages[SceneMnemoschemePageId]
                , m_needPages[TagBindingPageId]);
            
            return m_TaggedObjectControlPage;
        }

        /// <summary>
        /// First page next method.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns>The name of the next page.</returns>
        private string TaggedObjectPage_GetNextPage(IWizardPage page)
        {
            // Goes to the scene page first, then to tag binding. With neither task chosen, the
            // summary is finalized and the information page follows.
            if (m_needPages[SceneMnemoschemePageId])
            {
                return SceneMnemoschemePageId.ToString(CultureInfo.InvariantCulture);
            }
            if (m_needPages[TagBindingPageId])
            {
                return TagBindingPageId.ToString(CultureInfo.InvariantCulture);
            }

            MakeEndWork();
            return InformationPageId.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// First page get buttons method
        /// </summary>
        /// <returns>The buttons.</returns>
        private ButtonsState TaggedObjectPage_GetButtonsState(IWizardPage page)
        {
            // Next is enabled only while the control's own Check passes. Back stays hidden on this
            // first working page, and Skip is always enabled.
            var isValidPageData = m_TaggedObjectControlPage.Check();

            List<KeyValuePair<ButtonStateEnum, WizardAction>> buttons = new List<KeyValuePair<ButtonStateEnum, WizardAction>>()
            {
                new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Invisible, WizardAction.Back),
                new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Invisible, WizardAction.Next)
            };

            if (m_needPages[SceneMnemoschemePageId] || m_needPages[TagBindingPageId])
            {
                buttons.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(isValidPageData ? ButtonStateEnum.Enabled : ButtonStateEnum.Disable, WizardAction.Next));
            }
            else
            {
                buttons.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(isValidPageData ? ButtonStateEnum.Enabled : ButtonStateEnum.Disable, WizardAction.Next));
            }

            buttons.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Enabled, WizardAction.Skip));

            return new ButtonsState(buttons);
        }

        /// <summary>
        /// First page apply method.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="action">The action.</param>
        private void TaggedObjectPage_ApplyChanges(IWizardPage page, WizardAction action)
        {
            // Only Next and Ok commit the page. Any other action only clears the dirty state and
            // leaves the shared fields and the report untouched.
            if (action != WizardAction.Next && action != WizardAction.Ok)
            {
                ResetDirty();
                return;
            }
            
            m_TaggedObjectControlPage.ApplyChanges(page, action);
            
            // The child list is replaced, not merged, so any nodes given to Activate are
            // overwritten by the page's selection.
            m_transformChildNodes.Clear();
            m_transformChildNodes.AddRange(m_TaggedObjectControlPage.TranformNodes);
            m_transformSourceNode = m_TaggedObjectControlPage.CurrentNode;
            // The page marks itself done and takes the scene and tag tasks from the user's
            // choices. Those flags steer the GetNextPage and button handlers of the pages that
            // follow.
            m_needPages[TaggedObjectPageId] = false;
            m_needPages[SceneMnemoschemePageId] = m_TaggedObjectControlPage.IsCreateScene;
            m_needPages[TagBindingPageId] = m_TaggedObjectControlPage.IsBindTags;

            // This applies only when the run started with a library node: the field then follows
            // the newly chosen source. If that source is not a library node the field becomes
            // null, and the later reports name the host node instead.
            if (m_libraryNode != null)
            {
                m_libraryNode = m_transformSourceNode as TaggedObjectLibraryTreeNode;
            }

            ResetDirty();
            // The object report is written after the fields are updated, so it lists the final
            // selection.
            AddObjectsReport();
        }

        private void AddObjectsReport()
        {
            // Without a library node, one line names the host as project item name and stored
            // object full name joined by a dot. With one, the report has a header, one line per
            // child pairing it with the library object, and a total. For 3 children that gives a
            // header, 3 object lines and a total of 3.
            if (m_libraryNode == null)
            {
                m_summaryInfo.AppendLine(
                    string.Format(
                        Strings.TargetObject, 
                        m_parentNode.ProjectItem.Name + "." + m_parentNode.StoredObject.FullName));
                return;
            }
            
            m_summaryInfo.AppendLine(Strings.CreatedObjects);
            
            foreach (TaggedObjectHolderTreeNode node in m_transformChildNodes)
            {
                m_summaryInfo.AppendFormat(
                    Strings.CreatedObject,
                    node.StoredObject.FullName,
                    m_libraryNode.ProjectItem.Name + "." + m_libraryNode.FullName);
                m_summaryInfo.AppendLine();
            }
            m_summaryInfo.AppendFormat(
                Strings.TotalCounterObjects, 
                m_transformChildNodes.Count);
            m_summaryInfo.AppendLine();
        }

        /// <summary>
        /// First page show help method.
        /// </summary>
        /// <param name="page">The page.</param>
        private void TaggedObjectPage_ShowHelp(IWizardPage page)
        {
            // Help is delegated to the control, which picks its own topic for the page.
            m_TaggedObjectControlPage.LoadHelpTopic(page);
        }

        /// <summary>
        /// Second page create method.
        /// </summary>
        /// <returns>The page control.</returns>
        private SelectSceneMnemoschemeControl SceneMnemoschemePage_CreateControl()
        {
            // The control receives references to the shared source relation list and child list,
            // not new lists.
            m_SceneMnemoschemeControlPage = new SelectSceneMnemoschemeControl(m_parentNode, m_transformSourceNode, m_transformSourceRelations, m_transformChildNodes);
            return m_SceneMnemoschemeControlPage;
        }

        /// <summary>
        /// Second page next method.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns>The name of the next page.</returns>
        private string SceneMnemoschemePage_GetNextPage(IWizardPage page)
        {
            // Tag binding follows if it was requested; otherwise the summary is finalized and the
            // information page is next.
            if (m_needPages[TagBindingPageId])
            {
                return TagBindingPageId.ToString(CultureInfo.InvariantCulture);
            }
            
            MakeEndWork();
            return InformationPageId.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Get buttons for second page.
        /// </summary>
        /// <returns>Buttons.</returns>
        private ButtonsState SceneMnemoschemePage_GetButtonsState(IWizardPage page)
        {
            // Back is shown only while the selection page is still flagged, so it is hidden once
            // TaggedObjectPage_ApplyChanges has cleared that flag or when Activate skipped the
            // page. Next follows the control's Check, and Cancel and Skip are always enabled.
            bool isValidPageData = m_SceneMnemoschemeControlPage.Check();

            List<KeyValuePair<ButtonStateEnum, WizardAction>> buttons = new List<KeyValuePair<ButtonStateEnum, WizardAction>>();

            if (m_needPages[TagBindingPageId])
            {
                buttons.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(m_needPages[TaggedObjectPageId] ? ButtonStateEnum.Enabled : ButtonStateEnum.Invisible, WizardAction.Back));
                buttons.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(isValidPageData ? ButtonStateEnum.Enabled : ButtonStateEnum.Disable, WizardAction.Next));
                buttons.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Enabled, WizardAction.Cancel));
            }
            else
            {
                buttons.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(m_needPages[TaggedObjectPageId] ? ButtonStateEnum.Enabled : ButtonStateEnum.Invisible, WizardAction.Back));
                buttons.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(isValidPageData ? ButtonStateEnum.Enabled : ButtonStateEnum.Disable, WizardAction.Next));
                buttons.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Enabled, WizardAction.Cancel));
            }

            buttons.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Enabled, WizardAction.Skip));

            return new ButtonsState(buttons);
        }

        /// <summary>
        /// Apply chages for second page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="action">The action.</param>
        private void SceneMnemoschemePage_ApplyChanges(IWizardPage page, WizardAction action)
        {
            // As on the first page, only Next and Ok commit; other actions just clear the dirty
            // state.
            if (action != WizardAction.Next && action != WizardAction.Ok)
            {
                ResetDirty();
                return;
            }

            m_SceneMnemoschemeControlPage.ApplyChanges(page, action);
            
            // Both relation lists are replaced with the control's results. The child relations
            // drive AddSceneReport, and the source relations are the list handed to any later
            // scene control.
            m_transformSourceRelations.Clear();
            m_transformSourceRelations.AddRange(m_SceneMnemoschemeControlPage.TransformSourceRelations);
            m_transformChildRelations.Clear();
            m_transformChildRelations.AddRange(m_SceneMnemoschemeControlPage.TransformHostChildRelations);

            // The selection and scene pages are now done. The tag binding flag keeps the user's
            // choice for the next page decision and for the Back button of the tag page.
            m_needPages[TaggedObjectPageId] = false;
            m_needPages[SceneMnemoschemePageId] = false;

            ResetDirty();
            AddSceneReport();
        }

        private void AddSceneReport()
        {
            // Each host mnemoscheme relation gets a header, one dash line per presentation across
            // all its collections, and its own counter; the counters sum to the grand total. For
            // example, two relations holding 2 and 3 presentations give counters 2 and 3 and a
            // total of 5. With no relations only a total of 0 is written.
            int total = 0;
            foreach (MnemoschemeScenesRelation rel in m_transformChildRelations)
            {
                int count = 0;

                m_summaryInfo.AppendLine();
                // Presentation sources are named under the library object when there is one,
                // otherwise under the host node. The name is project item name, full name and
                // mnemoscheme name joined by dots.
                string targetName = m_libraryNode == null ? m_parentNode.ProjectItem.Name + "." + m_parentNode.FullName : m_libraryNode.ProjectItem.Name + "." + m_libraryNode.FullName; 
                m_summaryInfo.AppendLine(
                    string.Format(
                        Strings.CreatedScenesOnMnemoscheme,
                        rel.HostMnemoscheme.FullName));
                foreach(MnemoschemePresentationCollection presentations in rel)
                {
                    foreach(MnemoSchemePresentation presentation in presentations)
                    {
                        count++;
                        m_summaryInfo.Append("- ");
                        m_summaryInfo.AppendFormat(
                            Strings.CreatedSceneFromMnemoscheme, 
                            presentation.FullName,
                            targetName + "." + presentation.Mnemoscheme.FullName);
                        m_summaryInfo.AppendLine();
                    }
                }

                total += count;

                m_summaryInfo.AppendFormat(
                    Strings.CreatedScenesOnMnemoschemeWithCounter,
                    rel.HostMnemoscheme.FullName,
                    count);
                m_summaryInfo.AppendLine();
            }

            m_summaryInfo.AppendFormat(
                        Strings.TotalCounterScenes,
                        total);
                    m_summaryInfo.AppendLine();
        }

        /// <summary>
        /// Second page show help method.
        /// </summary>
        /// <param name="page">The page.</param>
        private void SceneMnemoschemePage_ShowHelp(IWizardPage page)
        {
            m_SceneMnemoschemeControlPage.LoadHelpTopic(page);
        }

        /// <summary>
        /// Third page create method.
        /// </summary>
        /// <returns>The page control.</returns>
        private ObjectRebindingControl TagBindingPage_CreateControl()
        {
            // The rebinding group is built from the child nodes current when the page is created,
            // each treated as an ITaggedObjectTreeNode.
            m_TagBindingControlPage = new ObjectRebindingControl()
                {
                    Group = RebinderGroup.Create(m_transformChildNodes.Cast<ITaggedObjectTreeNode>())
                };

            return m_TagBindingControlPage;
        }

        /// <summary>
        /// Third page next method.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns>The name of the next page.</returns>
        private string TagBindingPage_GetNextPage(IWizardPage page)
        {
            // Tag binding is the last working page, so it always finalizes the summary and leads
            // to the information page.
            MakeEndWork();
            return InformationPageId.ToString();
        }

        /// <summary>
        /// Third page get buttons method.
        /// </summary>
        /// <returns>The buttons.</returns>
        private ButtonsState TagBindingPage_GetButtonsState(IWizardPage page)
        {
            // This page has no validation of its own, so Next is always enabled. Back is shown
            // only while the selection or scene page is still flagged.
            var isValidPageData = true;

            List<KeyValuePair<ButtonStateEnum, WizardAction>> buttons = new List<KeyValuePair<ButtonStateEnum, WizardAction>>();

            buttons.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(m_needPages[TaggedObjectPageId] || m_needPages[SceneMnemoschemePageId] ? ButtonStateEnum.Enabled : ButtonStateEnum.Invisible, WizardAction.Back));
            buttons.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(isValidPageData ? ButtonStateEnum.Enabled : ButtonStateEnum.Disable, WizardAction.Next));
            buttons.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Enabled, WizardAction.Cancel));
            buttons.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Enabled, WizardAction.Skip));

            return new ButtonsState(buttons);
        }

        private void GroupOnObjectRebinded(object sender, RebindingEventArgs e)
        {
            // Advances the progress display by one step for each rebinded object and shows that
            // object's name.
            LongProcessUI.DoStep(string.Format(Strings.ObjectRebinding, e.Rebinder.ObjectName));
        }

        /// <summary>
        /// Third page apply method.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="action">The action.</param>
        private void TagBindingPage_ApplyChanges(IWizardPage page, WizardAction action)
        {
            if (action != WizardAction.Next && action != WizardAction.Ok)
            {
                ResetDirty();
                return;
            }

            // Any exception from the rebinding run is gathered into one compound exception and
            // logged, not rethrown. The wizard still moves on, clears its flags and writes the tag
            // report.
            CompoundException exception = new CompoundException(Strings.ErrorsWizardCreateScenes);
            try
            {
                // The progress range equals the number of rebinders in the group.
                using (new LongProcessUI(m_TagBindingControlPage.Group.Rebinders.Count))
                {
                    // The handler is attached only for this run, so the progress steps fire only
                    // inside the LongProcessUI scope, and it is detached even if the run throws.
                    m_TagBindingControlPage.Group.ObjectRebinded += GroupOnObjectRebinded;
                    try
                    {
                        m_TagBindingControlPage.Group.RebindObjects();
                    }
                    finally
                    {
                        m_TagBindingControlPage.Group.ObjectRebinded -= GroupOnObjectRebinded;
                    }
                }
            }
            catch (Exception excpt)
            {
                exception.Add(excpt);
            }
            // Logging happens only when something actually failed.
            if (exception.Count > 0)
            {
                Log.TraceError(Log.System, exception, m_TagBindingControlPage, true);
            }

            // All working pages are now done, so the information page offers Ok.
            m_needPages[TaggedObjectPageId] = false;
            m_needPages[SceneMnemoschemePageId] = false;
            m_needPages[TagBindingPageId] = false;
            ResetDirty();
            RebindTagsReport();
        }

        private void RebindTagsReport()
        {
            // Lists each rebinded tag with its binder locator on a tab-indented dash line. Each
            // rebinder's count is added to the total, so two rebinders with 1 and 4 tags give a
            // total of 5.
            var total = 0;
            m_summaryInfo.AppendLine();
            foreach (Rebinder rebinder in m_TagBindingControlPage.Group.Rebinders)
            {
                foreach (var tag in rebinder.RebindedTags)
                {
                    m_summaryInfo.Append("\t - ");
                    m_summaryInfo.AppendFormat(
                        Strings.RebinderTagInfo,
                        tag.FullName,
                        tag.TagBinder.Locator);
                    m_summaryInfo.AppendLine();
                }
                total += rebinder.RebindedTags.Count;
            }
            m_summaryInfo.AppendFormat(
                            Strings.TotalCounterRebinderTags,
                            total);
                        m_summaryInfo.AppendLine();
        }


        /// <summary>
        /// Third page show help method.
        /// </summary>
        /// <param name="page">The page.</param>
        private void TagBindingPage_ShowHelp(IWizardPage page)
        {
            // Unlike the other pages, tag binding shows a fixed help topic for the control.
            HelpUtilities.ShowTopic(m_TagBindingControlPage, "WizardPageTagBinding");
        }

        /// <summary>
        /// Last page create method.
        /// </summary>
        /// <returns>The page control.</returns>
        private SelectInformationControl InformationPage_CreateControl()
        {
            // The control shows m_information, so MakeEndWork or a failed check must have filled
            // it before this page is built.
            m_InformationControlPage = new SelectInformationControl(m_information);
            return m_InformationControlPage;
        }

        /// <summary>
        /// Last page next method.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns>The name of the next page.</returns>
        private string InformationPage_GetNextPage(IWizardPage page)
        {
            // Returns to any page still flagged, in the same order as GetFirstPageName. Otherwise
            // the summary is finalized again and the information page stays current.
            if (m_needPages[TaggedObjectPageId])
            {
                return TaggedObjectPageId.ToString();
            }
            if (m_needPages[SceneMnemoschemePageId])
            {
                return SceneMnemoschemePageId.ToString();
            }
            if (m_needPages[TagBindingPageId])
            {
                return TagBindingPageId.ToString();
            }

            MakeEndWork();

            return InformationPageId.ToString();
        }

        /// <summary>
        /// Last page get buttons method.
        /// </summary>
        /// <returns>The buttons.</returns>
        private ButtonsState InformationPage_GetButtonsState(IWizardPage page)
        {
            // Back and Next start hidden. Once the run is finished or no page remains, only Ok is
            // offered; otherwise Next and Skip lead on to the remaining pages.
            var buttons = new List<KeyValuePair<ButtonStateEnum, WizardAction>>()
            {
               new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Invisible, WizardAction.Back),
               new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Invisible, WizardAction.Next)
            };

            if (m_isEnd || !m_needPages[TaggedObjectPageId] && !m_needPages[SceneMnemoschemePageId] && !m_needPages[TagBindingPageId])
            {
                buttons.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Invisible, WizardAction.Skip));
                buttons.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Enabled, WizardAction.Ok));
            }
            else
            {
                buttons.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Enabled, WizardAction.Next));
                buttons.Add(new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Enabled, WizardAction.Skip));
            }

            return new ButtonsState(buttons);
        }

        /// <summary>
        /// Last page apply method.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="action">The action.</param>
        private void InformationPage_ApplyChanges(IWizardPage page, WizardAction action)
        {
            // Nothing is committed from this page; it only clears the dirty state.
            ResetDirty();
        }

        #endregion

        #endregion
    }
}
