/*
 * A WinForms control edits the settings of a history data source: which report parameter gives the
 * end time and which gives the value count, a date-time interval, and a grid of history item rows.
 * The row list is a BindingList of HistoryItemSettingsBuilder behind a BindingSource, converted to
 * and from HistoryItemSettings arrays at the property boundary. Edits in the combos, the nested
 * interval control and the row list all come out as the single DataChanged event. Callers set
 * Parameters before EndTimeParameter and IntervalParameter, and set Context before HistoryGroup.
 * Adding a row or editing a locator goes through a wizard, which needs Context to be an
 * IServiceProvider that supplies IHistoricalManager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools;
using Ralvatix.Tools.DateTimeTools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources.Design
{
	///<summary>
	///Контрол для выбора параметров источника данных истории
	///</summary>
	public class HistoryGroupDataSourceControl : UserControl
	{
		#region Fields
		Report m_report;
		/// <summary>
		/// Backs Parameters. The setter also rebuilds the combo lists from it, so the collection
		/// must not be null: GetParametersName enumerates it directly.
		/// </summary>
		IParameterDescriptorsCollection m_parameters;
		#endregion

        /// <summary>
        /// Carries no details of what changed, so handlers re-read the properties they need.
        /// </summary>
        public event EventHandler DataChanged;

		#region Ctor
		///<summary>
		///Конструктор
		///</summary>
		public HistoryGroupDataSourceControl()
		{
			// Must run first, because it creates the columns and the nested interval control that
			// the following lines configure.
			InitializeComponent();

			// The combo columns bind the enum values through EnumBinder, storing Value in the row
			// and showing DisplayValue.
			m_pointInIntervalIfManyColumn.DataSource = EnumBinder.GetCollection(typeof(PointInIntervalIfMany));
			m_pointInIntervalIfManyColumn.ValueMember = "Value";
			m_pointInIntervalIfManyColumn.DisplayMember = "DisplayValue";
			m_pointInIntervalIfNoneColumn.DataSource = EnumBinder.GetCollection(typeof(PointInIntervalIfNone));
			m_pointInIntervalIfNoneColumn.ValueMember = "Value";
			m_pointInIntervalIfNoneColumn.DisplayMember = "DisplayValue";

		    // Forwards interval edits so that listeners of this control see them as DataChanged.
		    m_dateTimeIntervalControl.DataChanged += m_dateTimeIntervalControl_DataChanged;
		}
		#endregion

		#region Public properties
		///<summary>
		///Устанавливает и возвращает отчет, в котором используется источник данных. 
		///</summary>
        [Obsolete("Нужно удалить после прехода на новый источник данных")]
		public Report Report
		{
			get { return m_report; }
			set { m_report = value; }
		}
        
		///<summary>
		///Устанавливает и возвращает описание параметров.
		///</summary>
		public IParameterDescriptorsCollection Parameters
		{
			get	{ return m_parameters; }
			set
			{
				m_parameters = value;

				// For example, visible single-valued parameters Start (DateTime) and Count (int)
				// give the end-time combo ["", "Start"] and the interval combo ["", "Count"].
				m_endTimeParameterCombo.DataSource = GetParametersName(typeof(DateTime), m_parameters);
				m_intervalParameterCombo.DataSource = GetParametersName(typeof(int), m_parameters);
				// The granulation parameter is picked from the same integer parameters as the
				// value count.
				m_dateTimeIntervalControl.GranulationDataSource = GetParametersName(typeof(int), m_parameters);
			}
		}

		/// <summary>
		/// Returns the names offered by a combo. The cast to INamed assumes every descriptor also
		/// implements that interface.
		/// </summary>
		static string[] GetParametersName(Type type, IEnumerable<IParameterDescriptor> parameters)
		{
			// The leading empty entry stands for "no parameter": the EndTimeParameter and
			// IntervalParameter setters select index 0 for a null or empty name, and the getters
			// then return an empty string rather than null.
			var list = new List<string>{string.Empty};
			foreach(IParameterDescriptor param in parameters)
			{
				// Only visible, single-valued parameters whose type matches exactly are offered; a
				// null type yields just the empty entry.
				if (!param.Hidden && type != null && param.DataType == type && !param.MultiValue)
					list.Add(((INamed)param).Name);
			}
			// The EndTimeParameter and IntervalParameter setters cast the combo DataSource back to
			// string[], so this return type must stay an array of strings.
			return list.ToArray();
		}

		/// <summary>
		/// Copied into each row builder when it is created, and passed to the wizard helper. It is
		/// also the place the IHistoricalManager service is looked up.
		/// </summary>
		public object Context { get; set; }

		///<summary>
		///Устанавливает и возвращает настройки временного интервала.
		///</summary>
		public DateTimeInterval Interval
		{
			// Reading this can throw for invalid input in the nested control, and Verify relies on
			// that.
			get { return m_dateTimeIntervalControl.Interval; }
			set { m_dateTimeIntervalControl.Interval = value; }
		}

		///<summary>
		///Устанавливает и возвращает имя параметра для задания гранулированности.
		///</summary>
		public string GranulationParameter
		{
			get { return (string)m_dateTimeIntervalControl.GranulationParameter; }
			set { m_dateTimeIntervalControl.GranulationParameter = value; }
		}

		///<summary>
		///Устанавливает и возвращает настройки групп тегов архива.
		///</summary>
		public HistoryItemSettings[] HistoryGroup
		{
		    // The array is built anew on each call, so changing it does not change the grid rows.
		    get
			{
			    // The designer binds the source to a type, not a list, so until HistoryGroup is
			    // set this yields an empty array.
			    var dataSource = m_historyItemSettingsBuilderBindingSource.DataSource as BindingList<HistoryItemSettingsBuilder>;
				if (dataSource == null)
					return new HistoryItemSettings[0];
				var config = new HistoryItemSettings[dataSource.Count];
				for (int i = 0; i < config.Length; i++)
				    config[i] = dataSource[i].ToHistoryItemSettings();

				return config;
			}
			set
			{
				// Context is copied into each builder when it is created, so set Context before
				// HistoryGroup. A null value gives an empty list.
				var builders = new BindingList<HistoryItemSettingsBuilder>();
				if (value != null)
					foreach(var settings in value)
						builders.Add(new HistoryItemSettingsBuilder(settings){Context = Context});
				m_historyItemSettingsBuilderBindingSource.DataSource = builders;
			}
		}
        
		///<summary>
		///Устанавливает и возвращает имя параметра для конечного времени.
		///</summary>
		public string EndTimeParameter
		{
			// Returns an empty string for the "no parameter" entry, and null when nothing is
			// selected.
			get { return (string)m_endTimeParameterCombo.SelectedItem; }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					// This needs Parameters to be assigned as well, because setting index 0 on an
					// empty combo is out of range.
					m_endTimeParameterCombo.SelectedIndex = 0;
					return;
				}

				// Parameters must be assigned before this setter runs, since it walks the combo's
				// list. A name that is not in the list leaves the current selection unchanged.
				foreach(string item in (string[]) m_endTimeParameterCombo.DataSource)
				{
					// The comparison is ordinal and case-sensitive, so "count" does not select
					// "Count".
					if (string.Equals(item, value))
					{
						m_endTimeParameterCombo.SelectedItem = item;
						break;
					}
				}
			}
		}

		///<summary>
		///Устанавливает и возвращает имя параметра для задания количества значений при интервальном запросе.
		///</summary>
		public string IntervalParameter
		{
			// Returns an empty string for the "no parameter" entry, and null when nothing is
			// selected.
			get { return (string)m_intervalParameterCombo.SelectedItem; }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					m_intervalParameterCombo.SelectedIndex = 0;
					return;
				}

				// Same rules as EndTimeParameter: Parameters must be assigned first, and an
				// unknown name keeps the current selection.
				foreach (string item in (string[])m_intervalParameterCombo.DataSource)
				{
					if (string.Equals(item, value))
					{
						m_intervalParameterCombo.SelectedItem = item;
						break;
					}
				}
			}
		}

		///<summary>
		///Производит проверку корректности введенных данных источника данных истории.
		///</summary>
		///<param name="isShowUI"> <code>true</code> если требуется показать сообщение об ошибке. Иначе <code>false</code>. </param>
		///<returns> <code>true</code> если все данные корректны. Иначе <code>false</code>. </returns>
		public bool Verify(bool isShowUI)
		{
			try
			{
				// Verification only checks that reading the interval does not throw. The exception
				// is logged, and shown to the user when isShowUI is true.
				var r = Interval;
			}
			catch (Exception exc)
			{
				Log.TraceWarning(HistoricalServiceLog.Trace, exc, this, isShowUI);
				return false;
			}
			return true;
		}
		#endregion

		#region OnEvents

		private void OnDataChanged()
		{
		    // The handler is copied to a local so that it cannot become null between the check and
		    // the call.
		    var dataChanged = DataChanged;
		    if (dataChanged != null)
		        dataChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Every kind of list change is forwarded without filtering: additions, removals, resets
		/// and item edits.
		/// </summary>
		private void OnListChanged(object sender, ListChangedEventArgs e)
		{
			OnDataChanged();
		}

		/// <summary>
		/// Also fires when the EndTimeParameter setter changes the selection from code, so
		/// assigning properties can itself raise DataChanged.
		/// </summary>
		private void m_endTimeParameterCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			OnDataChanged();
		}

		private void m_intervalParameterCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			OnDataChanged();
		}

		private void m_dateTimeIntervalControl_DataChanged(object sender, EventArgs e)
		{
			OnDataChanged();
		}

		#endregion

		/// <summary>
		/// Only the button column opens the wizard. Clicks in any other column reach the column
		/// check and then do nothing.
		/// </summary>
		void OnCellContentClick(object sender, DataGridViewCellEventArgs e)
		{
		    var dataSource =
			    m_historyItemSettingsBuilderBindingSource.DataSource as
			    BindingList<HistoryItemSettingsBuilder>;
			if (dataSource == null) return;
			// Header clicks arrive with index -1 and are ignored, as are rows outside the bound
			// list.
			if (e.RowIndex < 0 || e.RowIndex >= dataSource.Count || e.ColumnIndex < 0) return;
			if (m_dataGridView.Columns[e.ColumnIndex] == m_locatorColumn)
			{
				var provider = Context as IServiceProvider;
				if (provider == null) return;
			    var historicalManager = ((IHistoricalManager)(provider.GetService(typeof (IHistoricalManager))));
			    if (historicalManager == null) return;

			    // The values are copied into locals because the wizard takes them by ref. They are
			    // written back to the row only when it reports success.
			    var locator = dataSource[e.RowIndex].Locator;
			    var historyGroup = dataSource[e.RowIndex].HistoryGroup;

				// The row is updated only if the wizard reports a change. If there is no service
				// provider or historical manager, the click does nothing.
				if (PenBindingWizardHelper.ChangeAttributeAndHistorySettingsGroup(Context, historicalManager, ref locator, ref historyGroup))
				{
				    dataSource[e.RowIndex].Locator = locator;
				    dataSource[e.RowIndex].HistoryGroup = historyGroup;
					// Marks the cell dirty so the grid treats the row as edited and redraws the
					// new locator and group.
					m_dataGridView.NotifyCurrentCellDirty(true);
					m_dataGridView.Invalidate();
				}
			}
		}

		/// <summary>
		/// Runs when the grid is about to leave a row, for example on a click into another row.
		/// </summary>
		void OnRowValidating(object sender, DataGridViewCellCancelEventArgs e)
		{
		    var dataSource =
			    m_historyItemSettingsBuilderBindingSource.DataSource as
			    BindingList<HistoryItemSettingsBuilder>;
			if (dataSource == null) return;
			if (e.RowIndex < 0 || e.RowIndex >= dataSource.Count) return;
			// A row without a locator cannot be left; cancelling keeps the focus on it until a tag
			// is chosen.
			if (dataSource[e.RowIndex].Locator == null)
			{
				MessageBox.Show(
					Strings.LocatorIsEmpty,
					HostConfiguration.Instance.Name, 
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
				e.Cancel = true;
			}
		}

		void OnAddingNew(object sender, AddingNewEventArgs e)
		{
			// Rows created through the binding source get the current Context, just as rows
			// created through the wizard do.
			e.NewObject = new HistoryItemSettingsBuilder {Context = Context};
		}

		/// <summary>
		/// Tells the two toolbar buttons apart by instance. Any other button does nothing.
		/// </summary>
		void OnToolBarButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if (e.Button == m_addButton)
			{
				var provider = Context as IServiceProvider;
				if (provider == null) return;
                var historicalManager = ((IHistoricalManager)(provider.GetService(typeof(IHistoricalManager))));
			    if (historicalManager == null) return;

			    var dataSource =
			        m_historyItemSettingsBuilderBindingSource.DataSource as
			        BindingList<HistoryItemSettingsBuilder>;
			    if (dataSource == null) return;

			    // The wizard starts from an empty selection. A row is added only when it returns
			    // true, so a cancelled wizard adds nothing.
			    AttributeDescriptorLocator locator = null;
                var ha = string.Empty;

			    if (PenBindingWizardHelper.ChangeAttributeAndHistorySettingsGroup(Context, historicalManager, ref locator, ref ha))
			    {
			        // Adding to the BindingList raises ListChanged through the binding source, so
			        // DataChanged fires for the new row.
			        dataSource.Add(new HistoryItemSettingsBuilder {Context = Context, HistoryGroup = ha, Locator = locator});
			    }
			    return;
			}
			if (e.Button == m_deleteButton)
			{
				// Selected items are gathered first, because removing them from the list while
				// walking the grid rows would change that collection mid-loop.
				var deleteItems = new List<HistoryItemSettingsBuilder>();
				foreach (DataGridViewRow row in m_dataGridView.Rows)
				{
					// AllowUserToAddRows is false, so the grid has no placeholder new row, and
					// every row has a builder as its DataBoundItem.
					if (row.Selected)
						deleteItems.Add((HistoryItemSettingsBuilder) row.DataBoundItem);
				}

				var dataSource =
					m_historyItemSettingsBuilderBindingSource.DataSource as
					BindingList<HistoryItemSettingsBuilder>;
				if (dataSource == null) return;

				// Each removal raises its own ListChanged, so deleting three rows raises
				// DataChanged three times.
				foreach (var item in deleteItems)
					dataSource.Remove(item);
			}
		}

		/// <summary>
		/// components owns the binding source and the image list, which were created with it. The
		/// child controls are disposed by the base class.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer code

		private System.Windows.Forms.ComboBox m_endTimeParameterCombo;
		private System.Windows.Forms.Label m_endTimeParameterLabel;
		private System.Windows.Forms.ComboBox m_intervalParameterCombo;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.DataGridView m_dataGridView;
		private System.Windows.Forms.DataGridViewImageColumn m_locatorValidColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn m_locatorNameColumn;
		private System.Windows.Forms.DataGridViewButtonColumn m_locatorColumn;
		private System.Windows.Forms.DataGridViewComboBoxColumn m_pointInIntervalIfManyColumn;
		private System.Windows.Forms.DataGridViewComboBoxColumn m_pointInIntervalIfNoneColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn m_historyGroupColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn m_contextColumn;
		private System.Windows.Forms.ToolBar m_toolBar;
		private System.Windows.Forms.ToolBarButton m_addButton;
		private System.Windows.Forms.ToolBarButton m_deleteButton;
		/// <summary>
		/// The grid's data source. Code outside the designer reads its DataSource as a BindingList
		/// of builders and returns early when it is anything else.
		/// </summary>
		private System.Windows.Forms.BindingSource m_historyItemSettingsBuilderBindingSource;
		private DateTimeIntervalControl m_dateTimeIntervalControl;

		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
		private System.Windows.Forms.DataGridViewButtonColumn dataGridViewButtonColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Builds the layout from resources and wires the events: the grid's RowValidating and
		/// CellContentClick, the binding source's AddingNew and ListChanged, the toolbar's
		/// ButtonClick and both combos' SelectedIndexChanged. AutoGenerateColumns is false, so the
		/// grid shows only the seven columns added to it, each bound by DataPropertyName to a
		/// builder property. The binding source starts out holding the builder type rather than a
		/// list.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.ImageList m_imageList;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistoryGroupDataSourceControl));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
			this.m_dataGridView = new System.Windows.Forms.DataGridView();
			this.m_locatorValidColumn = new System.Windows.Forms.DataGridViewImageColumn();
			this.m_locatorNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_locatorColumn = new System.Windows.Forms.DataGridViewButtonColumn();
			this.m_pointInIntervalIfManyColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.m_pointInIntervalIfNoneColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.m_historyGroupColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_contextColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_historyItemSettingsBuilderBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.m_dateTimeIntervalControl = new Ralvatix.Tools.DateTimeTools.DateTimeIntervalControl();
			this.m_toolBar = new System.Windows.Forms.ToolBar();
			this.m_addButton = new System.Windows.Forms.ToolBarButton();
			this.m_deleteButton = new System.Windows.Forms.ToolBarButton();
			this.dataGridViewButtonColumn1 = new System.Windows.Forms.DataGridViewButtonColumn();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_endTimeParameterCombo = new System.Windows.Forms.ComboBox();
			this.m_endTimeParameterLabel = new System.Windows.Forms.Label();
			this.m_intervalParameterCombo = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			m_imageList = new System.Windows.Forms.ImageList(this.components);
			((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_historyItemSettingsBuilderBindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// m_imageList
			// 
			m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
			m_imageList.TransparentColor = System.Drawing.Color.Transparent;
			m_imageList.Images.SetKeyName(0, "NewItem.ico");
			m_imageList.Images.SetKeyName(1, "DeleteItem.ico");
			// 
			// m_dataGridView
			// 
			this.m_dataGridView.AccessibleDescription = null;
			this.m_dataGridView.AccessibleName = null;
			this.m_dataGridView.AllowUserToAddRows = false;
			resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
			this.m_dataGridView.AutoGenerateColumns = false;
			this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
			this.m_dataGridView.BackgroundImage = null;
			this.m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.m_dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
			this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_locatorValidColumn,
            this.m_locatorNameColumn,
            this.m_locatorColumn,
            this.m_pointInIntervalIfManyColumn,
            this.m_pointInIntervalIfNoneColumn,
            this.m_historyGroupColumn,
            this.m_contextColumn});
			this.m_dataGridView.DataSource = this.m_historyItemSettingsBuilderBindingSource;
			dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.m_dataGridView.DefaultCellStyle = dataGridViewCellStyle5;
			this.m_dataGridView.Font = null;
			this.m_dataGridView.Name = "m_dataGridView";
			dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.m_dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle6;
			this.m_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.m_dataGridView.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.OnRowValidating);
			this.m_dataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellContentClick);
			// 
			// m_locatorValidColumn
			// 
			this.m_locatorValidColumn.DataPropertyName = "LocatorValid";
			resources.ApplyResources(this.m_locatorValidColumn, "m_locatorValidColumn");
			this.m_locatorValidColumn.Name = "m_locatorValidColumn";
			this.m_locatorValidColumn.ReadOnly = true;
			// 
			// m_locatorNameColumn
			// 
			this.m_locatorNameColumn.DataPropertyName = "LocatorName";
			resources.ApplyResources(this.m_locatorNameColumn, "m_locatorNameColumn");
			this.m_locatorNameColumn.Name = "m_locatorNameColumn";
			this.m_locatorNameColumn.ReadOnly = true;
			// 
			// m_locatorColumn
			// 
			this.m_locatorColumn.DataPropertyName = "Locator";
			resources.ApplyResources(this.m_locatorColumn, "m_locatorColumn");
			this.m_locatorColumn.Name = "m_locatorColumn";
			this.m_locatorColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.m_locatorColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.m_locatorColumn.Text = "Редактировать";
			this.m_locatorColumn.UseColumnTextForButtonValue = true;
			// 
			// m_pointInIntervalIfManyColumn
			// 
			this.m_pointInIntervalIfManyColumn.DataPropertyName = "PointInIntervalIfMany";
			resources.ApplyResources(this.m_pointInIntervalIfManyColumn, "m_pointInIntervalIfManyColumn");
			this.m_pointInIntervalIfManyColumn.Name = "m_pointInIntervalIfManyColumn";
			this.m_pointInIntervalIfManyColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.m_pointInIntervalIfManyColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// m_pointInIntervalIfNoneColumn
			// 
			this.m_pointInIntervalIfNoneColumn.DataPropertyName = "PointInIntervalIfNone";
			resources.ApplyResources(this.m_pointInIntervalIfNoneColumn, "m_pointInIntervalIfNoneColumn");
			this.m_pointInIntervalIfNoneColumn.Name = "m_pointInIntervalIfNoneColumn";
			this.m_pointInIntervalIfNoneColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.m_pointInIntervalIfNoneColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// m_historyGroupColumn
			// 
			this.m_historyGroupColumn.DataPropertyName = "HistoryGroup";
			resources.ApplyResources(this.m_historyGroupColumn, "m_historyGroupColumn");
			this.m_historyGroupColumn.Name = "m_historyGroupColumn";
			// 
			// m_contextColumn
			// 
			this.m_contextColumn.DataPropertyName = "Context";
			resources.ApplyResources(this.m_contextColumn, "m_contextColumn");
			this.m_contextColumn.Name = "m_contextColumn";
			// 
			// m_historyItemSettingsBuilderBindingSource
			// 
			this.m_historyItemSettingsBuilderBindingSource.DataSource = typeof(Ralvatix.ObjectModel.HistoricalService.DataSources.HistoryItemSettingsBuilder);
			this.m_historyItemSettingsBuilderBindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.OnAddingNew);
			this.m_historyItemSettingsBuilderBindingSource.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.OnListChanged);
			// 
			// m_dateTimeIntervalControl
			// 
			this.m_dateTimeIntervalControl.AccessibleDescription = null;
			this.m_dateTimeIntervalControl.AccessibleName = null;
			resources.ApplyResources(this.m_dateTimeIntervalControl, "m_dateTimeIntervalControl");
			this.m_dateTimeIntervalControl.BackgroundImage = null;
			this.m_dateTimeIntervalControl.Font = null;
			this.m_dateTimeIntervalControl.IsDirty = false;
			this.m_dateTimeIntervalControl.Name = "m_dateTimeIntervalControl";
			// 
			// m_toolBar
			// 
			this.m_toolBar.AccessibleDescription = null;
			this.m_toolBar.AccessibleName = null;
			resources.ApplyResources(this.m_toolBar, "m_toolBar");
			this.m_toolBar.BackgroundImage = null;
			this.m_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_addButton,
            this.m_deleteButton});
			this.m_toolBar.Divider = false;
			this.m_toolBar.Font = null;
			this.m_toolBar.ImageList = m_imageList;
			this.m_toolBar.Name = "m_toolBar";
			this.m_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnToolBarButtonClick);
			// 
			// m_addButton
			// 
			resources.ApplyResources(this.m_addButton, "m_addButton");
			this.m_addButton.Name = "m_addButton";
			// 
			// m_deleteButton
			// 
			resources.ApplyResources(this.m_deleteButton, "m_deleteButton");
			this.m_deleteButton.Name = "m_deleteButton";
			// 
			// dataGridViewButtonColumn1
			// 
			this.dataGridViewButtonColumn1.DataPropertyName = "Locator";
			resources.ApplyResources(this.dataGridViewButtonColumn1, "dataGridViewButtonColumn1");
			this.dataGridViewButtonColumn1.Name = "dataGridViewButtonColumn1";
			this.dataGridViewButtonColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewButtonColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.dataGridViewButtonColumn1.Text = "Редактировать";
			this.dataGridViewButtonColumn1.UseColumnTextForButtonValue = true;
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.DataPropertyName = "Locator";
			resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			// 
			// dataGridViewTextBoxColumn2
			// 
			this.dataGridViewTextBoxColumn2.DataPropertyName = "PointInIntervalIfMany";
			resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			// 
			// dataGridViewTextBoxColumn3
			// 
			this.dataGridViewTextBoxColumn3.DataPropertyName = "PointInIntervalIfNone";
			resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
			this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
			// 
			// dataGridViewTextBoxColumn4
			// 
			this.dataGridViewTextBoxColumn4.DataPropertyName = "HistoryGroup";
			resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
			this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
			// 
			// dataGridViewTextBoxColumn5
			// 
			this.dataGridViewTextBoxColumn5.DataPropertyName = "Context";
			resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
			this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
			// 
			// dataGridViewTextBoxColumn6
			// 
			this.dataGridViewTextBoxColumn6.DataPropertyName = "Context";
			resources.ApplyResources(this.dataGridViewTextBoxColumn6, "dataGridViewTextBoxColumn6");
			this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
			// 
			// m_endTimeParameterCombo
			// 
			this.m_endTimeParameterCombo.AccessibleDescription = null;
			this.m_endTimeParameterCombo.AccessibleName = null;
			resources.ApplyResources(this.m_endTimeParameterCombo, "m_endTimeParameterCombo");
			this.m_endTimeParameterCombo.BackgroundImage = null;
			this.m_endTimeParameterCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_endTimeParameterCombo.Font = null;
			this.m_endTimeParameterCombo.FormattingEnabled = true;
			this.m_endTimeParameterCombo.Name = "m_endTimeParameterCombo";
			this.m_endTimeParameterCombo.SelectedIndexChanged += new System.EventHandler(this.m_endTimeParameterCombo_SelectedIndexChanged);
			// 
			// m_endTimeParameterLabel
			// 
			this.m_endTimeParameterLabel.AccessibleDescription = null;
			this.m_endTimeParameterLabel.AccessibleName = null;
			resources.ApplyResources(this.m_endTimeParameterLabel, "m_endTimeParameterLabel");
			this.m_endTimeParameterLabel.Font = null;
			this.m_endTimeParameterLabel.Name = "m_endTimeParameterLabel";
			// 
			// m_intervalParameterCombo
			// 
			this.m_intervalParameterCombo.AccessibleDescription = null;
			this.m_intervalParameterCombo.AccessibleName = null;
			resources.ApplyResources(this.m_intervalParameterCombo, "m_intervalParameterCombo");
			this.m_intervalParameterCombo.BackgroundImage = null;
			this.m_intervalParameterCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_intervalParameterCombo.Font = null;
			this.m_intervalParameterCombo.FormattingEnabled = true;
			this.m_intervalParameterCombo.Name = "m_intervalParameterCombo";
			this.m_intervalParameterCombo.SelectedIndexChanged += new System.EventHandler(this.m_intervalParameterCombo_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AccessibleDescription = null;
			this.label1.AccessibleName = null;
			resources.ApplyResources(this.label1, "label1");
			this.label1.Font = null;
			this.label1.Name = "label1";
			// 
			// HistoryGroupDataSourceControl
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_endTimeParameterLabel);
			this.Controls.Add(this.m_intervalParameterCombo);
			this.Controls.Add(this.m_endTimeParameterCombo);
			this.Controls.Add(this.m_toolBar);
			this.Controls.Add(this.m_dataGridView);
			this.Controls.Add(this.m_dateTimeIntervalControl);
			this.Font = null;
			this.Name = "HistoryGroupDataSourceControl";
			((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_historyItemSettingsBuilderBindingSource)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
