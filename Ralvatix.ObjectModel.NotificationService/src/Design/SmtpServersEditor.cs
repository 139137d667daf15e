/*
 * Edits a working copy of a notification service's SMTP server list in a grid and writes it back
 * only when ApplyChanges is called. On load, each server settings object from the service is
 * cloned into a binding list, which is then bound to the grid through a binding source. Adding,
 * removing and reordering rows act only on that copy. Grid edits, list changes and the per-row
 * edit dialog set the dirty flag. EditSmtpServers shows the control inside a modal property-sheet
 * dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;

using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationService.ViewControllers;
using Ralvatix.ObjectModel.NotificationService.Email;

namespace Ralvatix.ObjectModel.NotificationService.Design
{
	public sealed class SmtpServersEditor : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
	{
		#region DataGridViewEditingCell class definition

		private class DataGridViewEditingCell : DataGridViewTextBoxLikeLinkCell
		{
			#region Protected overriden methods

			/// <summary>
			/// Ignores the bound value: the grid's new-row placeholder shows an empty cell and
			/// every other row shows the Edit link text.
			/// </summary>
			protected override object GetValue(int rowIndex)
			{
				if (rowIndex == this.DataGridView.NewRowIndex)
				{
					return string.Empty;
				}
				return Strings.Edit;
			}

			#endregion
		}

		#endregion
		#region Constructors

		/// <summary>
		/// Set only by the parameterized constructor. Load combines it with the service's own
		/// IsReadOnly flag to decide whether the whole control is enabled.
		/// </summary>
		private readonly bool _modelIsReadOnly;

		public SmtpServersEditor()
		{
			InitializeComponent();
			_dataGridView.AutoGenerateColumns = false;

			// Every row of the edit column gets a link-styled cell instead of a plain text cell;
			// clicks on it are handled in OnDataGridView_CellContentClick.
			_columnEdit.CellTemplate = new DataGridViewEditingCell();
			// Mono's BindingSource raises no ItemChanged when the grid writes a bound item's
			// property, so a name typed into a row marks the sheet dirty here.
			_dataGridView.CellValueChanged += delegate { IsDirty = true; };

			Dock = DockStyle.Fill;
		}

		public SmtpServersEditor(
			Ralvatix.ObjectModel.NotificationServiceInterfaces.Email.IEmailNotificationService notificationService,
			bool modelIsReadOnly) : this()
		{
			// Load reads both values, so they must be assigned before the control is first shown.
			_modelIsReadOnly = modelIsReadOnly;
			NotificationService = notificationService;
		}

		#endregion

		/// <summary>
		/// Blocks until the dialog closes. isReadOnly is passed to both the dialog and the editor,
		/// so either can prevent changes.
		/// </summary>
		public static void EditSmtpServers(
			bool isReadOnly,
			UndoPolicy undoPolicy,
			Ralvatix.ObjectModel.NotificationServiceInterfaces.Email.IEmailNotificationService
				notificationService)
		{
			// Throws before any window is created when the service is missing.
			Constraints.ParameterNotNull(notificationService, "notificationService");

			using (
				var propertySheetParametersDialog = new PropertySheetSimpleDialog(isReadOnly))
			{
				propertySheetParametersDialog.Text = Strings.SMTPServersSettings;
				propertySheetParametersDialog.UndoPolicy = undoPolicy;
				propertySheetParametersDialog.UndoMessage = Strings.SMTPServerSettingsChanged;
				propertySheetParametersDialog.Icon = Resources.LR.GetIcon("Mail2.ico");
				propertySheetParametersDialog.Size = new Size(600, 400);
				propertySheetParametersDialog.ShowInTaskbar = false;

				propertySheetParametersDialog.SetControl(
					new SmtpServersEditor(notificationService, isReadOnly));
				propertySheetParametersDialog.ShowDialog();
			}
		}

		#region Public properties

		public Ralvatix.ObjectModel.NotificationServiceInterfaces.Email.IEmailNotificationService NotificationService { get; set; }
		public bool IsDirty { get; set; }

		#endregion
		#region Public methods

		public bool IsHelpAvailable
		{
			get { return true; }
		}

		public void ShowHelp()
		{
			HelpUtilities.ShowTopic(this, "SMTPServerSettings");
		}

		/// <summary>
		/// Clears the error text on every row. The name checks themselves run per cell in
		/// OnDataGridView_CellValidating, which cancels the edit instead of filling message.
		/// </summary>
		public bool Validate(
			out string			message)
		{
			message = null;

			foreach (DataGridViewRow row in _dataGridView.Rows)
			{
				row.ErrorText = null;
			}
			return string.IsNullOrEmpty(message);
		}

		/// <summary>
		/// Empties the service's list and re-adds the working-copy objects in their current grid
		/// order. With no service, nothing happens.
		/// </summary>
		public void ApplyChanges()
		{
			if (NotificationService != null)
			{
				NotificationService.SMTPServers.Clear();
				foreach (SMTPServerSettings settings in _smtpServers)
				{
					NotificationService.SMTPServers.Add(settings);
				}
			}
		}

		#endregion

		/// <summary>
		/// Holds clones of the service's entries. The service is not touched until ApplyChanges
		/// runs.
		/// </summary>
		private readonly BindingList<SMTPServerSettings> _smtpServers = new BindingList<SMTPServerSettings>();

		private void OnDataGridView_SelectionChanged(object sender, EventArgs e)
		{
			UpdateToolbar();
			string errorMessage;
			// Clears error marks left on rows by names rejected earlier.
			Validate(out errorMessage);
		}

		private void OnDataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			if (e.RowIndex < 0 || e.RowIndex >= _dataGridView.Rows.Count)
			{
				return;
			}

			if (e.ColumnIndex == _сolumnServerName.Index)
			{
				// This is the text as typed, before it is written back to the bound item.
				string name = (string)e.FormattedValue;
				if (string.IsNullOrEmpty(name))
				{
					_dataGridView.Rows[e.RowIndex].ErrorText = Strings.NameIsEmpty;
					e.Cancel = true;
					return;
				}

				// Compares against every other entry, excluding the current item by reference,
				// using an exact, case-sensitive match. For example, with servers A and B,
				// renaming B to A finds one match, so the edit is rejected.
				if (_smtpServers.Where(s => s != (SMTPServerSettings)_bindingSource.Current).Count(s => s.Name == name) > 0)
				{
					_dataGridView.Rows[e.RowIndex].ErrorText = Strings.NameIsNotUnique;
					e.Cancel = true;
					return;
				}

				_dataGridView.Rows[e.RowIndex].ErrorText = null;
			}
		}

		private void OnDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0 || e.RowIndex >= _bindingSource.Count)
			{
				return;
			}

			if (e.ColumnIndex == _columnEdit.Index)
			{
				// Uses the binding source's current item rather than looking up the row at
				// e.RowIndex.
				ISMTPServerSettings serverSettings = (ISMTPServerSettings)_bindingSource.Current;

				using (var viewController = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(serverSettings))
				{
					viewController.DoVerb(SmtpServerSettingsViewController.EDIT_VERB_ID);
				}

				// Once dirty, the sheet stays dirty. Otherwise the settings' own flag after the
				// edit dialog decides.
				IsDirty = IsDirty || serverSettings.IsDirty;
			}
		}

		private void OnButton_add_Click(object sender, EventArgs e)
		{
			_bindingSource.AddNew();
		}

		private void OnButton_remove_Click(object sender, EventArgs e)
		{
			// Rows are removed highest index first so each removal cannot shift the rows still
			// waiting. With rows 1 and 3 selected, row 3 goes first, then row 1.
			foreach (DataGridViewRow row in _dataGridView.SelectedRows.OfType<DataGridViewRow>().OrderByDescending(row => row.Index))
			{
				_bindingSource.RemoveAt(row.Index);
			}
		}

		private void OnButton_moveUp_Click(object sender, EventArgs e)
		{
			// After the item moves, the position follows it so the same server stays selected.
			// UpdateToolbar enables this button only when a move up is possible.
			_smtpServers.Move(_bindingSource.Position, isUp: true);
			--_bindingSource.Position;
		}

		private void OnButton_moveDown_Click(object sender, EventArgs e)
		{
			_smtpServers.Move(_bindingSource.Position, isUp: false);
			++_bindingSource.Position;
		}

	    private void OnSmtpServersEditor_Load(object sender, EventArgs e)
	    {
            if (NotificationService != null)
			{
                foreach (SMTPServerSettings serverSettings in NotificationService.SMTPServers.OfType<SMTPServerSettings>())
                {
                    // Clones are edited so that cancelling the dialog leaves the service's objects
                    // unchanged.
                    _smtpServers.Add((SMTPServerSettings)serverSettings.Clone());
                }

                // Bound only after filling, and only when a service exists; otherwise the grid
                // stays empty.
                _bindingSource.DataSource = _smtpServers;
			}

			UpdateToolbar();
            Enabled = NotificationService != null && !NotificationService.IsReadOnly && !_modelIsReadOnly;

            // Reset last, because the adds and the data source assignment raise ListChanged, which
            // marks the sheet dirty.
            IsDirty = false;
	    }

		private void OnBindingSource_AddingNew(object sender, AddingNewEventArgs e)
		{
			// Names the new server from the default name, made unique against the names already in
			// the list.
			e.NewObject = new SMTPServerSettings(_smtpServers.Select(d => d.Name).ToArray().CreateUniqueName(Strings.SMTPServerDefaultName));
		}

		private void OnBindingSource_ListChanged(object sender, ListChangedEventArgs e)
		{
			IsDirty = true;
		}

		private void UpdateToolbar()
		{
			_button_remove.Enabled = _dataGridView.SelectedRows.Count > 0;
			// Moving needs exactly one selected row, plus CanMoveItem confirming that an offset of
			// -1 or +1 stays inside the list.
			_button_moveUp.Enabled = _dataGridView.SelectedRows.Count == 1 && _smtpServers.CanMoveItem(_bindingSource.Current, -1);
			_button_moveDown.Enabled = _dataGridView.SelectedRows.Count == 1 && _smtpServers.CanMoveItem(_bindingSource.Current, 1);
		}

		#region Designer generated code.

		/// <summary> 
		///   Clean up any resources that are being used.
		/// </summary>
		/// <param name="disposing">
		///   <c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// components holds the binding source created by InitializeComponent.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		///   Required method for Designer support - do not modify 
		///   the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SmtpServersEditor));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._button_add = new System.Windows.Forms.ToolStripButton();
			this._button_remove = new System.Windows.Forms.ToolStripButton();
			this._button_moveUp = new System.Windows.Forms.ToolStripButton();
			this._button_moveDown = new System.Windows.Forms.ToolStripButton();
			this._dataGridView = new System.Windows.Forms.DataGridView();
			this._сolumnServerName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._columnEdit = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._bindingSource = new System.Windows.Forms.BindingSource(this.components);
			this._toolStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._dataGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._bindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// _toolStrip
			// 
			this._toolStrip.AccessibleDescription = null;
			this._toolStrip.AccessibleName = null;
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.BackgroundImage = null;
			this._toolStrip.Font = null;
			this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._button_add,
            this._button_remove,
            this._button_moveUp,
            this._button_moveDown});
			this._toolStrip.Name = "_toolStrip";
			this._toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// _button_add
			// 
			this._button_add.AccessibleDescription = null;
			this._button_add.AccessibleName = null;
			resources.ApplyResources(this._button_add, "_button_add");
			this._button_add.BackgroundImage = null;
			this._button_add.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._button_add.Name = "_button_add";
			this._button_add.Click += new System.EventHandler(this.OnButton_add_Click);
			// 
			// _button_remove
			// 
			this._button_remove.AccessibleDescription = null;
			this._button_remove.AccessibleName = null;
			resources.ApplyResources(this._button_remove, "_button_remove");
			this._button_remove.BackgroundImage = null;
			this._button_remove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._button_remove.Name = "_button_remove";
			this._button_remove.Click += new System.EventHandler(this.OnButton_remove_Click);
			// 
			// _button_moveUp
			// 
			this._button_moveUp.AccessibleDescription = null;
			this._button_moveUp.AccessibleName = null;
			resources.ApplyResources(this._button_moveUp, "_button_moveUp");
			this._button_moveUp.BackgroundImage = null;
			this._button_moveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._button_moveUp.Name = "_button_moveUp";
			this._button_moveUp.Click += new System.EventHandler(this.OnButton_moveUp_Click);
			// 
			// _button_moveDown
			// 
			this._button_moveDown.AccessibleDescription = null;
			this._button_moveDown.AccessibleName = null;
			resources.ApplyResources(this._button_moveDown, "_button_moveDown");
			this._button_moveDown.BackgroundImage = null;
			this._button_moveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._button_moveDown.Name = "_button_moveDown";
			this._button_moveDown.Click += new System.EventHandler(this.OnButton_moveDown_Click);
			// 
			// _dataGridView
			// 
			this._dataGridView.AccessibleDescription = null;
			this._dataGridView.AccessibleName = null;
			this._dataGridView.AllowUserToAddRows = false;
			this._dataGridView.AllowUserToResizeRows = false;
			resources.ApplyResources(this._dataGridView, "_dataGridView");
			this._dataGridView.AutoGenerateColumns = false;
			this._dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
			this._dataGridView.BackgroundImage = null;
			this._dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._dataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
			this._dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this._dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._сolumnServerName,
            this._columnEdit});
			this._dataGridView.DataSource = this._bindingSource;
			this._dataGridView.Font = null;
			this._dataGridView.Name = "_dataGridView";
			this._dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this._dataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.OnDataGridView_CellValidating);
			this._dataGridView.SelectionChanged += new System.EventHandler(this.OnDataGridView_SelectionChanged);
			this._dataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnDataGridView_CellContentClick);
			// 
			// _сolumnServerName
			// 
			this._сolumnServerName.DataPropertyName = "Name";
			resources.ApplyResources(this._сolumnServerName, "_сolumnServerName");
			this._сolumnServerName.Name = "_сolumnServerName";
			// 
			// _columnEdit
			// 
			dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._columnEdit.DefaultCellStyle = dataGridViewCellStyle5;
			resources.ApplyResources(this._columnEdit, "_columnEdit");
			this._columnEdit.Name = "_columnEdit";
			this._columnEdit.ReadOnly = true;
			// 
			// _bindingSource
			// 
			this._bindingSource.DataSource = typeof(SMTPServerSettings);
			this._bindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.OnBindingSource_AddingNew);
			this._bindingSource.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.OnBindingSource_ListChanged);
			// 
			// SmtpServersEditor
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this._dataGridView);
			this.Controls.Add(this._toolStrip);
			this.Font = null;
			this.Name = "SmtpServersEditor";
			this.Load += new System.EventHandler(this.OnSmtpServersEditor_Load);
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._dataGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._bindingSource)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.ComponentModel.IContainer components;
		private ToolStrip _toolStrip;
		private ToolStripButton _button_add;
		private ToolStripButton _button_remove;
		private ToolStripButton _button_moveUp;
		private ToolStripButton _button_moveDown;
		private DataGridView _dataGridView;
		private BindingSource _bindingSource;
		private DataGridViewTextBoxColumn _сolumnServerName;
		private DataGridViewTextBoxColumn _columnEdit;

		#endregion
	}
}
