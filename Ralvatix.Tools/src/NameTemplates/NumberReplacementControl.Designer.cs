namespace Ralvatix.Tools.NameTemplates
{
    partial class NumberReplacementControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NumberReplacementControl));
            this._propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // _propertyGrid
            // 
            this._propertyGrid.CommandsActiveLinkColor = System.Drawing.SystemColors.ActiveCaption;
            this._propertyGrid.CommandsDisabledLinkColor = System.Drawing.SystemColors.ControlDark;
            this._propertyGrid.CommandsLinkColor = System.Drawing.SystemColors.ActiveCaption;
            resources.ApplyResources(this._propertyGrid, "_propertyGrid");
            this._propertyGrid.Name = "_propertyGrid";
            // 
            // NumberReplacementControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._propertyGrid);
            this.MinimumSize = new System.Drawing.Size(284, 263);
            this.Name = "NumberReplacementControl";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PropertyGrid _propertyGrid;
    }
}
