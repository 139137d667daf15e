/*
 * Lets the user edit the settings of one OPC DA group on a Windows Forms page. The constructor
 * sets the ranges of the numeric editors first. It then loads the group's values, or defaults when
 * there is no group, and only after that attaches the change handlers, so only later edits mark
 * the page dirty. Validate flags the first invalid field through the error provider. ApplyChanges
 * copies the editor values back into the group. The refresh-attributes interval is shown in
 * seconds and converted to and from the group's milliseconds.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Ralvatix.ObjectModel.OPCDAConnector.Resources;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using System;
using System.ComponentModel;
using Ralvatix.Clients.OPCDAClient;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.OPCDAConnector.Design
{
    /// <summary>
    /// Property sheet page that edits one OPCDAGroup. Validate checks the entries and ApplyChanges
    /// writes them back.
    /// </summary>
    internal sealed class OPCDAGroupSettingsControl : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
    {
        /// <summary>
        /// Group being edited. It is null after the parameterless constructor, and then
        /// ApplyChanges has nothing to write to.
        /// </summary>
        private OPCDAGroup m_group;
        /// <summary>
        /// Backing field for IsDirty. It is set by OnDataChanged and reset to false at the end of
        /// the constructor.
        /// </summary>
        private bool m_isDirty;

        /// <summary>
        /// Owns the error provider and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private GroupBox m_tagsGroupBox;
        private CheckBox m_refreshCheckBox;
        private Label m_refreshIntervalLabel;
        private Label m_dimension1Label;
        private NumericUpDown m_refreshIntervalUpDown;
        private GroupBox m_attributesGroupBox;
        private Label m_dimenstion2Label;
        private NumericUpDown m_refreshAttributesIntervalUpDown;
        private Label m_refreshAttributesIntervalLabel;
        private CheckBox m_refreshAttributesCheckBox;
        /// <summary>
        /// Shows the message from Validate beside the one editor that failed.
        /// </summary>
        private ErrorProvider m_errorProvider;
        /// <summary>
        /// Holds two items. Index 0 maps to Device and index 1 maps to Cache, both when loading and
        /// when applying.
        /// </summary>
        private ComboBox m_dataSourceComboBox;
        private Label m_dataSourceTypeLabel;
        private Label m_seadBandMeasureLabel;
        private TextBox m_deadbandEdit;
        private Label m_deadBandLabel;
        private CheckBox m_asyncReadCheck;
        private CheckBox m_initialRefreshAttributesCheck;
        private Label m_initializationIntervalMeasureLabel;
        private NumericUpDown m_initializationIntervalEdit;
        private Label m_initializationIntervalLabel;
        private CheckBox m_deleteNotActiveGroup;
        private CheckBox m_isWriteWithoutSaveCheckBox;

        /// <summary>
        /// Passes null, so the editors get the defaults branch and ApplyChanges later returns
        /// without writing.
        /// </summary>
        public OPCDAGroupSettingsControl()
            : this(null)
        {
        }

        /// <summary>
        /// The steps run in a fixed order: build the controls, set the ranges, load the values,
        /// attach the handlers, then clear the dirty flag.
        /// </summary>
        public OPCDAGroupSettingsControl(OPCDAGroup group)
        {
            m_group = group;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Makes the page fill whatever parent it is placed in.
            Dock = DockStyle.Fill;

            //
            // Preparing controls
            //

            m_initializationIntervalEdit.Minimum = 100;
            // The ranges must be set before any Value is assigned. NumericUpDown throws
            // ArgumentOutOfRangeException for a Value outside Minimum..Maximum, and the default
            // Maximum of 100 would reject 250.
            m_initializationIntervalEdit.Maximum = Int32.MaxValue;

            // Matches the 100 to Int32.MaxValue range that Validate checks again.
            m_refreshIntervalUpDown.Minimum = 100;
            m_refreshIntervalUpDown.Maximum = Int32.MaxValue;

            m_refreshAttributesIntervalUpDown.Minimum = 1; //in seconds
            // The cap keeps seconds * 1000 inside int. For example, 2147483 s * 1000 = 2147483000
            // ms, which is below Int32.MaxValue.
            m_refreshAttributesIntervalUpDown.Maximum = Int32.MaxValue / 1000;

            // SelectedIndexChanged is already wired in InitializeComponent, so this assignment can
            // set the dirty flag. The flag is cleared again at the end of the constructor.
            m_dataSourceComboBox.SelectedIndex = 0;

            //
            // Initialize controls with initial data, if available
            //
            if (group != null)
            {
                m_refreshCheckBox.Checked = @group.IsRefreshEnabled;
                m_refreshAttributesCheckBox.Checked = @group.IsRefreshAttributesEnabled;
                // The group's intervals must be at least 100 here, or the Value setter throws.
                m_initializationIntervalEdit.Value = @group.InitializationInterval;
                // Like the initialization interval, ReadInterval must be within 100 to
                // Int32.MaxValue or the setter throws.
                m_refreshIntervalUpDown.Value = @group.ReadInterval;
                m_deleteNotActiveGroup.Checked = @group.IsDeleteNoActiveGroup;
                // The group stores milliseconds and the control shows whole seconds, so integer
                // division truncates: 12500 ms shows as 12 s. A stored value below 1000 ms gives
                // 0, which is below Minimum and throws.
                m_refreshAttributesIntervalUpDown.Value = @group.ReadAttributesInterval / 1000;
                // The text follows the current UI culture's number format, and Validate and
                // ApplyChanges parse it back with that same culture.
                m_deadbandEdit.Text = @group.DeadBand.ToString(CultureInfo.CurrentUICulture);
                m_asyncReadCheck.Checked = @group.IsAsyncRead;
                m_initialRefreshAttributesCheck.Checked = @group.IsInitialRefreshAttributesEnabled;
                m_isWriteWithoutSaveCheckBox.Checked = @group.IsWriteWithoutSave;

                // Any source other than Device is shown as index 1 and is written back as Cache.
                if (@group.DataSourceType == OPCDataSource.Device)
                    m_dataSourceComboBox.SelectedIndex = 0;
                else
                    m_dataSourceComboBox.SelectedIndex = 1;

                // Every editor is disabled so a read-only group cannot be edited. ApplyChanges
                // refuses to write it in any case.
                if (@group.IsReadOnly)
                {
                    m_initializationIntervalEdit.Enabled = false;
                    m_refreshCheckBox.Enabled = false;
                    m_refreshAttributesCheckBox.Enabled = false;

                    m_refreshIntervalUpDown.Enabled = false;
                    m_refreshAttributesIntervalUpDown.Enabled = false;
                    m_initialRefreshAttributesCheck.Enabled = false;
                    m_dataSourceComboBox.Enabled = false;

                    m_deadbandEdit.Enabled = false;
                    m_asyncReadCheck.Enabled = false;
                    m_deleteNotActiveGroup.Enabled = false;
                    m_isWriteWithoutSaveCheckBox.Enabled = false;
                }
            }
            else
            {
                // These are the defaults used when no group is given.
                m_deadbandEdit.Text = "0";
                // Check boxes keep their designer states in this branch. Refresh, async read,
                // delete-not-active, write-without-save and initial attribute refresh start
                // checked, and attribute refresh starts unchecked.
                m_initializationIntervalEdit.Value = 250;
                m_refreshIntervalUpDown.Value = 250;
                m_refreshAttributesIntervalUpDown.Value = 10;
            }

            // These handlers are attached only after the fields are filled above, so loading the
            // group's values does not reach OnDataChanged through them. The data source combo box
            // is wired separately, in InitializeComponent.
            m_refreshCheckBox.CheckedChanged += OnDataChanged;
            m_initializationIntervalEdit.ValueChanged += OnDataChanged;
            m_initialRefreshAttributesCheck.CheckedChanged += OnDataChanged;
            m_refreshAttributesCheckBox.CheckedChanged += OnDataChanged;
            m_refreshIntervalUpDown.ValueChanged += OnDataChanged;
            m_refreshAttributesIntervalUpDown.ValueChanged += OnDataChanged;
            m_deadbandEdit.TextChanged += OnDataChanged;
            m_asyncReadCheck.CheckedChanged += OnDataChanged;
            m_deleteNotActiveGroup.CheckedChanged += OnDataChanged;
            m_isWriteWithoutSaveCheckBox.CheckedChanged += OnDataChanged;
            // Needed because the combo box handler fired during loading. Without this line a
            // freshly opened page would report IsDirty as true.
            m_isDirty = false;
        }

        #region public properties

        /// <summary>
        /// Reads the live control rather than the group, so it reflects edits that have not been
        /// applied.
        /// </summary>
        public bool IsRefreshEnabled
        {
            get
            {
                return m_refreshCheckBox.Checked;
            }
        }

        public bool IsRefreshAttributesEnabled
        {
            get
            {
                return m_refreshAttributesCheckBox.Checked;
            }
        }

        /// <summary>
        /// The decimal Value is truncated to int. The Maximum keeps the result inside int.
        /// </summary>
        public int ReadInterval
        {
            get
            {
                return (int)m_refreshIntervalUpDown.Value;
            }
        }

        /// <summary>
        /// For example, 10 shown seconds returns 10000.
        /// </summary>
        public int ReadAttributesInterval
        {
            get
            {
                // Milliseconds, converted from the seconds shown in the control.
                return ((int)m_refreshAttributesIntervalUpDown.Value) * 1000;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Checks run in this order: initialization interval, refresh interval, attribute interval,
        /// deadband. Each failure message is formatted from the offending value and the allowed
        /// minimum and maximum.
        /// </summary>
        public bool Validate(out string message)
        {
            // This drops the error icons left by the previous call. Checks stop at the first
            // failure, so at most one field is flagged.
            m_errorProvider.Clear();

            if (m_initializationIntervalEdit.Value < 100 || m_initializationIntervalEdit.Value > Int32.MaxValue)
            {
                message = StringUtilities.Format(Strings.InvalidInitializationInterval, m_initializationIntervalEdit.Value, 100,
                                                 Int32.MaxValue);
                m_errorProvider.SetError(m_initializationIntervalEdit, message);
                return false;
            }

            if (m_refreshIntervalUpDown.Value < 100 || m_refreshIntervalUpDown.Value > Int32.MaxValue)
            {
                message = StringUtilities.Format(Strings.InvalidRefreshInterval, m_refreshIntervalUpDown.Value, 100,
                                                 Int32.MaxValue);
                m_errorProvider.SetError(m_refreshIntervalUpDown, message);
                return false;
            }

            // Value is decimal, so multiplying by 1000 cannot overflow during the comparison.
            if (m_refreshAttributesIntervalUpDown.Value * 1000 < 1000 || m_refreshAttributesIntervalUpDown.Value * 1000 > Int32.MaxValue)
            {
                message = StringUtilities.Format(Strings.InvalidRefreshAttributesInterval, m_refreshIntervalUpDown.Value * 1000, 1,
                                                 Int32.MaxValue/1000);
                m_errorProvider.SetError(m_refreshAttributesIntervalUpDown, message);
                return false;
            }

            float deadBand;
            // If parsing fails, deadBand is left at 0, so empty or unparsable text passes this
            // check as 0. Parsing uses the same culture that formatted the text in the
            // constructor.
            float.TryParse(m_deadbandEdit.Text, NumberStyles.Any, CultureInfo.CurrentUICulture, out deadBand);
            // For example, "150" fails with 150 and "-5" fails with -5, while "12.5" passes in a
            // culture that uses a point as the decimal separator.
            if (deadBand < 0f || deadBand > 100f)
            {
                message = StringUtilities.Format(Strings.InvalidDeadBandInterval, deadBand, 0, 100);
                m_errorProvider.SetError(m_deadbandEdit, message);
                return false;
            }

            // On success the out message is empty rather than null.
            message = string.Empty;
            return true;
        }

        /// <summary>
        /// Does not call Validate and does not clear IsDirty. Callers decide both.
        /// </summary>
        public void ApplyChanges()
        {
            // Nothing is written when there is no group (the parameterless constructor) or when
            // the group is read-only. IsDirty is left unchanged.
            if (m_group == null || m_group.IsReadOnly)
            {
                return;
            }

            m_group.IsRefreshEnabled = m_refreshCheckBox.Checked;
            // The decimal cast cannot exceed int because Maximum is Int32.MaxValue.
            m_group.InitializationInterval = (int)m_initializationIntervalEdit.Value;
            m_group.ReadInterval = (int)m_refreshIntervalUpDown.Value;
            m_group.IsDeleteNoActiveGroup = m_deleteNotActiveGroup.Checked;

            m_group.IsRefreshAttributesEnabled = m_refreshAttributesCheckBox.Checked;
            // Converts seconds to milliseconds, for example 10 becomes 10000. The Maximum of
            // Int32.MaxValue / 1000 keeps the product inside int.
            m_group.ReadAttributesInterval = ((int)m_refreshAttributesIntervalUpDown.Value) * 1000;
            m_group.IsInitialRefreshAttributesEnabled = m_initialRefreshAttributesCheck.Checked;

            // Index 0 means Device and any other index means Cache. The constructor uses the same
            // mapping, so the item order set in InitializeComponent must stay the same.
            m_group.DataSourceType = (m_dataSourceComboBox.SelectedIndex == 0 ? Ralvatix.Clients.OPCDAClient.OPCDataSource.Device : Ralvatix.Clients.OPCDAClient.OPCDataSource.Cache);
            m_group.IsWriteWithoutSave = m_isWriteWithoutSaveCheckBox.Checked;

            // deadband
            float deadBand;
            // This repeats the parse done in Validate and clamps the result to 0..100, so the
            // group never receives a value outside that range.
            float.TryParse(m_deadbandEdit.Text, NumberStyles.Any, CultureInfo.CurrentUICulture, out deadBand);
            // For example, "120" is stored as 100 and "-3" as 0. Unparsable text is stored as 0.
            if (deadBand < 0)
            {
                deadBand = 0;
            }
            if (deadBand > 100)
            {
                deadBand = 100;
            }

            m_group.DeadBand = deadBand;
            m_group.IsAsyncRead = m_asyncReadCheck.Checked;
        }

        #endregion

        #region IDirtyState Members

        /// <summary>
        /// The setter lets callers clear the flag, for instance after applying. Nothing in this
        /// class clears it except the constructor.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return m_isDirty;
            }
            set
            {
                m_isDirty = value;
            }
        }

        #endregion

        #region IHelpAvailable Members

        /// <summary>
        /// Always true, so help is offered for this page.
        /// </summary>
        public bool IsHelpAvailable
        => true;

        public void ShowHelp()
        {
            // Passes this control and the topic key to HelpUtilities.
            HelpUtilities.ShowTopic(this, "opcda_group_settings");
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Shared by every editor, including the data source combo box wired in
        /// InitializeComponent.
        /// </summary>
        private void OnDataChanged(object sender, EventArgs e)
        {
            // This only ever sets the flag. Clearing it is left to whoever uses the IsDirty
            // setter.
            IsDirty = true;
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposing components releases the error provider. The base call disposes the child
        /// controls.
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
        /// Creates the controls with layout suspended and applies localized text and layout from
        /// the resource file by control name. It fills the data source items in the order the index
        /// mapping relies on, sets the designer check states, and wires only the combo box change
        /// handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OPCDAGroupSettingsControl));
            this.m_tagsGroupBox = new GroupBox();
            this.m_dataSourceComboBox = new ComboBox();
            this.m_dataSourceTypeLabel = new Label();
            this.m_seadBandMeasureLabel = new Label();
            this.m_initializationIntervalMeasureLabel = new Label();
            this.m_dimension1Label = new Label();
            this.m_deadbandEdit = new TextBox();
            this.m_deadBandLabel = new Label();
            this.m_initializationIntervalEdit = new NumericUpDown();
            this.m_refreshIntervalUpDown = new NumericUpDown();
            this.m_initializationIntervalLabel = new Label();
            this.m_refreshIntervalLabel = new Label();
            this.m_deleteNotActiveGroup = new CheckBox();
            this.m_isWriteWithoutSaveCheckBox = new CheckBox();
            this.m_asyncReadCheck = new CheckBox();
            this.m_refreshCheckBox = new CheckBox();
            this.m_attributesGroupBox = new GroupBox();
            this.m_dimenstion2Label = new Label();
            this.m_refreshAttributesIntervalUpDown = new NumericUpDown();
            this.m_refreshAttributesIntervalLabel = new Label();
            this.m_initialRefreshAttributesCheck = new CheckBox();
            this.m_refreshAttributesCheckBox = new CheckBox();
            this.m_errorProvider = new ErrorProvider(this.components);
            this.m_tagsGroupBox.SuspendLayout();
            ((ISupportInitialize)(this.m_initializationIntervalEdit)).BeginInit();
            ((ISupportInitialize)(this.m_refreshIntervalUpDown)).BeginInit();
            this.m_attributesGroupBox.SuspendLayout();
            ((ISupportInitialize)(this.m_refreshAttributesIntervalUpDown)).BeginInit();
            ((ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.SuspendLayout();
            //
            // m_tagsGroupBox
            //
            this.m_tagsGroupBox.AccessibleDescription = null;
            this.m_tagsGroupBox.AccessibleName = null;
            resources.ApplyResources(this.m_tagsGroupBox, "m_tagsGroupBox");
            this.m_tagsGroupBox.BackgroundImage = null;
            this.m_tagsGroupBox.Controls.Add(this.m_dataSourceComboBox);
            this.m_tagsGroupBox.Controls.Add(this.m_dataSourceTypeLabel);
            this.m_tagsGroupBox.Controls.Add(this.m_seadBandMeasureLabel);
            this.m_tagsGroupBox.Controls.Add(this.m_initializationIntervalMeasureLabel);
            this.m_tagsGroupBox.Controls.Add(this.m_dimension1Label);
            this.m_tagsGroupBox.Controls.Add(this.m_deadbandEdit);
            this.m_tagsGroupBox.Controls.Add(this.m_deadBandLabel);
            this.m_tagsGroupBox.Controls.Add(this.m_initializationIntervalEdit);
            this.m_tagsGroupBox.Controls.Add(this.m_refreshIntervalUpDown);
            this.m_tagsGroupBox.Controls.Add(this.m_initializationIntervalLabel);
            this.m_tagsGroupBox.Controls.Add(this.m_refreshIntervalLabel);
            this.m_tagsGroupBox.Controls.Add(this.m_deleteNotActiveGroup);
            this.m_tagsGroupBox.Controls.Add(this.m_isWriteWithoutSaveCheckBox);
            this.m_tagsGroupBox.Controls.Add(this.m_asyncReadCheck);
            this.m_tagsGroupBox.Controls.Add(this.m_refreshCheckBox);
            this.m_errorProvider.SetError(this.m_tagsGroupBox, resources.GetString("m_tagsGroupBox.Error"));
            this.m_tagsGroupBox.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_tagsGroupBox, ((ErrorIconAlignment)(resources.GetObject("m_tagsGroupBox.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_tagsGroupBox, ((int)(resources.GetObject("m_tagsGroupBox.IconPadding"))));
            this.m_tagsGroupBox.Name = "m_tagsGroupBox";
            this.m_tagsGroupBox.TabStop = false;
            //
            // m_dataSourceComboBox
            //
            this.m_dataSourceComboBox.AccessibleDescription = null;
            this.m_dataSourceComboBox.AccessibleName = null;
            resources.ApplyResources(this.m_dataSourceComboBox, "m_dataSourceComboBox");
            this.m_dataSourceComboBox.BackgroundImage = null;
            this.m_dataSourceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_errorProvider.SetError(this.m_dataSourceComboBox, resources.GetString("m_dataSourceComboBox.Error"));
            this.m_dataSourceComboBox.Font = null;
            this.m_dataSourceComboBox.FormattingEnabled = true;
            this.m_errorProvider.SetIconAlignment(this.m_dataSourceComboBox, ((ErrorIconAlignment)(resources.GetObject("m_dataSourceComboBox.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_dataSourceComboBox, ((int)(resources.GetObject("m_dataSourceComboBox.IconPadding"))));
            this.m_dataSourceComboBox.Items.AddRange(new object[] {
                resources.GetString("m_dataSourceComboBox.Items"),
                resources.GetString("m_dataSourceComboBox.Items1")});
            this.m_dataSourceComboBox.Name = "m_dataSourceComboBox";
            this.m_dataSourceComboBox.SelectedIndexChanged += new EventHandler(this.OnDataChanged);
            //
            // m_dataSourceTypeLabel
            //
            this.m_dataSourceTypeLabel.AccessibleDescription = null;
            this.m_dataSourceTypeLabel.AccessibleName = null;
            resources.ApplyResources(this.m_dataSourceTypeLabel, "m_dataSourceTypeLabel");
            this.m_errorProvider.SetError(this.m_dataSourceTypeLabel, resources.GetString("m_dataSourceTypeLabel.Error"));
            this.m_dataSourceTypeLabel.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_dataSourceTypeLabel, ((ErrorIconAlignment)(resources.GetObject("m_dataSourceTypeLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_dataSourceTypeLabel, ((int)(resources.GetObject("m_dataSourceTypeLabel.IconPadding"))));
            this.m_dataSourceTypeLabel.Name = "m_dataSourceTypeLabel";
            //
            // m_seadBandMeasureLabel
            //
            this.m_seadBandMeasureLabel.AccessibleDescription = null;
            this.m_seadBandMeasureLabel.AccessibleName = null;
            resources.ApplyResources(this.m_seadBandMeasureLabel, "m_seadBandMeasureLabel");
            this.m_errorProvider.SetError(this.m_seadBandMeasureLabel, resources.GetString("m_seadBandMeasureLabel.Error"));
            this.m_seadBandMeasureLabel.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_seadBandMeasureLabel, ((ErrorIconAlignment)(resources.GetObject("m_seadBandMeasureLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_seadBandMeasureLabel, ((int)(resources.GetObject("m_seadBandMeasureLabel.IconPadding"))));
            this.m_seadBandMeasureLabel.Name = "m_seadBandMeasureLabel";
            //
            // m_initializationIntervalMeasureLabel
            //
            this.m_initializationIntervalMeasureLabel.AccessibleDescription = null;
            this.m_initializationIntervalMeasureLabel.AccessibleName = null;
            resources.ApplyResources(this.m_initializationIntervalMeasureLabel, "m_initializationIntervalMeasureLabel");
            this.m_errorProvider.SetError(this.m_initializationIntervalMeasureLabel, resources.GetString("m_initializationIntervalMeasureLabel.Error"));
            this.m_initializationIntervalMeasureLabel.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_initializationIntervalMeasureLabel, ((ErrorIconAlignment)(resources.GetObject("m_initializationIntervalMeasureLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_initializationIntervalMeasureLabel, ((int)(resources.GetObject("m_initializationIntervalMeasureLabel.IconPadding"))));
            this.m_initializationIntervalMeasureLabel.Name = "m_initializationIntervalMeasureLabel";
            //
            // m_dimension1Label
            //
            this.m_dimension1Label.AccessibleDescription = null;
            this.m_dimension1Label.AccessibleName = null;
            resources.ApplyResources(this.m_dimension1Label, "m_dimension1Label");
            this.m_errorProvider.SetError(this.m_dimension1Label, resources.GetString("m_dimension1Label.Error"));
            this.m_dimension1Label.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_dimension1Label, ((ErrorIconAlignment)(resources.GetObject("m_dimension1Label.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_dimension1Label, ((int)(resources.GetObject("m_dimension1Label.IconPadding"))));
            this.m_dimension1Label.Name = "m_dimension1Label";
            //
            // m_deadbandEdit
            //
            this.m_deadbandEdit.AccessibleDescription = null;
            this.m_deadbandEdit.AccessibleName = null;
            resources.ApplyResources(this.m_deadbandEdit, "m_deadbandEdit");
            this.m_deadbandEdit.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_deadbandEdit, resources.GetString("m_deadbandEdit.Error"));
            this.m_deadbandEdit.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_deadbandEdit, ((ErrorIconAlignment)(resources.GetObject("m_deadbandEdit.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_deadbandEdit, ((int)(resources.GetObject("m_deadbandEdit.IconPadding"))));
            this.m_deadbandEdit.Name = "m_deadbandEdit";
            //
            // m_deadBandLabel
            //
            this.m_deadBandLabel.AccessibleDescription = null;
            this.m_deadBandLabel.AccessibleName = null;
            resources.ApplyResources(this.m_deadBandLabel, "m_deadBandLabel");
            this.m_errorProvider.SetError(this.m_deadBandLabel, resources.GetString("m_deadBandLabel.Error"));
            this.m_deadBandLabel.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_deadBandLabel, ((ErrorIconAlignment)(resources.GetObject("m_deadBandLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_deadBandLabel, ((int)(resources.GetObject("m_deadBandLabel.IconPadding"))));
            this.m_deadBandLabel.Name = "m_deadBandLabel";
            //
            // m_initializationIntervalEdit
            //
            this.m_initializationIntervalEdit.AccessibleDescription = null;
            this.m_initializationIntervalEdit.AccessibleName = null;
            resources.ApplyResources(this.m_initializationIntervalEdit, "m_initializationIntervalEdit");
            this.m_errorProvider.SetError(this.m_initializationIntervalEdit, resources.GetString("m_initializationIntervalEdit.Error"));
            this.m_initializationIntervalEdit.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_initializationIntervalEdit, ((ErrorIconAlignment)(resources.GetObject("m_initializationIntervalEdit.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_initializationIntervalEdit, ((int)(resources.GetObject("m_initializationIntervalEdit.IconPadding"))));
            this.m_initializationIntervalEdit.Name = "m_initializationIntervalEdit";
            //
            // m_refreshIntervalUpDown
            //
            this.m_refreshIntervalUpDown.AccessibleDescription = null;
            this.m_refreshIntervalUpDown.AccessibleName = null;
            resources.ApplyResources(this.m_refreshIntervalUpDown, "m_refreshIntervalUpDown");
            this.m_errorProvider.SetError(this.m_refreshIntervalUpDown, resources.GetString("m_refreshIntervalUpDown.Error"));
            this.m_refreshIntervalUpDown.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_refreshIntervalUpDown, ((ErrorIconAlignment)(resources.GetObject("m_refreshIntervalUpDown.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_refreshIntervalUpDown, ((int)(resources.GetObject("m_refreshIntervalUpDown.IconPadding"))));
            this.m_refreshIntervalUpDown.Name = "m_refreshIntervalUpDown";
            //
            // m_initializationIntervalLabel
            //
            this.m_initializationIntervalLabel.AccessibleDescription = null;
            this.m_initializationIntervalLabel.AccessibleName = null;
            resources.ApplyResources(this.m_initializationIntervalLabel, "m_initializationIntervalLabel");
            this.m_errorProvider.SetError(this.m_initializationIntervalLabel, resources.GetString("m_initializationIntervalLabel.Error"));
            this.m_initializationIntervalLabel.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_initializationIntervalLabel, ((ErrorIconAlignment)(resources.GetObject("m_initializationIntervalLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_initializationIntervalLabel, ((int)(resources.GetObject("m_initializationIntervalLabel.IconPadding"))));
            this.m_initializationIntervalLabel.Name = "m_initializationIntervalLabel";
            //
            // m_refreshIntervalLabel
            //
            this.m_refreshIntervalLabel.AccessibleDescription = null;
            this.m_refreshIntervalLabel.AccessibleName = null;
            resources.ApplyResources(this.m_refreshIntervalLabel, "m_refreshIntervalLabel");
            this.m_errorProvider.SetError(this.m_refreshIntervalLabel, resources.GetString("m_refreshIntervalLabel.Error"));
            this.m_refreshIntervalLabel.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_refreshIntervalLabel, ((ErrorIconAlignment)(resources.GetObject("m_refreshIntervalLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_refreshIntervalLabel, ((int)(resources.GetObject("m_refreshIntervalLabel.IconPadding"))));
            this.m_refreshIntervalLabel.Name = "m_refreshIntervalLabel";
            //
            // m_deleteNotActiveGroup
            //
            this.m_deleteNotActiveGroup.AccessibleDescription = null;
            this.m_deleteNotActiveGroup.AccessibleName = null;
            resources.ApplyResources(this.m_deleteNotActiveGroup, "m_deleteNotActiveGroup");
            this.m_deleteNotActiveGroup.BackgroundImage = null;
            this.m_deleteNotActiveGroup.Checked = true;
            this.m_deleteNotActiveGroup.CheckState = CheckState.Checked;
            this.m_errorProvider.SetError(this.m_deleteNotActiveGroup, resources.GetString("m_deleteNotActiveGroup.Error"));
            this.m_deleteNotActiveGroup.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_deleteNotActiveGroup, ((ErrorIconAlignment)(resources.GetObject("m_deleteNotActiveGroup.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_deleteNotActiveGroup, ((int)(resources.GetObject("m_deleteNotActiveGroup.IconPadding"))));
            this.m_deleteNotActiveGroup.Name = "m_deleteNotActiveGroup";
            this.m_deleteNotActiveGroup.UseVisualStyleBackColor = true;
            //
            // m_isWriteWithoutSaveCheckBox
            //
            this.m_isWriteWithoutSaveCheckBox.AccessibleDescription = null;
            this.m_isWriteWithoutSaveCheckBox.AccessibleName = null;
            resources.ApplyResources(this.m_isWriteWithoutSaveCheckBox, "m_isWriteWithoutSaveCheckBox");
            this.m_isWriteWithoutSaveCheckBox.BackgroundImage = null;
            this.m_isWriteWithoutSaveCheckBox.Checked = true;
            this.m_isWriteWithoutSaveCheckBox.CheckState = CheckState.Checked;
            this.m_errorProvider.SetError(this.m_isWriteWithoutSaveCheckBox, resources.GetString("m_isWriteWithoutSaveCheckBox.Error"));
            this.m_isWriteWithoutSaveCheckBox.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_isWriteWithoutSaveCheckBox, ((ErrorIconAlignment)(resources.GetObject("m_isWriteWithoutSaveCheckBox.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_isWriteWithoutSaveCheckBox, ((int)(resources.GetObject("m_isWriteWithoutSaveCheckBox.IconPadding"))));
            this.m_isWriteWithoutSaveCheckBox.Name = "m_isWriteWithoutSaveCheckBox";
            this.m_isWriteWithoutSaveCheckBox.UseVisualStyleBackColor = true;
            //
            // m_asyncReadCheck
            //
            this.m_asyncReadCheck.AccessibleDescription = null;
            this.m_asyncReadCheck.AccessibleName = null;
            resources.ApplyResources(this.m_asyncReadCheck, "m_asyncReadCheck");
            this.m_asyncReadCheck.BackgroundImage = null;
            this.m_asyncReadCheck.Checked = true;
            this.m_asyncReadCheck.CheckState = CheckState.Checked;
            this.m_errorProvider.SetError(this.m_asyncReadCheck, resources.GetString("m_asyncReadCheck.Error"));
            this.m_asyncReadCheck.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_asyncReadCheck, ((ErrorIconAlignment)(resources.GetObject("m_asyncReadCheck.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_asyncReadCheck, ((int)(resources.GetObject("m_asyncReadCheck.IconPadding"))));
            this.m_asyncReadCheck.Name = "m_asyncReadCheck";
            this.m_asyncReadCheck.UseVisualStyleBackColor = true;
            //
            // m_refreshCheckBox
            //
            this.m_refreshCheckBox.AccessibleDescription = null;
            this.m_refreshCheckBox.AccessibleName = null;
            resources.ApplyResources(this.m_refreshCheckBox, "m_refreshCheckBox");
            this.m_refreshCheckBox.BackgroundImage = null;
            this.m_refreshCheckBox.Checked = true;
            this.m_refreshCheckBox.CheckState = CheckState.Checked;
            this.m_errorProvider.SetError(this.m_refreshCheckBox, resources.GetString("m_refreshCheckBox.Error"));
            this.m_refreshCheckBox.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_refreshCheckBox, ((ErrorIconAlignment)(resources.GetObject("m_refreshCheckBox.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_refreshCheckBox, ((int)(resources.GetObject("m_refreshCheckBox.IconPadding"))));
            this.m_refreshCheckBox.Name = "m_refreshCheckBox";
            this.m_refreshCheckBox.UseVisualStyleBackColor = true;
            //
            // m_attributesGroupBox
            //
            this.m_attributesGroupBox.AccessibleDescription = null;
            this.m_attributesGroupBox.AccessibleName = null;
            resources.ApplyResources(this.m_attributesGroupBox, "m_attributesGroupBox");
            this.m_attributesGroupBox.BackgroundImage = null;
            this.m_attributesGroupBox.Controls.Add(this.m_dimenstion2Label);
            this.m_attributesGroupBox.Controls.Add(this.m_refreshAttributesIntervalUpDown);
            this.m_attributesGroupBox.Controls.Add(this.m_refreshAttributesIntervalLabel);
            this.m_attributesGroupBox.Controls.Add(this.m_initialRefreshAttributesCheck);
            this.m_attributesGroupBox.Controls.Add(this.m_refreshAttributesCheckBox);
            this.m_errorProvider.SetError(this.m_attributesGroupBox, resources.GetString("m_attributesGroupBox.Error"));
            this.m_attributesGroupBox.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_attributesGroupBox, ((ErrorIconAlignment)(resources.GetObject("m_attributesGroupBox.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_attributesGroupBox, ((int)(resources.GetObject("m_attributesGroupBox.IconPadding"))));
            this.m_attributesGroupBox.Name = "m_attributesGroupBox";
            this.m_attributesGroupBox.TabStop = false;
            //
            // m_dimenstion2Label
            //
            this.m_dimenstion2Label.AccessibleDescription = null;
            this.m_dimenstion2Label.AccessibleName = null;
            resources.ApplyResources(this.m_dimenstion2Label, "m_dimenstion2Label");
            this.m_errorProvider.SetError(this.m_dimenstion2Label, resources.GetString("m_dimenstion2Label.Error"));
            this.m_dimenstion2Label.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_dimenstion2Label, ((ErrorIconAlignment)(resources.GetObject("m_dimenstion2Label.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_dimenstion2Label, ((int)(resources.GetObject("m_dimenstion2Label.IconPadding"))));
            this.m_dimenstion2Label.Name = "m_dimenstion2Label";
            //
            // m_refreshAttributesIntervalUpDown
            //
            this.m_refreshAttributesIntervalUpDown.AccessibleDescription = null;
            this.m_refreshAttributesIntervalUpDown.AccessibleName = null;
            resources.ApplyResources(this.m_refreshAttributesIntervalUpDown, "m_refreshAttributesIntervalUpDown");
            this.m_errorProvider.SetError(this.m_refreshAttributesIntervalUpDown, resources.GetString("m_refreshAttributesIntervalUpDown.Error"));
            this.m_refreshAttributesIntervalUpDown.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_refreshAttributesIntervalUpDown, ((ErrorIconAlignment)(resources.GetObject("m_refreshAttributesIntervalUpDown.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_refreshAttributesIntervalUpDown, ((int)(resources.GetObject("m_refreshAttributesIntervalUpDown.IconPadding"))));
            this.m_refreshAttributesIntervalUpDown.Name = "m_refreshAttributesIntervalUpDown";
            //
            // m_refreshAttributesIntervalLabel
            //
            this.m_refreshAttributesIntervalLabel.AccessibleDescription = null;
            this.m_refreshAttributesIntervalLabel.AccessibleName = null;
            resources.ApplyResources(this.m_refreshAttributesIntervalLabel, "m_refreshAttributesIntervalLabel");
            this.m_errorProvider.SetError(this.m_refreshAttributesIntervalLabel, resources.GetString("m_refreshAttributesIntervalLabel.Error"));
            this.m_refreshAttributesIntervalLabel.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_refreshAttributesIntervalLabel, ((ErrorIconAlignment)(resources.GetObject("m_refreshAttributesIntervalLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_refreshAttributesIntervalLabel, ((int)(resources.GetObject("m_refreshAttributesIntervalLabel.IconPadding"))));
            this.m_refreshAttributesIntervalLabel.Name = "m_refreshAttributesIntervalLabel";
            //
            // m_initialRefreshAttributesCheck
            //
            this.m_initialRefreshAttributesCheck.AccessibleDescription = null;
            this.m_initialRefreshAttributesCheck.AccessibleName = null;
            resources.ApplyResources(this.m_initialRefreshAttributesCheck, "m_initialRefreshAttributesCheck");
            this.m_initialRefreshAttributesCheck.BackgroundImage = null;
            this.m_initialRefreshAttributesCheck.Checked = true;
            this.m_initialRefreshAttributesCheck.CheckState = CheckState.Checked;
            this.m_errorProvider.SetError(this.m_initialRefreshAttributesCheck, resources.GetString("m_initialRefreshAttributesCheck.Error"));
            this.m_initialRefreshAttributesCheck.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_initialRefreshAttributesCheck, ((ErrorIconAlignment)(resources.GetObject("m_initialRefreshAttributesCheck.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_initialRefreshAttributesCheck, ((int)(resources.GetObject("m_initialRefreshAttributesCheck.IconPadding"))));
            this.m_initialRefreshAttributesCheck.Name = "m_initialRefreshAttributesCheck";
            this.m_initialRefreshAttributesCheck.UseVisualStyleBackColor = true;
            //
            // m_refreshAttributesCheckBox
            //
            this.m_refreshAttributesCheckBox.AccessibleDescription = null;
            this.m_refreshAttributesCheckBox.AccessibleName = null;
            resources.ApplyResources(this.m_refreshAttributesCheckBox, "m_refreshAttributesCheckBox");
            this.m_refreshAttributesCheckBox.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_refreshAttributesCheckBox, resources.GetString("m_refreshAttributesCheckBox.Error"));
            this.m_refreshAttributesCheckBox.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_refreshAttributesCheckBox, ((ErrorIconAlignment)(resources.GetObject("m_refreshAttributesCheckBox.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_refreshAttributesCheckBox, ((int)(resources.GetObject("m_refreshAttributesCheckBox.IconPadding"))));
            this.m_refreshAttributesCheckBox.Name = "m_refreshAttributesCheckBox";
            this.m_refreshAttributesCheckBox.UseVisualStyleBackColor = true;
            //
            // m_errorProvider
            //
            this.m_errorProvider.ContainerControl = this;
            resources.ApplyResources(this.m_errorProvider, "m_errorProvider");
            //
            // OPCDAGroupSettingsControl
            //
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.m_attributesGroupBox);
            this.Controls.Add(this.m_tagsGroupBox);
            this.m_errorProvider.SetError(this, resources.GetString("$this.Error"));
            this.Font = null;
            this.m_errorProvider.SetIconAlignment(this, ((ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
            this.Name = "OPCDAGroupSettingsControl";
            this.m_tagsGroupBox.ResumeLayout(false);
            this.m_tagsGroupBox.PerformLayout();
            ((ISupportInitialize)(this.m_initializationIntervalEdit)).EndInit();
            ((ISupportInitialize)(this.m_refreshIntervalUpDown)).EndInit();
            this.m_attributesGroupBox.ResumeLayout(false);
            this.m_attributesGroupBox.PerformLayout();
            ((ISupportInitialize)(this.m_refreshAttributesIntervalUpDown)).EndInit();
            ((ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
