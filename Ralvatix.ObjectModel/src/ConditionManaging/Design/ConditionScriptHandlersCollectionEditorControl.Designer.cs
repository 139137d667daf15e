using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Ralvatix.Tools;
using TD.SandBar;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
namespace Ralvatix.ObjectModel.ConditionManaging.Design
{
	partial class ConditionScriptHandlersCollectionEditorControl
	{
		private IContainer components;
		private DataGridView m_dataGridView;
		private ButtonItem m_addButton;
		private ImageList m_toolBarImages;
		private TD.SandBar.ToolBar m_toolBar;
		private ButtonItem m_removeButton;
		private ButtonItem m_upButton;
		private ButtonItem m_downButton;
		private BindingSource m_bindingSource;
		private DataGridViewTextBoxColumn m_colNumber;
		private DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
		private DataGridViewCheckBoxColumn m_colActive;
		private DataGridViewTextBoxColumn m_colEdit;
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			UnadviseConditionType();
			if(disposing && (components != null) )
				components.Dispose();
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConditionScriptHandlersCollectionEditorControl));
			DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
			this.m_dataGridView = new System.Windows.Forms.DataGridView();
			this.m_colNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_colActive = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.m_colEdit = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_bindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.m_addButton = new TD.SandBar.ButtonItem();
			this.m_toolBarImages = new System.Windows.Forms.ImageList(this.components);
			this.m_toolBar = new TD.SandBar.ToolBar();
			this.m_removeButton = new TD.SandBar.ButtonItem();
			this.m_upButton = new TD.SandBar.ButtonItem();
			this.m_downButton = new TD.SandBar.ButtonItem();
			((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_bindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// m_dataGridView
			// 
			this.m_dataGridView.AllowUserToResizeRows = false;
			this.m_dataGridView.AutoGenerateColumns = false;
			this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
			this.m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.m_colNumber,
			this.nameDataGridViewTextBoxColumn,
			this.m_colActive,
			this.m_colEdit});
			this.m_dataGridView.DataSource = this.m_bindingSource;
			resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
			this.m_dataGridView.Name = "m_dataGridView";
			this.m_dataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.m_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.m_dataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.OnCellValidating);
			this.m_dataGridView.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.m_dataGridView_RowsAdded);
			this.m_dataGridView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.m_dataGridView_CellValueNeeded);
			this.m_dataGridView.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.m_dataGridView_DefaultValuesNeeded);
			this.m_dataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.OnDataError);
			this.m_dataGridView.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.m_dataGridView_RowsRemoved);
			this.m_dataGridView.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
			this.m_dataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellContentClick);
			// 
			// m_colNumber
			// 
			resources.ApplyResources(this.m_colNumber, "m_colNumber");
			this.m_colNumber.Name = "m_colNumber";
			this.m_colNumber.ReadOnly = true;
			// 
			// nameDataGridViewTextBoxColumn
			// 
			this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
			resources.ApplyResources(this.nameDataGridViewTextBoxColumn, "nameDataGridViewTextBoxColumn");
			this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
			this.nameDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// m_colActive
			// 
			resources.ApplyResources(this.m_colActive, "m_colActive");
			this.m_colActive.Name = "m_colActive";
			// 
			// m_colEdit
			// 
			dataGridViewCellStyle1.Font = FontHelper.CreateFont("Microsoft Sans Serif", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(204)));
			this.m_colEdit.DefaultCellStyle = dataGridViewCellStyle1;
			resources.ApplyResources(this.m_colEdit, "m_colEdit");
			this.m_colEdit.Name = "m_colEdit";
			this.m_colEdit.ReadOnly = true;
			// 
			// m_bindingSource
			// 
			this.m_bindingSource.AllowNew = false;
			this.m_bindingSource.DataSource = typeof(Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers.ConditionScriptHandler);
			// 
			// m_addButton
			// 
			this.m_addButton.ImageIndex = 0;
			this.m_addButton.Activate += new System.EventHandler(this.OnAddButton);
			// 
			// m_toolBarImages
			// 
			this.m_toolBarImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_toolBarImages.ImageStream")));
			this.m_toolBarImages.TransparentColor = System.Drawing.Color.Transparent;
			this.m_toolBarImages.Images.SetKeyName(0, "NewItem.ico");
			this.m_toolBarImages.Images.SetKeyName(1, "DeleteItem.ico");
			this.m_toolBarImages.Images.SetKeyName(2, "UpArrow.ico");
			this.m_toolBarImages.Images.SetKeyName(3, "DownArrow.ico");
			this.m_toolBarImages.Images.SetKeyName(4, "Excel.ico");
			// 
			// m_toolBar
			// 
			this.m_toolBar.Guid = new System.Guid("d32c671b-a512-451a-9d4c-8ce553a16913");
			this.m_toolBar.ImageList = this.m_toolBarImages;
			this.m_toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
			this.m_addButton,
			this.m_removeButton,
			this.m_upButton,
			this.m_downButton});
			resources.ApplyResources(this.m_toolBar, "m_toolBar");
			this.m_toolBar.Name = "m_toolBar";
			this.m_toolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
			// 
			// m_removeButton
			// 
			this.m_removeButton.ImageIndex = 1;
			this.m_removeButton.Activate += new System.EventHandler(this.OnRemoveButton);
			// 
			// m_upButton
			// 
			this.m_upButton.BeginGroup = true;
			this.m_upButton.ImageIndex = 2;
			this.m_upButton.Activate += new System.EventHandler(this.OnUpButton);
			// 
			// m_downButton
			// 
			this.m_downButton.ImageIndex = 3;
			this.m_downButton.Activate += new System.EventHandler(this.OnDownButton);
			// 
			// ConditionScriptHandlersCollectionEditorControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_dataGridView);
			this.Controls.Add(this.m_toolBar);
			this.Name = "ConditionScriptHandlersCollectionEditorControl";
			((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_bindingSource)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
