namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
    partial class MaskExpressionFilterControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MaskExpressionFilterControl));
            this._enableCheck = new System.Windows.Forms.CheckBox();
            this._maskExpressionSimpleFilterControl = new Ralvatix.ObjectModel.SortingFiltering.Design.MaskExpressionSimpleFilterControl();
            this.SuspendLayout();
            // 
            // _enableCheck
            // 
            resources.ApplyResources(this._enableCheck, "_enableCheck");
            this._enableCheck.Name = "_enableCheck";
            this._enableCheck.UseVisualStyleBackColor = true;
            this._enableCheck.CheckedChanged += new System.EventHandler(this.FilterCheckedChanged);
            // 
            // _maskExpressionSimpleFilterControl
            // 
            resources.ApplyResources(this._maskExpressionSimpleFilterControl, "_maskExpressionSimpleFilterControl");
            this._maskExpressionSimpleFilterControl.IsActiveFilter = false;
            this._maskExpressionSimpleFilterControl.IsValid = false;
            this._maskExpressionSimpleFilterControl.MinimumSize = new System.Drawing.Size(390, 106);
            this._maskExpressionSimpleFilterControl.Name = "_maskExpressionSimpleFilterControl";
            // 
            // MaskExpressionFilterControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._maskExpressionSimpleFilterControl);
            this.Controls.Add(this._enableCheck);
            this.MinimumSize = new System.Drawing.Size(405, 420);
            this.Name = "MaskExpressionFilterControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox _enableCheck;
        private MaskExpressionSimpleFilterControl _maskExpressionSimpleFilterControl;
    }
}
