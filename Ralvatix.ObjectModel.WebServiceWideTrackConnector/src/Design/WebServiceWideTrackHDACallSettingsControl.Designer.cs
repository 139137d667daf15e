namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.Design
{
    partial class WebServiceWideTrackHDACallSettingsControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebServiceWideTrackHDACallSettingsControl));
            this._groupBox = new System.Windows.Forms.GroupBox();
            this._panel = new System.Windows.Forms.Panel();
            this._checkBox_writeDataToDB = new System.Windows.Forms.CheckBox();
            this._numericUpDown_WTHoldTime = new System.Windows.Forms.NumericUpDown();
            this._label_WTHoldTime = new System.Windows.Forms.Label();
            this._checkBox_enabled = new System.Windows.Forms.CheckBox();
            this._groupBox.SuspendLayout();
            this._panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDown_WTHoldTime)).BeginInit();
            this.SuspendLayout();
            // 
            // _groupBox
            // 
            this._groupBox.AccessibleDescription = null;
            this._groupBox.AccessibleName = null;
            resources.ApplyResources(this._groupBox, "_groupBox");
            this._groupBox.BackgroundImage = null;
            this._groupBox.Controls.Add(this._panel);
            this._groupBox.Controls.Add(this._checkBox_enabled);
            this._groupBox.Font = null;
            this._groupBox.Name = "_groupBox";
            this._groupBox.TabStop = false;
            // 
            // _panel
            // 
            this._panel.AccessibleDescription = null;
            this._panel.AccessibleName = null;
            resources.ApplyResources(this._panel, "_panel");
            this._panel.BackgroundImage = null;
            this._panel.Controls.Add(this._checkBox_writeDataToDB);
            this._panel.Controls.Add(this._numericUpDown_WTHoldTime);
            this._panel.Controls.Add(this._label_WTHoldTime);
            this._panel.Font = null;
            this._panel.Name = "_panel";
            // 
            // _checkBox_writeDataToDB
            // 
            this._checkBox_writeDataToDB.AccessibleDescription = null;
            this._checkBox_writeDataToDB.AccessibleName = null;
            resources.ApplyResources(this._checkBox_writeDataToDB, "_checkBox_writeDataToDB");
            this._checkBox_writeDataToDB.BackgroundImage = null;
            this._checkBox_writeDataToDB.Font = null;
            this._checkBox_writeDataToDB.Name = "_checkBox_writeDataToDB";
            this._checkBox_writeDataToDB.UseVisualStyleBackColor = true;
            this._checkBox_writeDataToDB.CheckedChanged += new System.EventHandler(this.OnCheckBox_writeDataToDB_CheckedChanged);
            // 
            // _numericUpDown_WTHoldTime
            // 
            this._numericUpDown_WTHoldTime.AccessibleDescription = null;
            this._numericUpDown_WTHoldTime.AccessibleName = null;
            resources.ApplyResources(this._numericUpDown_WTHoldTime, "_numericUpDown_WTHoldTime");
            this._numericUpDown_WTHoldTime.Font = null;
            this._numericUpDown_WTHoldTime.Name = "_numericUpDown_WTHoldTime";
            this._numericUpDown_WTHoldTime.ValueChanged += new System.EventHandler(this.OnNumericUpDown_WTHoldTime_ValueChanged);
            // 
            // _label_WTHoldTime
            // 
            this._label_WTHoldTime.AccessibleDescription = null;
            this._label_WTHoldTime.AccessibleName = null;
            resources.ApplyResources(this._label_WTHoldTime, "_label_WTHoldTime");
            this._label_WTHoldTime.Font = null;
            this._label_WTHoldTime.Name = "_label_WTHoldTime";
            // 
            // _checkBox_enabled
            // 
            this._checkBox_enabled.AccessibleDescription = null;
            this._checkBox_enabled.AccessibleName = null;
            resources.ApplyResources(this._checkBox_enabled, "_checkBox_enabled");
            this._checkBox_enabled.BackgroundImage = null;
            this._checkBox_enabled.Font = null;
            this._checkBox_enabled.Name = "_checkBox_enabled";
            this._checkBox_enabled.UseVisualStyleBackColor = true;
            this._checkBox_enabled.CheckedChanged += new System.EventHandler(this.OnCheckBox_enabled_CheckedChanged);
            // 
            // WebServiceWideTrackHDACallSettingsControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this._groupBox);
            this.Font = null;
            this.Name = "WebServiceWideTrackHDACallSettingsControl";
            this.Load += new System.EventHandler(this.OnWebServiceWideTrackHDACallSettingsControl_Load);
            this._groupBox.ResumeLayout(false);
            this._groupBox.PerformLayout();
            this._panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDown_WTHoldTime)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox _groupBox;
        private System.Windows.Forms.CheckBox _checkBox_enabled;
        private System.Windows.Forms.Panel _panel;
        private System.Windows.Forms.NumericUpDown _numericUpDown_WTHoldTime;
        private System.Windows.Forms.Label _label_WTHoldTime;
        private System.Windows.Forms.CheckBox _checkBox_writeDataToDB;
    }
}
