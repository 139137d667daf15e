/*
 * Shows a connector's OPC DA server identity, computer, tag-name prompt flag and an ordered list
 * of name/separator rules, and writes them all back to the connector in one step. The constructor
 * loads the connector's values into the controls and clears the dirty flag. Only after that does
 * it attach the text box handlers; the grid and check box handlers were already wired in
 * InitializeComponent. Edit handlers set the shared dirty flag, and grid events also rebuild a
 * sample of how a tag name is split. The server id, name and description boxes are read-only and
 * are refilled only from the server selection dialog, while the check button tests the values as
 * shown, before they are applied.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCClient.Design;
using Ralvatix.Clients.OPCDAClient;
using Ralvatix.Clients.OPCDAClient.Design;
using Ralvatix.ObjectModel.OPCDAConnector.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
#endregion

namespace Ralvatix.ObjectModel.OPCDAConnector.Design
{
	/// <summary>
	/// Property sheet for the connector's server, computer and tag-name splitting rules. Edits stay
	/// in the controls until ApplyChanges writes them to the connector.
	/// </summary>
	internal class OPCDAServerConnectionSettingsControl : UserControl, IPropertySheet
	{
		public OPCDAServerConnectionSettingsControl( OPCDAConnectorObject connector )
		{
			Constraints.CheckNotNull( connector, "connector" );
			m_connector = connector;
			InitializeComponent();
			Dock = DockStyle.Fill;

			// установим текущие значения
			m_serverIdTextBox.Text = m_connector.ServerId.ToString("B");;
			m_serverNameTextBox.Text = m_connector.ServerName;
			m_descriptionTextBox.Text = m_connector.ServerDescription;
			m_computerTextBox.Text = m_connector.Computer;

			// The check box marks the page dirty through its Click event, not CheckedChanged, so
			// setting Checked here does not count as an edit.
			m_promptForChangeTagNamesCheckBox.Checked = m_connector.IsOpenTagNamesChangeDialog;

			// Each row added here fires RowsAdded, which rebuilds the preview from the loaded
			// rules.
			foreach( var tagNameSettings in m_connector.TagNamesChangeSettings )
				m_changeTagNameSettingsGrid.Rows.Add( new[] { tagNameSettings.Key, tagNameSettings.Value } );
			// Each Rows.Add above ran OnRowsAdded, which set the dirty flag; clearing it here
			// means a freshly loaded page reports no edits.
			m_isDirty = false;

			// The check button and the show-dialogs button stay enabled, and the show-dialogs
			// button still calls into the connector directly.
			if( m_connector.IsReadOnly )
			{
				m_changeServerButton.Enabled = false;
				m_computerTextBox.Enabled = false;
				m_promptForChangeTagNamesCheckBox.Enabled = false;
				m_changeTagNameSettingsGrid.Enabled = false;
			}

			// подпишемся на события изменения объекта
			m_serverIdTextBox.TextChanged += OnDataChanged;
			// These handlers are attached only after the fields are filled, so loading the values
			// does not count as an edit.
			m_serverNameTextBox.TextChanged += OnDataChanged;
			// The description box gets no handler because it only changes together with the id and
			// name from the selection dialog, and their handlers already mark the page dirty.
			m_computerTextBox.TextChanged += OnDataChanged;
		}

		#region IPropertySheet Members

		/// <summary>
		/// Always accepts: unnamed rows are dropped and empty separators defaulted in ApplyChanges
		/// rather than rejected here.
		/// </summary>
		public bool Validate( out string message )
		{
			message = String.Empty;
			return true;
		}

		public void ApplyChanges()
		{
			// A read-only connector keeps all its stored values, and the dirty flag is left as it
			// is.
			if( m_connector.IsReadOnly )
				return;
            // The grid's last row is the empty new-row placeholder, so it is left out of the count
            // and the loop.
            var newTagNamesChangeSettings = 
                new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>(m_changeTagNameSettingsGrid.Rows.Count - 1);

			// For example, with two filled rows the grid has Rows.Count 3, so i runs over 0 and 1
			// and the placeholder at index 2 is skipped.
			for( int i = 0; i < m_changeTagNameSettingsGrid.Rows.Count - 1; i++ )
			{
				// Rows with no name are dropped rather than saved with an empty key.
				if( m_changeTagNameSettingsGrid.Rows[i].Cells[0].Value == null ||
					m_changeTagNameSettingsGrid.Rows[i].Cells[0].Value.ToString().Length == 0 )
				{
					continue;
				}

				var name = m_changeTagNameSettingsGrid.Rows[i].Cells[0].Value.ToString();
				// An empty separator cell is saved as ".".
				var separator = ".";

				if( m_changeTagNameSettingsGrid.Rows[i].Cells[1].Value != null &&
					m_changeTagNameSettingsGrid.Rows[i].Cells[1].Value.ToString().Length != 0 )
				{
					separator = m_changeTagNameSettingsGrid.Rows[i].Cells[1].Value.ToString();
				}

				newTagNamesChangeSettings.Add( new System.Collections.Generic.KeyValuePair<string, string>( name, separator ) );
			}

			m_connector.Computer = m_computerTextBox.Text;
			m_connector.ServerName = m_serverNameTextBox.Text;
			// The server id text always comes from Guid.ToString("B"), which this constructor
			// parses back.
			m_connector.ServerId = new Guid( m_serverIdTextBox.Text );
			m_connector.ServerDescription = m_descriptionTextBox.Text;
			m_connector.IsOpenTagNamesChangeDialog = m_promptForChangeTagNamesCheckBox.Checked;
			// The whole rule list is replaced, keeping the grid's row order.
			m_connector.TagNamesChangeSettings = newTagNamesChangeSettings.ToArray();
		}

		#endregion

		#region IDirtyState Members

		/// <summary>
		/// Set by every edit handler; nothing in this class clears it after ApplyChanges, so only
		/// the setter resets it.
		/// </summary>
		public bool IsDirty
		{
			get { return m_isDirty; }
			set { m_isDirty = value; }
		}

		#endregion

		#region IHelpAvailable Members

		public bool IsHelpAvailable
		{
			get { return true; }
		}

		/// <summary>
		/// Uses the same help topic as the reinitialization settings page.
		/// </summary>
		public void ShowHelp()
		{
			HelpUtilities.ShowTopic( this, "opcda_connector_settings" );
		}

		#endregion

		#region On Events

		private void OnChangeServerButton( object sender, EventArgs e )
		{
			// The dialog is seeded with the values the page currently shows and is given the two
			// data-access server category ids.
			using( var dialog = new SelectOPCServerDialog(
				new OPCServerInfo( new Guid( m_serverIdTextBox.Text ), m_serverNameTextBox.Text, m_descriptionTextBox.Text ),
				m_computerTextBox.Text,
				new[] { OPCServer.CATID_OPCDAServer10, OPCServer.CATID_OPCDAServer20 } ) )
			{
				// The status check from the selection dialog uses the server and computer chosen
				// in that dialog, not this page's fields.
				dialog.OPCServerStatusDialogAction = ( SimpleAction ) delegate
				{
					OPCServerInfo connectionInfo;

					// When the selection dialog has no connection info to give, the status check
					// does nothing.
					if( dialog.GetConnectionInfo( out connectionInfo ) )
					{
						using( GetOPCServerStatusDialog dialog2 = new GetOPCServerStatusDialog(
							connectionInfo, dialog.ComputerName ) )
						{
							dialog2.ShowDialog();
						}
					}
				};

				// Fields change only on OK. Setting these texts fires OnDataChanged and marks the
				// page dirty.
				if( dialog.ShowDialog() == DialogResult.OK )
				{
					// The name box receives the server's ProgramId and the description box its
					// Name; the id is written in "B" form so ApplyChanges can parse it back.
					m_serverIdTextBox.Text = dialog.ServerInfo.Id.ToString("B");
					m_serverNameTextBox.Text = dialog.ServerInfo.ProgramId;
					m_descriptionTextBox.Text = dialog.ServerInfo.Name;
					m_computerTextBox.Text = dialog.ComputerName;
				}
			}
		}

		/// <summary>
		/// Tests the server and computer shown on the page, which may not be applied yet.
		/// </summary>
		private void OnCheckButton( object sender, EventArgs e )
		{
			using( var dialog = new GetOPCServerStatusDialog(
				new OPCServerInfo(
					new Guid( m_serverIdTextBox.Text ),
					m_serverNameTextBox.Text,
					m_descriptionTextBox.Text ),
					m_computerTextBox.Text ) )
			{
				dialog.ShowDialog();
			}
		}

		/// <summary>
		/// Only sets the flag; the preview is rebuilt by the RowsAdded and CellValueChanged
		/// handlers.
		/// </summary>
		private void OnUserAddedRow( object sender, DataGridViewRowEventArgs e )
		{
			m_isDirty = true;
		}

		/// <summary>
		/// Shared by the id, name and computer text boxes and by the check box's Click event.
		/// </summary>
		private void OnDataChanged( object sender, EventArgs e )
		{
			m_isDirty = true;
		}

		private void OnRowsAdded( object sender, DataGridViewRowsAddedEventArgs e )
		{
			m_isDirty = true;
			UpdateTagNamesPreview();
		}

		private void OnRowsRemoved( object sender, DataGridViewRowsRemovedEventArgs e )
		{
			m_isDirty = true;
			UpdateTagNamesPreview();
		}

		/// <summary>
		/// Runs once an edited cell value is committed, so the preview follows finished cell edits.
		/// </summary>
		private void OnCellValueChanged( object sender, DataGridViewCellEventArgs e )
		{
			m_isDirty = true;
			UpdateTagNamesPreview();
		}

		/// <summary>
		/// Acts on the connector at once, not through ApplyChanges, and leaves the dirty flag
		/// unchanged.
		/// </summary>
		private void OnShowHiddedDialogsButton( object sender, EventArgs e )
		{
			m_connector.EnableShowTagNamesChangeDialogs();
		}

		#endregion

		/// <summary>
		/// Builds a sample split from the grid. For example, rows ("Area", "/") and ("Unit", empty)
		/// give "&lt;Area&gt;/&lt;Unit&gt;.&lt;" + LastTagNamePart + "&gt;", an empty separator showing
		/// as the "." that ApplyChanges stores. The placeholder row has no name and is skipped. With
		/// no named rows the preview is empty.
		/// </summary>
		private void UpdateTagNamesPreview()
		{
			var tagNamePreview = new StringBuilder();

			foreach( DataGridViewRow row in m_changeTagNameSettingsGrid.Rows )
			{
				if( row.Cells[0].Value == null || row.Cells[0].Value.ToString().Length == 0 )
					continue;

				tagNamePreview.AppendFormat( "<{0}>", row.Cells[0].Value );

				if( row.Cells[1].Value != null && row.Cells[1].Value.ToString().Length != 0 )
					tagNamePreview.Append( row.Cells[1].Value );
				else
					tagNamePreview.Append( "." );
			}

			if( tagNamePreview.Length != 0 )
				tagNamePreview.AppendFormat( "<{0}>", Strings.LastTagNamePart );

			// The preview box has no handlers, so replacing its text never touches the dirty flag.
			m_previewTextBox.Text = tagNamePreview.ToString();
		}

		#region Private Members

		#region Controls Creation and Initialization

		/// <summary>
		/// Disposes the component container only on an explicit dispose, then lets the base class
		/// dispose the child controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
				components.Dispose();

			base.Dispose( disposing );
		}

		/// <summary>
		/// Besides building the layout, this wires the grid events and the check box Click, so
		/// those handlers are live while the constructor loads values.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager( typeof ( OPCDAServerConnectionSettingsControl ) );
			this.m_serverIdLabel = new System.Windows.Forms.Label();
			this.m_serverNameTextBox = new System.Windows.Forms.TextBox();
			this.m_computerNameLabel = new System.Windows.Forms.Label();
			this.m_computerTextBox = new System.Windows.Forms.TextBox();
			this.m_changeServerButton = new System.Windows.Forms.Button();
			this.m_checkServerButton = new System.Windows.Forms.Button();
			this.m_groupBox = new System.Windows.Forms.GroupBox();
			this.m_descriptionLabel = new System.Windows.Forms.Label();
			this.m_serverNameLabel = new System.Windows.Forms.Label();
			this.m_serverIdTextBox = new System.Windows.Forms.TextBox();
			this.m_descriptionTextBox = new System.Windows.Forms.TextBox();
			this.m_promptForChangeTagNamesGroupBox = new System.Windows.Forms.GroupBox();
			this.m_showHiddedDialogsButton = new System.Windows.Forms.Button();
			this.m_previewTextBox = new System.Windows.Forms.TextBox();
			this.m_changeTagNameSettingsGrid = new System.Windows.Forms.DataGridView();
			this.m_nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_separatorColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_changeTagNamesLabel = new System.Windows.Forms.Label();
			this.m_promptForChangeTagNamesCheckBox = new System.Windows.Forms.CheckBox();
			this.m_groupBox.SuspendLayout();
			this.m_promptForChangeTagNamesGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_changeTagNameSettingsGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// m_serverIdLabel
			// 
			resources.ApplyResources( this.m_serverIdLabel, "m_serverIdLabel" );
			this.m_serverIdLabel.Name = "m_serverIdLabel";
			// 
			// m_serverNameTextBox
			// 
			resources.ApplyResources( this.m_serverNameTextBox, "m_serverNameTextBox" );
			this.m_serverNameTextBox.Name = "m_serverNameTextBox";
			this.m_serverNameTextBox.ReadOnly = true;
			// 
			// m_computerNameLabel
			// 
			resources.ApplyResources( this.m_computerNameLabel, "m_computerNameLabel" );
			this.m_computerNameLabel.Name = "m_computerNameLabel";
			// 
			// m_computerTextBox
			// 
			resources.ApplyResources( this.m_computerTextBox, "m_computerTextBox" );
			this.m_computerTextBox.Name = "m_computerTextBox";
			// 
			// m_changeServerButton
			// 
			resources.ApplyResources( this.m_changeServerButton, "m_changeServerButton" );
			this.m_changeServerButton.Name = "m_changeServerButton";
			this.m_changeServerButton.UseVisualStyleBackColor = true;
			this.m_changeServerButton.Click += this.OnChangeServerButton;
			// 
			// m_checkServerButton
			// 
			resources.ApplyResources( this.m_checkServerButton, "m_checkServerButton" );
			this.m_checkServerButton.Name = "m_checkServerButton";
			this.m_checkServerButton.UseVisualStyleBackColor = true;
			this.m_checkServerButton.Click += this.OnCheckButton;
			// 
			// m_groupBox
			// 
			resources.ApplyResources( this.m_groupBox, "m_groupBox" );
			this.m_groupBox.Controls.Add( this.m_descriptionLabel );
			this.m_groupBox.Controls.Add( this.m_serverNameLabel );
			this.m_groupBox.Controls.Add( this.m_serverIdLabel );
			this.m_groupBox.Controls.Add( this.m_changeServerButton );
			this.m_groupBox.Controls.Add( this.m_checkServerButton );
			this.m_groupBox.Controls.Add( this.m_serverIdTextBox );
			this.m_groupBox.Controls.Add( this.m_descriptionTextBox );
			this.m_groupBox.Controls.Add( this.m_serverNameTextBox );
			this.m_groupBox.Controls.Add( this.m_computerNameLabel );
			this.m_groupBox.Controls.Add( this.m_computerTextBox );
			this.m_groupBox.Name = "m_groupBox";
			this.m_groupBox.TabStop = false;
			// 
			// m_descriptionLabel
			// 
			resources.ApplyResources( this.m_descriptionLabel, "m_descriptionLabel" );
			this.m_descriptionLabel.Name = "m_descriptionLabel";
			// 
			// m_serverNameLabel
			// 
			resources.ApplyResources( this.m_serverNameLabel, "m_serverNameLabel" );
			this.m_serverNameLabel.Name = "m_serverNameLabel";
			// 
			// m_serverIdTextBox
			// 
			resources.ApplyResources( this.m_serverIdTextBox, "m_serverIdTextBox" );
			this.m_serverIdTextBox.Name = "m_serverIdTextBox";
			this.m_serverIdTextBox.ReadOnly = true;
			// 
			// m_descriptionTextBox
			// 
			resources.ApplyResources( this.m_descriptionTextBox, "m_descriptionTextBox" );
			this.m_descriptionTextBox.Name = "m_descriptionTextBox";
			this.m_descriptionTextBox.ReadOnly = true;
			// 
			// m_promptForChangeTagNamesGroupBox
			// 
			resources.ApplyResources( this.m_promptForChangeTagNamesGroupBox, "m_promptForChangeTagNamesGroupBox" );
			this.m_promptForChangeTagNamesGroupBox.Controls.Add( this.m_showHiddedDialogsButton );
			this.m_promptForChangeTagNamesGroupBox.Controls.Add( this.m_previewTextBox );
			this.m_promptForChangeTagNamesGroupBox.Controls.Add( this.m_changeTagNameSettingsGrid );
			this.m_promptForChangeTagNamesGroupBox.Controls.Add( this.m_changeTagNamesLabel );
			this.m_promptForChangeTagNamesGroupBox.Controls.Add( this.m_promptForChangeTagNamesCheckBox );
			this.m_promptForChangeTagNamesGroupBox.Name = "m_promptForChangeTagNamesGroupBox";
			this.m_promptForChangeTagNamesGroupBox.TabStop = false;
			// 
			// m_showHiddedDialogsButton
			// 
			resources.ApplyResources( this.m_showHiddedDialogsButton, "m_showHiddedDialogsButton" );
			this.m_showHiddedDialogsButton.Name = "m_showHiddedDialogsButton";
			this.m_showHiddedDialogsButton.UseVisualStyleBackColor = true;
			this.m_showHiddedDialogsButton.Click += OnShowHiddedDialogsButton;
			// 
			// m_previewTextBox
			// 
			resources.ApplyResources( this.m_previewTextBox, "m_previewTextBox" );
			this.m_previewTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_previewTextBox.Name = "m_previewTextBox";
			this.m_previewTextBox.ReadOnly = true;
			// 
			// m_changeTagNameSettingsGrid
			// 
			this.m_changeTagNameSettingsGrid.AllowUserToResizeRows = false;
			resources.ApplyResources( this.m_changeTagNameSettingsGrid, "m_changeTagNameSettingsGrid" );
			this.m_changeTagNameSettingsGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_changeTagNameSettingsGrid.Columns.AddRange( new DataGridViewColumn[] { this.m_nameColumn, this.m_separatorColumn } );
			this.m_changeTagNameSettingsGrid.Name = "m_changeTagNameSettingsGrid";
			this.m_changeTagNameSettingsGrid.UserAddedRow += this.OnUserAddedRow;
			this.m_changeTagNameSettingsGrid.RowsAdded += this.OnRowsAdded;
			this.m_changeTagNameSettingsGrid.CellValueChanged += this.OnCellValueChanged;
			this.m_changeTagNameSettingsGrid.RowsRemoved += this.OnRowsRemoved;

			// 
			// m_nameColumn
			// 
			resources.ApplyResources( this.m_nameColumn, "m_nameColumn" );
			this.m_nameColumn.Name = "m_nameColumn";
			this.m_nameColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			// 
			// m_separatorColumn
			// 
			resources.ApplyResources( this.m_separatorColumn, "m_separatorColumn" );
			this.m_separatorColumn.Name = "m_separatorColumn";
			this.m_separatorColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			// 
			// m_changeTagNamesLabel
			// 
			resources.ApplyResources( this.m_changeTagNamesLabel, "m_changeTagNamesLabel" );
			this.m_changeTagNamesLabel.Name = "m_changeTagNamesLabel";
			// 
			// m_promptForChangeTagNamesCheckBox
			// 
			resources.ApplyResources( this.m_promptForChangeTagNamesCheckBox, "m_promptForChangeTagNamesCheckBox" );
			this.m_promptForChangeTagNamesCheckBox.Name = "m_promptForChangeTagNamesCheckBox";
			this.m_promptForChangeTagNamesCheckBox.UseVisualStyleBackColor = true;
			this.m_promptForChangeTagNamesCheckBox.Click += this.OnDataChanged;
			// 
			// OPCDAServerConnectionSettingsControl
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.m_promptForChangeTagNamesGroupBox );
			this.Controls.Add( this.m_groupBox );
			this.Name = "OPCDAServerConnectionSettingsControl";
			this.m_groupBox.ResumeLayout( false );
			this.m_groupBox.PerformLayout();
			this.m_promptForChangeTagNamesGroupBox.ResumeLayout( false );
			this.m_promptForChangeTagNamesGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_changeTagNameSettingsGrid)).EndInit();
			this.ResumeLayout( false );
		}

		private Label m_serverIdLabel;
		/// <summary>
		/// Holds the server's ProgramId from the selection dialog, not its display name.
		/// </summary>
		private TextBox m_serverNameTextBox;
		private Label m_computerNameLabel;
		private TextBox m_computerTextBox;
		private Button m_changeServerButton;
		private Button m_checkServerButton;
		private GroupBox m_groupBox;
		private Label m_serverNameLabel;
		/// <summary>
		/// Read-only; holds the server Guid in "B" form, which ApplyChanges and both dialogs parse
		/// with new Guid.
		/// </summary>
		private TextBox m_serverIdTextBox;
		private Label m_descriptionLabel;
		private TextBox m_descriptionTextBox;
		private GroupBox m_promptForChangeTagNamesGroupBox;
		private CheckBox m_promptForChangeTagNamesCheckBox;
		private TextBox m_previewTextBox;
		/// <summary>
		/// Column 0 holds the name and column 1 the separator; ApplyChanges and the preview index
		/// cells by these positions.
		/// </summary>
		private DataGridView m_changeTagNameSettingsGrid;
		private Label m_changeTagNamesLabel;
		private DataGridViewTextBoxColumn m_nameColumn;
		private DataGridViewTextBoxColumn m_separatorColumn;
		private Button m_showHiddedDialogsButton;

		#endregion

#pragma warning disable 0169
		private bool m_isDirty;
		/// <summary>
		/// Read when the page is built and written by ApplyChanges, apart from the direct call made
		/// by the show-dialogs button.
		/// </summary>
		private readonly OPCDAConnectorObject m_connector;
		private IContainer components;
#pragma warning restore 0169
		#endregion
	}
}
