/*
 * Shows the public properties of AlarmCondition that carry an LDisplayNameAttribute in a ListView,
 * and exchanges their property names (not their display names) through SelectedProperties. In
 * single mode the choice is the selected row; in multi mode it is the set of checked items. The
 * list is filled on the first assignment of SelectedProperties, not at construction. While that
 * setter applies a value, m_isFairEvent is false, so SelectedElementChanged is not raised for
 * changes the code makes itself. Switching IsSingleSelection carries the first checked or selected
 * item over to the other mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.Binding.Design
{
    #region ConditionPropertiesControl
    internal sealed partial class ConditionPropertiesControl : UserControl
    {
        public event EventHandler SelectedElementChanged;

        /// <summary>
        /// Starts false, so the constructor's assignment of true is a real change and runs the
        /// setter.
        /// </summary>
        private bool m_isSingleSelection;
        /// <summary>
        /// Gate read by OnSelectedElementChanged; false only inside the SelectedProperties setter.
        /// </summary>
        private bool m_isFairEvent;

        public ConditionPropertiesControl()
        {
            InitializeComponent();

            m_isFairEvent = true;
            // Because the field starts false, this runs the setter, which hides the checkboxes;
            // the list is still empty at this point.
            IsSingleSelection = true;
        }

        /// <summary>
        /// —писок выбранных свойств
        /// </summary>
        public string[] SelectedProperties
        {
            get
            {
                // Gives an array of zero or one name in single mode, or one name per checked item
                // in multi mode.
                return IsSingleSelection ? GetSelectedProperty() : GetSelectedProperties();
            }

            set
            {
                // Selecting and checking items below raises ItemChecked and SelectedIndexChanged;
                // this flag keeps those from reaching subscribers.
                m_isFairEvent = false;

                // The list is filled here, on first use, so a value can be applied right after
                // Clear or construction.
                if (m_lvProperties.Items.Count == 0)
                    FillPropertiesListView();

                // A null or empty value clears both checks and selection, whatever the mode.
                if (value == null || value.Length < 1)
                    ResetSelectedProperties();
                else if (IsSingleSelection)
                    SelectProperty(value);
                else
                    SelectProperties(value);

                m_isFairEvent = true;
            }
        }

        /// <summary>
        /// ≈сли истина, то только один элемент может быть выбран ит.д. false - множество
        /// </summary>
        public bool IsSingleSelection
        {
            get { return m_isSingleSelection; }
            // Switching to single mode selects the first checked item in list order. Switching to
            // multi mode checks the first selected item.
            set
            {
                if (value == m_isSingleSelection)
                    return;

                m_isSingleSelection = value;
                if (m_isSingleSelection)
                {
                    foreach (ListViewItem lvItem in m_lvProperties.Items)
                    {
                        if (lvItem.Checked)
                        {
                            lvItem.Selected = true;
                            break;
                        }
                    }

                    m_lvProperties.CheckBoxes = false;
                }
                else
                {
                    // Checkboxes are shown before the item is checked; in the other branch they
                    // are hidden only after the checked item has been found.
                    m_lvProperties.CheckBoxes = true;

                    foreach (ListViewItem lvItem in m_lvProperties.Items)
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
        /// ”дал¤ет все элементы из списка
        /// </summary>
        public void Clear()
        {
            // After this, the next assignment of SelectedProperties refills the list from
            // AlarmCondition.
            m_lvProperties.Items.Clear();
        }

        /// <summary>
        /// Both list events go through OnSelectedElementChanged, so subscribers get one kind of
        /// event in either mode.
        /// </summary>
        private void m_lvProperties_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnSelectedElementChanged();
        }

        private void m_lvProperties_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            OnSelectedElementChanged();
        }

        /// <summary>
        /// —нимает выделение с выбранных свойств.
        /// </summary>
        private void ResetSelectedProperties()
        {
            // Clears both states, so it resets either mode.
            foreach (ListViewItem lvItem in m_lvProperties.Items)
            {
                if (lvItem.Checked)
                    lvItem.Checked = false;

                if (lvItem.Selected)
                    lvItem.Selected = false;
            }
        }

        /// <summary>
        /// Matching items are checked and all other items are unchecked, so the result is exactly
        /// the given names.
        /// </summary>
        private void SelectProperties(string[] properties)
        {
            foreach (ListViewItem lvItem in m_lvProperties.Items)
            {
                string selectedProperty = (string)lvItem.Tag;
                // Names that match no item are ignored. For example, tags {A, B, C} with input {B,
                // X} leave only B checked.
                lvItem.Checked = Array.Exists(properties, delegate(string property)
                {
                    return selectedProperty == property;
                });
            }
        }

        /// <summary>
        /// Only the first name is used; the caller makes sure the array has at least one element.
        /// If no tag matches, the current selection is left as it is.
        /// </summary>
        private void SelectProperty(string[] properties)
        {
            foreach (ListViewItem lvItem in m_lvProperties.Items)
            {
                if (properties[0] == (string)lvItem.Tag)
                {
                    lvItem.Selected = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Tags are returned in the order of CheckedItems; with nothing checked the result is an
        /// empty array.
        /// </summary>
        private string[] GetSelectedProperties()
        {
            if (m_lvProperties.CheckedItems == null)
                return new string[0];

            List<string> props = new List<string>(m_lvProperties.CheckedItems.Count);
            foreach (ListViewItem item in m_lvProperties.CheckedItems)
                props.Add((string)item.Tag);

            return props.ToArray();
        }

        private string[] GetSelectedProperty()
        {
            return m_lvProperties.SelectedItems == null || m_lvProperties.SelectedItems.Count < 1 ? 
                new string[0] : new string[1] { (string)m_lvProperties.SelectedItems[0].Tag };
        }

        /// <summary>
        /// The delegate is copied to a local first, so a handler removed between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        private void OnSelectedElementChanged()
        {
            if (!m_isFairEvent)
                return;

            EventHandler sender = SelectedElementChanged;
            if (sender != null)
                sender(this, EventArgs.Empty);
        }

        /// <summary>
        /// The item text is the localized display name and the Tag is the property name;
        /// SelectedProperties reads and matches Tags only.
        /// </summary>
        private void FillPropertiesListView()
        {
            m_lvProperties.SuspendLayout();
            try
            {
                Type type = typeof(AlarmCondition);
                PropertyInfo[] properties = type.GetProperties();
                // When both properties have a SortIndexAttribute, they are ordered by Index (2
                // comes after 1). When either one lacks it, they are compared by name with an
                // ordinal comparison.
                Array.Sort(properties,
                    delegate(PropertyInfo property1, PropertyInfo property2)
                    {
                        object[] atr1 = property1.GetCustomAttributes(typeof(SortIndexAttribute), true);
                        object[] atr2 = property2.GetCustomAttributes(typeof(SortIndexAttribute), true);

                        if (atr1.Length == 0 || atr2.Length == 0)
                            return String.Compare(property1.Name, property2.Name, StringComparison.Ordinal);

                        return ((SortIndexAttribute)atr1[0]).Index.CompareTo(((SortIndexAttribute)atr2[0]).Index);
                    });
                foreach (PropertyInfo property in properties)
                {
                    // Inherited display-name attributes are not considered here, unlike the sort
                    // step, which passes true.
                    object[] annotations = property.GetCustomAttributes(typeof(LDisplayNameAttribute), false);
                    if (annotations.Length == 0)
                        continue;
                    string propertyName = ((LDisplayNameAttribute)annotations[0]).DisplayName;
                    ListViewItem item = m_lvProperties.Items.Add(propertyName);
                    item.Tag = property.Name;
                }
            }
            finally
            {
                m_lvProperties.ResumeLayout();
            }
        }
    }
    #endregion
}
