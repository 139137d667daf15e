namespace DataBase.Tools.WT.MSSQL.StorageVersion12
{
    partial class WTStorage12SettingsControl
    {
        /// <summary>
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Код, автоматически созданный конструктором компонентов

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WTStorage12SettingsControl));
            this.saveDepthLabel = new System.Windows.Forms.Label();
            this.noLimitRadioButton = new System.Windows.Forms.RadioButton();
            this.pKeepengDepth = new System.Windows.Forms.Panel();
            this._cmbUnitDepth = new System.Windows.Forms.ComboBox();
            this._cmdUnitRepeat = new System.Windows.Forms.ComboBox();
            this._lbValueRepeatClean = new System.Windows.Forms.Label();
            this._dtpickNextStartDate = new System.Windows.Forms.DateTimePicker();
            this._lbDateStart = new System.Windows.Forms.Label();
            this._numtbValueRepeatClean = new System.Windows.Forms.NumericUpDown();
            this._lbKeepingDepth = new System.Windows.Forms.Label();
            this._numtbValueDepth = new System.Windows.Forms.NumericUpDown();
            this.lConnectionTimeout = new System.Windows.Forms.Label();
            this.nudTimeout = new System.Windows.Forms.NumericUpDown();
            this.monthsRadioButton = new System.Windows.Forms.RadioButton();
            this.pKeepengDepth.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numtbValueRepeatClean)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numtbValueDepth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeout)).BeginInit();
            this.SuspendLayout();
            // 
            // saveDepthLabel
            // 
            this.saveDepthLabel.AccessibleDescription = null;
            this.saveDepthLabel.AccessibleName = null;
            resources.ApplyResources(this.saveDepthLabel, "saveDepthLabel");
            this.saveDepthLabel.Font = null;
            this.saveDepthLabel.Name = "saveDepthLabel";
            // 
            // noLimitRadioButton
            // 
            this.noLimitRadioButton.AccessibleDescription = null;
            this.noLimitRadioButton.AccessibleName = null;
            resources.ApplyResources(this.noLimitRadioButton, "noLimitRadioButton");
            this.noLimitRadioButton.BackgroundImage = null;
            this.noLimitRadioButton.Checked = true;
            this.noLimitRadioButton.Font = null;
            this.noLimitRadioButton.Name = "noLimitRadioButton";
            this.noLimitRadioButton.TabStop = true;
            this.noLimitRadioButton.UseVisualStyleBackColor = true;
            this.noLimitRadioButton.CheckedChanged += new System.EventHandler(this.noLimitRadioButton_CheckedChanged);
            // 
            // pKeepengDepth
            // 
            this.pKeepengDepth.AccessibleDescription = null;
            this.pKeepengDepth.AccessibleName = null;
            resources.ApplyResources(this.pKeepengDepth, "pKeepengDepth");
            this.pKeepengDepth.BackgroundImage = null;
            this.pKeepengDepth.Controls.Add(this._cmbUnitDepth);
            this.pKeepengDepth.Controls.Add(this._cmdUnitRepeat);
            this.pKeepengDepth.Controls.Add(this._lbValueRepeatClean);
            this.pKeepengDepth.Controls.Add(this._dtpickNextStartDate);
            this.pKeepengDepth.Controls.Add(this._lbDateStart);
            this.pKeepengDepth.Controls.Add(this._numtbValueRepeatClean);
            this.pKeepengDepth.Controls.Add(this._lbKeepingDepth);
            this.pKeepengDepth.Controls.Add(this._numtbValueDepth);
            this.pKeepengDepth.Font = null;
            this.pKeepengDepth.Name = "pKeepengDepth";
            // 
            // _cmbUnitDepth
            // 
            this._cmbUnitDepth.AccessibleDescription = null;
            this._cmbUnitDepth.AccessibleName = null;
            resources.ApplyResources(this._cmbUnitDepth, "_cmbUnitDepth");
            this._cmbUnitDepth.BackgroundImage = null;
            this._cmbUnitDepth.Font = null;
            this._cmbUnitDepth.FormattingEnabled = true;
            this._cmbUnitDepth.Name = "_cmbUnitDepth";
            this._cmbUnitDepth.SelectedValueChanged += new System.EventHandler(this._cmbUnitDepth_SelectedValueChanged);
            // 
            // _cmdUnitRepeat
            // 
            this._cmdUnitRepeat.AccessibleDescription = null;
            this._cmdUnitRepeat.AccessibleName = null;
            resources.ApplyResources(this._cmdUnitRepeat, "_cmdUnitRepeat");
            this._cmdUnitRepeat.BackgroundImage = null;
            this._cmdUnitRepeat.Font = null;
            this._cmdUnitRepeat.FormattingEnabled = true;
            this._cmdUnitRepeat.Name = "_cmdUnitRepeat";
            this._cmdUnitRepeat.SelectedValueChanged += new System.EventHandler(this._cmdUnitRepeat_SelectedValueChanged);
            // 
            // _lbValueRepeatClean
            // 
            this._lbValueRepeatClean.AccessibleDescription = null;
            this._lbValueRepeatClean.AccessibleName = null;
            resources.ApplyResources(this._lbValueRepeatClean, "_lbValueRepeatClean");
            this._lbValueRepeatClean.Font = null;
            this._lbValueRepeatClean.Name = "_lbValueRepeatClean";
            // 
            // _dtpickNextStartDate
            // 
            this._dtpickNextStartDate.AccessibleDescription = null;
            this._dtpickNextStartDate.AccessibleName = null;
            resources.ApplyResources(this._dtpickNextStartDate, "_dtpickNextStartDate");
            this._dtpickNextStartDate.BackgroundImage = null;
            this._dtpickNextStartDate.CalendarFont = null;
            this._dtpickNextStartDate.CustomFormat = null;
            this._dtpickNextStartDate.Font = null;
            this._dtpickNextStartDate.Name = "_dtpickNextStartDate";
            this._dtpickNextStartDate.ValueChanged += new System.EventHandler(this._dtpickNextStartDate_ValueChanged);
            // 
            // _lbDateStart
            // 
            this._lbDateStart.AccessibleDescription = null;
            this._lbDateStart.AccessibleName = null;
            resources.ApplyResources(this._lbDateStart, "_lbDateStart");
            this._lbDateStart.Font = null;
            this._lbDateStart.Name = "_lbDateStart";
            // 
            // _numtbValueRepeatClean
            // 
            this._numtbValueRepeatClean.AccessibleDescription = null;
            this._numtbValueRepeatClean.AccessibleName = null;
            resources.ApplyResources(this._numtbValueRepeatClean, "_numtbValueRepeatClean");
            this._numtbValueRepeatClean.Font = null;
            this._numtbValueRepeatClean.Maximum = new decimal(new int[] {
            28,
            0,
            0,
            0});
            this._numtbValueRepeatClean.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numtbValueRepeatClean.Name = "_numtbValueRepeatClean";
            this._numtbValueRepeatClean.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numtbValueRepeatClean.ValueChanged += new System.EventHandler(this.nud_ValueChanged);
            // 
            // _lbKeepingDepth
            // 
            this._lbKeepingDepth.AccessibleDescription = null;
            this._lbKeepingDepth.AccessibleName = null;
            resources.ApplyResources(this._lbKeepingDepth, "_lbKeepingDepth");
            this._lbKeepingDepth.Font = null;
            this._lbKeepingDepth.Name = "_lbKeepingDepth";
            // 
            // _numtbValueDepth
            // 
            this._numtbValueDepth.AccessibleDescription = null;
            this._numtbValueDepth.AccessibleName = null;
            resources.ApplyResources(this._numtbValueDepth, "_numtbValueDepth");
            this._numtbValueDepth.Font = null;
            this._numtbValueDepth.Maximum = new decimal(new int[] {
            32767,
            0,
            0,
            0});
            this._numtbValueDepth.Name = "_numtbValueDepth";
            this._numtbValueDepth.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numtbValueDepth.ValueChanged += new System.EventHandler(this.nud_ValueChanged);
            // 
            // lConnectionTimeout
            // 
            this.lConnectionTimeout.AccessibleDescription = null;
            this.lConnectionTimeout.AccessibleName = null;
            resources.ApplyResources(this.lConnectionTimeout, "lConnectionTimeout");
            this.lConnectionTimeout.Font = null;
            this.lConnectionTimeout.Name = "lConnectionTimeout";
            // 
            // nudTimeout
            // 
            this.nudTimeout.AccessibleDescription = null;
            this.nudTimeout.AccessibleName = null;
            resources.ApplyResources(this.nudTimeout, "nudTimeout");
            this.nudTimeout.Font = null;
            this.nudTimeout.Minimum = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.nudTimeout.Name = "nudTimeout";
            this.nudTimeout.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.nudTimeout.ValueChanged += new System.EventHandler(this.nudTimeout_ValueChanged);
            this.nudTimeout.KeyDown += new System.Windows.Forms.KeyEventHandler(this.nudTimeout_KeyDown);
            // 
            // monthsRadioButton
            // 
            this.monthsRadioButton.AccessibleDescription = null;
            this.monthsRadioButton.AccessibleName = null;
            resources.ApplyResources(this.monthsRadioButton, "monthsRadioButton");
            this.monthsRadioButton.BackgroundImage = null;
            this.monthsRadioButton.Font = null;
            this.monthsRadioButton.Name = "monthsRadioButton";
            this.monthsRadioButton.TabStop = true;
            this.monthsRadioButton.UseVisualStyleBackColor = true;
            this.monthsRadioButton.CheckedChanged += new System.EventHandler(this.monthsRadioButton_CheckedChanged);
            // 
            // WTStorage12SettingsControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.nudTimeout);
            this.Controls.Add(this.lConnectionTimeout);
            this.Controls.Add(this.monthsRadioButton);
            this.Controls.Add(this.saveDepthLabel);
            this.Controls.Add(this.noLimitRadioButton);
            this.Controls.Add(this.pKeepengDepth);
            this.Font = null;
            this.Name = "WTStorage12SettingsControl";
            this.pKeepengDepth.ResumeLayout(false);
            this.pKeepengDepth.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numtbValueRepeatClean)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numtbValueDepth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeout)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
        private System.Windows.Forms.Label saveDepthLabel;
        private System.Windows.Forms.RadioButton noLimitRadioButton;
        private System.Windows.Forms.Panel pKeepengDepth;
        private System.Windows.Forms.Label _lbKeepingDepth;
        private System.Windows.Forms.Label lConnectionTimeout;
        private System.Windows.Forms.NumericUpDown nudTimeout;
        private System.Windows.Forms.NumericUpDown _numtbValueDepth;
        private System.Windows.Forms.ComboBox _cmdUnitRepeat;
        private System.Windows.Forms.NumericUpDown _numtbValueRepeatClean;
        private System.Windows.Forms.Label _lbValueRepeatClean;
        private System.Windows.Forms.DateTimePicker _dtpickNextStartDate;
        private System.Windows.Forms.Label _lbDateStart;
        private System.Windows.Forms.ComboBox _cmbUnitDepth;
        private System.Windows.Forms.RadioButton monthsRadioButton;
    }
}
