/*
 * Lets a user pick alarm conditions of one tag and, for each condition, a set of AlarmCondition
 * properties, shown in two grids side by side. The conditions grid is rebuilt from the tag's
 * AlarmConditionTypes on each Select* call. The properties grid is filled once, by reflection,
 * with every public AlarmCondition property. Callers and both grids share one map from condition
 * name to property names: SetSelectedCondition copies the highlighted condition's entry into the
 * properties grid, and the two CellValidated handlers write checkbox edits back into the map. In
 * single-selection mode the checkbox columns are hidden and highlighted rows carry the choice
 * instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.ComponentModel.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.Binding.Design
{
    /// <summary>
    /// Представляет контрол для выбора условий тревоги и свйоств.
    /// </summary>
    public class AlarmConditionPropertiesSelectorControl1 : UserControl
    {
        #region Private fields

        /// <summary>
        /// When true, both checkbox columns are hidden, highlighted rows carry the choice, and
        /// SelectProperties throws.
        /// </summary>
        private bool m_isSingleSelection;
        /// <summary>
        /// Tag whose conditions fill the conditions grid; each Select* method sets it, and null
        /// leaves that grid empty.
        /// </summary>
        private TagDescriptor m_tag;
        private SplitContainer splitContainer1;
        private DataGridView m_dgvConditions;
        private DataGridView m_dgvProperties;
        /// <summary>
        /// Names of all public AlarmCondition properties, built on the first GetFullPropertiesList
        /// call and kept afterwards.
        /// </summary>
        private List<string> m_fullPropertiesList;

        /// <summary>
        /// Словарь выбранных свойств и условий тревоги
        /// </summary>
        private IDictionary<string, IList<string>> m_selectedPropertiesToConditions;

        /// <summary>
        /// Conditions grid columns, added in this order by InitializeComponent; the values passed
        /// to Rows.Add in SelectPropertiesInternal follow the same order: checkbox, name, comment,
        /// enabled.
        /// </summary>
        private DataGridViewCheckBoxColumn m_colSelected;
        private DataGridViewTextBoxColumn m_colName;
        private DataGridViewTextBoxColumn m_colComment;
        private DataGridViewCheckBoxColumn m_colEnable;
        /// <summary>
        /// Properties grid columns: checkbox, then display name, matching the Rows.Add call in
        /// FillPropertiesListView.
        /// </summary>
        private DataGridViewCheckBoxColumn m_colPropertySelected;
        private DataGridViewTextBoxColumn m_colPropertyName;
        #endregion Private fields

        #region Events
        /// <summary>
        /// Raised when the highlighted row changes in either grid; the CellValidated handlers do
        /// not raise it.
        /// </summary>
        public event EventHandler SelectedElementsChanged;
        #endregion Events

        #region Constructors
        public AlarmConditionPropertiesSelectorControl1()
        {
            this.InitializeComponent();
            // The property rows depend only on the AlarmCondition type, so they are filled once
            // here and are not rebuilt when the tag changes.
            this.FillPropertiesListView();
            // установка видимости элементов управления в зависимости от IsSingleSelection
            m_colSelected.Visible = !m_isSingleSelection;
            m_colPropertySelected.Visible = !m_isSingleSelection;
        }
        #endregion Constructors

        #region Public properties

        /// <summary>
        /// Возвращает тэг, выбранный в данный момент в контроле
        /// </summary>
        /// <value>The tag descriptor.</value>
        public TagDescriptor TagDescriptor
        {
            get { return m_tag; }
        }

        /// <summary>
        /// Setting an unchanged value does nothing. A change only toggles the visibility of both
        /// checkbox columns; current rows, highlights and the map stay as they are until the next
        /// Select* call.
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
                    m_colSelected.Visible = false;
                    m_colPropertySelected.Visible = false;
                }
                else
                {
                    m_colSelected.Visible = true;
                    m_colPropertySelected.Visible = true;
                }
            }
        }
        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Returns the highlighted property row's Tag, which holds the reflected property name
        /// rather than the displayed one, or null when no row is highlighted; MultiSelect is off,
        /// so there is at most one such row.
        /// </summary>
        public string GetSelectedProperty()
        {
            if (m_dgvProperties.SelectedRows.Count > 0)
            {
                return (string)m_dgvProperties.SelectedRows[0].Tag;
            }
            return null;
        }

        /// <summary>
        /// Returns the highlighted condition row's Tag, set to the condition type name in
        /// SelectPropertiesInternal, or null.
        /// </summary>
        public string GetSelectedCondition()
        {
            if (m_dgvConditions.SelectedRows.Count > 0)
            {
                return (string)m_dgvConditions.SelectedRows[0].Tag;
            }
            return null;
        }

        /// <summary>
        /// Позволяет выделить свойство в списке.
        /// </summary>
        /// <param name="tag">Тэг, тревога которого будет отображена</param>
        /// <param name="condition">Тревога, свойство которой будет отображено в списке свойств для редактирования</param>
        /// <param name="properties">Имя свойства, которое должно переключиться в список для редактирования</param>
        public void SelectProperty(TagDescriptor tag, string condition, string properties)
        {
            m_tag = tag;
            // A non-empty condition becomes the map's only key, with the given property as its
            // only item or an empty list; for example, condition "A" with property "P" gives {"A":
            // ["P"]}, while an empty condition gives an empty map.
            if(!string.IsNullOrEmpty(condition))
            {
                m_selectedPropertiesToConditions = !string.IsNullOrEmpty(properties) ? 
                    new Dictionary<string, IList<string>> { { condition, new List<string> { properties } } } :
                    new Dictionary<string, IList<string>> { { condition, new List<string>() } };
            }
            else
            {
                m_selectedPropertiesToConditions = new Dictionary<string, IList<string>>();
            }
            this.SelectPropertiesInternal();
        }

        /// <summary>
        /// Предназначен для сброса выбранных свойств.
        /// </summary>
        public void SelectTagDescriptor(TagDescriptor tag)
        {
            m_tag = tag;
            // With an empty map no condition row matches, so SetSelectedCondition gets null and
            // the properties grid keeps its current checkbox values.
            m_selectedPropertiesToConditions = new Dictionary<string, IList<string>>();
            this.SelectPropertiesInternal();
        }

        public void SelectProperties(TagDescriptor tag, IDictionary<string, IList<string>> selectedPropertiesToConditions)
        {
            // The caller's dictionary is stored by reference below, so later checkbox edits in
            // either grid modify that same instance.
            if (m_isSingleSelection)
            {
                throw new ArgumentException("Контрол в режиме выбора одного элемента");
            }
            m_tag = tag;
            m_selectedPropertiesToConditions = selectedPropertiesToConditions;
            this.SelectPropertiesInternal();
        }

        /// <summary>
        /// Rebuilds the conditions grid from m_tag, marks the rows whose type name is a key of the
        /// map, then shows the first such condition's properties. Only condition rows are cleared;
        /// property rows stay.
        /// </summary>
        private void SelectPropertiesInternal()
        {
            m_dgvConditions.Rows.Clear();
            if (m_tag == null)
            {
                return;
            }

            // нужно для того, чтобы вначале прогрузить условия и контролы свойств условий, а уже потом выделять строки
            bool hasAlreadySelect = false;
            // Name of the first condition, in tag order, that appears in the map; it decides which
            // entry SetSelectedCondition shows at the end.
            string firstSelectedRow = null;

            foreach (AlarmConditionType type in m_tag.AlarmConditionTypes)
            {
                int selectedRowIndex = m_dgvConditions.Rows.Add(false, type.Name, type.Comment, type.Enabled);
                m_dgvConditions.Rows[selectedRowIndex].Tag = type.Name;
                // Keys are unique, so each branch below breaks after the first key equal to the
                // type name.
                foreach (var property in m_selectedPropertiesToConditions.Keys)
                {
                    if (type.Name.Equals(property))
                    {
                        if (firstSelectedRow == null)
                        {
                            firstSelectedRow = property;
                        }
                        // Single mode highlights only the first matching row; hasAlreadySelect
                        // makes later matches stop without highlighting.
                        if (m_isSingleSelection)
                        {
                            if (hasAlreadySelect)
                            {
                                break;
                            }

                            m_dgvConditions.Rows[selectedRowIndex].Selected = true;
                            hasAlreadySelect = true;
                            break;
                        }
                        m_dgvConditions.Rows[selectedRowIndex].Cells[this.m_colPropertySelected.Index].
                            Value = true;
                        break;
                    }
                }
            }
            // Null when no condition matched, in which case the properties grid keeps its previous
            // values.
            this.SetSelectedCondition(firstSelectedRow);
        }

        public void SelectAll(bool isSelect)
        {
        }

        /// <summary>
        /// Предназначен для выделения условий
        /// </summary>
        /// <param name="conditions">Список условий, которые следует выделить</param>
        public void SelectConditions(IEnumerable<string> conditions)
        {
            // Sets each condition row's checkbox to whether its Tag appears in conditions, so rows
            // not listed are unticked. conditions is enumerated once per row, and only cell values
            // change here; this method does not update the map.
            foreach(DataGridViewRow row in m_dgvConditions.Rows)
            {
                bool selected = false;
                foreach(var name in conditions)
                {
                    if((string)row.Tag == name)
                    {
                        selected = true;
                        break;
                    }
                }
                row.Cells[m_colSelected.Index].Value = selected;
            }
        }

        /// <summary>
        /// Returns the live map, not a copy; grid edits made after this call keep changing it.
        /// </summary>
        public IDictionary<string, IList<string>> GetSelectedProperties()
        {
            return m_selectedPropertiesToConditions;
        }
        #endregion Public methods

        #region Private methods
        /// <summary>
        /// Adds one row per public AlarmCondition property. The shown text is the first
        /// LDisplayNameAttribute declared on the property itself, or else the property name. The
        /// row Tag always keeps the real name, which the map, GetSelectedProperty and
        /// SetSelectedCondition compare against. ResumeLayout sits in finally, so layout resumes
        /// even if reflection throws.
        /// </summary>
        private void FillPropertiesListView()
        {
            this.m_dgvProperties.SuspendLayout();
            try
            {
                PropertyInfo[] props = typeof(AlarmCondition).GetProperties();
                foreach (PropertyInfo propertyInfo in props)
                {
                    string propname = propertyInfo.Name;
                    object[] attribs = propertyInfo.GetCustomAttributes(typeof(LDisplayNameAttribute), false);
                    if (attribs.Length > 0)
                    {
                        propname = ((LDisplayNameAttribute)attribs[0]).DisplayName;
                    }
                    int rowIndex = m_dgvProperties.Rows.Add(false, propname);
                    m_dgvProperties.Rows[rowIndex].Tag = propertyInfo.Name;
                }
            }
            finally
            {
                this.m_dgvProperties.ResumeLayout();
            }
        }

        /// <summary>
        /// Copies one map entry into the properties grid. A null name changes nothing, and a name
        /// missing from the map unticks every property. Otherwise, multi mode ticks exactly the
        /// rows whose Tag is in the list: list ["P2"] over rows P1, P2, P3 gives false, true,
        /// false. Single mode instead highlights the first row, in grid order, found in the list
        /// and stops.
        /// </summary>
        private void SetSelectedCondition(string name)
        {
            if(name == null)
            {
                return;
            }
            IList<string> conditionsList;
            if(!m_selectedPropertiesToConditions.TryGetValue(name, out conditionsList))
            {
                foreach (DataGridViewRow dataGridViewRow in this.m_dgvProperties.Rows)
                {
                    dataGridViewRow.Cells[m_colPropertySelected.Index].Value = false;
                }
            }
            else
            {
                foreach (DataGridViewRow dataGridViewRow in this.m_dgvProperties.Rows)
                {
                    if (m_isSingleSelection)
                    {
                        if (conditionsList.Contains((string)dataGridViewRow.Tag))
                        {
                            dataGridViewRow.Selected = true;
                            break;
                        }
                        continue;
                    }
                    dataGridViewRow.Cells[m_colPropertySelected.Index].Value = conditionsList.Contains((string)dataGridViewRow.Tag);
                }
            }
        }

        private void OnSelectedElementChanged()
        {
            if (this.SelectedElementsChanged != null)
            {
                this.SelectedElementsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Designer layout: the conditions grid goes in the first split panel and the properties
        /// grid in the second, with texts and sizes taken from the resource file. In both grids
        /// only the selection checkbox columns are editable and one full row at a time can be
        /// highlighted. Each grid gets the SelectionChanged and CellValidated handlers that keep
        /// the map and the event in step.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AlarmConditionPropertiesSelectorControl1));
            this.splitContainer1 = new SplitContainer();
            this.m_dgvConditions = new DataGridView();
            this.m_dgvProperties = new DataGridView();
            this.m_colSelected = new DataGridViewCheckBoxColumn();
            this.m_colName = new DataGridViewTextBoxColumn();
            this.m_colComment = new DataGridViewTextBoxColumn();
            this.m_colEnable = new DataGridViewCheckBoxColumn();
            this.m_colPropertySelected = new DataGridViewCheckBoxColumn();
            this.m_colPropertyName = new DataGridViewTextBoxColumn();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((ISupportInitialize)this.m_dgvConditions).BeginInit();
            ((ISupportInitialize)this.m_dgvProperties).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.AccessibleDescription = null;
            this.splitContainer1.AccessibleName = null;
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.BackgroundImage = null;
            this.splitContainer1.Font = null;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.AccessibleDescription = null;
            this.splitContainer1.Panel1.AccessibleName = null;
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            this.splitContainer1.Panel1.BackgroundImage = null;
            this.splitContainer1.Panel1.Controls.Add(this.m_dgvConditions);
            this.splitContainer1.Panel1.Font = null;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.AccessibleDescription = null;
            this.splitContainer1.Panel2.AccessibleName = null;
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            this.splitContainer1.Panel2.BackgroundImage = null;
            this.splitContainer1.Panel2.Controls.Add(this.m_dgvProperties);
            this.splitContainer1.Panel2.Font = null;
            // 
            // m_dgvConditions
            // 
            this.m_dgvConditions.AccessibleDescription = null;
            this.m_dgvConditions.AccessibleName = null;
            this.m_dgvConditions.AllowUserToAddRows = false;
            this.m_dgvConditions.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.m_dgvConditions, "m_dgvConditions");
            this.m_dgvConditions.BackgroundColor = SystemColors.Window;
            this.m_dgvConditions.BackgroundImage = null;
            this.m_dgvConditions.BorderStyle = BorderStyle.None;
            this.m_dgvConditions.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dgvConditions.Columns.AddRange(new DataGridViewColumn[] {
                this.m_colSelected,
                this.m_colName,
                this.m_colComment,
                this.m_colEnable});
            this.m_dgvConditions.Font = null;
            this.m_dgvConditions.MultiSelect = false;
            this.m_dgvConditions.Name = "m_dgvConditions";
            this.m_dgvConditions.RowHeadersVisible = false;
            this.m_dgvConditions.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.m_dgvConditions.CellValidated += new DataGridViewCellEventHandler(this.Conditions_CellValidated);
            this.m_dgvConditions.SelectionChanged += new EventHandler(this.Conditions_SelectionChanged);
            // 
            // m_dgvProperties
            // 
            this.m_dgvProperties.AccessibleDescription = null;
            this.m_dgvProperties.AccessibleName = null;
            this.m_dgvProperties.AllowUserToAddRows = false;
            this.m_dgvProperties.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.m_dgvProperties, "m_dgvProperties");
            this.m_dgvProperties.BackgroundColor = SystemColors.Window;
            this.m_dgvProperties.BackgroundImage = null;
            this.m_dgvProperties.BorderStyle = BorderStyle.None;
            this.m_dgvProperties.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dgvProperties.Columns.AddRange(new DataGridViewColumn[] {
                this.m_colPropertySelected,
                this.m_colPropertyName});
            this.m_dgvProperties.Font = null;
            this.m_dgvProperties.MultiSelect = false;
            this.m_dgvProperties.Name = "m_dgvProperties";
            this.m_dgvProperties.RowHeadersVisible = false;
            this.m_dgvProperties.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.m_dgvProperties.CellValidated += new DataGridViewCellEventHandler(this.Properties_CellValidated);
            this.m_dgvProperties.SelectionChanged += new EventHandler(this.Properties_SelectionChanged);
            // 
            // m_colSelected
            // 
            resources.ApplyResources(this.m_colSelected, "m_colSelected");
            this.m_colSelected.Name = "m_colSelected";
            this.m_colSelected.Resizable = DataGridViewTriState.True;
            this.m_colSelected.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // m_colName
            // 
            resources.ApplyResources(this.m_colName, "m_colName");
            this.m_colName.Name = "m_colName";
            this.m_colName.ReadOnly = true;
            // 
            // m_colComment
            // 
            resources.ApplyResources(this.m_colComment, "m_colComment");
            this.m_colComment.Name = "m_colComment";
            this.m_colComment.ReadOnly = true;
            // 
            // m_colEnable
            // 
            resources.ApplyResources(this.m_colEnable, "m_colEnable");
            this.m_colEnable.Name = "m_colEnable";
            this.m_colEnable.ReadOnly = true;
            // 
            // m_colPropertySelected
            // 
            resources.ApplyResources(this.m_colPropertySelected, "m_colPropertySelected");
            this.m_colPropertySelected.Name = "m_colPropertySelected";
            // 
            // m_colPropertyName
            // 
            this.m_colPropertyName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.m_colPropertyName, "m_colPropertyName");
            this.m_colPropertyName.Name = "m_colPropertyName";
            this.m_colPropertyName.ReadOnly = true;
            // 
            // AlarmConditionPropertiesSelectorControl1
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.splitContainer1);
            this.Font = null;
            this.Name = "AlarmConditionPropertiesSelectorControl1";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((ISupportInitialize)this.m_dgvConditions).EndInit();
            ((ISupportInitialize)this.m_dgvProperties).EndInit();
            this.ResumeLayout(false);
        }
        #endregion Private methods

        #region Event handlers

        /// <summary>
        /// Shows the newly highlighted condition's properties; with no highlighted row it passes
        /// null, which leaves the properties grid as it was. The event is raised in both cases.
        /// </summary>
        private void Conditions_SelectionChanged(object sender, EventArgs e)
        {
            if (m_dgvConditions.SelectedRows.Count > 0)
            {
                this.SetSelectedCondition((string)m_dgvConditions.SelectedRows[0].Tag);
            }
            else
            {
                this.SetSelectedCondition(null);
            }
            this.OnSelectedElementChanged();
        }

        /// <summary>
        /// Highlighting a property does not touch the map; it only notifies listeners.
        /// </summary>
        private void Properties_SelectionChanged(object sender, EventArgs e)
        {
            this.OnSelectedElementChanged();
        }

        /// <summary>
        /// Runs only for the condition checkbox column and only while a condition row is
        /// highlighted; the condition name comes from the highlighted row.
        /// </summary>
        private void Conditions_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            if (m_dgvConditions.SelectedRows.Count < 1 || e.ColumnIndex != m_colSelected.Index)
            {
                return;
            }

            var value = (bool)m_dgvConditions[e.ColumnIndex, e.RowIndex].Value;
            var conditionName = (string)m_dgvConditions.SelectedRows[0].Tag;

            // Unticking drops the condition entirely. Ticking a condition with no properties maps
            // it to every AlarmCondition property.
            if (m_selectedPropertiesToConditions.ContainsKey(conditionName) && !value)
            {
                m_selectedPropertiesToConditions.Remove(conditionName);
            }
            else if (value && (!m_selectedPropertiesToConditions.ContainsKey(conditionName) ||
                m_selectedPropertiesToConditions[conditionName].Count == 0))
            {
                m_selectedPropertiesToConditions[conditionName] = GetFullPropertiesList();
            }

            // Re-syncs the properties grid. After ticking "A" with no entry, every property row is
            // ticked; after unticking, "A" is gone from the map and every property row is
            // unticked.
            this.SetSelectedCondition(conditionName);
        }

        /// <summary>
        /// Builds the name list on first use and returns the result of ArrayUtilities.DeepClone on
        /// it, not the cached field itself.
        /// </summary>
        private IList<string> GetFullPropertiesList()
        {
            if (m_fullPropertiesList == null)
            {
                PropertyInfo[] props = typeof(AlarmCondition).GetProperties();
                m_fullPropertiesList = new List<string>(props.Length);
                foreach (PropertyInfo propertyInfo in props)
                {
                    m_fullPropertiesList.Add(propertyInfo.Name);
                }
            }
            return ArrayUtilities.DeepClone(m_fullPropertiesList);
        }

        /// <summary>
        /// Keeps the highlighted condition's list in step with one property checkbox. A missing
        /// entry is first created empty; ticking adds the row's property name once, and unticking
        /// removes it.
        /// </summary>
        private void Properties_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            if (m_dgvConditions.SelectedRows.Count < 1 || e.ColumnIndex != m_colPropertySelected.Index)
            {
                return;
            }

            var conditionName = (string)m_dgvConditions.SelectedRows[0].Tag;
            IList<string> conditionsList;
            if (!m_selectedPropertiesToConditions.TryGetValue(conditionName, out conditionsList))
            {
                conditionsList = new List<string>();
                m_selectedPropertiesToConditions.Add(conditionName, conditionsList);
            }

            if ((bool)m_dgvProperties[m_colPropertySelected.Index, e.RowIndex].Value)
            {
                if (!conditionsList.Contains((string)m_dgvProperties.Rows[e.RowIndex].Tag))
                {
                    conditionsList.Add((string)m_dgvProperties.Rows[e.RowIndex].Tag);
                }
            }
            else
            {
                conditionsList.Remove((string)m_dgvProperties.Rows[e.RowIndex].Tag);
            }

            // The condition's checkbox mirrors whether any property remains. Unticking the last
            // property leaves an empty list in the map and unticks the condition; a later user
            // tick of that condition then refills the list with every property through
            // Conditions_CellValidated.
            m_dgvConditions.SelectedRows[0].Cells[m_colSelected.Index].Value = conditionsList.Count > 0;
        }
        #endregion Event handlers
    }
}
