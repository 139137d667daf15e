/*
 * A WinForms panel that edits a TrendTimeSettings object against a set of parameter descriptors.
 * Assigning Parameters calls InitControls, which fills the four parameter lists with names of
 * matching descriptors, loads every control from the settings and then wires change handlers. Each
 * later user edit raises DataChanged and then ApplyChanges copies all control values back into the
 * settings. Two radio buttons choose the query mode, and UpdateUI enables only the controls of the
 * chosen mode. TimeSettings has to be assigned before Parameters, because InitControls returns at
 * once while the settings are null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.Tools.Parameters;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources.Design
{
    internal class TrendPeriodSettingsControl : UserControl
    {
        /// <summary>
        /// Raised for each user edit made after InitControls has wired the handlers.
        /// </summary>
        public event EventHandler DataChanged;

        /// <summary>
        /// Read by InitControls to load the controls and written field by field by ApplyChanges.
        /// </summary>
        private TrendTimeSettings m_timeSettings;

        /// <summary>
        /// Leaves the settings null, so InitControls does nothing until TimeSettings is assigned.
        /// </summary>
        public TrendPeriodSettingsControl()
            : this(null)
        {
        }

        public TrendPeriodSettingsControl(TrendTimeSettings timeSettings)
        {
            InitializeComponent();
            m_timeSettings = timeSettings;
        }

        /// <summary>
        /// Replacing the settings does not reload the controls; assigning Parameters or calling
        /// InitControls does that.
        /// </summary>
        public TrendTimeSettings TimeSettings
        {
            get { return m_timeSettings; }
            set { m_timeSettings = value; }
        }

        /// <summary>
        /// Subscribers run before ApplyChanges, so a handler that reads TimeSettings here still
        /// sees the values from before the edit.
        /// </summary>
        private void OnDataChanged()
        {
            if (DataChanged != null)
            {
                DataChanged(this, EventArgs.Empty);
            }
            ApplyChanges();
        }

        private void TrendSettingsValueChanged(object sender, EventArgs e)
        {
            OnDataChanged();
        }

        /// <summary>
        /// Writes every control into the settings in one pass, not just the one that changed. Unit
        /// lists give back their TimeUnitMode through ComboBoxItem, and parameter lists give the
        /// chosen name, an empty string when the blank first entry is selected. The aperture goes
        /// from decimal to double and keeps its three decimal places, so 0.125 stays 0.125.
        /// </summary>
        public void ApplyChanges()
        {
            m_timeSettings.EndTimeParameter = m_cbTimeSettings.SelectedItem.ToString();
            m_timeSettings.DataQueryType = m_rbChanging.Checked ? TrendDataQueryType.OnChanging : TrendDataQueryType.Interval;
            m_timeSettings.DepthValue = (int) m_nudDepthValue.Value;
            m_timeSettings.DepthUnit = ((ComboBoxItem) (m_cbDepthUnit.SelectedItem)).TimeMode;
            m_timeSettings.DepthParametr = m_cbDepthParam.SelectedItem.ToString();
            m_timeSettings.Apperture = (double) (decimal) m_nudApperture.Value;
            m_timeSettings.IntervalValue = (int) m_nudInterval.Value;
            m_timeSettings.IntervalUnit = ((ComboBoxItem) (m_cbIntervalUnit.SelectedItem)).TimeMode;
            m_timeSettings.IntervalParameter = m_intervalParam.SelectedItem.ToString();
            m_timeSettings.PointCount = (int) m_nudPointCount.Value;
            m_timeSettings.PoinCountParametr = m_cbPointCountParam.SelectedItem.ToString();
        }

        public void InitControls()
        {
            if (m_timeSettings == null)
            {
                return;
            }
            // Unit lists must hold their items before SelectedIndex is set from the enum values
            // further down.
            InitComboBoxes();
            // Handlers are detached so that loading values fires no DataChanged and does not copy
            // a half-loaded form back through ApplyChanges.
            UnAdviceControls();

            // The end-time list offers only DateTime parameters, while the other three offer only
            // Int32 ones.
            SetParameter(m_cbTimeSettings, m_timeSettings.EndTimeParameter, typeof (DateTime));
            SetParameter(m_cbDepthParam, m_timeSettings.DepthParametr, typeof (Int32));
            SetParameter(m_intervalParam, m_timeSettings.IntervalParameter, typeof (Int32));
            SetParameter(m_cbPointCountParam, m_timeSettings.PoinCountParametr, typeof (Int32));

            m_rbInterval.Checked = m_timeSettings.DataQueryType == TrendDataQueryType.Interval;
            m_rbChanging.Checked = m_timeSettings.DataQueryType == TrendDataQueryType.OnChanging;
            // NumericUpDown throws ArgumentOutOfRangeException for values outside its range: depth
            // and interval take 1 to 1000, point count 1 to 100000, aperture 0 to 10000.
            m_nudDepthValue.Value = m_timeSettings.DepthValue;
            // The enum's integer value is used as the list position. This only matches while the
            // values run 0, 1, 2 in declaration order, because InitComboBoxes adds items in
            // Enum.GetValues order.
            m_cbDepthUnit.SelectedIndex = (int) m_timeSettings.DepthUnit;
            m_nudApperture.Value = (decimal) m_timeSettings.Apperture;
            m_nudInterval.Value = m_timeSettings.IntervalValue;
            m_cbIntervalUnit.SelectedIndex = (int) m_timeSettings.IntervalUnit;
            m_nudPointCount.Value = m_timeSettings.PointCount;
            AdviceRadioButtons();

            // Called directly because the Checked values above were set before this handler was
            // attached.
            NeedUpdateUIState(null, EventArgs.Empty);
            UpdateUI();
            // Reattached last, so only edits made after loading reach OnDataChanged.
            AdviceControls();
        }

        /// <summary>
        /// Removing a handler that is not attached does nothing, so the first call, made before any
        /// AdviceControls, raises no error.
        /// </summary>
        private void UnAdviceControls()
        {
            m_cbTimeSettings.SelectedIndexChanged -= TrendSettingsValueChanged;
            m_nudDepthValue.ValueChanged -= TrendSettingsValueChanged;
            m_cbPointCountParam.SelectedIndexChanged -= TrendSettingsValueChanged;
            m_cbPointCountParam.SelectedIndexChanged -= TrendSettingsValueChanged;
            m_intervalParam.SelectedIndexChanged -= TrendSettingsValueChanged;
            m_cbDepthParam.SelectedIndexChanged -= TrendSettingsValueChanged;
            m_cbDepthUnit.SelectedIndexChanged -= TrendSettingsValueChanged;
            m_nudPointCount.ValueChanged -= TrendSettingsValueChanged;
            m_cbIntervalUnit.SelectedIndexChanged -= TrendSettingsValueChanged;
            m_nudApperture.ValueChanged -= TrendSettingsValueChanged;
            m_nudInterval.ValueChanged -= TrendSettingsValueChanged;
            m_rbInterval.CheckedChanged -= TrendSettingsValueChanged;
            m_rbChanging.CheckedChanged -= TrendSettingsValueChanged;
        }

        /// <summary>
        /// Must list the same controls and events as UnAdviceControls. A control missing from
        /// either list would fire during loading or gain an extra subscription on each reload.
        /// </summary>
        private void AdviceControls()
        {
            m_cbTimeSettings.SelectedIndexChanged += TrendSettingsValueChanged;
            m_nudDepthValue.ValueChanged += TrendSettingsValueChanged;
            m_cbPointCountParam.SelectedIndexChanged += TrendSettingsValueChanged;
            m_cbPointCountParam.SelectedIndexChanged += TrendSettingsValueChanged;
            m_intervalParam.SelectedIndexChanged += TrendSettingsValueChanged;
            m_cbDepthParam.SelectedIndexChanged += TrendSettingsValueChanged;
            m_cbDepthUnit.SelectedIndexChanged += TrendSettingsValueChanged;
            m_nudPointCount.ValueChanged += TrendSettingsValueChanged;
            m_cbIntervalUnit.SelectedIndexChanged += TrendSettingsValueChanged;
            m_nudApperture.ValueChanged += TrendSettingsValueChanged;
            m_nudInterval.ValueChanged += TrendSettingsValueChanged;
            m_rbInterval.CheckedChanged += TrendSettingsValueChanged;
            m_rbChanging.CheckedChanged += TrendSettingsValueChanged;
        }


        private IParameterDescriptorsCollection m_parameters;

        /// <summary>
        /// Rebuilds all four parameter lists and reloads every control from TimeSettings.
        /// </summary>
        public IParameterDescriptorsCollection Parameters
        {
            get { return m_parameters; }
            set
            {
                m_parameters = value;

                InitControls();
            }
        }

        /// <summary>
        /// Index 0 is always an empty string that stands for no parameter. After it come only
        /// single-value descriptors whose DataType equals the type exactly. For example,
        /// descriptors A (Int32), B (Int32, multi-value) and C (DateTime) filtered by Int32 give
        /// ["", "A"], and a null type gives only [""].
        /// </summary>
        private static string[] GetParametersName(Type type, IEnumerable<IParameterDescriptor> parameters)
        {
            List<string> list = new List<string> {string.Empty};
            foreach (IParameterDescriptor descriptor in parameters)
            {
                if (type != null && descriptor.DataType == type && descriptor.MultiValue == false)
                {
                    list.Add(descriptor.Name);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// An empty name selects the blank entry. Matching is ordinal and case-sensitive, and a
        /// name not found in the list leaves whatever selection the DataSource assignment produced.
        /// </summary>
        private void SetParameter(ComboBox comboBox, string parametrName, Type filterType)
        {
            comboBox.DataSource = GetParametersName(filterType, m_parameters);
            if (string.IsNullOrEmpty(parametrName))
            {
                comboBox.SelectedIndex = 0;
                return;
            }
            foreach (string item in (string[]) comboBox.DataSource)
            {
                if (string.Equals(item, parametrName))
                {
                    comboBox.SelectedItem = item;
                    return;
                }
            }
        }


        private void AdviceRadioButtons()
        {
            m_rbChanging.CheckedChanged += NeedUpdateUIState;
            m_rbInterval.CheckedChanged += NeedUpdateUIState;
        }

        /// <summary>
        /// Gives UpdateUI an event-handler signature so it can be attached to CheckedChanged.
        /// </summary>
        private void NeedUpdateUIState(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Changing mode enables depth, depth unit, depth parameter and aperture. Interval mode
        /// enables interval, its unit and parameter, and point count with its parameter. The
        /// end-time list is enabled in both modes, and if neither button is checked both groups are
        /// disabled.
        /// </summary>
        private void UpdateUI()
        {
            m_nudDepthValue.Enabled = m_cbDepthParam.Enabled = m_cbDepthUnit.Enabled = m_nudApperture.Enabled = m_rbChanging.Checked;

            m_nudInterval.Enabled = m_intervalParam.Enabled = m_cbIntervalUnit.Enabled = m_nudPointCount.Enabled = m_cbPointCountParam.Enabled = m_rbInterval.Checked;
        }

        /// <summary>
        /// Clearing first keeps repeated InitControls calls from adding duplicate entries. The same
        /// item instance goes into both lists, and its text is looked up through LR.GetString by
        /// the enum name.
        /// </summary>
        private void InitComboBoxes()
        {
            m_cbIntervalUnit.Items.Clear();
            m_cbDepthUnit.Items.Clear();
            foreach (TimeUnitMode mode in Enum.GetValues(typeof (TimeUnitMode)))
            {
                ComboBoxItem i = new ComboBoxItem(mode, LR.GetString(mode.ToString()));
                m_cbIntervalUnit.Items.Add(i);
                m_cbDepthUnit.Items.Add(i);
            }
        }

        #region Nested type: ComboBoxItem

        /// <summary>
        /// Pairs an enum value with display text. The combo box shows ToString, and ApplyChanges
        /// casts SelectedItem back to this type to read TimeMode.
        /// </summary>
        private class ComboBoxItem
        {
            private readonly string m_displayName;
            private readonly TimeUnitMode m_timeMode;

            public ComboBoxItem(TimeUnitMode timeMode, string displayName)
            {
                m_timeMode = timeMode;
                m_displayName = displayName;
            }

            public TimeUnitMode TimeMode
            {
                get { return m_timeMode; }
            }

            public override string ToString()
            {
                return m_displayName;
            }
        }

        #endregion

        #region Designer generated code

        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Label label5;
        private NumericUpDown m_nudApperture;
        private RadioButton m_rbInterval;
        private RadioButton m_rbChanging;
        private ComboBox m_cbIntervalUnit;
        private NumericUpDown m_nudInterval;
        private Label label1;
        private Label label4;
        private NumericUpDown m_nudPointCount;
        private Label label6;
        private NumericUpDown m_nudDepthValue;
        private ComboBox m_cbDepthUnit;
        private Label label3;
        private Label label9;
        private ComboBox m_cbPointCountParam;
        private ComboBox m_intervalParam;
        private ComboBox m_cbDepthParam;
        private Label label10;
        private ComboBox m_cbTimeSettings;
        private Label label2;

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrendPeriodSettingsControl));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_cbTimeSettings = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_nudDepthValue = new System.Windows.Forms.NumericUpDown();
            this.m_cbPointCountParam = new System.Windows.Forms.ComboBox();
            this.m_intervalParam = new System.Windows.Forms.ComboBox();
            this.m_cbDepthParam = new System.Windows.Forms.ComboBox();
            this.m_cbDepthUnit = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_nudPointCount = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.m_cbIntervalUnit = new System.Windows.Forms.ComboBox();
            this.m_nudApperture = new System.Windows.Forms.NumericUpDown();
            this.m_nudInterval = new System.Windows.Forms.NumericUpDown();
            this.m_rbInterval = new System.Windows.Forms.RadioButton();
            this.m_rbChanging = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudDepthValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudPointCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudApperture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudInterval)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.m_cbTimeSettings);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_cbTimeSettings
            // 
            resources.ApplyResources(this.m_cbTimeSettings, "m_cbTimeSettings");
            this.m_cbTimeSettings.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbTimeSettings.Name = "m_cbTimeSettings";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.m_nudDepthValue);
            this.groupBox2.Controls.Add(this.m_cbPointCountParam);
            this.groupBox2.Controls.Add(this.m_intervalParam);
            this.groupBox2.Controls.Add(this.m_cbDepthParam);
            this.groupBox2.Controls.Add(this.m_cbDepthUnit);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.m_nudPointCount);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.m_cbIntervalUnit);
            this.groupBox2.Controls.Add(this.m_nudApperture);
            this.groupBox2.Controls.Add(this.m_nudInterval);
            this.groupBox2.Controls.Add(this.m_rbInterval);
            this.groupBox2.Controls.Add(this.m_rbChanging);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_nudDepthValue
            // 
            resources.ApplyResources(this.m_nudDepthValue, "m_nudDepthValue");
            this.m_nudDepthValue.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_nudDepthValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_nudDepthValue.Name = "m_nudDepthValue";
            this.m_nudDepthValue.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // m_cbPointCountParam
            // 
            resources.ApplyResources(this.m_cbPointCountParam, "m_cbPointCountParam");
            this.m_cbPointCountParam.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbPointCountParam.Name = "m_cbPointCountParam";
            // 
            // m_intervalParam
            // 
            resources.ApplyResources(this.m_intervalParam, "m_intervalParam");
            this.m_intervalParam.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_intervalParam.Name = "m_intervalParam";
            // 
            // m_cbDepthParam
            // 
            resources.ApplyResources(this.m_cbDepthParam, "m_cbDepthParam");
            this.m_cbDepthParam.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbDepthParam.Name = "m_cbDepthParam";
            // 
            // m_cbDepthUnit
            // 
            resources.ApplyResources(this.m_cbDepthUnit, "m_cbDepthUnit");
            this.m_cbDepthUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbDepthUnit.Name = "m_cbDepthUnit";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_nudPointCount
            // 
            resources.ApplyResources(this.m_nudPointCount, "m_nudPointCount");
            this.m_nudPointCount.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_nudPointCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_nudPointCount.Name = "m_nudPointCount";
            this.m_nudPointCount.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // m_cbIntervalUnit
            // 
            resources.ApplyResources(this.m_cbIntervalUnit, "m_cbIntervalUnit");
            this.m_cbIntervalUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbIntervalUnit.FormattingEnabled = true;
            this.m_cbIntervalUnit.Name = "m_cbIntervalUnit";
            // 
            // m_nudApperture
            // 
            resources.ApplyResources(this.m_nudApperture, "m_nudApperture");
            this.m_nudApperture.DecimalPlaces = 3;
            this.m_nudApperture.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.m_nudApperture.Name = "m_nudApperture";
            // 
            // m_nudInterval
            // 
            resources.ApplyResources(this.m_nudInterval, "m_nudInterval");
            this.m_nudInterval.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_nudInterval.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_nudInterval.Name = "m_nudInterval";
            this.m_nudInterval.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // m_rbInterval
            // 
            resources.ApplyResources(this.m_rbInterval, "m_rbInterval");
            this.m_rbInterval.Name = "m_rbInterval";
            this.m_rbInterval.TabStop = true;
            this.m_rbInterval.UseVisualStyleBackColor = true;
            // 
            // m_rbChanging
            // 
            resources.ApplyResources(this.m_rbChanging, "m_rbChanging");
            this.m_rbChanging.Name = "m_rbChanging";
            this.m_rbChanging.TabStop = true;
            this.m_rbChanging.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // TrendPeriodSettingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.groupBox1);
            this.Name = "TrendPeriodSettingsControl";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudDepthValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudPointCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudApperture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudInterval)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
