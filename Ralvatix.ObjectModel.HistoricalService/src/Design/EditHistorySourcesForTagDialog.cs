/*
 * Shows a grid with one row per distinct attribute (name plus value type) found on the tags of one
 * or more history-source builders, and one checkbox column per history settings group taken from
 * the historical manager service. When the dialog is shown it adds the group columns, then the
 * attribute rows, then fills the checkboxes from the builders' current group-to-attribute lists.
 * On OK it reads the grid back and replaces each builder in the list with a new one that keeps the
 * same owner, tag name and key. Callers read the edited builders through Builders.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalService.Resources;

using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
    class EditHistorySourcesForTagDialog : Form
    {
        /// <summary>
        /// Each int key is chosen by the caller and also keys m_attributes. OnOKButton assigns new
        /// entries by index, so the list must allow element replacement; the one-element array
        /// built by the single-builder constructor does.
        /// </summary>
        private readonly IList<KeyValuePair<int, TagHistorySourceBuilder>> m_builders;
        /// <summary>
        /// Maps each builder key to the attribute descriptors of that builder's tag, or to an empty
        /// list when the stored object or tag descriptor is missing. AddAttributes fills it and
        /// ApplySettingsForBuilders uses it to test whether a builder has an attribute. Duplicate
        /// builder keys make Dictionary.Add throw.
        /// </summary>
        private Dictionary<int, List<AttributeDescriptor>> m_attributes;
        /// <summary>
        /// Carries a cell's ThreeState flag from the dirty-state handler, which clears it, to the
        /// value-changed handler, which restores it.
        /// </summary>
        private bool _prevCellThreeState = false;
        private const string HelpTopicId = "AttributeTrendingSettings";

        private IContainer components;
        private Button m_cancelButton;
        private Button m_OKButton;
        private Button m_helpButton;
        private Label m_bottomLabel;
        private DataGridView m_dataGridView;
        private DataGridViewTextBoxColumn m_nameColumn;
        private DataGridViewTextBoxColumn m_typeColumn;
        private HelpProvider helpProvider1;

        /// <summary>
        /// An empty list is accepted; OnShown then leaves the grid with only its name and type
        /// columns.
        /// </summary>
        public EditHistorySourcesForTagDialog(IList<KeyValuePair<int, TagHistorySourceBuilder>> builders)
        {
            Constraints.CheckNotNull(builders, "builders");
            m_builders = builders;

            InitializeComponent();
            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);
        }


        /// <summary>
        /// The single builder is stored under key 0.
        /// </summary>
        public EditHistorySourcesForTagDialog(TagHistorySourceBuilder builder)
        {
            Constraints.CheckNotNull(builder, "builder");
            m_builders = new KeyValuePair<int, TagHistorySourceBuilder>[1];
            m_builders[0] = new KeyValuePair<int, TagHistorySourceBuilder>(0, builder);

            InitializeComponent();
            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);
        }

        public IList<KeyValuePair<int, TagHistorySourceBuilder>> Builders
        {
            get { return m_builders; }
        }

        /// <summary>
        /// Order matters here. Group columns must exist before AddAttributes, because its row
        /// prototype gets one checkbox cell per column. Rows must exist before any settings are
        /// applied. m_attributes is recreated on every show. With two or more builders the cells
        /// show an aggregate state; otherwise they show the one builder's settings directly.
        /// </summary>
        private void OnShown(object sender, EventArgs e)
        {
            if (m_builders.Count == 0)
            {
                return;
            }
            EnabledForm(false);
            m_attributes = new Dictionary<int, List<AttributeDescriptor>>();
            AddSettingsGroupColumns();
            // The progress UI expects one step per builder, and AddAttributes calls DoStep once
            // for each.
            using (LongProcessUI _LongProcessUI = new LongProcessUI(m_builders.Count, Strings.WaitForUpdatingAttributes))
            {
                AddAttributes();
            }
            if (m_builders.Count >= 2)
            {
                ApplySettingsForBuilders();
            }
            else
            {
                ApplySettingsForSingleBuilder();
            }
            EnabledForm(true);
            m_dataGridView.AutoResizeRows();
        }

        /// <summary>
        /// For each builder and each group column, this collects the tag's attributes whose row,
        /// matched by name and value type, holds a checked value. Groups that end up with no
        /// attributes are left out of the new builder. A builder whose stored object or tag
        /// descriptor is missing keeps its old entry unchanged.
        /// </summary>
        private void OnOKButton(object sender, EventArgs e)
        {
            EnabledForm(false);
            int count = m_builders.Count;
            using (LongProcessUI _LongProcessUI = new LongProcessUI(count, Strings.WaitForUpdatingAttributes))
            {
                for (int i = 0; i < count; i++)
                {
                    TagHistorySourceBuilder builder = m_builders[i].Value;
                    ITaggedObjectTreeNode node = builder.Owner;
                    string tagName = builder.TagName;
                    LongProcessUI.DoStep(((ObjectTreeNode)node).FullName + "." + tagName);
                    TaggedObject tObject = (TaggedObject)node.StoredObject;
                    if (tObject != null)
                    {
                        TagDescriptor tagDescriptor = tObject.TagDescriptors[tagName];
                        if (tagDescriptor != null)
                        {
                            List<KeyValuePair<Guid, string[]>> settingsAndAttrs = new List<KeyValuePair<Guid, string[]>>(20);
                            DataGridViewColumnCollection columns = m_dataGridView.Columns;
                            // Columns 0 and 1 hold the name and type; every column from 2 on
                            // carries its IHistorySettingsGroup in Tag.
                            for (int j = 2; j < columns.Count; j++)
                            {
                                IHistorySettingsGroup settingsGroup = (IHistorySettingsGroup)columns[j].Tag;
                                List<string> attrs = new List<string>(100);
                                foreach (AttributeDescriptor a in tagDescriptor.AttributeDescriptors)
                                {
                                    string name = a.Name;
                                    foreach (DataGridViewRow r in m_dataGridView.Rows)
                                    {
                                        DataGridViewCellCollection cells = r.Cells;
                                        object value = cells[j].Value;
                                        // A null value means the cell was never set or edited, so
                                        // the attribute is skipped. Rows are matched by the
                                        // TypeCode kept in the type cell's Tag, not by the
                                        // displayed value.
                                        if (cells[0].Value.Equals(name) &&
                                            (TypeCode)cells[1].Tag == a.ValueType && value != null)
                                        {
                                            // Both forms are tested because cells set by the apply
                                            // methods hold either bool or CheckState, and an
                                            // edited two-state cell holds a bool. A false or
                                            // Unchecked value drops the attribute.
                                            if (value.Equals(CheckState.Checked) || value.Equals(true))
                                            {
                                                attrs.Add(name);
                                            }
                                            else if (value.Equals(CheckState.Indeterminate))
                                            {
                                                // An indeterminate cell keeps each builder's
                                                // previous membership. For example, suppose builders
                                                // A and B both have attribute V, A lists V under
                                                // group G and B does not. The cell stays
                                                // indeterminate, so A keeps V in G and B still
                                                // leaves it out.
                                                foreach (KeyValuePair<Guid, string[]> kvp in builder.SettingsGroupAndAttributes)
                                                {
                                                    if (kvp.Key == settingsGroup.Id)
                                                    {
                                                        foreach (string attrName in kvp.Value)
                                                        {
                                                            if (attrName == name)
                                                            {
                                                                attrs.Add(name);
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                if (attrs.Count > 0)
                                {
                                    settingsAndAttrs.Add( new KeyValuePair<Guid, string[]>(settingsGroup.Id, attrs.ToArray()) );
                                }
                            }
                            // The original key is kept so the caller can match each result to its
                            // input.
                            builder = new TagHistorySourceBuilder(builder.Owner, builder.TagName, settingsAndAttrs.ToArray());
                            m_builders[i] = new KeyValuePair<int, TagHistorySourceBuilder>(m_builders[i].Key, builder);
                        }
                    }
                }
            }
            EnabledForm(true);
        }

        /// <summary>
        /// When a three-state checkbox in a group column starts changing, it is made two-state. The
        /// user's click then toggles only between checked and unchecked and never cycles back to
        /// indeterminate. The previous flag is saved so it can be restored.
        /// </summary>
        private void m_dataGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (m_dataGridView.CurrentCell != null && m_dataGridView.CurrentCell.ColumnIndex > 1 &&
                m_dataGridView.CurrentCell is DataGridViewCheckBoxCell)
            {
                bool curThreeState = (m_dataGridView.CurrentCell as DataGridViewCheckBoxCell).ThreeState;
                _prevCellThreeState = curThreeState;
                if (curThreeState)
                {
                    (m_dataGridView.CurrentCell as DataGridViewCheckBoxCell).ThreeState = false;
                }
            }
        }

        private void m_dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // The bounds check excludes the name and type columns as well as header or
            // out-of-range indexes.
            if (e.ColumnIndex > 1 && e.ColumnIndex < m_dataGridView.ColumnCount && 
                e.RowIndex > -1 && e.RowIndex < m_dataGridView.RowCount)
            {
                DataGridViewCheckBoxCell cell = m_dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewCheckBoxCell;
                // Restoring only after a user edit leaves ThreeState alone for values set in code,
                // such as those set by ApplySettingsForBuilders.
                if (cell != null && cell.EditingCellValueChanged)
                {
                    cell.ThreeState = _prevCellThreeState;
                }
            }
        }
        /// <summary>
        /// The service is taken from the first builder's owner, which must be a
        /// ProjectItemBoundObject. If no historical manager is returned, no group columns are added
        /// and the later steps see only the name and type columns.
        /// </summary>
        private void AddSettingsGroupColumns()
        {
            IHistoricalManager historicalManager = (IHistoricalManager)((ProjectItemBoundObject)m_builders[0].
                Value.Owner).GetService(typeof(IHistoricalManager));
            if (historicalManager == null)
            {
                return;
            }

            foreach (IHistorySettingsGroup settingsGroup in historicalManager.HistorySettingsGroups)
            {
                // Columns are three-state only when there is more than one builder, so an
                // aggregate can show as indeterminate.
                DataGridViewCheckBoxColumn cBoxColumn = new DataGridViewCheckBoxColumn(m_builders.Count > 1);
                cBoxColumn.Tag = settingsGroup;
                cBoxColumn.HeaderText = settingsGroup.Name;
                if (cBoxColumn.ThreeState)
                {
                    // Cells whose value is still null display as unchecked instead of blank.
                    cBoxColumn.DefaultCellStyle = new DataGridViewCellStyle() { NullValue = CheckState.Unchecked };
                }
                m_dataGridView.Columns.Add(cBoxColumn);
            }
        }

        /// <summary>
        /// The rows form the union of all builders' tag attributes, with duplicates removed by name
        /// and value type. Two attributes with the same name but different types get separate rows.
        /// Every builder, even one with no stored object or tag, gets an entry in m_attributes.
        /// </summary>
        private void AddAttributes()
        {
            DataGridViewRow rowPrototype = new DataGridViewRow();
            rowPrototype.Cells.Add(new DataGridViewTextBoxCell());
            rowPrototype.Cells.Add(new DataGridViewTextBoxCell());
            for (int i = 2; i < m_dataGridView.Columns.Count; i++)
            {
                // A cloned prototype gives each row one checkbox cell per group column,
                // three-state under the same rule as the columns.
                rowPrototype.Cells.Add(new DataGridViewCheckBoxCell(m_builders.Count > 1));
            }

            foreach (KeyValuePair<int, TagHistorySourceBuilder> kvp in m_builders)
            {
                LongProcessUI.DoStep(((ObjectTreeNode)kvp.Value.Owner).FullName + "." + kvp.Value.TagName);
                List<AttributeDescriptor> outAttrs = new List<AttributeDescriptor>();
                TaggedObject tObject = (TaggedObject)kvp.Value.Owner.StoredObject;
                if (tObject != null)
                {
                    TagDescriptor tagDescriptor = tObject.TagDescriptors[kvp.Value.TagName];
                    if (tagDescriptor != null)
                    {
                        foreach (AttributeDescriptor a in tagDescriptor.AttributeDescriptors)
                        {
                            outAttrs.Add(a);
                            bool needAdd = true;
                            foreach (DataGridViewRow r in m_dataGridView.Rows)
                            {
                                // A linear scan over the existing rows finds duplicates, so the
                                // cost grows with rows times attributes.
                                if (r.Cells[0].Value.Equals(a.Name) && (TypeCode)r.Cells[1].Tag == a.ValueType)
                                {
                                    needAdd = false;
                                    break;
                                }
                            }
                            if (needAdd)
                            {
                                DataGridViewRow rowToAdd = (DataGridViewRow)rowPrototype.Clone();
                                rowToAdd.Cells[0].Value = a.Name;
                                rowToAdd.Cells[1].Value = a.ValueType;
                                // The TypeCode is also kept in Tag so that later matching does not
                                // depend on the cell's displayed value.
                                rowToAdd.Cells[1].Tag = a.ValueType;
                                m_dataGridView.Rows.Add(rowToAdd);
                            }
                        }
                    }
                }
                m_attributes.Add(kvp.Key, outAttrs);
            }
        }

        /// <summary>
        /// This marks true every row whose name appears in the builder's list for the column's
        /// group id. The match here is by name only, so rows with the same name but different types
        /// are all checked. Cells that do not match stay null, which reads as unchecked.
        /// </summary>
        private void ApplySettingsForSingleBuilder()
        {
            if (m_builders.Count != 1)
            {
                return;
            }
            foreach (KeyValuePair<Guid, string[]> kvp in m_builders[0].Value.SettingsGroupAndAttributes)
            {
                for (int i = 0; i < kvp.Value.Length; i++)
                {
                    for (int j = 2; j < m_dataGridView.Columns.Count; j++)
                    {
                        if (((IHistorySettingsGroup)m_dataGridView.Columns[j].Tag).Id.Equals(kvp.Key))
                        {
                            foreach(DataGridViewRow row in m_dataGridView.Rows)
                            {
                                if (row.Cells[0].Value.Equals(kvp.Value[i]))
                                {
                                    row.Cells[j].Value = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value type of the first descriptor with the given name on the builder's tag.
        /// It throws ArgumentException, with the name as the parameter name, when no descriptor has
        /// that name.
        /// </summary>
        private static TypeCode GetAttributeType(TagHistorySourceBuilder builder, string attributeName)
        {
            Constraints.ParameterNotNull(builder, "builder");
            Constraints.ParameterNotNullOrEmpty(attributeName, "attributeName");
            foreach (AttributeDescriptor attrDescr in ((TaggedObject)builder.Owner.StoredObject).TagDescriptors[builder.TagName].AttributeDescriptors)
            {
                if (attrDescr.Name == attributeName)
                {
                    return attrDescr.ValueType;
                }
            }
            throw new System.ArgumentException(Strings.AttributeNotExist, attributeName);
        }

        /// <summary>
        /// For each row and group, count is the number of times the row's name is listed under the
        /// group by builders that have an attribute with that name and type. attrCount is the
        /// number of builders that have that attribute. For example, with three builders, two
        /// having attribute V of this type and one of those listing V under G, count is 1 and
        /// attrCount is 2, so the cell is indeterminate. If both list V, the cell is Checked. If
        /// none list it, the cell is false.
        /// </summary>
        private void ApplySettingsForBuilders()
        {
            foreach (DataGridViewRow row in m_dataGridView.Rows)
            {
                string attrName = (string)row.Cells[0].Value;
                TypeCode attrType = (TypeCode)row.Cells[1].Tag;
                for (int i = 2; i < m_dataGridView.Columns.Count; i++)
                {
                    IHistorySettingsGroup settingsGroup = (IHistorySettingsGroup)m_dataGridView.Columns[i].Tag;
                    int count = 0;
                    int attrCount = 0;
                    foreach (KeyValuePair<int, TagHistorySourceBuilder> kvp in m_builders)
                    {
                        foreach (KeyValuePair<Guid, string[]> kvp1 in kvp.Value.SettingsGroupAndAttributes)
                        {
                            if (settingsGroup.Id.Equals(kvp1.Key))
                            {
                                foreach (string str in kvp1.Value)
                                {
                                    if (str == attrName && m_attributes[kvp.Key].Exists(
                                        delegate(AttributeDescriptor attrDescr)
                                        {
                                            return attrDescr.Name == str && attrDescr.ValueType == attrType;
                                        }))
                                    {
                                        count++;
                                    }
                                }
                            }
                        }
                        if (m_attributes[kvp.Key].Exists(
                             delegate(AttributeDescriptor attrDescr)
                             {
                                 return attrDescr.Name == attrName && attrDescr.ValueType == attrType;
                             }))
                        {
                            attrCount++;
                        }
                    }
                    if (count == 0)
                    {
                        row.Cells[i].Value = false;
                    }
                    else if (count == attrCount)
                    {
                        row.Cells[i].Value = CheckState.Checked;
                    }
                    else
                    {
                        row.Cells[i].Value = CheckState.Indeterminate;
                    }
                }
            }
        }

        /// <summary>
        /// Disabling the whole form blocks user input while the grid is being built or read.
        /// </summary>
        private void EnabledForm(bool flag)
        {
            this.Enabled = flag;
        }

        private void OnHelpButton(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopicId);
        }

        /// <summary>
        /// Releases the designer components container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only the name and type columns are created here; OnShown appends the group columns
        /// later. The OK and Cancel buttons close the dialog through DialogResult, and the OK click
        /// handler rewrites the builders before the dialog closes.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EditHistorySourcesForTagDialog));
            this.m_cancelButton = new Button();
            this.m_OKButton = new Button();
            this.m_helpButton = new Button();
            this.m_bottomLabel = new Label();
            this.m_dataGridView = new DataGridView();
            this.m_nameColumn = new DataGridViewTextBoxColumn();
            this.m_typeColumn = new DataGridViewTextBoxColumn();
            this.helpProvider1 = new HelpProvider();
            ((ISupportInitialize)(this.m_dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.DialogResult = DialogResult.Cancel;
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.UseVisualStyleBackColor = true;
            // 
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = DialogResult.OK;
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new EventHandler(this.OnOKButton);
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.m_helpButton.Name = "m_helpButton";
            this.m_helpButton.UseVisualStyleBackColor = true;
            this.m_helpButton.Click += new EventHandler(this.OnHelpButton);
            // 
            // m_bottomLabel
            // 
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = BorderStyle.Fixed3D;
            this.m_bottomLabel.Name = "m_bottomLabel";
            // 
            // m_dataGridView
            // 
            this.m_dataGridView.AllowUserToAddRows = false;
            this.m_dataGridView.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
            this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_dataGridView.BorderStyle = BorderStyle.Fixed3D;
            this.m_dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dataGridView.Columns.AddRange(new DataGridViewColumn[] {
            this.m_nameColumn,
            this.m_typeColumn});
            this.m_dataGridView.Name = "m_dataGridView";
            this.m_dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.m_dataGridView.CellValueChanged += new DataGridViewCellEventHandler(this.m_dataGridView_CellValueChanged);
            this.m_dataGridView.CurrentCellDirtyStateChanged += new EventHandler(this.m_dataGridView_CurrentCellDirtyStateChanged);
            // 
            // m_nameColumn
            // 
            resources.ApplyResources(this.m_nameColumn, "m_nameColumn");
            this.m_nameColumn.Name = "m_nameColumn";
            this.m_nameColumn.ReadOnly = true;
            // 
            // m_typeColumn
            // 
            resources.ApplyResources(this.m_typeColumn, "m_typeColumn");
            this.m_typeColumn.Name = "m_typeColumn";
            this.m_typeColumn.ReadOnly = true;
            // 
            // EditHistorySourcesForTagDialog
            // 
            this.AcceptButton = this.m_OKButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_dataGridView);
            this.Controls.Add(this.m_bottomLabel);
            this.Controls.Add(this.m_helpButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_cancelButton);
            this.helpProvider1.SetHelpNavigator(this, ((HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MinimizeBox = false;
            this.Name = "EditHistorySourcesForTagDialog";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Show;
            this.Shown += new EventHandler(this.OnShown);
            ((ISupportInitialize)(this.m_dataGridView)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
