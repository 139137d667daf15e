namespace Ralvatix.ObjectModel.Binding.Design
{
    partial class ConditionPropertiesControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConditionPropertiesControl));
            this.m_lvProperties = new System.Windows.Forms.ListView();
            this.m_colName = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // m_lvProperties
            // 
            this.m_lvProperties.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_colName});
            resources.ApplyResources(this.m_lvProperties, "m_lvProperties");
            this.m_lvProperties.FullRowSelect = true;
            this.m_lvProperties.GridLines = true;
            this.m_lvProperties.HideSelection = false;
            this.m_lvProperties.MultiSelect = false;
            this.m_lvProperties.Name = "m_lvProperties";
            this.m_lvProperties.ShowGroups = false;
            this.m_lvProperties.UseCompatibleStateImageBehavior = false;
            this.m_lvProperties.View = System.Windows.Forms.View.Details;
            this.m_lvProperties.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.m_lvProperties_ItemChecked);
            this.m_lvProperties.SelectedIndexChanged += new System.EventHandler(this.m_lvProperties_SelectedIndexChanged);
            // 
            // m_colName
            // 
            resources.ApplyResources(this.m_colName, "m_colName");
            // 
            // ConditionPropertiesControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_lvProperties);
            this.Name = "ConditionPropertiesControl";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ListView m_lvProperties;
        private System.Windows.Forms.ColumnHeader m_colName;
    }
}
