/*
 * Edits the dynamic members of a chart DataGrouping in a modal WinForms dialog: group name, group
 * expressions, label, parent group, filters and sorting. The constructor stores the grouping and
 * the service provider. On load the controls are filled from the grouping, and the combo boxes and
 * grid column get field expressions built from Table, so Table must be set before the dialog is
 * shown. OK validates the group list and the filter and sorting editors; if any check fails it
 * shows the collected errors and the dialog stays open. Otherwise it writes every control value
 * back into the same grouping object and sets the OK result; Cancel writes nothing back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.Chart;
using Ralvatix.Reporting.Designer.ControlDesigners.Utils;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;
using Ralvatix.Tools.Utilities;
using Strings = Ralvatix.Reporting.Designer.Resources.Strings;

namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner.Design
{
    public class ChartGroupingDialog : Form
    {
        /// <summary>
        /// The grouping being edited, changed in place by AcceptChanged; it must be non-null by
        /// load time because InitControls reads it.
        /// </summary>
        private readonly DataGrouping m_grouping;
        /// <summary>
        /// Passed to ExpressionUtils.EditExpression by the label and parent-group expression
        /// buttons.
        /// </summary>
        private readonly IServiceProvider m_reportData;
        private const string HelpTopicID = "ReportChartGroupingSorting";

        private IContainer components;
        private Button m_btnHelp;
        private Button m_btnOk;
        private Button m_btnCancel;
        private TabControl m_tabControl;
        private TabPage m_tbGeneral;
        private ComboBox m_cbLabel;
        private Button m_btnLabelExpression;
        private Label label8;
        private Label label3;
        private TabPage m_tbFilters;
        private TextBox m_tbName;
        private ImageList m_imageList;
        private ComboBox m_cbParentGroup;
        private Button m_btnParentGroupExpression;
        private Label label1;
        private DataGridView m_dgvGroupList;
        private Label label2;
        private TabPage m_tbSorting;
        private DataGridComboBoxColumn m_colExpression;
        private FiltersListEditorControl m_filtersList;
        private SortingListEditorControl m_sortingList;
        private HelpProvider helpProvider1;

        /// <summary>
        /// Leaves the grouping and the service provider null.
        /// </summary>
        public ChartGroupingDialog()
            : this(null, null)
        {
        }

        /// <summary>
        /// The data table that supplies the field expression lists and is handed to the filter and
        /// sorting editors; it is read on load, not in the constructor.
        /// </summary>
        public DataTable Table { get; set; }

        public ChartGroupingDialog(DataGrouping grouping, IServiceProvider reportData)
        {
            InitializeComponent();
            m_grouping = grouping;
            m_reportData = reportData;
            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicID);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Filling happens here rather than in the constructor so that a Table assigned after
            // construction is already in place.
            InitControls();
        }

        private void InitControls()
        {
            m_tbName.Text = m_grouping.DynamicMembers.Grouping.Name;
            InitGroupList();
            InitComboBoxLabel();
            InitComboBoxParentGroup();
            InitFiltersList();
            InitSortingList();
        }

        // fill Sorting data
        private void InitSortingList()
        {
            m_sortingList.SortingDescriptor = m_grouping.DynamicMembers.Sorting;
            m_sortingList.Table = Table;
            m_sortingList.Initialize();
        }

        // fill filters data
        private void InitFiltersList()
        {
            m_filtersList.Filters = m_grouping.DynamicMembers.Grouping.Filters;
            m_filtersList.Table = Table;
            m_filtersList.Initialize();
        }

        // Fill combobox with parent group
        private void InitComboBoxParentGroup()
        {
            m_cbParentGroup.Text = m_grouping.DynamicMembers.Grouping.Parent;
            m_cbParentGroup.Items.AddRange(GetFieldExpressionList());
        }

        // Fill combobox with label
        private void InitComboBoxLabel()
        {
            m_cbLabel.Text = m_grouping.DynamicMembers.Label;
            m_cbLabel.Items.AddRange(GetFieldExpressionList());
        }

        // Get fields list
        private string[] GetFieldExpressionList()
        {
            return Utilites.GetFieldExpressionList(Table);
        }

        // Fill datagridview with grouping fields
        private void InitGroupList()
        {
            ((DataGridComboBoxColumn)m_dgvGroupList.Columns[0]).DropDownStyle = ComboBoxStyle.DropDown;
            ((DataGridComboBoxColumn)m_dgvGroupList.Columns[0]).Items.AddRange(GetFieldExpressionList());
            // Each existing group expression becomes one grid row holding its ToString text; the
            // grid's new-row placeholder follows them.
            foreach (GroupExpression item in m_grouping.DynamicMembers.Grouping.GroupExpressions)
                m_dgvGroupList.Rows.Add(new object[] { item.ToString() });
        }

        private void m_btnLabelExpression_Click(object sender, EventArgs e)
        {
            // The expression editor starts from the current combo text, and its result replaces
            // that text.
            m_cbLabel.Text = ExpressionUtils.EditExpression(m_cbLabel.Text, m_reportData);
        }

        private void m_btnParentGroupExpression_Click(object sender, EventArgs e)
        {
            m_cbParentGroup.Text = ExpressionUtils.EditExpression(m_cbParentGroup.Text, m_reportData);
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            string errors;
            // On failure DialogResult is left unset, so the dialog stays open with the user's
            // edits intact.
            if (!ValidateData(out errors))
            {
                MessageBox.Show(errors, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            AcceptChanged();
            DialogResult = DialogResult.OK;
        }

        // validate the information
        private bool ValidateData(out string errors)
        {
            // The message always begins with a header and ends with a footer, but it is only shown
            // when valid is false.
            errors = Strings.CannotSaveBecauseErrors + Environment.NewLine;

            string[] list;
            bool valid = true;
            // Rows.Count includes the grid's new-row placeholder, so one entered expression gives
            // 2 and passes, while no expressions give 1 and fail.
            if (m_dgvGroupList.Rows.Count < 2) // 1 - row for adding new item
            {
                errors += Strings.GroupExpressionNotSet;
                valid = false;
            }

            // Validate is called before the && so each editor always runs and fills its list, even
            // after an earlier check has failed; reversing the operands would short-circuit it.
            valid = m_filtersList.Validate(out list) && valid;
            if (list.Length > 0)
                errors += Strings.FiltersList + Environment.NewLine;
            foreach (string str in list)
                errors += str + Environment.NewLine;

            valid = m_sortingList.Validate(out list) && valid;
            if (list.Length > 0)
                errors += Strings.SortingList + Environment.NewLine;
            foreach (string str in list)
                errors += str + Environment.NewLine;

            errors += Environment.NewLine + Strings.FixErrorsAndSave;

            return valid;
        }

        // apply chanfes
        private void AcceptChanged()
        {
            m_grouping.DynamicMembers.Grouping.Name = m_tbName.Text;
            m_grouping.DynamicMembers.Grouping.GroupExpressions.Clear();
            // The new-row placeholder is skipped; each other row's first cell is cast to string
            // and wrapped in a GroupExpression, in grid order.
            foreach (DataGridViewRow item in m_dgvGroupList.Rows)
                if (!item.IsNewRow)
                    m_grouping.DynamicMembers.Grouping.GroupExpressions.Add(new GroupExpression((string)item.Cells[0].Value));
            m_grouping.DynamicMembers.Label = m_cbLabel.Text;
            m_grouping.DynamicMembers.Grouping.Parent = m_cbParentGroup.Text;
            // The model's filters are cleared, the editor commits its edits, and its Filters list
            // is then added back; this order replaces the stored filters rather than appending to
            // them.
            m_grouping.DynamicMembers.Grouping.Filters.Clear();
            m_filtersList.ApplyChanges();

            // Save new filters
            foreach (FilterDescriptor item in m_filtersList.Filters)
                m_grouping.DynamicMembers.Grouping.Filters.Add(item);

            // Sorting follows the same clear, commit and copy-back order as filters.
            m_grouping.DynamicMembers.Sorting.Clear();
            m_sortingList.ApplyChanges();

            // Save new sorting
            foreach (SortByDescriptor item in m_sortingList.SortingDescriptor)
                m_grouping.DynamicMembers.Sorting.Add(item);

        }

        private void m_btnHelp_Click(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopicID);
        }

        /// <summary>
        /// components holds the image list created with it in InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout from resources; the expression column starts as Simple, which
        /// InitGroupList changes to DropDown, and Cancel closes through its preset DialogResult.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ChartGroupingDialog));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            this.m_btnHelp = new Button();
            this.m_btnOk = new Button();
            this.m_btnCancel = new Button();
            this.m_tabControl = new TabControl();
            this.m_tbGeneral = new TabPage();
            this.m_dgvGroupList = new DataGridView();
            this.m_colExpression = new DataGridComboBoxColumn();
            this.m_cbParentGroup = new ComboBox();
            this.m_btnParentGroupExpression = new Button();
            this.m_imageList = new ImageList(this.components);
            this.label1 = new Label();
            this.m_tbName = new TextBox();
            this.m_cbLabel = new ComboBox();
            this.m_btnLabelExpression = new Button();
            this.label2 = new Label();
            this.label8 = new Label();
            this.label3 = new Label();
            this.m_tbFilters = new TabPage();
            this.m_filtersList = new FiltersListEditorControl();
            this.m_tbSorting = new TabPage();
            this.m_sortingList = new SortingListEditorControl();
            this.helpProvider1 = new HelpProvider();
            this.m_tabControl.SuspendLayout();
            this.m_tbGeneral.SuspendLayout();
            ((ISupportInitialize)(this.m_dgvGroupList)).BeginInit();
            this.m_tbFilters.SuspendLayout();
            this.m_tbSorting.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnHelp
            // 
            resources.ApplyResources(this.m_btnHelp, "m_btnHelp");
            this.m_btnHelp.Name = "m_btnHelp";
            this.m_btnHelp.UseVisualStyleBackColor = true;
            this.m_btnHelp.Click += new EventHandler(this.m_btnHelp_Click);
            // 
            // m_btnOk
            // 
            resources.ApplyResources(this.m_btnOk, "m_btnOk");
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.DialogResult = DialogResult.Cancel;
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_tabControl
            // 
            resources.ApplyResources(this.m_tabControl, "m_tabControl");
            this.m_tabControl.Controls.Add(this.m_tbGeneral);
            this.m_tabControl.Controls.Add(this.m_tbFilters);
            this.m_tabControl.Controls.Add(this.m_tbSorting);
            this.m_tabControl.Name = "m_tabControl";
            this.m_tabControl.SelectedIndex = 0;
            // 
            // m_tbGeneral
            // 
            this.m_tbGeneral.BackColor = SystemColors.Control;
            this.m_tbGeneral.Controls.Add(this.m_dgvGroupList);
            this.m_tbGeneral.Controls.Add(this.m_cbParentGroup);
            this.m_tbGeneral.Controls.Add(this.m_btnParentGroupExpression);
            this.m_tbGeneral.Controls.Add(this.label1);
            this.m_tbGeneral.Controls.Add(this.m_tbName);
            this.m_tbGeneral.Controls.Add(this.m_cbLabel);
            this.m_tbGeneral.Controls.Add(this.m_btnLabelExpression);
            this.m_tbGeneral.Controls.Add(this.label2);
            this.m_tbGeneral.Controls.Add(this.label8);
            this.m_tbGeneral.Controls.Add(this.label3);
            resources.ApplyResources(this.m_tbGeneral, "m_tbGeneral");
            this.m_tbGeneral.Name = "m_tbGeneral";
            // 
            // m_dgvGroupList
            // 
            resources.ApplyResources(this.m_dgvGroupList, "m_dgvGroupList");
            this.m_dgvGroupList.BackgroundColor = SystemColors.Window;
            this.m_dgvGroupList.BorderStyle = BorderStyle.Fixed3D;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = FontHelper.CreateFont("Tahoma", 8F);
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.m_dgvGroupList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.m_dgvGroupList.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dgvGroupList.Columns.AddRange(new DataGridViewColumn[] {
            this.m_colExpression});
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = FontHelper.CreateFont("Tahoma", 8F);
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            this.m_dgvGroupList.DefaultCellStyle = dataGridViewCellStyle2;
            this.m_dgvGroupList.MultiSelect = false;
            this.m_dgvGroupList.Name = "m_dgvGroupList";
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = SystemColors.Control;
            dataGridViewCellStyle3.Font = FontHelper.CreateFont("Tahoma", 8F);
            dataGridViewCellStyle3.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            this.m_dgvGroupList.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            // 
            // m_colExpression
            // 
            this.m_colExpression.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.m_colExpression.DropDownStyle = ComboBoxStyle.Simple;
            resources.ApplyResources(this.m_colExpression, "m_colExpression");
            this.m_colExpression.Items = ((List<object>)(resources.GetObject("m_colExpression.Items")));
            this.m_colExpression.Name = "m_colExpression";
            this.m_colExpression.Resizable = DataGridViewTriState.True;
            this.m_colExpression.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // m_cbParentGroup
            // 
            resources.ApplyResources(this.m_cbParentGroup, "m_cbParentGroup");
            this.m_cbParentGroup.FormattingEnabled = true;
            this.m_cbParentGroup.Name = "m_cbParentGroup";
            // 
            // m_btnParentGroupExpression
            // 
            resources.ApplyResources(this.m_btnParentGroupExpression, "m_btnParentGroupExpression");
            this.m_btnParentGroupExpression.ImageList = this.m_imageList;
            this.m_btnParentGroupExpression.Name = "m_btnParentGroupExpression";
            this.m_btnParentGroupExpression.UseVisualStyleBackColor = true;
            this.m_btnParentGroupExpression.Click += new EventHandler(this.m_btnParentGroupExpression_Click);
            // 
            // m_imageList
            // 
            this.m_imageList.ImageStream = ((ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
            this.m_imageList.TransparentColor = Color.Transparent;
            this.m_imageList.Images.SetKeyName(0, "ChooseColor.ico");
            this.m_imageList.Images.SetKeyName(1, "Expression.ico");
            this.m_imageList.Images.SetKeyName(2, "GroupeEditor.ico");
            this.m_imageList.Images.SetKeyName(3, "Properties.ico");
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_tbName
            // 
            resources.ApplyResources(this.m_tbName, "m_tbName");
            this.m_tbName.Name = "m_tbName";
            // 
            // m_cbLabel
            // 
            resources.ApplyResources(this.m_cbLabel, "m_cbLabel");
            this.m_cbLabel.FormattingEnabled = true;
            this.m_cbLabel.Name = "m_cbLabel";
            // 
            // m_btnLabelExpression
            // 
            resources.ApplyResources(this.m_btnLabelExpression, "m_btnLabelExpression");
            this.m_btnLabelExpression.ImageList = this.m_imageList;
            this.m_btnLabelExpression.Name = "m_btnLabelExpression";
            this.m_btnLabelExpression.UseVisualStyleBackColor = true;
            this.m_btnLabelExpression.Click += new EventHandler(this.m_btnLabelExpression_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_tbFilters
            // 
            this.m_tbFilters.BackColor = SystemColors.Control;
            this.m_tbFilters.Controls.Add(this.m_filtersList);
            resources.ApplyResources(this.m_tbFilters, "m_tbFilters");
            this.m_tbFilters.Name = "m_tbFilters";
            // 
            // m_filtersList
            // 
            resources.ApplyResources(this.m_filtersList, "m_filtersList");
            this.m_filtersList.Name = "m_filtersList";
            this.m_filtersList.Table = null;
            // 
            // m_tbSorting
            // 
            this.m_tbSorting.BackColor = SystemColors.Control;
            this.m_tbSorting.Controls.Add(this.m_sortingList);
            resources.ApplyResources(this.m_tbSorting, "m_tbSorting");
            this.m_tbSorting.Name = "m_tbSorting";
            // 
            // m_sortingList
            // 
            resources.ApplyResources(this.m_sortingList, "m_sortingList");
            this.m_sortingList.Name = "m_sortingList";
            this.m_sortingList.Table = null;
            // 
            // ChartGroupingDialog
            // 
            this.AcceptButton = this.m_btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.Controls.Add(this.m_btnHelp);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_tabControl);
            this.Controls.Add(this.m_btnOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChartGroupingDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Show;
            this.m_tabControl.ResumeLayout(false);
            this.m_tbGeneral.ResumeLayout(false);
            this.m_tbGeneral.PerformLayout();
            ((ISupportInitialize)(this.m_dgvGroupList)).EndInit();
            this.m_tbFilters.ResumeLayout(false);
            this.m_tbSorting.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
