/*
 * Edits one TagRebindingTemplate in place. Its source/destination pairs are shown in a grid
 * through a BindingSource over a BindingList copy, its DataExchangeProperties are shown as a
 * wrapped clone in a property grid, and its ApplyToAttributes flag is shown as a checkbox. Setting
 * Template loads or clears these views, and the Load event wires cell validation and loads the
 * template given to the constructor. Every add, delete, checkbox change or property edit calls
 * ApplyChanges, which writes all three views back into the template. UpdateUI enables the toolbar
 * from the template and the current selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.BindingTemplates;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using System.ComponentModel;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.ReBindingTemplates
{
	public partial class BindingTemplateControl : UserControl
	{
		/// <summary>
		/// Null after Template is set to null; ApplyChanges and the checkbox handler read it
		/// without a null check.
		/// </summary>
		TagRebindingTemplate _template;
		/// <summary>
		/// Wraps the clone made in LoadTemplate, so property-grid edits reach the template only
		/// through ApplyChanges.
		/// </summary>
		CustomTypeDescriptorWrapper _properties;

		/// <summary>
		/// Kept for the control's lifetime; only its DataSource is swapped on load and unload.
		/// </summary>
		readonly BindingSource _binding = new BindingSource();
		/// <summary>
		/// Replaced with a fresh list on every load, so rows belong to the control until
		/// ApplyChanges copies them back.
		/// </summary>
		BindingList<StringPairEx> _bindingList = new BindingList<StringPairEx>();

		public BindingTemplateControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Only stores the template; the views are filled later by OnLoad.
		/// </summary>
		public BindingTemplateControl(TagRebindingTemplate rebindingTemplate): this()
		{
			Constraints.ParameterNotNull(rebindingTemplate, "rebindingTemplate");
			_template = rebindingTemplate;
		}

		public TagRebindingTemplate Template
		{
			get { return _template; }
			// Unlike the constructor, the setter refreshes the views immediately.
			set {
				_template = value;
				if(_template == null)
				{
					UnLoadTemplate();
				}
				else
				{
					LoadTemplate();					
				}
			}
		}
        /// <summary>
        /// Обновление шаблонов
        /// </summary>
		public void ApplyChanges()
		{
			var dprops = _properties;

			// The template's pair list is cleared and refilled from the binding source in grid
			// order, so rows deleted in the grid disappear from the template.
			_template.ApplyToAttributes = _rebindAttributesCheckBox.Checked;
			_template.DataExchangeProperties = (DataExchangeProperties)dprops.Unwrap;
            _template.SourceDestinyPairs.Clear();
            foreach (StringPairEx pair in _binding)
            {
                _template.SourceDestinyPairs.Add(pair);
            }
		}

		public void UpdateUI()
		{
            if (Template == null)
            {
                _deleteButton.Enabled = false;
                _addButton.Enabled = false;
                _rebindAttributesCheckBox.Enabled = false;
                return;
            }
            // Delete is enabled only while at least one grid row is selected.
            _deleteButton.Enabled = _dgv.SelectedRows.Count>0;
            _addButton.Enabled = true;
            _rebindAttributesCheckBox.Enabled = true;
		}

        /// <summary>
        /// Index is the position of a removed row. Example: with 5 rows, deleting index 2 leaves 4
        /// rows, and the row that moved into index 2 is selected; deleting index 4 leaves 4 rows,
        /// so 4 &lt; 4 fails and the last row (index 3) is selected.
        /// </summary>
        private void AfterDelete(int index)
        {
            if (index < _dgv.Rows.Count)
            {
                SelectRow(index);
            }
            else
            {
                SelectLastRow();
            }
            ApplyChanges();
        }

        private void AfterAdd()
        {
            SelectLastRow();
            ApplyChanges();
        }

        private void SelectRow(int index)
        {
            // An empty grid is not an error, so SelectFirstRow and SelectLastRow can pass -1 when
            // no row is visible.
            if (_dgv.Rows.Count == 0)
            {
                return;
            }
            if (index < 0 || index >= _dgv.Rows.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            _dgv.ClearSelection();
            _dgv.Rows[index].Selected = true;
        }

        private void SelectFirstRow()
        {
            int firstRowIndex = _dgv.Rows.GetFirstRow(DataGridViewElementStates.Visible);
            SelectRow(firstRowIndex);
        }
        private void SelectLastRow()
        {
            int lastRowIndex = _dgv.Rows.GetLastRow(DataGridViewElementStates.Visible);
            SelectRow(lastRowIndex);
        }

		void LoadTemplate()
		{
			if(_template == null)
			{
				return;
			}
			_rebindAttributesCheckBox.Checked = _template.ApplyToAttributes;
			object exchangeProperties = _template.DataExchangeProperties.Clone();
			_propertyGrid.SelectedObject = _properties = new CustomTypeDescriptorWrapper(exchangeProperties);
			// Pairs are copied into a new list, so grid edits do not touch SourceDestinyPairs
			// until ApplyChanges.
			_bindingList = new BindingList<StringPairEx>();
			_template.SourceDestinyPairs.ForEach(_bindingList.Add);
			_bindingList.AllowNew = true;
			_bindingList.AllowEdit = true;
			_bindingList.AllowRemove = true;
			_binding.DataSource = _bindingList;
			// With AllowNew off, the grid shows no placeholder row for new entries, so rows are
			// added only through the Add button calling _bindingList.AddNew.
			_binding.AllowNew = false;
			_dgv.DataSource = _binding;
			_dgv.Columns[0].HeaderText = Strings.TagRebindingTemplateDestination;
			_dgv.Columns[1].HeaderText = Strings.TagRebindingTemplateSource;
            SelectFirstRow();
		}

		void UnLoadTemplate()
		{
			_rebindAttributesCheckBox.Checked = false;
			_propertyGrid.SelectedObject = null;
			_bindingList = null;
			_binding.DataSource = null;
			_binding.AllowNew = false;
			_dgv.DataSource = null;			
			UpdateUI();
		}

		void OnLoad(object sender, EventArgs e)
		{
			_dgv.CellValidating += OnCellValidating;
			_dgv.CellEndEdit += OnCellEndEdit;
            LoadTemplate();
		}

	    void OnRebindAttributesCheckBoxClick(object sender, EventArgs e)
		{
			// Click is handled after the checkbox has toggled, so equal values mean nothing
			// changed and no write-back is needed.
			if(_template.ApplyToAttributes == _rebindAttributesCheckBox.Checked)
			{
			    return;
			}
			ApplyChanges();
		}

		void OnCellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			_dgv.Rows[e.RowIndex].ErrorText = String.Empty;
		}

		void OnCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			// Row index -1 is the column header row.
			if(e.RowIndex == -1)
			{
				return;
			}
			if(e.ColumnIndex == 0 || e.ColumnIndex == 1)
			{
				if(!IsValid(e))
				{
					_dgv.Rows[e.RowIndex].ErrorText = Strings.CellCannotBeEmpty;
					// Cancelling keeps the editor open on the empty cell; OnCellEndEdit clears the
					// row error once editing ends.
					e.Cancel = true;
				}
			}
		}

		void OnDgvSelectionChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		bool IsValid(DataGridViewCellValidatingEventArgs e)
		{
			DataGridViewRow row = _dgv.Rows[e.RowIndex];
			// EditedFormattedValue is the text still in the editor, before it is committed to the
			// bound pair.
			string value = row.Cells[e.ColumnIndex].EditedFormattedValue.ToString();
			if(!String.IsNullOrEmpty(value))
			{
				return true;				
			}
			return false;
		}

		#region event handlers
		
		void DeleteTemplate(object sender, EventArgs e)
		{
			if(_dgv.SelectedRows.Count < 1) return;
            // Pairs are gathered first and removed afterwards, so the row indexes are not shifted
            // while SelectedRows is still being read; index ends as the position of the last row
            // read.
            List<StringPairEx> deletePairs= new List<StringPairEx>();
            int index = 0;
			foreach(DataGridViewRow row in _dgv.SelectedRows)
			{
				index = _dgv.Rows.IndexOf(row);
                deletePairs.Add(_bindingList[index]);
			}
            deletePairs.ForEach( obj => _bindingList.Remove(obj));
			AfterDelete(index);
		}

		void AddTemplate(object sender, EventArgs e)
		{

			_bindingList.AddNew();
			AfterAdd();
		}

		#endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
            GC.SuppressFinalize(this);
		}
		#endregion

		#region PropertyGrid 
		/// <summary>
		/// Обработка изменения значения свойства в PropertyGrid
		/// </summary>
		void OnPropertyGridPropertyValueChanged(object s,	PropertyValueChangedEventArgs e)
		{
			_propertyGrid.SelectedObject = _properties; // Mono's Refresh shows the unwrapped object
            // The edited clone is written back to the template.
            ApplyChanges();
		}

		#endregion
    }
}
