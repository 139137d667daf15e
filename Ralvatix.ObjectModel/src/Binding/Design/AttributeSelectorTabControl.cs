/*
 * Shows one tab per tag descriptor, each hosting an AttributeSelectorControl that lists that tag's
 * attributes, and lets callers read back the bound tags and the selected attribute names.
 * SelectTagDescriptors builds the array of selector controls, and UpdateTabs wraps each control in
 * a TabPage. The other methods iterate that array, so it is the shared state. When single
 * selection is on, a change in a tab's list clears the selection on the other tabs. When
 * apply-to-all is on, select-all, mask and click selections on the current tab are repeated on
 * every tab, posted with BeginInvoke so they run after the current message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Binding.Design
{
    /// <summary>Вкладки для выбора атрибутов</summary>
    public class AttributeSelectorTabControl : TabControl
    {
        /// <summary>
        /// Holds one selector per tag passed to SelectTagDescriptors, in the same order. It is null
        /// before the first call and again after a call with an empty array.
        /// </summary>
        private AttributeSelectorControl[] m_attributeSelectorControls;
        /// <summary>
        /// Mirrored onto every selector control, both existing ones and those created later.
        /// </summary>
        private bool m_isSingleSelection;
        /// <summary>
        /// When true, the selection actions on the current tab are repeated on all other tabs.
        /// </summary>
        private bool m_isApplySelectionToAllTabs;
   
        public AttributeSelectorTabControl() 
        {
            InitializeComponent();
        }

        /// <summary> Применить выбор для вкладок</summary>
        public bool IsApplySelectionToAlllTabs 
        {
            get { return m_isApplySelectionToAllTabs; }
            set { m_isApplySelectionToAllTabs = value; }
        }
        
        /// <summary>
        /// Единичный ли выбор свойств. true - выбранным может быть только одно свойство на вкладе. 
        /// При выборе на всех вкладках автоматически снимается выбор.
        /// </summary>
        public bool IsSingleSelection 
        {
            get { return m_isSingleSelection; }
            set
            {
                // Acts only on a real change, so setting the same value does not touch every
                // control.
                if (value != m_isSingleSelection)
                {
                    m_isSingleSelection = value;
                    // Controls created later do not get this value from here; SelectTagDescriptors
                    // sets it on new controls.
                    if (m_attributeSelectorControls != null)
                    {
                        foreach (AttributeSelectorControl control in m_attributeSelectorControls)
                        {
                            control.IsSingleSelection = value;
                        }
                    }
                }
            }
        }

        /// <summary>Дескрипторы тегов, выбранные для показа атрибутов</summary>
        public TagDescriptor[] GetTagDescriptors()
        {
            // The array is sized to the control count, and controls whose bound object is not a
            // TagDescriptor are skipped. Such slots stay null at the end, for example 3 controls
            // with 1 non-tag give [t1, t2, null].
            TagDescriptor[] tagDescriptors = new TagDescriptor[m_attributeSelectorControls.Length];
            int index = 0;
            foreach (AttributeSelectorControl control in m_attributeSelectorControls)
            {
                TagDescriptor tagDescriptor = control.ProjectItemBoundObject as TagDescriptor;
                if (tagDescriptor != null)
                {
                    tagDescriptors[index] = tagDescriptor;
                    index++;
                }
            }
            return tagDescriptors;
        }

        /// <summary> Выделить теги для показа атрибутов </summary>
        /// <param name="tags"> Теги</param>
        public void SelectTagDescriptors(TagDescriptor[] tags) 
        {
            // Precondition: a null array is rejected here, before any existing controls are
            // touched.
            Constraints.CheckNotNull(tags, "tags");

            // Old controls are unhooked and disposed before new ones are built, so handlers on the
            // previous lists stop firing.
            if (m_attributeSelectorControls != null)
            {
                foreach (AttributeSelectorControl attributeSelectorControl in m_attributeSelectorControls)
                {
                    attributeSelectorControl.AttributeListView.SelectedIndexChanged -= OnAttributeListViewSelectedIndexChanged;
                    attributeSelectorControl.Dispose();
                }
                m_attributeSelectorControls = null;
            }

            // An empty array leaves the field null, so UpdateTabs shows no pages.
            if (tags != null && tags.Length >= 1)
            {
                m_attributeSelectorControls = new AttributeSelectorControl[tags.Length];
                int index = 0;
                foreach (TagDescriptor tagDescriptor in tags)
                {
                    m_attributeSelectorControls[index] = new AttributeSelectorControl();
                    // New controls take the current flag here, because the IsSingleSelection
                    // setter only updates controls that already exist.
                    m_attributeSelectorControls[index].IsSingleSelection = m_isSingleSelection;
                    List<AttributeSelectorControl.AttributeInfo> attributeInfoList = new List<AttributeSelectorControl.AttributeInfo>();

                    foreach (AttributeDescriptor attribute in tagDescriptor.AttributeDescriptors)
                    {
                        // Each attribute is listed by its Name, its UserName and the string form
                        // of its value type.
                        attributeInfoList.Add(new AttributeSelectorControl.AttributeInfo(attribute.Name, attribute.UserName, attribute.ValueType.ToString()));
                    }
                    m_attributeSelectorControls[index].SelectProjectItemBoundObject(tagDescriptor, attributeInfoList);
                    // This handler enforces single selection across tabs when IsSingleSelection is
                    // true.
                    m_attributeSelectorControls[index].AttributeListView.SelectedIndexChanged += OnAttributeListViewSelectedIndexChanged;
                    index++;
                }
             }

            UpdateTabs();
        }

        /// <summary> Получить выбранные атрибуты для тега </summary>
        public string[] GetSelectedAttributes(TagDescriptor tag)
        {
            List<string> attributeNames = new List<string>();
            if (m_attributeSelectorControls != null)
            {
                foreach (AttributeSelectorControl attributeSelectorControl in m_attributeSelectorControls)
                {
                    TagDescriptor attributeTag = attributeSelectorControl.ProjectItemBoundObject as TagDescriptor;
                    // Tags are matched by reference, so an equal but different instance finds
                    // nothing. A tag that is not shown gives an empty array, not null.
                    if (attributeTag != null && ReferenceEquals(tag, attributeTag))
                    {
                        attributeNames.AddRange(attributeSelectorControl.GetSelectedAttributes());
                    }
                }
            }
            return attributeNames.ToArray();
        }

        /// <summary> Выбрать все атрибуты </summary>
        /// <param name="isSelect">Выбирать\не выбирать</param>
        public void SelectAllAttributes(bool isSelect)
        {
            if (SelectedTab != null && SelectedTab.Controls.Count > 0)
            {
                // Runs later through BeginInvoke, so SelectedTab is read when the delegate runs,
                // not when this method is called.
                BeginInvoke((SimpleAction)delegate
                {
                    // The selected page's TabIndex is used as the index into the control array.
                    AttributeSelectorControl selectedControl = m_attributeSelectorControls[SelectedTab.TabIndex];
                    selectedControl.SelectAll(isSelect);
                    if (m_isApplySelectionToAllTabs)
                    {
                        foreach (AttributeSelectorControl control in m_attributeSelectorControls)
                        {
                            // The selected control is skipped because it was already handled
                            // above.
                            if (!ReferenceEquals(control, selectedControl))
                                control.SelectAll(isSelect);
                        }
                    }
                });
            }
        }

        /// <summary> Выбрать по маске атрибуты </summary>
        /// <param name="isSelect"> Выбирать\не выбирать </param>
        /// <param name="maskString"> Маска </param>
        public void SelectByMaskAttributes(bool isSelect, string maskString) 
        {
            if (SelectedTab != null && SelectedTab.Controls.Count > 0)
            {
                BeginInvoke((SimpleAction)delegate
                {
                    AttributeSelectorControl selectedControl = m_attributeSelectorControls[SelectedTab.TabIndex];
                    // Applies the mask to the current tab only; the loop below repeats it on other
                    // tabs if apply-to-all is set.
                    selectedControl.SelectByMask(isSelect, maskString);
                    if (m_isApplySelectionToAllTabs)
                    {
                        foreach (AttributeSelectorControl control in m_attributeSelectorControls)
                        {
                            if (!ReferenceEquals(control, selectedControl))
                                control.SelectByMask(isSelect, maskString);
                        }
                    }
                });
            }
        }

        private void OnAttributeListViewSelectedIndexChanged(object sender, EventArgs e)
        {
            if (IsSingleSelection)
            {
                // Clears every page other than the selected one whose first child is a selector,
                // so the selected tab keeps its selection.
                ICollection controls = TabPages;
                var keys = from tp in controls.OfType<TabPage>()
                           where !ReferenceEquals(SelectedTab, tp) && tp.Controls.Count > 0 && tp.Controls[0] is AttributeSelectorControl
                           select tp;
                var all = from page in keys select page.Controls[0] as AttributeSelectorControl;
                foreach (AttributeSelectorControl attributeSelectorControl in all)
                {
                    attributeSelectorControl.SelectAll(false);
                }
            }
        }

        private void OnListViewClick(object sender, EventArgs e)
        {
            // Deferred with BeginInvoke, so the selection is read after the current click message
            // finishes.
            BeginInvoke((SimpleAction)delegate
            {
                if (m_isApplySelectionToAllTabs)
                {
                    if (SelectedTab != null && SelectedTab.Controls.Count > 0)
                    {
                        // Copies the current tab's selected names to every control, including the
                        // current one.
                        string[] selectedAttributes = ((AttributeSelectorControl)SelectedTab.Controls[0]).GetSelectedAttributes();
                        foreach (AttributeSelectorControl control in m_attributeSelectorControls)
                        {
                            control.SelectAttributes(selectedAttributes);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Rebuilds all pages from the control array. Suspending layout batches the page changes
        /// into one layout pass.
        /// </summary>
        private void UpdateTabs()
        {
            SuspendLayout();
            // Existing pages are removed before the new ones are added, so repeated calls do not
            // stack pages.
            RemoveAll();
            if (m_attributeSelectorControls != null)
            {
                // The page array is sized to the control count and filled in the same order as the
                // controls.
                TabPage[] tabs = new TabPage[m_attributeSelectorControls.Length];
                int index = 0;

                foreach (AttributeSelectorControl tagDataSourceControl in m_attributeSelectorControls)
                {
                    TagDescriptor tagDescriptor = tagDataSourceControl.ProjectItemBoundObject as TagDescriptor;

                    if (tagDescriptor != null)
                    {
                        // The page name and caption come from the tag's Name, and its tooltip from
                        // FullName.
                        TabPage tabPage = new TabPage()
                        {
                            Name = tagDescriptor.Name,
                            Text = tagDescriptor.Name,
                            ToolTipText = tagDescriptor.FullName,
                            Visible = true,
                            Dock = DockStyle.Fill
                        };

                        // Click is hooked here, each time a control is placed on a page, while
                        // SelectedIndexChanged is hooked when the control is created.
                        tagDataSourceControl.AttributeListView.Click += OnListViewClick;
                        tagDataSourceControl.Dock = DockStyle.Fill;
                        tabPage.Controls.Add(tagDataSourceControl);

                        tabs[index] = tabPage;

                        index++;
                    }
                }

                // All pages are added in one AddRange call.
                TabPages.AddRange(tabs);
            }
            // Passing false resumes layout without forcing an immediate layout pass.
            ResumeLayout(false);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // LongProcessUI.DoStep is called on every child control addition, including each
            // TabPage added by UpdateTabs.
            LongProcessUI.DoStep();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AttributeSelectorControl
            // 
            this.Name = "AttributeSelectorControl";
            this.Size = new System.Drawing.Size(240, 264);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
