/*
 * A modal dialog that edits one TrendTimeSettings instance. The constructor creates the settings
 * object, and the caller reads it back through TimeSettings. OnLoad fills both unit combo boxes
 * from TimeUnitMode and copies the settings into the controls. The two radio buttons then decide
 * which group of inputs is enabled. Pressing OK copies the control values back into the settings
 * before the form closes, while Cancel leaves them as they were.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources.Design
{
	internal class TrendDataSourceQuickWizardForm : Form
	{
		/// <summary>
		/// The combo boxes show ToString, so each item displays its localized name but carries the
		/// enum value that ApplyChanges reads back.
		/// </summary>
		private class ComboBoxItem
		{
			private readonly string m_displayName;

			private readonly TimeUnitMode m_timeMode;

			public ComboBoxItem(TimeUnitMode timeMode, string displayName)
			{
				this.m_timeMode = timeMode;
				this.m_displayName = displayName;
			}

			public TimeUnitMode TimeMode
			{
				get
				{
					return this.m_timeMode;
				}
			}

			public override string ToString()
			{
				return this.m_displayName;
			}
		}

		private readonly TrendTimeSettings m_timeSettings;

		private IContainer components;

		private GroupBox groupBox2;

		private NumericUpDown m_nudDepthValue;

		private ComboBox m_cbDepthUnit;

		private Label label3;

		private NumericUpDown m_nudPointCount;

		private Label label6;

		private ComboBox m_cbIntervalUnit;

		private NumericUpDown m_nudApperture;

		private NumericUpDown m_nudInterval;

		private RadioButton m_rbInterval;

		private RadioButton m_rbChanging;

		private Label label1;

		private Label label5;

		private GroupBox groupBox1;

		private Label label9;

		private Label label4;

		private Button m_btnCancel;

		private Button m_btnOK;

		private Label label2;

		private Label label7;

		/// <summary>
		/// This is the same object for the form's whole lifetime, so it only holds the user's
		/// values after an OK close.
		/// </summary>
		public TrendTimeSettings TimeSettings
		{
			get
			{
				return this.m_timeSettings;
			}
		}

		public TrendDataSourceQuickWizardForm()
		{
			this.InitializeComponent();
			this.m_timeSettings = new TrendTimeSettings();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.InitControls();
		}

		private void ApplyChanges()
		{
			// Any state other than "on changing" checked is stored as Interval.
			this.m_timeSettings.DataQueryType = ((!this.m_rbChanging.Checked) ? TrendDataQueryType.Interval : TrendDataQueryType.OnChanging);
			this.m_timeSettings.DepthValue = (int)this.m_nudDepthValue.Value;
			this.m_timeSettings.DepthUnit = ((TrendDataSourceQuickWizardForm.ComboBoxItem)this.m_cbDepthUnit.SelectedItem).TimeMode;
			this.m_timeSettings.Apperture = (double)this.m_nudApperture.Value;
			this.m_timeSettings.IntervalValue = (int)this.m_nudInterval.Value;
			this.m_timeSettings.IntervalUnit = ((TrendDataSourceQuickWizardForm.ComboBoxItem)this.m_cbIntervalUnit.SelectedItem).TimeMode;
			this.m_timeSettings.PointCount = (int)this.m_nudPointCount.Value;
		}

		private void InitControls()
		{
			if (this.m_timeSettings == null)
			{
				return;
			}
			this.InitComboBoxes();
			this.m_rbInterval.Checked = (this.m_timeSettings.DataQueryType == TrendDataQueryType.Interval);
			this.m_rbChanging.Checked = (this.m_timeSettings.DataQueryType == TrendDataQueryType.OnChanging);
			// NumericUpDown throws if the value lies outside its Minimum and Maximum, so settings
			// must already fit the ranges set in InitializeComponent, for example a DepthValue of
			// at least 1.
			this.m_nudDepthValue.Value = new decimal(this.m_timeSettings.DepthValue);
			// Index and enum value only match if TimeUnitMode values run from 0 without gaps,
			// because InitComboBoxes adds them in Enum.GetValues order.
			this.m_cbDepthUnit.SelectedIndex = (int)this.m_timeSettings.DepthUnit;
			this.m_nudApperture.Value = new decimal(this.m_timeSettings.Apperture);
			this.m_nudInterval.Value = new decimal(this.m_timeSettings.IntervalValue);
			this.m_cbIntervalUnit.SelectedIndex = (int)this.m_timeSettings.IntervalUnit;
			this.m_nudPointCount.Value = new decimal(this.m_timeSettings.PointCount);
			// Handlers are attached only after the radio buttons are set, so the initial
			// assignment raises no updates. UpdateUI is then called directly instead.
			this.UdviseRadioButtons();
			this.NeedUpdateUIState(null, EventArgs.Empty);
			this.UpdateUI();
		}

		private void UdviseRadioButtons()
		{
			this.m_rbChanging.CheckedChanged += this.NeedUpdateUIState;
			this.m_rbInterval.CheckedChanged += this.NeedUpdateUIState;
		}

		private void NeedUpdateUIState(object sender, EventArgs e)
		{
			this.UpdateUI();
		}

		private void UpdateUI()
		{
			NumericUpDown nudDepthValue = this.m_nudDepthValue;
			bool checked2;
			// Changing mode enables depth value, depth unit and aperture. Interval mode enables
			// interval, interval unit and point count.
			this.m_cbDepthUnit.Enabled = (checked2 = this.m_nudApperture.Enabled = this.m_rbChanging.Checked);
			nudDepthValue.Enabled = checked2;
			NumericUpDown nudInterval = this.m_nudInterval;
			this.m_cbIntervalUnit.Enabled = (checked2 = this.m_nudPointCount.Enabled = this.m_rbInterval.Checked);
			nudInterval.Enabled = checked2;
		}

		private void InitComboBoxes()
		{
			Type typeFromHandle = typeof(TimeUnitMode);
			foreach (TimeUnitMode value in Enum.GetValues(typeFromHandle))
			{
				// One item instance is shared by both lists, and its display text is looked up by
				// the enum member's name.
				TrendDataSourceQuickWizardForm.ComboBoxItem item = new TrendDataSourceQuickWizardForm.ComboBoxItem(value, LR.GetString(value.ToString()));
				this.m_cbIntervalUnit.Items.Add(item);
				this.m_cbDepthUnit.Items.Add(item);
			}
		}

		/// <summary>
		/// The OK button's DialogResult closes the dialog after this handler, so the settings are
		/// written before the caller sees OK.
		/// </summary>
		private void m_btnOK_Click(object sender, EventArgs e)
		{
			this.ApplyChanges();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Input bounds are set here: depth 1–1000, point count 1–100000, aperture 0–10000 with
		/// three decimals, and interval 1–1000.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(TrendDataSourceQuickWizardForm));
			this.groupBox2 = new GroupBox();
			this.m_nudDepthValue = new NumericUpDown();
			this.m_cbDepthUnit = new ComboBox();
			this.label3 = new Label();
			this.m_nudPointCount = new NumericUpDown();
			this.label6 = new Label();
			this.m_cbIntervalUnit = new ComboBox();
			this.m_nudApperture = new NumericUpDown();
			this.m_nudInterval = new NumericUpDown();
			this.m_rbInterval = new RadioButton();
			this.m_rbChanging = new RadioButton();
			this.label1 = new Label();
			this.label5 = new Label();
			this.groupBox1 = new GroupBox();
			this.label9 = new Label();
			this.label4 = new Label();
			this.m_btnCancel = new Button();
			this.m_btnOK = new Button();
			this.label2 = new Label();
			this.label7 = new Label();
			this.groupBox2.SuspendLayout();
			((ISupportInitialize)this.m_nudDepthValue).BeginInit();
			((ISupportInitialize)this.m_nudPointCount).BeginInit();
			((ISupportInitialize)this.m_nudApperture).BeginInit();
			((ISupportInitialize)this.m_nudInterval).BeginInit();
			this.groupBox1.SuspendLayout();
			base.SuspendLayout();
			this.groupBox2.AccessibleDescription = null;
			this.groupBox2.AccessibleName = null;
			componentResourceManager.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.BackgroundImage = null;
			this.groupBox2.Controls.Add(this.m_nudDepthValue);
			this.groupBox2.Controls.Add(this.m_cbDepthUnit);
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
			this.groupBox2.Font = null;
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			this.m_nudDepthValue.AccessibleDescription = null;
			this.m_nudDepthValue.AccessibleName = null;
			componentResourceManager.ApplyResources(this.m_nudDepthValue, "m_nudDepthValue");
			this.m_nudDepthValue.Font = null;
			this.m_nudDepthValue.Maximum = new decimal(new int[]
			{
				1000,
				0,
				0,
				0
			});
			this.m_nudDepthValue.Minimum = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
			this.m_nudDepthValue.Name = "m_nudDepthValue";
			this.m_nudDepthValue.Value = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
			this.m_cbDepthUnit.AccessibleDescription = null;
			this.m_cbDepthUnit.AccessibleName = null;
			componentResourceManager.ApplyResources(this.m_cbDepthUnit, "m_cbDepthUnit");
			this.m_cbDepthUnit.BackgroundImage = null;
			this.m_cbDepthUnit.DropDownStyle = ComboBoxStyle.DropDownList;
			this.m_cbDepthUnit.Font = null;
			this.m_cbDepthUnit.Name = "m_cbDepthUnit";
			this.label3.AccessibleDescription = null;
			this.label3.AccessibleName = null;
			componentResourceManager.ApplyResources(this.label3, "label3");
			this.label3.Font = null;
			this.label3.Name = "label3";
			this.m_nudPointCount.AccessibleDescription = null;
			this.m_nudPointCount.AccessibleName = null;
			componentResourceManager.ApplyResources(this.m_nudPointCount, "m_nudPointCount");
			this.m_nudPointCount.Font = null;
			this.m_nudPointCount.Maximum = new decimal(new int[]
			{
				100000,
				0,
				0,
				0
			});
			this.m_nudPointCount.Minimum = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
			this.m_nudPointCount.Name = "m_nudPointCount";
			this.m_nudPointCount.Value = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
			this.label6.AccessibleDescription = null;
			this.label6.AccessibleName = null;
			componentResourceManager.ApplyResources(this.label6, "label6");
			this.label6.Font = null;
			this.label6.Name = "label6";
			this.m_cbIntervalUnit.AccessibleDescription = null;
			this.m_cbIntervalUnit.AccessibleName = null;
			componentResourceManager.ApplyResources(this.m_cbIntervalUnit, "m_cbIntervalUnit");
			this.m_cbIntervalUnit.BackgroundImage = null;
			this.m_cbIntervalUnit.DropDownStyle = ComboBoxStyle.DropDownList;
			this.m_cbIntervalUnit.Font = null;
			this.m_cbIntervalUnit.FormattingEnabled = true;
			this.m_cbIntervalUnit.Name = "m_cbIntervalUnit";
			this.m_nudApperture.AccessibleDescription = null;
			this.m_nudApperture.AccessibleName = null;
			componentResourceManager.ApplyResources(this.m_nudApperture, "m_nudApperture");
			this.m_nudApperture.DecimalPlaces = 3;
			this.m_nudApperture.Font = null;
			this.m_nudApperture.Maximum = new decimal(new int[]
			{
				10000,
				0,
				0,
				0
			});
			this.m_nudApperture.Name = "m_nudApperture";
			this.m_nudInterval.AccessibleDescription = null;
			this.m_nudInterval.AccessibleName = null;
			componentResourceManager.ApplyResources(this.m_nudInterval, "m_nudInterval");
			this.m_nudInterval.Font = null;
			this.m_nudInterval.Maximum = new decimal(new int[]
			{
				1000,
				0,
				0,
				0
			});
			this.m_nudInterval.Minimum = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
			this.m_nudInterval.Name = "m_nudInterval";
			this.m_nudInterval.Value = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
			this.m_rbInterval.AccessibleDescription = null;
			this.m_rbInterval.AccessibleName = null;
			componentResourceManager.ApplyResources(this.m_rbInterval, "m_rbInterval");
			this.m_rbInterval.BackgroundImage = null;
			this.m_rbInterval.Font = null;
			this.m_rbInterval.Name = "m_rbInterval";
			this.m_rbInterval.TabStop = true;
			this.m_rbInterval.UseVisualStyleBackColor = true;
			this.m_rbChanging.AccessibleDescription = null;
			this.m_rbChanging.AccessibleName = null;
			componentResourceManager.ApplyResources(this.m_rbChanging, "m_rbChanging");
			this.m_rbChanging.BackgroundImage = null;
			this.m_rbChanging.Font = null;
			this.m_rbChanging.Name = "m_rbChanging";
			this.m_rbChanging.TabStop = true;
			this.m_rbChanging.UseVisualStyleBackColor = true;
			this.label1.AccessibleDescription = null;
			this.label1.AccessibleName = null;
			componentResourceManager.ApplyResources(this.label1, "label1");
			this.label1.Font = null;
			this.label1.Name = "label1";
			this.label5.AccessibleDescription = null;
			this.label5.AccessibleName = null;
			componentResourceManager.ApplyResources(this.label5, "label5");
			this.label5.Font = null;
			this.label5.Name = "label5";
			this.groupBox1.AccessibleDescription = null;
			this.groupBox1.AccessibleName = null;
			componentResourceManager.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.BackgroundImage = null;
			this.groupBox1.Controls.Add(this.label9);
			this.groupBox1.Font = null;
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			this.label9.AccessibleDescription = null;
			this.label9.AccessibleName = null;
			componentResourceManager.ApplyResources(this.label9, "label9");
			this.label9.Font = null;
			this.label9.Name = "label9";
			this.label4.AccessibleDescription = null;
			this.label4.AccessibleName = null;
			componentResourceManager.ApplyResources(this.label4, "label4");
			this.label4.BorderStyle = BorderStyle.Fixed3D;
			this.label4.Font = null;
			this.label4.Name = "label4";
			this.m_btnCancel.AccessibleDescription = null;
			this.m_btnCancel.AccessibleName = null;
			componentResourceManager.ApplyResources(this.m_btnCancel, "m_btnCancel");
			this.m_btnCancel.BackgroundImage = null;
			this.m_btnCancel.DialogResult = DialogResult.Cancel;
			this.m_btnCancel.Font = null;
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.UseVisualStyleBackColor = true;
			this.m_btnOK.AccessibleDescription = null;
			this.m_btnOK.AccessibleName = null;
			componentResourceManager.ApplyResources(this.m_btnOK, "m_btnOK");
			this.m_btnOK.BackgroundImage = null;
			this.m_btnOK.DialogResult = DialogResult.OK;
			this.m_btnOK.Font = null;
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.UseVisualStyleBackColor = true;
			this.m_btnOK.Click += this.m_btnOK_Click;
			this.label2.AccessibleDescription = null;
			this.label2.AccessibleName = null;
			componentResourceManager.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			this.label7.AccessibleDescription = null;
			this.label7.AccessibleName = null;
			componentResourceManager.ApplyResources(this.label7, "label7");
			this.label7.Font = null;
			this.label7.Name = "label7";
			base.AcceptButton = this.m_btnOK;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			componentResourceManager.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackgroundImage = null;
			base.CancelButton = this.m_btnCancel;
			base.Controls.Add(this.label7);
			base.Controls.Add(this.label2);
			base.Controls.Add(this.m_btnOK);
			base.Controls.Add(this.m_btnCancel);
			base.Controls.Add(this.label4);
			base.Controls.Add(this.groupBox2);
			base.Controls.Add(this.groupBox1);
			this.Font = null;
			this.Icon = null;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "TrendDataSourceQuickWizardForm";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.SizeGripStyle = SizeGripStyle.Show;
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((ISupportInitialize)this.m_nudDepthValue).EndInit();
			((ISupportInitialize)this.m_nudPointCount).EndInit();
			((ISupportInitialize)this.m_nudApperture).EndInit();
			((ISupportInitialize)this.m_nudInterval).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
