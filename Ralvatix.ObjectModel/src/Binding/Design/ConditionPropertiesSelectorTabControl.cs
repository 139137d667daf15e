/*
 * Shows one AlarmConditionPropertiesSelectorControl per tag descriptor or object tree node, each
 * on its own tab page. Callers load it through SelectTagDescriptors or SelectObjectTreeNodes,
 * which dispose the previous children, build new ones carrying the current single-selection mode,
 * and rebuild the pages in UpdateTabs. The array m_conditionsSelectorControls is the shared state:
 * the getters read it back in tab order, and GetSelectedProperties finds a child in it by
 * reference identity. SelectAllConditions and SelectByMaskConditions act only on the child shown
 * in the selected tab.
 */
using Ralvatix.ObjectModel.TagManaging;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Binding.Design
{
    public class ConditionPropertiesSelectorTabControl : TabControl
    {
        #region Fields

        /// <summary>
        /// Children in the same order as the tab pages, so a tab's position indexes this array;
        /// null before any load and after a load with an empty input array.
        /// </summary>
        private AlarmConditionPropertiesSelectorControl[] m_conditionsSelectorControls;
        /// <summary>
        /// Kept even while there are no children, so that children created later are given this
        /// mode.
        /// </summary>
        private bool m_isSingleSelection;

        #endregion

        public ConditionPropertiesSelectorTabControl()
        {
            InitializeComponent();
        }


        #region Public Properties

        /// <summary>Is a selection of only single attribute allowed or multiple attributes allowed.</summary>
        /// <value>True if only single attribute selection allowed; false if multiple attribute selection is allowed; otherwise - false.</value>
        public bool IsSingleSelection
        {
            get { return m_isSingleSelection; }
            set
            {
                // Skips the loop when the mode is unchanged, so children are not set again to the
                // value they already hold.
                if (value == m_isSingleSelection) return;

                m_isSingleSelection = value;

                // With no children only the field changes; the next Select call passes the value
                // on to the new children.
                if (m_conditionsSelectorControls == null) return;

                foreach (AlarmConditionPropertiesSelectorControl control in m_conditionsSelectorControls)
                    control.IsSingleSelection = value;
            }
        }


        #endregion

        #region Public Methods

        /// <summary>Gets a list of selected tags.</summary>
        /// <returns>A list of selected tags.</returns>
        public TagDescriptor[] GetTagDescriptors()
        {
            // Returns an empty array rather than null when nothing is loaded, so callers can
            // iterate without a null check.
            if(m_conditionsSelectorControls == null)
                return new TagDescriptor[0];

            // One slot per child, filled in array order, so result[k] belongs to tab k and is
            // whatever that child's TagDescriptor holds.
            TagDescriptor[] result = new TagDescriptor[m_conditionsSelectorControls.Length];
            int i = 0;
            foreach (AlarmConditionPropertiesSelectorControl control in m_conditionsSelectorControls)
            {
                result[i] = control.TagDescriptor;
                i++;
            }

            return result;
        }

        /// <summary>Gets selected object tree nodes.</summary>
        /// <returns>A list of selected item tree nodes.</returns>
        public ObjectTreeNode[] GetObjectTreeNodes()
        {
            if (m_conditionsSelectorControls == null)
                return new ObjectTreeNode[0];

            ObjectTreeNode[] result = new ObjectTreeNode[m_conditionsSelectorControls.Length];
            int i = 0;
            foreach (AlarmConditionPropertiesSelectorControl control in m_conditionsSelectorControls)
            {
                // Requires each child's CombinedConditionOwner to be a TaggedObject whose Owner is
                // an ObjectTreeNode; any other type makes the cast throw an InvalidCastException.
                result[i] = (ObjectTreeNode)((TaggedObject) control.CombinedConditionOwner).Owner;
                i++;
            }

            return result;
        }

        /// <summary>Selects tags.</summary>
        /// <param name="tags">Tags.</param>
        public void SelectTagDescriptors(TagDescriptor[] tags)
        {
            Constraints.CheckNotNull(tags, "tags");

            // The old children are disposed before the new ones are built, so the controls shown
            // on the previous pages are released and not reused.
            if(m_conditionsSelectorControls != null)
            {
                foreach (AlarmConditionPropertiesSelectorControl control in m_conditionsSelectorControls)
                {
                    control.Dispose();
                }
                m_conditionsSelectorControls = null;
            }

            // An empty array leaves the field null, so UpdateTabs shows no pages and every getter
            // returns an empty result.
            if(tags != null && tags.Length >= 1)
            {
                m_conditionsSelectorControls = new AlarmConditionPropertiesSelectorControl[tags.Length];
                int i = 0;
                foreach (TagDescriptor tag in tags)
                {
                    // New controls receive the current IsSingleSelection mode.
                    m_conditionsSelectorControls[i] = new AlarmConditionPropertiesSelectorControl();
                    m_conditionsSelectorControls[i].IsSingleSelection = m_isSingleSelection;
                    m_conditionsSelectorControls[i].SelectTagDescriptor(tag);
                    i++;
                }
            }

            UpdateTabs();
        }

        /// <summary>Selects object tree nodes.</summary>
        /// <param name="nodes">Tree nodes.</param>
        public void SelectObjectTreeNodes(ObjectTreeNode[] nodes)
        {
            Constraints.CheckNotNull(nodes, "nodes");

            if (m_conditionsSelectorControls != null)
            {
                foreach (AlarmConditionPropertiesSelectorControl control in m_conditionsSelectorControls)
                {
                    control.Dispose();
                }
                m_conditionsSelectorControls = null;
            }

            if (nodes != null && nodes.Length >= 1)
            {
                m_conditionsSelectorControls = new AlarmConditionPropertiesSelectorControl[nodes.Length];
                int i = 0;
                foreach (ObjectTreeNode itemTreeNode in nodes)
                {
                    m_conditionsSelectorControls[i] = new AlarmConditionPropertiesSelectorControl();
                    m_conditionsSelectorControls[i].IsSingleSelection = m_isSingleSelection;
                    // The reverse lookups in GetObjectTreeNodes and
                    // GetSelectedProperties(ObjectTreeNode) reach the node through the child's
                    // CombinedConditionOwner and its Owner, not through this array of nodes.
                    m_conditionsSelectorControls[i].SelectCombinedProperty(((ITreeNode) itemTreeNode).StoredObject, null);
                    i++;
                }
            }

            UpdateTabs();
        }

        /// <summary>Gets the list of selected attributes of the tag defined by the tagDescriptor.</summary>
        /// <param name="tag">Tag descriptor allowing to search attributes.</param>
        /// <returns>List of selected attributes of the tag defined by the tagDescriptor.</returns>
        public IDictionary<string, IList<string>> GetSelectedProperties(TagDescriptor tag)
        {
            if (m_conditionsSelectorControls != null)
            {
                foreach (AlarmConditionPropertiesSelectorControl control in m_conditionsSelectorControls)
                {
                    // Matches by reference, not by value: a distinct but equal descriptor finds
                    // nothing and gets the empty dictionary, and with duplicate references the
                    // first child in tab order wins.
                    if(ReferenceEquals(tag, control.TagDescriptor))
                        return control.GetSelectedProperties();
                }
            }
            // No children or no match both give a new empty dictionary, never null.
            return new Dictionary<string, IList<string>>(0);
        }

        /// <summary>Gets the list of selected attributes of the tag defined by the itemTreeNode.</summary>
        /// <param name="node">Node the tag descriptor belongs to allowing to search attributes.</param>
        /// <returns>List of selected attributes of the tag defined by the itemTreeNode.</returns>
        public IDictionary<string, IList<string>> GetSelectedProperties(ObjectTreeNode node)
        {
            if (m_conditionsSelectorControls != null)
            {
                foreach (AlarmConditionPropertiesSelectorControl control in m_conditionsSelectorControls)
                {
                    // Same reference match and the same cast requirement as GetObjectTreeNodes; a
                    // child whose owner is not a TaggedObject makes the whole search throw.
                    if(ReferenceEquals(node, ((TaggedObject) control.CombinedConditionOwner).Owner))
                        return control.GetSelectedProperties();
                }
            }
            return new Dictionary<string, IList<string>>(0);
        }


        /// <summary>
        /// Select\deselect all conditions on current tags.
        /// </summary>
        /// <param name="isSelect"> Flag of select\unselect. </param>
        public void SelectAllConditions(bool isSelect)
        {
            // Does nothing when no tab is selected or the selected page holds no child, for
            // example after loading an empty array.
            if (SelectedTab != null && SelectedTab.Controls.Count > 0)
            {
                // Relies on the selected page's TabIndex equalling its position in
                // m_conditionsSelectorControls; pages are added in array order by UpdateTabs, so
                // the second page (TabIndex 1) maps to element 1.
                AlarmConditionPropertiesSelectorControl control = m_conditionsSelectorControls[SelectedTab.TabIndex];
                control.SelectAll(isSelect);

                SelectedTab.Focus();
            }
        }

        /// <summary>
        /// Selection conditions across the mask.
        /// </summary>
        /// <param name="isSelect"> Flag of select\unselect. </param>
        /// <param name="maskString"> Mask. </param>
        public void SelectByMaskConditions(bool isSelect, string maskString)
        {
            if (SelectedTab != null && SelectedTab.Controls.Count > 0)
            {
                // Same TabIndex-to-array mapping as SelectAllConditions; the mask string is passed
                // unchanged to the child, which applies it.
                AlarmConditionPropertiesSelectorControl control = m_conditionsSelectorControls[SelectedTab.TabIndex];
                control.SelectByMask(isSelect, maskString);

                SelectedTab.Focus();
            }
        }

        #endregion

        #region Implementation

        private void UpdateTabs()
        {
            // Layout is suspended while all pages are removed and re-added, and
            // ResumeLayout(false) does not force an immediate layout pass afterwards.
            SuspendLayout();

            RemoveAll();

            if (m_conditionsSelectorControls != null)
            {
                int i = 0;
                // Pages are collected first and added in one AddRange call, which keeps tab order
                // equal to array order, the order that the TabIndex lookups and the getters depend
                // on.
                TabPage[] pages = new TabPage[m_conditionsSelectorControls.Length];
                foreach (AlarmConditionPropertiesSelectorControl control in m_conditionsSelectorControls)
                {
                    TabPage page = new TabPage
                                       {
                                           Name = GetName(control),
                                           Text = GetName(control),
                                           ToolTipText = GetFullName(control),
                                           Visible = true,
                                           Dock = DockStyle.Fill
                                       };

                    // Fill docking makes the child resize with its page, just as the page fills
                    // this tab control.
                    control.Dock = DockStyle.Fill;
                    page.Controls.Add(control);
                    pages[i] = page;
                    i++;
                }
                TabPages.AddRange(pages);
            }

            ResumeLayout(false);
        }

        #region Event

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Each page added to this control raises OnControlAdded, so while LongProcessUI
            // reports that it is running and visible, DoStep is called once per added page.
            if (LongProcessUI.IsRunAndVisible)
                LongProcessUI.DoStep();
        }

        #endregion Event

        #region Utilities

        /// <summary>
        /// Prefers the child's tag descriptor name, falls back to the owner's name when the owner
        /// implements INamed, and otherwise gives an empty string; UpdateTabs uses the result for
        /// both the page Name and the page Text.
        /// </summary>
        private static string GetName(AlarmConditionPropertiesSelectorControl control)
        {
            if (control.TagDescriptor != null)
                return control.TagDescriptor.Name;
            INamed name = control.CombinedConditionOwner as INamed;
            if (name != null)
                return name.Name;
            return string.Empty;
        }

        /// <summary>
        /// Same fallback order as GetName, but returns FullName; it supplies each page's tooltip,
        /// so a short tab label can still show the complete path on hover.
        /// </summary>
        private static string GetFullName(AlarmConditionPropertiesSelectorControl control)
        {
            if (control.TagDescriptor != null)
                return control.TagDescriptor.FullName;
            INamed name = control.CombinedConditionOwner as INamed;
            if (name != null)
                return name.FullName;
            return string.Empty;
        }


        #endregion Utilities

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        { 
            this.SuspendLayout();

            this.Name = "AttributeSelectorControl";
            this.Size = new System.Drawing.Size(240, 264);

            this.ResumeLayout(false);
        }
        #endregion
    }
}
