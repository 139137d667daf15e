namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    partial class EnergyCitySettingControl
    {
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lbCountRecords;
        private System.Windows.Forms.NumericUpDown _numCountRecords;
        private System.Windows.Forms.Label _lbTimeWaitTrendData;
        private System.Windows.Forms.DateTimePicker _dtpickerTimeWaitTrendData;
        private System.Windows.Forms.DateTimePicker _dtPickerWaitCurrentData;
        private System.Windows.Forms.Label _lbTimeWaitCurrentData;
        private System.Windows.Forms.GroupBox groupBox1;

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
        /// Обязательный метод для поддержки конструктора - не изменяйте 
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnergyCitySettingControl));
            this.lbCountRecords = new System.Windows.Forms.Label();
            this._numCountRecords = new System.Windows.Forms.NumericUpDown();
            this._lbTimeWaitTrendData = new System.Windows.Forms.Label();
            this._dtpickerTimeWaitTrendData = new System.Windows.Forms.DateTimePicker();
            this._dtPickerWaitCurrentData = new System.Windows.Forms.DateTimePicker();
            this._lbTimeWaitCurrentData = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this._numCountRecords)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbCountRecords
            // 
            this.lbCountRecords.AccessibleDescription = null;
            this.lbCountRecords.AccessibleName = null;
            resources.ApplyResources(this.lbCountRecords, "lbCountRecords");
            this.lbCountRecords.Font = null;
            this.lbCountRecords.Name = "lbCountRecords";
            // 
            // _numCountRecords
            // 
            this._numCountRecords.AccessibleDescription = null;
            this._numCountRecords.AccessibleName = null;
            resources.ApplyResources(this._numCountRecords, "_numCountRecords");
            this._numCountRecords.Font = null;
            this._numCountRecords.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._numCountRecords.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numCountRecords.Name = "_numCountRecords";
            this._numCountRecords.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numCountRecords.ValueChanged += new System.EventHandler(this._numCountRecords_ValueChanged);
            // 
            // _lbTimeWaitTrendData
            // 
            this._lbTimeWaitTrendData.AccessibleDescription = null;
            this._lbTimeWaitTrendData.AccessibleName = null;
            resources.ApplyResources(this._lbTimeWaitTrendData, "_lbTimeWaitTrendData");
            this._lbTimeWaitTrendData.Font = null;
            this._lbTimeWaitTrendData.Name = "_lbTimeWaitTrendData";
            // 
            // _dtpickerTimeWaitTrendData
            // 
            this._dtpickerTimeWaitTrendData.AccessibleDescription = null;
            this._dtpickerTimeWaitTrendData.AccessibleName = null;
            resources.ApplyResources(this._dtpickerTimeWaitTrendData, "_dtpickerTimeWaitTrendData");
            this._dtpickerTimeWaitTrendData.BackgroundImage = null;
            this._dtpickerTimeWaitTrendData.CalendarFont = null;
            this._dtpickerTimeWaitTrendData.CustomFormat = null;
            this._dtpickerTimeWaitTrendData.Font = null;
            this._dtpickerTimeWaitTrendData.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this._dtpickerTimeWaitTrendData.Name = "_dtpickerTimeWaitTrendData";
            this._dtpickerTimeWaitTrendData.ShowUpDown = true;
            this._dtpickerTimeWaitTrendData.ValueChanged += new System.EventHandler(this.dtPickerTimeWaitTrendData_ValueChanged);
            // 
            // _dtPickerWaitCurrentData
            // 
            this._dtPickerWaitCurrentData.AccessibleDescription = null;
            this._dtPickerWaitCurrentData.AccessibleName = null;
            resources.ApplyResources(this._dtPickerWaitCurrentData, "_dtPickerWaitCurrentData");
            this._dtPickerWaitCurrentData.BackgroundImage = null;
            this._dtPickerWaitCurrentData.CalendarFont = null;
            this._dtPickerWaitCurrentData.CustomFormat = null;
            this._dtPickerWaitCurrentData.Font = null;
            this._dtPickerWaitCurrentData.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this._dtPickerWaitCurrentData.Name = "_dtPickerWaitCurrentData";
            this._dtPickerWaitCurrentData.ShowUpDown = true;
            this._dtPickerWaitCurrentData.ValueChanged += new System.EventHandler(this.dtPickerWaitCurrentData_ValueChanged);
            // 
            // _lbTimeWaitCurrentData
            // 
            this._lbTimeWaitCurrentData.AccessibleDescription = null;
            this._lbTimeWaitCurrentData.AccessibleName = null;
            resources.ApplyResources(this._lbTimeWaitCurrentData, "_lbTimeWaitCurrentData");
            this._lbTimeWaitCurrentData.Font = null;
            this._lbTimeWaitCurrentData.Name = "_lbTimeWaitCurrentData";
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this._lbTimeWaitTrendData);
            this.groupBox1.Controls.Add(this._dtpickerTimeWaitTrendData);
            this.groupBox1.Controls.Add(this._lbTimeWaitCurrentData);
            this.groupBox1.Controls.Add(this._dtPickerWaitCurrentData);
            this.groupBox1.Font = null;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // EnergyCitySettingControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.lbCountRecords);
            this.Controls.Add(this._numCountRecords);
            this.Controls.Add(this.groupBox1);
            this.Font = null;
            this.Name = "EnergyCitySettingControl";
            ((System.ComponentModel.ISupportInitialize)(this._numCountRecords)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
