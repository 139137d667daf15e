/*
 * Shows a captioned grid with Up, Down and Delete buttons beside it, and moves or deletes the row
 * holding the selected cell. Every add, remove or selection change in the grid runs UpdateUI,
 * which turns each button on or off for the current selection. The grid has no columns of its own:
 * owners get it through ExpressionsList and add the columns, rows and extra grid handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner.Design
{
	public class ExpressionsListEditor : UserControl
	{
		#region fields

		private IContainer components;
		private DataGridView m_dgvList;
		private Button m_btnUp;
		private GroupBox m_group;
		private Button m_btnDelete;
		private Button m_btnDown;
		private ImageList m_imageList;

		#endregion fields

		public ExpressionsListEditor()
		{
			InitializeComponent();

			// The handlers are attached after InitializeComponent, so the grid exists and setup
			// does not run UpdateUI early.
			m_dgvList.RowsAdded += RowCountChanged;
			m_dgvList.RowsRemoved += RowCountChanged;
			m_dgvList.SelectionChanged += SelectionChanged;

			// Nothing is selected yet, so all three buttons start disabled until UpdateUI first
			// runs.
			m_btnDelete.Enabled = false;
			m_btnUp.Enabled = false;
			m_btnDown.Enabled = false;
		}
        public string Caption
        {
            get
            {
                return m_group.Text;
            }
            set
            {
                m_group.Text = value;
            }
        }

        public DataGridView ExpressionsList
        {
            get
            {
                return m_dgvList;
            }
        }

		#region implementation

		/// <summary>
		/// The last grid row is treated as the new-row placeholder, so real rows run from 0 to
		/// Rows.Count - 2.
		/// </summary>
		private void UpdateUI()
		{
			// Moving needs at least two real rows plus the placeholder, and a real row selected.
			bool enableAll =
				m_dgvList.Rows.Count > 2 &&
				m_dgvList.SelectedCells.Count > 0 &&
				!m_dgvList.Rows[m_dgvList.SelectedCells[0].RowIndex].IsNewRow;

			m_btnUp.Enabled = enableAll && (m_dgvList.SelectedCells[0].RowIndex > 0);
			// With 3 real rows, Rows.Count is 4, so Down is enabled only at index 0 or 1.
			m_btnDown.Enabled = enableAll && (m_dgvList.SelectedCells[0].RowIndex < m_dgvList.Rows.Count - 2);
			m_btnDelete.Enabled = 
				m_dgvList.Rows.Count > 1 &&
				m_dgvList.SelectedCells.Count > 0 &&
				!m_dgvList.Rows[m_dgvList.SelectedCells[0].RowIndex].IsNewRow;
		}

		/// <summary>
		/// Swaps the two rows cell by cell, one column at a time; the row objects and the selected
		/// cell stay where they were.
		/// </summary>
		private void ReplaceRow(DataGridViewRow firstRow, 
								DataGridViewRow secondRow)
		{
			foreach(DataGridViewColumn col in m_dgvList.Columns)
			{
				object sav = firstRow.Cells[col.Index].Value;
				firstRow.Cells[col.Index].Value = secondRow.Cells[col.Index].Value;
				secondRow.Cells[col.Index].Value= sav;
			}
		}

		#endregion implementation
		#region event handlers

		private void SelectionChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		private void RowCountChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		private void m_btnUp_Click(object sender, EventArgs e)
		{
			ReplaceRow(m_dgvList.Rows[m_dgvList.SelectedCells[0].RowIndex], m_dgvList.Rows[m_dgvList.SelectedCells[0].RowIndex - 1]);
		}

		private void m_btnDown_Click(object sender, EventArgs e)
		{
			ReplaceRow(m_dgvList.Rows[m_dgvList.SelectedCells[0].RowIndex], m_dgvList.Rows[m_dgvList.SelectedCells[0].RowIndex + 1]);
		}

		private void m_btnDelete_Click(object sender, EventArgs e)
		{
			// AllowUserToDeleteRows is false, so this button is the only way to delete a row;
			// RowsRemoved then reruns UpdateUI.
			m_dgvList.Rows.RemoveAt(m_dgvList.SelectedCells[0].RowIndex);
		}

		#endregion event handlers

		#region component designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ExpressionsListEditor));
			this.m_dgvList = new DataGridView();
			this.m_btnUp = new Button();
			this.m_imageList = new ImageList(this.components);
			this.m_group = new GroupBox();
			this.m_btnDelete = new Button();
			this.m_btnDown = new Button();
			((ISupportInitialize)(this.m_dgvList)).BeginInit();
			this.m_group.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_dgvList
			// 
			this.m_dgvList.AllowUserToDeleteRows = false;
			this.m_dgvList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.m_dgvList.BackgroundColor = SystemColors.Window;
			this.m_dgvList.BorderStyle = BorderStyle.Fixed3D;
			this.m_dgvList.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_dgvList.Location = new Point(6, 19);
			this.m_dgvList.MultiSelect = false;
			this.m_dgvList.Name = "m_dgvList";
			this.m_dgvList.SelectionMode = DataGridViewSelectionMode.CellSelect;
			this.m_dgvList.Size = new Size(422, 428);
			this.m_dgvList.TabIndex = 0;
			// 
			// m_btnUp
			// 
			this.m_btnUp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.m_btnUp.ImageIndex = 2;
			this.m_btnUp.ImageList = this.m_imageList;
			this.m_btnUp.Location = new Point(434, 19);
			this.m_btnUp.Name = "m_btnUp";
			this.m_btnUp.Size = new Size(23, 23);
			this.m_btnUp.TabIndex = 2;
			this.m_btnUp.UseVisualStyleBackColor = true;
			this.m_btnUp.Click += new EventHandler(this.m_btnUp_Click);
			// 
			// m_imageList
			// 
			this.m_imageList.ImageStream = (ImageListStreamer)resources.GetObject("m_imageList.ImageStream");
			this.m_imageList.TransparentColor = Color.Transparent;
			this.m_imageList.Images.SetKeyName(0, "Delete.ico");
			this.m_imageList.Images.SetKeyName(1, "Down.ico");
			this.m_imageList.Images.SetKeyName(2, "Up.ico");
			// 
			// m_group
			// 
			this.m_group.Controls.Add(this.m_btnDelete);
			this.m_group.Controls.Add(this.m_btnDown);
			this.m_group.Controls.Add(this.m_btnUp);
			this.m_group.Controls.Add(this.m_dgvList);
			this.m_group.Dock = DockStyle.Fill;
			this.m_group.Location = new Point(0, 0);
			this.m_group.Name = "m_group";
			this.m_group.Size = new Size(463, 453);
			this.m_group.TabIndex = 3;
			this.m_group.TabStop = false;
			this.m_group.Text = "Caption";
			// 
			// m_btnDelete
			// 
			this.m_btnDelete.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.m_btnDelete.ImageIndex = 0;
			this.m_btnDelete.ImageList = this.m_imageList;
			this.m_btnDelete.Location = new Point(434, 77);
			this.m_btnDelete.Name = "m_btnDelete";
			this.m_btnDelete.Size = new Size(23, 23);
			this.m_btnDelete.TabIndex = 2;
			this.m_btnDelete.UseVisualStyleBackColor = true;
			this.m_btnDelete.Click += new EventHandler(this.m_btnDelete_Click);
			// 
			// m_btnDown
			// 
			this.m_btnDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.m_btnDown.ImageIndex = 1;
			this.m_btnDown.ImageList = this.m_imageList;
			this.m_btnDown.Location = new Point(434, 48);
			this.m_btnDown.Name = "m_btnDown";
			this.m_btnDown.Size = new Size(23, 23);
			this.m_btnDown.TabIndex = 2;
			this.m_btnDown.UseVisualStyleBackColor = true;
			this.m_btnDown.Click += new EventHandler(this.m_btnDown_Click);
			// 
			// ExpressionsListEditor
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.m_group);
			this.Name = "ExpressionsListEditor";
			this.Size = new Size(463, 453);
			((ISupportInitialize)(this.m_dgvList)).EndInit();
			this.m_group.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion component designer generated code
	}
}
