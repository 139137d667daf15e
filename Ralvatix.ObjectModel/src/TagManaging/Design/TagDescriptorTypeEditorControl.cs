/*
 * Windows Forms editor for a tag descriptor type that hosts three collection editors (attributes,
 * script handlers and alarm condition types) in the right panel of a split container. A three-node
 * selector tree on the left switches between them. Only one sub-editor is visible at a time and
 * m_selectedEditor points at it, so selection queries go to the page on screen while Save writes
 * all three. Setting TagDescriptorType passes the same object to every sub-editor and follows the
 * owning tree node's renames to update Text. Selection changes inside any sub-editor, and page
 * switches, are raised again as this control's SelectedItemChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AttributeManaging.Design;
using Ralvatix.ObjectModel.ConditionManaging.Design;
using Ralvatix.ObjectModel.ScriptHandlers.Design;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.InterfaceProvider;

using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TagManaging.Design
{
    /// <summary>
    /// Uf <seealso cref="TagDescriptorType"/>.
    /// </summary>
    public class TagDescriptorTypeEditorControl : UserControl, IEditor
    {
        /// <summary>
        /// Page ids stored in the selector nodes' Tag and compared in
        /// OnSelectorTreeViewAfterSelect.
        /// </summary>
        private const int AttributePage = 1;
        private const int ScriptHandlerPage = 2;
        private const int ConditionTypePage = 3;
        /// <summary>
        /// Sub-editor currently shown; it starts as the attribute editor and is replaced on each
        /// page switch.
        /// </summary>
        private IEditor m_selectedEditor;
        /// <summary>
        /// Kept apart from the sub-editors so the setter can unhook NameChanged from the previous
        /// owner.
        /// </summary>
        private TagDescriptorType m_tagDescriptorType;
        private readonly AttributeDescriptorCollectionEditorControl m_attributeDescriptorCollectionEditorControl;
        private readonly TagScriptHandlerCollectionEditorControl m_tagScriptHandlerCollectionEditorControl;
        private readonly AlarmConditionTypeCollectionEditorControl m_alarmConditionTypeCollectionEditorControl;
        private IContainer components;
        private SplitContainer m_splitContainer;
        private TreeView m_selectorTreeView;


        public TagDescriptorTypeEditorControl()
        {
            InitializeComponent();

            #region *****

            // Each sub-editor's SelectedItemChanged goes to OnSelectedItemChanged, which raises it
            // again with this control as sender.
            m_attributeDescriptorCollectionEditorControl = new AttributeDescriptorCollectionEditorControl();
            m_attributeDescriptorCollectionEditorControl.SelectedItemChanged += OnSelectedItemChanged;

            m_tagScriptHandlerCollectionEditorControl = new TagScriptHandlerCollectionEditorControl();
            m_tagScriptHandlerCollectionEditorControl.SelectedItemChanged += OnSelectedItemChanged;

            m_alarmConditionTypeCollectionEditorControl = new AlarmConditionTypeCollectionEditorControl();
            m_alarmConditionTypeCollectionEditorControl.SelectedItemChanged += OnSelectedItemChanged;

            m_selectedEditor = m_attributeDescriptorCollectionEditorControl;

            m_attributeDescriptorCollectionEditorControl.Dock = DockStyle.Fill;
            m_splitContainer.Panel2.Controls.Add(m_attributeDescriptorCollectionEditorControl);

            m_tagScriptHandlerCollectionEditorControl.Dock = DockStyle.Fill;
            // Only the attribute editor starts visible, matching m_selectedEditor; the other two
            // stay hidden until picked.
            m_tagScriptHandlerCollectionEditorControl.Visible = false;
            m_splitContainer.Panel2.Controls.Add(m_tagScriptHandlerCollectionEditorControl);

            m_alarmConditionTypeCollectionEditorControl.Dock = DockStyle.Fill;
            m_alarmConditionTypeCollectionEditorControl.Visible = false;
            m_splitContainer.Panel2.Controls.Add(m_alarmConditionTypeCollectionEditorControl);
        
            #endregion

            m_selectorTreeView.Nodes.Add(new TreeNode(Strings.Attributes, 1, 1) { Name = Strings.Name, Tag = AttributePage });
            m_selectorTreeView.Nodes.Add(new TreeNode(Strings.Handlers, 0, 0) { Name = Strings.Handlers, Tag = ScriptHandlerPage });
            m_selectorTreeView.Nodes.Add(new TreeNode(Strings.AlarmCondition, 0, 0) { Name = Strings.AlarmCondition, Tag = ConditionTypePage });
            // Starts on the attribute page, the first node added.
            m_selectorTreeView.SelectedNode = m_selectorTreeView.Nodes[0];
        }


        #region *****
        public TagDescriptorType TagDescriptorType
        {
            // The getter reads the value back from the attribute editor, not from
            // m_tagDescriptorType.
            get { return m_attributeDescriptorCollectionEditorControl.TagDescriptorType; }
            set
            {
                if (m_tagDescriptorType != null)
                {
                    // Owner is cast to TagDescriptorTypeTreeNode, so a non-null owner of any other
                    // type throws InvalidCastException.
                    if (m_tagDescriptorType.Owner != null)
                        ((TagDescriptorTypeTreeNode)m_tagDescriptorType.Owner).NameChanged -= OnTagDescriptorTypeNameChanged;
                }

                m_tagDescriptorType = value;

                if ( m_tagDescriptorType != null )
                {
                    if (m_tagDescriptorType.Owner != null)
                        ((TagDescriptorTypeTreeNode) m_tagDescriptorType.Owner).NameChanged += OnTagDescriptorTypeNameChanged;
                }

                // All three sub-editors receive the same object, null included.
                m_attributeDescriptorCollectionEditorControl.TagDescriptorType = m_tagDescriptorType;
                m_tagScriptHandlerCollectionEditorControl.TagDescriptorType = m_tagDescriptorType;
                m_alarmConditionTypeCollectionEditorControl.TagDescriptorType = m_tagDescriptorType;
            }
        }
        #endregion

        #region *****
        /// <summary>
        /// Ge ctive elemee
        /// </summary>
        public ComplexObject[] GetSelectedItems(object context) { return m_selectedEditor.GetSelectedItems(context); }

        /// <summary>
        /// Null: this editor asks for no special undo policy.
        /// </summary>
        public UndoPolicy SpecialUndoPolicy { get { return null; } }


        /// <summary>
        /// Saves every page, not just the visible one, in the order attributes, handlers,
        /// conditions.
        /// </summary>
        public void Save()
        {
            m_attributeDescriptorCollectionEditorControl.Save();
            m_tagScriptHandlerCollectionEditorControl.Save();
            m_alarmConditionTypeCollectionEditorControl.Save();
        }


        /// <summary>
        /// E elemnt  PropertyGrid
        /// </summary>
        /// <param name="context">New selected items collection is requested for this context</param>
        public object GetSelectedItem(object context)
        {
            // Delegates to whichever sub-editor is visible, so the result depends on the selected
            // page.
            return m_selectedEditor.GetSelectedItem(context);
        }
        #endregion

        #region *****
        private void OnSelectorTreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            if ( m_selectorTreeView.SelectedNode != null )
            {
                // Tag is unboxed to int. A Tag of 1 shows attributes, 2 shows handlers, and any
                // other value falls through to alarm conditions.
                if ((int) m_selectorTreeView.SelectedNode.Tag == AttributePage)
                {
                    m_attributeDescriptorCollectionEditorControl.Visible = true;
                    m_tagScriptHandlerCollectionEditorControl.Visible = false;
                    m_alarmConditionTypeCollectionEditorControl.Visible = false;
                    m_selectedEditor = m_attributeDescriptorCollectionEditorControl;
                }
                else if ((int) m_selectorTreeView.SelectedNode.Tag == ScriptHandlerPage)
                {
                    m_tagScriptHandlerCollectionEditorControl.Visible = true;
                    m_attributeDescriptorCollectionEditorControl.Visible = false;
                    m_alarmConditionTypeCollectionEditorControl.Visible = false;
                    m_selectedEditor = m_tagScriptHandlerCollectionEditorControl;
                } else
                {
                    m_alarmConditionTypeCollectionEditorControl.Visible = true;
                    m_tagScriptHandlerCollectionEditorControl.Visible = false;
                    m_attributeDescriptorCollectionEditorControl.Visible = false;
                    m_selectedEditor = m_alarmConditionTypeCollectionEditorControl;
                }

                // A page switch changes what GetSelectedItem returns, so listeners are told even
                // though no item inside an editor changed.
                OnSelectedItemChanged(this, EventArgs.Empty);
            }
        }

        private void OnSelectedItemChanged(object sender, EventArgs e)
        {
            // The delegate is copied first, so a handler removed between the null check and the
            // call cannot leave a null to invoke.
            EventHandler handler = SelectedItemChanged;
            if (handler != null) handler(this, e);
        }

        private void OnTagDescriptorTypeNameChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs when the owning tree node reports a rename; the control's Text follows the
            // type's new Name.
            Text = m_tagDescriptorType.Name;
        }

        protected override void Dispose(bool disposing)
        {
            if ( disposing )
            {
                if (components != null)
                    components.Dispose();

                // Setting the property to null unsubscribes from the owner's NameChanged, so the
                // tree node no longer holds a delegate pointing at this disposed control.
                TagDescriptorType = null;
            }

            base.Dispose(disposing);
        }


        /// <summary>
        /// go nevaet 
        /// </summary>
        public event EventHandler SelectedItemChanging;

        /// <summary>
        /// go siale  de.
        /// </summary>
        public event EventHandler SelectedItemChanged;
        #endregion

        /// <summary>
        /// Builds the split container with the selector tree in the fixed left panel and wires
        /// AfterSelect; the constructor adds the sub-editors to Panel2 afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(TagDescriptorTypeEditorControl));
            m_splitContainer = new SplitContainer();
            m_selectorTreeView = new TreeView();
            m_splitContainer.Panel1.SuspendLayout();
            m_splitContainer.SuspendLayout();
            SuspendLayout();

            resources.ApplyResources(m_splitContainer, "m_splitContainer");
            m_splitContainer.FixedPanel = FixedPanel.Panel1;
            m_splitContainer.Name = "m_splitContainer";
            m_splitContainer.Panel1.Controls.Add(m_selectorTreeView);

            resources.ApplyResources(m_selectorTreeView, "m_selectorTreeView");
            m_selectorTreeView.FullRowSelect = true;
            m_selectorTreeView.HideSelection = false;
            m_selectorTreeView.HotTracking = true;
            m_selectorTreeView.Name = "m_selectorTreeView";
            m_selectorTreeView.ShowLines = false;
            m_selectorTreeView.ShowPlusMinus = false;
            m_selectorTreeView.ShowRootLines = false;
            m_selectorTreeView.AfterSelect += OnSelectorTreeViewAfterSelect;

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_splitContainer);
            Name = "TagDescriptorTypeEditorControl";
            m_splitContainer.Panel1.ResumeLayout(false);
            m_splitContainer.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
