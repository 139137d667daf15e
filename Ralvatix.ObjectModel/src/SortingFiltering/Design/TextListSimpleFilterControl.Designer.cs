namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
    partial class TextListSimpleFilterControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextListSimpleFilterControl));
            this.buttonDel = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._listBoxAssigned = new System.Windows.Forms.ListBox();
            this._listBoxAvailable = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // buttonDel
            // 
            this.buttonDel.AccessibleDescription = null;
            this.buttonDel.AccessibleName = null;
            resources.ApplyResources(this.buttonDel, "buttonDel");
            this.buttonDel.BackgroundImage = null;
            this.buttonDel.Font = null;
            this.buttonDel.Name = "buttonDel";
            this.buttonDel.UseVisualStyleBackColor = true;
            this.buttonDel.Click += new System.EventHandler(this.buttonDel_Click);
            // 
            // buttonAdd
            // 
            this.buttonAdd.AccessibleDescription = null;
            this.buttonAdd.AccessibleName = null;
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.BackgroundImage = null;
            this.buttonAdd.Font = null;
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // label3
            // 
            this.label3.AccessibleDescription = null;
            this.label3.AccessibleName = null;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Font = null;
            this.label3.Name = "label3";
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Font = null;
            this.label2.Name = "label2";
            // 
            // _listBoxAssigned
            // 
            this._listBoxAssigned.AccessibleDescription = null;
            this._listBoxAssigned.AccessibleName = null;
            resources.ApplyResources(this._listBoxAssigned, "_listBoxAssigned");
            this._listBoxAssigned.BackgroundImage = null;
            this._listBoxAssigned.Font = null;
            this._listBoxAssigned.Name = "_listBoxAssigned";
            this._listBoxAssigned.DoubleClick += new System.EventHandler(this._listBoxAssigned_DoubleClick);
            // 
            // _listBoxAvailable
            // 
            this._listBoxAvailable.AccessibleDescription = null;
            this._listBoxAvailable.AccessibleName = null;
            resources.ApplyResources(this._listBoxAvailable, "_listBoxAvailable");
            this._listBoxAvailable.BackgroundImage = null;
            this._listBoxAvailable.Font = null;
            this._listBoxAvailable.Name = "_listBoxAvailable";
            this._listBoxAvailable.DoubleClick += new System.EventHandler(this._listBoxAvailable_DoubleClick);
            // 
            // TextListSimpleFilterControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.buttonDel);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._listBoxAssigned);
            this.Controls.Add(this._listBoxAvailable);
            this.Font = null;
            this.MinimumSize = new System.Drawing.Size(270, 120);
            this.Name = "TextListSimpleFilterControl";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button buttonDel;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListBox _listBoxAssigned;
        private System.Windows.Forms.ListBox _listBoxAvailable;
    }
}
