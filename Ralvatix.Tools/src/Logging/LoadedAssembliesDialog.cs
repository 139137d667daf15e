/*
 * Shows a dialog listing each loaded assembly's name, version and public key token in a
 * three-column list. The constructor fills the list from the current AppDomain by splitting each
 * assembly's FullName, then adds the rows of a checksum manifest. The toolbar copies a
 * path-plus-full-name listing of the AppDomain's assemblies to the clipboard, or hands off to
 * TechnicalSupportUtilities.SendLoadedAssemblies. Escape, Enter or the OK button end the dialog,
 * and loading appends the host name to the title.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities.CheckSum;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.HostFramework;
using System.Collections.Generic;

namespace Ralvatix.Tools.Logging
{
	/// <exclude/>
	public class LoadedAssembliesDialog : Form
	{
		#region Windows Form Designer
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolBar m_commandsToolBar;
		private System.Windows.Forms.ToolBarButton m_copyToolBarButton;
		private System.Windows.Forms.ToolBarButton m_sendToolBarButton;
		private System.Windows.Forms.Button m_OKButton;
		private System.Windows.Forms.Label m_bottomLabel;
		private System.Windows.Forms.ImageList m_toolbarImageList;
		private System.Windows.Forms.ListView m_listView;
		private System.Windows.Forms.ColumnHeader m_nameColumnHeader;
		private System.Windows.Forms.ColumnHeader m_versionColumnHeader;
		private System.Windows.Forms.ColumnHeader m_keyColumnHeader;
		#endregion

		/// <summary>
		/// Lists the assemblies loaded in this AppDomain, then appends every row of the manifest
		/// from GetFkCheckSumManifest; no duplicates are removed.
		/// </summary>
		public LoadedAssembliesDialog()
		{
			InitializeComponent();

			foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				string[] fullNameParts = assembly.FullName.Split(new char[]{','});

				if (fullNameParts.Length > 0)
				{
					ListViewItem item = new ListViewItem(fullNameParts[0]);

					// Placeholders so SubItems[1] and [2] exist; a part that is missing leaves its
					// cell empty.
					item.SubItems.Add(string.Empty);
					item.SubItems.Add(string.Empty);

					if(fullNameParts.Length > 1)
					{
						string[] versionParts = fullNameParts[1].Split(new char[]{'='});

						if(versionParts.Length > 1)
						{
							item.SubItems[1].Text = versionParts[1];
						}
					}

					if(fullNameParts.Length > 3)
					{
						string[] keyParts = fullNameParts[3].Split(new char[]{'='});

						if(keyParts.Length > 1)
						{
							item.SubItems[2].Text = keyParts[1];
						}
					}

					m_listView.Items.Add(item);
				}
			}

			DataSet fkCheckSumManifest		= CheckSumUtilities.GetFkCheckSumManifest();

			// The table must exist with string Name, Version and PublicKeyToken columns; a DBNull
			// cell makes the cast throw.
			DataTable assembliesDataTable	= fkCheckSumManifest.Tables["Assemblies"];

			foreach(DataRow row in assembliesDataTable.Rows)
			{
				ListViewItem item = new ListViewItem((string)row["Name"]);

				item.SubItems.Add((string)row["Version"]);
				item.SubItems.Add((string)row["PublicKeyToken"]);

				m_listView.Items.Add(item);
			}
		}

		#region Event Handlers
		private void OnLoad(object sender, System.EventArgs e)
		{
			// The title becomes the resource title, then " - ", then the host configuration's
			// name.
			Text = Text + " - " + HostConfiguration.Instance.Name;
		}
		private void OnCommandsToolBarButton(object sender, ToolBarButtonClickEventArgs e)
		{
			// Clicks on any other button are ignored.
			if (e.Button == m_copyToolBarButton)
			{
				CopyToClipboard();
			}
			else if (e.Button == m_sendToolBarButton)
			{
				TechnicalSupportUtilities.SendLoadedAssemblies();
			}
		}
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview lets the form see Escape even when the list has focus.
			if (e.KeyCode == Keys.Escape)
			{
				this.Close();
			}
		}
		#endregion
		#region Private Methods
		private void CopyToClipboard()
		{
			StringBuilder assemblies = new StringBuilder();

			// The assemblies are read again at click time, so the copied text can differ from the
			// list. It has no manifest rows and may include assemblies loaded after construction.
			List <Assembly> stableAssembliesArray = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());

			foreach (Assembly assembly in stableAssembliesArray)
			{
				string path;
				try
				{
					// CodeBase throws NotSupportedException for dynamic assemblies.
					path = assembly.CodeBase;
				}
				catch (NotSupportedException)
				{
					path = "<generated>";
				}
				assemblies.AppendLine(path + Path.DirectorySeparatorChar + assembly.FullName);
			}

			try
			{
				// Clipboard errors are logged as a warning instead of reaching the user.
				Clipboard.SetText(assemblies.ToString());
			}
			catch (Exception exc)
			{
				Log.TraceWarning(Log.System, exc, this);
			}
		}
		#endregion

		/// <summary>
		/// components holds the toolbar image list, so disposing it releases the images.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Texts, sizes and layout come from the form's resources. KeyPreview is set here for the
		/// Escape handler. The OK button is both AcceptButton and a DialogResult.OK button, so
		/// Enter or a click closes the dialog when it is shown modally.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoadedAssembliesDialog));
			this.m_commandsToolBar = new System.Windows.Forms.ToolBar();
			this.m_copyToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.m_sendToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.m_toolbarImageList = new System.Windows.Forms.ImageList(this.components);
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_bottomLabel = new System.Windows.Forms.Label();
			this.m_listView = new System.Windows.Forms.ListView();
			this.m_nameColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.m_versionColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.m_keyColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// m_commandsToolBar
			// 
			resources.ApplyResources(this.m_commandsToolBar, "m_commandsToolBar");
			this.m_commandsToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_copyToolBarButton,
            this.m_sendToolBarButton});
			this.m_commandsToolBar.Divider = false;
			this.m_commandsToolBar.ImageList = this.m_toolbarImageList;
			this.m_commandsToolBar.Name = "m_commandsToolBar";
			this.m_commandsToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnCommandsToolBarButton);
			// 
			// m_copyToolBarButton
			// 
			resources.ApplyResources(this.m_copyToolBarButton, "m_copyToolBarButton");
			this.m_copyToolBarButton.Name = "m_copyToolBarButton";
			// 
			// m_sendToolBarButton
			// 
			resources.ApplyResources(this.m_sendToolBarButton, "m_sendToolBarButton");
			this.m_sendToolBarButton.Name = "m_sendToolBarButton";
			// 
			// m_toolbarImageList
			// 
			this.m_toolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_toolbarImageList.ImageStream")));
			this.m_toolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.m_toolbarImageList.Images.SetKeyName(0, "Copy.ico");
			this.m_toolbarImageList.Images.SetKeyName(1, "Mail.ico");
			// 
			// m_OKButton
			// 
			resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.UseVisualStyleBackColor = true;
			// 
			// m_bottomLabel
			// 
			resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
			this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_bottomLabel.Name = "m_bottomLabel";
			// 
			// m_listView
			// 
			resources.ApplyResources(this.m_listView, "m_listView");
			this.m_listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_nameColumnHeader,
            this.m_versionColumnHeader,
            this.m_keyColumnHeader});
			this.m_listView.FullRowSelect = true;
			this.m_listView.GridLines = true;
			this.m_listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.m_listView.MultiSelect = false;
			this.m_listView.Name = "m_listView";
			this.m_listView.UseCompatibleStateImageBehavior = false;
			this.m_listView.View = System.Windows.Forms.View.Details;
			// 
			// m_nameColumnHeader
			// 
			resources.ApplyResources(this.m_nameColumnHeader, "m_nameColumnHeader");
			// 
			// m_versionColumnHeader
			// 
			resources.ApplyResources(this.m_versionColumnHeader, "m_versionColumnHeader");
			// 
			// m_keyColumnHeader
			// 
			resources.ApplyResources(this.m_keyColumnHeader, "m_keyColumnHeader");
			// 
			// LoadedAssembliesDialog
			// 
			this.AcceptButton = this.m_OKButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_listView);
			this.Controls.Add(this.m_commandsToolBar);
			this.Controls.Add(this.m_OKButton);
			this.Controls.Add(this.m_bottomLabel);
			this.KeyPreview = true;
			this.MinimizeBox = false;
			this.Name = "LoadedAssembliesDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.OnLoad);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
