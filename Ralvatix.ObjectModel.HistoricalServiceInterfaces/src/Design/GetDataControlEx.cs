/*
 * Shows historical points in two read-only virtual-mode grids and collects the bounds for
 * requesting them. Callers push points with UpdateData and UpdateSecondData, which copy them into
 * two private lists. Each grid then pulls cell text and colour from its own list through its
 * CellValueNeeded handler, which uses CheckCorrectTimeStampsAndQuality to pick the colour. Header
 * clicks sort a list with one comparer that both grids share, then reset the row count so the
 * cells are pulled again. The shared context menu copies the current row of whichever grid opened
 * it, and GetSettings turns the pickers, point count and bounds checkbox into a GetDataSettings.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using Ralvatix.Clients.OPCClient;

using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;

using ColumnDescriptor = System.Collections.Generic.KeyValuePair<int, string>;
#endregion

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design
{
	/// <summary>
	/// UI элемент для получения данных из ХРВ
	/// </summary>
	public class GetDataControlEx : UserControl
	{
        private IContainer components;
        /// <summary>
        /// One menu serves both grids, so its SourceControl is how the Opening and Click handlers
        /// tell which grid and list they work on.
        /// </summary>
        private ContextMenuStrip GridСontextMenuStrip;
        private ToolStripMenuItem CopyToolStripMenuItem;
        private ErrorProvider m_errorProvider;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridView m_pointsGrid1;
        private DataGridView m_pointsGrid2;
        private Label m_reservePointsLabel;
        private Label m_pointsLabel;
        private DateTimePicker m_startDatePicker;
        /// <summary>
        /// Its Checked state is passed unchanged as the bounds flag of the GetDataSettings built by
        /// GetSettings.
        /// </summary>
        private CheckBox m_boundsCheck;
        private Label m_startTimeLabel;
        private NumericUpDown m_pointsAmountEdit;
        private Label m_endTimeLabel;
        private DateTimePicker m_endTimePicker;
        private Label m_pointAmountLabel;
        private DateTimePicker m_startTimePicker;
        private DateTimePicker m_endDatePicker;
        /// <summary>
        /// Holds the sort field and direction for both grids. Header clicks change it, and
        /// List.Sort reads it.
        /// </summary>
        private readonly AttributeValueComparer m_columnComparer = new AttributeValueComparer();
        /// <summary>
        /// Backing store for m_pointsGrid1 in virtual mode. The grid keeps no values of its own, so
        /// grid row i is always item i of this list, and sorting the list reorders the display.
        /// </summary>
        private readonly List<AttributeValue> m_pointsList1 = new List<AttributeValue>();
        /// <summary>
        /// Backing store for m_pointsGrid2, with the same row-to-index rule as m_pointsList1.
        /// </summary>
        private readonly List<AttributeValue> m_pointsList2 = new List<AttributeValue>();
        private DataGridViewTextBoxColumn TimeStampColumn;
        private DataGridViewTextBoxColumn ValueColumn;
        private DataGridViewTextBoxColumn QualityColumn;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;


        /// <summary>
        /// Sets the default request window to the last two calendar days: start date yesterday at
        /// 00:00:00, end date today at the end of the day.
        /// </summary>
        public GetDataControlEx()
		{
			InitializeComponent();

            m_startDatePicker.Value = DateTime.Now.AddDays(-1);
            m_endDatePicker.Value = DateTime.Now;

            // Only the time of day is read from these pickers, so the date part is just a
            // placeholder.
            m_startTimePicker.Value = new DateTime(DateTime.Now.Year, 1, 1);
            m_endTimePicker.Value = new DateTime(DateTime.Now.Year, 1, 1, 23, 59, 59, 999);

			// The designer sets Maximum to 0, so 0 is the only value this field can hold.
			m_pointsAmountEdit.Value = 0;

			// Готовим таблицу
			m_pointsGrid1.VirtualMode = true;
			// In virtual mode this handler is the only path by which values and colours reach the
			// cells of the first grid.
			m_pointsGrid1.CellValueNeeded += GridCellValueNeeded;

			// Отсортировать можно по кликам на соотв. колонках
			m_pointsGrid1.ColumnHeaderMouseClick += GridColumnHeaderMouseClick;

			// Настраиваем формат колонки с временем
			m_pointsGrid1.Columns[(int) AttributeValueComparer.SortFieldEnum.TimeStamp].DefaultCellStyle.Format = "dd.MM.yyyy HH:mm:ss.fffff";
		    // Готовим таблицу
            m_pointsGrid2.VirtualMode = true;
            // The second grid gets its own handlers, which read m_pointsList2, but its column
            // order and time format match the first grid.
            m_pointsGrid2.CellValueNeeded += SecondGridCellValueNeeded;
		    // Отсортировать можно по кликам на соотв. колонках
		    m_pointsGrid2.ColumnHeaderMouseClick += SecondGridColumnHeaderMouseClick;
		    // Настраиваем формат колонки с временем
		    m_pointsGrid2.Columns[(int)AttributeValueComparer.SortFieldEnum.TimeStamp].DefaultCellStyle.Format = "dd.MM.yyyy HH:mm:ss.fffff";

        }

		/// <summary>
		/// The SortFieldEnum values are used as column indices, so the grid columns must stay in
		/// the order TimeStamp, Value, Quality.
		/// </summary>
		private void GridColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			// Смена сортировки
			if(e.ColumnIndex == (int) m_columnComparer.SortField)
				m_columnComparer.Order = m_columnComparer.Order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
			else
			{
				// The three checks cannot match more than one column. An index outside them leaves
				// SortField as it was but still resets the order below.
				if(e.ColumnIndex == (int) AttributeValueComparer.SortFieldEnum.TimeStamp)
					m_columnComparer.SortField = AttributeValueComparer.SortFieldEnum.TimeStamp;
				if(e.ColumnIndex == (int) AttributeValueComparer.SortFieldEnum.Value)
					m_columnComparer.SortField = AttributeValueComparer.SortFieldEnum.Value;
				if(e.ColumnIndex == (int) AttributeValueComparer.SortFieldEnum.Quality)
					m_columnComparer.SortField = AttributeValueComparer.SortFieldEnum.Quality;
				// A newly chosen column always starts ascending. A second click on the same column
				// gives descending, and a third gives ascending again.
				m_columnComparer.Order = SortOrder.Ascending;
			}

			// List.Sort is not stable, so points with equal keys can change places from one sort
			// to the next.
			m_pointsList1.Sort(m_columnComparer);
			// Dropping RowCount to zero discards the rows already shown, so after the sort every
			// visible cell asks CellValueNeeded again.
			m_pointsGrid1.RowCount = 0;
			// Update paints the invalidated area at once, so the emptied grid is drawn before the
			// rows are restored.
			m_pointsGrid1.Update();
			m_pointsGrid1.RowCount = m_pointsList1.Count;
			m_pointsGrid1.Update();
		}

	    /// <summary>
	    /// The comparer is shared with the first grid, so the field and order chosen there decide
	    /// whether a click here toggles or restarts ascending.
	    /// </summary>
	    private void SecondGridColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
	    {
            // Смена сортировки
            if (e.ColumnIndex == (int)m_columnComparer.SortField)
                m_columnComparer.Order = m_columnComparer.Order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            else
            {
                if (e.ColumnIndex == (int)AttributeValueComparer.SortFieldEnum.TimeStamp)
                    m_columnComparer.SortField = AttributeValueComparer.SortFieldEnum.TimeStamp;
                if (e.ColumnIndex == (int)AttributeValueComparer.SortFieldEnum.Value)
                    m_columnComparer.SortField = AttributeValueComparer.SortFieldEnum.Value;
                if (e.ColumnIndex == (int)AttributeValueComparer.SortFieldEnum.Quality)
                    m_columnComparer.SortField = AttributeValueComparer.SortFieldEnum.Quality;
                m_columnComparer.Order = SortOrder.Ascending;
            }

            // Only the second list is re-sorted. The first grid keeps its row order even though
            // the comparer state it shares has now changed.
            m_pointsList2.Sort(m_columnComparer);
            m_pointsGrid2.RowCount = 0;
            m_pointsGrid2.Update();
            m_pointsGrid2.RowCount = m_pointsList2.Count;
            m_pointsGrid2.Update();
        }

		private void GridCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			// With an empty list any row index would be out of range, so nothing is supplied.
			if(m_pointsList1.Count == 0)
				return;

			// RowIndex indexes the list directly. This holds because RowCount is only ever set to
			// the list's count.
			AttributeValue p = m_pointsList1[e.RowIndex];
		    // The checks run in order and each overwrites the style, so an infinite value shows
		    // olive even when the timestamp or quality check also matched. A result of 1 sets no
		    // colour.
		    int correctTimeStampAndQuality = CheckCorrectTimeStampsAndQuality(p);
		    if (correctTimeStampAndQuality == -1)
		    {
		        m_pointsGrid1.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Color.LightCoral;
		        m_pointsGrid1.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.SelectionBackColor = Color.IndianRed;
		    }
		    if (correctTimeStampAndQuality == 0)
		    {
		        m_pointsGrid1.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Color.MediumPurple;
		        m_pointsGrid1.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.SelectionBackColor = Color.MediumSlateBlue;
		    }
		    // Same colour rules as the first grid, so the two tables stay comparable.
		    if (Double.IsInfinity(p.AsDouble))
		    {
                m_pointsGrid1.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Color.OliveDrab;
                m_pointsGrid1.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.SelectionBackColor = Color.Olive;
            }
			// The time column gets a DateTime, so the column format applies to it. The value
			// column gets a string, which is not IFormattable, so the designer's N6 format does
			// not change it.
			switch (e.ColumnIndex)
			{
				case (int) AttributeValueComparer.SortFieldEnum.TimeStamp:
					// The local timestamp is shown, while the colour check above compares the raw
					// TimeStamp against UTC bounds.
					e.Value = p.TimeStampLocal;
					break;
				case (int) AttributeValueComparer.SortFieldEnum.Value:
					e.Value = p.AsStringCurrentLocale;
					break;
				case (int) AttributeValueComparer.SortFieldEnum.Quality:
					e.Value = OPCQualityUtilities.GetQualityVisibleName(p.Quality);
					break;
			}
		}

	    /// <summary>
	    /// Does the same work as GetDataControlEx's first-grid handler, but for m_pointsList2 and
	    /// m_pointsGrid2, with the same empty-list guard, colour precedence and column mapping.
	    /// </summary>
	    private void SecondGridCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
	    {
            if (m_pointsList2.Count == 0)
                return;

            AttributeValue p = m_pointsList2[e.RowIndex];
            int correctTimeStampAndQuality = CheckCorrectTimeStampsAndQuality(p);
            if (correctTimeStampAndQuality == -1)
            {
                m_pointsGrid2.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Color.LightCoral;
                m_pointsGrid2.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.SelectionBackColor = Color.IndianRed;
            }
            if (correctTimeStampAndQuality == 0)
            {
                m_pointsGrid2.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Color.MediumPurple;
                m_pointsGrid2.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.SelectionBackColor = Color.MediumSlateBlue;
            }
            if (Double.IsInfinity(p.AsDouble))
            {
                m_pointsGrid2.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Color.OliveDrab;
                m_pointsGrid2.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.SelectionBackColor = Color.Olive;
            }

            switch (e.ColumnIndex)
            {
                case (int)AttributeValueComparer.SortFieldEnum.TimeStamp:
                    e.Value = p.TimeStampLocal;
                    break;
                case (int)AttributeValueComparer.SortFieldEnum.Value:
                    e.Value = p.AsStringCurrentLocale;
                    break;
                case (int)AttributeValueComparer.SortFieldEnum.Quality:
                    e.Value = OPCQualityUtilities.GetQualityVisibleName(p.Quality);
                    break;
            }
        }

        private void GridContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
		    // The menu is attached to both grids, so whether Copy is enabled depends on the list
		    // and current row of the grid the menu was opened on.
		    bool second = GridСontextMenuStrip.SourceControl == m_pointsGrid2;
		    DataGridView grid = second ? m_pointsGrid2 : m_pointsGrid1;
		    List<AttributeValue> list = second ? m_pointsList2 : m_pointsList1;
		    // CurrentRow is null when no cell is current. The click handler indexes
		    // CurrentRow.Index without its own check, so it relies on this guard to keep Copy
		    // disabled in that case.
		    if (list.Count > 0 && grid.CurrentRow!=null)
		        CopyToolStripMenuItem.Enabled = true;
		    else
		        CopyToolStripMenuItem.Enabled = false;
		}

		/// <summary>
		/// Runs only when Opening has enabled the item, which means the source grid has rows and a
		/// current row.
		/// </summary>
		private void CopyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			bool second = GridСontextMenuStrip.SourceControl == m_pointsGrid2;
			DataGridView grid = second ? m_pointsGrid2 : m_pointsGrid1;
			List<AttributeValue> list = second ? m_pointsList2 : m_pointsList1;
			// CurrentRow.Index maps straight into the list because the virtual grid's rows follow
			// the list order, also after a sort.
			AttributeValue value = list[grid.CurrentRow.Index];
			// Produces "value;timestamp;quality", for example "12,5;05.03.2024 14:07:09;Good"
			// under a locale that uses a comma decimal separator.
			String stringToClipboard = String.Format("{0};{1};{2}", value.AsStringCurrentLocale, value.TimeStampLocal.ToString(), OPCQualityUtilities.GetQualityVisibleName(value.Quality));
			// Clearing first leaves only this text on the clipboard. SetDataObject without the
			// copy flag keeps the data there only while the application runs.
			Clipboard.Clear();
			Clipboard.SetDataObject(new DataObject(stringToClipboard));
		}

	    /// <summary>
	    /// Returns 1 when the quality is neither bad nor uncertain and the timestamp lies in
	    /// [1 January of ten years ago, now plus five years), for example [2014-01-01, 2029-…)
	    /// when run in 2024. Otherwise bad or uncertain quality gives -1, and a timestamp outside
	    /// that window 0.
	    /// </summary>
	    private int CheckCorrectTimeStampsAndQuality(AttributeValue value)
	    {
	        //Проверка на кривости.  1 - не кривость (обычный цвет), 0 - слишком древние или будущие временные метки (фиолетовый цвет), -1 - некорректное качество (красный цвет)
	        DateTime farFuture = DateTime.Now;
	        // The five years are added to local now before the conversion, so the upper bound is
	        // local now plus five years, expressed in UTC.
	        farFuture = farFuture.AddYears(5);
	        farFuture = farFuture.ToUniversalTime();
	        // The kind is Unspecified, which ToUniversalTime treats as local. The lower bound is
	        // therefore local midnight on 1 January, shifted to UTC.
	        DateTime farPast = new DateTime(DateTime.Now.Year - 10, 1, 1, 0, 0, 0);
	        farPast = farPast.ToUniversalTime();
	        // Both flags are computed up front because they are used both in the combined check
	        // and in the fallback below.
	        bool bad = QualityUtilities.IsBadQuality(value.Quality);
	        bool uncertain = QualityUtilities.IsUncertainQuality(value.Quality);

	        // Both bounds were converted to UTC, and DateTime comparison uses ticks only and
	        // ignores Kind, so TimeStamp is compared here as a UTC value.
	        if ((value.TimeStamp >= farPast) && (value.TimeStamp < farFuture) && !bad && !uncertain)
	        {
	            return 1;
	        }

	        // Reached when the timestamp is out of range or the quality is off. Quality wins, so a
	        // bad point with a very old timestamp returns -1, not 0.
	        if (bad || uncertain)
	        {
	            return -1;
	        }
	        // Only a point whose quality is neither bad nor uncertain, but whose timestamp falls
	        // outside the window, gets here.
	        return 0;
	    }

	    /// <summary>
	    /// Reads the pickers on each call. Nothing here makes sure the lower bound comes before the
	    /// upper one; both are passed on as the user set them.
	    /// </summary>
	    public GetDataSettings GetSettings()
		{
            DateTime lowerBoundDate;
            DateTime upperBoundDate;

            // Only the date of the date picker and the time of day of the time picker are used,
            // down to whole seconds. The 23:59:59.999 default therefore gives an upper bound of
            // 23:59:59.
            lowerBoundDate = new DateTime(m_startDatePicker.Value.Year, m_startDatePicker.Value.Month, m_startDatePicker.Value.Day, m_startTimePicker.Value.Hour, m_startTimePicker.Value.Minute, m_startTimePicker.Value.Second, DateTimeKind.Local);
		    // With the constructor defaults, start is yesterday at 00:00:00 and end is today at
		    // 23:59:59. That is a window of 47 hours 59 minutes 59 seconds.
		    upperBoundDate = new DateTime(m_endDatePicker.Value.Year, m_endDatePicker.Value.Month, m_endDatePicker.Value.Day, m_endTimePicker.Value.Hour, m_endTimePicker.Value.Minute, m_endTimePicker.Value.Second, DateTimeKind.Local);
		    // Only the bounds, point count and bounds flag come from the panel; the other
		    // arguments are always the same.
		    return new GetDataSettings(lowerBoundDate, upperBoundDate, (int)m_pointsAmountEdit.Value, m_boundsCheck.Checked, true, String.Empty, UseReserveStorage.NoReserve, String.Empty);
		}

	    /// <summary>
	    /// The point of the first grid's current row, for the reserve variant's delete command.
	    /// </summary>
	    protected bool GetCurrentPoint(out AttributeValue point)
	    {
	        // An out parameter must be assigned on every path, so callers get a default
	        // AttributeValue whenever false is returned.
	        point = new AttributeValue();
	        // Either condition alone means there is no row to map to a list index.
	        if (m_pointsList1.Count == 0 || m_pointsGrid1.CurrentRow == null)
	            return false;

	        point = m_pointsList1[m_pointsGrid1.CurrentRow.Index];
	        return true;
	    }

	    public void UpdateSecondData(List<AttributeValue> pointsList)
	    {
		    // Rows are cleared before the list, in the same order as UpdateData, so no virtual
		    // cell reads an index that has gone.
		    m_pointsGrid2.Rows.Clear();
		    m_pointsList2.Clear();
            foreach (AttributeValue value in pointsList)
                m_pointsList2.Add(value);
            // Setting RowCount makes the grid request values for the visible cells from the new
            // list. An empty input leaves zero rows.
            m_pointsGrid2.RowCount = m_pointsList2.Count;
        }

	    public void UpdateData(List<AttributeValue> pointsList)
        {
            // Rows are cleared before the list so that no virtual cell reads a stale index. The
            // items are copied, so later changes to the caller's list do not show. The new points
            // are not re-sorted until a header is clicked.
            m_pointsGrid1.Rows.Clear();
            m_pointsList1.Clear();
            // A null pointsList throws here, after the grid and the list have already been
            // emptied.
            foreach (AttributeValue value in pointsList)
                m_pointsList1.Add(value);
            // The first grid keeps its previous comparer state, but the new rows appear in the
            // caller's order.
            m_pointsGrid1.RowCount = m_pointsList1.Count;
        }

	    #region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only components held by the container are disposed here. Child controls are disposed
			// by the base Control when base.Dispose runs.
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        private void m_pointsGrid1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GetDataControlEx));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            this.GridСontextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.CopyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_pointsGrid1 = new System.Windows.Forms.DataGridView();
            this.TimeStampColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.QualityColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_endDatePicker = new System.Windows.Forms.DateTimePicker();
            this.m_startTimePicker = new System.Windows.Forms.DateTimePicker();
            this.m_pointAmountLabel = new System.Windows.Forms.Label();
            this.m_endTimePicker = new System.Windows.Forms.DateTimePicker();
            this.m_endTimeLabel = new System.Windows.Forms.Label();
            this.m_pointsAmountEdit = new System.Windows.Forms.NumericUpDown();
            this.m_startTimeLabel = new System.Windows.Forms.Label();
            this.m_boundsCheck = new System.Windows.Forms.CheckBox();
            this.m_startDatePicker = new System.Windows.Forms.DateTimePicker();
            this.m_pointsLabel = new System.Windows.Forms.Label();
            this.m_reservePointsLabel = new System.Windows.Forms.Label();
            this.m_pointsGrid2 = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GridСontextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pointsGrid1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pointsAmountEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pointsGrid2)).BeginInit();
            this.SuspendLayout();
            // 
            // GridСontextMenuStrip
            // 
            resources.ApplyResources(this.GridСontextMenuStrip, "GridСontextMenuStrip");
            this.m_errorProvider.SetError(this.GridСontextMenuStrip, resources.GetString("GridСontextMenuStrip.Error"));
            this.m_errorProvider.SetIconAlignment(this.GridСontextMenuStrip, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("GridСontextMenuStrip.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.GridСontextMenuStrip, ((int)(resources.GetObject("GridСontextMenuStrip.IconPadding"))));
            this.GridСontextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CopyToolStripMenuItem});
            this.GridСontextMenuStrip.Name = "contextMenuStrip1";
            this.GridСontextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.GridContextMenuStrip_Opening);
            // 
            // CopyToolStripMenuItem
            // 
            resources.ApplyResources(this.CopyToolStripMenuItem, "CopyToolStripMenuItem");
            this.CopyToolStripMenuItem.Name = "CopyToolStripMenuItem";
            this.CopyToolStripMenuItem.Click += new System.EventHandler(this.CopyToolStripMenuItem_Click);
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            resources.ApplyResources(this.m_errorProvider, "m_errorProvider");
            // 
            // m_pointsGrid1
            // 
            resources.ApplyResources(this.m_pointsGrid1, "m_pointsGrid1");
            this.m_pointsGrid1.AllowUserToAddRows = false;
            this.m_pointsGrid1.AllowUserToDeleteRows = false;
            this.m_pointsGrid1.AllowUserToResizeRows = false;
            this.m_pointsGrid1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_pointsGrid1.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_pointsGrid1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_pointsGrid1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_pointsGrid1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.TimeStampColumn,
            this.ValueColumn,
            this.QualityColumn});
            this.m_pointsGrid1.ContextMenuStrip = this.GridСontextMenuStrip;
            this.m_errorProvider.SetError(this.m_pointsGrid1, resources.GetString("m_pointsGrid1.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_pointsGrid1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_pointsGrid1.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_pointsGrid1, ((int)(resources.GetObject("m_pointsGrid1.IconPadding"))));
            this.m_pointsGrid1.MultiSelect = false;
            this.m_pointsGrid1.Name = "m_pointsGrid1";
            this.m_pointsGrid1.ReadOnly = true;
            this.m_pointsGrid1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_pointsGrid1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_pointsGrid1_CellContentClick);
            // 
            // TimeStampColumn
            // 
            dataGridViewCellStyle1.Format = "G";
            dataGridViewCellStyle1.NullValue = null;
            this.TimeStampColumn.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.TimeStampColumn, "TimeStampColumn");
            this.TimeStampColumn.Name = "TimeStampColumn";
            this.TimeStampColumn.ReadOnly = true;
            // 
            // ValueColumn
            // 
            dataGridViewCellStyle2.Format = "N6";
            dataGridViewCellStyle2.NullValue = null;
            this.ValueColumn.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.ValueColumn, "ValueColumn");
            this.ValueColumn.Name = "ValueColumn";
            this.ValueColumn.ReadOnly = true;
            // 
            // QualityColumn
            // 
            resources.ApplyResources(this.QualityColumn, "QualityColumn");
            this.QualityColumn.Name = "QualityColumn";
            this.QualityColumn.ReadOnly = true;
            // 
            // m_endDatePicker
            // 
            resources.ApplyResources(this.m_endDatePicker, "m_endDatePicker");
            this.m_errorProvider.SetError(this.m_endDatePicker, resources.GetString("m_endDatePicker.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_endDatePicker, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_endDatePicker.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_endDatePicker, ((int)(resources.GetObject("m_endDatePicker.IconPadding"))));
            this.m_endDatePicker.Name = "m_endDatePicker";
            // 
            // m_startTimePicker
            // 
            resources.ApplyResources(this.m_startTimePicker, "m_startTimePicker");
            this.m_errorProvider.SetError(this.m_startTimePicker, resources.GetString("m_startTimePicker.Error"));
            this.m_startTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.m_errorProvider.SetIconAlignment(this.m_startTimePicker, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_startTimePicker.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_startTimePicker, ((int)(resources.GetObject("m_startTimePicker.IconPadding"))));
            this.m_startTimePicker.Name = "m_startTimePicker";
            this.m_startTimePicker.ShowUpDown = true;
            // 
            // m_pointAmountLabel
            // 
            resources.ApplyResources(this.m_pointAmountLabel, "m_pointAmountLabel");
            this.m_errorProvider.SetError(this.m_pointAmountLabel, resources.GetString("m_pointAmountLabel.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_pointAmountLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_pointAmountLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_pointAmountLabel, ((int)(resources.GetObject("m_pointAmountLabel.IconPadding"))));
            this.m_pointAmountLabel.Name = "m_pointAmountLabel";
            // 
            // m_endTimePicker
            // 
            resources.ApplyResources(this.m_endTimePicker, "m_endTimePicker");
            this.m_errorProvider.SetError(this.m_endTimePicker, resources.GetString("m_endTimePicker.Error"));
            this.m_endTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.m_errorProvider.SetIconAlignment(this.m_endTimePicker, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_endTimePicker.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_endTimePicker, ((int)(resources.GetObject("m_endTimePicker.IconPadding"))));
            this.m_endTimePicker.Name = "m_endTimePicker";
            this.m_endTimePicker.ShowUpDown = true;
            // 
            // m_endTimeLabel
            // 
            resources.ApplyResources(this.m_endTimeLabel, "m_endTimeLabel");
            this.m_errorProvider.SetError(this.m_endTimeLabel, resources.GetString("m_endTimeLabel.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_endTimeLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_endTimeLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_endTimeLabel, ((int)(resources.GetObject("m_endTimeLabel.IconPadding"))));
            this.m_endTimeLabel.Name = "m_endTimeLabel";
            // 
            // m_pointsAmountEdit
            // 
            resources.ApplyResources(this.m_pointsAmountEdit, "m_pointsAmountEdit");
            this.m_errorProvider.SetError(this.m_pointsAmountEdit, resources.GetString("m_pointsAmountEdit.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_pointsAmountEdit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_pointsAmountEdit.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_pointsAmountEdit, ((int)(resources.GetObject("m_pointsAmountEdit.IconPadding"))));
            this.m_pointsAmountEdit.Maximum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.m_pointsAmountEdit.Name = "m_pointsAmountEdit";
            // 
            // m_startTimeLabel
            // 
            resources.ApplyResources(this.m_startTimeLabel, "m_startTimeLabel");
            this.m_errorProvider.SetError(this.m_startTimeLabel, resources.GetString("m_startTimeLabel.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_startTimeLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_startTimeLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_startTimeLabel, ((int)(resources.GetObject("m_startTimeLabel.IconPadding"))));
            this.m_startTimeLabel.Name = "m_startTimeLabel";
            // 
            // m_boundsCheck
            // 
            resources.ApplyResources(this.m_boundsCheck, "m_boundsCheck");
            this.m_errorProvider.SetError(this.m_boundsCheck, resources.GetString("m_boundsCheck.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_boundsCheck, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_boundsCheck.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_boundsCheck, ((int)(resources.GetObject("m_boundsCheck.IconPadding"))));
            this.m_boundsCheck.Name = "m_boundsCheck";
            this.m_boundsCheck.UseVisualStyleBackColor = true;
            // 
            // m_startDatePicker
            // 
            resources.ApplyResources(this.m_startDatePicker, "m_startDatePicker");
            this.m_errorProvider.SetError(this.m_startDatePicker, resources.GetString("m_startDatePicker.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_startDatePicker, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_startDatePicker.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_startDatePicker, ((int)(resources.GetObject("m_startDatePicker.IconPadding"))));
            this.m_startDatePicker.Name = "m_startDatePicker";
            // 
            // m_pointsLabel
            // 
            resources.ApplyResources(this.m_pointsLabel, "m_pointsLabel");
            this.m_errorProvider.SetError(this.m_pointsLabel, resources.GetString("m_pointsLabel.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_pointsLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_pointsLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_pointsLabel, ((int)(resources.GetObject("m_pointsLabel.IconPadding"))));
            this.m_pointsLabel.Name = "m_pointsLabel";
            // 
            // m_reservePointsLabel
            // 
            resources.ApplyResources(this.m_reservePointsLabel, "m_reservePointsLabel");
            this.m_errorProvider.SetError(this.m_reservePointsLabel, resources.GetString("m_reservePointsLabel.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_reservePointsLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_reservePointsLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_reservePointsLabel, ((int)(resources.GetObject("m_reservePointsLabel.IconPadding"))));
            this.m_reservePointsLabel.Name = "m_reservePointsLabel";
            // 
            // m_pointsGrid2
            // 
            resources.ApplyResources(this.m_pointsGrid2, "m_pointsGrid2");
            this.m_pointsGrid2.AllowUserToAddRows = false;
            this.m_pointsGrid2.AllowUserToDeleteRows = false;
            this.m_pointsGrid2.AllowUserToResizeRows = false;
            this.m_pointsGrid2.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_pointsGrid2.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_pointsGrid2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_pointsGrid2.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_pointsGrid2.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn4,
            this.dataGridViewTextBoxColumn5,
            this.dataGridViewTextBoxColumn6});
            this.m_pointsGrid2.ContextMenuStrip = this.GridСontextMenuStrip;
            this.m_errorProvider.SetError(this.m_pointsGrid2, resources.GetString("m_pointsGrid2.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_pointsGrid2, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_pointsGrid2.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_pointsGrid2, ((int)(resources.GetObject("m_pointsGrid2.IconPadding"))));
            this.m_pointsGrid2.MultiSelect = false;
            this.m_pointsGrid2.Name = "m_pointsGrid2";
            this.m_pointsGrid2.ReadOnly = true;
            this.m_pointsGrid2.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // dataGridViewTextBoxColumn4
            // 
            dataGridViewCellStyle3.Format = "G";
            dataGridViewCellStyle3.NullValue = null;
            this.dataGridViewTextBoxColumn4.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewTextBoxColumn4.FillWeight = 190.3553F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn5
            // 
            dataGridViewCellStyle4.Format = "N6";
            dataGridViewCellStyle4.NullValue = null;
            this.dataGridViewTextBoxColumn5.DefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewTextBoxColumn5.FillWeight = 54.82233F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn6
            // 
            this.dataGridViewTextBoxColumn6.FillWeight = 54.82233F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn6, "dataGridViewTextBoxColumn6");
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewCellStyle5.Format = "G";
            dataGridViewCellStyle5.NullValue = null;
            this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle5;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            dataGridViewCellStyle6.Format = "N6";
            dataGridViewCellStyle6.NullValue = null;
            this.dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle6;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // dataGridViewTextBoxColumn3
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            // 
            // GetDataControlEx
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_reservePointsLabel);
            this.Controls.Add(this.m_pointsLabel);
            this.Controls.Add(this.m_startDatePicker);
            this.Controls.Add(this.m_boundsCheck);
            this.Controls.Add(this.m_startTimeLabel);
            this.Controls.Add(this.m_endTimeLabel);
            this.Controls.Add(this.m_endTimePicker);
            this.Controls.Add(this.m_pointAmountLabel);
            this.Controls.Add(this.m_pointsAmountEdit);
            this.Controls.Add(this.m_startTimePicker);
            this.Controls.Add(this.m_endDatePicker);
            this.Controls.Add(this.m_pointsGrid1);
            this.Controls.Add(this.m_pointsGrid2);
            this.m_errorProvider.SetError(this, resources.GetString("$this.Error"));
            this.m_errorProvider.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
            this.Name = "GetDataControlEx";
            this.GridСontextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pointsGrid1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pointsAmountEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pointsGrid2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
        #endregion
        #endregion
	}
}
