namespace Ralvatix.ObjectModel.ReBindingTemplates
{
	partial class BindingTemplateControl
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.PropertyGrid _propertyGrid;
		private System.Windows.Forms.DataGridView _dgv;
		private System.Windows.Forms.CheckBox _rebindAttributesCheckBox;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton _deleteButton;
		private System.Windows.Forms.ToolStripButton _addButton;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.SplitContainer splitContainer1;

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BindingTemplateControl));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this._dgv = new System.Windows.Forms.DataGridView();
			this._propertyGrid = new System.Windows.Forms.PropertyGrid();
			this._rebindAttributesCheckBox = new System.Windows.Forms.CheckBox();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this._deleteButton = new System.Windows.Forms.ToolStripButton();
			this._addButton = new System.Windows.Forms.ToolStripButton();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._dgv)).BeginInit();
			this.toolStrip1.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.Controls.Add(this._dgv);
			this.splitContainer1.Panel2.Controls.Add(this._propertyGrid);
			// 
			// _dgv
			// 
			this._dgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this._dgv.BackgroundColor = System.Drawing.SystemColors.Window;
			this._dgv.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			resources.ApplyResources(this._dgv, "_dgv");
			this._dgv.Name = "_dgv";
			this._dgv.SelectionChanged += new System.EventHandler(this.OnDgvSelectionChanged);
			// 
			// _propertyGrid
			// 
			this._propertyGrid.CommandsVisibleIfAvailable = false;
			resources.ApplyResources(this._propertyGrid, "_propertyGrid");
			this._propertyGrid.Name = "_propertyGrid";
			this._propertyGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			this._propertyGrid.ToolbarVisible = false;
			this._propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.OnPropertyGridPropertyValueChanged);
			// 
			// _rebindAttributesCheckBox
			// 
			resources.ApplyResources(this._rebindAttributesCheckBox, "_rebindAttributesCheckBox");
			this._rebindAttributesCheckBox.Name = "_rebindAttributesCheckBox";
			this._rebindAttributesCheckBox.UseVisualStyleBackColor = true;
			this._rebindAttributesCheckBox.Click += new System.EventHandler(this.OnRebindAttributesCheckBoxClick);
			// 
			// toolStrip1
			// 
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this._deleteButton,
				this._addButton});
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// _deleteButton
			// 
			this._deleteButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._deleteButton, "_deleteButton");
			this._deleteButton.Name = "_deleteButton";
			this._deleteButton.Click += new System.EventHandler(this.DeleteTemplate);
			// 
			// _addButton
			// 
			this._addButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._addButton, "_addButton");
			this._addButton.Name = "_addButton";
			this._addButton.Click += new System.EventHandler(this.AddTemplate);
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 1);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this.toolStrip1, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this._rebindAttributesCheckBox, 0, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// BindingTemplateControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "BindingTemplateControl";
			this.Load += new System.EventHandler(this.OnLoad);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._dgv)).EndInit();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
