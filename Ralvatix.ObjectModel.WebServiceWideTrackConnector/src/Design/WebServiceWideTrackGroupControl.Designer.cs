namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.Design
{
    partial class WebServiceWideTrackGroupControl 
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebServiceWideTrackGroupControl));
            this._label_groupName = new System.Windows.Forms.Label();
            this._textBox_groupName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _label_groupName
            // 
            resources.ApplyResources(this._label_groupName, "_label_groupName");
            this._label_groupName.Name = "_label_groupName";
            // 
            // _textBox_groupName
            // 
            resources.ApplyResources(this._textBox_groupName, "_textBox_groupName");
            this._textBox_groupName.Name = "_textBox_groupName";
            this._textBox_groupName.TextChanged += new System.EventHandler(this.OnTextBox_groupName_TextChanged);
            // 
            // WebServiceWideTrackGroupControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._textBox_groupName);
            this.Controls.Add(this._label_groupName);
            this.Name = "WebServiceGroupControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label _label_groupName;
        private System.Windows.Forms.TextBox _textBox_groupName;
    }
}
