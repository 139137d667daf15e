/*
 * A Windows Forms control for editing a DateTimeInterval, with up-downs and combos for the
 * interval count and unit, the rounding mode and the granulation count and unit, plus an
 * m_granulation combo filled by the host. Every user change raises DataChanged first. The unit
 * combos and up-downs then check the whole set through DateTimeIntervalBuilder.Validate. A
 * rejected change is rolled back to the last accepted value, and a per-control flag makes the
 * handler call caused by that rollback return at once. The Interval setter detaches these handlers
 * while it loads values, so loading raises no DataChanged and runs no checks.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.Tools.DateTimeTools {
    public class DateTimeIntervalControl2 : UserControl, IDirtyState {
        #region Controls

        private IContainer components;
        private ComboBox m_intervalUnitCombo;
        private ComboBox m_granulationUnitCombo;
        private ComboBox m_roundingTypeCombo;
        private Label m_periodLabel;
        private Label m_granulationLabel;
        private NumericUpDown m_intervalUpDown;
        private NumericUpDown m_granulationUpDown;
        private ComboBox m_granulation;

        #endregion

        #region Private fields

        /// <summary>
        /// Last accepted values, restored when validation rejects a change; the Interval setter and
        /// each successful handler update them.
        /// </summary>
        private int _lastSelectedIntervalUnitIndex;
        private int _lastSelectedGranulationUnitIndex;
        private int _lastIntervalUpDownValue;
        private int _lastGranulationUpDownValue;

        /// <summary>
        /// Set just before a rollback; the handler call that the rollback triggers sees the flag,
        /// clears it and returns without validating again.
        /// </summary>
        private bool _intervalUnitComboSelectedIndexChangedValidated;
        private bool _granulationUnitComboSelectedIndexChangedValidated;
        private bool _intervalUpDownValueChangedValidated;
        private bool _granulationUpDownValueChangedValidated;

        #endregion

        #region Constructors

        public DateTimeIntervalControl2() {
            InitializeComponent();
            // The minimum of 1 keeps both counts positive before their starting values are
            // recorded below.
            m_intervalUpDown.Minimum = 1;
            m_granulationUpDown.Minimum = 1;
            _lastIntervalUpDownValue = (int) m_intervalUpDown.Value;
            _lastGranulationUpDownValue = (int) m_granulationUpDown.Value;
            // The combos are filled before any handler is attached, so the selection changes
            // caused by binding raise no events here.
            m_intervalUnitCombo.DataSource =
               EnumBinder.GetCollection(typeof(DateTimeUnit));
            m_intervalUnitCombo.ValueMember = "Value";
            m_intervalUnitCombo.DisplayMember = "DisplayValue";
            m_intervalUnitCombo.SelectedIndexChanged += OnDataChanged;

            m_roundingTypeCombo.DataSource =
               EnumBinder.GetCollection(typeof(DateTimeRounding));
            m_roundingTypeCombo.ValueMember = "Value";
            m_roundingTypeCombo.DisplayMember = "DisplayValue";
            m_roundingTypeCombo.SelectedIndexChanged += OnDataChanged;

            m_granulationUnitCombo.DataSource =
               EnumBinder.GetCollection(typeof(DateTimeUnit));
            m_granulationUnitCombo.ValueMember = "Value";
            m_granulationUnitCombo.DisplayMember = "DisplayValue";
            m_granulationUnitCombo.SelectedIndexChanged += OnDataChanged;
            m_granulation.SelectedIndexChanged += OnDataChanged;
            // OnDataChanged is attached before the validation handlers and runs first, so
            // DataChanged fires even for a change that is then rolled back, and the rollback
            // raises it again.
            m_intervalUpDown.ValueChanged += OnDataChanged;
            m_granulationUpDown.ValueChanged += OnDataChanged;
            m_intervalUnitCombo.SelectedIndexChanged +=
               OnIntervalUnitComboSelectedIndexChanged;
            m_granulationUnitCombo.SelectedIndexChanged +=
               OnGranulationUnitComboSelectedIndexChanged;
            m_intervalUpDown.ValueChanged += m_intervalUpDown_ValueChanged;
            m_granulationUpDown.ValueChanged += m_granulationUpDown_ValueChanged;
        }

        #endregion

        #region Properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTimeInterval Interval {
            get {
                // The selected indexes are cast straight to the enums, matching the setter, which
                // writes enum values as indexes; this relies on the combo positions matching the
                // enum values.
                DateTimeUnit intervalUnit =
                   (DateTimeUnit) m_intervalUnitCombo.SelectedIndex;
                DateTimeRounding intervalRouding =
                   (DateTimeRounding) m_roundingTypeCombo.SelectedIndex;
                DateTimeUnit granulationUnit =
                   (DateTimeUnit) m_granulationUnitCombo.SelectedIndex;
                DateTimeIntervalBuilder builder;
                // Index 0 of m_granulation, or no selection, takes the step count from
                // m_granulationUpDown. Any other entry uses a step of 1, the same as ValidateData.
                if (m_granulation.SelectedIndex < 1) {
                    builder =
                       new DateTimeIntervalBuilder((int) m_intervalUpDown.Value,
                                                   intervalUnit,
                                                   intervalRouding,
                                                   (int) m_granulationUpDown.Value,
                                                   granulationUnit);
                }
                else {
                    builder =
                       new DateTimeIntervalBuilder((int) m_intervalUpDown.Value,
                                                   intervalUnit,
                                                   intervalRouding,
                                                   1,
                                                   granulationUnit);
                }
                return builder.ToDateTimeInterval();
            }
            set {
                // Every handler the constructor attached is removed first, so setting the controls
                // below raises no DataChanged, runs no validation and cannot be rolled back.
                // m_granulation keeps its OnSelectedIndexChanged handler, but it is not touched
                // here.
                m_intervalUnitCombo.SelectedIndexChanged -= OnDataChanged;
                m_roundingTypeCombo.SelectedIndexChanged -= OnDataChanged;
                m_granulationUnitCombo.SelectedIndexChanged -= OnDataChanged;
                m_granulation.SelectedIndexChanged -= OnDataChanged;
                m_intervalUpDown.ValueChanged -= OnDataChanged;
                m_granulationUpDown.ValueChanged -= OnDataChanged;
                m_intervalUnitCombo.SelectedIndexChanged -=
                   OnIntervalUnitComboSelectedIndexChanged;
                m_granulationUnitCombo.SelectedIndexChanged -=
                   OnGranulationUnitComboSelectedIndexChanged;
                m_intervalUpDown.ValueChanged -= m_intervalUpDown_ValueChanged;
                m_granulationUpDown.ValueChanged -= m_granulationUpDown_ValueChanged;
                // Units are set before the counts. NumericUpDown throws
                // ArgumentOutOfRangeException for a value outside its current Minimum and Maximum,
                // so the interval maximum is refreshed for the new unit before the count is set.
                m_intervalUnitCombo.SelectedIndex = (int) value.IntervalUnit;
                m_roundingTypeCombo.SelectedIndex = (int) value.IntervalRouding;
                m_granulationUnitCombo.SelectedIndex = (int) value.GranulationUnit;
                SetIntervalUpDownMaximum();
                m_intervalUpDown.Value = value.Interval;
                m_granulationUpDown.Value = value.Granulation;
                // The loaded values become the last accepted ones, so a later rejected edit rolls
                // back to them.
                _lastSelectedIntervalUnitIndex = m_intervalUnitCombo.SelectedIndex;
                _lastSelectedGranulationUnitIndex = m_granulationUnitCombo.SelectedIndex;
                _lastIntervalUpDownValue = (int) m_intervalUpDown.Value;
                _lastGranulationUpDownValue = (int) m_granulationUpDown.Value;
                // Handlers are reattached in the constructor's order, keeping DataChanged ahead of
                // validation.
                m_intervalUnitCombo.SelectedIndexChanged += OnDataChanged;
                m_roundingTypeCombo.SelectedIndexChanged += OnDataChanged;
                m_granulationUnitCombo.SelectedIndexChanged += OnDataChanged;
                m_granulation.SelectedIndexChanged += OnDataChanged;
                m_intervalUpDown.ValueChanged += OnDataChanged;
                m_granulationUpDown.ValueChanged += OnDataChanged;
                m_intervalUnitCombo.SelectedIndexChanged +=
                   OnIntervalUnitComboSelectedIndexChanged;
                m_granulationUnitCombo.SelectedIndexChanged +=
                   OnGranulationUnitComboSelectedIndexChanged;
                m_intervalUpDown.ValueChanged += m_intervalUpDown_ValueChanged;
                m_granulationUpDown.ValueChanged += m_granulationUpDown_ValueChanged;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object GranulationParameter {
            get { return m_granulation.SelectedItem; }

            set {
                if (value == null) {
                    // Null selects index 0, which through OnSelectedIndexChanged enables the
                    // granulation up-down and raises GranulationParameterChanged.
                    m_granulation.SelectedIndex = 0;
                    return;
                }
                // DataSource must be an object array here. Items are matched by GetHashCode and
                // Equals. When nothing matches, the selection is left as it was.
                object[] items = (object[]) m_granulation.DataSource;
                foreach (object item in items)
                    if (item.GetHashCode() == value.GetHashCode() && item.Equals(value)) {
                        m_granulation.SelectedItem = item;
                        return;
                    }
            }
        }

        /// <summary>
        /// The items supplied here fill m_granulation; the GranulationParameter setter casts this
        /// value to object[].
        /// </summary>
        public object GranulationDataSource {
            get { return m_granulation.DataSource; }
            set { m_granulation.DataSource = value; }
        }

        public string GranulationDisplayMember {
            get { return m_granulation.DisplayMember; }

            set { m_granulation.DisplayMember = value; }
        }

        public string GranulationValueMember {
            get { return m_granulation.ValueMember; }

            set { m_granulation.ValueMember = value; }
        }

        public ComboBox.ObjectCollection GranulationItems {
            get { return m_granulation.Items; }
        }

        public int GranulationSelectedIndex {
            get { return m_granulation.SelectedIndex; }

            set { m_granulation.SelectedIndex = value; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised by OnDataChanged, with the changed control as sender, for changes to the six edit
        /// controls made outside the Interval setter.
        /// </summary>
        public event EventHandler DataChanged;
        /// <summary>
        /// Raised from OnSelectedIndexChanged for every m_granulation selection change, including
        /// ones made through GranulationParameter or GranulationSelectedIndex.
        /// </summary>
        public event EventHandler GranulationParameterChanged;

        #endregion

        private void OnSelectedIndexChanged(object sender, EventArgs e) {
            // The up-down is enabled only at index 0 or with no selection (-1), the same cases in
            // which the Interval getter reads its value.
            m_granulationUpDown.Enabled = m_granulation.SelectedIndex < 1;
            EventHandler handler = GranulationParameterChanged;
            if (handler != null) handler(sender, e);
        }

        #region private Events

        private void OnDataChanged(object sender, EventArgs e) {
            EventHandler handler = DataChanged;
            if (handler != null) {
                handler(sender, e);
            }

            IsDirty = true;
        }

        /// <summary>
        /// Example: the user picks an interval unit that Validate rejects. The ArgumentException,
        /// which also covers ArgumentOutOfRangeException, sets the flag and restores the old index.
        /// That restore re-enters this handler, which clears the flag and returns. ValidateData
        /// runs before SetIntervalUpDownMaximum, so the check sees the new unit with the current
        /// count.
        /// </summary>
        private void OnIntervalUnitComboSelectedIndexChanged(object sender,
                                                             EventArgs e) {
            if (_intervalUnitComboSelectedIndexChangedValidated) {
                _intervalUnitComboSelectedIndexChangedValidated = false;
                return;
            }
            try {
                ValidateData();
                SetIntervalUpDownMaximum();
                _lastSelectedIntervalUnitIndex = m_intervalUnitCombo.SelectedIndex;
            }
            catch (ArgumentException) {
                _intervalUnitComboSelectedIndexChangedValidated = true;
                m_intervalUnitCombo.SelectedIndex = _lastSelectedIntervalUnitIndex;
            }
        }

        private void OnGranulationUnitComboSelectedIndexChanged(object sender,
                                                                EventArgs e) {
            if (_granulationUnitComboSelectedIndexChangedValidated) {
                _granulationUnitComboSelectedIndexChangedValidated = false;
                return;
            }
            try {
                ValidateData();
                _lastSelectedGranulationUnitIndex = m_granulationUnitCombo.SelectedIndex;
            }
            catch (ArgumentException) {
                _granulationUnitComboSelectedIndexChangedValidated = true;
                m_granulationUnitCombo.SelectedIndex = _lastSelectedGranulationUnitIndex;
            }
        }

        /// <summary>
        /// Unlike the combo handlers, this catches any Exception, restoring the last accepted count
        /// in the same flagged way.
        /// </summary>
        private void m_intervalUpDown_ValueChanged(object sender,
                                                   EventArgs e) {
            if (_intervalUpDownValueChangedValidated) {
                _intervalUpDownValueChangedValidated = false;
                return;
            }
            try {
                ValidateData();
                _lastIntervalUpDownValue = (int) m_intervalUpDown.Value;
            }
            catch (Exception) {
                _intervalUpDownValueChangedValidated = true;
                m_intervalUpDown.Value = _lastIntervalUpDownValue;
            }
        }

        private void m_granulationUpDown_ValueChanged(object sender,
                                                      EventArgs e) {
            if (_granulationUpDownValueChangedValidated) {
                _granulationUpDownValueChangedValidated = false;
                return;
            }
            try {
                ValidateData();
                _lastGranulationUpDownValue = (int) m_granulationUpDown.Value;
            }
            catch (Exception) {
                _granulationUpDownValueChangedValidated = true;
                m_granulationUpDown.Value = _lastGranulationUpDownValue;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Only Enabled changes; the Interval getter still reads the up-down's value while it is
        /// disabled.
        /// </summary>
        public void UpdateUI(bool useIntervalParameter) {
            m_intervalUpDown.Enabled = !useIntervalParameter;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The unit is recovered from the selected item's text by LEnumTypeConverter. If either
        /// combo is empty or the conversion gives null, the Maximum keeps its value, which starts
        /// at 10000000 from the designer code.
        /// </summary>
        private void SetIntervalUpDownMaximum() {
            if (m_intervalUnitCombo.SelectedItem == null)
                return;
            if (m_granulationUnitCombo.SelectedItem == null)
                return;
            LEnumTypeConverter converter =
               new LEnumTypeConverter(typeof(DateTimeUnit));
            object type =
               converter.ConvertFrom(m_intervalUnitCombo.SelectedItem.ToString());
            if (type == null)
                return;
            m_intervalUpDown.Maximum =
               DateTimeIntervalBuilder.GetMaxValue((DateTimeUnit) type);
        }

        /// <summary>
        /// Returns without checking when either combo has no selection or either text does not
        /// convert; otherwise Validate's exception goes out to the calling handler, which rolls the
        /// change back.
        /// </summary>
        private void ValidateData() {
            if (m_intervalUnitCombo.SelectedItem == null)
                return;
            if (m_granulationUnitCombo.SelectedItem == null)
                return;
            LEnumTypeConverter converter =
               new LEnumTypeConverter(typeof(DateTimeUnit));
            object intervalUnit =
               converter.ConvertFrom(m_intervalUnitCombo.SelectedItem.ToString());
            object granulationUnit =
               converter.ConvertFrom(m_granulationUnitCombo.SelectedItem.ToString());
            if (intervalUnit == null)
                return;
            if (granulationUnit == null)
                return;

            // Mirrors the Interval getter: an m_granulation selection above 0 is validated with a
            // step of 1.
            if (m_granulation.SelectedIndex < 1) {
                DateTimeIntervalBuilder.Validate((int) m_intervalUpDown.Value,
                                                 (DateTimeUnit) intervalUnit,
                                                 (int) m_granulationUpDown.Value,
                                                 (DateTimeUnit) granulationUnit);
            }
            else {
                DateTimeIntervalBuilder.Validate((int) m_intervalUpDown.Value,
                                                 (DateTimeUnit) intervalUnit,
                                                 1,
                                                 (DateTimeUnit) granulationUnit);
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources =
               new ComponentResourceManager(typeof(DateTimeIntervalControl2));
            this.m_intervalUnitCombo = new System.Windows.Forms.ComboBox();
            this.m_granulationUnitCombo = new System.Windows.Forms.ComboBox();
            this.m_roundingTypeCombo = new System.Windows.Forms.ComboBox();
            this.m_periodLabel = new System.Windows.Forms.Label();
            this.m_granulationLabel = new System.Windows.Forms.Label();
            this.m_intervalUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_granulationUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_granulation = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_intervalUpDown)).
                BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_granulationUpDown)).
                BeginInit();
            this.SuspendLayout();
            // 
            // m_intervalUnitCombo
            // 
            this.m_intervalUnitCombo.DropDownStyle =
               System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_intervalUnitCombo.FormattingEnabled = true;
            resources.ApplyResources(this.m_intervalUnitCombo, "m_intervalUnitCombo");
            this.m_intervalUnitCombo.Name = "m_intervalUnitCombo";
            // 
            // m_granulationUnitCombo
            // 
            this.m_granulationUnitCombo.DropDownStyle =
               System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_granulationUnitCombo.FormattingEnabled = true;
            resources.ApplyResources(this.m_granulationUnitCombo,
                                     "m_granulationUnitCombo");
            this.m_granulationUnitCombo.Name = "m_granulationUnitCombo";
            // 
            // m_roundingTypeCombo
            // 
            this.m_roundingTypeCombo.DropDownStyle =
               System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_roundingTypeCombo.FormattingEnabled = true;
            resources.ApplyResources(this.m_roundingTypeCombo, "m_roundingTypeCombo");
            this.m_roundingTypeCombo.Name = "m_roundingTypeCombo";
            // 
            // m_periodLabel
            // 
            resources.ApplyResources(this.m_periodLabel, "m_periodLabel");
            this.m_periodLabel.Name = "m_periodLabel";
            // 
            // m_granulationLabel
            // 
            resources.ApplyResources(this.m_granulationLabel, "m_granulationLabel");
            this.m_granulationLabel.Name = "m_granulationLabel";
            // 
            // m_intervalUpDown
            // 
            resources.ApplyResources(this.m_intervalUpDown, "m_intervalUpDown");
            this.m_intervalUpDown.Maximum =
               new decimal(new int[] { 10000000, 0, 0, 0 });
            this.m_intervalUpDown.Name = "m_intervalUpDown";
            // 
            // m_granulationUpDown
            // 
            resources.ApplyResources(this.m_granulationUpDown, "m_granulationUpDown");
            this.m_granulationUpDown.Maximum =
               new decimal(new int[] { 10000000, 0, 0, 0 });
            this.m_granulationUpDown.Name = "m_granulationUpDown";
            // 
            // m_granulation
            // 
            this.m_granulation.DropDownStyle =
               System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_granulation.FormattingEnabled = true;
            resources.ApplyResources(this.m_granulation, "m_granulation");
            this.m_granulation.Name = "m_granulation";
            this.m_granulation.SelectedIndexChanged +=
               new System.EventHandler(this.OnSelectedIndexChanged);
            // 
            // DateTimeIntervalControl2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_granulation);
            this.Controls.Add(this.m_granulationUpDown);
            this.Controls.Add(this.m_intervalUpDown);
            this.Controls.Add(this.m_granulationLabel);
            this.Controls.Add(this.m_periodLabel);
            this.Controls.Add(this.m_granulationUnitCombo);
            this.Controls.Add(this.m_roundingTypeCombo);
            this.Controls.Add(this.m_intervalUnitCombo);
            this.Name = "DateTimeIntervalControl2";
            ((System.ComponentModel.ISupportInitialize)(this.m_intervalUpDown)).
                EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_granulationUpDown)).
                EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region IDirtyState Members

        public bool IsDirty {
            get {
                // Each read builds the Interval from the current controls and asks the builder;
                // the set accessor is empty, so the assignment in OnDataChanged does not change
                // the result.
                DateTimeIntervalBuilder builder =
                   new DateTimeIntervalBuilder(Interval);

                return builder.IsDirty;
            }
            set {
                ;
            }
        }

        #endregion
    }
}
