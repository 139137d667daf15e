namespace DataBase.Tools.WT.Design
{
	partial class TagEditForm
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

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TagEditForm));
			this.bOK = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.lName = new System.Windows.Forms.Label();
			this.tbName = new System.Windows.Forms.TextBox();
			this.lAttributes = new System.Windows.Forms.Label();
			this.lCode = new System.Windows.Forms.Label();
			this.tbCode = new System.Windows.Forms.TextBox();
			this.dgvAttributes = new System.Windows.Forms.DataGridView();
			this.cName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.cType = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.cTrend = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.pAttributes = new System.Windows.Forms.Panel();
			this.tsAttributes = new System.Windows.Forms.ToolStrip();
			this.tsbAddAttribute = new System.Windows.Forms.ToolStripButton();
			this.tsbDeleteAttribute = new System.Windows.Forms.ToolStripButton();
			((System.ComponentModel.ISupportInitialize)(this.dgvAttributes)).BeginInit();
			this.pAttributes.SuspendLayout();
			this.tsAttributes.SuspendLayout();
			this.SuspendLayout();
			// 
			// bOK
			// 
			this.bOK.AccessibleDescription = null;
			this.bOK.AccessibleName = null;
			resources.ApplyResources(this.bOK, "bOK");
			this.bOK.BackgroundImage = null;
			this.bOK.Font = null;
			this.bOK.Name = "bOK";
			this.bOK.UseVisualStyleBackColor = true;
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// button2
			// 
			this.button2.AccessibleDescription = null;
			this.button2.AccessibleName = null;
			resources.ApplyResources(this.button2, "button2");
			this.button2.BackgroundImage = null;
			this.button2.Font = null;
			this.button2.Name = "button2";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// lName
			// 
			this.lName.AccessibleDescription = null;
			this.lName.AccessibleName = null;
			resources.ApplyResources(this.lName, "lName");
			this.lName.Font = null;
			this.lName.Name = "lName";
			// 
			// tbName
			// 
			this.tbName.AccessibleDescription = null;
			this.tbName.AccessibleName = null;
			resources.ApplyResources(this.tbName, "tbName");
			this.tbName.BackgroundImage = null;
			this.tbName.Font = null;
			this.tbName.Name = "tbName";
			// 
			// lAttributes
			// 
			this.lAttributes.AccessibleDescription = null;
			this.lAttributes.AccessibleName = null;
			resources.ApplyResources(this.lAttributes, "lAttributes");
			this.lAttributes.Font = null;
			this.lAttributes.Name = "lAttributes";
			// 
			// lCode
			// 
			this.lCode.AccessibleDescription = null;
			this.lCode.AccessibleName = null;
			resources.ApplyResources(this.lCode, "lCode");
			this.lCode.Font = null;
			this.lCode.Name = "lCode";
			// 
			// tbCode
			// 
			this.tbCode.AccessibleDescription = null;
			this.tbCode.AccessibleName = null;
			resources.ApplyResources(this.tbCode, "tbCode");
			this.tbCode.BackgroundImage = null;
			this.tbCode.Font = null;
			this.tbCode.Name = "tbCode";
			// 
			// dgvAttributes
			// 
			this.dgvAttributes.AccessibleDescription = null;
			this.dgvAttributes.AccessibleName = null;
			this.dgvAttributes.AllowUserToAddRows = false;
			this.dgvAttributes.AllowUserToDeleteRows = false;
			resources.ApplyResources(this.dgvAttributes, "dgvAttributes");
			this.dgvAttributes.BackgroundImage = null;
			this.dgvAttributes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvAttributes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.cName,
			this.cType,
			this.cTrend});
			this.dgvAttributes.Font = null;
			this.dgvAttributes.Name = "dgvAttributes";
			this.dgvAttributes.RowHeadersVisible = false;
			this.dgvAttributes.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvAttributes.VirtualMode = true;
			this.dgvAttributes.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgvAttributes_CellValueNeeded);
			this.dgvAttributes.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgvAttributes_CellValuePushed);
			// 
			// cName
			// 
			resources.ApplyResources(this.cName, "cName");
			this.cName.Name = "cName";
			// 
			// cType
			// 
			resources.ApplyResources(this.cType, "cType");
			this.cType.Items.AddRange(new object[] {
			"Int",
			"Float",
			"String",
			"DateTime"});
			this.cType.Name = "cType";
			this.cType.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.cType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// cTrend
			// 
			resources.ApplyResources(this.cTrend, "cTrend");
			this.cTrend.Name = "cTrend";
			// 
			// pAttributes
			// 
			this.pAttributes.AccessibleDescription = null;
			this.pAttributes.AccessibleName = null;
			resources.ApplyResources(this.pAttributes, "pAttributes");
			this.pAttributes.BackgroundImage = null;
			this.pAttributes.Controls.Add(this.tsAttributes);
			this.pAttributes.Controls.Add(this.dgvAttributes);
			this.pAttributes.Font = null;
			this.pAttributes.Name = "pAttributes";
			// 
			// tsAttributes
			// 
			this.tsAttributes.AccessibleDescription = null;
			this.tsAttributes.AccessibleName = null;
			resources.ApplyResources(this.tsAttributes, "tsAttributes");
			this.tsAttributes.BackgroundImage = null;
			this.tsAttributes.Font = null;
			this.tsAttributes.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsbAddAttribute,
			this.tsbDeleteAttribute});
			this.tsAttributes.Name = "tsAttributes";
			this.tsAttributes.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// tsbAddAttribute
			// 
			this.tsbAddAttribute.AccessibleDescription = null;
			this.tsbAddAttribute.AccessibleName = null;
			resources.ApplyResources(this.tsbAddAttribute, "tsbAddAttribute");
			this.tsbAddAttribute.BackgroundImage = null;
			this.tsbAddAttribute.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbAddAttribute.Name = "tsbAddAttribute";
			this.tsbAddAttribute.Click += new System.EventHandler(this.tsbAddAttribute_Click);
			// 
			// tsbDeleteAttribute
			// 
			this.tsbDeleteAttribute.AccessibleDescription = null;
			this.tsbDeleteAttribute.AccessibleName = null;
			resources.ApplyResources(this.tsbDeleteAttribute, "tsbDeleteAttribute");
			this.tsbDeleteAttribute.BackgroundImage = null;
			this.tsbDeleteAttribute.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbDeleteAttribute.Name = "tsbDeleteAttribute";
			this.tsbDeleteAttribute.Click += new System.EventHandler(this.tsbDeleteAttribute_Click);
			// 
			// TagEditForm
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.pAttributes);
			this.Controls.Add(this.tbCode);
			this.Controls.Add(this.lCode);
			this.Controls.Add(this.lAttributes);
			this.Controls.Add(this.tbName);
			this.Controls.Add(this.lName);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.bOK);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TagEditForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.TagEditForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.dgvAttributes)).EndInit();
			this.pAttributes.ResumeLayout(false);
			this.pAttributes.PerformLayout();
			this.tsAttributes.ResumeLayout(false);
			this.tsAttributes.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Label lName;
		private System.Windows.Forms.TextBox tbName;
		private System.Windows.Forms.Label lAttributes;
		private System.Windows.Forms.Label lCode;
		private System.Windows.Forms.TextBox tbCode;
		private System.Windows.Forms.DataGridView dgvAttributes;
		private System.Windows.Forms.DataGridViewTextBoxColumn cName;
		private System.Windows.Forms.DataGridViewComboBoxColumn cType;
		private System.Windows.Forms.DataGridViewCheckBoxColumn cTrend;
		private System.Windows.Forms.Panel pAttributes;
		private System.Windows.Forms.ToolStrip tsAttributes;
		private System.Windows.Forms.ToolStripButton tsbAddAttribute;
		private System.Windows.Forms.ToolStripButton tsbDeleteAttribute;
	}
}
