/*
 * A Windows Forms user control that edits a DateTimeInterval through a DateTimeIntervalBuilder
 * bound to a BindingSource. Three combos pick the interval unit, the rounding and the granulation
 * unit from enum lists, and two numeric boxes hold the interval and granulation counts. Setting
 * Interval replaces the bound builder, and reading it converts the builder back into a new
 * interval. Edits in these editors raise DataChanged, while the separate granulation combo, filled
 * by the host through the Granulation members, also raises GranulationParameterChanged. Dirty
 * tracking is handed to the bound builder through IDirtyState.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.DateTimeTools
{
	public class DateTimeIntervalControl : UserControl, IDirtyState
	{
		#region Instance Variables
        /// <summary>
        /// Owns the binding source created in InitializeComponent, so disposing it in Dispose also
        /// releases that binding source.
        /// </summary>
        private IContainer components;

        private ComboBox m_intervalUnitCombo;
        private ComboBox m_granulationUnitCombo;
        private ComboBox m_roundingTypeCombo;
        private Label m_periodLabel;
        private Label m_granulationLabel;
        private NumericUpDown m_intervalUpDown;
        private NumericUpDown m_granulationUpDown;
        private ComboBox m_granulation;
        /// <summary>
        /// Binds the editors to the builder's IntervalUnit, GranulationUnit, IntervalRounding,
        /// Interval and Granulation properties. Its DataSource is a Type until Interval is set, and
        /// a builder instance after that.
        /// </summary>
        private BindingSource m_dateTimeIntervalBindingSource;
		#endregion
        
		#region Constructors
		/// <summary>
		/// Each DataSource is set before its handler is attached. Selection changes caused by the
		/// binding therefore do not raise DataChanged during construction.
		/// </summary>
		public DateTimeIntervalControl()
		{
			// Must run first, because the statements below use combos and numeric boxes that it
			// creates.
			InitializeComponent();

            // Bind lists
            m_intervalUnitCombo.DataSource = EnumBinder.GetCollection(typeof(DateTimeUnit));
            // SelectedValue is bound to the builder, so ValueMember must name the item member that
            // holds the enum value, while DisplayMember supplies the text shown.
            m_intervalUnitCombo.ValueMember = "Value";
            m_intervalUnitCombo.DisplayMember = "DisplayValue";
            m_intervalUnitCombo.SelectedIndexChanged += OnDataChanged;

            m_roundingTypeCombo.DataSource = EnumBinder.GetCollection(typeof(DateTimeRounding));
            m_roundingTypeCombo.ValueMember = "Value";
            m_roundingTypeCombo.DisplayMember = "DisplayValue";
            m_roundingTypeCombo.SelectedIndexChanged += OnDataChanged;

            m_granulationUnitCombo.DataSource = EnumBinder.GetCollection(typeof(DateTimeUnit));
            m_granulationUnitCombo.ValueMember = "Value";
            m_granulationUnitCombo.DisplayMember = "DisplayValue";
            m_granulationUnitCombo.SelectedIndexChanged += OnDataChanged;

            // OnSelectedIndexChanged is already attached in InitializeComponent, so one selection
            // change raises both GranulationParameterChanged and DataChanged.
            m_granulation.SelectedIndexChanged += OnDataChanged;

            // ValueChanged also fires when the binding pushes a new builder's values into the box,
            // so DataChanged can be raised without a user edit.
            m_intervalUpDown.ValueChanged += OnDataChanged;
            m_granulationUpDown.ValueChanged += OnDataChanged;
		}
		#endregion

		#region Exposed Properties
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTimeInterval Interval
        {
            // Null until Interval is set, because the design-time DataSource is the builder type,
            // not an instance. Each call returns a new DateTimeInterval.
            get
            {
                var builder = m_dateTimeIntervalBindingSource.DataSource as DateTimeIntervalBuilder;
                if (builder == null)
                    return null;
                return builder.ToDateTimeInterval();
            }
            // Every set replaces the bound builder. A non-null value starts clean, while null
            // gives a dirty builder with the defaults.
            set
            {
                // Changing DataSource makes the binding source rebind every bound editor to the
                // new builder.
                m_dateTimeIntervalBindingSource.DataSource = new DateTimeIntervalBuilder(value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object GranulationParameter
        {
            get
            {
                // Returns the item object itself, not the member named by GranulationValueMember.
                return m_granulation.SelectedItem;
            }
            set
            {
                // Null selects the first item, which requires the list to hold at least one item.
                if (value == null)
                {
                    m_granulation.SelectedIndex = 0;
                    return;
                }

                // Requires DataSource to be an object[]. Items are matched by hash code and equality, and
                // the first match wins. With no match, the selection stays unchanged.
                foreach (var item in (object[])m_granulation.DataSource)
                {
                    // The hash code comparison is a quick filter, and Equals decides the match.
                    if (item.GetHashCode() == value.GetHashCode() && item.Equals(value))
                    {
                        m_granulation.SelectedItem = item;
                        return;
                    }
                }
            }
        }

        public object GranulationDataSource
        {
            get
            {
                return m_granulation.DataSource;
            }
            set
            {
                // Replacing the list can change the selection and so raise
                // GranulationParameterChanged and DataChanged.
                m_granulation.DataSource = value;
            }
        }

        public string GranulationDisplayMember
        {
            get
            {
                return m_granulation.DisplayMember;
            }
            set
            {
                m_granulation.DisplayMember = value;
            }
        }

        public string GranulationValueMember
        {
            get
            {
                return m_granulation.ValueMember;
            }
            set
            {
                m_granulation.ValueMember = value;
            }
        }

        public ComboBox.ObjectCollection GranulationItems
        {
            get 
            { 
                return m_granulation.Items; 
            }
        }

        public int GranulationSelectedIndex
        {
            get
            {
                return m_granulation.SelectedIndex;
            }
            set
            {
                 // A value of -1 clears the selection, which leaves the granulation numeric box
                 // enabled.
                 m_granulation.SelectedIndex = value;
            }
        }
		#endregion
        
		#region Events
        public event EventHandler DataChanged;

        public event EventHandler GranulationParameterChanged;
		#endregion
        
		#region Implementation
        void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // The numeric step can be edited only while the first item is selected, or nothing is.
            // Any other choice disables it.
            m_granulationUpDown.Enabled = m_granulation.SelectedIndex < 1;
            // Copying the delegate to a local keeps a handler removed between the null check and
            // the call from causing a null reference.
            var h = GranulationParameterChanged;
            if (h != null)
                h(sender, e);
        }

        /// <summary>
        /// Shared by every editor, and the sender passed on is the editor whose value changed.
        /// </summary>
        void OnDataChanged(object sender, EventArgs e)
        {
            var h = DataChanged;
            if (h != null)
                h(sender, e);
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // This disposes the binding source that was registered with the container.
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Wfc Generated Code
		#region Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DateTimeIntervalControl));
            this.m_intervalUnitCombo = new System.Windows.Forms.ComboBox();
            this.m_dateTimeIntervalBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.m_granulationUnitCombo = new System.Windows.Forms.ComboBox();
            this.m_roundingTypeCombo = new System.Windows.Forms.ComboBox();
            this.m_periodLabel = new System.Windows.Forms.Label();
            this.m_granulationLabel = new System.Windows.Forms.Label();
            this.m_intervalUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_granulationUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_granulation = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_dateTimeIntervalBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_intervalUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_granulationUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // m_intervalUnitCombo
            // 
            this.m_intervalUnitCombo.AccessibleDescription = null;
            this.m_intervalUnitCombo.AccessibleName = null;
            resources.ApplyResources(this.m_intervalUnitCombo, "m_intervalUnitCombo");
            this.m_intervalUnitCombo.BackgroundImage = null;
            this.m_intervalUnitCombo.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.m_dateTimeIntervalBindingSource, "IntervalUnit", true));
            this.m_intervalUnitCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_intervalUnitCombo.Font = null;
            this.m_intervalUnitCombo.FormattingEnabled = true;
            this.m_intervalUnitCombo.Name = "m_intervalUnitCombo";
            // 
            // m_dateTimeIntervalBindingSource
            // 
            this.m_dateTimeIntervalBindingSource.AllowNew = false;
            this.m_dateTimeIntervalBindingSource.DataSource = typeof(Ralvatix.Tools.DateTimeTools.DateTimeIntervalBuilder);
            // 
            // m_granulationUnitCombo
            // 
            this.m_granulationUnitCombo.AccessibleDescription = null;
            this.m_granulationUnitCombo.AccessibleName = null;
            resources.ApplyResources(this.m_granulationUnitCombo, "m_granulationUnitCombo");
            this.m_granulationUnitCombo.BackgroundImage = null;
            this.m_granulationUnitCombo.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.m_dateTimeIntervalBindingSource, "GranulationUnit", true));
            this.m_granulationUnitCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_granulationUnitCombo.Font = null;
            this.m_granulationUnitCombo.FormattingEnabled = true;
            this.m_granulationUnitCombo.Name = "m_granulationUnitCombo";
            // 
            // m_roundingTypeCombo
            // 
            this.m_roundingTypeCombo.AccessibleDescription = null;
            this.m_roundingTypeCombo.AccessibleName = null;
            resources.ApplyResources(this.m_roundingTypeCombo, "m_roundingTypeCombo");
            this.m_roundingTypeCombo.BackgroundImage = null;
            this.m_roundingTypeCombo.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.m_dateTimeIntervalBindingSource, "IntervalRounding", true));
            this.m_roundingTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_roundingTypeCombo.Font = null;
            this.m_roundingTypeCombo.FormattingEnabled = true;
            this.m_roundingTypeCombo.Name = "m_roundingTypeCombo";
            // 
            // m_periodLabel
            // 
            this.m_periodLabel.AccessibleDescription = null;
            this.m_periodLabel.AccessibleName = null;
            resources.ApplyResources(this.m_periodLabel, "m_periodLabel");
            this.m_periodLabel.Font = null;
            this.m_periodLabel.Name = "m_periodLabel";
            // 
            // m_granulationLabel
            // 
            this.m_granulationLabel.AccessibleDescription = null;
            this.m_granulationLabel.AccessibleName = null;
            resources.ApplyResources(this.m_granulationLabel, "m_granulationLabel");
            this.m_granulationLabel.Font = null;
            this.m_granulationLabel.Name = "m_granulationLabel";
            // 
            // m_intervalUpDown
            // 
            this.m_intervalUpDown.AccessibleDescription = null;
            this.m_intervalUpDown.AccessibleName = null;
            resources.ApplyResources(this.m_intervalUpDown, "m_intervalUpDown");
            this.m_intervalUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.m_dateTimeIntervalBindingSource, "Interval", true));
            this.m_intervalUpDown.Font = null;
            this.m_intervalUpDown.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.m_intervalUpDown.Name = "m_intervalUpDown";
            // 
            // m_granulationUpDown
            // 
            this.m_granulationUpDown.AccessibleDescription = null;
            this.m_granulationUpDown.AccessibleName = null;
            resources.ApplyResources(this.m_granulationUpDown, "m_granulationUpDown");
            this.m_granulationUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.m_dateTimeIntervalBindingSource, "Granulation", true));
            this.m_granulationUpDown.Font = null;
            this.m_granulationUpDown.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.m_granulationUpDown.Name = "m_granulationUpDown";
            // 
            // m_granulation
            // 
            this.m_granulation.AccessibleDescription = null;
            this.m_granulation.AccessibleName = null;
            resources.ApplyResources(this.m_granulation, "m_granulation");
            this.m_granulation.BackgroundImage = null;
            this.m_granulation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_granulation.Font = null;
            this.m_granulation.FormattingEnabled = true;
            this.m_granulation.Name = "m_granulation";
            this.m_granulation.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
            // 
            // DateTimeIntervalControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.m_granulation);
            this.Controls.Add(this.m_granulationUpDown);
            this.Controls.Add(this.m_intervalUpDown);
            this.Controls.Add(this.m_granulationLabel);
            this.Controls.Add(this.m_periodLabel);
            this.Controls.Add(this.m_granulationUnitCombo);
            this.Controls.Add(this.m_roundingTypeCombo);
            this.Controls.Add(this.m_intervalUnitCombo);
            this.Font = null;
            this.Name = "DateTimeIntervalControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_dateTimeIntervalBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_intervalUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_granulationUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        #endregion

        #region IDirtyState Members

        /// <summary>
        /// If the control is currently dirty, then return true.
        /// </summary>
        public bool IsDirty
        {
            // With no builder bound, the control never reports itself as dirty.
            get
            {
                DateTimeIntervalBuilder builder = m_dateTimeIntervalBindingSource.DataSource as DateTimeIntervalBuilder;
                if (builder == null)
                    return false;
                return builder.IsDirty;
            }
            set
            {
                // Ignored when no builder is bound.
                DateTimeIntervalBuilder builder = m_dateTimeIntervalBindingSource.DataSource as DateTimeIntervalBuilder;
                if (builder != null)
                    builder.IsDirty = value;
            }
        }

        #endregion
    }
}
