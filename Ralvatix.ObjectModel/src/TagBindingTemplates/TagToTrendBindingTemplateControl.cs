/*
 * A WinForms control that edits the source/destination string pairs of one
 * TagToTrendBindingTemplate in a DataGridView. Assigning Template, or the control's Load event,
 * copies the template's pairs into a BindingList wrapped by a BindingSource that the grid is bound
 * to. ApplyChanges rebuilds the template's SourceDestinyPairs from the bound rows, skipping pairs
 * whose second value is empty or the not-set placeholder, and records in EmptyTemplate whether any
 * pair was kept. The add and delete handlers change the bound list, move the selection and then
 * call ApplyChanges.
 */
namespace Ralvatix.ObjectModel.TagBindingTemplates
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using Ralvatix.ObjectModel.BindingTemplates;
    using Ralvatix.ObjectModel.Resources;
    using Ralvatix.Tools.Utilities;

    public class TagToTrendBindingTemplateControl : UserControl
    {
        /// <summary>
        /// Sits between m_bindingList and the grid; it is kept for the control's lifetime and only
        /// has its DataSource swapped.
        /// </summary>
        private readonly BindingSource m_binding = new BindingSource();

        /// <summary>
        /// Set only by ApplyChanges and reset to false by LoadTemplate.
        /// </summary>
        private bool m_isEmptyTemplate;

        /// <summary>
        /// Replaced on each LoadTemplate and set to null by UnLoadTemplate, so AddTemplate and
        /// DeleteTemplate, which index into it, expect a template to be loaded.
        /// </summary>
        private BindingList<StringPairEx> m_bindingList = new BindingList<StringPairEx>();

        private TagToTrendBindingTemplate m_template;
        private IContainer components;
        private DataGridView _dgv;

        public TagToTrendBindingTemplateControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only stores the template; the grid is filled when the Load event runs OnLoad.
        /// </summary>
        public TagToTrendBindingTemplateControl(TagToTrendBindingTemplate template)
            : this()
        {
            Constraints.ParameterNotNull(template, "template");

            m_template = template;
        }

        public TagToTrendBindingTemplate Template
        {
            get
            {
                return m_template;
            }

            // Null clears the grid; any other value reloads the rows at once, replacing the
            // previous working list together with any changes not yet applied.
            set
            {
                m_template = value;

                if (m_template == null)
                {
                    UnLoadTemplate();
                    return;
                }

                LoadTemplate();
            }
        }

        /// <summary>
        /// Clearing and then re-adding keeps the template's list equal to the filtered grid
        /// contents. Example: rows ("A","x"), ("B","") and ("C", ValueNotSet) leave only ("A","x");
        /// if every row is filtered out, the count is 0 and EmptyTemplate becomes true. m_template
        /// must be set.
        /// </summary>
        public void ApplyChanges()
        {
            m_template.SourceDestinyPairs.Clear();
            m_isEmptyTemplate = false;

            foreach (StringPairEx sourceDestinyPair in m_binding)
                if (!sourceDestinyPair.Second.Equals(string.Empty) &&
                    !sourceDestinyPair.Second.Equals(Strings.ValueNotSet))
                    m_template.SourceDestinyPairs.Add(sourceDestinyPair);

            if (m_template.SourceDestinyPairs.Count == 0)
                m_isEmptyTemplate = true;
        }

        public void UpdateUI()
        {
            var template = Template;
        }

        public bool EmptyTemplate
        {
            get
            {
                return m_isEmptyTemplate;
            }
        }

        /// <summary>
        /// index is the row position of the last removed row before removal. Example: with 3 rows,
        /// deleting row 2 leaves 2 rows, so 2 is not less than 2 and the last row (index 1) is
        /// selected.
        /// </summary>
        private void AfterDelete(int index)
        {
            if (index < _dgv.Rows.Count)
                SelectRow(index);
            else
                SelectLastRow();

            ApplyChanges();
        }

        private void AfterAdd()
        {
            SelectLastRow();
            ApplyChanges();
        }

        /// <summary>
        /// An empty grid is ignored, but a -1 from GetFirstRow or GetLastRow when rows exist and
        /// none is visible reaches the range check and throws.
        /// </summary>
        private void SelectRow(int index)
        {
            if (_dgv.Rows.Count == 0)
                return;

            if (index < 0 || index >= _dgv.Rows.Count)
                throw new ArgumentOutOfRangeException("index");

            _dgv.ClearSelection();
            _dgv.Rows[index].Selected = true;
        }

        private void SelectFirstRow()
        {
            var index = _dgv.Rows.GetFirstRow(DataGridViewElementStates.Visible);

            SelectRow(index);
        }

        private void SelectLastRow()
        {
            var index = _dgv.Rows.GetLastRow(DataGridViewElementStates.Visible);

            SelectRow(index);
        }

        /// <summary>
        /// Rows added to or removed from this new list do not affect the template's own list until
        /// ApplyChanges rebuilds it.
        /// </summary>
        private void LoadTemplate()
        {
            if (m_template == null)
                return;

            m_isEmptyTemplate = false;

            m_bindingList = new BindingList<StringPairEx>();
            m_template.SourceDestinyPairs.ForEach(m_bindingList.Add);

            m_binding.DataSource = m_bindingList;
            _dgv.DataSource = m_binding;

            // The headers are set after binding because the grid generates its columns from the
            // bound item type; indexes 0 and 1 need at least two generated columns.
            _dgv.Columns[0].HeaderText = "Свойство пера";
            _dgv.Columns[1].HeaderText = "Наименование атрибута";

            // With AllowNew off on the BindingSource the grid shows no new-row line, while
            // AddTemplate still appends by calling AddNew on the list directly.
            m_binding.AllowNew = false;
            m_bindingList.AllowNew = true;
            m_bindingList.AllowEdit = true;
            m_bindingList.AllowRemove = false;

            SelectFirstRow();

            m_bindingList.AllowNew = true;
        }

        private void UnLoadTemplate()
        {
            m_bindingList = null;
            m_binding.DataSource = null;

            m_binding.AllowNew = false;

            _dgv.DataSource = null;
        }

        /// <summary>
        /// The grid's handlers are attached here and not in InitializeComponent; calling
        /// LoadTemplate shows a template that was passed to the constructor.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            _dgv.CellValidating += OnCellValidating;
            _dgv.CellEndEdit += OnCellEndEdit;

            LoadTemplate();
        }

        private void OnRebindAttributesCheckBoxClick(object sender, EventArgs e)
        {
            ApplyChanges();
        }

        private void OnCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Clears any error text on the row when editing of its cell ends.
            _dgv.Rows[e.RowIndex].ErrorText = string.Empty;
        }

        private void OnCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            var index = e.RowIndex;
        }

        private void OnDgvSelectionChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// True only when both cells hold non-empty text; EditedFormattedValue includes text that
        /// is still being edited.
        /// </summary>
        private bool IsValid(DataGridViewCellValidatingEventArgs e)
        {
            var row = _dgv.Rows[e.RowIndex];

            var propertyValue = row.Cells[0].EditedFormattedValue.ToString();

            var attributeName = row.Cells[1].EditedFormattedValue.ToString();

            if (!string.IsNullOrEmpty(propertyValue) && !string.IsNullOrEmpty(attributeName))
                return true;
            return false;
        }

        /// <summary>
        /// Items are collected first and removed afterwards, so removing them does not shift the
        /// indexes still being read. Grid row i is taken to be m_bindingList[i]. removeIndex ends
        /// as the index of the last row enumerated.
        /// </summary>
        private void DeleteTemplate(object sender, EventArgs e)
        {
            if (_dgv.SelectedRows.Count < 1)
                return;

            var toRemove = new List<StringPairEx>();
            int removeIndex = 0;

            foreach (DataGridViewRow row in _dgv.SelectedRows)
            {
                removeIndex = _dgv.Rows.IndexOf(row);
                toRemove.Add(m_bindingList[removeIndex]);
            }

            toRemove.ForEach(obj => m_bindingList.Remove(obj));

            AfterDelete(removeIndex);
        }

        /// <summary>
        /// Appends a new item to the bound list, selects the last row and reapplies the pairs to
        /// the template.
        /// </summary>
        private void AddTemplate(object sender, EventArgs e)
        {
            m_bindingList.AddNew();
            AfterAdd();
        }

        private void OnPropertyGridPropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            ApplyChanges();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // Called after base disposal so the runtime does not also queue this control for
            // finalization.
            GC.SuppressFinalize(this);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TagToTrendBindingTemplateControl));
            this._dgv = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this._dgv)).BeginInit();
            this.SuspendLayout();
            //
            // _dgv
            //
            this._dgv.BackgroundColor = System.Drawing.SystemColors.Window;
            this._dgv.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this._dgv, "_dgv");
            this._dgv.Name = "_dgv";
            //
            // TagToTrendBindingTemplateControl
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._dgv);
            this.Name = "TagToTrendBindingTemplateControl";
            this.Load += new System.EventHandler(this.OnLoad);
            ((System.ComponentModel.ISupportInitialize)(this._dgv)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
