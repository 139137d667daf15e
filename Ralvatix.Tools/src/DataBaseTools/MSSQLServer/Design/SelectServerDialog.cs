/*
 * Lets the user pick an SQL Server instance found by SqlDataSourceEnumerator, listed as the server
 * name or server\instance. The scan runs on a BackgroundWorker, and its result goes into a static
 * list shared by every instance of the dialog. Later dialogs therefore show the cached list at
 * once, and only the refresh button or an empty cache starts a new scan. While a scan runs, the
 * buttons are disabled, a marquee progress bar is shown and closing the form is refused.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Sql;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;

namespace Ralvatix.Tools.DataBaseTools.MSSQLServer.Design
{
	/// <summary/>
	public class SelectServerDialog : Form
	{
		#region Public constructors

		/// <summary/>
		public SelectServerDialog()
		{
			InitializeComponent();
		}

		#endregion

		#region Public properties
		
		/// <summary/>
		public string SelectedServer
		{
			get
			{
				if (m_computerListBox.SelectedIndex != -1)
				{
					// Items are only ever strings, so the cast holds.
					return (string)m_computerListBox.Items[m_computerListBox.SelectedIndex];
				}
				else
				{
					return string.Empty;
				}
			}
		}
		
		#endregion

		#region Private methods

		private void OnLoad(object sender, EventArgs e)
		{
			if (s_servers == null || s_servers.Count == 0)
			{
				RefreshList();
			}
			else
			{
				// A cached list is shown by calling the completion handler directly with null
				// event args, which that handler never reads.
				OnBackgroundWorkerRunWorkerCompleted(sender, null);
			}
		}

		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			// Refuses every close attempt, including the title-bar close box, while the worker is
			// busy.
			e.Cancel = m_backgroundWorker.IsBusy;
		}

		private void OnRefreshButton(object sender, EventArgs e)
		{
			RefreshList();
		}

		private void OnBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
		{
			HostConfiguration.Instance.ApplyLanguageToThread();

			DataTable servers;
			try
			{
				servers = SqlDataSourceEnumerator.Instance.GetDataSources();
			}
			catch(Exception ex)
			{
				servers = new DataTable();
				servers.Locale = CultureInfo.InvariantCulture;
				Log.System.TraceData(System.Diagnostics.TraceEventType.Warning, 0, ex);
			}

			List<string> serversListl = new List<string>(servers.Rows.Count);
			for (int i = 0; i < servers.Rows.Count; i++)
			{
				string serverName = servers.Rows[i]["ServerName"].ToString();
				string instanceName = servers.Rows[i]["InstanceName"].ToString();
				// For example, server SRV with instance SQLEXPRESS is added as SRV\SQLEXPRESS, and
				// SRV with an empty instance as just SRV.
				if (instanceName.Length == 0)
				{
					serversListl.Add(serverName);
				}
				else
				{
					serversListl.Add(serverName + @"\" + instanceName);
				}
			}
		
			// The finished list replaces the static reference in one assignment.
			s_servers = serversListl;
		}

		private void OnBackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			m_computerListBox.Items.Clear();
			m_OKButton.Enabled = true;
			m_cancelButton.Enabled = true;
			m_refreshButton.Enabled = true;
			m_refreshButton.Visible = true;
			m_progressBar.Visible = false;
			m_progressBar.MarqueeAnimationSpeed = 0;
			
			List<string> serversList = s_servers;
			if (serversList != null)
			{
				foreach (string serverName in serversList)
				{
					m_computerListBox.Items.Add(serverName);
				}

				// Selecting the first entry lets OK return a server at once; an empty list
				// disables OK.
				if (m_computerListBox.Items.Count > 0)
				{
					m_computerListBox.SelectedIndex = 0;
				}
				else
				{
					m_OKButton.Enabled = false;
				}
			}
		}

		private void RefreshList()
		{
			s_servers = null;
			m_computerListBox.Items.Clear();
			// A placeholder entry fills the list until the completion handler clears it and
			// restores the buttons.
			m_computerListBox.Items.Add(Strings.RefreshList);
			m_OKButton.Enabled = false;
			m_cancelButton.Enabled = false;
			m_refreshButton.Enabled = false;
			m_refreshButton.Visible = false;
			m_progressBar.Visible = true;
			m_progressBar.MarqueeAnimationSpeed = 100;
			// The refresh button is disabled above, so this cannot be called again while the
			// worker is busy.
			m_backgroundWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectServerDialog));
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_computerListBox = new System.Windows.Forms.ListBox();
			this.m_selectComputerLabel = new System.Windows.Forms.Label();
			this.m_refreshButton = new System.Windows.Forms.Button();
			this.m_progressBar = new System.Windows.Forms.ProgressBar();
			this.m_backgroundWorker = new System.ComponentModel.BackgroundWorker();
			this.SuspendLayout();
			// 
			// m_cancelButton
			// 
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.UseVisualStyleBackColor = true;
			// 
			// m_OKButton
			// 
			resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.UseVisualStyleBackColor = true;
			// 
			// m_computerListBox
			// 
			resources.ApplyResources(this.m_computerListBox, "m_computerListBox");
			this.m_computerListBox.FormattingEnabled = true;
			this.m_computerListBox.Name = "m_computerListBox";
			// 
			// m_selectComputerLabel
			// 
			resources.ApplyResources(this.m_selectComputerLabel, "m_selectComputerLabel");
			this.m_selectComputerLabel.Name = "m_selectComputerLabel";
			// 
			// m_refreshButton
			// 
			resources.ApplyResources(this.m_refreshButton, "m_refreshButton");
			this.m_refreshButton.Name = "m_refreshButton";
			this.m_refreshButton.UseVisualStyleBackColor = true;
			this.m_refreshButton.Click += new System.EventHandler(this.OnRefreshButton);
			// 
			// m_progressBar
			// 
			resources.ApplyResources(this.m_progressBar, "m_progressBar");
			this.m_progressBar.Name = "m_progressBar";
			this.m_progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			// 
			// m_backgroundWorker
			// 
			this.m_backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.OnBackgroundWorkerDoWork);
			this.m_backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.OnBackgroundWorkerRunWorkerCompleted);
			// 
			// SelectServerDialog
			// 
			this.AcceptButton = this.m_OKButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_cancelButton;
			this.Controls.Add(this.m_progressBar);
			this.Controls.Add(this.m_refreshButton);
			this.Controls.Add(this.m_selectComputerLabel);
			this.Controls.Add(this.m_computerListBox);
			this.Controls.Add(this.m_OKButton);
			this.Controls.Add(this.m_cancelButton);
			this.MinimizeBox = false;
			this.Name = "SelectServerDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Private members

		/// <summary>
		/// Static so the result outlives each dialog; null means no scan has finished since the
		/// last refresh.
		/// </summary>
		private static List<string> s_servers;

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Button m_cancelButton;
		private System.Windows.Forms.Button m_OKButton;
		private System.Windows.Forms.ListBox m_computerListBox;
		private System.Windows.Forms.Label m_selectComputerLabel;
		private System.Windows.Forms.Button m_refreshButton;
		private System.Windows.Forms.ProgressBar m_progressBar;
		private System.ComponentModel.BackgroundWorker m_backgroundWorker;
		
		#endregion
	}
}
