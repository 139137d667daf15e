namespace Ralvatix.Tools.UIBlocks {
  partial class DateTimeControl {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      _timePicker.ValueChanged -= new System.EventHandler(_timePicker_ValueChanged);//IMP!
      _monthPicker.DateChanged -= new System.Windows.Forms.DateRangeEventHandler(_monthPicker_DateChanged);//IMP!
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this._timePicker = new System.Windows.Forms.DateTimePicker();
      this._monthPicker = new System.Windows.Forms.MonthCalendar();
      this.SuspendLayout();
      this._timePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this._timePicker.Location = new System.Drawing.Point(1, 1);
      this._timePicker.Name = "_timePicker";
      this._timePicker.ShowUpDown = true;
      this._timePicker.Size = new System.Drawing.Size(164, 20);
      this._timePicker.TabIndex = 0;
      this._timePicker.ValueChanged += new System.EventHandler(this._timePicker_ValueChanged);
      this._monthPicker.Location = new System.Drawing.Point(1, 30);
      this._monthPicker.Name = "_monthPicker";
      this._monthPicker.TabIndex = 1;
      this._monthPicker.DateChanged += new System.Windows.Forms.DateRangeEventHandler(this._monthPicker_DateChanged);
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._monthPicker);
      this.Controls.Add(this._timePicker);
      this.Name = "DateTimeControl";
      this.Size = new System.Drawing.Size(167, 186);
      this.ResumeLayout(false);

    }
    #endregion
    private System.Windows.Forms.DateTimePicker _timePicker;
    private System.Windows.Forms.MonthCalendar _monthPicker;
  }
}
