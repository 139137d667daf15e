namespace Ralvatix.Tools.Parameters
{
    partial class DateTimeParameterEditControl
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this._Date = new System.Windows.Forms.DateTimePicker();
            this._Time = new System.Windows.Forms.DateTimePicker();
            this.SuspendLayout();
            // 
            // _Date
            // 
            this._Date.Dock = System.Windows.Forms.DockStyle.Fill;
            this._Date.Location = new System.Drawing.Point(0, 0);
            this._Date.Name = "_Date";
            this._Date.Size = new System.Drawing.Size(219, 20);
            this._Date.TabIndex = 2;
            this._Date.ValueChanged += OnDate_ValueChanged;
            // 
            // _Time
            // 
            this._Time.Dock = System.Windows.Forms.DockStyle.Right;
            this._Time.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this._Time.Location = new System.Drawing.Point(219, 0);
            this._Time.Name = "_Time";
            this._Time.ShowUpDown = true;
            this._Time.Size = new System.Drawing.Size(91, 20);
            this._Time.TabIndex = 1;
            this._Time.ValueChanged += OnDate_ValueChanged;
            // 
            // DateTimeParameterEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._Date);
            this.Controls.Add(this._Time);
            this.Name = "DateTimeParameterEditControl";
            this.Size = new System.Drawing.Size(310, 20);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DateTimePicker _Date;
        private System.Windows.Forms.DateTimePicker _Time;
    }
}
