using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.Clients.OPCHDAClient.Design;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.OPCHDAConnector.Design
{
	/// <summary>
	///    Dialog for adding opc items available on the specified opc server to the opc connector
	/// (e.g. add opc item names to the OPCConnector's Tags collection).
	/// </summary>
	internal sealed class AddOPCTagsDialog : Form
	{
		#region  Construction and destruction
		/// <summary>
		///      Initializes a new instance of the <see cref="AddOPCTagsDialog"> class </see>.
		/// </summary>
		/// <param name="serverId">guid of the opc server where the OPC items will be browsed</param>
		/// <param name="serverName">name of the opc server where the OPC items will be browsed</param>
		/// <param name="computer">Computer to connect to e.g. Server's Node Name</param>
		/// <param name="items">item ids already selected to show the items selected in the dialog</param>
		/// <param name="isReadOnly"> true if the available items list is read only </param>
		public AddOPCTagsDialog(System.Guid serverId, string serverName, string computer, OPCHDATagItem[] items, bool isReadOnly)
		{
			InitializeComponent();

			m_selectOPCTagsControl.ServerInfo = new OPCServerInfo(serverId, serverName, string.Empty);
			m_selectOPCTagsControl.ComputerName = computer;
			m_selectOPCTagsControl.SetSelectedOPCItems(items);
			// This is the baseline for the licence check in the OK handler.
			m_loadItemsCount = items.Length;
			// A failed first refresh closes the dialog with Cancel.
			m_selectOPCTagsControl.OnInitialRefreshCompletedWithError += delegate
			{
				this.DialogResult = DialogResult.Cancel;
			};

			// With OK disabled, the dialog can only close through Cancel or a failed refresh, so
			// the selection is never returned as accepted.
			if (isReadOnly)
			{
				this.m_OKButton.Enabled = false;
				this.m_selectOPCTagsControl.Enabled = false;
			}
		}

		/// <summary>
		///      Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Internal interface

		// Items fetched from the server as the result of the user selection 
		public OPCHDATagItem[] GetSelectedOPCItems()
		{
			return m_selectOPCTagsControl.GetSelectedOPCItems();
		}
		#endregion

		#region Implementation

		//
		// Handler of the buttons
		//
		private void OnHelpButton(object sender, EventArgs e)
		{
			HelpUtilities.ShowTopic(this, "opchda_select_tags");
		}

		//
		// Handler of the buttons
		//
		// Overrided to allow addition of the unlicensed tags
		private void m_OKButton_Click(object sender, EventArgs e)
		{
			try
			{
				int tagsCount = m_selectOPCTagsControl.SelectedTagsCount;

				// No license check if no tags selected
				if (tagsCount > 0)
				{
					// New tags are the selected count minus the count passed in at construction.
					// For example, 5 items loaded and 8 selected checks the licence for 3.
					OPCHDAConnectorLicense license = new OPCHDAConnectorLicense();

					// Only new tags will be added so check license for the new tags
					license.Check(tagsCount - m_loadItemsCount);
				}
			}
			catch (LicenseDisabledException ex)
			{
				// Setting DialogResult closes the modal dialog, so a disabled licence returns No
				// rather than OK or Cancel.
				Log.TraceException(OPCHDAClientLog.Trace, TraceEventType.Information, ex, this);
				// Avoid license dialog on Apply button if license has been disabled
				DialogResult = DialogResult.No;
				return;
			}
			catch (Ralvatix.Tools.Security.LicenseException ex)
			{
				OPCHDAClientLog.Trace.TraceData(TraceEventType.Information, 0, ex);
				// If license check failed tags addition is cancelled
				if (MessageBox.Show(ex.Message + Resources.Strings.AddUnlicensedTagsQuestion,
					HostConfiguration.Instance.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
					MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(null)) == DialogResult.Yes)
				{
					DialogResult = DialogResult.OK;
				}

				// If the user answers No, DialogResult stays unset and the dialog stays open so
				// the selection can be changed.
				return;
			}

			// Reached when no tags are selected or the licence check passes.
			DialogResult = DialogResult.OK;
		}
		#endregion

		#region Implementation data

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// The number of items passed to the constructor, which were already in the connector.
		/// </summary>
		private int m_loadItemsCount;
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AddOPCTagsDialog));
			m_cancelButton = new System.Windows.Forms.Button();
			m_OKButton = new System.Windows.Forms.Button();
			m_helpButton = new System.Windows.Forms.Button();
			m_bottomLabel = new System.Windows.Forms.Label();
			m_selectOPCTagsControl = new SelectOPCTagsControl();
			SuspendLayout();
			// 
			// m_cancelButton
			// 
			resources.ApplyResources(m_cancelButton, "m_cancelButton");
			m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			m_cancelButton.Name = "m_cancelButton";
			m_cancelButton.UseVisualStyleBackColor = true;
			// 
			// m_OKButton
			// 
			resources.ApplyResources(m_OKButton, "m_OKButton");
			m_OKButton.Name = "m_OKButton";
			m_OKButton.UseVisualStyleBackColor = true;
			m_OKButton.Click += new System.EventHandler(m_OKButton_Click);
			// 
			// m_helpButton
			// 
			resources.ApplyResources(m_helpButton, "m_helpButton");
			m_helpButton.Name = "m_helpButton";
			m_helpButton.UseVisualStyleBackColor = true;
			m_helpButton.Click += new System.EventHandler(OnHelpButton);
			// 
			// m_bottomLabel
			// 
			resources.ApplyResources(m_bottomLabel, "m_bottomLabel");
			m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			m_bottomLabel.Name = "m_bottomLabel";
			// 
			// m_selectOPCTagsControl
			// 
			resources.ApplyResources(m_selectOPCTagsControl, "m_selectOPCTagsControl");
			m_selectOPCTagsControl.Name = "m_selectOPCTagsControl";
			// 
			// AddOPCTagsDialog
			// 
			AcceptButton = m_OKButton;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = m_cancelButton;
			Controls.Add(m_selectOPCTagsControl);
			Controls.Add(m_bottomLabel);
			Controls.Add(m_helpButton);
			Controls.Add(m_OKButton);
			Controls.Add(m_cancelButton);
			MinimizeBox = false;
			Name = "AddOPCTagsDialog";
			ShowInTaskbar = false;
			SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			ResumeLayout(false);

		}
		private Button m_cancelButton;
		private Button m_OKButton;
		private Button m_helpButton;
		private Label m_bottomLabel;
		private SelectOPCTagsControl m_selectOPCTagsControl;
		#endregion
	}
}
