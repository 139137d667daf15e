/*
 * Shows a grid bound, through a BindingSource, to a BindingList of PrinterOptionsEditor working
 * copies built from a PrinterOptionsCollection. Edits stay in those copies until ApplyChanges
 * clears the collection and refills it from them. New rows get a unique name, and row validation
 * rejects empty, duplicate or semicolon-containing names. Clicking either settings column opens a
 * setup dialog on that row's editor, and marking a row default clears the flag on the others. List
 * and current-item changes set IsDirty, and read-only mode disables and greys the grid.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Collections.Generic;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Printing;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.Reporting.Core.Publishing
{
	/// <summary>
	/// Control for editing the collections of printer options.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class PrinterOptionsCollectionControl :
		UserControl, IPropertySheet, IDirtyState, IHelpAvailable
	{
		/// <summary>
		/// Cell for the two settings columns: every data row shows the Edit text and the
		/// uncommitted new row shows nothing, so the columns act as links handled by
		/// OnCellContentClick.
		/// </summary>
		private class DataGridViewEditingCell : DataGridViewTextBoxLikeLinkCell
		{
			protected override object GetValue(int rowIndex)
			{
				if (rowIndex == DataGridView.NewRowIndex)
				{
					return string.Empty;
				}
				return Strings.Edit;
			}
		}

		#region Private Members

		private PrinterOptionsCollection m_printerOptions;
		/// <summary>
		/// Working copies shown in the grid; they are replaced whenever PrinterOptions is set and
		/// written back only by ApplyChanges.
		/// </summary>
		private BindingList<PrinterOptionsEditor> m_printerOptionsToEdit
			= new BindingList<PrinterOptionsEditor>();

		private IContainer components;
		private DataGridView m_dataGridView;
		private Label m_printerOptionsLabel;
		private BindingSource m_bindingSource;
		private DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
		private DataGridViewCheckBoxColumn isDefaultDataGridViewCheckBoxColumn;
		private DataGridViewTextBoxColumn m_pageSettingsColumn;
		private DataGridViewTextBoxColumn m_printerSettingsColumn;

		#endregion Private Members

		#region Constructor

		/// <summary>
		/// Initializes the control.
		/// </summary>
		public PrinterOptionsCollectionControl() : this(
			(PrinterOptionsCollection)null, false)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="printerOptions">PrinterOptionsCollection to edit.</param>
		public PrinterOptionsCollectionControl(
			PrinterOptionsCollection printerOptions)
			: this(printerOptions, false)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="printerOptions">PrinterOptionsCollection to edit.</param>
		/// <param name="isReadOnly">Wheter the control is read only.</param>
		public PrinterOptionsCollectionControl(
			PrinterOptionsCollection printerOptions,
			bool isReadOnly)
		{
			InitializeComponent();
			Dock = DockStyle.Fill;

			// Templates are assigned before any data is bound, so the rows created by binding use
			// them.
			m_pageSettingsColumn.CellTemplate =
				new DataGridViewEditingCell();
			m_printerSettingsColumn.CellTemplate =
				new DataGridViewEditingCell();

			// With no collection the grid stays bound to the PrinterOptionsEditor type set in
			// InitializeComponent; the PrinterOptions setter enumerates its value and cannot take
			// null.
			if (printerOptions != null)
			{
				PrinterOptions = printerOptions;
			}

			IsDirty = false;
			// Set last so UpdateUI sees the rows that binding has already created.
			IsReadOnly = isReadOnly;
		}

		#endregion Constructor

		#region Public Properties

		/// <summary>
		/// Gets or sets the collection of PrinterOptions edited by this control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(
			DesignerSerializationVisibility.Hidden)]
		public PrinterOptionsCollection PrinterOptions
		{
			get
			{
				return m_printerOptions;
			}
			set
			{
				// Discards a pending new or edited row before the list behind the binding source
				// is replaced.
				m_bindingSource.CancelEdit();
				m_printerOptions = value;
				m_printerOptionsToEdit = new BindingList<PrinterOptionsEditor>();
				foreach (PrinterOptions options in m_printerOptions)
				{
					// A row is default when its name equals the collection's DefaultItem; a null
					// DefaultItem marks no row.
					m_printerOptionsToEdit.Add(new PrinterOptionsEditor(options,
						options.Name.Equals(m_printerOptions.DefaultItem)));
				}
				m_bindingSource.DataSource = m_printerOptionsToEdit;
				// Rebinding raises ListChanged, which sets IsDirty through OnListChanged, so the
				// flag is cleared afterwards.
				IsDirty = false;
			}
		}

		#endregion Public Properties

		#region Private Properties

		private bool _isReadOnly;
		/// <summary>
		/// Indicates whether the embedded controls are read only.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			private set
			{
				_isReadOnly = value;
				UpdateUI();
			}
		}

		#endregion Private Properties

		#region Public Methods

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Checks run in order and only the first failure is shown; for example, with two rows
		/// named A, validating row 1 finds row 0 and fails the uniqueness check. Setting e.Cancel
		/// keeps the user on the invalid row.
		/// </summary>
		private void OnRowValidating(object sender,DataGridViewCellCancelEventArgs e)
		{
			//Rows outside the edited list, like the new row, are not validated.
			if (e.RowIndex < 0 ||
				(e.RowIndex >= m_printerOptionsToEdit.Count))
			{
				return;
			}
			string message = string.Empty;
			string name = m_printerOptionsToEdit[e.RowIndex].Name;
			if (string.IsNullOrEmpty(name))
			{
				message = Strings.PrintOptionsNameIsEmpty;
			}
			else if (!IsNameUnique(name, e.RowIndex))
			{
				message = Strings.PrintOptionsNameIsNotUnique;
			}
			else if (name.Contains(";"))
			{
				message = Strings.PrintOptionsNameNotContainComma;
			}

			//If some validation failed, show the error dialog.
			if (!string.IsNullOrEmpty(message))
			{
				using (MessageDialog dialog = new MessageDialog(message))
				{
					dialog.ShowDialog(this);
				}
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Gives each new row a name no existing row uses, so a fresh row passes validation unless
		/// the user renames it.
		/// </summary>
		private void OnAddingNew(
			object sender,
			AddingNewEventArgs e)
		{
			PrinterOptionsEditor options =
				new PrinterOptionsEditor { Name = GetUniqueName() };
			e.NewObject = options;
		}

		private void OnDataGridView_UserDeletingRow(
			object sender,
			DataGridViewRowCancelEventArgs e)
		{
			// Deletion is cancelled as a whole if the selection includes the uncommitted new row.
			e.Cancel = m_dataGridView.SelectedRows.OfType<DataGridViewRow>().Any(row => row.IsNewRow);
		}

		/// <summary>
		/// Runs on CurrentItemChanged, so it fires both when the selection moves and when a
		/// property of the current editor changes. When the current editor is default, every other
		/// default row is cleared and repainted so its checkbox updates. IsDirty is set on every
		/// call.
		/// </summary>
		private void OnCurrentChanged(object sender, EventArgs e)
		{
			var current = ((PrinterOptionsEditor)m_bindingSource.Current);
			if (current != null && current.IsDefault)
			{
				for (int i = 0; i < m_printerOptionsToEdit.Count; ++i)
				{
					if (m_printerOptionsToEdit[i] != current)
					{
						if (m_printerOptionsToEdit[i].IsDefault)
						{
							m_dataGridView.InvalidateRow(i);
							m_printerOptionsToEdit[i].IsDefault = false;
						}
					}
				}
			}

			IsDirty = true;
		}

		#region IPropertySheet Implemetation

		/// <summary>
		/// Indicates whether the control is dirty.
		/// </summary>
		public bool IsDirty
		{
			get;
			set;
		}

		/// <summary>
		/// Validates this control.
		/// </summary>
		/// <param name="message">Error message if the control is not valid.</param>
		/// <returns>True if this control is valid.</returns>
		public bool Validate(out string message)
		{
			// Always reports valid; per-row checks happen in OnRowValidating instead.
			message = string.Empty;
			return true;
		}

		/// <summary>
		/// Apply changes.
		/// </summary>
		public void ApplyChanges()
		{
			// The collection is rebuilt in grid order; if several editors are marked default, the
			// name of the last one is left in DefaultItem.
			m_printerOptions.Clear();
			foreach (PrinterOptionsEditor editor in m_printerOptionsToEdit)
			{
				m_printerOptions.Add(editor.Create());
				if (editor.IsDefault)
				{
					m_printerOptions.DefaultItem = editor.Name;
				}
			}
		}

		#endregion IPropertySheet Implemetation

		private void OnCellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// Skips the header row (index -1) and the new row (index equal to Count), which has no
			// editor in the list.
			if (e.RowIndex < 0 || (e.RowIndex >= m_printerOptionsToEdit.Count))
			{
				return;
			}
			if (m_pageSettingsColumn.Index == e.ColumnIndex)
			{
				m_printerOptionsToEdit[e.RowIndex].EditPageSettings();
			}
			if (m_printerSettingsColumn.Index == e.ColumnIndex)
			{
				m_printerOptionsToEdit[e.RowIndex].EditPrinterSettings();
			}
		}

		private void OnListChanged(object sender, ListChangedEventArgs e)
		{
			IsDirty = true;
		}

		/// <summary>
		/// string.Equals compares ordinally, so names differing only in case count as distinct.
		/// </summary>
		private bool IsNameUnique(string name, int skipIndex)
		{
			for (int i = 0; i < m_printerOptionsToEdit.Count; ++i)
			{
				if (i != skipIndex &&
					string.Equals(name, m_printerOptionsToEdit[i].Name))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Gets the unique name for a new PrinterOptions that
		/// is about to be added to the printer options list.
		/// </summary>
		/// <returns>A unique name.</returns>
		private string GetUniqueName()
		{
			// Tries the default name, then the default name followed by 1, 2 and so on, rescanning
			// the whole list after each change. For example, if the default name N is taken and N1
			// is also taken, the result is N2.
			int uniqueIndex = 1;
			string proposedName = Strings.DefaultPrinterOptionsName;
			bool found;
			do
			{
				found = false;
				foreach (PrinterOptionsEditor editor in m_printerOptionsToEdit)
				{
					if (editor.Name.Equals(proposedName))
					{
						proposedName = Strings.DefaultPrinterOptionsName +
							(uniqueIndex++).ToString();
						found = true;
						break;
					}
				}
			} while (found == true);
			return proposedName;
		}

		/// <summary>
		/// Grey styling is applied only in the read-only branch; the other branch changes only the
		/// enabled, add-row, header-style and selection settings. Row headers are styled only for
		/// rows that exist at the time of the call.
		/// </summary>
		private void UpdateUI()
		{
			m_printerOptionsLabel.Enabled = !_isReadOnly;

			m_dataGridView.Enabled = !_isReadOnly;
			m_dataGridView.AllowUserToAddRows = !_isReadOnly;
			m_dataGridView.EnableHeadersVisualStyles = !_isReadOnly;
			m_dataGridView.SelectionMode = _isReadOnly
				? DataGridViewSelectionMode.CellSelect
				: DataGridViewSelectionMode.FullRowSelect;

			if (_isReadOnly)
			{
				foreach (var column in m_dataGridView.Columns)
				{
					((DataGridViewColumn)column).HeaderCell.Style.ForeColor = Color.Gray;
				}
				foreach (var row in m_dataGridView.Rows)
				{
					((DataGridViewRow)row).HeaderCell.Style.ForeColor = Color.Gray;
				}
				m_dataGridView.DefaultCellStyle.ForeColor = Color.Gray;
				// Selection colours are set equal to the normal cell colours, so selected cells
				// look unselected.
				m_dataGridView.DefaultCellStyle.SelectionBackColor = m_dataGridView.DefaultCellStyle.BackColor;
				m_dataGridView.DefaultCellStyle.SelectionForeColor = m_dataGridView.DefaultCellStyle.ForeColor;
			}
		}

		#endregion Private Methods

		#region IHelpAvailable Members

		public bool IsHelpAvailable
		{
			get { return true; }
		}

		public void ShowHelp()
		{
			// Opens the help topic for this page by its fixed topic key.
			HelpUtilities.ShowTopic(this, "reportmanager_print");
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed.</param>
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrinterOptionsCollectionControl));
			System.Windows.Forms.DataGridViewCellStyle pageSettingsCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle printerSettingsCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
			this.m_dataGridView = new System.Windows.Forms.DataGridView();
			this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.isDefaultDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.m_pageSettingsColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_printerSettingsColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_bindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.m_printerOptionsLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_bindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// m_dataGridView
			// 
			this.m_dataGridView.AccessibleDescription = null;
			this.m_dataGridView.AccessibleName = null;
			resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
			this.m_dataGridView.AutoGenerateColumns = false;
			this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
			this.m_dataGridView.BackgroundImage = null;
			this.m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.nameDataGridViewTextBoxColumn,
			this.isDefaultDataGridViewCheckBoxColumn,
			this.m_pageSettingsColumn,
			this.m_printerSettingsColumn});
			this.m_dataGridView.DataSource = this.m_bindingSource;
			this.m_dataGridView.Font = null;
			this.m_dataGridView.Name = "m_dataGridView";
			this.m_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.m_dataGridView.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.OnDataGridView_UserDeletingRow);
			this.m_dataGridView.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.OnRowValidating);
			this.m_dataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellContentClick);
			// 
			// nameDataGridViewTextBoxColumn
			// 
			this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
			resources.ApplyResources(this.nameDataGridViewTextBoxColumn, "nameDataGridViewTextBoxColumn");
			this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
			// 
			// isDefaultDataGridViewCheckBoxColumn
			// 
			this.isDefaultDataGridViewCheckBoxColumn.DataPropertyName = "IsDefault";
			resources.ApplyResources(this.isDefaultDataGridViewCheckBoxColumn, "isDefaultDataGridViewCheckBoxColumn");
			this.isDefaultDataGridViewCheckBoxColumn.Name = "isDefaultDataGridViewCheckBoxColumn";
			// 
			// m_pageSettingsColumn
			// 
			pageSettingsCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.m_pageSettingsColumn.DefaultCellStyle = pageSettingsCellStyle;
			resources.ApplyResources(this.m_pageSettingsColumn, "m_pageSettingsColumn");
			this.m_pageSettingsColumn.Name = "m_pageSettingsColumn";
			this.m_pageSettingsColumn.ReadOnly = true;
			// 
			// m_printerSettingsColumn
			// 
			printerSettingsCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.m_printerSettingsColumn.DefaultCellStyle = printerSettingsCellStyle;
			resources.ApplyResources(this.m_printerSettingsColumn, "m_printerSettingsColumn");
			this.m_printerSettingsColumn.Name = "m_printerSettingsColumn";
			this.m_printerSettingsColumn.ReadOnly = true;
			// 
			// m_bindingSource
			// 
			this.m_bindingSource.DataSource = typeof(PrinterOptionsEditor);
			this.m_bindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.OnAddingNew);
			this.m_bindingSource.CurrentItemChanged += new System.EventHandler(this.OnCurrentChanged);
			this.m_bindingSource.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.OnListChanged);
			// 
			// m_printerOptionsLabel
			// 
			this.m_printerOptionsLabel.AccessibleDescription = null;
			this.m_printerOptionsLabel.AccessibleName = null;
			resources.ApplyResources(this.m_printerOptionsLabel, "m_printerOptionsLabel");
			this.m_printerOptionsLabel.Font = null;
			this.m_printerOptionsLabel.Name = "m_printerOptionsLabel";
			// 
			// PrinterOptionsCollectionControl
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.m_printerOptionsLabel);
			this.Controls.Add(this.m_dataGridView);
			this.Font = null;
			this.Name = "PrinterOptionsCollectionControl";
			((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_bindingSource)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
