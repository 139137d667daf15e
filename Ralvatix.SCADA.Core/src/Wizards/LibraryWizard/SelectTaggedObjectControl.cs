/*
 * Lets a wizard page pick a tagged object in a project browser and, when an add-new callback
 * exists, create copies of it from a library under a parent node. The constructor picks one of
 * three modes from the nodes it is given, and whether m_callback was set decides if the page only
 * picks (menu mode) or also names and creates objects. Selection changes, template toggles and
 * name edits all go through UpdateUI, which rewrites the name box from GetObjectName, and through
 * NotifyDirty. The host calls Verify before ApplyChanges: Verify runs the creation wizard inside a
 * transaction sequence and records which child names appeared, and ApplyChanges turns those names
 * into the nodes exposed by TranformNodes.
 */
using System;
using System.Linq;

using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Tools.Utilities;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UndoServices;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;

namespace Ralvatix.SCADA.Core.Wizards.LibraryWizard
{
    public class SelectTaggedObjectControl : UserControl, IWizardPage
    {
        #region Fields
        private const string HelpTopic = "WizardPageSelectObjectFromLibrary";

        /// <summary>
        /// Node under which objects are created and against whose children new names are made
        /// unique; it is dereferenced without null checks, for example for the caption in
        /// InitializeControls, so it must not be null.
        /// </summary>
        private TaggedObjectHolderTreeNode m_parentNode;
        
        /// <summary>
        /// Result list read by the host through TranformNodes; ApplyChanges clears and refills it
        /// on Ok or Next.
        /// </summary>
        private ObjectTreeNodeCollectionTransform m_transformNodes = new ObjectTreeNodeCollectionTransform(
            new List<TaggedObjectHolderTreeNode>());

        /// <summary>
        /// The selected holder node; it starts from the constructor arguments and is set to null by
        /// the selection handler when the browser selection fails CheckInternalObject.
        /// </summary>
        private TaggedObjectHolderTreeNode m_currentNode;
        private TaggedObjectHolderTreeNode m_libraryNode;

        /// <summary>
        /// Set only in the library branch of the constructor; when null the page is in menu mode
        /// (m_isFromMenu), and every call on it is guarded by that flag.
        /// </summary>
        private readonly IAddNewItemDialogCallback m_callback;

        private bool m_isSceneMnemoscheme;
        private bool m_isTagBinding;
        private bool m_isLibrary;
        private bool m_isFromMenu;

        /// <summary>
        /// Names of children that the last successful Verify added under m_parentNode; ApplyChanges
        /// maps them back to nodes.
        /// </summary>
        private IList<string> newObjectNames = new List<string>();

        private readonly PeekStyle m_style = PeekStyle.PeekBoth;

        /// <summary>
        /// True while the template checker is on; the name box is then disabled and shows the
        /// template string instead of a concrete name.
        /// </summary>
        [Browsable(false)]
        private bool IsTemplateMode { get; set; }
        #endregion

