/*
 * A modal dialog that edits one column definition: its name, value type, an ordered list of
 * attribute locators, and optional trend settings (aggregate type, date-time interval, settings
 * group, and the names of parameters that supply the end time, interval and aggregate type). The
 * caller builds it with parameter descriptors and a context, sets the properties, shows it and
 * reads the properties back. Most state lives in the controls, while m_locators backs a
 * virtual-mode grid. Adding, removing, reordering or replacing the list ends with
 * UpdateDataGridView, so row i always shows m_locators[i]. Each edit of the name re-runs
 * ValidateControls, which enables OK only for a non-empty, unused, CLS-compliant name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.DataSources.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DateTimeTools;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using TD.SandBar;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel.DataSources.Design
{
    internal partial class ColumnEditorDialog : Form
    {
        /// <summary>
        /// These indices follow the order in which the designer adds m_numberColumn and
        /// m_locatorColumn to the grid.
        /// </summary>
        private const int NumbexColumnIndex = 0;
        private const int LocatorColumnIndex = 1;

        private readonly object m_context;
        /// <summary>
        /// Backing store for the virtual-mode grid; the grid holds no values and asks
        /// OnCellValueNeeded for each cell.
        /// </summary>
        private List<AttributeDescriptorLocator> m_locators = new List<AttributeDescriptorLocator>();
        /// <summary>
        /// Starts empty, so no name counts as taken until InvalidNames is set.
        /// </summary>
        private string[] m_invalidNames = new string[0];

        public ColumnEditorDialog(IEnumerable<IParameterDescriptor> parameters, object context)
        {
			// All controls are created here, so it must run before any of them is touched below.
			InitializeComponent();

			// Assigning the text raises TextChanged, which runs ValidateControls and sets the
			// initial state of the OK button.
			m_columnName.Text = Strings.Column;

            m_typeCombo.DataSource = EnumBinder.GetCollection(typeof(TypeCode));
            m_typeCombo.ValueMember = "Value";
            m_typeCombo.DisplayMember = "DisplayValue";
            m_typeCombo.SelectedItem = new EnumBinder(TypeCode.Double);

            m_locatorColumn.CellTemplate = new DataGridViewTextBoxLikeLinkCell();

            m_intervalUnitCombo.DataSource = EnumBinder.GetCollection(typeof(DateTimeUnit));
            m_intervalUnitCombo.ValueMember = "Value";
            m_intervalUnitCombo.DisplayMember = "DisplayValue";

            m_roundingTypeCombo.DataSource = EnumBinder.GetCollection(typeof(DateTimeRounding));
            m_roundingTypeCombo.ValueMember = "Value";
            m_roundingTypeCombo.DisplayMember = "DisplayValue";

            m_aggregateTypeCombo.DataSource = EnumBinder.GetCollection(typeof(AggregateType));
            m_aggregateTypeCombo.ValueMember = "Value";
            m_aggregateTypeCombo.DisplayMember = "DisplayValue";

            // Each parameter list begins with an empty entry meaning no parameter and then holds
            // only the names whose type matches.
            m_endTimeParameterCombo.DataSource = GetParametersName(typeof(DateTime), parameters);
            m_intervalParameterCombo.DataSource = GetParametersName(typeof(int), parameters);
            m_aggregateTypeParameterCombo.DataSource = GetParametersName(typeof(string), parameters);

            // Context reads m_context, so the field must be set before the AdjustContext call
            // below uses it.
            m_context = context;

			var treeContext = Locator.AdjustContext(typeof (ObjectModel.Trees.ObjectTreeNode), Context, false);

			// Without a tree node context the constructor returns here, and the settings group
			// list is left empty.
			if (treeContext == null)
				return;

			// получение исторического менеджера, и заполнение списка группы настроек
			var historicalManager = (HistoricalServiceInterfaces.IHistoricalManager)(((Trees.ObjectTreeNode)treeContext).GetService(typeof(HistoricalServiceInterfaces.IHistoricalManager)));

			if (historicalManager != null)
				foreach (var historyGroup in historicalManager.HistorySettingsGroups)
					m_settingsGroupCombo.Items.Add(historyGroup.Name);

			// Double-clicks also open the locator editor, in addition to the content-click handler
			// wired in InitializeComponent.
			m_grid.CellDoubleClick += OnCellEditClick;
        }
        
        /// <summary>
        /// Builds the item list for a parameter combo. Only visible, single-valued parameters whose
        /// DataType equals type exactly are kept, after a leading empty string. Example: A
        /// (DateTime), B (int) and hidden C (DateTime) give ["", "A"] for DateTime. A null type
        /// yields just [""].
        /// </summary>
        private static string[] GetParametersName(Type type, IEnumerable<IParameterDescriptor> parameters)
        {
            var names = new List<string> {string.Empty};

            foreach (var parameter in parameters)
                if (parameter.Hidden == false && type != null && parameter.DataType == type && parameter.MultiValue == false)
                    names.Add(parameter.Name);

            return names.ToArray();
        }

        public object Context { get { return m_context; } }

        /// <summary>
        /// The first assignment raises TextChanged; the second replaces the text with a name that
        /// does not clash with m_invalidNames, raising validation again.
        /// </summary>
        public string ColumnName { get { return m_columnName.Text; } set { m_columnName.Text = value; m_columnName.Text = ArrayUtilities.CreateUniqueName(m_invalidNames, value); } }

        public TypeCode ColumnType { get { return (TypeCode)((EnumBinder)m_typeCombo.SelectedItem).Value; } set { m_typeCombo.SelectedItem = new EnumBinder(value); } }

        /// <summary>
        /// The getter returns a new array, so callers cannot change the list through it; the setter
        /// copies the input into a fresh list and rebuilds the grid.
        /// </summary>
        public AttributeDescriptorLocator[] Locators { get { return m_locators.ToArray(); } set { m_locators = new List<AttributeDescriptorLocator>(value); UpdateDataGridView(); } }

        public bool IsBasedOnTrend { get { return m_trendColumnCheck.Checked; } set { m_trendColumnCheck.Checked = value; } }

        public AggregateType AggregateType { get { return (AggregateType)((EnumBinder)m_aggregateTypeCombo.SelectedItem).Value; } set { m_aggregateTypeCombo.SelectedItem = new EnumBinder(value); } }

		public DateTimeInterval DateTimeInterval
		{
			get
			{
				// Until the setter runs, the designer leaves a Type as DataSource, so this cast
				// yields null and the getter returns null.
				var builder = m_dateTimeIntervalBindingSource.DataSource as DateTimeIntervalBuilder;

				return builder == null
				? null
				: builder.ToDateTimeInterval();
			}

			set
			{
				// The interval spinner and the unit and rounding combos are bound to this builder
				// and edit it directly.
				m_dateTimeIntervalBindingSource.DataSource = new DateTimeIntervalBuilder(value);
			}
		}

        public string SettingsGroup
        {
            get { return m_settingsGroupCombo.Text; }
            set { m_settingsGroupCombo.Text = value; }
        }

        public string EndTimeParameter
        {
            get { return (string)m_endTimeParameterCombo.SelectedItem; }
            set
            {
                // A null or empty value selects the leading empty entry; otherwise an exact match
                // is searched for, and an unknown name leaves the current selection as it is.
                if (string.IsNullOrEmpty(value))
                    m_endTimeParameterCombo.SelectedIndex = 0;
                else
                    foreach (var endTimeParameterName in (string[])m_endTimeParameterCombo.DataSource)
                        if (string.Equals(endTimeParameterName, value))
                        {
                            m_endTimeParameterCombo.SelectedItem = endTimeParameterName;
                            break;
                        }
            }
        }

        public string AggregateTypeParameter
        {
            get { return (string)m_aggregateTypeParameterCombo.SelectedItem; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    m_aggregateTypeParameterCombo.SelectedIndex = 0;
                else
                    foreach (var aggregateTypeParameterName in (string[])m_aggregateTypeParameterCombo.DataSource)
                        if (string.Equals(aggregateTypeParameterName, value))
                        {
                            m_aggregateTypeParameterCombo.SelectedItem = aggregateTypeParameterName;
                            break;
                        }
            }
        }

        public string DateTimeIntervalParameter
        {
            get { return (string)m_intervalParameterCombo.SelectedItem; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    m_intervalParameterCombo.SelectedIndex = 0;
                else
                    foreach (string intervalParameterName in (string[])m_intervalParameterCombo.DataSource)
                        if (string.Equals(intervalParameterName, value))
                        {
                            m_intervalParameterCombo.SelectedItem = intervalParameterName;
                            break;
                        }
            }
        }

        /// <summary>
        /// Changing the list of taken names makes the current name unique against it at once.
        /// </summary>
        public string[] InvalidNames { get { return m_invalidNames; } set { m_invalidNames = value; ColumnName = ArrayUtilities.CreateUniqueName(m_invalidNames, ColumnName); } }

        private void OnColumnNameTextChanged(object sender, EventArgs e)
        {
            ValidateControls();
        }

        #region Grid Events

        private void OnCellEditClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only locator cells of existing rows react. BeginInvoke posts the work to the message
            // loop, so the modal editor opens after the grid event has finished.
            if (e.ColumnIndex == LocatorColumnIndex && e.RowIndex >= 0 && e.RowIndex < m_locators.Count)
                BeginInvoke(new SimpleAction(delegate
                                                 {
                                                     using (var editor = new AttributeDescriptorLocatorEditorForm(m_locators[e.RowIndex], Context))
                                                         if (editor.ShowDialog(this) == DialogResult.OK)
                                                             m_locators[e.RowIndex] = editor.AttributeDescriptorLocator;
                                                 }));
        }

        private void OnUserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            // The grid has already removed the row; the matching locator is removed and the row
            // count is rebuilt to keep both in step.
            if (e.Row.Index >= 0 && e.Row.Index < m_locators.Count)
                m_locators.RemoveAt(e.Row.Index);
            UpdateDataGridView();
        }

        private void OnCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // The number column shows a 1-based row number; a locator cell with no locator, or any
            // other column, shows the no-value text.
            if (e.ColumnIndex == NumbexColumnIndex)
                e.Value = (e.RowIndex + 1).ToString(CultureInfo.CurrentUICulture);
            else if (e.ColumnIndex == LocatorColumnIndex && e.RowIndex >= 0 && e.RowIndex < m_locators.Count && m_locators[e.RowIndex] != null)
                e.Value = m_locators[e.RowIndex].GetHintPath(Context);
            else
                e.Value = Strings.NoValue;
        }

        private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // A locator cell is painted light red when its locator finds no tag, or the tag has no
            // attribute descriptor of the saved name.
            if (e.ColumnIndex == LocatorColumnIndex && e.RowIndex >= 0 && e.RowIndex < m_locators.Count && m_locators[e.RowIndex] != null)
            {
                var tag = (ObjectModel.TagManaging.TagDescriptor)m_locators[e.RowIndex].Find(Context);

                if (tag == null || tag.AttributeDescriptors[m_locators[e.RowIndex].AttributeDescriptorName] == null)
                    e.CellStyle.BackColor = System.Drawing.Color.FromArgb(255, 100, 100);
            }
        }

        #endregion


        #region Toolbar Buttons

        private void OnDeleteSelectedButton(object sender, EventArgs e)
        {
            // Keeps every locator whose row is not selected, in order; this depends on the grid
            // having exactly m_locators.Count rows.
            var arrayList = new List<AttributeDescriptorLocator>(m_locators.Count);
            for (int i = 0; i < m_locators.Count; i++)
                if (m_grid.Rows[i].Selected == false)
                    arrayList.Add(m_locators[i]);

            m_locators = arrayList;
            UpdateDataGridView();
        }

        private void OnSelectButton(object sender, EventArgs e)
        {
            // Rows whose saved hint path matches the mask are selected and all others, including
            // null locators, are deselected.
            using (var wildcardDialog = new EnterWildCardDialog(true))
                if (wildcardDialog.ShowDialog(this) == DialogResult.OK)
                    for (int i = 0; i < m_locators.Count; i++)
                        if (m_locators[i] != null && RegexUtilities.IsMatchWildCard(wildcardDialog.Mask, ((Locator)m_locators[i]).SavedHintPath, System.Text.RegularExpressions.RegexOptions.None))
                            m_grid.Rows[i].Selected = true;
                        else
                            m_grid.Rows[i].Selected = false;
        }


        private void OnAddTagsButton(object sender, EventArgs e)
        {
            using (var addDataDialog = new AddTagsDialog{Context = Context})
                if (addDataDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // New locators are appended at the end with no duplicate check.
                    foreach (var attrLocator in addDataDialog.Locators)
                        m_locators.Add(attrLocator);
                    UpdateDataGridView();
                }
        }

        private void OnUpSelectedButton(object sender, EventArgs e)
        {
            int selectSetlength;
            int selectSetstart;
            // Only the first contiguous selected block moves; nothing happens when none is
            // selected or it already starts at row 0.
            if (!GetFirstSelectedBlock(out selectSetstart, out selectSetlength) || selectSetstart == 0)
                return;

            // Rotates the block one place up. Example: [a,b,c,d,e] with rows 2–3 selected: buff =
            // b, c and d shift to 1–2, b goes to 3, giving [a,c,d,b,e].
            var buff = m_locators[selectSetstart - 1];
            for (var ilocatorIndex = selectSetstart; ilocatorIndex < selectSetstart + selectSetlength; ilocatorIndex++)
                m_locators[ilocatorIndex - 1] = m_locators[ilocatorIndex];
            m_locators[selectSetstart + selectSetlength - 1] = buff;

            UpdateDataGridView();

            // Rebuilding the grid drops the selection, so the moved block is reselected at its new
            // rows.
            m_grid.ClearSelection();
            for (var ilocatorIndex = selectSetstart - 1; ilocatorIndex < selectSetstart + selectSetlength - 1; ilocatorIndex++)
                m_grid.Rows[ilocatorIndex].Selected = true;
        }

        private void OnDownSelectedButton(object sender, EventArgs e)
        {
            int selectSetlength;
            int selectSetstart;
            // Nothing happens when no row is selected or the first selected block already ends at
            // the last row.
            if (!GetFirstSelectedBlock(out selectSetstart, out selectSetlength) || selectSetstart + selectSetlength == m_locators.Count)
                return;

            // Rotates the block one place down. Example: [a,b,c,d] with rows 1–2 selected: buff =
            // d, c and b shift to 3–2, d goes to 1, giving [a,d,b,c].
            var buff = m_locators[selectSetstart + selectSetlength];
            for (var ilocatorIndex = selectSetstart + selectSetlength; ilocatorIndex > selectSetstart; ilocatorIndex--)
                m_locators[ilocatorIndex] = m_locators[ilocatorIndex - 1];
            m_locators[selectSetstart] = buff;

            UpdateDataGridView();

            m_grid.ClearSelection();
            for (var ilocatorIndex = selectSetstart + 1; ilocatorIndex < selectSetstart + selectSetlength + 1; ilocatorIndex++)
                m_grid.Rows[ilocatorIndex].Selected = true;
        }

    #endregion


    /// <summary>
    /// Checks run in order: empty name, a name equal to one in InvalidNames (case-sensitive), then
    /// CLS compliance. The first failure sets its message on the name box; passing all clears the
    /// error.
    /// </summary>
    private void ValidateControls()
        {
            var enabled = m_columnName.Text.Length > 0;

            if (enabled == false)
                m_errorProvider.SetError(m_columnName, Strings.InputColumnName);

            if (enabled)
                foreach (var name in InvalidNames)
                    if (name == m_columnName.Text)
                    {
                        enabled = false;
                        m_errorProvider.SetError(m_columnName, Strings.ColumnNameExist);
                        break;
                    }

            if (enabled && StringUtilities.IsValidCLSName(m_columnName.Text) == false)
            {
                enabled = false;
                m_errorProvider.SetError(m_columnName, Strings.ColumnNameMustBeClsCompliant);
            }

            if (enabled)
                m_errorProvider.SetError(m_columnName, string.Empty);

            m_OKButton.Enabled = enabled;
        }

        private void UpdateDataGridView()
        {
            // Clearing and setting RowCount keeps the grid row count equal to the list length;
            // Invalidate makes the grid ask OnCellValueNeeded for fresh values.
            m_grid.Rows.Clear();
            m_grid.RowCount = m_locators.Count;
            m_grid.Invalidate();
        }

        /// <summary>
        /// Finds the first run of adjacent selected rows and stops at the first unselected row
        /// after it. Example: rows 1, 2 and 4 selected give firstIndex 1 and length 2. With none
        /// selected it returns false with firstIndex -1 and length 0.
        /// </summary>
        private bool GetFirstSelectedBlock(out int firstIndex, out int length)
        {
            length = 0;
            firstIndex = -1;

            for (int i = 0; i < m_grid.Rows.Count; i++)
                if (m_grid.Rows[i].Selected && firstIndex == -1)
                {
                    length++;
                    firstIndex = i;
                }
                else if (m_grid.Rows[i].Selected && firstIndex != -1)
                {
                    length++;
                }
                else if (m_grid.Rows[i].Selected == false && firstIndex != -1)
                {
                    break;
                }

            return firstIndex != -1;
        }
    }
}
