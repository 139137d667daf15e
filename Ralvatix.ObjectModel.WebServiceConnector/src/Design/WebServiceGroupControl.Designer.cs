using Ralvatix.ObjectModel.WebServiceConnector.Resources;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.WebServiceConnector.Design
{
    partial class WebServiceGroupControl
    {
        private IContainer components;
        private Label _label_groupName;
        private TextBox _textBox_groupName;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(WebServiceGroupControl));
            this._label_groupName = new Label();
            this._textBox_groupName = new TextBox();
            this.SuspendLayout();

            resources.ApplyResources(this._label_groupName, "_label_groupName");
            this._label_groupName.Name = "_label_groupName";
            resources.ApplyResources(this._textBox_groupName, "_textBox_groupName");
            this._textBox_groupName.Name = "_textBox_groupName";
            this._textBox_groupName.TextChanged += OnTextBox_groupName_TextChanged;

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(_textBox_groupName);
            this.Controls.Add(_label_groupName);
            this.Name = "WebServiceGroupControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
