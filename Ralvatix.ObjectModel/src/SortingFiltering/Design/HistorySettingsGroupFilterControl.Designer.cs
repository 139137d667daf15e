namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
    partial class HistorySettingsGroupFilterControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistorySettingsGroupFilterControl));
            this._enableCheck = new System.Windows.Forms.CheckBox();
            this._listView = new System.Windows.Forms.ListView();
            this._settingsGroup = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // _enableCheck
            // 
            resources.ApplyResources(this._enableCheck, "_enableCheck");
            this._enableCheck.Name = "_enableCheck";
            this._enableCheck.UseVisualStyleBackColor = true;
            this._enableCheck.CheckedChanged += new System.EventHandler(this.Filter_CheckedChanged);
            // 
            // _listView
            // 
            resources.ApplyResources(this._listView, "_listView");
            this._listView.CheckBoxes = true;
            this._listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._settingsGroup});
            this._listView.FullRowSelect = true;
            this._listView.GridLines = true;
            this._listView.MultiSelect = false;
            this._listView.Name = "_listView";
            this._listView.UseCompatibleStateImageBehavior = false;
            this._listView.View = System.Windows.Forms.View.Details;
            // 
            // _settingsGroup
            // 
            resources.ApplyResources(this._settingsGroup, "_settingsGroup");
            // 
            // HistorySettingsGroupFilterControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._listView);
            this.Controls.Add(this._enableCheck);
            this.MinimumSize = new System.Drawing.Size(396, 183);
            this.Name = "HistorySettingsGroupFilterControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox _enableCheck;
        private System.Windows.Forms.ListView _listView;
        private System.Windows.Forms.ColumnHeader _settingsGroup;
    }
}
