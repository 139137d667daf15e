/*
 * Hosts a two-pane picker for alarm conditions and their properties. The left list shows either
 * the alarm conditions of a TagDescriptor or one combined-condition row for a registered combined
 * owner, and the right pane is a ConditionPropertiesControl listing property names of
 * AlarmCondition. In single-selection mode one condition and one property are chosen. Otherwise
 * the list shows checkboxes, and m_selectedPropertiesToConditions maps each condition name to its
 * chosen properties. Two guard flags stop the list-view handlers from reacting to changes the
 * control makes itself, and each real change raises SelectedElementsChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;

namespace Ralvatix.ObjectModel.Binding.Design
{
    public class AlarmConditionPropertiesSelectorControl : System.Windows.Forms.UserControl
    {
        #region Поля
        private ColumnHeader m_commentColumn;
        private ListView m_conditionsListView;
        private ColumnHeader m_enableColumn;
        private SplitContainer m_splitContainer;
        private ColumnHeader m_nameColumn;
        /// <summary>
        /// Set while SelectedPropertiesChanged updates an item's Checked state, so
        /// m_conditionsListView_ItemChecked does not replace the user's property choice with the
        /// full list or an empty one.
        /// </summary>
        private bool m_isConditionsManualChecked = false;
        /// <summary>
        /// Set while SetSelectedCondition selects a row, so
        /// m_conditionsListView_SelectedIndexChanged does not re-enter and reset the properties
        /// pane.
        /// </summary>
        private bool m_isConditionManualSelect = false;
        /// <summary>
        /// Lazily filled cache of AlarmCondition property names; see GetFullPropertiesList.
        /// </summary>
        private IList<string> m_fullPropertiesList;
        private bool m_isSingleSelection;
        /// <summary>
        /// Condition name (the list item's Tag) to selected property names, used only in
        /// multi-selection mode; null until a multi-selection call fills it.
        /// </summary>
        private IDictionary<string, IList<string>> m_selectedPropertiesToConditions;
        private ConditionPropertiesControl m_propertiesList;
        /// <summary>
        /// Either a TagDescriptor or a combined-condition owner; FillConditionsList picks the rows
        /// to show from its runtime type.
        /// </summary>
        private object m_conditionOwner;
        #endregion
        /// <summary>
        /// Событие изменения набора выделенных элементов списка.
        /// </summary>
        public event EventHandler SelectedElementsChanged;

        public AlarmConditionPropertiesSelectorControl()
        {
            InitializeComponent();
            // m_isSingleSelection starts false, so this overrides the designer's IsSingleSelection
            // = true on the properties pane and starts in checkbox mode.
            m_conditionsListView.CheckBoxes = !m_isSingleSelection;
            m_propertiesList.IsSingleSelection = m_isSingleSelection;
            m_propertiesList.SelectedElementChanged += SelectedPropertiesChanged;
        }

        public TagDescriptor TagDescriptor
        {
            // Null when the owner is a combined-condition object rather than a tag.
            get { return m_conditionOwner as TagDescriptor; }
        }

        public ListView ConditionsListView
        {
            get
            {
                return m_conditionsListView;
            }
        }

        /// <summary>
        /// Возможность выбора только одного свойства
        /// </summary>
        public bool IsSingleSelection
        {
            get
            {
                return m_isSingleSelection;
            }
            set
            {
                if (value == m_isSingleSelection)
                {
                    return;
                }
                m_isSingleSelection = value;
                if (m_isSingleSelection)
                {
                    // On entering single mode, the first checked row becomes the selected one, so
                    // the user keeps seeing one of the conditions they had chosen.
                    foreach (ListViewItem lvItem in m_conditionsListView.Items)
                    {
                        if (lvItem.Checked)
                        {
                            lvItem.Selected = true;
                            break;
                        }
                    }
                    m_conditionsListView.CheckBoxes = false;
                    m_propertiesList.IsSingleSelection = true;
                }
                else
                {
                    m_conditionsListView.CheckBoxes = true;
                    m_propertiesList.IsSingleSelection = false;
                    // The map is needed before any row is checked. For a tag owner this gives
                    // every condition an empty list; for a combined owner the empty dictionary
                    // itself is adopted.
                    if (m_selectedPropertiesToConditions == null)
                    {
                        FillSelectedPropertiesMap(new Dictionary<string, IList<string>>());
                    }
                    // The selected row is checked without the guard flag, so the ItemChecked
                    // handler gives that condition the full property list.
                    foreach (ListViewItem lvItem in m_conditionsListView.Items)
                    {
                        if (lvItem.Selected)
                        {
                            lvItem.Checked = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Сигнальное состояние
        /// </summary>
        public object CombinedConditionOwner
        {
            get
            {
                return m_conditionOwner;
            }
        }

        public string GetSelectedProperty()
        {
            return m_propertiesList.SelectedProperties.Length > 0 ? m_propertiesList.SelectedProperties[0] : null;
        }

        public string GetSelectedCondition()
        {
            return m_conditionsListView.SelectedItems.Count > 0 ? (string)m_conditionsListView.SelectedItems[0].Tag : null;
        }

        /// <summary>
        /// Выделить обобщенное сигнальное состояние
        /// </summary>
        /// <param name="ownerObject"> объект зависимости</param>
        /// <param name="property"> выделяемое свойство</param>
        public void SelectCombinedProperty(object ownerObject, string property)
        {
            if (ownerObject != null)
            {
                // An owner whose type matches none of CombinedConditionLocator's registered types
                // is replaced by null, leaving an empty list. A null ownerObject leaves the
                // previous owner in place.
                var objType = ownerObject.GetType();
                m_conditionOwner = Array.Exists(CombinedConditionLocator.GetRegisterTypes(), type => type.IsAssignableFrom(objType)) ? ownerObject : null;
            }

            if (m_isSingleSelection)
            {
                SelectPropertyInternal(m_conditionOwner, Strings.CombinedCondition, property);
            }
            else
            {
                SelectPropertiesInternal(m_conditionOwner, GetConditionsToPropertyMap(Strings.CombinedCondition, property));
            }
        }

        public void SelectProperty(TagDescriptor tag, string condition, string property)
        {
            if (m_isSingleSelection)
            {
                SelectPropertyInternal(tag, condition, property);
            }
            else
            {
                SelectPropertiesInternal(tag, GetConditionsToPropertyMap(condition, property));
            }
        }

        public void SelectTagDescriptor(TagDescriptor tag)
        {
            // With a null condition, single mode clears the properties pane and multi mode passes
            // an empty map, so only the tag's conditions are listed and none is selected.
            SelectProperty(tag, null, null);
        }

        /// <summary>
        /// Получить выделенные свойства. Информация о выделении может быть не полная
        /// </summary>
        public IDictionary<string, IList<string>> GetSelectedProperties()
        {
            // Returns the live map, not a copy, so later user edits show up in it. It is null if
            // no multi-selection has been made yet.
            return m_selectedPropertiesToConditions;
        }

        public bool SelectAll(bool status)
        {
            // Selecting everything makes no sense with one allowed choice, so it is refused with
            // false; deselecting is still allowed.
            if (IsSingleSelection & status)
            {
                return false;
            }
            foreach (ListViewItem item in m_conditionsListView.Items)
            {
                // Each change of Checked goes through the ItemChecked handler, which fills the
                // condition with all properties or clears its list.
                item.Checked = status;
                item.Selected = status;
            }
            // Keeps a row selected so the properties pane always has a condition to show.
            if (m_conditionsListView.SelectedItems.Count == 0 && m_conditionsListView.Items.Count > 0)
            {
                m_conditionsListView.Items[0].Selected = true;
            }
            return true;
        }

        public bool SelectByMask(bool status, string maskString)
        {
            if (IsSingleSelection & status)
                return false;
            // Checked only after the mode test, so in single mode with status true an empty mask
            // still returns false instead of throwing.
            Constraints.CheckNotNullOrEmpty(maskString, "maskString");
            foreach (ListViewItem item in m_conditionsListView.Items)
            {
                // The wildcard mask is matched against the condition name shown in the row.
                if (RegexUtilities.IsMatchWildCard(maskString, item.Text, RegexOptions.None))
                {
                    item.Checked = status;
                    item.Selected = status;
                }
            }
            if (m_conditionsListView.SelectedItems.Count == 0 && m_conditionsListView.Items.Count > 0)
            {
                m_conditionsListView.Items[0].Selected = true;
            }
            return true;
        }

        public void DisablePropertiesListControl()
        {
            m_propertiesList.Enabled = false;
        }

        #region Реализация
        private void SelectPropertyInternal(object owner, string condition, string property)
        {
            m_conditionOwner = owner;
            m_conditionsListView.BeginUpdate();
            try
            {
                FillConditionsList();
                if (SetSelectedCondition(condition))
                {
                    // Only runs when the condition exists in the refilled list; an unknown
                    // condition leaves the properties pane as Clear left it.
                    m_propertiesList.SelectedProperties = new[] { property };
                }
            }
            finally
            {
                m_conditionsListView.EndUpdate();
            }
        }

        private void SelectPropertiesInternal(object owner, IDictionary<string, IList<string>> selectedPropertiesToConditions)
        {
            // The owner must be set before FillSelectedPropertiesMap, which decides between tag
            // and combined handling from TagDescriptor.
            m_conditionOwner = owner;
            Constraints.CheckNotNull(selectedPropertiesToConditions, "selectedPropertiesToConditions");
            FillSelectedPropertiesMap(selectedPropertiesToConditions);
            m_conditionsListView.BeginUpdate();
            try
            {
                FillConditionsList();
                var selectedCondition = new List<string>(selectedPropertiesToConditions.Keys);
                if (selectedCondition.Count > 0)
                {
                    // Only the first key of the caller's dictionary is selected and shown; the
                    // other entries live only in the map and are displayed when their row is
                    // picked.
                    if (SetSelectedCondition(selectedCondition[0]))
                    {
                        // A copy is handed to the pane, so its later changes do not write into the
                        // stored list directly.
                        m_propertiesList.SelectedProperties = new List<string>(selectedPropertiesToConditions[selectedCondition[0]]).ToArray();
                    }
                }
            }
            finally
            {
                m_conditionsListView.EndUpdate();
            }
        }

        private void FillConditionsList()
        {
            Clear();
            // A tag owner takes precedence; with no owner the list stays empty.
            if (TagDescriptor != null)
            {
                FillConditionsListForTag(TagDescriptor);
                return;
            }
            if (CombinedConditionOwner != null)
            {
                FillConditionsListForCombinedOwner();
            }
        }

        private void Clear()
        {
            m_conditionsListView.Items.Clear();
            m_propertiesList.Clear();
        }

        private void FillConditionsListForCombinedOwner()
        {
            string comneCondition = Strings.CombinedCondition;
            // The combined row uses the same string as name, comment and Tag, and always shows the
            // condition as enabled.
            var item = m_conditionsListView.Items.Add(comneCondition);
            item.Tag = comneCondition;
            item.SubItems.Add(comneCondition);
            item.SubItems.Add(Strings.Yes);
        }

        private void FillConditionsListForTag(TagDescriptor descriptor)
        {
            if (descriptor.AlarmConditionTypes.Count < 1)
                return;
            foreach (AlarmConditionType condition in descriptor.AlarmConditionTypes)
            {
                // The condition name is both the row text and the Tag that every lookup in this
                // control uses as key.
                var item = m_conditionsListView.Items.Add(condition.Name);
                item.Tag = condition.Name;
                item.SubItems.Add(condition.Comment);
                item.SubItems.Add(condition.Enabled ? Strings.Yes : Strings.No);
            }
        }

        private void FillSelectedPropertiesMap(IDictionary<string, IList<string>> selectedPropertiesToConditions)
        {
            m_selectedPropertiesToConditions = new Dictionary<string, IList<string>>();
            // For a tag, every condition gets an entry, and names in the argument that are not
            // conditions of the tag are dropped. For conditions Hi and Lo and input {Hi: [Value]},
            // the map becomes {Hi: [Value], Lo: []}, with Hi holding the same list object as the
            // input.
            if (TagDescriptor != null)
            {
                foreach (AlarmConditionType condition in TagDescriptor.AlarmConditionTypes)
                {
                    IList<string> selectedProperties;
                    if (!selectedPropertiesToConditions.TryGetValue(condition.Name, out selectedProperties))
                    {
                        selectedProperties = new List<string>();
                    }
                    m_selectedPropertiesToConditions[condition.Name] = selectedProperties;
                }
            }
            else
            {
                // A combined owner has only one row, so at most one entry is accepted, and the
                // caller's dictionary is stored as is.
                if (selectedPropertiesToConditions.Count > 1)
                {
                    throw new ArgumentException("Обобщенных сигнальных состояний не может быть больше 1");
                }
                m_selectedPropertiesToConditions = selectedPropertiesToConditions;
            }
        }

        private bool SetSelectedCondition(string condition)
        {
            // A null condition clears the properties pane and reports failure, so callers skip
            // setting properties.
            if (condition == null)
            {
                m_propertiesList.Clear();
                return false;
            }
            foreach (ListViewItem item in m_conditionsListView.Items)
            {
                if ((string)item.Tag == condition)
                {
                    // The flag wraps the Selected change so SelectedIndexChanged ignores it;
                    // SelectedElementsChanged is raised here instead.
                    m_isConditionManualSelect = true;
                    item.Selected = true;
                    OnSelectedElementChanged();
                    m_isConditionManualSelect = false;
                    return true;
                }
            }
            return false;
        }

        private void OnSelectedElementChanged()
        {
            var eventMethod = SelectedElementsChanged;
            if (eventMethod != null)
            {
                eventMethod(this, EventArgs.Empty);
            }
        }

        private IList<string> GetFullPropertiesList()
        {
            if (m_fullPropertiesList == null)
            {
                // Type.GetProperties() lists the public properties, and the names are cached on
                // first use.
                var conditionProperties = typeof(AlarmCondition).GetProperties();
                m_fullPropertiesList = new List<string>(conditionProperties.Length);
                foreach (var conditionProperty in conditionProperties)
                {
                    m_fullPropertiesList.Add(conditionProperty.Name);
                }
            }
            // The map entry this becomes is later cleared in place by the ItemChecked handler, so
            // the cached list is passed through ArrayUtilities.DeepClone before being handed out.
            return ArrayUtilities.DeepClone<string>(m_fullPropertiesList);
        }

        private static Dictionary<string, IList<string>> GetConditionsToPropertyMap(string condition, string property)
        {
            var dictionary = new Dictionary<string, IList<string>>();
            // Null or empty condition gives an empty map. ("Hi", null) gives {Hi: []}, and ("Hi",
            // "Value") gives {Hi: [Value]}.
            if (!string.IsNullOrEmpty(condition))
            {
                dictionary[condition] = new List<string>();
                if (!string.IsNullOrEmpty(property))
                {
                    dictionary[condition].Add(property);
                }
            }
            return dictionary;
        }
        #endregion

        #region Обработчики событий
        private void SelectedPropertiesChanged(object sender, EventArgs e)
        {
            if (m_isSingleSelection)
            {
                OnSelectedElementChanged();
            }
            else
            {
                // Multi mode assumes a row is selected and the map exists. The pane's selection
                // replaces the condition's entry, and the row is checked exactly when at least one
                // property is chosen.
                string[] properties = m_propertiesList.SelectedProperties;
                string condition = (string)m_conditionsListView.SelectedItems[0].Tag;
                m_selectedPropertiesToConditions[condition] = new List<string>(properties);
                // The guard stops ItemChecked from overwriting the list just stored with all
                // properties or clearing it.
                m_isConditionsManualChecked = true;
                m_conditionsListView.SelectedItems[0].Checked = properties.Length > 0;
                m_isConditionsManualChecked = false;
                OnSelectedElementChanged();
            }
        }

        private void m_conditionsListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (m_isConditionsManualChecked)
            {
                return;
            }

            var condition = (string)e.Item.Tag;
            if (e.Item.Checked)
            {
                // Checking a row by hand selects every property of the condition, and unchecking
                // empties its list in place.
                m_selectedPropertiesToConditions[condition] = GetFullPropertiesList();
            }
            else
            {
                m_selectedPropertiesToConditions[condition].Clear();
            }

            if (e.Item.Selected)
            {
                // For the selected row, SetSelectedCondition raises SelectedElementsChanged and
                // the pane is refreshed here. Any other row is selected instead, so
                // SelectedIndexChanged refreshes the pane.
                if (SetSelectedCondition(condition))
                {
                    m_propertiesList.SelectedProperties = new List<string>(m_selectedPropertiesToConditions[condition]).ToArray();
                }
            }
            else
            {
                e.Item.Selected = true;
            }
        }

        private void m_conditionsListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_isConditionManualSelect)
            {
                return;
            }

            if (m_conditionsListView.SelectedItems.Count > 0)
            {
                var condition = (string)m_conditionsListView.SelectedItems[0].Tag;
                if (SetSelectedCondition(condition))
                {
                    // Single mode drops any previous property choice when the condition changes;
                    // multi mode shows a copy of the stored choice.
                    m_propertiesList.SelectedProperties = IsSingleSelection
                        ? m_propertiesList.SelectedProperties = null
                        : new List<string>(m_selectedPropertiesToConditions[condition]).ToArray();
                }
            }
            else
            {
                m_propertiesList.Clear();
            }
            // Raised even when no row is selected; after a successful SetSelectedCondition this is
            // the second raise for the same change.
            OnSelectedElementChanged();
        }

        private void m_conditionsListView_Click(object sender, EventArgs e)
        {
            // Clicking the already selected row raises no SelectedIndexChanged, so the handler is
            // called directly to rebuild the pane.
            m_propertiesList.Clear();
            m_conditionsListView_SelectedIndexChanged(sender, e);
        }
        #endregion

        #region Конструктор
        /// <summary>
        /// Builds the designer layout: the conditions list on the left half of a split container
        /// and the properties pane on the right. The list uses Details view with name, comment and
        /// enabled columns, single row selection and a selection that stays visible when focus
        /// leaves. The three list-view handlers are wired here, and the constructor then adjusts
        /// checkbox and selection mode.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmConditionPropertiesSelectorControl));
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_conditionsListView = new System.Windows.Forms.ListView();
            this.m_nameColumn = new System.Windows.Forms.ColumnHeader();
            this.m_commentColumn = new System.Windows.Forms.ColumnHeader();
            this.m_enableColumn = new System.Windows.Forms.ColumnHeader();
            this.m_propertiesList = new ConditionPropertiesControl();
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_splitContainer
            // 
            resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
            this.m_splitContainer.Name = "m_splitContainer";
            // 
            // m_splitContainer.Panel1
            // 
            this.m_splitContainer.Panel1.Controls.Add(this.m_conditionsListView);
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.Controls.Add(this.m_propertiesList);
            // 
            // m_conditionsListView
            // 
            this.m_conditionsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_nameColumn,
            this.m_commentColumn,
            this.m_enableColumn});
            resources.ApplyResources(this.m_conditionsListView, "m_conditionsListView");
            this.m_conditionsListView.FullRowSelect = true;
            this.m_conditionsListView.GridLines = true;
            this.m_conditionsListView.HideSelection = false;
            this.m_conditionsListView.MultiSelect = false;
            this.m_conditionsListView.Name = "m_conditionsListView";
            this.m_conditionsListView.UseCompatibleStateImageBehavior = false;
            this.m_conditionsListView.View = System.Windows.Forms.View.Details;
            this.m_conditionsListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.m_conditionsListView_ItemChecked);
            this.m_conditionsListView.SelectedIndexChanged += new System.EventHandler(this.m_conditionsListView_SelectedIndexChanged);
            this.m_conditionsListView.Click += new System.EventHandler(this.m_conditionsListView_Click);
            // 
            // m_nameColumn
            // 
            resources.ApplyResources(this.m_nameColumn, "m_nameColumn");
            // 
            // m_commentColumn
            // 
            resources.ApplyResources(this.m_commentColumn, "m_commentColumn");
            // 
            // m_enableColumn
            // 
            resources.ApplyResources(this.m_enableColumn, "m_enableColumn");
            // 
            // m_propertiesList
            // 
            resources.ApplyResources(this.m_propertiesList, "m_propertiesList");
            this.m_propertiesList.IsSingleSelection = true;
            this.m_propertiesList.Name = "m_propertiesList";
            this.m_propertiesList.SelectedProperties = new string[0];
            // 
            // AlarmConditionPropertiesSelectorControl
            // 
            this.Controls.Add(this.m_splitContainer);
            this.Name = "AlarmConditionPropertiesSelectorControl";
            resources.ApplyResources(this, "$this");
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel2.ResumeLayout(false);
            this.m_splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