        #region Interface

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectTaggedObjectControl"/> class.
        /// </summary>
        public SelectTaggedObjectControl(TaggedObjectHolderTreeNode parentnode,
                                        TaggedObjectHolderTreeNode librarynode,
                                        TaggedObjectHolderTreeNode currentnode,
                                        bool isSceneMnemoscheme,
                                        bool isTagBinding)
        {
            InitializeComponent();
            m_parentNode = parentnode;
            m_libraryNode = librarynode;
            m_currentNode = currentnode;

            m_isSceneMnemoscheme = isSceneMnemoscheme;
            m_isTagBinding = isTagBinding;

            // A parent that is itself a library node means picking inside that library: no
            // callback is created, so the page stays in menu mode, and CheckObjectTree later
            // limits picks to the parent's tree.
            if (m_parentNode is TaggedObjectLibraryTreeNode)
            {
                m_style = PeekStyle.PeekFromLibrary;
                m_libraryNode = null;
                m_currentNode = m_parentNode;
                m_isLibrary = true;
            }
            else if (m_libraryNode != null)
            {
                // Given a separate library node, the page browses the library starting at that
                // node and creates the picked object under m_parentNode through the helper
                // callback; this is the only branch where naming and creation are enabled.
                m_style = PeekStyle.PeekFromLibrary;
                m_callback = new AddNewTaggedObjectHelper(m_parentNode);
                m_currentNode = m_libraryNode;
                m_isLibrary = true;
            }
            else
            {
                // No library: pick an existing object from the project, again in menu mode.
                m_style = PeekStyle.PeekFromProject;
                m_libraryNode = null;
                m_currentNode = m_parentNode;
                m_isLibrary = false;
            }

            // Derived after the branches, so it is false only when the library branch ran.
            m_isFromMenu = m_callback == null;
            InitializeControls();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unhooks the handlers attached in InitializeControls before the child components
                // are disposed.
                FinalizeControls();

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        [Browsable(false)]
        public bool IsCreateScene
        {
            get { return m_isSceneMnemoscheme; }
        }

        [Browsable(false)]
        public bool IsBindTags
        {
            get { return m_isTagBinding; }
        }

        [Browsable(false)]
        public IList<TaggedObjectHolderTreeNode> TranformNodes
        {
            get { return m_transformNodes; }
        }

        [Browsable(false)]
        public TaggedObjectHolderTreeNode CurrentNode
        {
            get { return m_currentNode; }
        }

        [Browsable(false)]
        public event SetDirtyDelegate SetDirtyEvent;
        #endregion

        #region Implementation
        /// <summary>
        /// Инициализирует контроллы.
        /// </summary>
        private void InitializeControls()
        {
            errorProvider1.SetIconAlignment(m_objectNameTextBox, ErrorIconAlignment.TopLeft);

            m_objectNameTextBox.TextChanged += m_objectNameTextBox_TextChanged;

            // The caption shows the parent's project item name and the parent's full name joined
            // by a dot.
            m_browserControl.Caption = StringUtilities.FormatString(Strings.SelectObject, m_parentNode.ProjectItem.Name + "." + m_parentNode.FullName);
            m_browserControl.MultiSelect = false;

            m_browserControl.CurrentPeekStyle = m_style;
            m_browserControl.TypeToSelect = typeof(TaggedObject);
            m_browserControl.SelectedItemChanged += m_browserControl_SelectedItemChanged;

            // In menu mode the panel with quantity, name template and scene/tag checkers is
            // hidden, since nothing is created.
            m_splitContainer.Panel2Collapsed = m_isFromMenu;

            m_quantityAndNameTemplate.SetShowCheckerState(true);
            IsTemplateMode = false;
            // Scene and tag-binding checkers appear only in the library branch; their initial
            // states come from the constructor flags, and Verify reads them back.
            m_quantityAndNameTemplate.SceneCheckerShow = m_libraryNode != null;
            m_quantityAndNameTemplate.SceneCheckerState = m_isSceneMnemoscheme;
            m_quantityAndNameTemplate.BindTagsCheckerShow = m_libraryNode != null;
            m_quantityAndNameTemplate.BindTagsCheckerState = m_isTagBinding;


            m_quantityAndNameTemplate.TemplateChangeCheck += m_quantityAndNameTemplate_TemplateChangeCheck;
            m_quantityAndNameTemplate.TemplateChanged += m_quantityAndNameTemplate_TemplateChanged;
            // Runs after all handlers are attached, so setting the initial text can already
            // trigger the name validation handler.
            UpdateUI();
        }

        /// <summary>
        /// Отписывает контроллы от событий.
        /// </summary>
        private void FinalizeControls()
        {
            m_quantityAndNameTemplate.TemplateChangeCheck -= m_quantityAndNameTemplate_TemplateChangeCheck;
            m_quantityAndNameTemplate.TemplateChanged -= m_quantityAndNameTemplate_TemplateChanged;
            m_browserControl.SelectedItemChanged -= m_browserControl_SelectedItemChanged;
            m_objectNameTextBox.TextChanged -= m_objectNameTextBox_TextChanged;
        }

        /// <summary>
        /// Загружает контроллы.
        /// </summary>
        private void LoadControls()
        {
            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopic);

            // Selects the starting node in the browser once the control loads, then refreshes the
            // name box from it.
            m_browserControl.DeselectFirstChildObject(true);
            m_browserControl.SelectedElement = m_currentNode;

            UpdateUI();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadControls();
        }



