/*
 * Lists the databases on a SQL Server that the current login can open, and lets the user pick one.
 * The constructor keeps the catalog named in the given connection string, then removes it from the
 * string. On load and on refresh, RefreshList locks the buttons, shows a marquee and starts the
 * background worker. The worker's query stores the names in m_servers. The completion handler then
 * fills the list on the UI thread, selects a name and unlocks the buttons.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.Tools.DataBaseTools.MSSQLServer.Design
{
	public class SelectDataBaseDialog : Form
	{
		#region Fields

		private readonly string m_connectionString;
		private List<string> m_servers;
		/// <summary>
		/// Catalog from the original connection string. After loading, it is selected again if the
		/// list contains it.
		/// </summary>
		private readonly string _previousInitialCatalog;

		private System.ComponentModel.IContainer components;
		private ProgressBar m_progressBar;
		private Button m_refreshButton;
		private Label m_selectDataBaseLabel;
		private ListBox m_databseListBox;
		private Button m_OKButton;
		private Button m_cancelButton;
		private BackgroundWorker m_backgroundWorker;

		#endregion

		#region Constructor

		public SelectDataBaseDialog( string connectionString )
		{
			InitializeComponent();

			SqlConnectionStringBuilder connectionStringBuilder = new SqlConnectionStringBuilder(connectionString);
			this._previousInitialCatalog = connectionStringBuilder.InitialCatalog;
			// With no catalog, the connection opens the login's default database instead of the
			// one being replaced.
			connectionStringBuilder.InitialCatalog = string.Empty;
			this.m_connectionString = connectionStringBuilder.ToString();
		}

		#endregion

		#region Properties

		public string SelectedDatabase
		{
			get
			{
				// Nothing is selected after a failed load, so this returns an empty string.
				if ( m_databseListBox.SelectedIndex != -1 )
				{
					return (string)m_databseListBox.Items[ m_databseListBox.SelectedIndex ];
				}

				return string.Empty;
			}
		}
		#endregion

		#region Private Methods

		private void OnLoad( object sender, EventArgs e )
		{
			RefreshList();
		}

		private void OnFormClosing( object sender, FormClosingEventArgs e )
		{
			// Blocks every kind of close while the query runs, since the Cancel button is only
			// disabled.
			e.Cancel = m_backgroundWorker.IsBusy;
		}

		private void OnRefreshButton( object sender, EventArgs e )
		{
			RefreshList();
		}

		private void OnBackgroundWorkerDoWork( object sender, DoWorkEventArgs e )
		{
			HostConfiguration.Instance.ApplyLanguageToThread();

			DataTable dbtable = new DataTable();
			dbtable.Locale = CultureInfo.CurrentCulture;

			using( DbConnection conn = SqlClientFactory.Instance.CreateConnection() )
			{
				IDbCommand cmd = conn.CreateCommand();
				// HAS_DBACCESS keeps only the databases the current login can access.
				cmd.CommandText = "SELECT name FROM master.dbo.sysdatabases WHERE HAS_DBACCESS(name) = 1 ORDER BY name";
				conn.ConnectionString = this.m_connectionString;
				try
				{
					conn.Open();

					using( IDataReader rdr = cmd.ExecuteReader() )
					{
						dbtable.Load( rdr );
					}
				}
				catch ( Exception )
				{
					conn.Close();
					// BackgroundWorker hands the rethrown exception to the completion handler as
					// e.Error.
					throw;
				}
			}

			List<string> servers = new List<string>( dbtable.Rows.Count );
			for (int i = 0; i < dbtable.Rows.Count; i++)
			{
				servers.Add( dbtable.Rows[i]["name"].ToString() );
			}

			// Only the completion handler reads this, after the worker has finished.
			this.m_servers = servers;
		}

		private void OnBackgroundWorkerRunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
		{
			// Removes the loading placeholder.
			m_databseListBox.Items.Clear();

			if ( e.Error != null )
			{
				// A failure is only logged. The list stays empty, so OK stays disabled.
				Log.TraceWarning(Log.System, new ApplicationException(Strings.ErrorWhenConnectingToDataBase, e.Error), this);
			}
			m_OKButton.Enabled = true;
			m_cancelButton.Enabled = true;
			m_refreshButton.Enabled = true;
			m_refreshButton.Visible = true;
			m_progressBar.Visible = false;
			m_progressBar.MarqueeAnimationSpeed = 0;

			List<string> servers = m_servers;
			if ( e.Error == null && servers != null )
			{
				foreach( string server in servers )
				{
					m_databseListBox.Items.Add(server );
				}
			}

			if ( m_databseListBox.Items.Count > 0 )
			{
				// For example, if the original string named "Sales" and the list holds it, "Sales"
				// is selected. Otherwise the first name is selected.
				if (this._previousInitialCatalog != null && m_databseListBox.Items.Contains(this._previousInitialCatalog))
				{
					m_databseListBox.SelectedItem = this._previousInitialCatalog;
				}
				else
				{
					m_databseListBox.SelectedIndex = 0;
				}
			}
			else
			{
				m_OKButton.Enabled = false;
			}
		}

		private void RefreshList()
		{
			// Clears earlier results so that a failed run cannot show old names.
			m_servers = null;
			m_databseListBox.Items.Clear();

			m_databseListBox.Items.Add( Strings.RefreshList );

			m_OKButton.Enabled = false;
			m_cancelButton.Enabled = false;
			m_refreshButton.Enabled = false;
			m_refreshButton.Visible = false;
			m_progressBar.Visible = true;
			m_progressBar.MarqueeAnimationSpeed = 100;

			// The Refresh button is disabled and hidden first, so this cannot start while the
			// worker is busy, which would throw.
			m_backgroundWorker.RunWorkerAsync();
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Releases the designer's component container before the form's own cleanup.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectDataBaseDialog));
			this.m_progressBar = new System.Windows.Forms.ProgressBar();
			this.m_refreshButton = new System.Windows.Forms.Button();
			this.m_selectDataBaseLabel = new System.Windows.Forms.Label();
			this.m_databseListBox = new System.Windows.Forms.ListBox();
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_backgroundWorker = new System.ComponentModel.BackgroundWorker();
			this.SuspendLayout();
			// 
			// m_progressBar
			// 
			resources.ApplyResources(this.m_progressBar, "m_progressBar");
			this.m_progressBar.Name = "m_progressBar";
			this.m_progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			// 
			// m_refreshButton
			// 
			resources.ApplyResources(this.m_refreshButton, "m_refreshButton");
			this.m_refreshButton.Name = "m_refreshButton";
			this.m_refreshButton.UseVisualStyleBackColor = true;
			this.m_refreshButton.Click += new System.EventHandler(this.OnRefreshButton);
			// 
			// m_selectDataBaseLabel
			// 
			resources.ApplyResources(this.m_selectDataBaseLabel, "m_selectDataBaseLabel");
			this.m_selectDataBaseLabel.Name = "m_selectDataBaseLabel";
			// 
			// m_databseListBox
			// 
			resources.ApplyResources(this.m_databseListBox, "m_databseListBox");
			this.m_databseListBox.FormattingEnabled = true;
			this.m_databseListBox.Name = "m_databseListBox";
			// 
			// m_OKButton
			// 
			resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.UseVisualStyleBackColor = true;
			// 
			// m_cancelButton
			// 
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.UseVisualStyleBackColor = true;
			// 
			// m_backgroundWorker
			// 
			this.m_backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.OnBackgroundWorkerDoWork);
			this.m_backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.OnBackgroundWorkerRunWorkerCompleted);
			// 
			// SelectDataBaseDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_progressBar);
			this.Controls.Add(this.m_refreshButton);
			this.Controls.Add(this.m_selectDataBaseLabel);
			this.Controls.Add(this.m_databseListBox);
			this.Controls.Add(this.m_OKButton);
			this.Controls.Add(this.m_cancelButton);
			this.MinimizeBox = false;
			this.Name = "SelectDataBaseDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
