/*
 * A WinForms control that lists snapshot times in a virtual-mode grid and raises
 * GenerateSnapshotRepEvent with the chosen time when a row is clicked. LoadSnapShotsList replaces
 * the stored times and sets the row count. The grid then pulls each cell's text through
 * CellValueNeeded, which also stores the raw DateTime in the row's Tag. CellClick reads that Tag
 * back, so a click depends on the grid having first requested that row's value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools;

namespace Ralvatix.Reporting.Designer.Viewer
{
    public class ReportViewParamsControl : UserControl
    {
        /// <summary>
        /// Backing list for the virtual grid: row i shows element i.
        /// </summary>
        private List<DateTime> m_snaphotsTimes;
        private IContainer components;
        private ImageList imageList1;
        private DataGridView snapShotsDataGridView;
        private DataGridViewLinkColumn snapShotDateTime;

        public ReportViewParamsControl()
        {
            this.InitializeComponent();
            m_snaphotsTimes = new List<DateTime>();
            // In virtual mode the grid keeps no cell values and asks CellValueNeeded for each one
            // it draws.
            this.snapShotsDataGridView.VirtualMode = true;
            this.snapShotsDataGridView.CellValueNeeded += new DataGridViewCellValueEventHandler(snapShotsDataGridView_CellValueNeeded);
        }

        public event EventHandler<SnapshotDateTimeEventArgs> GenerateSnapshotRepEvent;

        public void LoadSnapShotsList(DateTime[] time)
        {
            this.snapShotsDataGridView.Rows.Clear();
            this.m_snaphotsTimes.Clear();
            if ((time != null) && (time.Length != 0))
            {
                foreach (DateTime dtTime in time)
                {
                    this.m_snaphotsTimes.Add(dtTime);
                }
                // Setting RowCount creates the rows that trigger value requests; on null or empty
                // input the count stays at zero after the clear.
                this.snapShotsDataGridView.RowCount = this.m_snaphotsTimes.Count;
            }
        }

        private void snapShotsDataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if ((e.RowIndex >= 0) && (this.m_snaphotsTimes.Count >= e.RowIndex))
            {
                // The text is converted to local time, but the Tag keeps the unconverted value, so
                // the event carries the time exactly as loaded.
                e.Value = this.m_snaphotsTimes[e.RowIndex].ToLocalTime().ToString();
                this.snapShotsDataGridView.Rows[e.RowIndex].Tag = this.m_snaphotsTimes[e.RowIndex];
            }
        }

        private void snapShotsDataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // The local copy keeps the delegate from turning null between the check and the call.
            EventHandler<SnapshotDateTimeEventArgs> del = this.GenerateSnapshotRepEvent;
            // A RowIndex of -1 is a header click and is ignored.
            if ((del != null) && (e.RowIndex >= 0))
            {
                DateTime t = (DateTime)this.snapShotsDataGridView.Rows[e.RowIndex].Tag;
                del(this, new SnapshotDateTimeEventArgs(t));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ReportViewParamsControl));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            this.imageList1 = new ImageList(this.components);
            this.snapShotsDataGridView = new DataGridView();
            this.snapShotDateTime = new DataGridViewLinkColumn();
            ((ISupportInitialize)this.snapShotsDataGridView).BeginInit();
            this.SuspendLayout();
            this.imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "FillRightHS.png");
            this.imageList1.Images.SetKeyName(1, "FillLeftHS.png");
            this.imageList1.Images.SetKeyName(2, "StartImitation.ico");
            this.imageList1.Images.SetKeyName(3, "Refresh.ico");
            this.snapShotsDataGridView.AllowUserToAddRows = false;
            this.snapShotsDataGridView.AllowUserToDeleteRows = false;
            this.snapShotsDataGridView.AllowUserToResizeRows = false;
            this.snapShotsDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.snapShotsDataGridView.BorderStyle = BorderStyle.None;
            this.snapShotsDataGridView.CellBorderStyle = DataGridViewCellBorderStyle.Raised;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = FontHelper.CreateFont("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.snapShotsDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.snapShotsDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.snapShotsDataGridView.Columns.AddRange(new DataGridViewColumn[] {
            this.snapShotDateTime});
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = FontHelper.CreateFont("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            this.snapShotsDataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.snapShotsDataGridView, "snapShotsDataGridView");
            this.snapShotsDataGridView.MultiSelect = false;
            this.snapShotsDataGridView.Name = "snapShotsDataGridView";
            this.snapShotsDataGridView.ReadOnly = true;
            this.snapShotsDataGridView.RowHeadersVisible = false;
            this.snapShotsDataGridView.CellClick += new DataGridViewCellEventHandler(this.snapShotsDataGridView_CellClick);
            this.snapShotDateTime.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.snapShotDateTime, "snapShotDateTime");
            this.snapShotDateTime.Name = "snapShotDateTime";
            this.snapShotDateTime.ReadOnly = true;
            this.snapShotDateTime.Resizable = DataGridViewTriState.True;
            this.snapShotDateTime.SortMode = DataGridViewColumnSortMode.Automatic;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.snapShotsDataGridView);
            this.Name = "ReportViewParamsControl";
            ((ISupportInitialize)this.snapShotsDataGridView).EndInit();
            this.ResumeLayout(false);
        }
    }
}
