namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
    partial class DateTimeSimpleFilterControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DateTimeSimpleFilterControl));
            this.m_checkBoxUseDateTimeNow = new System.Windows.Forms.CheckBox();
            this.m_dateTimeEnd = new System.Windows.Forms.DateTimePicker();
            this.m_dateTimeStart = new System.Windows.Forms.DateTimePicker();
            this.m_labelTimeEnd = new System.Windows.Forms.Label();
            this.m_labelTimeStart = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_checkBoxUseDateTimeNow
            // 
            resources.ApplyResources(this.m_checkBoxUseDateTimeNow, "m_checkBoxUseDateTimeNow");
            this.m_checkBoxUseDateTimeNow.Name = "m_checkBoxUseDateTimeNow";
            this.m_checkBoxUseDateTimeNow.UseVisualStyleBackColor = true;
            // 
            // m_dateTimeEnd
            // 
            resources.ApplyResources(this.m_dateTimeEnd, "m_dateTimeEnd");
            this.m_dateTimeEnd.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.m_dateTimeEnd.Name = "m_dateTimeEnd";
            this.m_dateTimeEnd.ValueChanged += new System.EventHandler(this.m_dateTimeEnd_ValueChanged);
            // 
            // m_dateTimeStart
            // 
            resources.ApplyResources(this.m_dateTimeStart, "m_dateTimeStart");
            this.m_dateTimeStart.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.m_dateTimeStart.Name = "m_dateTimeStart";
            this.m_dateTimeStart.ValueChanged += new System.EventHandler(this.m_dateTimeStart_ValueChanged);
            // 
            // m_labelTimeEnd
            // 
            resources.ApplyResources(this.m_labelTimeEnd, "m_labelTimeEnd");
            this.m_labelTimeEnd.Name = "m_labelTimeEnd";
            // 
            // m_labelTimeStart
            // 
            resources.ApplyResources(this.m_labelTimeStart, "m_labelTimeStart");
            this.m_labelTimeStart.Name = "m_labelTimeStart";
            // 
            // DateTimeSimpleFilterControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_checkBoxUseDateTimeNow);
            this.Controls.Add(this.m_dateTimeEnd);
            this.Controls.Add(this.m_dateTimeStart);
            this.Controls.Add(this.m_labelTimeEnd);
            this.Controls.Add(this.m_labelTimeStart);
            this.MinimumSize = new System.Drawing.Size(270, 120);
            this.Name = "DateTimeSimpleFilterControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox m_checkBoxUseDateTimeNow;
        private System.Windows.Forms.DateTimePicker m_dateTimeEnd;
        private System.Windows.Forms.DateTimePicker m_dateTimeStart;
        private System.Windows.Forms.Label m_labelTimeEnd;
        private System.Windows.Forms.Label m_labelTimeStart;
    }
}