        public string GetObjectName()
        {
            string result = m_objectNameTextBox.Text;

            // In template mode the name is the template string, or empty when no template is set.
            if (IsTemplateMode)
            {
                Template template = m_quantityAndNameTemplate.GetNameTemplate();
                result = template != null ? template.TemplateString : String.Empty;
            }
            else
            {
                string name = string.Empty;
                // Otherwise the base name comes from the current node, falling back to the
                // browser's selected element as INamed, then to the selected tag's controller
                // name.
                if (m_currentNode != null)
                {
                    name = m_currentNode.Name;
                }
                else
                {
                    var selectedNode = m_browserControl.SelectedElementAsNode as INamed;
                    if (selectedNode != null)
                        name = selectedNode.Name;
                    else
                    {
                        var p = m_browserControl.SelectedElementAsTag;
                        if (p != null)
                            name = p.Controller.Name;
                    }
                }

                // Only in creation mode is the text replaced, and then by a name made unique among
                // the parent's children by ArrayUtilities. In menu mode, or when no base name was
                // found, the existing box text is returned unchanged.
                if (!StringUtilities.IsEmpty(name) && !m_isFromMenu)
                    result = m_parentNode.Nodes == null ? name : ArrayUtilities.CreateUniqueName(m_parentNode.Nodes, name);
            }

            return result;
        }

        /// <summary>
        /// Проверяет, чтобы объект выбирался из библиотеки.
        /// </summary>
        private bool CheckObjectTree(TaggedObjectHolderTreeNode node1, TaggedObjectHolderTreeNode node2)
        {
            // Rejects a node only when picking inside a library in menu mode and the node's tree
            // Id differs from the parent's; every other mode accepts any tree.
            return !m_isLibrary || !m_isFromMenu ||
                   node1.Tree.Id == node2.Tree.Id;
        }

        /// <summary>
        /// Проверяет, можно ли использовать узел как выбранный объект.
        /// </summary>
        private bool CheckInternalObject(object node, out TaggedObjectHolderTreeNode holderNode)
        {
            // Locator.AdjustContext maps the browser element to a holder node; null rejects the
            // selection and leaves holderNode null.
            var descriptor =
                (TaggedObjectHolderTreeNode) Locator.AdjustContext(typeof (TaggedObjectHolderTreeNode), node);
            holderNode = descriptor;
            if (descriptor == null)
                return false;

            if (!CheckObjectTree(m_parentNode, descriptor))
                return false;

            // In creation mode the callback also has to accept the node as a library item.
            return m_isFromMenu || m_callback.IsLibraryItemValid(descriptor);
        }


        /// <summary>
        /// Проверяет на имя объекта.
        /// </summary>
        private bool CheckInternal(object node, string name)
        {
            // Same tree and item checks as CheckInternalObject, plus name validation in creation
            // mode.
            var descriptor = (TaggedObjectHolderTreeNode)Locator.AdjustContext(typeof(TaggedObjectHolderTreeNode), node);
            if (descriptor == null)
                return false;

            if (!CheckObjectTree(m_parentNode, descriptor))
                return false;

            if (m_isFromMenu)
                return true;

            if (IsTemplateMode)
            {
                // A template string is not checked with IsNameValid; it only has to be non-empty.
                return !string.IsNullOrEmpty(name) && m_callback.IsLibraryItemValid(node);
            }

            return m_callback.IsNameValid(name)
                && m_callback.IsLibraryItemValid(node);
        }

        /// <summary>
        /// Проверяет интерфейс.
        /// </summary>
        public bool Check()
        {
            // Validates the current node with the name box text, which in template mode holds the
            // template string because UpdateUI writes it there.
            return CheckInternal(m_currentNode, m_objectNameTextBox.Text);
        }

        /// <summary>
        /// Applies the changes.
        /// </summary>
        /// <param name="page">Вид, на котором вызвали этот метод.</param>
        public void ApplyChanges(IWizardPage page, WizardAction action)
        {
            // Only Ok and Next rebuild the result; other actions leave the previous list
            // unchanged. Verify must have run for the same action so newObjectNames is current.
            switch (action)
            {
                case WizardAction.Ok:
                case WizardAction.Next:
                    m_transformNodes.Clear();

                    // Creation mode returns the created nodes looked up by name among the parent's
                    // children, skipping empty names and names that no longer resolve; menu mode
                    // returns the picked node alone.
                    if (!m_isFromMenu)
                        m_transformNodes.AddRange(
                            newObjectNames.Where(n => !string.IsNullOrEmpty(n) && m_parentNode.Nodes[n] != null)
                                .Select(name => m_parentNode.Nodes[name]).Cast<TaggedObjectHolderTreeNode>());
                    else if (m_currentNode != null)
                        m_transformNodes.Add(m_currentNode);

                    break;
            }
        }

        private void NotifyDirty()
        {
            // Copied to a local so the null check and the call see the same delegate even if a
            // handler unsubscribes in between.
            var evnt = SetDirtyEvent;
            if (evnt != null)
                evnt();
        }

        /// <summary>
        /// Обновляет интерфейс.
        /// </summary>
        protected void UpdateUI()
        {
            // Rewriting Text here discards anything typed into the box whenever the selection or
            // template state changes.
            m_objectNameTextBox.ReadOnly = m_isFromMenu;
            m_objectNameTextBox.Enabled = !IsTemplateMode;
            m_objectNameTextBox.Text = GetObjectName();
        }

        /// <summary>
        /// Загружает топик подсказок.
        /// </summary>
        public void LoadHelpTopic(IWizardPage page)
        {
            HelpUtilities.ShowTopic(this, HelpTopic);
        }
        #endregion

        #region Event Handlers

        private void m_quantityAndNameTemplate_TemplateChangeCheck(object sender, IsTemplateEventArgs e)
        {
            // Switching template mode changes both what GetObjectName returns and how names are
            // validated, so the box is refreshed before notifying.
            IsTemplateMode = e.State;
            UpdateUI();
            NotifyDirty();
        }

        private void m_quantityAndNameTemplate_TemplateChanged(object sender, EventArgs e)
        {
            UpdateUI();
            NotifyDirty();
        }
        #region Browser

        /// <summary>
        /// Обрабатывает изменения в выбранном объекте.
        /// </summary>
        private void m_browserControl_SelectedItemChanged(object sender, EventArgs e)
        {
            object node = m_browserControl.SelectedElement;
            TaggedObjectHolderTreeNode newCurrentNode;
            TaggedObjectHolderTreeNode oldNode = m_currentNode;

            // An element that fails validation clears the current node rather than keeping the
            // previous one.
            m_currentNode = CheckInternalObject(node, out newCurrentNode) ? newCurrentNode : null;

            UpdateUI();

            // Reference comparison: reselecting the same node does not mark the page dirty.
            if (m_currentNode != oldNode)
            {
                NotifyDirty();
            }
        }
        #endregion

        /// <summary>
        /// Обработчик события изменения текста имени компонента.
        /// </summary>
        private void m_objectNameTextBox_TextChanged(object sender, EventArgs e)
        {
            if (m_isFromMenu)
                return;

            // The error icon is cleared in template mode or when the callback accepts the text,
            // and shows Strings.NameHasInvalidSymbols otherwise.
            errorProvider1.SetError(m_objectNameTextBox, IsTemplateMode || m_callback.IsNameValid(m_objectNameTextBox.Text)
                                  ? String.Empty
                                  : Strings.NameHasInvalidSymbols);

            NotifyDirty();
        }
        #endregion

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Проверяет данные страницы перед переходом.
        /// </summary>
        public bool Verify(WizardAction action)
        {
            // Moving back or cancelling never validates or creates anything.
            if (action == WizardAction.Cancel || action == WizardAction.Back)
            {
                return true;
            }

            if (!Check())
            {
                MessageBox.Show(Strings.NoValidDataWizard, Strings.Attention, MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
                return false;
            }

            // Any action other than Next or Ok that passes Check is refused.
            if (action != WizardAction.Next && action != WizardAction.Ok)
                return false;
            
            if (!m_isFromMenu)
            {
                bool result = false;

                // Cleared first so a failed run leaves ApplyChanges with no names from an earlier
                // run.
                newObjectNames.Clear();

                // The creation wizard and the undo sequence live only for this call; Commit is
                // reached only after Activate returns, so an exception skips it and both are
                // disposed uncommitted.
                using (TransactionSequence sequence = TransactionSequence.Create(UndoPolicy.Current, Strings.CreateLibraryObjectsWizard))
                using (CreateFromLibraryTaggedObjectWizard wizard = (CreateFromLibraryTaggedObjectWizard)m_callback.CreateLibraryWizard(m_currentNode))
                    try
                    {
                        Template template = null;
                        int quantity = 0;

                        // Quantity and template are read only in template mode; without a
                        // template, including when GetNameTemplate returns null, a single object
                        // is created from the box text.
                        if (IsTemplateMode)
                        {
                            quantity = m_quantityAndNameTemplate.GetQuantityOfElements();
                            template = m_quantityAndNameTemplate.GetNameTemplate();
                        }

                        bool isScene = m_quantityAndNameTemplate.SceneCheckerState;
                        bool isTags = m_quantityAndNameTemplate.BindTagsCheckerState;

                        // Child names are captured before and after Activate, and the difference
                        // is what was created: start {Pump, Pump1} and final {Pump, Pump1, Pump2,
                        // Pump3} give newObjectNames {Pump2, Pump3}. If either capture is null the
                        // list stays empty.
                        var startnames = wizard.GetOwnerItemsNames(m_parentNode);

                        if (template != null)
                        {
                            wizard.Activate(m_objectNameTextBox.Text, m_parentNode, quantity, template);
                        }
                        else
                        {
                            wizard.Activate(m_objectNameTextBox.Text, m_parentNode);
                        }

                        var finalnames = wizard.GetOwnerItemsNames(m_parentNode);

                        if (startnames != null && finalnames != null)
                            newObjectNames = finalnames.Except(startnames).ToList();

                        // Checker states are stored only after creation succeeded, so
                        // IsCreateScene and IsBindTags report what the completed run used.
                        m_isSceneMnemoscheme = isScene;
                        m_isTagBinding = isTags;

                        if (sequence != null)
                            sequence.Commit();

                        result = true;
                    }
                    catch (Exception ex)
                    {
                        // The failure is logged wrapped in an exception carrying
                        // Strings.NoValidDataWizard, and the method then returns false.
                        Log.TraceException(Log.System, TraceEventType.Error, new Exception(Strings.NoValidDataWizard, ex), this, true);
                    }

                return result;
            }
            else
            {
                return true;
            }
        }

        #region Component Designer generated code

        private IContainer components;
        private ProjectBrowserControlEx m_browserControl;
        private QuantityAndNameTemplateControl m_quantityAndNameTemplate;
        private HelpProvider helpProvider1;
        private SplitContainer m_splitContainer;
        private TextBox m_objectNameTextBox;
        private Label m_objectNameLabel;
        private ErrorProvider errorProvider1;

        /// <summary>
        /// Designer values set here (caption, PeekBoth style, no type to select) are overwritten by
        /// InitializeControls, which the constructor calls right after this.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectTaggedObjectControl));
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_objectNameTextBox = new System.Windows.Forms.TextBox();
            this.m_objectNameLabel = new System.Windows.Forms.Label();
            this.m_browserControl = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControlEx();
            this.m_quantityAndNameTemplate = new Ralvatix.Tools.NameTemplates.QuantityAndNameTemplateControl();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_splitContainer
            // 
            resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
            this.m_splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.m_splitContainer.Name = "m_splitContainer";
            // 
            // m_splitContainer.Panel1
            // 
            this.m_splitContainer.Panel1.Controls.Add(this.m_objectNameTextBox);
            this.m_splitContainer.Panel1.Controls.Add(this.m_objectNameLabel);
            this.m_splitContainer.Panel1.Controls.Add(this.m_browserControl);
            this.helpProvider1.SetShowHelp(this.m_splitContainer.Panel1, ((bool)(resources.GetObject("m_splitContainer.Panel1.ShowHelp"))));
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.Controls.Add(this.m_quantityAndNameTemplate);
            this.helpProvider1.SetShowHelp(this.m_splitContainer.Panel2, ((bool)(resources.GetObject("m_splitContainer.Panel2.ShowHelp"))));
            this.helpProvider1.SetShowHelp(this.m_splitContainer, ((bool)(resources.GetObject("m_splitContainer.ShowHelp"))));
            // 
            // m_objectNameTextBox
            // 
            resources.ApplyResources(this.m_objectNameTextBox, "m_objectNameTextBox");
            this.m_objectNameTextBox.Name = "m_objectNameTextBox";
            this.helpProvider1.SetShowHelp(this.m_objectNameTextBox, ((bool)(resources.GetObject("m_objectNameTextBox.ShowHelp"))));
            // 
            // m_objectNameLabel
            // 
            resources.ApplyResources(this.m_objectNameLabel, "m_objectNameLabel");
            this.m_objectNameLabel.Name = "m_objectNameLabel";
            this.helpProvider1.SetShowHelp(this.m_objectNameLabel, ((bool)(resources.GetObject("m_objectNameLabel.ShowHelp"))));
            // 
            // m_browserControl
            // 
            resources.ApplyResources(this.m_browserControl, "m_browserControl");
            this.m_browserControl.Caption = "Select object:";
            this.m_browserControl.CurrentPeekStyle = Ralvatix.ObjectModel.Trees.Design.PeekStyle.PeekBoth;
            this.m_browserControl.MultiSelect = false;
            this.m_browserControl.Name = "m_browserControl";
            this.m_browserControl.SelectedElement = null;
            this.helpProvider1.SetShowHelp(this.m_browserControl, ((bool)(resources.GetObject("m_browserControl.ShowHelp"))));
            this.m_browserControl.TypeToSelect = null;
            // 
            // m_quantityAndNameTemplate
            // 
            this.m_quantityAndNameTemplate.BackColor = System.Drawing.Color.Transparent;
            this.m_quantityAndNameTemplate.BindTagsCheckerShow = false;
            this.m_quantityAndNameTemplate.BindTagsCheckerState = false;
            resources.ApplyResources(this.m_quantityAndNameTemplate, "m_quantityAndNameTemplate");
            this.m_quantityAndNameTemplate.Name = "m_quantityAndNameTemplate";
            this.m_quantityAndNameTemplate.SceneCheckerShow = false;
            this.m_quantityAndNameTemplate.SceneCheckerState = false;
            this.m_quantityAndNameTemplate.ShowChecker = false;
            this.helpProvider1.SetShowHelp(this.m_quantityAndNameTemplate, ((bool)(resources.GetObject("m_quantityAndNameTemplate.ShowHelp"))));
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // SelectTaggedObjectControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_splitContainer);
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MinimumSize = new System.Drawing.Size(350, 250);
            this.Name = "SelectTaggedObjectControl";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel1.PerformLayout();
            this.m_splitContainer.Panel2.ResumeLayout(false);
            this.m_splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
